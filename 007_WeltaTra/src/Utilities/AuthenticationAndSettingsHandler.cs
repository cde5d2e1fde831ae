using CommunityToolkit.Maui.Storage;
using CsvHelper;
using LanreviaLogHandler;
using QualaNor;
using System.Globalization;

namespace WeltaTra.Utilities
{
    /// <summary>
    /// Exports and imports all system settings as a CSV of Key,Value rows (CsvHelper).
    /// </summary>
    public static class AuthenticationAndSettingsHandler
    {
        private const string SETTINGS_CSV_FILE_NAME = "Settings.csv";

        /// <summary>
        /// The local copy of the last imported settings file; GlobalUtility.CloseLocalBackUpFile deletes it.
        /// </summary>
        public static string LocalBackUpFilePath => Path.Combine(GlobalUtility.GetRootFolderPath("Backup"), SETTINGS_CSV_FILE_NAME);

        /// <summary>
        /// Asks for a settings CSV, copies it to LocalBackUpFilePath and stores every row; false when
        /// no file is picked or it can't be read.
        /// </summary>
        public static async Task<bool> LoadCSVSettingsAsync()
        {
            try
            {
                var result = await FilePicker.Default.PickAsync(new PickOptions());
                if (result is null)
                {
                    return false;
                }

                File.Copy(result.FullPath, LocalBackUpFilePath, true);
                return await Task.Run(() =>
                {
                    using var reader = new StreamReader(LocalBackUpFilePath);
                    using var csv = new CsvReader(reader, CultureInfo.InvariantCulture);
                    foreach (var setting in csv.GetRecords(new { Key = string.Empty, Value = string.Empty }).ToList())
                    {
                        DatabaseUtility.SetSystemSettings(setting.Key, setting.Value ?? string.Empty);
                    }

                    return true;
                });
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }

            return false;
        }

        /// <summary>
        /// Writes every stored system setting to a CSV and saves it where the user picks.
        /// </summary>
        public static async Task CreateAndShareCsvSettingsAsync()
        {
            using var stream = new MemoryStream();
            using (var dbContext = new SQLiteDBContext(DatabaseUtility.SetDBFileName("WeltaTra")))
            using (var writer = new StreamWriter(stream, leaveOpen: true))
            using (var csv = new CsvWriter(writer, CultureInfo.InvariantCulture))
            {
                csv.WriteRecords(dbContext.SystemSettings.Select(setting => new { setting.Key, setting.Value }).ToList());
            }

            stream.Position = 0;
            var saveResult = await FileSaver.Default.SaveAsync(GlobalUtility.GetRootFolderPath(string.Empty), SETTINGS_CSV_FILE_NAME, stream);
            if (!saveResult.IsSuccessful)
            {
                LogHandler.LogInfo($"Settings CSV not saved: {saveResult.Exception?.Message}");
            }
        }
    }
}

/*
 * Copies local files into a fixed subfolder of the iCloud Drive folder under the user profile,
 * through one shared instance. UploadFileAsync first checks for internet access. It then takes
 * each listed path that exists and builds its target with GetFilePath, which creates the subfolder
 * if needed. When prompting is on and a file of that name is already there, it asks the user for
 * another name. Each copy runs on a worker thread and overwrites any existing target. If nothing
 * was copied, or any step throws, open popups are closed and the configuration message is shown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using LanreviaLogHandler;
using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.Utilities;
using CommunityToolkit.Maui.Storage;
using Microsoft.Maui.Storage;
using Microsoft.Maui.Media;
using Microsoft.Maui.Networking;

namespace WeltaTra.Services
{
    /// <summary>
    /// Uploads scanned files to iCloud.
    /// </summary>
    public class ICloudDriveService
    {
        /// <summary>
        /// Lazy builds the single instance on the first read of Instance, and later reads reuse it.
        /// </summary>
        private static readonly Lazy<ICloudDriveService> _instance =
            new Lazy<ICloudDriveService>(() => new ICloudDriveService());
        public static ICloudDriveService Instance => _instance.Value;

        /// <summary>
        /// iCloud Drive is the folder the iCloud client keeps in step, under the user's folder.
        /// </summary>
        private static string ICloudDriveFolder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "iCloudDrive");

        /// <summary>
        /// Only checks that the iCloud Drive folder exists; the subfolder is created later by
        /// GetFilePath.
        /// </summary>
        public static bool IsICloudConfigure() => Directory.Exists(ICloudDriveFolder);

        public async Task UploadFileAsync(List<string> localFilePaths, bool IsPromptOverwrite)
        {
            // Stays false when the list is empty or none of its paths exists, which leads to the
            // configuration message below.
            bool isCopySuccess = false;

            try
            {
                // Without internet access, the method returns before any file is touched.
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    await UIUtility.ShowMessage(
                        LanguageResourceManager.MSG_INTERNET_CONNECTION, MessageType.Information);
                    return;
                }

                foreach (var currentfile in localFilePaths)
                {
                    // Paths that do not exist are skipped without any message.
                    if (!File.Exists(currentfile)) continue;

                    var originalFileName = Path.GetFileName(currentfile);
                    var destinationFilePath = GetFilePath(originalFileName);

                    if (IsPromptOverwrite)
                    {
                        if (CheckFileExists(destinationFilePath))
                        {
                            // The user enters a name without an extension, and the original
                            // extension is added back. For example, if "scan.pdf" already exists
                            // and the user types "scan2", the target becomes "scan2.pdf". A blank
                            // answer keeps the original target, which the copy then overwrites.
                            var fileName = await UIUtility.ShowEntryMessage(
                                LanguageResourceManager.MSG_FILE_NAME_EXISTS,
                                MessageType.PromptFileOverWrite,
                                currentfile);

                            if (!string.IsNullOrWhiteSpace(fileName))
                            {
                                var extn = Path.GetExtension(originalFileName);
                                destinationFilePath = destinationFilePath.Replace(
                                    originalFileName, string.Concat(fileName, extn));
                            }
                        }
                    }

                    await CopyLocalFileToCloud(currentfile, destinationFilePath);
                    // Set after any single successful copy.
                    isCopySuccess = true;
                }

                if (!isCopySuccess)
                {
                    UIUtility.CloseAllOpenPopup();
                    await UIUtility.ShowMessage(
                        LanguageResourceManager.MSG_ICLOUD_CONFIGURE, MessageType.Information);
                }
            }
            catch (Exception ex)
            {
                // An exception on one file ends the loop, but files already copied stay in the
                // cloud folder.
                UIUtility.CloseAllOpenPopup();
                await UIUtility.ShowMessage(
                    LanguageResourceManager.MSG_ICLOUD_CONFIGURE, MessageType.Information);
                LogHandler.LogError(ex);
            }
        }

        private string GetFilePath(string fileNameWithExtn)
        {
            string folder = Path.Combine(ICloudDriveFolder, ICloudDriveConstants.ICLOUD_SERVICE_ICLOUD_PATH);
            // CreateDirectory creates any missing parent folders and does nothing when the folder
            // already exists.
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, fileNameWithExtn);
        }

        private async Task CopyLocalFileToCloud(string sourceFilePath, string destinationFilePath)
        {
            // Task.Run moves the blocking copy off the calling thread, so the UI is not held up
            // while large files copy.
            await Task.Run(() => CopyFile(sourceFilePath, destinationFilePath));
        }

        private void CopyFile(string sourceFilePath, string destinationFilePath)
        {
            // The true argument replaces an existing target, so a file copied without a prompt, or
            // after a blank answer, overwrites a file of the same name.
            File.Copy(sourceFilePath, destinationFilePath, true);
        }

        public bool CheckFileExists(string currentfilePath)
        {
            return File.Exists(currentfilePath);
        }
    }
}

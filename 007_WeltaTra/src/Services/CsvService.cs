using CsvHelper;
using CsvHelper.Configuration;
using LanreviaLogHandler;
using PelneBex;
using QualaNor;
using System.Globalization;
using WeltaTra.Models;
using WeltaTra.Utilities;

namespace WeltaTra.Services
{
    /// <summary>
    /// Reads and writes the program's CSV files through CsvHelper and the ClassMaps
    /// ASContactHeader (business cards), IDCSVHeader (ID cards), LogEntryCSVHeader (verification
    /// log) and ASProfileHeader (scan profiles). Failures are logged and reported as false.
    /// </summary>
    public class CsvService
    {
        /// <summary>
        /// Appends one business card to the CSV at path; a new file gets the header row first.
        /// </summary>
        public async Task<bool> WriteNewContactCsvFile(string path, BizCardContactModel contact)
        {
            return await Task.Run(() => AppendRecords<BizCardContactModel, ASContactHeader>(path, [contact]));
        }

        /// <summary>
        /// Appends one ID card to the CSV at path; a new file gets the header row first.
        /// </summary>
        public async Task<bool> WriteNewIDCsvFile(string path, IDCardModel idCard)
        {
            return await Task.Run(() => AppendRecords<IDCardModel, IDCSVHeader>(path, [idCard]));
        }

        /// <summary>
        /// Writes the given business cards to a new CSV at path, replacing any file there.
        /// </summary>
        public bool CreateNewContactCsv(string path, List<BizCardContactModel> contacts)
        {
            return WriteRecords<BizCardContactModel, ASContactHeader>(path, contacts);
        }

        /// <summary>
        /// Writes the given ID cards to a new CSV at path, replacing any file there.
        /// </summary>
        public bool CreateNewIDCsv(string path, List<IDCardModel> idCards)
        {
            return WriteRecords<IDCardModel, IDCSVHeader>(path, idCards);
        }

        /// <summary>
        /// Writes the verification log entries to a new CSV at path, replacing any file there.
        /// </summary>
        public bool CreateLogEntryCsv(string path, List<VerificationEntry> entries)
        {
            return WriteRecords<VerificationEntry, LogEntryCSVHeader>(path, entries);
        }

        /// <summary>
        /// Reads ID cards from a CSV written with IDCSVHeader and adds each to the search index,
        /// updating the indexed card that has the same DD.
        /// </summary>
        public async Task<bool> ReadIDCsvFile(string path)
        {
            try
            {
                var idCards = await Task.Run(() =>
                {
                    using var reader = new StreamReader(path);
                    using var csv = new CsvReader(reader, CultureInfo.InvariantCulture);
                    csv.Context.RegisterClassMap<IDCSVHeader>();
                    return csv.GetRecords<IDCardModel>().ToList();
                });

                foreach (var idCard in idCards)
                {
                    var stored = string.IsNullOrWhiteSpace(idCard.DD) ? null : SearchUtility.GetIDCardContactById(idCard.DD);
                    var searchModelIDCard = new SearchModelIDCard
                    {
                        FirstName = idCard.FirstName,
                        LastName = idCard.LastName,
                        Status = ((int)idCard.Status).ToString(),
                        DOB = idCard.DOB,
                        Address = idCard.Address,
                        State = idCard.State,
                        Zip = idCard.Zip,
                        LIC = idCard.LIC,
                        Expiration = idCard.Expiration,
                        FullIDImageFrontPath = idCard.PathFront,
                        FullIDImageBackPath = idCard.PathBack,
                        PortraitImagePath = idCard.PathPortrait,
                        Sex = ((int)idCard.Sex).ToString(),
                        Height = idCard.Height,
                        Weight = idCard.Weight,
                        Eyes = idCard.Eyes,
                        Class = idCard.Class,
                        ClassEnd = idCard.ClassEnd,
                        Rest = idCard.Rest,
                        Iss = idCard.Iss,
                        City = idCard.City,
                        DD = idCard.DD,
                        // The file holds no visit, ban or notes: a stored card keeps its own, a new
                        // one has no visit yet (0, as the index stores this date as a number).
                        LastVisit = stored?.LastVisit ?? "0",
                        Scans = stored?.Scans,
                        Incidents = stored?.Incidents,
                        ReasonForBan = stored?.ReasonForBan,
                        BanDuration = stored?.BanDuration,
                        AdditionalNotes = stored?.AdditionalNotes,
                        CustomAlertMessage = stored?.CustomAlertMessage,
                        CreatedDate = DateTime.Now.Ticks.ToString()
                    };

                    if (stored != null)
                    {
                        SearchUtility.UpdateIDCardIndexFile(searchModelIDCard);
                    }
                    else
                    {
                        SearchUtility.AddIDCardIndexFile(searchModelIDCard);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
            return false;
        }

        /// <summary>
        /// Writes every stored scan profile to path with ASProfileHeader.
        /// </summary>
        public bool WriteProfileCsvFile(string path)
        {
            var profiles = DatabaseUtility.GetScanProfiles().Select(profile => new ProfileSettingModal
            {
                ProfileName = profile.Name,
                ScanType = profile.ScanType,
                ProfileColor = profile.Color,
                Destination = profile.Destination,
                PageSize = profile.PageSize,
                DPI = profile.DPI,
                AutoCrop = profile.IsAutoCrop,
                AutoDeskew = profile.IsAutoDeskew,
                AutoRotate = profile.IsAutoRotate,
                MergeDuplexImages = profile.IsMergeDuplexImages,
                BlankPageRemoval = profile.IsBlankPageRemoval,
                ShowTWAINInterface = profile.IsShowTWAINInterface,
                ScanBothSides = profile.IsScanBothSides,
                DateFormat = profile.DateFormat,
                FileType = profile.FileType,
                FileNameType = profile.FileNameType,
                PageType = profile.PageType,
                EnableTagging = profile.IsEnableTagging,
                PromptOverwrite = profile.IsPromptOverwrite,
                PromptForFileName = profile.IsPromptForFileName
            }).ToList();
            return WriteRecords<ProfileSettingModal, ASProfileHeader>(path, profiles);
        }

        /// <summary>
        /// Reads scan profiles written with ASProfileHeader: a profile whose name is stored already
        /// is updated, any other is added.
        /// </summary>
        public bool ReadProfileCsvFile(string path)
        {
            try
            {
                List<ProfileSettingModal> records;
                using (var reader = new StreamReader(path))
                using (var csv = new CsvReader(reader, CultureInfo.InvariantCulture))
                {
                    csv.Context.RegisterClassMap<ASProfileHeader>();
                    records = csv.GetRecords<ProfileSettingModal>().ToList();
                }

                var storedProfiles = DatabaseUtility.GetScanProfiles();
                foreach (var record in records)
                {
                    var profile = storedProfiles.FirstOrDefault(p => p.Name == record.ProfileName) ?? new Profile();
                    profile.Name = record.ProfileName;
                    profile.ScanType = record.ScanType;
                    profile.Color = record.ProfileColor;
                    profile.Destination = record.Destination;
                    profile.PageSize = record.PageSize;
                    profile.DPI = record.DPI;
                    profile.IsAutoCrop = record.AutoCrop;
                    profile.IsAutoDeskew = record.AutoDeskew;
                    profile.IsAutoRotate = record.AutoRotate;
                    profile.IsMergeDuplexImages = record.MergeDuplexImages;
                    profile.IsBlankPageRemoval = record.BlankPageRemoval;
                    profile.IsShowTWAINInterface = record.ShowTWAINInterface;
                    profile.IsScanBothSides = record.ScanBothSides;
                    profile.DateFormat = record.DateFormat;
                    profile.FileType = record.FileType;
                    profile.FileNameType = record.FileNameType;
                    profile.PageType = record.PageType;
                    profile.IsEnableTagging = record.EnableTagging;
                    profile.IsPromptOverwrite = record.PromptOverwrite;
                    profile.IsPromptForFileName = record.PromptForFileName;

                    if (profile.ProfileId == 0)
                    {
                        DatabaseUtility.AddProfile(profile);
                    }
                    else
                    {
                        DatabaseUtility.UpdateProfile(profile);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
            return false;
        }

        private static bool WriteRecords<T, TMap>(string path, IEnumerable<T> records) where TMap : ClassMap<T>
        {
            try
            {
                using var writer = new StreamWriter(path, false);
                using var csv = new CsvWriter(writer, CultureInfo.InvariantCulture);
                csv.Context.RegisterClassMap<TMap>();
                csv.WriteRecords(records);
                return true;
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
            return false;
        }

        private static bool AppendRecords<T, TMap>(string path, IEnumerable<T> records) where TMap : ClassMap<T>
        {
            try
            {
                var isNewFile = !File.Exists(path) || new FileInfo(path).Length == 0;
                using var writer = new StreamWriter(path, true);
                using var csv = new CsvWriter(writer, new CsvConfiguration(CultureInfo.InvariantCulture) { HasHeaderRecord = isNewFile });
                csv.Context.RegisterClassMap<TMap>();
                csv.WriteRecords(records);
                return true;
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
            return false;
        }
    }
}

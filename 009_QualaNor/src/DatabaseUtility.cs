/*
 * Static data-access layer over one SQLite file through Entity Framework Core, covering scan
 * profiles, their per-profile key/value settings, global key/value settings and print templates.
 * SetDBFileName, called directly or through InitializeDatabase, must run first, because it stores
 * the path in the shared static field that every later call uses to build a fresh SQLiteDBContext.
 * Each operation opens its own short-lived context, runs one query or one SaveChanges, and
 * disposes it, so entities handed back are no longer tracked. Most methods catch exceptions, log
 * them through LogHandler and return an empty, null or false result instead of throwing.
 * InitializeDatabase and SetProfileSettingsBulk have no catch of their own.
 * SeedBuiltInPrintTemplates fills the template table only while it is empty.
 */
using LanreviaLogHandler;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;


namespace QualaNor
{
    public class DatabaseUtility
    {
        /// <summary>
        /// Every method reads this field when it creates a SQLiteDBContext, so until SetDBFileName
        /// runs, contexts are built with an empty data source. Because the field is static, the
        /// most recent SetDBFileName call picks the file for the whole process.
        /// </summary>
        private static string _databasePath = string.Empty;
        /// <summary>
        /// SetDBFileName method sets the location of database file 
        /// </summary>
        /// <param name="strFileName"></param>
        public static string SetDBFileName(string strFileName)
        {
            // The database sits in a fixed subfolder of the machine-wide common application data
            // folder, not under a user profile. For example, strFileName "app.db" gives
            // <CommonApplicationData>/<subfolder>/app.db.
            string strFilePath = Path.Combine(
                                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                                "LanreviaTechnology");
            if (!Directory.Exists(strFilePath))
            {
                Directory.CreateDirectory(strFilePath);
            }
            // The path is stored before the sidecar cleanup below, so it is set and returned even
            // when that cleanup throws.
            _databasePath = Path.Combine(strFilePath, strFileName);
            // Any error in this block is swallowed without logging, so the cleanup is best effort
            // and never stops the method from returning the path.
            try
            {
                // SQLite keeps its write-ahead-log and shared-memory files beside the database
                // under these suffixes. A read-only leftover is made writable and deleted; a
                // writable one is left in place.
                string journalPath = _databasePath + "-wal";
                string sharedPath = _databasePath + "-shm";
                var journalFile = new FileInfo(journalPath);
                if (journalFile.IsReadOnly)
                {
                    // The read-only flag is cleared first because File.Delete refuses to remove a
                    // read-only file.
                    journalFile.IsReadOnly = false;
                    File.Delete(journalPath);
                }
                var sharedFile = new FileInfo(sharedPath);
                if (sharedFile.IsReadOnly)
                {
                    sharedFile.IsReadOnly = false;
                    File.Delete(sharedPath);
                }
            }
            catch
            {
            }
            return _databasePath;
        }
        /// <summary>
        /// InitializeDatabase method Initialize sqlDataBase
        /// </summary>
        /// <param name="dbFileName"></param>
        public static void InitializeDatabase(string dbFileName)
        {
            // This has to come first, because the context below and every later method read the
            // path that this call stores.
            SetDBFileName(dbFileName);
            // The true flag asks the context to run EnsureCreated, which builds the schema for a
            // new database. An existing file keeps its existing tables, which is why the explicit
            // table check follows.
            using (var context = new SQLiteDBContext(_databasePath, true))
            {
                EnsureTableExists(context);
            }
        }

        /// <summary>
        /// EnsureTableExists method ensures the PrintTemplates table exists with the latest schema.
        /// Required when upgrading from older versions where the table may not exist yet.
        /// </summary>
        /// <param name="context"></param>
        private static void EnsureTableExists(SQLiteDBContext context)
        {
            try
            {
                // Raw SQL goes through the context's underlying ADO.NET connection, bypassing the
                // EF model.
                var conn = context.Database.GetDbConnection();
                conn.Open();
                using var cmd = conn.CreateCommand();
                // IF NOT EXISTS leaves an existing table and its rows untouched, so this can run
                // on every start. An existing table is never altered, so a column added later
                // needs its own statement. The column defaults match the initial values in
                // PrintTemplate.
                cmd.CommandText = @"
                    CREATE TABLE IF NOT EXISTS PrintTemplates (
                        TemplateId INTEGER PRIMARY KEY AUTOINCREMENT,
                        Name TEXT NOT NULL DEFAULT '',
                        TemplateType INTEGER NOT NULL DEFAULT 0,
                        WidthInches REAL NOT NULL DEFAULT 2.0,
                        HeightInches REAL NOT NULL DEFAULT 3.5,
                        FieldMappingsJson TEXT NOT NULL DEFAULT '[]',
                        PrinterModel TEXT NOT NULL DEFAULT '',
                        IsBuiltIn INTEGER NOT NULL DEFAULT 0,
                        IsDefault INTEGER NOT NULL DEFAULT 0,
                        CreatedDate TEXT NOT NULL DEFAULT '0001-01-01T00:00:00'
                    );";
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                // The error is logged and not rethrown, so InitializeDatabase returns normally
                // even when the table could not be created.
                LogHandler.LogError(ex);
            }
        }

        #region Profile Operations

        /// <summary>
        /// GetScanProfiles method get All Scan profile.
        /// </summary>
        /// <returns></returns>
        public static List<Profile> GetScanProfiles()
        {
            try
            {
                // ToList runs the query before the context is disposed, so the returned profiles
                // are fully loaded and detached.
                using (var dbcontext = new SQLiteDBContext(_databasePath))
                {
                    return dbcontext.ScanProfiles.ToList();
                }
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }

            // This is reached only after an exception, so an empty list can mean either that there
            // are no profiles or that the read failed.
            return new List<Profile>();
        }
        /// <summary>
        /// DefaultScanProfileData method inserting Deafult Scan profile data.
        /// </summary>
        /// <param name="scanProfiles"></param>
        /// <returns></returns>
        public static List<Profile> DefaultScanProfileData(List<Profile> scanProfiles)
        {
            try
            {
                // Null or empty input yields a new empty list rather than the argument itself, so
                // this branch never returns null.
                if (scanProfiles is null || !scanProfiles.Any())
                {
                    return new List<Profile>();
                }
                using var dbcontext = new SQLiteDBContext(_databasePath);
                // All profiles are inserted in one SaveChanges, and existing rows are not checked
                // first. After a successful save, EF Core writes the generated ProfileId values
                // back into these same objects, which is why the input list is returned.
                dbcontext.ScanProfiles.AddRange(scanProfiles);
                dbcontext.SaveChanges();
                return scanProfiles;
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
            // On failure the original list comes back unchanged, so the result alone does not show
            // whether the insert happened.
            return scanProfiles!;
        }
        /// <summary>
        /// AddProfile method saving single profiles.
        /// </summary>
        /// <param name="profile"></param>
        public static void AddProfile(Profile profile)
        {
            try
            {
                // A null profile is ignored without logging.
                if (profile is null)
                {
                    return;
                }
                using var dbcontext = new SQLiteDBContext(_databasePath);
                // With ProfileId left at 0, the database assigns the key, and SaveChanges writes
                // it back into the passed object.
                dbcontext.ScanProfiles.Add(profile);
                dbcontext.SaveChanges();
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }
        /// <summary>
        /// UpdateProfile method Updates scan Profiles
        /// </summary>
        /// <param name="profile"></param>
        /// <returns></returns>

        public static Profile? UpdateProfile(Profile profile)
        {
            try
            {
                // Zero or negative ids return null without opening a context.
                if (profile == null || profile.ProfileId <= 0)
                {
                    return null;
                }
                using var dbcontext = new SQLiteDBContext(_databasePath);

                // Find returns a tracked entity, so the property assignments below are turned into
                // an UPDATE by SaveChanges.
                var profileData = dbcontext.ScanProfiles.Find(profile.ProfileId);
                if (profileData != null)
                {
                    // Each column except ProfileId is copied one by one. A property added to
                    // Profile must also be added to this list, or edits to it will not be saved.
                    profileData.Name = profile.Name;
                    profileData.Color = profile.Color;
                    profileData.Destination = profile.Destination;
                    profileData.DPI = profile.DPI;
                    profileData.DateFormat = profile.DateFormat;
                    profileData.IsAutoDeskew = profile.IsAutoDeskew;
                    profileData.IsAutoCrop = profile.IsAutoCrop;
                    profileData.IsAutoRotate = profile.IsAutoRotate;
                    profileData.IsBlankPageRemoval = profile.IsBlankPageRemoval;
                    profileData.IsMergeDuplexImages = profile.IsMergeDuplexImages;
                    profileData.IsPromptForFileName = profile.IsPromptForFileName;
                    profileData.IsPromptOverwrite = profile.IsPromptOverwrite;
                    profileData.IsScanBothSides = profile.IsScanBothSides;
                    profileData.IsEnableTagging = profile.IsEnableTagging;
                    profileData.IsShowTWAINInterface = profile.IsShowTWAINInterface;
                    profileData.PageSize = profile.PageSize;
                    profileData.PageType = profile.PageType;
                    profileData.FileType = profile.FileType;
                    profileData.FileNameType = profile.FileNameType;
                    profileData.ScanType = profile.ScanType;
                    dbcontext.SaveChanges();
                    // The returned object is the stored row carrying the copied values, detached
                    // once the context is disposed. A null result means bad input, no matching
                    // row, or an error.
                    return profileData;
                }
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }

            return null;
        }
        /// <summary>
        /// UpdateProfileName method Update ProfileName in Profile database
        /// </summary>
        /// <param name="profileName"></param>
        /// <param name="profileId"></param>
        /// <returns></returns>
        public static bool UpdateProfileName(string profileName, int profileId)
        {
            try
            {
                // Blank or whitespace names are refused, which keeps the Required Name column
                // non-empty.
                if (string.IsNullOrWhiteSpace(profileName) || profileId <= 0)
                {
                    return false;
                }
                using var dbcontext = new SQLiteDBContext(_databasePath);

                var profileData = dbcontext.ScanProfiles.Find(profileId);
                if (profileData != null)
                {
                    // Only Name changes; every other column keeps its stored value.
                    profileData.Name = profileName;
                    dbcontext.SaveChanges();
                    return true;
                }
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }

            return false;
        }
        /// <summary>
        /// DeleteProfile method delete Scan profile
        /// </summary>
        /// <param name="profileId"></param>
        public static bool DeleteProfile(int profileId)
        {
            try
            {
                if (profileId <= 0)
                {
                    return false;
                }
                using var dbcontext = new SQLiteDBContext(_databasePath);
                // The profile's settings rows are staged for removal first, so they are deleted in
                // the same SaveChanges as the profile itself.
                var profileSettings = dbcontext.ProfileSettings.Where(s => s.ProfileId == profileId).ToList();
                if (profileSettings != null && profileSettings.Any())
                {
                    dbcontext.ProfileSettings.RemoveRange(profileSettings);

                }
                // If the profile row is missing, SaveChanges is never reached, so the staged
                // settings removals are discarded with the context and nothing is deleted.
                var profileData = dbcontext.ScanProfiles.Find(profileId);
                if (profileData != null)
                {
                    dbcontext.ScanProfiles.Remove(profileData);
                    dbcontext.SaveChanges();
                    return true;
                }
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }

            return false;
        }
        /// <summary>
        /// GetScanProfileById method Get profile by Id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static Profile? GetScanProfileById(object id)
        {
            try
            {
                using (var dbcontext = new SQLiteDBContext(_databasePath))
                {
                    // Convert.ToInt32 accepts boxed numbers or numeric strings, so "7" and 7L both
                    // look up id 7. A null id becomes 0 and looks up id 0. Text such as "abc"
                    // throws a FormatException, which is logged before null is returned.
                    return dbcontext.ScanProfiles.Find(Convert.ToInt32(id));
                }
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
            return null;
        }
       
        /// <summary>
        /// Neither the key nor the id is validated. An empty string is returned when no row matches
        /// or the query fails, so that result cannot be told apart from a stored empty value.
        /// </summary>
        public static string GetProfileSettings(string key, int profileId)
        {
            try
            {
                using var dbcontext = new SQLiteDBContext(_databasePath);
                var record = dbcontext.ProfileSettings.Where(ps => ps.ProfileId == profileId && ps.Key == key).FirstOrDefault();
                if (record != null)
                {
                    return record.Value;
                }
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }

            return string.Empty;
        }

        /// <summary>
        /// This is an upsert keyed on the pair (ProfileId, Key): an existing row gets the new
        /// value, otherwise a new row is added.
        /// </summary>
        public static ProfileSettings? SetProfileSettings(string key, string value, int profileId)
        {
            try
            {
                // Blank keys and non-positive ids are rejected with null before any database
                // access.
                if (string.IsNullOrWhiteSpace(key) || profileId <= 0)
                {
                    return null;
                }
                using var dbcontext = new SQLiteDBContext(_databasePath);
                var profileData = dbcontext.ProfileSettings.Where(ps => ps.ProfileId == profileId && ps.Key == key).FirstOrDefault();
                if (profileData != null)
                {
                    profileData.Value = value;
                }
                else
                {
                    dbcontext.ProfileSettings.Add(new ProfileSettings { Key = key, Value = value, ProfileId = profileId });
                }
                // One SaveChanges covers whichever branch ran.
                dbcontext.SaveChanges();
                return profileData;
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }

            return null;
        }

        /// <summary>
        /// SetProfileSettingsBulk method inserts or updates multiple ProfileSettings rows in a single context.
        /// Use this instead of calling SetProfileSettings in a loop to avoid opening multiple connections.
        /// </summary>
        public static void SetProfileSettingsBulk(List<ProfileSettings> settings)
        {
            // The whole list shares one context, and a single SaveChanges at the end writes every
            // change together. With no catch here, any error, including a null list, reaches the
            // caller.
            using var dbcontext = new SQLiteDBContext(_databasePath);
            foreach (var setting in settings)
            {
                // Entries with a blank or whitespace key are skipped.
                if (string.IsNullOrWhiteSpace(setting.Key))
                    continue;
                // Entries whose ProfileId is zero or below are skipped. A null ProfileId is not
                // skipped, because the lifted comparison null <= 0 is false and its negation is
                // true.
                if (!(setting.ProfileId <= 0))
                {
                    // Each entry runs its own lookup query against the database while sharing the
                    // same context.
                    var existing = dbcontext.ProfileSettings
                        .FirstOrDefault(ps => ps.ProfileId == setting.ProfileId && ps.Key == setting.Key);
                    if (existing != null)
                    {
                        existing.Value = setting.Value;
                    }
                    else
                    {
                        dbcontext.ProfileSettings.Add(new ProfileSettings
                        {
                            Key = setting.Key,
                            Value = setting.Value,
                            ProfileId = setting.ProfileId
                        });
                    }
                }
            }
            dbcontext.SaveChanges();
        }

        #endregion

        #region System Settings
        /// <summary>
        /// GetSystemSettings method get System Settings
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string GetSystemSettings(string key)
        {
            try
            {
                // A blank key returns an empty string without touching the database, and so do a
                // missing key and a failed query.
                if (string.IsNullOrWhiteSpace(key))
                {
                    return string.Empty;
                }
                using var dbcontext = new SQLiteDBContext(_databasePath);
                var systemSettings = dbcontext.SystemSettings.Where(sys => sys.Key == key).FirstOrDefault();
                if (systemSettings != null)
                {
                    return systemSettings.Value;
                }
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
            return string.Empty;
        }
        /// <summary>
        /// SetSystemSettings method set System Settings
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string SetSystemSettings(string key, string value)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(key))
                {
                    return string.Empty;
                }
                using var dbcontext = new SQLiteDBContext(_databasePath);
                // This is an upsert by key alone, since system settings carry no profile: the
                // first row found for the key is updated, or a new row is added when none exists.
                var systemSettings = dbcontext.SystemSettings.Where(sys => sys.Key == key).FirstOrDefault();
                if (systemSettings != null)
                {
                    systemSettings.Value = value;
                }
                else
                {
                    dbcontext.SystemSettings.Add(new SystemSettings { Key = key, Value = value });
                }
                dbcontext.SaveChanges();
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
            return string.Empty;
        }
        #endregion

        #region Print Template Operations

        public static List<PrintTemplate> GetPrintTemplates()
        {
            try
            {
                using var dbcontext = new SQLiteDBContext(_databasePath);
                // As with the profile list, an error yields an empty list rather than an
                // exception.
                return dbcontext.PrintTemplates.ToList();
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
            return new List<PrintTemplate>();
        }

        public static PrintTemplate? GetPrintTemplateById(int templateId)
        {
            try
            {
                using var dbcontext = new SQLiteDBContext(_databasePath);
                // There is no id check here; Find with an unknown or non-positive id returns null.
                return dbcontext.PrintTemplates.Find(templateId);
            }
            catch (Exception ex) { LogHandler.LogError(ex); }
            return null;
        }

        public static PrintTemplate? GetDefaultPrintTemplate()
        {
            try
            {
                using var dbcontext = new SQLiteDBContext(_databasePath);
                // A row flagged IsDefault is preferred; when none is flagged, the first row the
                // query returns is used. If several rows are flagged, the first one returned wins.
                // Null comes back only for an empty table or a failed query.
                return dbcontext.PrintTemplates.FirstOrDefault(t => t.IsDefault)
                    ?? dbcontext.PrintTemplates.FirstOrDefault();
            }
            catch (Exception ex) { LogHandler.LogError(ex); }
            return null;
        }

        public static void AddPrintTemplate(PrintTemplate template)
        {
            try
            {
                if (template is null) return;
                using var dbcontext = new SQLiteDBContext(_databasePath);
                // With TemplateId 0, the database assigns the key, and SaveChanges writes it back
                // into the passed object.
                dbcontext.PrintTemplates.Add(template);
                dbcontext.SaveChanges();
            }
            catch (Exception ex) { LogHandler.LogError(ex); }
        }

        public static bool UpdatePrintTemplate(PrintTemplate template)
        {
            try
            {
                if (template == null || template.TemplateId <= 0) return false;
                using var dbcontext = new SQLiteDBContext(_databasePath);
                var existing = dbcontext.PrintTemplates.Find(template.TemplateId);
                if (existing != null)
                {
                    // IsBuiltIn and CreatedDate are not copied, so an update leaves the built-in
                    // flag and the creation time as stored; TemplateId only selects the row.
                    existing.Name = template.Name;
                    existing.TemplateType = template.TemplateType;
                    existing.WidthInches = template.WidthInches;
                    existing.HeightInches = template.HeightInches;
                    existing.FieldMappingsJson = template.FieldMappingsJson;
                    existing.PrinterModel = template.PrinterModel;
                    existing.IsDefault = template.IsDefault;
                    dbcontext.SaveChanges();
                    return true;
                }
            }
            catch (Exception ex) { LogHandler.LogError(ex); }
            return false;
        }

        public static bool DeletePrintTemplate(int templateId)
        {
            try
            {
                // Only the id is checked, so a built-in template is deleted the same way as any
                // other.
                if (templateId <= 0) return false;
                using var dbcontext = new SQLiteDBContext(_databasePath);
                var existing = dbcontext.PrintTemplates.Find(templateId);
                if (existing != null)
                {
                    dbcontext.PrintTemplates.Remove(existing);
                    dbcontext.SaveChanges();
                    return true;
                }
            }
            catch (Exception ex) { LogHandler.LogError(ex); }
            return false;
        }

        /// <summary>
        /// Seeds five built-in templates only while the table is empty. Once any template exists,
        /// nothing is added; if every template has been deleted, the next call seeds them again.
        /// The PrintTemplates table must already exist, which InitializeDatabase arranges.
        /// </summary>
        public static void SeedBuiltInPrintTemplates()
        {
            try
            {
                using var dbcontext = new SQLiteDBContext(_databasePath);
                if (dbcontext.PrintTemplates.Any()) return;

                // Only the first entry has IsDefault set, so GetDefaultPrintTemplate finds it on a
                // freshly seeded database. Sizes are width by height in inches. The first entry's
                // mappings lack the DateFormat and PhotoMode keys that the others carry, so code
                // reading FieldMappingsJson must accept slots without them.
                var builtIns = new List<PrintTemplate>
                {
                    new PrintTemplate { Name = "Visitor Badge", TemplateType = 0, WidthInches = 2.0, HeightInches = 3.5, PrinterModel = "LP400", IsBuiltIn = true, IsDefault = true,
                        FieldMappingsJson = "[{\"SlotName\":\"Name\",\"Source\":2,\"NameFormat\":0,\"LiteralValue\":\"\"},{\"SlotName\":\"Subtitle\",\"Source\":20,\"NameFormat\":0,\"LiteralValue\":\"VISITOR\"},{\"SlotName\":\"Date\",\"Source\":16,\"NameFormat\":0,\"LiteralValue\":\"\"},{\"SlotName\":\"Photo\",\"Source\":19,\"NameFormat\":0,\"LiteralValue\":\"\"},{\"SlotName\":\"Barcode\",\"Source\":8,\"NameFormat\":0,\"BarcodeType\":0,\"LiteralValue\":\"\"}]" },
                    new PrintTemplate { Name = "Address Label", TemplateType = 1, WidthInches = 3.5, HeightInches = 1.14, PrinterModel = "LP400", IsBuiltIn = true,
                        FieldMappingsJson = "[{\"SlotName\":\"Recipient\",\"Source\":2,\"NameFormat\":1,\"LiteralValue\":\"\",\"DateFormat\":\"\",\"PhotoMode\":0},{\"SlotName\":\"AddressLine1\",\"Source\":9,\"NameFormat\":0,\"LiteralValue\":\"\",\"DateFormat\":\"\",\"PhotoMode\":0},{\"SlotName\":\"AddressLine2\",\"Source\":13,\"NameFormat\":0,\"LiteralValue\":\"\",\"DateFormat\":\"\",\"PhotoMode\":0},{\"SlotName\":\"ReturnAddress\",\"Source\":20,\"NameFormat\":0,\"LiteralValue\":\"Lanrevia Technology \\u00b7 Lakeview, XX\",\"DateFormat\":\"\",\"PhotoMode\":0},{\"SlotName\":\"Barcode\",\"Source\":8,\"NameFormat\":0,\"BarcodeType\":0,\"LiteralValue\":\"\",\"DateFormat\":\"\",\"PhotoMode\":0}]" },
                    new PrintTemplate { Name = "Wristband", TemplateType = 2, WidthInches = 11.0, HeightInches = 1.0, PrinterModel = "LP230", IsBuiltIn = true,
                        FieldMappingsJson = "[{\"SlotName\":\"PatientName\",\"Source\":3,\"NameFormat\":2,\"LiteralValue\":\"\",\"DateFormat\":\"\",\"PhotoMode\":0},{\"SlotName\":\"DOB\",\"Source\":5,\"NameFormat\":0,\"LiteralValue\":\"\",\"DateFormat\":\"\",\"PhotoMode\":0},{\"SlotName\":\"Sex\",\"Source\":7,\"NameFormat\":0,\"LiteralValue\":\"\",\"DateFormat\":\"\",\"PhotoMode\":0},{\"SlotName\":\"IDNumber\",\"Source\":20,\"NameFormat\":0,\"LiteralValue\":\"MRN-______\",\"DateFormat\":\"\",\"PhotoMode\":0},{\"SlotName\":\"DateIssued\",\"Source\":16,\"NameFormat\":0,\"LiteralValue\":\"\",\"DateFormat\":\"MMM d, yyyy\",\"PhotoMode\":0},{\"SlotName\":\"Barcode\",\"Source\":8,\"NameFormat\":0,\"BarcodeType\":0,\"LiteralValue\":\"\",\"DateFormat\":\"\",\"PhotoMode\":0}]" },
                    new PrintTemplate { Name = "Event Badge", TemplateType = 3, WidthInches = 3.0, HeightInches = 4.0, PrinterModel = "LP400", IsBuiltIn = true,
                        FieldMappingsJson = "[{\"SlotName\":\"Name\",\"Source\":2,\"NameFormat\":0,\"LiteralValue\":\"\",\"DateFormat\":\"\",\"PhotoMode\":0},{\"SlotName\":\"Subtitle\",\"Source\":20,\"NameFormat\":0,\"LiteralValue\":\"ATTENDEE\",\"DateFormat\":\"\",\"PhotoMode\":0},{\"SlotName\":\"Date\",\"Source\":16,\"NameFormat\":0,\"LiteralValue\":\"\",\"DateFormat\":\"MMM d, yyyy\",\"PhotoMode\":0},{\"SlotName\":\"Photo\",\"Source\":19,\"NameFormat\":0,\"LiteralValue\":\"\",\"DateFormat\":\"\",\"PhotoMode\":0},{\"SlotName\":\"EventName\",\"Source\":20,\"NameFormat\":0,\"LiteralValue\":\"Annual Conference 2026\",\"DateFormat\":\"\",\"PhotoMode\":0},{\"SlotName\":\"Barcode\",\"Source\":8,\"NameFormat\":0,\"BarcodeType\":2,\"LiteralValue\":\"\",\"DateFormat\":\"\",\"PhotoMode\":0}]" },
                    new PrintTemplate { Name = "Conference Badge", TemplateType = 4, WidthInches = 4.0, HeightInches = 3.0, PrinterModel = "LP400", IsBuiltIn = true,
                        FieldMappingsJson = "[{\"SlotName\":\"Name\",\"Source\":2,\"NameFormat\":0,\"LiteralValue\":\"\",\"DateFormat\":\"\",\"PhotoMode\":0},{\"SlotName\":\"Subtitle\",\"Source\":20,\"NameFormat\":0,\"LiteralValue\":\"SPEAKER\",\"DateFormat\":\"\",\"PhotoMode\":0},{\"SlotName\":\"Date\",\"Source\":16,\"NameFormat\":0,\"LiteralValue\":\"\",\"DateFormat\":\"MMM d, yyyy\",\"PhotoMode\":0},{\"SlotName\":\"Photo\",\"Source\":19,\"NameFormat\":0,\"LiteralValue\":\"\",\"DateFormat\":\"\",\"PhotoMode\":0},{\"SlotName\":\"Company\",\"Source\":20,\"NameFormat\":0,\"LiteralValue\":\"Lanrevia Technology\",\"DateFormat\":\"\",\"PhotoMode\":0},{\"SlotName\":\"Barcode\",\"Source\":8,\"NameFormat\":0,\"BarcodeType\":2,\"LiteralValue\":\"\",\"DateFormat\":\"\",\"PhotoMode\":0}]" },
                };

                // All five templates are inserted in one SaveChanges, and each CreatedDate comes
                // from the PrintTemplate initializer, which is the current UTC time.
                dbcontext.PrintTemplates.AddRange(builtIns);
                dbcontext.SaveChanges();
            }
            catch (Exception ex) { LogHandler.LogError(ex); }
        }

        #endregion
    }
}

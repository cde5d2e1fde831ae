/*
 * Builds output paths for scans, reads a profile's destination settings, writes scanned bitmaps as
 * images, PDFs, Word or Excel files, and hands finished scans to the search index and the
 * destination services. GetFileName turns a file type and a naming scheme into a path, probing the
 * output folder so a taken name moves on to the next free number; the ID card paths call it,
 * derive back and portrait names from it and then write through SaveImage, which routes each type
 * in SaveAsBitmap to Skia, System.Drawing, the PDF builders or the OCR-based builders.
 * SaveScanData, SaveBusinessScanData and SaveIDCardData run after capture: they add history or
 * index entries, pass the file or contact to the chosen destination and bump counters on
 * GlobalSettings. The class keeps no fields; shared state lives on GlobalSettings, the settings
 * database and the search index. Many of the public methods log exceptions and return a default
 * instead of throwing.
 */
using ZalteTor;
using LanreviaLogHandler;
using WeltaTra.Constants;
using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.Services;
using PelneBex;
using QualaNor;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using SkiaSharp;
using System.Diagnostics;
using System.Text;
using System.Text.RegularExpressions;

namespace WeltaTra.Utilities
{
    /// <summary>
    /// File utility for getting the file name even if the file already exists
    /// </summary>
    public class FileUtility
    {
        #region Public methods

        /// <summary>
        /// Method to get available file name by looping through the location of the output folder, if the file already exists, a number will be appended to the suffix
        /// </summary>
        /// <param name="fileName">the file name of the output, date time by default</param>
        /// <param name="outputFolder">the location of the output</param>
        public static string GetFileName(FileType fileType, FileNameType fileNameType, DateFormatType dateFormatType, string fileName, string outputFolder, string firstName = "", string lastName = "", NameFormatType nameFormatType = NameFormatType.FIRST_LAST)
        {
            // The file type is turned into an extension first, then the naming scheme decides how
            // the stem is built and whether the folder is probed. A file type matching none of the
            // cases leaves the extension empty, so the path ends without one. Any exception, for
            // instance from listing a folder that does not exist, is logged and becomes an empty
            // string, so a caller has to test for empty before writing to the returned path.
            try
            {
                string strFileExtension = string.Empty;

                switch (fileType)
                {
                    case FileType.PDF:
                        {
                            strFileExtension = Constant.FILE_TYPE_EXTENSION_PDF;
                        }
                        break;
                    case FileType.TIFF:
                        {
                            strFileExtension = Constant.FILE_TYPE_EXTENSION_TIFF;
                        }
                        break;
                    case FileType.JPG:
                        {
                            strFileExtension = Constant.FILE_TYPE_EXTENSION_JPG;
                        }
                        break;
                    case FileType.JPEG:
                        {
                            strFileExtension = Constant.FILE_TYPE_EXTENSION_JPEG;
                        }
                        break;
                    case FileType.BMP:
                        {
                            strFileExtension = Constant.FILE_TYPE_EXTENSION_BMP;
                        }
                        break;
                    // SearchablePDF shares the plain PDF extension; the two types only part ways
                    // in SaveAsBitmap, where each has its own writer.
                    case FileType.SearchablePDF:
                        {
                            strFileExtension = Constant.FILE_TYPE_EXTENSION_PDF;
                        }
                        break;
                    case FileType.DOC:
                        {
                            strFileExtension = Constant.FILE_TYPE_EXTENSION_DOC;
                        }
                        break;
                    case FileType.XLSX:
                        {
                            strFileExtension = Constant.FILE_TYPE_EXTENSION_XLSX;
                        }
                        break;
                }

                // Four outcomes: None returns fileName as given, DATE_TIME appends a timestamp,
                // ID_NAME appends two names, and every other value, including numbers outside the
                // enum, takes the always-numbered sequence of GetFileFormatType3.
                switch (fileNameType)
                {
                    case FileNameType.None:
                        {
                            // This scheme does no existence check, so the returned path can name a
                            // file that is already on disk.
                            return GetFileFormatType4(outputFolder, fileName, strFileExtension);
                        }
                    case FileNameType.DATE_TIME:
                        {
                            string fileNameDefault = string.Empty;

                            // Each case picks a DateTime format string that GetFileFormatType1
                            // hands to DateTime.Now.ToString; an unlisted value falls back to the
                            // month-day-year pattern, the same one the MM_DD_YYYY case uses.
                            switch (dateFormatType)
                            {
                                case DateFormatType.MM_DD_YYYY_HH_MM:
                                    fileNameDefault = Constant.FILENAME_DEFAULT_DATEFORMAT_MMDDYYYYHHMM;
                                    break;
                                case DateFormatType.MM_DD_YYYY:
                                    fileNameDefault = Constant.FILENAME_DEFAULT_DATEFORMAT_MMDDYYYY;
                                    break;
                                case DateFormatType.DD_MM_YYYY_HH_MM:
                                    fileNameDefault = Constant.FILENAME_DEFAULT_DATEFORMAT_DDMMYYYYHHMM;
                                    break;
                                case DateFormatType.DD_MM_YYYY:
                                    fileNameDefault = Constant.FILENAME_DEFAULT_DATEFORMAT_DDMMYYYY;
                                    break;
                                case DateFormatType.YYYY_MM_DD_HH_MM_SS:
                                    fileNameDefault = Constant.FILENAME_DEFAULT_DATEFORMAT_YYYYMMDDHHMMSS;
                                    break;
                                case DateFormatType.MM_DD_YYYY_HH_MM_SS:
                                    fileNameDefault = Constant.FILENAME_DEFAULT_DATEFORMAT_MMDDYYYYHHMMSS;
                                    break;
                                case DateFormatType.DD_MM_YYYY_HH_MM_SS:
                                    fileNameDefault = Constant.FILENAME_DEFAULT_DATEFORMAT_DDMMYYYYHHMMSS;
                                    break;
                                default:
                                    fileNameDefault = Constant.FILENAME_DEFAULT_DATEFORMAT_MMDDYYYY;
                                    break;
                            }

                            // GetFileFormatType1 receives fileName before any suffix is added; it
                            // appends the suffix itself.
                            return GetFileFormatType1(outputFolder, fileName, strFileExtension, fileNameDefault);
                        }
                    case FileNameType.ID_NAME:
                        {
                            // Only FIRST_LAST keeps the given order; every other name format swaps
                            // the two arguments, so the last name lands first. Example: fileName
                            // "ID", first name "A", last name "B" gives "ID - A - B" for
                            // FIRST_LAST and "ID - B - A" otherwise.
                            if (nameFormatType == NameFormatType.FIRST_LAST)
                            {
                                return GetFileFormatType2(outputFolder, fileName, strFileExtension, firstName, lastName);
                            }
                            else
                            {
                                return GetFileFormatType2(outputFolder, fileName, strFileExtension, lastName, firstName);
                            }
                        }
                    default:
                        {
                            return GetFileFormatType3(outputFolder, fileName, strFileExtension);
                        }
                }
            }
            catch (Exception ex)
            {
                // The empty result is the only failure signal; callers get no exception from this
                // method.
                LogHandler.LogError(ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Builds "&lt;fileName&gt;&lt;S&gt;&lt;timestamp&gt;&lt;ext&gt;" in outputFolder, where S
        /// is the FILENAME_DEFAULT_SUFFIX_NONENUMBER constant. A free path is returned unchanged; a
        /// taken one gets S appended once more and a number one past the highest numeric tail among
        /// files that start with that longer stem. Example: with base Scan and timestamp T, if
        /// ScanST.pdf exists and ScanSTS2.pdf is the highest numbered sibling, the result is
        /// ScanSTS3.pdf; with no numbered sibling it is ScanSTS1.pdf.
        /// </summary>
        private static string GetFileFormatType1(string outputFolder, string fileName, string strFileExtension, string fileNameDefault)
        {
            // initial try to get default chosen name, if the file already exists then generate a new file name in sequence
            fileName += Constant.FILENAME_DEFAULT_SUFFIX_NONENUMBER;
            // fileName already carries the suffix at this point, so the stem always has S between
            // the base name and the timestamp, even on the first, collision-free try.
            string name = fileName;

            // Formats without seconds give the same stem for every call within one minute, and the
            // seconds formats repeat within one second, which is what the existence check below
            // catches.
            name += DateTime.Now.ToString(fileNameDefault);
            string strFilePath = System.IO.Path.Combine(outputFolder, name + strFileExtension);

            // This test and the one below both look at the same unchanged strFilePath, so the stem
            // extension and the numbering either both happen or neither does.
            if (File.Exists(strFilePath) == true)
            {
                name += Constant.FILENAME_DEFAULT_SUFFIX_NONENUMBER;
            }

            int strFileNamePooling = 0;

            // get available path
            if (File.Exists(strFilePath) == true)
            {
                // The wildcard ignores the extension, so files of every type that share the stem
                // feed one sequence; a PDF numbered 5 makes the next JPG 6. The taken file itself,
                // lacking the second S, does not match the longer stem.
                string[] existingBarcodeFiles = Directory.GetFiles(outputFolder, $"{name}*");
                if (existingBarcodeFiles.Length > 0)
                {
                    // The tail after the stem is parsed as an int; a tail that is empty or not a
                    // number counts as 0. Example: ScanSTS.jpg, ScanSTS4.pdf and ScanSTSx.pdf give
                    // tails 0, 4 and 0, so Max is 4 and the next number is 5.
                    strFileNamePooling = existingBarcodeFiles.Max(num => int.TryParse(System.IO.Path.GetFileNameWithoutExtension(num).Substring(name.Length), out int index) ? index : 0);
                }
                // One past the highest tail, or 1 when nothing matched; gaps in the sequence are
                // never reused.
                strFileNamePooling++;
                strFilePath = Path.Combine(outputFolder, name + strFileNamePooling.ToString() + strFileExtension);
            }
            return strFilePath;
        }

        /// <summary>
        /// Same collision rule as GetFileFormatType1, but the stem is "&lt;fileName&gt; -
        /// &lt;first&gt; - &lt;last&gt;" and no S is added before the first try. Example: a taken
        /// "ID - A - B.jpg" gives the stem "ID - A - BS" and a result such as "ID - A - BS1.jpg".
        /// </summary>
        private static string GetFileFormatType2(string outputFolder, string fileName, string strFileExtension, string firstName, string lastName)
        {
            // initial try to get default chosen name, if the file already exists then generate a new file name in sequence
            string name = fileName;

            // Names are inserted as given, so the empty defaults of GetFileName leave a stem such
            // as "ID -  - ".
            name += " - " + firstName + " - " + lastName;

            string strFilePath = System.IO.Path.Combine(outputFolder, name + strFileExtension);

            // Only the plain name is tested with File.Exists; the numbered names are found through
            // Directory.GetFiles below.
            if (File.Exists(strFilePath) == true)
            {
                name += Constant.FILENAME_DEFAULT_SUFFIX_NONENUMBER;
            }

            int strFileNamePooling = 0;

            // get available path
            if (File.Exists(strFilePath) == true)
            {
                string[] existingBarcodeFiles = Directory.GetFiles(outputFolder, $"{name}*");
                if (existingBarcodeFiles.Length > 0)
                {
                    strFileNamePooling = existingBarcodeFiles.Max(num => int.TryParse(System.IO.Path.GetFileNameWithoutExtension(num).Substring(name.Length), out int index) ? index : 0);
                }
                strFileNamePooling++;
                strFilePath = Path.Combine(outputFolder, name + strFileNamePooling.ToString() + strFileExtension);
            }

            return strFilePath;
        }

        /// <summary>
        /// Always numbered, even in an empty folder: the first call returns the stem plus 1.
        /// Example: with ScanS1, ScanS2 and ScanS7 present, the result ends in S8; the gap from 3
        /// to 6 is not filled.
        /// </summary>
        private static string GetFileFormatType3(string outputFolder, string fileName, string strFileExtension)
        {
            // always generate a new file name in sequence
            string name = fileName;
            // Listing uses fileName plus S as the stem, so any file starting with that text,
            // whatever its extension, takes part in the numbering.
            name += Constant.FILENAME_DEFAULT_SUFFIX_NONENUMBER;

            int strFileNamePooling = 0;

            // get available path
            string[] existingBarcodeFiles = Directory.GetFiles(outputFolder, $"{name}*");
            // An empty listing skips Max, which throws on an empty sequence, and leaves the
            // counter at 0 so the first number handed out is 1.
            if (existingBarcodeFiles.Length > 0)
            {
                strFileNamePooling = existingBarcodeFiles.Max(num => int.TryParse(System.IO.Path.GetFileNameWithoutExtension(num).Substring(name.Length), out int index) ? index : 0);
            }
            strFileNamePooling++;

            return Path.Combine(outputFolder, name + strFileNamePooling.ToString() + strFileExtension);
        }

        /// <summary>
        /// No suffix, no number and no disk access: the folder, name and extension are combined as
        /// they are.
        /// </summary>
        private static string GetFileFormatType4(string outputFolder, string fileName, string strFileExtension)
        {
            return Path.Combine(outputFolder, fileName + strFileExtension);
        }

        /// <summary>
        /// Runs GetFileName on a thread-pool thread with the profile's file type, naming scheme and
        /// date format. Names are not supplied, so an ID_NAME profile gets the empty-name stem, and
        /// the name order is FIRST_LAST. GetFileName already catches and returns empty, so this
        /// catch only sees failures around that call, such as a null profile.
        /// </summary>
        public static async Task<string> GetFileNameAsync(Profile outputUserSettings, string fileExtension, string fileName, string outputFolder)
        {
            return await Task.Run(() =>
            {
                try
                {
                    // Stored ints are cast to the enums without a range check; a number outside an
                    // enum simply misses every case and takes the default branch of the matching
                    // switch.
                    return GetFileName((FileType)outputUserSettings.FileType, (FileNameType)outputUserSettings.FileNameType, (DateFormatType)outputUserSettings.DateFormat, fileName, outputFolder);
                }
                catch (Exception ex)
                {
                    LogHandler.LogError(ex);
                }
                return string.Empty;
            });
        }

        /// <summary>
        /// Fills four outputs for a profile: the folder to write to and whether to open the file,
        /// open the folder and keep a local copy. The scan type picks which destination enum the
        /// stored Destination number is read as, and each destination reads its own setting keys
        /// for that profile id. Outputs a case does not set keep their start values, and a blank
        /// folder at the end is replaced by the root folder path.
        /// </summary>
        public static void GetDestinationSettings(Profile profileSettings, out string destinationFolder, out bool openFileAfterScan, out bool openDestination, out bool saveLocalFile)
        {
            // These start values are what a caller gets for a null profile, for a scan type or
            // destination with no case, and for any flag the chosen case does not set.
            destinationFolder = GlobalUtility.GetDefaultFolderPath();
            openFileAfterScan = false;
            openDestination = false;
            saveLocalFile = false;

            // Returning here also skips the blank-folder fallback at the end, so a null profile
            // yields GetDefaultFolderPath rather than the root folder path.
            if (profileSettings == null)
            {
                return;
            }

            try
            {
                // The same Destination number means a different target per scan type, because it
                // is cast to DocumentDestinationType, BusinessDestinationType or IDDestinationType
                // depending on ScanType.
                if (profileSettings.ScanType == (int)ScanType.DocumentScan)
                {
                    switch ((DocumentDestinationType)profileSettings.Destination)
                    {
                        case DocumentDestinationType.LocalFile:
                            {
                                destinationFolder = DatabaseUtility.GetProfileSettings(OutputAttributeType.LOCAL_DESTINATION_LOCAL_FOLDER.ToString(), profileSettings.ProfileId);

                                var local_openfileafterscan = DatabaseUtility.GetProfileSettings(OutputAttributeType.LOCAL_DESTINATION_LOCAL_OPENFILEAFTERSCAN.ToString(), profileSettings.ProfileId);
                                // A setting that returns null is replaced by bool.FalseString
                                // before conversion, so an unset flag is handled the same as a
                                // stored false string.
                                openFileAfterScan = GlobalUtility.StringToBool(local_openfileafterscan ?? bool.FalseString);

                                var local_openDestinationFolder = DatabaseUtility.GetProfileSettings(OutputAttributeType.LOCAL_OPENDESTINATIONFOLDER.ToString(), profileSettings.ProfileId);
                                openDestination = GlobalUtility.StringToBool(local_openDestinationFolder ?? bool.FalseString);

                                // Local and email destinations always keep a local file; the cloud
                                // cases below read that flag from their own setting instead.
                                saveLocalFile = true;
                            }
                            break;
                        case DocumentDestinationType.GoogleDrive:
                            {
                                // For cloud destinations the folder comes from the service's
                                // folder-name key; if it is blank, the end of the method swaps in
                                // the local root folder path.
                                destinationFolder = DatabaseUtility.GetProfileSettings(OutputAttributeType.GOOGLEDRIVE_FOLDER_NAME.ToString(), profileSettings.ProfileId);

                                var googledrive_openfileafterscan = DatabaseUtility.GetProfileSettings(OutputAttributeType.GOOGLEDRIVE_OPENFILEAFTERSCAN.ToString(), profileSettings.ProfileId);
                                openFileAfterScan = GlobalUtility.StringToBool(googledrive_openfileafterscan ?? bool.FalseString);

                                var googledrive_openDestinationFolder = DatabaseUtility.GetProfileSettings(OutputAttributeType.GOOGLEDRIVE_OPENDESTINATIONFOLDER.ToString(), profileSettings.ProfileId);
                                openDestination = GlobalUtility.StringToBool(googledrive_openDestinationFolder ?? bool.FalseString);

                                var googledrive_savelocalfile = DatabaseUtility.GetProfileSettings(OutputAttributeType.GOOGLEDRIVE_SAVELOCALFILE.ToString(), profileSettings.ProfileId);
                                saveLocalFile = GlobalUtility.StringToBool(googledrive_savelocalfile ?? bool.FalseString);
                            }
                            break;
                        case DocumentDestinationType.Dropbox:
                            {
                                destinationFolder = DatabaseUtility.GetProfileSettings(OutputAttributeType.DROPBOX_FOLDER_NAME.ToString(), profileSettings.ProfileId);

                                var dropbox_openfileafterscan = DatabaseUtility.GetProfileSettings(OutputAttributeType.DROPBOX_OPENFILEAFTERSCAN.ToString(), profileSettings.ProfileId);
                                openFileAfterScan = GlobalUtility.StringToBool(dropbox_openfileafterscan ?? bool.FalseString);

                                var dropbox_openDestinationFolder = DatabaseUtility.GetProfileSettings(OutputAttributeType.DROPBOX_OPENDESTINATIONFOLDER.ToString(), profileSettings.ProfileId);
                                openDestination = GlobalUtility.StringToBool(dropbox_openDestinationFolder ?? bool.FalseString);

                                var dropbox_savelocalfile = DatabaseUtility.GetProfileSettings(OutputAttributeType.DROPBOX_SAVELOCALFILE.ToString(), profileSettings.ProfileId);
                                saveLocalFile = GlobalUtility.StringToBool(dropbox_savelocalfile ?? bool.FalseString);
                            }
                            break;
                        case DocumentDestinationType.OneDrive:
                            {
                                destinationFolder = DatabaseUtility.GetProfileSettings(OutputAttributeType.ONEDRIVE_FOLDER_NAME.ToString(), profileSettings.ProfileId);

                                var onedrive_openfileafterscan = DatabaseUtility.GetProfileSettings(OutputAttributeType.ONEDRIVE_OPENFILEAFTERSCAN.ToString(), profileSettings.ProfileId);
                                openFileAfterScan = GlobalUtility.StringToBool(onedrive_openfileafterscan ?? bool.FalseString);

                                var onedrive_openDestinationFolder = DatabaseUtility.GetProfileSettings(OutputAttributeType.ONEDRIVE_OPENDESTINATIONFOLDER.ToString(), profileSettings.ProfileId);
                                openDestination = GlobalUtility.StringToBool(onedrive_openDestinationFolder ?? bool.FalseString);

                                var onedrive_savelocalfile = DatabaseUtility.GetProfileSettings(OutputAttributeType.ONEDRIVE_SAVELOCALFILE.ToString(), profileSettings.ProfileId);
                                saveLocalFile = GlobalUtility.StringToBool(onedrive_savelocalfile ?? bool.FalseString);
                            }
                            break;
                        case DocumentDestinationType.SharePoint:
                            {
                                destinationFolder = DatabaseUtility.GetProfileSettings(OutputAttributeType.SHAREPOINT_FOLDER_NAME.ToString(), profileSettings.ProfileId);

                                var sharepoint_openfileafterscan = DatabaseUtility.GetProfileSettings(OutputAttributeType.SHAREPOINT_OPENFILEAFTERSCAN.ToString(), profileSettings.ProfileId);
                                openFileAfterScan = GlobalUtility.StringToBool(sharepoint_openfileafterscan ?? bool.FalseString);

                                var sharepoint_openDestinationFolder = DatabaseUtility.GetProfileSettings(OutputAttributeType.SHAREPOINT_OPENDESTINATIONFOLDER.ToString(), profileSettings.ProfileId);
                                openDestination = GlobalUtility.StringToBool(sharepoint_openDestinationFolder ?? bool.FalseString);

                                var sharepoint_savelocalfile = DatabaseUtility.GetProfileSettings(OutputAttributeType.SHAREPOINT_SAVELOCALFILE.ToString(), profileSettings.ProfileId);
                                saveLocalFile = GlobalUtility.StringToBool(sharepoint_savelocalfile ?? bool.FalseString);
                            }
                            break;
                        case DocumentDestinationType.ICloud:
                            {
                                destinationFolder = DatabaseUtility.GetProfileSettings(OutputAttributeType.ICLOUD_FOLDER_NAME.ToString(), profileSettings.ProfileId);

                                var icloud_openfileafterscan = DatabaseUtility.GetProfileSettings(OutputAttributeType.ICLOUD_OPENFILEAFTERSCAN.ToString(), profileSettings.ProfileId);
                                openFileAfterScan = GlobalUtility.StringToBool(icloud_openfileafterscan ?? bool.FalseString);

                                var icloud_openDestinationFolder = DatabaseUtility.GetProfileSettings(OutputAttributeType.ICLOUD_OPENDESTINATIONFOLDER.ToString(), profileSettings.ProfileId);
                                openDestination = GlobalUtility.StringToBool(icloud_openDestinationFolder ?? bool.FalseString);

                                var icloud_savelocalfile = DatabaseUtility.GetProfileSettings(OutputAttributeType.ICLOUD_SAVELOCALFILE.ToString(), profileSettings.ProfileId);
                                saveLocalFile = GlobalUtility.StringToBool(icloud_savelocalfile ?? bool.FalseString);
                            }
                            break;
                        case DocumentDestinationType.Email:
                            {
                                // The email case reads its folder from a local-folder key and,
                                // like LocalFile, always sets saveLocalFile.
                                destinationFolder = DatabaseUtility.GetProfileSettings(OutputAttributeType.EMAIL_LOCAL_FOLDER.ToString(), profileSettings.ProfileId);

                                var email_openfileafterscan = DatabaseUtility.GetProfileSettings(OutputAttributeType.EMAIL_LOCAL_OPENFILEAFTERSCAN.ToString(), profileSettings.ProfileId);
                                openFileAfterScan = GlobalUtility.StringToBool(email_openfileafterscan ?? bool.FalseString);

                                var email_openDestinationFolder = DatabaseUtility.GetProfileSettings(OutputAttributeType.EMAIL_OPENDESTINATIONFOLDER.ToString(), profileSettings.ProfileId);
                                openDestination = GlobalUtility.StringToBool(email_openDestinationFolder ?? bool.FalseString);

                                saveLocalFile = true;
                            }
                            break;
                        default:
                            break;
                    }
                }
                else if (profileSettings.ScanType == (int)ScanType.BusinessScan)
                {
                    // No business destination sets saveLocalFile, so it stays false for every
                    // business scan.
                    switch ((BusinessDestinationType)profileSettings.Destination)
                    {
                        case BusinessDestinationType.MyContactsOnly:
                            {
                                // Keys are the enum member names as text, so this reads the same
                                // setting key string as the document branch's member of the same
                                // name, for this profile id.
                                destinationFolder = DatabaseUtility.GetProfileSettings(BizCardAttributeType.LOCAL_DESTINATION_LOCAL_FOLDER.ToString(), profileSettings.ProfileId);

                                var local_openfileafterscan = DatabaseUtility.GetProfileSettings(BizCardAttributeType.LOCAL_DESTINATION_LOCAL_OPENFILEAFTERSCAN.ToString(), profileSettings.ProfileId);
                                openFileAfterScan = GlobalUtility.StringToBool(local_openfileafterscan ?? bool.FalseString);

                                var local_openDestinationFolder = DatabaseUtility.GetProfileSettings(BizCardAttributeType.LOCAL_OPENDESTINATIONFOLDER.ToString(), profileSettings.ProfileId);
                                openDestination = GlobalUtility.StringToBool(local_openDestinationFolder ?? bool.FalseString);
                            }
                            break;
                        case BusinessDestinationType.Outlook:
                            {
                                destinationFolder = DatabaseUtility.GetProfileSettings(BizCardAttributeType.OUTLOOK_FOLDER_NAME.ToString(), profileSettings.ProfileId);

                                var outlook_openfileafterscan = DatabaseUtility.GetProfileSettings(BizCardAttributeType.OUTLOOK_OPENFILEAFTERSCAN.ToString(), profileSettings.ProfileId);
                                openFileAfterScan = GlobalUtility.StringToBool(outlook_openfileafterscan ?? bool.FalseString);

                                var outlook_openDestinationFolder = DatabaseUtility.GetProfileSettings(BizCardAttributeType.OUTLOOK_OPENDESTINATIONFOLDER.ToString(), profileSettings.ProfileId);
                                openDestination = GlobalUtility.StringToBool(outlook_openDestinationFolder ?? bool.FalseString);
                            }
                            break;
                        case BusinessDestinationType.CSVExcel:
                            {
                                // CSV/Excel reads the same folder key that SaveBusinessScanData
                                // uses to place its CSV file.
                                destinationFolder = DatabaseUtility.GetProfileSettings(BizCardAttributeType.CSV_EXCEL_LOCAL_FOLDER.ToString(), profileSettings.ProfileId);

                                var local_openfileafterscan = DatabaseUtility.GetProfileSettings(BizCardAttributeType.CSV_EXCEL_OPENFILEAFTERSCAN.ToString(), profileSettings.ProfileId);
                                openFileAfterScan = GlobalUtility.StringToBool(local_openfileafterscan ?? bool.FalseString);

                                var local_openDestinationFolder = DatabaseUtility.GetProfileSettings(BizCardAttributeType.CSV_EXCEL_OPENDESTINATIONFOLDER.ToString(), profileSettings.ProfileId);
                                openDestination = GlobalUtility.StringToBool(local_openDestinationFolder ?? bool.FalseString);
                            }
                            break;
                        case BusinessDestinationType.Salesforce:
                            {
                                destinationFolder = DatabaseUtility.GetProfileSettings(BizCardAttributeType.SALESFORCE_FOLDER_NAME.ToString(), profileSettings.ProfileId);

                                var salesforce_openfileafterscan = DatabaseUtility.GetProfileSettings(BizCardAttributeType.SALESFORCE_OPENFILEAFTERSCAN.ToString(), profileSettings.ProfileId);
                                openFileAfterScan = GlobalUtility.StringToBool(salesforce_openfileafterscan ?? bool.FalseString);

                                var salesforce_openDestinationFolder = DatabaseUtility.GetProfileSettings(BizCardAttributeType.SALESFORCE_OPENDESTINATIONFOLDER.ToString(), profileSettings.ProfileId);
                                openDestination = GlobalUtility.StringToBool(salesforce_openDestinationFolder ?? bool.FalseString);
                            }
                            break;
                        case BusinessDestinationType.Microsoft:
                            {
                                destinationFolder = DatabaseUtility.GetProfileSettings(BizCardAttributeType.MICROSOFT_FOLDER_NAME.ToString(), profileSettings.ProfileId);

                                var microsoft_openfileafterscan = DatabaseUtility.GetProfileSettings(BizCardAttributeType.MICROSOFT_OPENFILEAFTERSCAN.ToString(), profileSettings.ProfileId);
                                openFileAfterScan = GlobalUtility.StringToBool(microsoft_openfileafterscan ?? bool.FalseString);

                                var microsoft_openDestinationFolder = DatabaseUtility.GetProfileSettings(BizCardAttributeType.MICROSOFT_OPENDESTINATIONFOLDER.ToString(), profileSettings.ProfileId);
                                openDestination = GlobalUtility.StringToBool(microsoft_openDestinationFolder ?? bool.FalseString);
                            }
                            break;
                        case BusinessDestinationType.Google:
                            {
                                destinationFolder = DatabaseUtility.GetProfileSettings(BizCardAttributeType.GOOGLE_FOLDER_NAME.ToString(), profileSettings.ProfileId);

                                var google_openfileafterscan = DatabaseUtility.GetProfileSettings(BizCardAttributeType.GOOGLE_OPENFILEAFTERSCAN.ToString(), profileSettings.ProfileId);
                                openFileAfterScan = GlobalUtility.StringToBool(google_openfileafterscan ?? bool.FalseString);

                                var google_openDestinationFolder = DatabaseUtility.GetProfileSettings(BizCardAttributeType.GOOGLE_OPENDESTINATIONFOLDER.ToString(), profileSettings.ProfileId);
                                openDestination = GlobalUtility.StringToBool(google_openDestinationFolder ?? bool.FalseString);
                            }
                            break;
                        case BusinessDestinationType.Zapier:
                            {
                                destinationFolder = DatabaseUtility.GetProfileSettings(BizCardAttributeType.ZAPIER_FOLDER_NAME.ToString(), profileSettings.ProfileId);

                                var zapier_openfileafterscan = DatabaseUtility.GetProfileSettings(BizCardAttributeType.ZAPIER_OPENFILEAFTERSCAN.ToString(), profileSettings.ProfileId);
                                openFileAfterScan = GlobalUtility.StringToBool(zapier_openfileafterscan ?? bool.FalseString);

                                var zapier_openDestinationFolder = DatabaseUtility.GetProfileSettings(BizCardAttributeType.ZAPIER_OPENDESTINATIONFOLDER.ToString(), profileSettings.ProfileId);
                                openDestination = GlobalUtility.StringToBool(zapier_openDestinationFolder ?? bool.FalseString);
                            }
                            break;
                        default:
                            break;
                    }
                }
                else if (profileSettings.ScanType == (int)ScanType.IDScan)
                {
                    // ID destinations read only a folder; the open-file and open-folder flags stay
                    // false for every ID scan.
                    switch ((IDDestinationType)profileSettings.Destination)
                    {
                        case IDDestinationType.LocalFile:
                            {
                                destinationFolder = DatabaseUtility.GetProfileSettings(IDAttributeType.LOCAL_DESTINATION_LOCAL_FOLDER.ToString(), profileSettings.ProfileId);
                                // Each of the three listed ID destinations sets saveLocalFile; any
                                // other ID destination number leaves it false.
                                saveLocalFile = true;
                            }
                            break;
                        case IDDestinationType.CSVExcel:
                            {
                                destinationFolder = DatabaseUtility.GetProfileSettings(IDAttributeType.CSV_EXCEL_LOCAL_FOLDER.ToString(), profileSettings.ProfileId);
                                saveLocalFile = true;
                            }
                            break;
                        case IDDestinationType.Zapier:
                            {
                                destinationFolder = DatabaseUtility.GetProfileSettings(IDAttributeType.ZAPIER_FOLDER_NAME.ToString(), profileSettings.ProfileId);
                                saveLocalFile = true;
                            }
                            break;
                        default:
                            break;
                    }
                }

                // Runs after whichever branch was taken, so a missing or blank folder setting for
                // any known destination ends up at the root folder path. If a settings read throws
                // first, this line is skipped and the outputs keep whatever had been assigned
                // before the exception.
                if (string.IsNullOrWhiteSpace(destinationFolder))
                {
                    destinationFolder = GlobalUtility.GetRootFolderPath(string.Empty);
                }
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }

        /// <summary>
        /// Writes one bitmap through SaveAsBitmap and returns whether it succeeded. A null bitmap
        /// returns false without touching the disk. After a true result the bitmap has been
        /// disposed, so callers must not draw or save it again.
        /// </summary>
        public static async Task<bool> SaveImage(SKBitmap bitmap, FileType fileFormat, int imageQuality, string saveImagePath, bool isMultiPage, StringBuilder stringBuilderOCRText = null)
        {
            if (bitmap == null)
            {
                return false;
            }

            // isMultiPage only affects the PDF type, and the text builder is only filled for XLSX
            // and DOC.
            if (await SaveAsBitmap(bitmap, saveImagePath, fileFormat, imageQuality, isMultiPage, stringBuilderOCRText))
            {
                bitmap?.Dispose();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Picks a writer by type and returns true only when it finished without an exception; a
        /// null bitmap or any logged exception gives false. BMP and TIFF go through System.Drawing,
        /// PDF through the Skia PDF builders, SearchablePDF through IImageEditingService, XLSX and
        /// DOC through OCR, and every remaining type through the Skia encoder as JPEG.
        /// </summary>
        private static async Task<bool> SaveAsBitmap(SKBitmap bitmap, string saveImagePath, FileType fileFormat, int imageQuality, bool isMultiPage = false, StringBuilder stringBuilderOCRText = null)
        {
            try
            {
                if (bitmap != null)
                {
                    // BMP and TIFF are written through System.Drawing (libgdiplus off Windows),
                    // from a PNG encoding of the bitmap. The Skia encoder switch below never
                    // sees TIFF.
                    if (fileFormat == FileType.BMP || fileFormat == FileType.TIFF)
                    {
                        // The PNG round-trip lets System.Drawing read Skia's pixels; imageQuality
                        // is not applied on this path. The usings nest so the PNG stream stays
                        // open for as long as the System.Drawing image exists, which
                        // Image.FromStream needs.
                        using (var skImage = SKImage.FromBitmap(bitmap))
                        using (var pngData = skImage.Encode(SKEncodedImageFormat.Png, 100))
                        using (var pngStream = pngData.AsStream())
                        using (var image = System.Drawing.Image.FromStream(pngStream))
                        {
                            // Only BMP or TIFF reach here, so the conditional never yields any
                            // other System.Drawing format.
                            image.Save(saveImagePath, fileFormat == FileType.BMP ? System.Drawing.Imaging.ImageFormat.Bmp : System.Drawing.Imaging.ImageFormat.Tiff);
                            bitmap?.Dispose();
                        }
                        return true;
                    }

                    // The PDF and document branches below leave the bitmap undisposed; SaveImage
                    // disposes it once they return true.
                    if (fileFormat == FileType.PDF)
                    {
                        if (isMultiPage == false)
                        {
                            // Both builders get a one-element list, and with one bitmap each makes
                            // a single page the size of that bitmap, so isMultiPage does not
                            // change the page layout here.
                            return CreateSinglePagePdf([bitmap], saveImagePath);
                        }
                        else
                        {
                            return CreatePdfFromBitmaps([bitmap], saveImagePath);
                        }
                    }
                    else if (fileFormat == FileType.SearchablePDF)
                    {
                        // The numeric result from CreatePDF must be greater than 5 for the save to
                        // be reported as successful.
                        var document = await App.GetService<IImageEditingService>().CreatePDF(new List<SKBitmap>() { bitmap }, saveImagePath, true);
                        return document > 5;
                    }
                    else if (fileFormat == FileType.XLSX)
                    {
                        // The out value holds the plain text CreateExcelFile pulled from the OCR
                        // data, and it is appended to the caller's builder only when one was
                        // passed.
                        bool result = CreateExcelFile(new List<SKBitmap> { bitmap }, saveImagePath, out string tsv);
                        if (stringBuilderOCRText != null)
                        {
                            stringBuilderOCRText.Append(tsv);
                        }
                        return result;
                    }
                    else if (fileFormat == FileType.DOC)
                    {
                        // Same as the XLSX branch with the Word builder; the page DPI comes from
                        // the active profile inside CreateWordFile.
                        bool result = CreateWordFile(new List<SKBitmap> { bitmap }, saveImagePath, out string tsv);
                        if (stringBuilderOCRText != null)
                        {
                            stringBuilderOCRText.Append(tsv);
                        }
                        return result;
                    }

                    // Get the right format:
                    SKEncodedImageFormat format = fileFormat switch
                    {
                        FileType.JPG => SKEncodedImageFormat.Jpeg,
                        FileType.BMP => SKEncodedImageFormat.Bmp,
                        FileType.JPEG => SKEncodedImageFormat.Jpeg,
                        _ => SKEncodedImageFormat.Jpeg,
                    };

                    // Create a new bitmap to avoid modifying the original one
                    var resizedBitmap = new SKBitmap(bitmap.Width, bitmap.Height);
                    // The copy is the same size as the source, so drawing at the origin with
                    // linear sampling copies pixels one to one; the copy, not the source, is what
                    // gets encoded.
                    using (var canvas = new SKCanvas(resizedBitmap))
                    {
                        // Draw the original bitmap onto the new one
                        canvas.DrawBitmap(bitmap, new SKPoint(0, 0), new SKSamplingOptions(SKFilterMode.Linear, SKMipmapMode.None));
                    }

                    // Any type not caught above, such as a profile number outside the enum, falls
                    // to the JPEG arm of the switch, whatever extension saveImagePath carries.
                    // imageQuality is passed to Skia as given.
                    using (var encodedData = resizedBitmap.Encode(format, imageQuality))
                    {
                        using (var fileStream = File.OpenWrite(saveImagePath))
                        {
                            encodedData.SaveTo(fileStream);

                            // Both the caller's bitmap and the copy are disposed while the file
                            // stream is still open, after the encoded bytes were written.
                            bitmap?.Dispose();

                            // Cleanup the copied bitmap
                            resizedBitmap?.Dispose();
                        }
                    }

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
        /// Runs OCR on each bitmap and builds a Word file through OcrDocumentService, returning the
        /// recognised text through fileOCRText. An empty list returns false with empty text; a null
        /// list throws from Any, and with no catch here any OCR or conversion failure reaches the
        /// caller. Reaching the end always returns true.
        /// </summary>
        public static bool CreateWordFile(List<SKBitmap> sKBitmaps, string outputPath, out string fileOCRText)
        {
            fileOCRText = string.Empty;
            if (!sKBitmaps.Any())
            {
                return false;
            }

            QualaNor.Profile currentProfile = GlobalSettings.ActiveProfile;

            // 300 is used only when there is no active profile; otherwise the profile value
            // replaces it before the switch.
            int dpi = 300;  // default DPI
            if (currentProfile != null)
            {
                dpi = currentProfile.DPI;
            }

            // The stored value is read as a DPI enum and mapped to a plain number; a value
            // matching none of the six cases is passed to the Word builder unchanged.
            switch ((DPI)dpi)
            {
                case DPI.DPI_100:
                    {
                        dpi = 100;
                        break;
                    }
                case DPI.DPI_150:
                    {
                        dpi = 150;
                        break;
                    }
                case DPI.DPI_200:
                    {
                        dpi = 200;
                        break;
                    }
                case DPI.DPI_300:
                    {
                        dpi = 300;
                        break;
                    }
                case DPI.DPI_600:
                    {
                        dpi = 600;
                        break;
                    }
                case DPI.DPI_1200:
                    {
                        dpi = 1200;
                        break;
                    }
            }
            var imageProcessing = App.GetService<IImageEditingService>();

            var ocrService = App.GetService<OcrDocumentService>();
            // Several bitmaps go to the list overload, one (TSV, width, height) entry per page in
            // list order; a single bitmap uses the overload that takes one TSV with its size.
            if (sKBitmaps.Count > 1)
            {
                List<(string, int, int)> contents = [];
                foreach (var bitmap in sKBitmaps)
                {
                    var tsv = imageProcessing.GenerateTsvFromMat(bitmap);
                    // Every page's text is prefixed with a newline, so multi-page text starts with
                    // a newline while single-page text does not.
                    fileOCRText += $"\n{ExtractTextFromTsvRegex(tsv)}";
                    contents.Add((tsv, bitmap.Width, bitmap.Height));
                }
                ocrService.ConvertToWord(contents, outputPath, dpi);
            }
            else
            {
                var bitmap = sKBitmaps[0];
                var tsv = imageProcessing.GenerateTsvFromMat(bitmap);
                fileOCRText = ExtractTextFromTsvRegex(tsv);
                ocrService.ConvertToWord(tsv, outputPath, bitmap.Width, bitmap.Height, dpi);
            }

            return true;
        }

        /// <summary>
        /// Takes capture group 1 of every match of RegexConstants.TEXT_TSV, drops captures that are
        /// empty or whitespace, and joins the rest with newlines. No match returns an empty string;
        /// a null tsv throws from Regex.Matches.
        /// </summary>
        public static string ExtractTextFromTsvRegex(string tsv)
        {
            MatchCollection matches = Regex.Matches(tsv, RegexConstants.TEXT_TSV);
            var textList = matches.Select(m => m.Groups[1].Value).Where(t => !string.IsNullOrWhiteSpace(t));
            return string.Join("\n", textList);
        }

        /// <summary>
        /// Excel counterpart of CreateWordFile with the branch test turned round: exactly one
        /// bitmap uses the single-TSV overload, more than one the list overload. The values 10 and
        /// 25 go to ConvertToExcel unchanged in both overloads. An empty list returns false, other
        /// failures throw to the caller, and reaching the end returns true.
        /// </summary>
        public static bool CreateExcelFile(List<SKBitmap> sKBitmaps, string outputPath, out string fileOCRText)
        {
            fileOCRText = string.Empty;
            if (!sKBitmaps.Any())
            {
                return false;
            }

            var imageProcessing = App.GetService<IImageEditingService>();
            var ocrService = App.GetService<OcrDocumentService>();
            if (sKBitmaps.Count == 1)
            {
                var bitmap = sKBitmaps[0];
                var tsv = imageProcessing.GenerateTsvFromMat(bitmap);
                // Single-page text has no leading newline; the multi-page loop below prefixes each
                // page with one.
                ocrService.ConvertToExcel(tsv, outputPath, 10, 25);
                fileOCRText = ExtractTextFromTsvRegex(tsv);
            }
            else
            {
                List<string> contents = [];
                foreach (var bitmap in sKBitmaps)
                {
                    var tsv = imageProcessing.GenerateTsvFromMat(bitmap);
                    fileOCRText = fileOCRText + "\n" + ExtractTextFromTsvRegex(tsv);
                    contents.Add(tsv);
                }
                // Only the TSV strings are passed for multiple pages; unlike the Word path, no
                // page sizes go with them.
                ocrService.ConvertToExcel(contents, outputPath, 10, 25);
            }

            return true;
        }

        /// <summary>
        /// Returns the size as a number plus B, KB or MB using Constant.FILE_SIZE_FORMAT, or an
        /// empty string when the file is missing or reading fails. The loop divides by the
        /// ONE_THOUSAND_AND_TWENTY_FOUR constant, call it K, while the value is at least K and a
        /// larger unit is left. Example: 3·K·K bytes divide twice to 3 and take MB; K·K·K bytes
        /// stop at MB and show K MB, since there is no larger unit.
        /// </summary>
        public static string GetReadableFileSize(string filePath)
        {
            string fileSize = string.Empty;

            try
            {
                // Define the suffix for the file size units
                string[] suffixes = { "B", "KB", "MB" };

                // A missing file is not an error: the method skips straight to returning the empty
                // string.
                if (File.Exists(filePath))
                {
                    // Get the file size in bytes
                    double fileSizeInBytes = new FileInfo(filePath).Length;

                    // Determine the appropriate suffix index
                    int suffixIndex = 0;
                    while (fileSizeInBytes >= Constants.Constant.ONE_THOUSAND_AND_TWENTY_FOUR && suffixIndex < suffixes.Length - 1)
                    {
                        fileSizeInBytes /= Constants.Constant.ONE_THOUSAND_AND_TWENTY_FOUR;
                        suffixIndex++;
                    }

                    // Format the file size according to the appropriate suffix
                    fileSize = string.Format(Constant.FILE_SIZE_FORMAT, fileSizeInBytes, suffixes[suffixIndex]);
                }
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }

            // Output the file size
            return fileSize;
        }

        /// <summary>
        /// async void: callers cannot await it or see its failures, and both catch blocks log
        /// instead of throwing. The work runs on a thread-pool thread. On Windows, Explorer opens
        /// with the file selected; elsewhere the MAUI Launcher is asked to open the containing
        /// folder.
        /// </summary>
        public static async void OpenFileLocation(string filePath)
        {
            try
            {
                await Task.Run(() =>
                {
                    try
                    {
                        // GetDirectoryName returns null for a null path or a root, and then
                        // nothing is opened.
                        if (System.IO.Path.GetDirectoryName(filePath) != null)
                        {
                            // Explorer is Windows' own; elsewhere the host's launcher opens the folder.
                            if (!OperatingSystem.IsWindows())
                            {
                                // The folder path must be absolute, since new Uri throws on a
                                // relative string; Wait blocks this worker thread until the
                                // launcher answers, and any failure is logged by the inner catch.
                                Launcher.OpenAsync(new Uri(System.IO.Path.GetDirectoryName(filePath))).Wait();
                                return;
                            }

                            // The whole file path is quoted after /select so paths with spaces
                            // reach Explorer as one argument.
                            ProcessStartInfo startInfo = new ProcessStartInfo
                            {
                                FileName = "explorer.exe",

                                Arguments = $"/select,\"{filePath}\"",
                                UseShellExecute = true
                            };

                            Process.Start(startInfo);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHandler.LogError(ex);
                    }
                });

            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }

        /// <summary>
        /// No catch here: a path that is not a valid absolute URI, or a launcher failure, reaches
        /// the caller, and SaveScanData's catch turns that into a logged error that skips its
        /// remaining steps.
        /// </summary>
        public static async Task OpenFile(string filePath)
        {
            await Launcher.OpenAsync(new Uri(filePath));
        }

        /// <summary>
        /// Builds the PDF in a MemoryStream with one page per bitmap, in list order, and writes the
        /// bytes to disk only after the document is closed, so an exception before the write leaves
        /// any existing file untouched. Each page takes the bitmap's pixel size as PDF points. A
        /// null or empty list returns false; any exception is logged and returns false.
        /// </summary>
        public static bool CreatePdfFromBitmaps(List<SKBitmap> bitmaps, string outputFilePath)
        {
            try
            {
                if (bitmaps == null || bitmaps.Count == 0)
                {
                    return false;
                }

                using (var pdfStream = new MemoryStream())
                using (var document = SKDocument.CreatePdf(pdfStream))
                {
                    foreach (var bitmap in bitmaps)
                    {
                        // Pages can differ in size; each one follows its own bitmap, with no
                        // scaling.
                        int pageHeight = bitmap.Height; // Ensure proper page height
                        int pageWidth = bitmap.Width;

                        // EndPage must be called before the next BeginPage; it runs inside the
                        // using so the page is closed before its canvas is disposed.
                        using (var canvas = document.BeginPage(pageWidth, pageHeight))
                        {
                            canvas.DrawBitmap(bitmap, new SKPoint(0, 0),
                                              new SKSamplingOptions(SKFilterMode.Linear, SKMipmapMode.None));
                            document.EndPage();
                        }
                    }
                    // Close finishes writing the PDF into the stream; ToArray before this point
                    // would return an incomplete file.
                    document.Close();
                    System.IO.File.WriteAllBytes(outputFilePath, pdfStream.ToArray());
                    return true;
                }
            }
            catch (Exception exception)
            {
                LogHandler.LogError(exception);
                return false;
            }
        }

        /// <summary>
        /// Stacks every bitmap on one tall page: width is the widest bitmap, height the sum of all
        /// heights, each bitmap centred horizontally below the previous one. Example: 800×600 and
        /// 1000×400 give a 1000×1000 page, the first drawn at (100, 0) and the second at (0, 600).
        /// A height sum beyond int range makes Sum throw OverflowException, which the catch turns
        /// into false.
        /// </summary>
        public static bool CreateSinglePagePdf(List<SKBitmap> bitmaps, string outputFilePath)
        {
            try
            {
                if (bitmaps == null || bitmaps.Count == 0)
                {
                    return false;
                }

                // Calculate total height and maximum width
                int totalHeight = bitmaps.Sum(b => b.Height);
                int maxWidth = bitmaps.Max(b => b.Width);

                using (var pdfStream = new MemoryStream())
                using (var document = SKDocument.CreatePdf(pdfStream))
                using (var canvas = document.BeginPage(maxWidth, totalHeight))
                {
                    int yOffset = 0;
                    foreach (var bitmap in bitmaps)
                    {
                        // center each image horizontally
                        int xOffset = (maxWidth - bitmap.Width) / 2;
                        // xOffset uses integer division, so an odd width difference puts the spare
                        // pixel on the right: 1000 minus 799 gives 201 and an offset of 100.
                        canvas.DrawBitmap(bitmap, new SKPoint(xOffset, yOffset),
                                          new SKSamplingOptions(SKFilterMode.Linear, SKMipmapMode.None));
                        yOffset += bitmap.Height;
                    }

                    // The single page is ended once, after every bitmap is drawn, and the document
                    // closed before the stream is read.
                    document.EndPage();
                    document.Close();

                    System.IO.File.WriteAllBytes(outputFilePath, pdfStream.ToArray());
                    return true;
                }
            }
            catch (Exception exception)
            {
                LogHandler.LogError(exception);
                return false;
            }
        }

        /// <summary>
        /// Tries to open the file for exclusive read-write. Success means not in use and returns
        /// false, with finally closing the stream. Failure, including a missing file, shows an
        /// alert with the exception message: Ok retries by calling this method again, Cancel
        /// returns true. Each retry is a fresh nested call, so repeated Ok presses deepen the call
        /// chain.
        /// </summary>
        public static async Task<bool> IsFileInUseAsync(string path)
        {
            FileStream fs = null;
            try
            {
                try
                {
                    // FileShare.None fails if any other handle is open on the file, whether for
                    // reading or writing.
                    fs = new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
                }
                catch (Exception ex)
                {
                    // The alert is awaited on App.MainPage cast to Page; its bool is true for the
                    // accept button, Ok.
                    if (await ((Page)App.MainPage).DisplayAlertAsync("Error", ex.Message + System.Environment.NewLine + "Some Permissions not granted or the file is in use by other application", "Ok", "Cancel"))
                    {
                        return await IsFileInUseAsync(path);
                    }
                    return true;
                }
                return false;
            }
            finally
            {
                // Closes the probe handle in every outcome; it stays null when the open failed,
                // which the ?. covers.
                fs?.Close();
            }
        }

        /// <summary>
        /// Runs after a scan file is written: adds a scan history entry, then, for document scans
        /// only, uploads the file to the chosen cloud destination, opens the file or its folder if
        /// asked, and bumps usage counters. Steps run in that order, and any exception, from an
        /// upload for instance, is logged and skips everything after it, including the counters.
        /// </summary>
        public static async Task SaveScanData(
            QualaNor.Profile profile, string filePath, bool saveLocalFile, bool openFileAfterScan, bool openDestination, int pageCount = 1, string ocrText = ""
        )
        {
            try
            {
                // add scan history
                var history = new SearchModelScanHistory()
                {
                    FileName = System.IO.Path.GetFileName(filePath),
                    FilePath = filePath,
                    Destination = profile.Destination.ToString(),
                    DocumentTag = string.Empty,
                    Pages = pageCount,
                    FileSize = GetReadableFileSize(filePath),
                    FileType = profile.FileType.ToString(),
                    FileContent = profile.FileType is (int)FileType.DOC or (int)FileType.XLSX
                        ? ocrText
                        : App.GetService<IImageEditingService>().GetTextFromPDF(filePath, out int pages)
                };

                // History is written first, so the scan is recorded even when the upload below
                // fails or is skipped. For DOC and XLSX the indexed content is the OCR text passed
                // in; for every other type it is text read from the saved file through
                // GetTextFromPDF.
                SearchUtility.AddScanHistory(history);

                // copy file to the selected destination
                if ((ScanType)profile.ScanType == ScanType.DocumentScan)
                {
                    // check the destination separately
                    if ((DocumentDestinationType)profile.Destination == DocumentDestinationType.GoogleDrive)
                    {
                        // The credential is stored as JSON in system settings, not per profile; a
                        // blank value shows a session message instead of uploading.
                        var gsettingsString = QualaNor.DatabaseUtility.GetSystemSettings(GeneralSettingType.GOOGLEDRIVE_CREDENTIAL.ToString());

                        if (!string.IsNullOrWhiteSpace(gsettingsString))
                        {
                            var gCred = Newtonsoft.Json.JsonConvert.DeserializeObject<Services.GDCredential>(gsettingsString);
                            var googleDriveFolderName = DatabaseUtility.GetProfileSettings(OutputAttributeType.GOOGLEDRIVE_FOLDER_NAME.ToString(), profile.ProfileId);

                            // The upload gets the profile's prompt-overwrite flag, its recipients
                            // setting and the page count; the counter below moves only when the
                            // await completes without throwing.
                            await GoogleDriveService.Instance.AuthorizeAndUpload(gCred, filePath, GlobalUtility.GetMimeType(filePath), googleDriveFolderName, profile.IsPromptOverwrite, DatabaseUtility.GetProfileSettings(DocumentDestinationConstants.GOOGLE_DRIVE_EMAIL_RECIPIENTS_PROFILE_KEY, profile.ProfileId), pageCount);
                            GlobalSettings.ZohoService.UpdateDocumentScanDestinationCounts(DocumentDestinationType.GoogleDrive);
                        }
                        else
                        {
                            await UIUtility.ShowMessage(Constant.MESSAGE_GOOGLE_DRIVE_SESSION_INVALID + LanguageResourceManager.MSG_SESSION_INVALID, MessageType.Information);
                        }
                    }
                    else if ((DocumentDestinationType)profile.Destination == DocumentDestinationType.Dropbox)
                    {
                        // Same pattern as the branch above: a stored token gates the upload, the
                        // folder comes from the profile, and a blank token leads to a session
                        // message.
                        var dropboxkey = QualaNor.DatabaseUtility.GetSystemSettings(GeneralSettingType.DROPBOX_ACCESS_TOKEN.ToString());
                        if (!string.IsNullOrWhiteSpace(dropboxkey))
                        {
                            var dropboxfoldername = DatabaseUtility.GetProfileSettings(OutputAttributeType.DROPBOX_FOLDER_NAME.ToString(), profile.ProfileId);
                            await WeltaTra.Services.DropboxService.Instance.UploadFileAsync(dropboxkey, [filePath], dropboxfoldername, profile.IsPromptOverwrite, DatabaseUtility.GetProfileSettings(DocumentDestinationConstants.DROPBOX_EMAIL_RECIPIENTS_PROFILE_KEY, profile.ProfileId), pageCount);
                            GlobalSettings.ZohoService.UpdateDocumentScanDestinationCounts(DocumentDestinationType.Dropbox);
                        }
                        else
                        {
                            await UIUtility.ShowMessage(Constant.MESSAGE_DROPBOX_SESSION_INVALID + LanguageResourceManager.MSG_SESSION_INVALID, MessageType.Information);
                        }
                    }
                    else if ((DocumentDestinationType)profile.Destination == DocumentDestinationType.OneDrive)
                    {
                        var cloudkey = QualaNor.DatabaseUtility.GetSystemSettings(GeneralSettingType.ONEDRIVE_ACCESS_TOKEN.ToString());
                        if (!string.IsNullOrWhiteSpace(cloudkey))
                        {
                            var onedrivefoldername = DatabaseUtility.GetProfileSettings(OutputAttributeType.ONEDRIVE_FOLDER_NAME.ToString(), profile.ProfileId);
                            await WeltaTra.Services.OneDriveService.Instance.UploadFileAsync(cloudkey, [filePath], onedrivefoldername, profile.IsPromptOverwrite, DatabaseUtility.GetProfileSettings(DocumentDestinationConstants.ONEDRIVE_EMAIL_RECIPIENTS_PROFILE_KEY, profile.ProfileId), pageCount);
                            GlobalSettings.ZohoService.UpdateDocumentScanDestinationCounts(DocumentDestinationType.OneDrive);
                        }
                        else
                        {
                            await UIUtility.ShowMessage(Constant.MESSAGE_ONEDRIVE_SESSION_INVALID + LanguageResourceManager.MSG_SESSION_INVALID, MessageType.Information);
                        }
                    }
                    else if ((DocumentDestinationType)profile.Destination == DocumentDestinationType.SharePoint)
                    {
                        // This branch is gated on the SharePoint site setting; cloudkey and
                        // siteName read that same setting, and only siteName is passed on.
                        var cloudkey = QualaNor.DatabaseUtility.GetSystemSettings(GeneralSettingType.SHAREPOINT_SITE.ToString());
                        if (!string.IsNullOrWhiteSpace(cloudkey))
                        {
                            string folderName = DatabaseUtility.GetSystemSettings(GeneralSettingType.SHAREPOINT_DOCUMENT_LIBRARY.ToString());
                            var siteName = DatabaseUtility.GetSystemSettings(GeneralSettingType.SHAREPOINT_SITE.ToString());
                            var sharepointfoldername = DatabaseUtility.GetProfileSettings(OutputAttributeType.SHAREPOINT_FOLDER_NAME.ToString(), profile.ProfileId);

                            // SharePoint signs in with the OneDrive (Microsoft) token; the document
                            // library setting is the drive the file goes to.
                            await WeltaTra.Services.SharePointService.Instance.UploadFileAsync(QualaNor.DatabaseUtility.GetSystemSettings(GeneralSettingType.ONEDRIVE_ACCESS_TOKEN.ToString()), [filePath], folderName, siteName, profile.IsPromptOverwrite, sharepointfoldername, pageCount);
                            GlobalSettings.ZohoService.UpdateDocumentScanDestinationCounts(DocumentDestinationType.SharePoint);
                        }
                        else
                        {
                            await UIUtility.ShowMessage(Constant.MESSAGE_ONEDRIVE_SESSION_INVALID + LanguageResourceManager.MSG_SESSION_INVALID, MessageType.Information);
                        }
                    }
                    else if ((DocumentDestinationType)profile.Destination == DocumentDestinationType.ICloud)
                    {
                        // The iCloud branch has no destination counter of its own, and its upload
                        // receives only the path and the prompt-overwrite flag.
                        if (ICloudDriveService.IsICloudConfigure())
                        {
                            await ICloudDriveService.Instance.UploadFileAsync([filePath], profile.IsPromptOverwrite);
                        }
                        else
                        {
                            await UIUtility.ShowMessage(LanguageResourceManager.MSG_ICLOUD_CONFIGURE, MessageType.Information);
                        }
                    }

                    // Opening waits for the upload to finish; OpenFile is awaited, while
                    // OpenFileLocation is async void and returns at once.
                    if (openFileAfterScan == true)
                    {
                        await OpenFile(filePath);
                    }

                    if (openDestination == true)
                    {
                        OpenFileLocation(filePath);
                    }

                    // The LocalFile counter is bumped for every document scan that gets this far,
                    // cloud destinations included.
                    GlobalSettings.ZohoService.UpdateDocumentScanDestinationCounts(DocumentDestinationType.LocalFile);
                }

                // The file-type counter runs for every scan type, not only document scans.
                GlobalSettings.ZohoService.UpdateFileTypeCount(profile.FileType);
            }
            catch (Exception ex)
            {
                LanreviaLogHandler.LogHandler.LogError(ex);
            }
        }

        /// <summary>
        /// Indexes a scanned business card and, for a new scan, sends the contact to the profile's
        /// destination. A null contact does nothing. The contact is always added to the index
        /// first; destination work runs only for BizCardOperationType.Scan, while the
        /// AddContactAction callback runs for every operation type, unless an earlier return or
        /// exception stops the method.
        /// </summary>
        public static async Task SaveBusinessScanData(
            QualaNor.Profile profile,
            BizCardContactModel bizCardContact,
            string filePath,
            string backFilePath,
            BizCardOperationType bizCardOperationType = BizCardOperationType.Scan,
            string id = ""
            )
        {
            try
            {
                // This is the same object the caller passed, so the Id and path assignments below
                // change the caller's contact.
                var newBizCardContact = bizCardContact;
                if (newBizCardContact != null)
                {
                    var searchModelBizCardContact = new SearchModelBizCardContact
                    {
                        PathFront = filePath,
                        PathBack = backFilePath,
                        FirstName = newBizCardContact.FirstName,
                        LastName = newBizCardContact.LastName,
                        Address = newBizCardContact.Address,
                        MobilePhone = newBizCardContact.MobilePhone,
                        OfficePhone = newBizCardContact.OfficePhone,
                        Company = newBizCardContact.Company,
                        Email = newBizCardContact.Email,
                        Fax = newBizCardContact.Fax,
                        Notes = newBizCardContact.Notes,
                        Website = newBizCardContact.Website,
                        Title = newBizCardContact.Title,
                        CreatedDate = GlobalUtility.GetTickValueFromDateTime(string.Empty),
                    };

                    SearchUtility.AddBizCardIndexFile(searchModelBizCardContact, id);
                    // Id is copied after AddBizCardIndexFile, so the contact carries whatever Id
                    // that call left on the search model.
                    newBizCardContact.Id = searchModelBizCardContact.Id;
                    newBizCardContact.PathBack = searchModelBizCardContact.PathBack;
                    newBizCardContact.PathFront = searchModelBizCardContact.PathFront;

                    // Operation types other than Scan skip every destination call and both
                    // counters, yet still reach the callback.
                    if (bizCardOperationType == BizCardOperationType.Scan)
                    {
                        if (profile.Destination == (int)BusinessDestinationType.Outlook)
                        {
                            var defaultContact = DatabaseUtility.GetSystemSettings(SettingKey.OutlookContactFolder);

                            // Without a chosen Outlook folder, no Outlook contact is made and no
                            // message is shown.
                            if (!string.IsNullOrEmpty(defaultContact))
                            {
                                OutlookClassicService newOutlookClsvc = new OutlookClassicService();
                                // The returned bool picks the success or failure message; only
                                // success moves the Outlook counter.
                                if (await newOutlookClsvc.CreateOutlookContact(searchModelBizCardContact, defaultContact))
                                {
                                    await UIUtility.ShowMessage(string.Format(LanguageResourceManager.MSG_OUTLOOK_CONTACT_SUCCESS, searchModelBizCardContact.FirstName, searchModelBizCardContact.LastName), MessageType.Information);
                                    GlobalSettings.ZohoService.UpdateBizCardScanDestinationCounts(BusinessDestinationType.Outlook);
                                }
                                else
                                {
                                    await UIUtility.ShowMessage(string.Format(LanguageResourceManager.MSG_OUTLOOK_CONTACT_FAILED, searchModelBizCardContact.FirstName, searchModelBizCardContact.LastName), MessageType.Information);
                                }
                            }
                        }
                        else if (profile.Destination == (int)BusinessDestinationType.CSVExcel)
                        {
                            // The CSV file path is the profile's folder setting, or the root
                            // folder path when blank, combined with the fixed
                            // Constant.DEFAULT_CSV_NAME. A false result from the writer is silent
                            // apart from the counter not moving.
                            var csvFileName = DatabaseUtility.GetProfileSettings(BizCardAttributeType.CSV_EXCEL_LOCAL_FOLDER.ToString(), profile.ProfileId);

                            if (string.IsNullOrWhiteSpace(csvFileName))
                            {
                                csvFileName = GlobalUtility.GetRootFolderPath(string.Empty);
                            }
                            csvFileName = System.IO.Path.Combine(csvFileName, Constant.DEFAULT_CSV_NAME);

                            if (!string.IsNullOrWhiteSpace(csvFileName))
                            {
                                if (await new CsvService().WriteNewContactCsvFile(csvFileName, newBizCardContact))
                                {
                                    GlobalSettings.ZohoService.UpdateBizCardScanDestinationCounts(BusinessDestinationType.CSVExcel);
                                }
                            }
                        }
                        else if (profile.Destination == (int)BusinessDestinationType.Salesforce)
                        {
                            // The value that gates the Salesforce call, and is passed to it, is
                            // read from system settings under the SALESFORCE_INSTANCE_URL key, not
                            // from the profile.
                            var defaultSessionID = DatabaseUtility.GetSystemSettings(BizCardAttributeType.SALESFORCE_INSTANCE_URL.ToString());
                            if (!string.IsNullOrWhiteSpace(defaultSessionID))
                            {
                                if (await SalesforceService.Instance.AddContactAsync(defaultSessionID, newBizCardContact))
                                {
                                    GlobalSettings.ZohoService.UpdateBizCardScanDestinationCounts(BusinessDestinationType.Salesforce);
                                    LogHandler.LogInfo(Constant.INFO_SALESFORCE_IS_UPDATED);
                                }
                            }
                            else
                            {
                                await UIUtility.ShowMessage(Constant.MESSAGE_SALESFORCE_SESSION_INVALID + LanguageResourceManager.MSG_SESSION_INVALID, MessageType.Information);
                            }
                        }
                        else if (profile.Destination == (int)BusinessDestinationType.Microsoft)
                        {
                            // Microsoft contacts are gated on a stored access token; the folder
                            // name is a system setting, not a profile one.
                            var defaultSessionID = DatabaseUtility.GetSystemSettings(BizCardAttributeType.MICROSOFT_ACCESS_TOKEN.ToString());
                            if (!string.IsNullOrWhiteSpace(defaultSessionID))
                            {
                                var folderName = QualaNor.DatabaseUtility.GetSystemSettings(BizCardAttributeType.MICROSOFT_FOLDER_NAME.ToString());

                                // A blank folder setting passes null; otherwise a one-element
                                // array with the folder name.
                                if (await MicrosoftService.Instance.AddContactAsync(defaultSessionID, newBizCardContact, string.IsNullOrWhiteSpace(folderName) ? null : [folderName]))
                                {
                                    GlobalSettings.ZohoService.UpdateBizCardScanDestinationCounts(BusinessDestinationType.Microsoft);
                                }
                            }
                            else
                            {
                                await UIUtility.ShowMessage(Constant.MESSAGE_MICROSOFT_SESSION_INVALID + LanguageResourceManager.MSG_SESSION_INVALID, MessageType.Information);
                            }
                        }
                        else if (profile.Destination == (int)BusinessDestinationType.Google)
                        {
                            // The stored credential JSON is used twice: as the raw string for
                            // AddContactAsync and, deserialized, for validation and the label
                            // call's access token.
                            var defaultGoogleAccessToken = DatabaseUtility.GetSystemSettings(Website.SGDriveCredentials);
                            if (!string.IsNullOrWhiteSpace(defaultGoogleAccessToken))
                            {
                                var gCred = Newtonsoft.Json.JsonConvert.DeserializeObject<Services.GDCredential>(defaultGoogleAccessToken);
                                // Returning here leaves the method early, so the file-type counter
                                // and the AddContactAction callback are skipped for this scan.
                                if (gCred == null)
                                {
                                    return;
                                }

                                // refresh token every time
                                bool isValidateToken = GoogleContactsService.Instance.ValidateAccessToken(gCred);
                                // A false validation result skips adding the contact, with no
                                // message shown.
                                if (isValidateToken)
                                {
                                    var contact = ContactMapper.ConvertToGoogleContact(newBizCardContact);
                                    var contactId = await GoogleContactsService.Instance.AddContactAsync(defaultGoogleAccessToken, contact);

                                    // With an empty contact id the label step and the counter are
                                    // skipped.
                                    if (!string.IsNullOrEmpty(contactId))
                                    {
                                        // The Google counter moves only when a label is configured
                                        // and AddContactToLabelAsync returns true; with no label
                                        // set the contact is added but not counted.
                                        var defaultLabel = DatabaseUtility.GetSystemSettings(BizCardAttributeType.GOOGLE_LABEL_NAME.ToString());
                                        if (!string.IsNullOrWhiteSpace(defaultLabel))
                                        {
                                            var result = await GoogleContactsService.AddContactToLabelAsync(gCred.AccessToken, defaultLabel, contactId);
                                            if (result)
                                            {
                                                GlobalSettings.ZohoService.UpdateBizCardScanDestinationCounts(BusinessDestinationType.Google);
                                            }
                                        }
                                    }
                                }
                                gCred = null;
                            }
                            else
                            {
                                await UIUtility.ShowMessage(Constant.MESSAGE_GOOGLE_CONTACT_SESSION_INVALID + LanguageResourceManager.MSG_SESSION_INVALID, MessageType.Information);
                            }
                        }
                        else if (profile.Destination == (int)BusinessDestinationType.MyContactsOnly)
                        {
                            // My Contacts Only keeps the contact in the local index written above;
                            // only its counter is bumped here.
                            GlobalSettings.ZohoService.UpdateBizCardScanDestinationCounts(BusinessDestinationType.MyContactsOnly);
                        }

                        GlobalSettings.ZohoService.UpdateFileTypeCount(profile.FileType);
                    }

                    // The action is read from the singleton at call time; when nothing is
                    // assigned, the ?.Invoke does nothing.
                    Action<BizCardContactModel> addContactAction = ActionSingleton.Instance.AddContactAction;
                    addContactAction?.Invoke(newBizCardContact);
                }
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }

        /// <summary>
        /// Disposes every bitmap in the list, skipping null entries. The list itself is not
        /// cleared, so it still holds the disposed objects afterwards. A null list throws on
        /// GetEnumerator, which is logged like any other failure.
        /// </summary>
        public static void CleanUpImage(List<SKBitmap> sKBitmaps)
        {
            try
            {
                // Dispose all the SKBitmaps
                using (var bitmaps = sKBitmaps.GetEnumerator())
                {
                    while (bitmaps.MoveNext())
                    {
                        SKBitmap bitmap = bitmaps.Current;
                        bitmap?.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }

        /// <summary>
        /// Compares the full folder of folderPath with the folder that holds filePath, ignoring
        /// case. Relative inputs are resolved against the current directory first. Example:
        /// C:\Scans and c:\scans\id.jpg compare equal.
        /// </summary>
        public static bool IsFromSameDestination(string folderPath, string filePath)
        {
            var targetFolderPath = new DirectoryInfo(folderPath).FullName;
            var outputFolderPath = new FileInfo(filePath).Directory.FullName;
            return targetFolderPath.Equals(outputFolderPath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Saves the images of a scanned ID card and creates or updates its index record, looked up
        /// by the card's DD value. A new card gets fresh names from GetFileName; a known card
        /// reuses its stored paths when its front image lies in the current destination folder,
        /// else it gets fresh names too. Front and back must both be present for anything to be
        /// written. Afterwards an activity entry is added, the CSV file is written for the CSV
        /// destination, and counters move.
        /// </summary>
        public static async Task SaveIDCardData(
            QualaNor.Profile profile,
            SKBitmap frontBitmap,
            SKBitmap backBitmap,
            SKBitmap portraitBitmap,
            SearchModelIDCard searchModelIDCard
            )
        {
            try
            {
                if (profile == null)
                {
                    return;
                }

                string currentProfileDestinationfolder = string.Empty;
                bool currentProfileOpenFileAfterScan, currentProfileOpenDestination, currentProfileToSaveLocalFile;
                string frontImagePath = string.Empty, backImagePath = string.Empty, portraitOutputPath = string.Empty;

                // A null result means the card is new; the rest of the method branches on that.
                PelneBex.SearchModelIDCard result = SearchUtility.GetIDCardContactById(searchModelIDCard.DD);

                GetDestinationSettings(profile,
                    out currentProfileDestinationfolder,
                    out currentProfileOpenFileAfterScan,
                    out currentProfileOpenDestination,
                    out currentProfileToSaveLocalFile);

                // GetDestinationSettings already swaps a blank folder for the root path, but not
                // when it logged an exception partway; this check covers that case.
                currentProfileDestinationfolder = string.IsNullOrWhiteSpace(currentProfileDestinationfolder)
                    ? GlobalUtility.GetRootFolderPath(string.Empty)
                    : currentProfileDestinationfolder;

                FileType format = FileType.JPG;

                // add a new contact
                if (result == null)
                {
                    // A missing or non-numeric setting gives FIRST_LAST; any other number is cast
                    // as is, and GetFileName puts the last name first for every value except
                    // FIRST_LAST.
                    NameFormatType currentNameFormatType = int.TryParse(DatabaseUtility.GetProfileSettings(OutputAttributeType.ID_NAMEFORMAT.ToString(), profile.ProfileId), out int idNameFormat) ? (NameFormatType)idNameFormat : NameFormatType.FIRST_LAST;
                    // A non-blank GlobalSettings.ScanFileName replaces
                    // Constant.FILENAME_DEFAULT_ID as the base name.
                    string fileNameDefault = string.IsNullOrWhiteSpace(GlobalSettings.ScanFileName) ? Constant.FILENAME_DEFAULT_ID : GlobalSettings.ScanFileName;

                    // If GetFileName fails it returns an empty string; Path.GetDirectoryName then
                    // yields null, Path.Combine throws on it, and the catch at the end of this
                    // method logs it before anything is written.
                    var fileName = GetFileName((FileType)profile.FileType, (FileNameType)profile.FileNameType, (DateFormatType)profile.DateFormat, fileNameDefault, currentProfileDestinationfolder, searchModelIDCard.FirstName, searchModelIDCard.LastName, currentNameFormatType);
                    frontImagePath = fileName;
                    // Back and portrait paths reuse the front stem plus a suffix and the same
                    // extension. Example: ID - A - B.jpg gives ID - A - B followed by
                    // Constant.ID_BACK_SUFFIX and .jpg. Only the front name went through the
                    // collision check.
                    backImagePath = Path.Combine(Path.GetDirectoryName(fileName), Path.GetFileNameWithoutExtension(fileName) + Constant.ID_BACK_SUFFIX + Path.GetExtension(fileName));
                    portraitOutputPath = Path.Combine(Path.GetDirectoryName(fileName), Path.GetFileNameWithoutExtension(fileName) + Constant.ID_PORTRAIT_SUFFIX + Path.GetExtension(fileName));

                    // Only BMP, TIFF, JPG and JPEG are kept; any other profile type, PDF for
                    // instance, is written with the JPG encoder.
                    format = (FileType)profile.FileType;
                    switch (format)
                    {
                        case FileType.BMP:
                            format = FileType.BMP;
                            break;
                        case FileType.TIFF:
                            format = FileType.TIFF;
                            break;
                        case FileType.JPG:
                            format = FileType.JPG;
                            break;
                        case FileType.JPEG:
                            format = FileType.JPEG;
                            break;
                        default:
                            format = FileType.JPG;
                            break;
                    }

                    // Front and back are both required; if either is null, or a save fails,
                    // nothing further is saved and the model keeps its previous paths, yet the
                    // record is still indexed below.
                    bool isSaved = frontBitmap != null && backBitmap != null;
                    if (isSaved)
                    {
                        isSaved = await SaveImage(frontBitmap, format, 100, frontImagePath, false);
                    }

                    if (isSaved)
                    {
                        isSaved = await SaveImage(backBitmap, format, 100, backImagePath, false);
                    }

                    if (isSaved)
                    {
                        if (portraitBitmap != null)
                        {
                            // The portrait result is not checked, and the portrait path is
                            // recorded on the model even when no portrait bitmap was given.
                            await SaveImage(portraitBitmap, format, 100, portraitOutputPath, false);
                        }

                        searchModelIDCard.FullIDImageFrontPath = frontImagePath;
                        searchModelIDCard.FullIDImageBackPath = backImagePath;
                        searchModelIDCard.PortraitImagePath = portraitOutputPath;
                    }

                    // A new record starts with no incidents, no ban and the current time in ticks
                    // as its last visit.
                    searchModelIDCard.Incidents = Constant.MESSAGE_NONE;
                    searchModelIDCard.ReasonForBan = AppFormsConstant.Constant.EMPTY_STRING;
                    searchModelIDCard.BanDuration = AppFormsConstant.Constant.EMPTY_STRING;
                    searchModelIDCard.LastVisit = DateTime.Now.Ticks.ToString();
                    // The new record is indexed even when no image was saved, in which case its
                    // image paths stay as the caller set them.
                    SearchUtility.AddIDCardIndexFile(searchModelIDCard);
                }
                else
                {
                    // Stored files are reused only when the front file still exists and its folder
                    // equals the current destination folder; otherwise the else branch names new
                    // files as for a new card.
                    if (File.Exists(result.FullIDImageFrontPath) && FileUtility.IsFromSameDestination(currentProfileDestinationfolder, result.FullIDImageFrontPath))
                    {
                        // The switch compares the extension text exactly against the constants; an
                        // extension matching none of them is written as JPG.
                        var formate = Path.GetExtension(result.FullIDImageFrontPath);
                        switch (formate)
                        {
                            case AppFormsConstant.Constant.FILE_TYPE_EXTENSION_BMP:
                                {
                                    format = FileType.BMP;
                                    break;
                                }
                            case AppFormsConstant.Constant.FILE_TYPE_EXTENSION_TIF:
                                {
                                    format = FileType.TIFF;
                                    break;
                                }
                            case AppFormsConstant.Constant.FILE_TYPE_EXTENSION_JPG:
                                {
                                    format = FileType.JPG;
                                    break;
                                }
                            case AppFormsConstant.Constant.FILE_TYPE_EXTENSION_JPEG:
                                {
                                    format = FileType.JPEG;
                                    break;
                                }
                            default:
                                {
                                    format = FileType.JPG;
                                }
                                break;
                        }

                        // Saving below then writes over the stored files at these paths.
                        frontImagePath = result.FullIDImageFrontPath;
                        backImagePath = result.FullIDImageBackPath;
                        portraitOutputPath = result.PortraitImagePath;
                    }
                    else
                    {
                        NameFormatType currentNameFormatType = int.TryParse(DatabaseUtility.GetProfileSettings(OutputAttributeType.ID_NAMEFORMAT.ToString(), profile.ProfileId), out int idNameFormat) ? (NameFormatType)idNameFormat : NameFormatType.FIRST_LAST;
                        string fileNameDefault = string.IsNullOrWhiteSpace(GlobalSettings.ScanFileName) ? Constant.FILENAME_DEFAULT_ID : GlobalSettings.ScanFileName;

                        var fileName = GetFileName((FileType)profile.FileType, (FileNameType)profile.FileNameType, (DateFormatType)profile.DateFormat, fileNameDefault, currentProfileDestinationfolder, searchModelIDCard.FirstName, searchModelIDCard.LastName, currentNameFormatType);
                        frontImagePath = fileName;
                        backImagePath = Path.Combine(Path.GetDirectoryName(fileName), Path.GetFileNameWithoutExtension(fileName) + Constant.ID_BACK_SUFFIX + Path.GetExtension(fileName));
                        portraitOutputPath = Path.Combine(Path.GetDirectoryName(fileName), Path.GetFileNameWithoutExtension(fileName) + Constant.ID_PORTRAIT_SUFFIX + Path.GetExtension(fileName));

                        format = (FileType)profile.FileType;
                        switch (format)
                        {
                            case FileType.BMP:
                                format = FileType.BMP;
                                break;
                            case FileType.TIFF:
                                format = FileType.TIFF;
                                break;
                            case FileType.JPG:
                                format = FileType.JPG;
                                break;
                            case FileType.JPEG:
                                format = FileType.JPEG;
                                break;
                            default:
                                format = FileType.JPG;
                                break;
                        }
                    }

                    bool isSaved = frontBitmap != null && backBitmap != null;
                    if (isSaved)
                    {
                        isSaved = await SaveImage(frontBitmap, format, 100, frontImagePath, false);
                    }

                    if (isSaved)
                    {
                        isSaved = await SaveImage(backBitmap, format, 100, backImagePath, false);
                    }

                    // Here the portrait is saved only after front and back both succeeded and only
                    // when a portrait bitmap was given.
                    if (isSaved && portraitBitmap != null)
                    {
                        await SaveImage(portraitBitmap, format, 100, portraitOutputPath, false);
                    }

                    // Scans is stored as text. A value that does not parse is treated as 1, then
                    // incremented: "4" becomes "5", while an empty or corrupt value becomes "2".
                    var scans = 0;
                    if (!int.TryParse(result.Scans, out scans))
                    {
                        scans = 1;
                    }

                    // The record takes the incoming scan's fields, including ReasonForBan, while
                    // the Incidents and BanDuration already stored are left as they were.
                    result.Scans = (scans + 1).ToString();
                    result.ReasonForBan = searchModelIDCard.ReasonForBan;
                    result.LastVisit = DateTime.Now.Ticks.ToString();
                    result.LastName = searchModelIDCard.LastName;
                    result.FirstName = searchModelIDCard.FirstName;
                    result.DOB = searchModelIDCard.DOB;
                    result.Sex = searchModelIDCard.Sex;
                    result.State = searchModelIDCard.State;
                    result.Address = searchModelIDCard.Address;
                    result.City = searchModelIDCard.City;
                    result.Zip = searchModelIDCard.Zip;
                    result.Iss = searchModelIDCard.Iss;
                    result.Expiration = searchModelIDCard.Expiration;
                    result.LIC = searchModelIDCard.LIC;
                    result.ClassEnd = searchModelIDCard.ClassEnd;
                    result.Class = searchModelIDCard.Class;
                    result.Height = searchModelIDCard.Height;
                    result.Weight = searchModelIDCard.Weight;
                    result.Eyes = searchModelIDCard.Eyes;
                    result.Rest = searchModelIDCard.Rest;
                    result.Status = searchModelIDCard.Status;
                    result.AdditionalNotes = searchModelIDCard.AdditionalNotes;
                    result.CustomAlertMessage = searchModelIDCard.CustomAlertMessage;
                    // The updated record goes back to the index whether or not the image saves
                    // succeeded.
                    SearchUtility.UpdateIDCardIndexFile(result);
                }

                // Every scan, new or known, adds one ID_SCAN activity tied to the card's DD value,
                // stamped with the current ticks.
                var history = new IDActivity
                {
                    ActivityLog = LanguageResourceManager.LBL_ID_SCAN,
                    ActivityType = ((int)ActivityType.ID_SCAN).ToString(),
                    IDActivityDD = searchModelIDCard.DD,
                    ActivityCreatedDate = DateTime.Now.Ticks.ToString(),
                    ActivityNote = LanguageResourceManager.LBL_ID_SCANNED,
                    ActivityExpiryTime = string.Empty
                };

                SearchUtility.AddIDCardActivityIndexFile(history);

                // write the ID data to the csv file of the selected destination
                if (profile.Destination == (int)IDDestinationType.CSVExcel)
                {
                    // For a known card the updated record is written, otherwise the new model with
                    // the paths set above.
                    var idCard = result ?? searchModelIDCard;
                    var newIDCardContact = new IDCardModel()
                    {
                        FirstName = idCard.FirstName,
                        LastName = idCard.LastName,
                        Status = IDStatus.Accepted,
                        DOB = idCard.DOB,
                        Address = idCard.Address,
                        State = idCard.State,
                        Zip = idCard.Zip,
                        LIC = idCard.LIC,
                        Expiration = idCard.Expiration,
                        PathFront = idCard.FullIDImageFrontPath,
                        PathBack = idCard.FullIDImageBackPath,
                        PathPortrait = idCard.PortraitImagePath,
                        Height = idCard.Height,
                        Weight = idCard.Weight,
                        Eyes = idCard.Eyes,
                        Class = idCard.Class,
                        ClassEnd = idCard.ClassEnd,
                        Rest = idCard.Rest,
                        Iss = idCard.Iss,
                        City = idCard.City,
                        DD = idCard.DD,
                        Scans = idCard.Scans,
                        Incidents = idCard.Incidents,
                        ReasonForBan = idCard.ReasonForBan,
                        BanDuration = (BanDuration)(int.TryParse(idCard.BanDuration, out int bd) ? bd : 0),
                        LastVisit = idCard.LastVisit,
                        CreatedDate = idCard.CreatedDate
                    };

                    // The ID CSV path is the profile's CSV folder, or the root folder path when
                    // blank, joined with Constant.CSV_WELTATRA_ID.
                    var defaultIDCsvName = DatabaseUtility.GetProfileSettings(IDAttributeType.CSV_EXCEL_LOCAL_FOLDER.ToString(), profile.ProfileId);
                    if (string.IsNullOrWhiteSpace(defaultIDCsvName))
                    {
                        defaultIDCsvName = GlobalUtility.GetRootFolderPath(string.Empty);
                    }
                    defaultIDCsvName = Path.Combine(defaultIDCsvName, Constant.CSV_WELTATRA_ID);

                    if (!string.IsNullOrWhiteSpace(defaultIDCsvName))
                    {
                        await new CsvService().WriteNewIDCsvFile(defaultIDCsvName, newIDCardContact);
                    }
                }

                // Only LocalFile and CSVExcel move an ID destination counter; the file-type
                // counter below runs for every destination.
                if (profile.Destination == (int)IDDestinationType.LocalFile)
                {
                    GlobalSettings.ZohoService.UpdateIDCardScanDestinationCounts(IDDestinationType.LocalFile);
                }
                else if (profile.Destination == (int)IDDestinationType.CSVExcel)
                {
                    GlobalSettings.ZohoService.UpdateIDCardScanDestinationCounts(IDDestinationType.CSVExcel);
                }

                GlobalSettings.ZohoService.UpdateFileTypeCount(profile.FileType);

                frontImagePath = null;
                backImagePath = null;
                portraitOutputPath = null;
                result = null;
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }

        /// <summary>
        /// Saves the ID card images and the indexed ID data when the export button is pressed
        /// </summary>
        /// <returns></returns>
        public static async Task ExportIDCardData(
            QualaNor.Profile profile,
            SKBitmap frontBitmap,
            SKBitmap backBitmap,
            SearchModelIDCard searchModelIDCard
            )
        {
            // Export counterpart of SaveIDCardData with different rules. Destination settings and
            // file names are computed only for a new card. A known card with a non-blank front
            // path gets its stored files overwritten wherever they are; a known card with a blank
            // front path is neither saved nor updated. Front and back are saved independently, and
            // no portrait image is written here.
            try
            {
                string currentProfileDestinationfolder = string.Empty;
                bool currentProfileOpenFileAfterScan, currentProfileOpenDestination, currentProfileToSaveLocalFile;
                string frontImagePath = string.Empty, backImagePath = string.Empty, portraitOutputPath = string.Empty;

                PelneBex.SearchModelIDCard result = SearchUtility.GetIDCardContactById(searchModelIDCard.DD);

                // add a new contact
                if (result == null)
                {
                    // With a null profile GetDestinationSettings returns its defaults, but the
                    // profile.ProfileId read a few lines down then throws and the catch logs it.
                    GetDestinationSettings(profile,
                        out currentProfileDestinationfolder,
                        out currentProfileOpenFileAfterScan,
                        out currentProfileOpenDestination,
                        out currentProfileToSaveLocalFile);

                    currentProfileDestinationfolder = string.IsNullOrWhiteSpace(currentProfileDestinationfolder)
                        ? GlobalUtility.GetRootFolderPath(string.Empty)
                        : currentProfileDestinationfolder;

                    NameFormatType currentNameFormatType = int.TryParse(DatabaseUtility.GetProfileSettings(OutputAttributeType.ID_NAMEFORMAT.ToString(), profile.ProfileId), out int idNameFormat) ? (NameFormatType)idNameFormat : NameFormatType.FIRST_LAST;
                    string fileNameDefault = string.IsNullOrWhiteSpace(GlobalSettings.ScanFileName) ? Constant.FILENAME_DEFAULT_ID : GlobalSettings.ScanFileName;

                    var fileName = GetFileName((FileType)profile.FileType, (FileNameType)profile.FileNameType, (DateFormatType)profile.DateFormat, fileNameDefault, currentProfileDestinationfolder, searchModelIDCard.FirstName, searchModelIDCard.LastName, currentNameFormatType);
                    frontImagePath = fileName;
                    backImagePath = Path.Combine(Path.GetDirectoryName(fileName), Path.GetFileNameWithoutExtension(fileName) + Constant.ID_BACK_SUFFIX + Path.GetExtension(fileName));
                    portraitOutputPath = Path.Combine(Path.GetDirectoryName(fileName), Path.GetFileNameWithoutExtension(fileName) + Constant.ID_PORTRAIT_SUFFIX + Path.GetExtension(fileName));

                    // The same image-only narrowing as in SaveIDCardData: non-image profile types
                    // are written with the JPG encoder.
                    FileType format = (FileType)profile.FileType;
                    switch (format)
                    {
                        case FileType.BMP:
                            format = FileType.BMP;
                            break;
                        case FileType.TIFF:
                            format = FileType.TIFF;
                            break;
                        case FileType.JPG:
                            format = FileType.JPG;
                            break;
                        case FileType.JPEG:
                            format = FileType.JPEG;
                            break;
                        default:
                            format = FileType.JPG;
                            break;
                    }

                    // An existing file at the front path is kept and the bitmap is not written,
                    // which can happen when the naming scheme returns the given name without a
                    // collision check. A bitmap that is not written is also not disposed by
                    // SaveImage.
                    if (!File.Exists(frontImagePath) && frontBitmap != null)
                    {
                        await SaveImage(frontBitmap, format, 100, frontImagePath, false);
                    }

                    if (!File.Exists(backImagePath) && backBitmap != null)
                    {
                        await SaveImage(backBitmap, format, 100, backImagePath, false);
                    }

                    // The portrait path is recorded even though this method writes no portrait.
                    searchModelIDCard.FullIDImageFrontPath = frontImagePath;
                    searchModelIDCard.FullIDImageBackPath = backImagePath;
                    searchModelIDCard.PortraitImagePath = portraitOutputPath;
                    searchModelIDCard.Incidents = Constant.MESSAGE_NONE;
                    searchModelIDCard.ReasonForBan = AppFormsConstant.Constant.EMPTY_STRING;
                    searchModelIDCard.BanDuration = AppFormsConstant.Constant.EMPTY_STRING;
                    searchModelIDCard.LastVisit = DateTime.Now.Ticks.ToString();
                    SearchUtility.AddIDCardIndexFile(searchModelIDCard);
                }
                else if (!string.IsNullOrWhiteSpace(result.FullIDImageFrontPath))
                {
                    // The format is taken from the stored front file's extension, exactly as in
                    // SaveIDCardData.
                    FileType format = FileType.JPG;
                    var formate = Path.GetExtension(result.FullIDImageFrontPath);
                    switch (formate)
                    {
                        case AppFormsConstant.Constant.FILE_TYPE_EXTENSION_BMP:
                            {
                                format = FileType.BMP;
                                break;
                            }
                        case AppFormsConstant.Constant.FILE_TYPE_EXTENSION_TIF:
                            {
                                format = FileType.TIFF;
                                break;
                            }
                        case AppFormsConstant.Constant.FILE_TYPE_EXTENSION_JPG:
                            {
                                format = FileType.JPG;
                                break;
                            }
                        case AppFormsConstant.Constant.FILE_TYPE_EXTENSION_JPEG:
                            {
                                format = FileType.JPEG;
                                break;
                            }
                        default:
                            {
                                format = FileType.JPG;
                            }
                            break;
                    }

                    // Each side is saved on its own; a missing front bitmap does not stop the back
                    // from being written, and save results are not checked.
                    if (frontBitmap != null)
                    {
                        await SaveImage(frontBitmap, format, 100, result.FullIDImageFrontPath, false);
                    }

                    if (backBitmap != null)
                    {
                        await SaveImage(backBitmap, format, 100, result.FullIDImageBackPath, false);
                    }

                    // Same Scans counting as SaveIDCardData: unparsable text counts as 1 before
                    // the increment.
                    var scans = 0;
                    if (!int.TryParse(result.Scans, out scans))
                    {
                        scans = 1;
                    }

                    result.Scans = (scans + 1).ToString();
                    result.ReasonForBan = searchModelIDCard.ReasonForBan;
                    result.LastVisit = DateTime.Now.Ticks.ToString();
                    result.LastName = searchModelIDCard.LastName;
                    result.FirstName = searchModelIDCard.FirstName;
                    result.DOB = searchModelIDCard.DOB;
                    result.Sex = searchModelIDCard.Sex;
                    result.State = searchModelIDCard.State;
                    result.Address = searchModelIDCard.Address;
                    result.City = searchModelIDCard.City;
                    result.Zip = searchModelIDCard.Zip;
                    result.Iss = searchModelIDCard.Iss;
                    result.Expiration = searchModelIDCard.Expiration;
                    result.LIC = searchModelIDCard.LIC;
                    result.ClassEnd = searchModelIDCard.ClassEnd;
                    result.Class = searchModelIDCard.Class;
                    result.Height = searchModelIDCard.Height;
                    result.Weight = searchModelIDCard.Weight;
                    result.Eyes = searchModelIDCard.Eyes;
                    result.Rest = searchModelIDCard.Rest;
                    result.Status = searchModelIDCard.Status;
                    result.AdditionalNotes = searchModelIDCard.AdditionalNotes;
                    result.CustomAlertMessage = searchModelIDCard.CustomAlertMessage;
                    // No activity entry, CSV write or counter follows an export; only the index
                    // record changes.
                    SearchUtility.UpdateIDCardIndexFile(result);
                }

                frontImagePath = null;
                backImagePath = null;
                portraitOutputPath = null;
                result = null;
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }

        #endregion

        /// <summary>
        /// Decodes a TIFF with System.Drawing, re-encodes it as PNG in memory and decodes that with
        /// Skia. Because PNG holds one image, a multi-page TIFF yields only its active frame, the
        /// first by default. Failures to open or read the file throw to the caller, and
        /// SKBitmap.Decode returns null if Skia cannot read the PNG.
        /// </summary>
        public static SKBitmap LoadTiffAsSkBitmap(string tiffPath)
        {
            using (var image = System.Drawing.Image.FromFile(tiffPath))
            using (MemoryStream stream = new MemoryStream())
            {
                // Save the TIFF as a PNG (or any format SkiaSharp can read)
                image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                // Save leaves the stream at its end; rewinding is needed for Decode to read from
                // the start.
                stream.Seek(0, SeekOrigin.Begin);

                return SKBitmap.Decode(stream);
            }
        }

        /// <summary>
        /// Same conversion as LoadTiffAsSkBitmap, but it returns the PNG-encoded bytes, not the
        /// TIFF bytes.
        /// </summary>
        public static byte[] LoadTiffAsArray(string tiffPath)
        {
            using (var image = System.Drawing.Image.FromFile(tiffPath))
            using (MemoryStream stream = new MemoryStream())
            {
                // Save the TIFF as a PNG (or any format SkiaSharp can read)
                image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                stream.Seek(0, SeekOrigin.Begin);

                return stream.ToArray();
            }
        }
    }
}

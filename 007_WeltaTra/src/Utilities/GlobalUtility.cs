using ZalteTor;
using BriveRen;
using LanreviaLogHandler;
using NorroBex;
using RalbeNor;
using ZenmeRen;
using PrinoDex;
using WeltaTra.Constants;
using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.Views.Popups;
using PelneBex;
using IdParser.Core;
using Microsoft.Maui.Controls;
using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Storage;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
#if WINDOWS
using Windows.Media.Ocr;
#endif

namespace WeltaTra.Utilities
{
    public class GlobalUtility
    {
        public static String GetSettingsValue(String key)
        {
            var appSettingPath = Path.Combine(GetRootFolderPath(string.Empty), "settings.config");
            if (File.Exists(appSettingPath))
            {
                var lines = File.ReadAllLines(appSettingPath);
                for (int i = 0; i < lines.Length; i++)
                {
                    var settings = lines[i].Replace("<add key=\"", "").Split('=');
                    if (settings.Length == 2)
                    {
                        if (!settings[0].Equals(key))
                        {
                            continue;
                        }

                        return settings[1];
                    }
                }
            }

            return String.Empty;
        }

        public static long GetFolderSize(string folderPath)
        {
            if (!Directory.Exists(folderPath))
                return 0;

            long totalSize = 0;

            string[] files = Directory.GetFiles(folderPath, "*.*", SearchOption.AllDirectories);

            foreach (string file in files)
            {
                FileInfo fileInfo = new FileInfo(file);
                totalSize += fileInfo.Length;
            }

            return totalSize;
        }

        public static String GetRootFolderPath(string folderName)
        {
            string downloadFolderPath = String.Empty;
            try
            {
                downloadFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                downloadFolderPath = Path.Combine(downloadFolderPath, "WeltaTra");

                if (!Directory.Exists(downloadFolderPath))
                {
                    Directory.CreateDirectory(downloadFolderPath);
                }

                if (!string.IsNullOrWhiteSpace(folderName))
                {
                    downloadFolderPath = Path.Combine(downloadFolderPath, folderName);
                    if (!Directory.Exists(downloadFolderPath))
                    {
                        Directory.CreateDirectory(downloadFolderPath);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }

            return downloadFolderPath;
        }

        public static String GetCommonFolderPath()
        {
            string downloadFolderPath = String.Empty;
            try
            {
                downloadFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                downloadFolderPath = Path.Combine(downloadFolderPath, "LanreviaSoftSolutions");

                if (!Directory.Exists(downloadFolderPath))
                {
                    Directory.CreateDirectory(downloadFolderPath);
                }

                downloadFolderPath = Path.Combine(downloadFolderPath, "WeltaTra");

                if (!Directory.Exists(downloadFolderPath))
                {
                    Directory.CreateDirectory(downloadFolderPath);
                }
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }

            return downloadFolderPath;
        }

        public static String GetDefaultFolderPath()
        {
            string downloadFolderPath = String.Empty;
            try
            {
                downloadFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }

            return downloadFolderPath;
        }

        public static void LoadScanner()
        {
            var scanner = App.GetService<IScannerService>();
            var sources = scanner.GetSources();
            foreach (var source in sources)
            {
                if (scanner.OpenInterface(source.Source) == SiResult.SirSuccess)
                {
                    break;
                }
            }
        }

        public static Boolean ReConnectScanner(String scanner)
        {
            var scanService = App.GetService<IScannerService>();
            var isAvailable = scanService.IsScannerAvailable(scanner);

            ActionSingleton.Instance.ScannerStatusChangeAction?.Invoke(isAvailable);

            return isAvailable;
        }

        public static bool StringToBool(string input, bool defaultVal = false)
        {
            if (input == "1")
                return true;
            if (input == "0")
                return false;

            return bool.TryParse(input, out bool result) ? result : defaultVal;
        }

        public static bool IsImageFile(string filePath)
        {
            var imageExtensions = new[] { ".jpeg", ".png", ".jpg", ".gif" };
            var extension = Path.GetExtension(filePath);
            return imageExtensions.Contains(extension, StringComparer.OrdinalIgnoreCase);
        }

        public static void SaveAsTiff(SkiaSharp.SKBitmap bitmap, string outputPath)
        {
        }

        public static void DeleteFile(params string[] files)
        {
            try
            {
                Task.Run(() =>
                {
                    foreach (var file in files)
                    {
                        if (File.Exists(file))
                        {
                            File.Delete(file);
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                LanreviaLogHandler.LogHandler.LogError(ex);
            }
        }

        public static async Task<BizCardContactModel> ReadBizCardData(List<SkiaSharp.SKBitmap> sKBitmaps)
        {
            var contact = new BizCardContactModel();
            try
            {
                long initialValue = 0;
                Stopwatch stopwatch = null;
                if (GlobalSettings.IsEnableInstrumentedBuild)
                {
                    stopwatch = Stopwatch.StartNew();
                }

                var content = string.Empty;

                foreach (var bitmap in sKBitmaps)
                {                   
                    var temp = content;
                    var ocrText = await App.GetService<IImageEditingService>().OCRImage(bitmap);
                    content = $"{temp},{ocrText}";
                }
                
                if (GlobalSettings.IsOutputOCRTextData)
                {
                    LanreviaLogHandler.LogHandler.LogInfo($"Total String:{content?.Replace("\n", ",").Replace(",,", ",").Replace("\r", ",")?.Replace(",,", ",") ?? string.Empty}");
                }

                if (stopwatch != null)
                {
                    stopwatch.Stop();
                    initialValue = stopwatch.ElapsedMilliseconds;
                    LanreviaLogHandler.LogHandler.LogInfo($"Read time (OCR) {initialValue} ms");
                }

                if (!bool.TryParse(QualaNor.DatabaseUtility.GetSystemSettings("USE_BIZ"), out var isUseBiz) || isUseBiz)
                {
                    var isValid = await AppManager.DownloadBCS();
                    if (!isValid)
                    {
                        return contact;
                    }

                    var interpreterModelFiles = Directory.GetFiles(AppManager.BCSModelFolder, "interpreterModel.*");
                    var textFilePath = Path.Combine(AppManager.BCSModelFolder, "training_BC.txt");
                    if (interpreterModelFiles.Length == 0)
                    {
                        return contact;
                    }
                    var backendType = BackendType.CPU;
                    if (bool.TryParse(QualaNor.DatabaseUtility.GetSystemSettings("USE_NPU"), out var isNPU) && isNPU)
                    {
                        var backendString = QualaNor.DatabaseUtility.GetSystemSettings("NPU_BACKEND");
                        backendType = Enum.TryParse<BackendType>(backendString, true, out var backendEnum)
                                      ? backendEnum
                                      : BackendType.CPU;
                    }

                    if (isNPU)
                    {
                        var isExtracted = await AppManager.DownloadLLM();
                        if (!isExtracted)
                        {
                            return contact;
                        }
                    }

                    var contactAi = await App.GetService<AIPoweredCardReader>()?.ReadCardData(interpreterModelFiles[0], content, textFilePath, backendType,
                                                                                                     GlobalSettings.IsEnableInstrumentedBuild, AppManager.LLMGPUFolder);
                    if (contactAi != null)
                    {
                        contact.Address = contactAi.FullAddress;
                        contact.Company = contactAi.Company;
                        contact.Email = contactAi.Email;
                        contact.Fax = contactAi.Fax;
                        contact.FirstName = contactAi.FirstName;
                        contact.LastName = contactAi.LastName;
                        contact.MobilePhone = contactAi.Mobile;
                        contact.Notes = contactAi.Notes;
                        contact.OfficePhone = contactAi.Phone;
                        contact.Title = contactAi.Title;
                        contact.Website = contactAi.Website;
                        return contact;
                    }
                }
                else
                {
                    var values = await App.GetService<BusinessCardReader>().ReadAndProcessedBusinessCardValues(content);
                    contact.Address = values.Address;
                    contact.Company = values.Company;
                    contact.Email = values.Email;
                    contact.Fax = values.FaxPhone;
                    contact.FirstName = values.FirstName;
                    contact.LastName = values.LastName;
                    contact.MobilePhone = values.CellPhone;
                    contact.Notes = values.Notes;
                    contact.OfficePhone = values.OfficePhone;
                    contact.Title = values.Title;
                    contact.Website = values.URL;
                    return contact;
                }
            }
            catch (Exception ex)
            {
                LanreviaLogHandler.LogHandler.LogError(ex);
            }
            return contact;
        }

        public static async Task<BizCardContactModel> ReadAIBizCardData(List<SkiaSharp.SKBitmap> sKBitmaps, System.Action<double> reportProgress = null)
        {
            var contact = new BizCardContactModel();

            try
            {
                reportProgress?.Invoke(0.05);
                Stopwatch stopwatch = null;
                long initialValue = 0;

                if (GlobalSettings.IsEnableInstrumentedBuild)
                {
                    stopwatch = Stopwatch.StartNew();
                }

                var content = string.Empty;
                var pages = sKBitmaps.Count;
                var processedPages = 0;
                foreach (var bitmap in sKBitmaps)
                {
                    var temp = content;
                    var ocrText = await App.GetService<IImageEditingService>().OCRImage(bitmap);
                    content = $"{temp}\r\n{ocrText}";

                    processedPages++;
                    double ocrProgress = 0.1 + (0.3 * processedPages / pages);
                    reportProgress?.Invoke(ocrProgress);
                }

                reportProgress?.Invoke(0.45);
               
                if (GlobalSettings.IsOutputOCRTextData)
                {
                    LanreviaLogHandler.LogHandler.LogInfo($"Total String:{content?.Replace("\n", ",").Replace(",,", ",").Replace("\r", ",")?.Replace(",,", ",") ?? string.Empty}");
                }

                if (stopwatch != null)
                {
                    stopwatch.Stop();
                    initialValue = stopwatch.ElapsedMilliseconds;
                    LanreviaLogHandler.LogHandler.LogInfo($"Read time (OCR) {initialValue} ms");
                }

                if (!bool.TryParse(QualaNor.DatabaseUtility.GetSystemSettings("USE_BIZ"), out var isUseBiz) || isUseBiz)
                {
                    reportProgress?.Invoke(0.5);
                   
                    var isValid = await AppManager.DownloadBCS();
                    if (!isValid)
                    {
                        return contact;
                    }
                    
                    var interpreterModelFiles = Directory.GetFiles(AppManager.BCSModelFolder, "interpreterModel.*");
                    var textFilePath = Path.Combine(AppManager.BCSModelFolder, "training_BC.txt");
                    if (interpreterModelFiles.Length == 0)
                    {
                        return contact;
                    }

                    reportProgress?.Invoke(0.55);

                    bool.TryParse(QualaNor.DatabaseUtility.GetSystemSettings("AI_GPU"), out var isNPU);
                    var backendType = BackendType.CPU;
                    if (isNPU)
                    {
                        var backendString = QualaNor.DatabaseUtility.GetSystemSettings("AI_BACKEND");
                        backendType = Enum.TryParse<BackendType>(backendString, true, out var backendEnum)
                                      ? backendEnum
                                      : BackendType.CPU;
                    }

                    if (isNPU)
                    {
                        var isExtracted = await AppManager.DownloadLLM();
                        if (!isExtracted)
                        {
                            return contact;
                        }
                    }
                    
                    var contactAi = await App.GetService<AIPoweredCardReader>()?.ReadCardData(interpreterModelFiles[0], content, textFilePath, backendType,
                                                                                                     GlobalSettings.IsEnableInstrumentedBuild, AppManager.LLMGPUFolder);

                    reportProgress?.Invoke(0.85);
                    
                    if (contactAi != null)
                    {
                        contact.Address = contactAi.FullAddress;
                        contact.Company = contactAi.Company;
                        contact.Email = contactAi.Email;
                        contact.Fax = contactAi.Fax;
                        contact.FirstName = contactAi.FirstName;
                        contact.LastName = contactAi.LastName;
                        contact.MobilePhone = contactAi.Mobile;
                        contact.Notes = contactAi.Notes;
                        contact.OfficePhone = contactAi.Phone;
                        contact.Title = contactAi.Title;
                        contact.Website = contactAi.Website;

                        reportProgress?.Invoke(1.0);
                        
                        return contact;     
                    }

                    return contact;
                }
                else
                {
                    reportProgress?.Invoke(0.55);

                    var values = await App.GetService<BusinessCardReader>().ReadAndProcessedBusinessCardValues(content);

                    reportProgress?.Invoke(0.85);
                    
                    contact.Address = values.Address;
                    contact.Company = values.Company;
                    contact.Email = values.Email;
                    contact.Fax = values.FaxPhone;
                    contact.FirstName = values.FirstName;
                    contact.LastName = values.LastName;
                    contact.MobilePhone = values.CellPhone;
                    contact.Notes = values.Notes;
                    contact.OfficePhone = values.OfficePhone;
                    contact.Title = values.Title;
                    contact.Website = values.URL;

                    reportProgress?.Invoke(1.0);
                    
                    return contact;
                }
            }
            catch (Exception ex)
            {
                LanreviaLogHandler.LogHandler.LogError(ex);
            }

            reportProgress?.Invoke(1.0);
            
            return contact;

        }

        public static bool AreProfilesEqual(QualaNor.Profile p1, QualaNor.Profile p2)
        {
            if (p1 == null || p2 == null)
                return false;

            return p1.ProfileId == p2.ProfileId
                   && p1.Name == p2.Name
                   && p1.ScanType == p2.ScanType
                   && p1.Color == p2.Color
                   && p1.PageSize == p2.PageSize
                   && p1.IsScanBothSides == p2.IsScanBothSides
                   && p1.IsBlankPageRemoval == p2.IsBlankPageRemoval
                   && p1.IsAutoRotate == p2.IsAutoRotate
                   && p1.PageType == p2.PageType
                   && p1.IsMergeDuplexImages == p2.IsMergeDuplexImages
                   && p1.FileType == p2.FileType
                   && p1.FileNameType == p2.FileNameType
                   && p1.IsShowTWAINInterface == p2.IsShowTWAINInterface
                   && p1.DPI == p2.DPI
                   && p1.IsAutoCrop == p2.IsAutoCrop
                   && p1.IsPromptOverwrite == p2.IsPromptOverwrite
                   && p1.DateFormat == p2.DateFormat
                   && p1.Destination == p2.Destination
                   && p1.IsAutoDeskew == p2.IsAutoDeskew
                   && p1.IsEnableTagging == p2.IsEnableTagging
                   && p1.IsPromptForFileName == p2.IsPromptForFileName;
        }

        public static void InitializeDatabase()
        {
            QualaNor.DatabaseUtility.InitializeDatabase("WeltaTra");

            if (!QualaNor.DatabaseUtility.GetScanProfiles().Any())
            {
                QualaNor.DatabaseUtility.DefaultScanProfileData(new List<QualaNor.Profile>
                {
                    new QualaNor.Profile { Name = Resx.AppResources.ScanProfileName1, Color = 1, ScanType = 0, Destination = 1, PageSize = 10, DateFormat = 1, FileType = 5, FileNameType = 1, DPI = 4, PageType = 1, IsBlankPageRemoval = true, IsScanBothSides = true, IsAutoRotate = true },
                    new QualaNor.Profile { Name = Resx.AppResources.ScanProfileName2, Color = 1, ScanType = 0, Destination = 1, PageSize = 10, DateFormat = 1, FileType = 5, FileNameType = 1, DPI = 4, PageType = 1, IsBlankPageRemoval = true, IsScanBothSides = true, IsAutoRotate = true },
                    new QualaNor.Profile { Name = Resx.AppResources.ScanProfileName3, Color = 3, ScanType = 0, Destination = 1, PageSize = 10, DateFormat = 1, FileType = 5, FileNameType = 1, DPI = 4, PageType = 1, IsBlankPageRemoval = true, IsScanBothSides = true, IsAutoRotate = true }
                });
            }

            QualaNor.DatabaseUtility.SeedBuiltInPrintTemplates();
        }

        public static void DefaultBCSProfiles()
        {
            var newDefaultProfiles = new List<QualaNor.Profile>();

            var existingProfiles = QualaNor.DatabaseUtility.GetScanProfiles();

            if (!existingProfiles.Where(a => a.Name.Contains(Resx.AppResources.DocumentCopy, StringComparison.OrdinalIgnoreCase)).Any())
            {
                newDefaultProfiles.Add(new QualaNor.Profile { Name = Resx.AppResources.DocumentCopy, Color = 1, ScanType = 1, Destination = 1, PageSize = 0, DateFormat = 1, FileType = 1, FileNameType = 1, IsAutoCrop = true, IsAutoDeskew = true });
            }

            if (!existingProfiles.Where(a => a.Name.Contains(Resx.AppResources.DocumentSend, StringComparison.OrdinalIgnoreCase)).Any())
            {
                newDefaultProfiles.Add(new QualaNor.Profile { Name = Resx.AppResources.DocumentSend, Color = 1, ScanType = 1, Destination = 2, PageSize = 0, DateFormat = 1, FileType = 1, FileNameType = 1, IsAutoCrop = true, IsAutoDeskew = true });
            }

            if (!existingProfiles.Where(a => a.Name.Contains(Resx.AppResources.DocumentEmail, StringComparison.OrdinalIgnoreCase)).Any())
            {
                newDefaultProfiles.Add(new QualaNor.Profile { Name = Resx.AppResources.DocumentEmail, Color = 1, ScanType = 1, Destination = 3, PageSize = 0, DateFormat = 1, FileType = 1, FileNameType = 1, IsAutoCrop = true, IsAutoDeskew = true });
            }

            if (!existingProfiles.Where(a => a.Name.Contains(Resx.AppResources.DocumentFax, StringComparison.OrdinalIgnoreCase)).Any())
            {
                newDefaultProfiles.Add(new QualaNor.Profile { Name = Resx.AppResources.DocumentFax, Color = 1, ScanType = 1, Destination = 4, PageSize = 0, DateFormat = 1, FileType = 1, FileNameType = 1, IsAutoCrop = true, IsAutoDeskew = true });
            }

            if (!existingProfiles.Where(a => a.Name.Contains(Resx.AppResources.DocumentFolder, StringComparison.OrdinalIgnoreCase)).Any())
            {
                newDefaultProfiles.Add(new QualaNor.Profile { Name = Resx.AppResources.DocumentFolder, Color = 1, ScanType = 1, Destination = 5, PageSize = 0, DateFormat = 1, FileType = 1, FileNameType = 1, IsAutoCrop = true, IsAutoDeskew = true });
            }

            if (!existingProfiles.Where(a => a.Name.Contains(Resx.AppResources.DocumentApps, StringComparison.OrdinalIgnoreCase)).Any())
            {
                newDefaultProfiles.Add(new QualaNor.Profile { Name = Resx.AppResources.DocumentApps, Color = 1, ScanType = 1, Destination = 6, PageSize = 0, DateFormat = 1, FileType = 1, FileNameType = 1, IsAutoCrop = true, IsAutoDeskew = true });
            }

            if (newDefaultProfiles.Any())
            {
                QualaNor.DatabaseUtility.DefaultScanProfileData(newDefaultProfiles);
                foreach (var profile in newDefaultProfiles)
                {
                    if (profile.Destination == (int)BusinessDestinationType.Apps)
                    {
                        var isAppEnabled = true;
                        QualaNor.DatabaseUtility.SetProfileSettings("push_notification", isAppEnabled.ToString(), profile.ProfileId);
                    }
                    else if (profile.Destination == (int)BusinessDestinationType.FTP)
                    {
                        var isFtpEnabled = true;
                        QualaNor.DatabaseUtility.SetProfileSettings("is_upload_ftp", isFtpEnabled.ToString(), profile.ProfileId);
                    }
                    else if (profile.Destination == (int)BusinessDestinationType.Email)
                    {
                        var isEmailEnabled = true;
                        QualaNor.DatabaseUtility.SetProfileSettings("send_via_email", isEmailEnabled.ToString(), profile.ProfileId);
                    }
                    else if (profile.Destination == (int)BusinessDestinationType.Location)
                    {
                        var isShowInExplore = true;
                        QualaNor.DatabaseUtility.SetProfileSettings("show_in_explore", isShowInExplore.ToString(), profile.ProfileId);
                    }
                    else if (profile.Destination == (int)BusinessDestinationType.Fax)
                    {
                        var isFaxDestination = true;
                        QualaNor.DatabaseUtility.SetProfileSettings("is_fax", isFaxDestination.ToString(), profile.ProfileId);

                    }
                    else if (profile.Destination == (int)BusinessDestinationType.Printer)
                    {
                        var isEnablePrint = true;
                        QualaNor.DatabaseUtility.SetProfileSettings("enable_print", isEnablePrint.ToString(), profile.ProfileId);
                    }
                }
            }
        }

        public static void DefaultIDProfiles()
        {
            var newDefaultProfiles = new List<QualaNor.Profile>();

            var existingProfiles = QualaNor.DatabaseUtility.GetScanProfiles();

            if (!existingProfiles.Where(a => a.Name.Contains("ID Scan", StringComparison.OrdinalIgnoreCase)).Any())
            {
                newDefaultProfiles.Add(new QualaNor.Profile
                {
                    Name = "ID Scan",
                    Color = 1,
                    DPI = 4,
                    ScanType = 2,
                    Destination = 1,
                    PageSize = 0,
                    DateFormat = 5,
                    FileType = 1,
                    FileNameType = 1,
                    IsAutoCrop = true,
                    IsAutoDeskew = true
                });
            }

            if (newDefaultProfiles.Any())
            {
                QualaNor.DatabaseUtility.DefaultScanProfileData(newDefaultProfiles);
                foreach (var profile in newDefaultProfiles)
                {
                    QualaNor.DatabaseUtility.SetProfileSettings("id_flat_db", 0.ToString(), profile.ProfileId);
                }
            }
        }

        public static string GetDestinationIcon(string desination)
        {
            var destinationIcon = string.Empty;

            if (desination is null)
            {
                return destinationIcon;
            }

            switch (desination.Length)
            {
                case 10:
                {
                    switch (desination[1])
                    {
                        case 'h': //AntiPass

                            if (desination == Resx.AppResources.AntiPass)
                            {
                                destinationIcon = Resx.AppResources.gpIconSecurity1;
                            }

                            break;

                        case 'a': // CSV Excel

                            if (desination == Resx.AppResources.CSVExcel)
                            {
                                destinationIcon = Resx.AppResources.gpIconCsvExcel;
                            }

                            break;

                        case 'o': //Microsoft

                            if (desination == Resx.AppResources.Microsoft)
                            {
                                destinationIcon = Resx.AppResources.gpMicrosoft;
                            }

                            break;
                    }

                    break;
                }

                case 6:
                {
                    switch (desination[0])
                    {
                        case 'G': //Google

                            if (desination == Resx.AppResources.Google)
                            {
                                destinationIcon = Resx.AppResources.gpGoogle;
                            }

                            break;

                        case 'i': //iCloud Drive

                            if (desination == Resx.AppResources.iCloudDrive)
                            {
                                destinationIcon = Resx.AppResources.gpIcloudDrive;
                            }

                            break;
                    }

                    break;
                }

                case 9:
                {
                    switch (desination[0])
                    {
                        case 'C': //Copy (Local file system)

                            if (desination == Resx.AppResources.Copy)
                            {
                                destinationIcon = Resx.AppResources.gpCopy;
                            }

                            break;

                        case 'M': //Myscans

                            if (desination == Resx.AppResources.Myscans)
                            {
                                destinationIcon = Resx.AppResources.gpMyscans;
                            }

                            break;
                    }

                    break;
                }

                case 12:
                {
                    if (desination == Resx.AppResources.OneDrive)
                    {
                        destinationIcon = Resx.AppResources.gpOneDrive;
                    }

                    break;
                }

                case 8:
                {
                    if (desination == Resx.AppResources.Dropbox)
                    {
                        destinationIcon = Resx.AppResources.gpDropbox;
                    }

                    break;
                }

                case 7:
                {
                    if (desination == Resx.AppResources.SharePoint)
                    {
                        destinationIcon = Resx.AppResources.gpSharePoint;
                    }

                    break;
                }

                case 5:
                {
                    if (desination == Resx.AppResources.Email_1)
                    {
                        destinationIcon = Resx.AppResources.gpEmail;
                    }

                    break;
                }

                case 16:
                {
                    if (desination == Resx.AppResources.MyContactsOnly)
                    {
                        destinationIcon = Resx.AppResources.gpIconContactOnly1;
                    }

                    break;
                }

                case 15:
                {
                    if (desination == Resx.AppResources.Salesforce)
                    {
                        destinationIcon = Resx.AppResources.gpIconSalesForce1;
                    }

                    break;
                }
                case 3:
                {
                    if (desination == Resx.AppResources.FTP)
                    {
                        destinationIcon = Resx.AppResources.gpFTP;
                    }

                    break;
                }
            }

            return destinationIcon;
        }

        public static string GetDestinationIcon(int destinationType, int scanType)
        {
            var destinationIcon = string.Empty;
            if (scanType == (int)ScanType.DocumentScan)
            {
                switch ((DocumentDestinationType)destinationType)
                {
                    case DocumentDestinationType.LocalFile:
                        destinationIcon = Resx.AppResources.gpCopy;
                        break;

                    case DocumentDestinationType.GoogleDrive:
                        destinationIcon = Resx.AppResources.gpGoogle;
                        break;

                    case DocumentDestinationType.OneDrive:
                        destinationIcon = Resx.AppResources.gpOneDrive;
                        break;

                    case DocumentDestinationType.Dropbox:
                        destinationIcon = Resx.AppResources.gpDropbox;
                        break;

                    case DocumentDestinationType.SharePoint:
                        destinationIcon = Resx.AppResources.gpSharePoint;
                        break;

                    case DocumentDestinationType.ICloud:
                        destinationIcon = Resx.AppResources.gpIcloudDrive;
                        break;

                    case DocumentDestinationType.Email:
                        destinationIcon = Resx.AppResources.gpEmail;
                        break;
                }
            }
            else if (scanType == (int)ScanType.BusinessScan)
            {
                switch ((BusinessDestinationType)destinationType)
                {
                    case BusinessDestinationType.Outlook:
                        destinationIcon = Resx.AppResources.gpIconOutLook1;
                        break;

                    case BusinessDestinationType.CSVExcel:
                        destinationIcon = Resx.AppResources.gpIconCsvExcel;
                        break;

                    case BusinessDestinationType.Salesforce:
                        destinationIcon = Resx.AppResources.gpIconSalesForce1;
                        break;

                    case BusinessDestinationType.Microsoft:
                        destinationIcon = Resx.AppResources.gpMicrosoft;
                        break;

                    case BusinessDestinationType.Google:
                        destinationIcon = Resx.AppResources.gpGoogle;
                        break;

                    case BusinessDestinationType.Zapier:
                        destinationIcon = Resx.AppResources.gpIconZapier1;
                        break;

                    case BusinessDestinationType.MyContactsOnly:
                        destinationIcon = Resx.AppResources.gpIconContactOnly1;
                        break;
                }
            }
            else if (scanType == (int)ScanType.IDScan)
            {
                switch ((IDDestinationType)destinationType)
                {
                    case IDDestinationType.LocalFile:
                        destinationIcon = Resx.AppResources.gpCopy;
                        break;
                    case IDDestinationType.CSVExcel:
                        destinationIcon = Resx.AppResources.gpIconCsvExcel;
                        break;

                    case IDDestinationType.Zapier:
                        destinationIcon = Resx.AppResources.gpIconZapier1;
                        break;
                }
            }

            return destinationIcon;
        }

        public static string GetProfileTypeIcon(int scanType)
        {
            var profileTypeIcon = string.Empty;
            switch (scanType)
            {
                case 0:
                    profileTypeIcon = Resx.AppResources.gpIconBackScanAutoDocument;
                    break;

                case 1:
                    profileTypeIcon = Resx.AppResources.gpIconAutoScanDocument;
                    break;

                case 2:
                    profileTypeIcon = Resx.AppResources.gpIconIDDocument;
                    break;
            }

            return profileTypeIcon;
        }

        public static SearchModelIDCard ReadIDCardBarcodeData(List<SkiaSharp.SKBitmap> sKBitmaps)
        {
            try
            {
                DriversLicense driversLicense = null;
                foreach (var bitmap in sKBitmaps)
                {
                    driversLicense = IDCardReader.ReadPdf417DriversLicenseBarcode(bitmap);
                    if (driversLicense != null)
                    {
                        break;
                    }
                }

                if (driversLicense == null)
                {
                    return null;
                }
                return new SearchModelIDCard
                {
                    DD = driversLicense.DocumentDiscriminator.RawValue ?? string.Empty,
                    FirstName = driversLicense.FirstName.RawValue ?? string.Empty,
                    LastName = driversLicense.LastName.RawValue ?? string.Empty,
                    DOB = driversLicense.DateOfBirth.Value?.ToString("MM/dd/yyyy") ?? string.Empty,
                    Address = string.Join(", ", new[]
                    {
                        driversLicense.StreetLine1.RawValue,
                        driversLicense.StreetLine2.RawValue
                    }.Where(x => !string.IsNullOrWhiteSpace(x))),
                    State = driversLicense.JurisdictionCode.RawValue ?? string.Empty,
                    Zip = driversLicense.PostalCode.Value ?? string.Empty,
                    LIC = driversLicense.IdNumber.Value ?? string.Empty,
                    Expiration = driversLicense.ExpirationDate.Value?.ToString("MM/dd/yyyy") ?? string.Empty,
                    Sex = driversLicense.Sex.Value != null ? driversLicense.Sex.Value.Value.ToString() : null ?? string.Empty,
                    Height = driversLicense.Height.RawValue != null ? driversLicense.Height.RawValue.ToString() : null ?? string.Empty,
                    Weight = driversLicense.Weight.RawValue != null ? driversLicense.Weight.RawValue.ToString() : null ?? string.Empty,
                    Eyes = driversLicense.EyeColor.RawValue != null ? driversLicense.EyeColor.RawValue.ToString() : null ?? string.Empty,
                    Class = driversLicense.VehicleClass.RawValue ?? string.Empty,
                    ClassEnd = !string.IsNullOrWhiteSpace(driversLicense.EndorsementCodes.RawValue) ? driversLicense.EndorsementCodes.RawValue : "None",
                    Rest = driversLicense.RestrictionCodes.RawValue ?? string.Empty,
                    Iss = driversLicense.IssueDate.Value?.ToString("MM/dd/yyyy") ?? string.Empty,
                    City = driversLicense.City.RawValue ?? string.Empty,
                    HairColor = driversLicense.HairColor.RawValue ?? string.Empty
                };
            }
            catch (Exception ex)
            {
                LanreviaLogHandler.LogHandler.LogError(ex);
            }

            return null;
        }

        public static SkiaSharp.SKBitmap GetPortrait(List<SkiaSharp.SKBitmap> sKBitmaps)
        {
            foreach (var data in sKBitmaps)
            {
                var faces = new List<PSFace>();
                App.GetService<IAMLImageService>().FindAllFaces(data, faces);
                var face = faces.OrderByDescending(a => a.faceRect.Width * a.faceRect.Height).FirstOrDefault();
                if (face != null)
                {
                    return face.faceImage?.Copy() ?? null;
                }
            }
            return null;
        }

        public static async Task ShowNotifications(string dob, string state, string zip, string expired, string ddValue)
        {
            try
            {
                int age = 0;
                int expiredCount = 0;
                if (!string.IsNullOrWhiteSpace(dob))
                {
                    var todayDate = DateTime.Now;
                    var today = todayDate.ToString("yyyy-MM-dd");
                    var dobDate = DateTime.ParseExact(dob, "MM/dd/yyyy", null);
                    var todayDateDate = DateTime.ParseExact(today, "yyyy-MM-dd", null);
                    age = todayDateDate.Year - dobDate.Year;
                    if (dobDate.Date > todayDateDate.AddYears(-age)) age--;
                }

                if (!string.IsNullOrWhiteSpace(expired))
                {
                    var todayDate = DateTime.Now;
                    var today = todayDate.ToString("yyyy-MM-dd");
                    var expiredDate = DateTime.ParseExact(expired, "MM/dd/yyyy", null);
                    var todayDateDate = DateTime.ParseExact(today, "yyyy-MM-dd", null);
                    expiredCount = (todayDateDate - expiredDate).Days;
                }

                var messages = new List<(string Title, string Message)>();

                var customNotificationRulesData = QualaNor.DatabaseUtility.GetSystemSettings(Constants.StringConstants.NOTIFICATION_RULE_REMOTE);

                List<RuleItem> customNotificationRules = new List<RuleItem>();
                if (!string.IsNullOrWhiteSpace(customNotificationRulesData))
                {
                    var tempCustomNotificationRules = JsonSerializer.Deserialize<List<RuleItem>>(customNotificationRulesData);
                    if (tempCustomNotificationRules == null)
                    {
                        tempCustomNotificationRules = new List<RuleItem>();
                    }

                    customNotificationRules = tempCustomNotificationRules.Where(a => a.IsEnabled).ToList();
                    if (customNotificationRules.Count > 0)
                    {
                        for (int i = 0; i < customNotificationRules.Count; i++)
                        {
                            if (customNotificationRules[i].CustomNotificationType is CustomNotificationType.Age or CustomNotificationType.DOB)
                            {
                                int filterAge = int.Parse(customNotificationRules[i].Age);
                                AgeType agefilterType = customNotificationRules[i].AgeTypeis;

                                if (agefilterType == AgeType.Less)
                                {
                                    if (age < filterAge)
                                    {
                                        messages.Add((customNotificationRules[i].Title, customNotificationRules[i].Message));
                                    }
                                }

                                if (agefilterType == AgeType.More)
                                {
                                    if (age > filterAge)
                                    {
                                        messages.Add((customNotificationRules[i].Title, customNotificationRules[i].Message));
                                    }
                                }

                            }
                            else if (customNotificationRules[i].CustomNotificationType == CustomNotificationType.State)
                            {
                                if (customNotificationRules[i].State.Contains(state))
                                {
                                    messages.Add((customNotificationRules[i].Title, customNotificationRules[i].Message));
                                }
                            }
                            else if (customNotificationRules[i].CustomNotificationType == CustomNotificationType.Zip)
                            {
                                if (customNotificationRules[i].ZipCode.Contains(zip))
                                {
                                    messages.Add((customNotificationRules[i].Title, customNotificationRules[i].Message));
                                }
                            }
                            else if (customNotificationRules[i].CustomNotificationType == CustomNotificationType.Licenses)
                            {
                                if (expiredCount > 0)
                                {
                                    messages.Add((customNotificationRules[i].Title, customNotificationRules[i].Message));
                                }
                            }
                            else if (customNotificationRules[i].CustomNotificationType == CustomNotificationType.AntiPass)
                            {
                                SearchModelIDCard contact = SearchUtility.GetIDCardContactById(ddValue);
                                if (contact != null)
                                {
                                    var createDate = new DateTime(Convert.ToInt64(contact.CreatedDate));
                                    var currentDate = DateTime.Now;
                                    var isAntiPassNotification = false;
                                    var antiPassTimeFrame = int.Parse(customNotificationRules[i].AntiTimeFrame);
                                    var timeDifference = currentDate - createDate;
                                    if (customNotificationRules[i].AntiPassTimeFrameDuration == AntiPassTimeFrameType.Minute)
                                    {
                                        if (timeDifference.TotalMinutes <= antiPassTimeFrame)
                                        {
                                            isAntiPassNotification = true;
                                        }
                                    }
                                    else
                                    {
                                        if (timeDifference.TotalHours <= antiPassTimeFrame)
                                        {
                                            isAntiPassNotification = true;
                                        }
                                    }

                                    if (isAntiPassNotification)
                                    {
                                        messages.Add((customNotificationRules[i].Title, customNotificationRules[i].Message));
                                    }
                                }
                            }
                            else if (customNotificationRules[i].CustomNotificationType == CustomNotificationType.TimeRestriction)
                            {
                                var customDaysFromTimeRestriction = customNotificationRules[i].CustomDaysFromTimeRestriction.Split(',');
                                var customWeekDays = customDaysFromTimeRestriction.Select(x => x == "1").ToArray();
                                TimeSpan fromTime, toTime;

                                var dateTime = DateTime.Now;
                                var currentTime = dateTime.TimeOfDay;
                                var dayOfWeek = ((int)dateTime.DayOfWeek + 6) % 7; // Start counting the day from Monday = 0 to each day in the week

                                var isDayMatch = customWeekDays[dayOfWeek];
                                if (customNotificationRules[i].FromMeridiemTimeRestriction == TimeFormatType.AM)
                                {
                                    fromTime = DateTime.ParseExact($"{customNotificationRules[i].FromHrTimeRestriction}:{customNotificationRules[i].FromMinTimeRestriction} AM", "hh:mm tt", null).TimeOfDay;
                                }
                                else
                                {
                                    fromTime = DateTime.ParseExact($"{customNotificationRules[i].FromHrTimeRestriction}:{customNotificationRules[i].FromMinTimeRestriction} PM", "hh:mm tt", null).TimeOfDay;
                                }

                                if (customNotificationRules[i].ToMeridiemTimeRestriction == TimeFormatType.PM)
                                {
                                    toTime = DateTime.ParseExact($"{customNotificationRules[i].ToHrTimeRestriction}:{customNotificationRules[i].ToMinTimeRestriction} PM", "hh:mm tt", null).TimeOfDay;
                                }
                                else
                                {
                                    toTime = DateTime.ParseExact($"{customNotificationRules[i].ToHrTimeRestriction}:{customNotificationRules[i].ToMinTimeRestriction} AM", "hh:mm tt", null).TimeOfDay;
                                }


                                var isTimeMatch = false;
                                if (fromTime <= toTime)
                                {
                                    isTimeMatch = currentTime >= fromTime && currentTime <= toTime;
                                }
                                else
                                {
                                    isTimeMatch = currentTime >= fromTime || currentTime <= toTime;
                                }

                                if (isDayMatch && isTimeMatch)
                                {
                                    messages.Add((customNotificationRules[i].Title, customNotificationRules[i].Message));
                                }
                            }
                        }
                    }
                }

                foreach (var (Title, Message) in messages)
                {
                    await UIUtility.ShowNotificationMessage(Title, Message, MessageType.Information);
                    await Task.Delay(500);
                }
            }
            catch (Exception ex)
            {
                LanreviaLogHandler.LogHandler.LogError(ex);
            }
        }

        public static void SaveAnalytics()
        {
            var jsonLicense = JsonSerializer.Serialize(GlobalSettings.AppAnalytics);
            QualaNor.DatabaseUtility.SetSystemSettings("AppAnalyticsData", jsonLicense);
        }

        public static bool IsValidUrl(string url)
        {
            return Uri.TryCreate(url, UriKind.Absolute, out Uri uriResult)
                   && (uriResult.Scheme == Uri.UriSchemeHttp || uriResult.Scheme == Uri.UriSchemeHttps);
        }

        public static AppAnalytics LoadAnalytics()
        {
            var jsonLicense = QualaNor.DatabaseUtility.GetSystemSettings("AppAnalyticsData");
            if (string.IsNullOrWhiteSpace(jsonLicense))
            {
                return new AppAnalytics();
            }
            return JsonSerializer.Deserialize<AppAnalytics>(jsonLicense);
        }

        public static string GetMimeType(string filePath)
        {
            string extension = Path.GetExtension(filePath).ToLowerInvariant();
            switch (extension)
            {
                case ".txt":
                    return "text/plain";
                case ".htm":
                case ".html":
                    return "text/html";
                case ".csv":
                    return "text/csv";
                case ".js":
                    return "text/javascript";
                case ".css":
                    return "text/css";
                case ".png":
                    return "image/png";
                case ".jpg":
                case ".jpeg":
                    return "image/jpeg";
                case ".gif":
                    return "image/gif";
                case ".bmp":
                    return "image/x-ms-bmp";
                case ".svg":
                    return "image/svg+xml";
                case ".json":
                    return "application/json";
                case ".pdf":
                    return "application/pdf";
                case ".xml":
                    return "text/xml";
                case ".zip":
                    return "application/zip";
                case ".doc":
                    return "application/msword";
                case ".docx":
                    return "application/vnd.openxmlformats-officedocument.wordprocessingml.document";
                case ".xls":
                    return "application/vnd.ms-excel";
                case ".xlsx":
                    return "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
                case ".ppt":
                    return "application/vnd.ms-powerpoint";
                case ".pptx":
                    return "application/vnd.openxmlformats-officedocument.presentationml.presentation";
                default:
                    return "application/octet-stream";
            }
        }

        public static ImageSource ConvertToImageSource(SkiaSharp.SKBitmap bitmap)
        {
            using var image = SkiaSharp.SKImage.FromBitmap(bitmap);
            using var data = image.Encode(SkiaSharp.SKEncodedImageFormat.Png, 100);
            var bytes = data.ToArray();
            return ImageSource.FromStream(() => new MemoryStream(bytes));
        }

        public static string GetDateTimeFromTimeStamp(DateTime dateTime)
        {
            return dateTime.ToString("yyyy-MM-dd HH:mm:ss");
        }

        public static string GetTickValueFromDateTime(string dateString)
        {
            DateTime dateTime = string.IsNullOrWhiteSpace(dateString) ? DateTime.Now : DateTime.ParseExact(dateString, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            return dateTime.Ticks.ToString();
        }

        public static List<string> GetAllPdfFiles(string folderPath)
        {
            try
            {
                return Directory.EnumerateFiles(folderPath, "*.pdf", SearchOption.AllDirectories).ToList();
            }
            catch (Exception)
            {
                return new List<string>();
            }
        }

        public static int? GetAnalyticsTimer(string settingKey)
        {
            int analyticsTimer = 7 * 24 * 60; //7 day by default
            var analyticsFile = Path.Combine(GetRootFolderPath(string.Empty), "appanalytics.config");
            if (File.Exists(analyticsFile))
            {
                string[] lines = File.ReadAllLines(analyticsFile);
                for (int i = 0; i < lines.Length; i++)
                {
                    string line = lines[i].Replace("<add key=\"", "");
                    if (!line.StartsWith(settingKey + "=", StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }

                    var settings = line.Split('=');
                    if (settings.Length == 2)
                    {
                        if (int.TryParse(settings[1], out int timerValue))
                        {
                            return timerValue;
                        }
                    }

                    return analyticsTimer;
                }
            }

            return analyticsTimer;
        }

        public static bool ValidateIDLicenceKey(string licenseKey)
        {
            try
            {
                var licenseFile = GlobalFunctions.GetLicenseCodePath(WeltaTraBizzCardConstants.ID_SERIAL_KEY_FILE_NAME);

                var hardwareId = QualaNor.DatabaseUtility.GetSystemSettings("Security");

                if (string.IsNullOrWhiteSpace(licenseFile))
                {
                    return false;
                }

                var parts = hardwareId.Split(new[] { "$$@@&&" }, StringSplitOptions.None);
                var machineIp = parts[0];
                var machineCode = parts[1];

                return LicenseComponent.ValidateIDLicenceKey(licenseFile, licenseKey, machineIp, machineCode);
            }
            catch (Exception ex)
            {
                LanreviaLogHandler.LogHandler.LogError(ex);
                return false;
            }
        }

        public static void LicenceAutoActivate()
        {
            try
            {
                bool isLicenceActivated = false;
                var tempIdLicenceFile = GlobalFunctions.GetLicenseCodePath(WeltaTraBizzCardConstants.TEMP_ID_KEY_FILE_NAME);
                if (File.Exists(tempIdLicenceFile))
                {
                    var licenceCode = File.ReadAllText(tempIdLicenceFile);
                    if (string.IsNullOrWhiteSpace(licenceCode))
                    {
                        LanreviaLogHandler.LogHandler.LogInfo(Constants.ErrorMessage.FAILED_LICENSE_NULL);
                        return;
                    }

                    var currentLicenceFile = GlobalFunctions.GetLicenseCodePath(WeltaTraBizzCardConstants.ID_SERIAL_KEY_FILE_NAME);

                    if (!File.Exists(currentLicenceFile))
                    {
                        LanreviaLogHandler.LogHandler.LogInfo(Constants.ErrorMessage.FAILED_FILE_NULL);
                        return;
                    }

                    var isLicenceValid = BriveRen.LicenseComponent.ValidateLicense(currentLicenceFile, BriveRen.LicenseType.ID, licenceCode, false);
                    if (isLicenceValid)
                    {
                        isLicenceActivated = true;
                        var tempOldSerial = BriveRen.LicenseComponent.ReadSerialKeyFromFile(currentLicenceFile);
                        var encryptedFilePath = BriveRen.LicenseComponent.EncryptString(licenceCode, true);
                        QualaNor.DatabaseUtility.SetSystemSettings(BriveRen.WeltaTraBizzCardConstants.ID_SERIAL_KEY_TITLE, $"{encryptedFilePath}@@@{tempOldSerial}");
                        QualaNor.DatabaseUtility.SetSystemSettings($"{BriveRen.WeltaTraBizzCardConstants.ID_SERIAL_KEY_TITLE}_MESSAGE", false.ToString());
                        DefaultIDProfiles();
                        File.Delete(tempIdLicenceFile);
                    }
                    else
                    {
                        LanreviaLogHandler.LogHandler.LogInfo(Constants.ErrorMessage.FAILED_LICENSE_INVALID);
                    }
                }

                var tempBCSLicenseFile = BriveRen.GlobalFunctions.GetLicenseCodePath(WeltaTraBizzCardConstants.TEMP_BCS_KEY_FILE_NAME);
                if (File.Exists(tempBCSLicenseFile))
                {
                    var licenceCode = File.ReadAllText(tempBCSLicenseFile);

                    if (string.IsNullOrWhiteSpace(licenceCode))
                    {
                        LanreviaLogHandler.LogHandler.LogInfo(Constants.ErrorMessage.FAILED_LICENSE_NULL);
                        return;
                    }

                    var currentLicenceFile = GlobalFunctions.GetLicenseCodePath(WeltaTraBizzCardConstants.BIZ_SERIAL_KEY_FILE_NAME);

                    if (!File.Exists(currentLicenceFile))
                    {
                        LanreviaLogHandler.LogHandler.LogInfo(Constants.ErrorMessage.FAILED_FILE_NULL);
                        return;
                    }

                    var isLicenceValid = LicenseComponent.ValidateLicense(currentLicenceFile, LicenseType.BCS, licenceCode, false);
                    if (isLicenceValid)
                    {
                        isLicenceActivated = true;
                        DefaultBCSProfiles();
                        QualaNor.DatabaseUtility.SetSystemSettings($"{BriveRen.WeltaTraBizzCardConstants.ID_SERIAL_KEY_TITLE}_MESSAGE", false.ToString());
                        File.Delete(tempBCSLicenseFile);
                    }
                    else
                    {
                        LanreviaLogHandler.LogHandler.LogInfo(Constants.ErrorMessage.FAILED_LICENSE_INVALID);
                    }
                }

                if (isLicenceActivated)
                {
                    GlobalSettings.LoadProfiles(false);
                }
            }
            catch (Exception ex)
            {
                LanreviaLogHandler.LogHandler.LogError(ex);
            }
        }

        public static Application Current => Application.Current;

        /// <summary>
        /// The popup ShowPopupAsync showed last; it keeps that popup after it closes.
        /// </summary>
        public static Popup? MainPopup { get; private set; }

        public static bool IsLicenseUpdated { get; set; }

        public static bool IsLanguageChanged { get; set; }

        // The app kind is the scan type of the active profile: 0 document, 1 business card, 2 ID card.
        public static bool IsCurrentAppDocument => GlobalSettings.ActiveProfile?.ScanType == (int)ScanType.DocumentScan;

        public static bool IsCurrentAppBusinessCard => GlobalSettings.ActiveProfile?.ScanType == (int)ScanType.BusinessScan;

        public static bool IsCurrentAppIDCard => GlobalSettings.ActiveProfile?.ScanType == (int)ScanType.IDScan;

        /// <summary>
        /// A plain delegate field rather than an event, because callers outside this class raise it.
        /// </summary>
        public static EventHandler ScanCompleted;

        /// <summary>
        /// Shows the popup on the main page and returns once it is on its way, not when it closes;
        /// MainPopup refers to it from then on.
        /// </summary>
        public static Task ShowPopupAsync(View popup)
        {
            MainPopup = popup as Popup;
            return MainThread.InvokeOnMainThreadAsync(() => ShowPopup(popup));
        }

        private static async void ShowPopup(View popup)
        {
            try
            {
                await App.MainPage.ShowPopupAsync(popup, new PopupOptions { Shape = null });
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }

        /// <summary>
        /// Popups are shown as modal pages, so closing them all pops the main page's modal stack.
        /// </summary>
        public static async Task CloseAllPopupsAsync()
        {
            var navigation = App.MainPage.Navigation;
            while (navigation.ModalStack.Count > 0)
            {
                await navigation.PopModalAsync(false);
            }
        }

        public static async void ClearNavigationPages(bool animated)
        {
            try
            {
                await App.MainPage.Navigation.PopToRootAsync(animated);
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }

        // The app has no sign-in page: its start screen is the main page's Scan view.
        public static Task ShowLoginPage()
        {
            ActionSingleton.Instance.NavigateMenuFromSideBarAction?.Invoke(NavigationMenu.Scan);
            return Task.CompletedTask;
        }

        public static bool CheckInternetConnection() => Connectivity.Current.NetworkAccess == NetworkAccess.Internet;

        public static Task OpenUri(string uri) => Launcher.Default.OpenAsync(new Uri(uri));

        public static Task UpdateCurrentLanguage()
        {
            LanguageResourceManager.SetCurrentUICulture();
            return Task.CompletedTask;
        }

        /// <summary>
        /// True when the language is one the app defines; SetCurrentUICulture shows any other number as English.
        /// </summary>
        public static bool CheckForInvalidLanguage(Language language) => Enum.IsDefined(language);

        /// <summary>
        /// The app has one look: its colours are fixed resources, so the light theme is set again.
        /// </summary>
        public static void ChangeApplicationTheme()
        {
            if (Application.Current is not null)
            {
                Application.Current.UserAppTheme = AppTheme.Light;
            }
        }

        /// <summary>
        /// Deactivates the business-card licence through the licence component; false when it was not removed.
        /// </summary>
        public static Task<bool> RemoveBizLicenseAsync()
        {
            return Task.Run(() => LicenseComponent.ResetLicense(false, GlobalFunctions.GetLicenseCodePath(WeltaTraBizzCardConstants.BIZ_SERIAL_KEY_FILE_NAME), LicenseType.BizCard));
        }

        public static Task<bool> RemoveIdLicenseAsync()
        {
            return Task.Run(() => LicenseComponent.ResetLicense(false, GlobalFunctions.GetLicenseCodePath(WeltaTraBizzCardConstants.ID_SERIAL_KEY_FILE_NAME), LicenseType.ID));
        }

        /// <summary>
        /// Clears the stored state of each licence whose licence file is gone; only ever marks a licence not valid.
        /// </summary>
        public static void ClearLicenseSettings()
        {
            if (!File.Exists(GlobalFunctions.GetLicenseCodePath(WeltaTraBizzCardConstants.BIZ_SERIAL_KEY_FILE_NAME)))
            {
                GlobalSettings.IsBizLicenseValid = false;
                QualaNor.DatabaseUtility.SetSystemSettings(StringConstants.BcsLicense, string.Empty);
            }

            if (!File.Exists(GlobalFunctions.GetLicenseCodePath(WeltaTraBizzCardConstants.ID_SERIAL_KEY_FILE_NAME)))
            {
                GlobalSettings.IsIdLicenseValid = false;
                QualaNor.DatabaseUtility.SetSystemSettings(StringConstants.IdCardLicense, string.Empty);
            }
        }

        /// <summary>
        /// Deletes the local copy of the last imported settings file (AuthenticationAndSettingsHandler.LoadCSVSettingsAsync).
        /// </summary>
        public static void CloseLocalBackUpFile()
        {
            if (File.Exists(AuthenticationAndSettingsHandler.LocalBackUpFilePath))
            {
                File.Delete(AuthenticationAndSettingsHandler.LocalBackUpFilePath);
            }
        }

        /// <summary>
        /// Scans with the active profile's colour and resolution through the registered scanner, as the ID-card scan
        /// does: the scanner's own page size, auto-crop on, duplex when the scanner supports it.
        /// </summary>
        public static List<SkiaSharp.SKBitmap> DoScanProcess()
        {
            var scanner = App.GetService<IScannerService>();
            var profile = GlobalSettings.ActiveProfile;
            var dpi = (DPI)profile.DPI switch
            {
                DPI.DPI_100 => ScanDPI.DPI_100,
                DPI.DPI_200 => ScanDPI.DPI_200,
                DPI.DPI_600 => ScanDPI.DPI_600,
                _ => ScanDPI.DPI_300,
            };
            return scanner.ScanDocument((ScanMode)profile.Color, dpi, System.Threading.CancellationToken.None, PageSize.LAYOUT_NONE, scanner.IsDuplexSupported(), true, false, false, false, false);
        }
    }
}

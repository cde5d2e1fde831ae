using WeltaTra.Models;

namespace WeltaTra.Constants;

// Key and value classes the code names and no first-commit file held, written from their callers.
// A settings key is its own name unless a caller shares it with another key; values reuse the existing constants.

public class Constant
{
    public const string CSV_WELTATRA_ID = WeltaTraConstants.FILE_NAME_IDCARDS;
    public const string DEFAULT_CSV_NAME = WeltaTraConstants.FILE_NAME_CONTACTS;
    public const string FILENAME_DEFAULT_DATEFORMAT_DDMMYYYY = WeltaTraConstants.VAL_DD_MM_YYYY;
    public const string FILENAME_DEFAULT_DATEFORMAT_DDMMYYYYHHMM = WeltaTraConstants.VAL_DD_MM_YYYY_HH_MM;
    public const string FILENAME_DEFAULT_DATEFORMAT_DDMMYYYYHHMMSS = WeltaTraConstants.VAL_DD_MM_YYYY_HH_MM_SS;
    public const string FILENAME_DEFAULT_DATEFORMAT_MMDDYYYY = WeltaTraConstants.VAL_MM_DD_YYYY;
    public const string FILENAME_DEFAULT_DATEFORMAT_MMDDYYYYHHMM = WeltaTraConstants.VAL_MM_DD_YYYY_HH_MM;
    public const string FILENAME_DEFAULT_DATEFORMAT_MMDDYYYYHHMMSS = WeltaTraConstants.VAL_MM_DD_YYYY_HH_MM_SS;
    public const string FILENAME_DEFAULT_DATEFORMAT_YYYYMMDDHHMMSS = WeltaTraConstants.VAL_YYYY_MM_DD_HH_MM_SS;
    public const string FILENAME_DEFAULT_ID = "ID";
    public const string FILENAME_DEFAULT_SUFFIX_NONENUMBER = "_";
    public const string FILE_SIZE_FORMAT = "{0:0.##} {1}";
    public const string FILE_TYPE_EXTENSION_BMP = WeltaTraConstants.FILE_EXT_BMP;
    public const string FILE_TYPE_EXTENSION_DOC = WeltaTraConstants.FILE_EXT_DOC;
    public const string FILE_TYPE_EXTENSION_JPEG = WeltaTraConstants.FILE_EXT_JPEG;
    public const string FILE_TYPE_EXTENSION_JPG = WeltaTraConstants.FILE_EXT_JPG;
    public const string FILE_TYPE_EXTENSION_PDF = WeltaTraConstants.FILE_EXT_PDF;
    public const string FILE_TYPE_EXTENSION_TIFF = WeltaTraConstants.FILE_EXT_TIFF;
    public const string FILE_TYPE_EXTENSION_XLSX = WeltaTraConstants.FILE_EXT_XLSX;
    public const string ID_BACK_SUFFIX = "_back";
    public const string ID_PORTRAIT_SUFFIX = "_portrait";
    public const string INFO_SALESFORCE_IS_UPDATED = "Salesforce contact updated";
    public const string MESSAGE_DROPBOX_SESSION_INVALID = "Dropbox: ";
    public const string MESSAGE_GOOGLE_CONTACT_SESSION_INVALID = "Google Contacts: ";
    public const string MESSAGE_GOOGLE_DRIVE_SESSION_INVALID = "Google Drive: ";
    public const string MESSAGE_MICROSOFT_SESSION_INVALID = "Microsoft: ";
    public const string MESSAGE_NONE = "";
    public const string MESSAGE_ONEDRIVE_SESSION_INVALID = "OneDrive: ";
    public const string MESSAGE_SALESFORCE_SESSION_INVALID = "Salesforce: ";
    public const int ONE_THOUSAND_AND_TWENTY_FOUR = 1024;
}

public class SettingsKey
{
    public const string AppCreatedImageFileFlag = nameof(AppCreatedImageFileFlag);
    public const string AppCreatedImageFolderFlag = nameof(AppCreatedImageFolderFlag);
    public const string AppCreatedImageFolderPath = nameof(AppCreatedImageFolderPath);
    public const string AutoOpenFileFlag = nameof(AutoOpenFileFlag);
    public const string AutoOpenFolderFlag = nameof(AutoOpenFolderFlag);
    public const string CSVExcelAutoOpenFileFlag = nameof(CSVExcelAutoOpenFileFlag);
    public const string CSVExcelAutoOpenFolderFlag = nameof(CSVExcelAutoOpenFolderFlag);
    public const string CSVSelectedFolderPath = nameof(CSVSelectedFolderPath);
    public const string ExcelSelectedFolderPath = nameof(ExcelSelectedFolderPath);
    public const string Google_EnabledCategories = nameof(Google_EnabledCategories);
    public const string Google_EnabledOptions_AutoOpenFileFlag = nameof(Google_EnabledOptions_AutoOpenFileFlag);
    public const string Google_EnabledOptions_AutoOpenFolderFlag = nameof(Google_EnabledOptions_AutoOpenFolderFlag);
    public const string Google_EnabledOptions_FolderPath = nameof(Google_EnabledOptions_FolderPath);
    public const string Microsoft_EnabledCategories = nameof(Microsoft_EnabledCategories);
    public const string Microsoft_EnabledOptions_AutoOpenFileFlag = nameof(Microsoft_EnabledOptions_AutoOpenFileFlag);
    public const string Microsoft_EnabledOptions_AutoOpenFolderFlag = nameof(Microsoft_EnabledOptions_AutoOpenFolderFlag);
    public const string Microsoft_EnabledOptions_OutputFolderPath = nameof(Microsoft_EnabledOptions_OutputFolderPath);
    public const string Outlook_SelectedFolder = nameof(Outlook_SelectedFolder);
    public const string OutputFolderPath = nameof(OutputFolderPath);
    public const string SF_AutoOpenFileFlag = nameof(SF_AutoOpenFileFlag);
    public const string SF_AutoOpenFolderFlag = nameof(SF_AutoOpenFolderFlag);
    public const string SF_SelectedFolderPath = nameof(SF_SelectedFolderPath);
    public const string Salesforce_InstanceUrl = nameof(Salesforce_InstanceUrl);
    public const string T_IDSETTINGS_VERIFICATION_LOG_PATH = nameof(T_IDSETTINGS_VERIFICATION_LOG_PATH);
    public const string T_IDSETTINGS_VERIFICATION_LOG_STATIONNAME = nameof(T_IDSETTINGS_VERIFICATION_LOG_STATIONNAME);
    public const string Zapier_AutoOpenFileFlag = nameof(Zapier_AutoOpenFileFlag);
    public const string Zapier_AutoOpenFolderFlag = nameof(Zapier_AutoOpenFolderFlag);
    public const string Zapier_SelectedFolderPath = nameof(Zapier_SelectedFolderPath);
    // The business panel writes the webhook under the key AddContactPopup's save reads.
    public const string Zapier_WebHookURL = "ZapierURL";
}

public class SettingConstants
{
    public const string ANDROID_ISSUE_AVOIDANCE = nameof(ANDROID_ISSUE_AVOIDANCE);
    public const string AUTO_FINISH = StringConstants.AutoFinishStatus;
    public const string AUTO_PROCESS_BUSINESS = nameof(AUTO_PROCESS_BUSINESS);
    public const string AUTO_PROCESS_DELIVERY = nameof(AUTO_PROCESS_DELIVERY);
    public const string AUTO_PROCESS_ID = nameof(AUTO_PROCESS_ID);
    public const string AUTO_PROCESS_INVOICE = nameof(AUTO_PROCESS_INVOICE);
    public const string AUTO_SCAN = nameof(AUTO_SCAN);
    public const string AUTO_SCAN_TIMER = nameof(AUTO_SCAN_TIMER);
    public const string BIZ_JSON = nameof(BIZ_JSON);
    public const string COLOR_MODE = nameof(COLOR_MODE);
    public const string CROP_SCAN = nameof(CROP_SCAN);
    public const string DIMENSION_IN_DPI = nameof(DIMENSION_IN_DPI);
    public const string DOUBLE_FEED_DETECTION = nameof(DOUBLE_FEED_DETECTION);
    public const string FEEDER_AUTO_STRAIGHTENING = nameof(FEEDER_AUTO_STRAIGHTENING);
    public const string GROUP_DUPLEX_PAGES = nameof(GROUP_DUPLEX_PAGES);
    public const string ID_CARD_ORIENTATION = nameof(ID_CARD_ORIENTATION);
    public const string ID_MERGE_FRONT_AND_BACK = nameof(ID_MERGE_FRONT_AND_BACK);
    // The update-check switch, read by the start (MainPage.LoadData) under this key.
    public const string IS_NEW_VERSION_CHECK = "CheckUpdates";
    public const string LANGUAGE = SystemSettingNames.PreferredLanguage;
    public const string MULTI_PAGE_TYPE = nameof(MULTI_PAGE_TYPE);
    public const string ProductStatusUpdateKey = "ProductRegistered";
    public const string RESULT_FOLDER = nameof(RESULT_FOLDER);
    public const string SELECTED_SCANNER = RegexConstants.LastConnectedScannerSetting;
    public const string SKIP_BLANK_PAGES = nameof(SKIP_BLANK_PAGES);
    public const string TOOLTIP = StringConstants.ToolTipStatus;
}

public class ConfigurationConstants
{
    public const string KEY_LOCALFILE_PROFILE_CREATE_SUBFOLDER_WITH_ID = nameof(KEY_LOCALFILE_PROFILE_CREATE_SUBFOLDER_WITH_ID);
    public const string KEY_LOCALFILE_PROFILE_OVERRIDE_CURRENT_FILE = nameof(KEY_LOCALFILE_PROFILE_OVERRIDE_CURRENT_FILE);
    public const string KEY_LOCALFILE_PROFILE_PATH = nameof(KEY_LOCALFILE_PROFILE_PATH);
    public const string KEY_SETTINGS_DROPBOX_CREDENTIALS = nameof(KEY_SETTINGS_DROPBOX_CREDENTIALS);
    public const string KEY_SETTINGS_DROPBOX_ENABLE_NAMING = nameof(KEY_SETTINGS_DROPBOX_ENABLE_NAMING);
    public const string KEY_SETTINGS_DROPBOX_PROFILE_ENABLE_NAMING = nameof(KEY_SETTINGS_DROPBOX_PROFILE_ENABLE_NAMING);
    public const string KEY_SETTINGS_DROPBOX_PROFILE_FOLDERID = nameof(KEY_SETTINGS_DROPBOX_PROFILE_FOLDERID);
    public const string KEY_SETTINGS_DROPBOX_UPLOADFILENAME = nameof(KEY_SETTINGS_DROPBOX_UPLOADFILENAME);
    public const string KEY_SETTINGS_EMAIL_CONFIGURATION_ENABLE_NAMING = nameof(KEY_SETTINGS_EMAIL_CONFIGURATION_ENABLE_NAMING);
    public const string KEY_SETTINGS_EMAIL_CONFIGURATION_FOLDERID = nameof(KEY_SETTINGS_EMAIL_CONFIGURATION_FOLDERID);
    public const string KEY_SETTINGS_EMAIL_OUTLOOK_STATUS = nameof(KEY_SETTINGS_EMAIL_OUTLOOK_STATUS);
    public const string KEY_SETTINGS_EMAIL_USESMTP = nameof(KEY_SETTINGS_EMAIL_USESMTP);
    public const string KEY_SETTINGS_GOOGLEDRIVE_CREDENTIALS = nameof(KEY_SETTINGS_GOOGLEDRIVE_CREDENTIALS);
    public const string KEY_SETTINGS_GOOGLEDRIVE_ENABLE_NAMING = nameof(KEY_SETTINGS_GOOGLEDRIVE_ENABLE_NAMING);
    public const string KEY_SETTINGS_GOOGLEDRIVE_PROFILE_ENABLE_NAMING = nameof(KEY_SETTINGS_GOOGLEDRIVE_PROFILE_ENABLE_NAMING);
    public const string KEY_SETTINGS_GOOGLEDRIVE_PROFILE_FOLDERID = nameof(KEY_SETTINGS_GOOGLEDRIVE_PROFILE_FOLDERID);
    public const string KEY_SETTINGS_GOOGLEDRIVE_UPLOADFILENAME = nameof(KEY_SETTINGS_GOOGLEDRIVE_UPLOADFILENAME);
    public const string KEY_SETTINGS_ICLOUD_ENABLE_NAMING = nameof(KEY_SETTINGS_ICLOUD_ENABLE_NAMING);
    public const string KEY_SETTINGS_ICLOUD_PROFILE_ENABLE_NAMING = nameof(KEY_SETTINGS_ICLOUD_PROFILE_ENABLE_NAMING);
    public const string KEY_SETTINGS_ICLOUD_PROFILE_ID = nameof(KEY_SETTINGS_ICLOUD_PROFILE_ID);
    public const string KEY_SETTINGS_ICLOUD_UPLOADFILENAME = nameof(KEY_SETTINGS_ICLOUD_UPLOADFILENAME);
    public const string KEY_SETTINGS_ONEDRIVE_CREDENTIALS = nameof(KEY_SETTINGS_ONEDRIVE_CREDENTIALS);
    public const string KEY_SETTINGS_ONEDRIVE_ENABLE_NAMING = nameof(KEY_SETTINGS_ONEDRIVE_ENABLE_NAMING);
    public const string KEY_SETTINGS_ONEDRIVE_PROFILE_ENABLE_NAMING = nameof(KEY_SETTINGS_ONEDRIVE_PROFILE_ENABLE_NAMING);
    public const string KEY_SETTINGS_ONEDRIVE_PROFILE_ID = nameof(KEY_SETTINGS_ONEDRIVE_PROFILE_ID);
    public const string KEY_SETTINGS_ONEDRIVE_UPLOADFILENAME = nameof(KEY_SETTINGS_ONEDRIVE_UPLOADFILENAME);
    public const string KEY_SETTINGS_SHAREPOINT_ENABLE_NAMING = nameof(KEY_SETTINGS_SHAREPOINT_ENABLE_NAMING);
    public const string KEY_SETTINGS_SHAREPOINT_PROFILE_ENABLE_NAMING = nameof(KEY_SETTINGS_SHAREPOINT_PROFILE_ENABLE_NAMING);
    public const string KEY_SETTINGS_SHAREPOINT_PROFILE_ID = nameof(KEY_SETTINGS_SHAREPOINT_PROFILE_ID);
    public const string KEY_SETTINGS_SHAREPOINT_UPLOADFILENAME = nameof(KEY_SETTINGS_SHAREPOINT_UPLOADFILENAME);
}

public class DocumentDestinationConstants
{
    public const string DROPBOX_EMAIL_RECIPIENTS_PROFILE_KEY = nameof(DROPBOX_EMAIL_RECIPIENTS_PROFILE_KEY);
    public const string DROPBOX_FOLDER_PATH_PROFILE_KEY = nameof(DROPBOX_FOLDER_PATH_PROFILE_KEY);
    public const string DROPBOX_OPEN_FILE_AFTER_SCANNING_PROFILE_KEY = nameof(DROPBOX_OPEN_FILE_AFTER_SCANNING_PROFILE_KEY);
    public const string DROPBOX_PREVENT_FILE_OVERRIDING_PROFILE_KEY = nameof(DROPBOX_PREVENT_FILE_OVERRIDING_PROFILE_KEY);
    public const string EMAIL_FOLDER_PATH_PROFILE_KEY = nameof(EMAIL_FOLDER_PATH_PROFILE_KEY);
    public const string EMAIL_HIGH_RESOLUTION_IMAGES_PROFILE_KEY = nameof(EMAIL_HIGH_RESOLUTION_IMAGES_PROFILE_KEY);
    public const string EMAIL_SHOW_SETTINGS_AFTER_SAVE_PROFILE_KEY = nameof(EMAIL_SHOW_SETTINGS_AFTER_SAVE_PROFILE_KEY);
    public const string GOOGLE_DRIVE_EMAIL_RECIPIENTS_PROFILE_KEY = nameof(GOOGLE_DRIVE_EMAIL_RECIPIENTS_PROFILE_KEY);
    public const string GOOGLE_DRIVE_FOLDER_PATH_PROFILE_KEY = nameof(GOOGLE_DRIVE_FOLDER_PATH_PROFILE_KEY);
    public const string GOOGLE_DRIVE_OPEN_FILE_AFTER_SCANNING_PROFILE_KEY = nameof(GOOGLE_DRIVE_OPEN_FILE_AFTER_SCANNING_PROFILE_KEY);
    public const string GOOGLE_DRIVE_PREVENT_FILE_OVERRIDING_PROFILE_KEY = nameof(GOOGLE_DRIVE_PREVENT_FILE_OVERRIDING_PROFILE_KEY);
    public const string ICLOUD_FOLDER_PATH_PROFILE_KEY = nameof(ICLOUD_FOLDER_PATH_PROFILE_KEY);
    public const string ICLOUD_OPEN_FILE_AFTER_SCANNING_PROFILE_KEY = nameof(ICLOUD_OPEN_FILE_AFTER_SCANNING_PROFILE_KEY);
    public const string ICLOUD_PREVENT_FILE_OVERRIDING_PROFILE_KEY = nameof(ICLOUD_PREVENT_FILE_OVERRIDING_PROFILE_KEY);
    public const string LOCAL_FILE_DESTINATION_FOLDER_PATH_PROFILE_KEY = nameof(LOCAL_FILE_DESTINATION_FOLDER_PATH_PROFILE_KEY);
    public const string ONEDRIVE_EMAIL_RECIPIENTS_PROFILE_KEY = nameof(ONEDRIVE_EMAIL_RECIPIENTS_PROFILE_KEY);
    public const string ONEDRIVE_FOLDER_PATH_PROFILE_KEY = nameof(ONEDRIVE_FOLDER_PATH_PROFILE_KEY);
    public const string ONEDRIVE_OPEN_FILE_AFTER_SCANNING_PROFILE_KEY = nameof(ONEDRIVE_OPEN_FILE_AFTER_SCANNING_PROFILE_KEY);
    public const string ONEDRIVE_PREVENT_FILE_OVERRIDING_PROFILE_KEY = nameof(ONEDRIVE_PREVENT_FILE_OVERRIDING_PROFILE_KEY);
    public const string SP_EMAIL_RECIPIENTS_PROFILE_KEY = nameof(SP_EMAIL_RECIPIENTS_PROFILE_KEY);
    public const string SP_FOLDER_PATH_PROFILE_KEY = nameof(SP_FOLDER_PATH_PROFILE_KEY);
    public const string SP_OPEN_FILE_AFTER_SCANNING_PROFILE_KEY = nameof(SP_OPEN_FILE_AFTER_SCANNING_PROFILE_KEY);
    public const string SP_PREVENT_FILE_OVERRIDING_PROFILE_KEY = nameof(SP_PREVENT_FILE_OVERRIDING_PROFILE_KEY);
}

public class ScanHistoryHeader
{
    public const string Date = nameof(Date);
    public const string Destination = nameof(Destination);
    public const string FileSize = nameof(FileSize);
    public const string Name = nameof(Name);
    public const string PageCount = nameof(PageCount);
}

public class ApiConstant
{
    public const string def_Business_G_SelectedFolderID = nameof(def_Business_G_SelectedFolderID);
    public const string def_Business_MS_SelectedFolderID = nameof(def_Business_MS_SelectedFolderID);
    public const string def_Business_OL_SelectedFolderName = nameof(def_Business_OL_SelectedFolderName);
    public const string def_Document_DB_SelectedFolderID = nameof(def_Document_DB_SelectedFolderID);
    public const string def_Document_GD_SelectedFolderID = nameof(def_Document_GD_SelectedFolderID);
    public const string def_Document_OD_SelectedFolderID = nameof(def_Document_OD_SelectedFolderID);
    public const string def_Document_SP_DriveId = nameof(def_Document_SP_DriveId);
    public const string def_Document_SP_SelectedFolderID = nameof(def_Document_SP_SelectedFolderID);
    public const string def_Google_Credential = nameof(def_Google_Credential);
    public const string def_Microsoft_Credential = nameof(def_Microsoft_Credential);
}

public class UIConstants
{
    public const string SortIconDefault = WeltaTraConstants.IMG_SORT_INACTIVE;
    public const string SortOrderAscending = WeltaTraConstants.IMG_SORT_ASCENDING;
    public const string SortOrderDescending = WeltaTraConstants.IMG_SORT_DESCENDING;
    public const string SortOrderNone = WeltaTraConstants.IMG_SORT_INACTIVE;
}

public class StringConstants
{
    public const string AutoFinishStatus = nameof(AutoFinishStatus);
    public const string BcsLicense = nameof(BcsLicense);
    public const string IdCardLicense = nameof(IdCardLicense);
    public const string KDemoBCS = "";
    public const string Key1 = "";
    public const string Key2 = "";
    public const string Key3 = "";
    public const string Key4 = "";
    public const string KeyBCS = "";
    public const string NOTIFICATION_RULE_REMOTE = "CUSTOM_RULE_ITEMS";
    public const string PDFPasswordSettingOn = nameof(PDFPasswordSettingOn);
    public const string PdfPassword = nameof(PdfPassword);
    public const string PdfPathForCamera = nameof(PdfPathForCamera);
    public const string THREE = "3";
    public const string TWO = "2";
    public const string ToolTipStatus = nameof(ToolTipStatus);
    // Zero-width space: the rule editor's hour and minute entries strip it before reading the number.
    public const string ZERO = "\u200B";
}

public class DatabaseKeyConstants
{
    // The print settings share the keys ScanViewModel.BadgePrint reads (its literals), so that EditPrinterSettings, the scan's
    // print flows (ASSettingKeys, ScanViewModel.PrintAfterScan) and ReprintBadgePopup use one set.
    public const string KEY_AGE_FLAGGING_ENABLED = "9ca6b2fe";
    public const string KEY_AMENDMENT_18_21_RULES = "9ca6a235";
    public const string KEY_BARCODE_COPIES_PER_SCAN = "9ca6ae11";
    public const string KEY_LABELS_LOADED = nameof(KEY_LABELS_LOADED);
    public const string KEY_PRINTER_MODEL_NAME = "9ca6af16";
    public const string KEY_PRINTER_TOTAL_LABELS = nameof(KEY_PRINTER_TOTAL_LABELS);
    public const string KEY_SELECTED_PRINT_TEMPLATE = "9ca6a988";
}

public class KeyConstants
{
    public const string DropCodeVerifier = "";
    public const string DropDirectAPIURl = DropboxConstants.DROPBOX_TOKEN_URL;
    public const string DropLocalHost = DropboxConstants.DROPBOX_LOCALHOST_REDIRECT_URI;
    public const string DropboxRedirectUri = DropboxConstants.DROPBOX_LOCALHOST_REDIRECT_URI;
    public const string ParamClientId = "client_id";
    public const string ParamCode = "code";
    public const string ParamCodeVerifier = "code_verifier";
    public const string ParamGrantType = "grant_type";
    public const string ParamRedirectUri = "redirect_uri";
    public const string WEBHTML = "<html><body>You can close this window and return to the app.</body></html>";
}

public class DatabaseKeys
{
    public const string ExcelFilePath = nameof(ExcelFilePath);
    public const string LocalFolderPath = nameof(LocalFolderPath);
    public const string SaveSettings = nameof(SaveSettings);
    public const string ZapierLastToken = nameof(ZapierLastToken);
    public const string ZapierToken = nameof(ZapierToken);
}

public class DBSystemSettingsConstants
{
    public const string Age_Requirement = RegexConstants.IDDatRetainAgeRequirementSetting;
    public const string Data_Retention_Period = RegexConstants.IDDataRetainTimeSetting;
    public const string Default_Save_Folder = nameof(Default_Save_Folder);
    public const string Default_Save_Name = nameof(Default_Save_Name);
    public const string FileSettingsDisabled = nameof(FileSettingsDisabled);
    public const string File_Settings_Title_Enabled = nameof(File_Settings_Title_Enabled);
}

public class CoreConstant
{
    public const string PASSWORD_IS_ENABLE = StringConstants.PDFPasswordSettingOn;
}

public class ASSettingKeys
{
    public const string BadgePrintAgeRuleEnabled = DatabaseKeyConstants.KEY_AGE_FLAGGING_ENABLED;
    public const string BadgePrintAgeRules = DatabaseKeyConstants.KEY_AMENDMENT_18_21_RULES;
    public const string PrintAfterScanBehavior = nameof(PrintAfterScanBehavior);
    public const string PrintAfterScanCopies = DatabaseKeyConstants.KEY_BARCODE_COPIES_PER_SCAN;
    public const string PrintAfterScanPrinter = DatabaseKeyConstants.KEY_PRINTER_MODEL_NAME;
    public const string PrintAfterScanTemplateId = DatabaseKeyConstants.KEY_SELECTED_PRINT_TEMPLATE;
}

public class GlobalStringConstants
{
    public const string AppSettingsAutofillCommand = "USE_BIZ";
    public const string LLMBackendTypeCommand = nameof(LLMBackendTypeCommand);
    public const string LLMGPURAMCommand = nameof(LLMGPURAMCommand);
    public const string NameFormatTypeCommand = nameof(NameFormatTypeCommand);
}

public class DatabaseConstants
{
    public const string ENABLE_ID_SCAN = nameof(ENABLE_ID_SCAN);
    public const string IS_DRIVER_LICENSE_SETUP = nameof(IS_DRIVER_LICENSE_SETUP);
    public const string SETTINGS_LAST_SELECTED_AUTOSCAN = GlobalVar.KEY_AUTO_SCAN_ENABLE;
    public const string SETTINGS_LAST_SELECTED_PROFILE = "SelectedScanProfile";
}

public class DestinationPopupConstants
{
    public const string DROPBOX_OBJECT_USER_EMAIL_SYSTEM_KEY = nameof(DROPBOX_OBJECT_USER_EMAIL_SYSTEM_KEY);
    public const string GOOGLE_DRIVE_OBJECT_USER_EMAIL_SYSTEM_KEY = nameof(GOOGLE_DRIVE_OBJECT_USER_EMAIL_SYSTEM_KEY);
    public const string ONEDRIVE_OBJECT_USER_EMAIL_SYSTEM_KEY = nameof(ONEDRIVE_OBJECT_USER_EMAIL_SYSTEM_KEY);
    public const string SP_OBJECT_USER_EMAIL_SYSTEM_KEY = nameof(SP_OBJECT_USER_EMAIL_SYSTEM_KEY);
}

public class SystemKey
{
    public const string PROFILE_NAME_FORMAT_TYPE = nameof(PROFILE_NAME_FORMAT_TYPE);
}

public class SettingKey
{
    public const string GCONTACTS_REFRESH_TOKEN = nameof(GCONTACTS_REFRESH_TOKEN);
    public const string OutlookContactFolder = nameof(OutlookContactFolder);
}

public class ProfileKey
{
    public const string OutlookFolderEnabled = nameof(OutlookFolderEnabled);
    public const string OutlookFolderNotifyOnFailure = nameof(OutlookFolderNotifyOnFailure);
    public const string OutlookFolderNotifyOnSuccess = nameof(OutlookFolderNotifyOnSuccess);
}

public class IDUIConstants
{
    public const string Sort_Neutral_Icon = WeltaTraConstants.IMG_SORT_INACTIVE;
    public const string Sort_UP_Arrow = WeltaTraConstants.IMG_SORT_ASCENDING;
}

public class DBSettingConstants
{
    public const string Age_Requirement = RegexConstants.IDDatRetainAgeRequirementSetting;
    public const string IS_ENABLE_AUTO_BTN = nameof(IS_ENABLE_AUTO_BTN);
    public const string UPLOAD_CLOUD = nameof(UPLOAD_CLOUD);
}

public class APIConstants
{
    public const string SFCLIENT_ID = SalesforceConstants.SALESFORCE_CLIENT_ID;
    // The sign-in's redirect: ConfigureSalesforceReceived takes the redirect whose address holds "sf4salesconcierge".
    public const string SFREDIRECT_URI = "sf4salesconcierge://oauth2/success";
}

public class SystemConfiguration
{
    public const string ID_DATA_RETAIN_AGE_REQ = RegexConstants.IDDatRetainAgeRequirementSetting;
    public const string ID_DATA_RETAIN_PERIOD = RegexConstants.IDDataRetainTimeSetting;
}

public class SupportedValueConstants
{
    public const string OnKey = GlobalConstants.TRUE;
}

public class ProfileSettingsConstants
{
    public const string LOCAL_FILE_OPEN_FILE_AFTER_SCANNING_PROFILE_KEY = nameof(LOCAL_FILE_OPEN_FILE_AFTER_SCANNING_PROFILE_KEY);
    public const string LOCAL_FILE_SHOW_SETTINGS_AFTER_SAVE_PROFILE_KEY = nameof(LOCAL_FILE_SHOW_SETTINGS_AFTER_SAVE_PROFILE_KEY);
}

public class ProfileFeatureConstants
{
    public const string ActiveProfileID = DatabaseConstants.SETTINGS_LAST_SELECTED_PROFILE;
}

public class GlobalSettingsConstants
{
    public const string IsIDDataRetainEnabled = RegexConstants.IDDataRetainEnableSetting;
    public const string IsRequireIdMatch = nameof(IsRequireIdMatch);
}

public class BoolConstants
{
    public const string BOOL_TRUE = "True";
}

public class ASSettings
{
    public const string KeyPrintEnabled = "9ca6a353";
    public const string KeyShowIDDataAfterScan = nameof(KeyShowIDDataAfterScan);
}

public class ASSettingDefaultValues
{
    public const string BadgePrintAgeRuleEnabled = "False";
    public const string SCAN_PRINT_BADGE = "False";
}

public class SystemSettingsKey
{
    public const string PRINTER_DEFAULT = nameof(PRINTER_DEFAULT);
}

public class LanreviaStrings
{
    public const string VisualCameraBadgeDisable = nameof(VisualCameraBadgeDisable);
}

public class ImageConstants
{
    public const string CloseRegularIcon = WeltaTraConstants.IMG_CROSS;
}

public class HelpConstants
{
    public const string SETTINGS = URLConstants.SUPPORT_URL;
}

public class FontConstants
{
    public const string MagicTextfieldFont = nameof(MagicTextfieldFont);
}

public class AsanaConstant
{
    public const string NO_WORK_CONNECTION = nameof(NO_WORK_CONNECTION);
}

public class AppResources
{
    public const string AntiPass = nameof(AntiPass);
    public const string AppResource = nameof(AppResource);
    public const string CSVExcel = nameof(CSVExcel);
    public const string Copy = nameof(Copy);
    public const string DocumentApps = nameof(DocumentApps);
    public const string DocumentCopy = nameof(DocumentCopy);
    public const string DocumentEmail = nameof(DocumentEmail);
    public const string DocumentFax = nameof(DocumentFax);
    public const string DocumentFolder = nameof(DocumentFolder);
    public const string DocumentSend = nameof(DocumentSend);
    public const string Dropbox = nameof(Dropbox);
    public const string Email_1 = nameof(Email_1);
    public const string FTP = nameof(FTP);
    public const string Google = nameof(Google);
    public const string KEY_SELECTED_LANGUAGE = SystemSettingNames.PreferredLanguage;
    public const string Microsoft = nameof(Microsoft);
    public const string MyContactsOnly = nameof(MyContactsOnly);
    public const string Myscans = nameof(Myscans);
    public const string OneDrive = nameof(OneDrive);
    public const string Salesforce = nameof(Salesforce);
    public const string ScanProfileName1 = nameof(ScanProfileName1);
    public const string ScanProfileName2 = nameof(ScanProfileName2);
    public const string ScanProfileName3 = nameof(ScanProfileName3);
    public const string SharePoint = nameof(SharePoint);
    public const string gpCopy = nameof(gpCopy);
    public const string gpDropbox = nameof(gpDropbox);
    public const string gpEmail = nameof(gpEmail);
    public const string gpFTP = nameof(gpFTP);
    public const string gpGoogle = nameof(gpGoogle);
    public const string gpIcloudDrive = nameof(gpIcloudDrive);
    public const string gpIconAutoScanDocument = nameof(gpIconAutoScanDocument);
    public const string gpIconBackScanAutoDocument = nameof(gpIconBackScanAutoDocument);
    public const string gpIconContactOnly1 = nameof(gpIconContactOnly1);
    public const string gpIconCsvExcel = nameof(gpIconCsvExcel);
    public const string gpIconIDDocument = nameof(gpIconIDDocument);
    public const string gpIconOutLook1 = nameof(gpIconOutLook1);
    public const string gpIconSalesForce1 = nameof(gpIconSalesForce1);
    public const string gpIconSecurity1 = nameof(gpIconSecurity1);
    public const string gpIconZapier1 = nameof(gpIconZapier1);
    public const string gpMicrosoft = nameof(gpMicrosoft);
    public const string gpMyscans = nameof(gpMyscans);
    public const string gpOneDrive = nameof(gpOneDrive);
    public const string gpSharePoint = nameof(gpSharePoint);
    public const string iCloudDrive = nameof(iCloudDrive);
}

public class GlobalVar
{
    public const string KEY_AUTO_SCAN_ENABLE = "isAutoScanModeEnabled";
}

public class MenuImage
{
    public const string MENU_ACTIVE_CONTACTS = WeltaTraConstants.IMG_CONTACTS_SELECT;
    public const string MENU_ACTIVE_HELP = WeltaTraConstants.IMG_HELP_SELECT;
    public const string MENU_ACTIVE_ID = WeltaTraConstants.IMG_ID_SELECT;
    public const string MENU_ACTIVE_SCAN = WeltaTraConstants.IMG_SCAN_SELECT;
    public const string MENU_ACTIVE_SEARCH = WeltaTraConstants.IMG_SEARCH_SELECT;
    public const string MENU_ACTIVE_SETTINGS = WeltaTraConstants.IMG_SETTINGS_SELECT;
    public const string MENU_CONTACTS = WeltaTraConstants.IMG_CONTACTS_NORMAL;
    public const string MENU_HELP = WeltaTraConstants.IMG_HELP_NORMAL;
    public const string MENU_ID = WeltaTraConstants.IMG_ID_NORMAL;
    public const string MENU_SCAN = WeltaTraConstants.IMG_SCAN_NORMAL;
    public const string MENU_SEARCH = WeltaTraConstants.IMG_SEARCH_NORMAL;
    public const string MENU_SETTINGS = WeltaTraConstants.IMG_SETTINGS_NORMAL;
}

public class UtilityName
{
    // The page review before a document is saved: the profile editor's "Show document preview" switch writes it.
    public const string APPLY_BLANK_PAGE_FILTER = "ShowDocumentPreview";
    public const string INCLUDE_ISSUE_DATE = nameof(INCLUDE_ISSUE_DATE);
    public const string IS_IDCARD_SEARCH = nameof(IS_IDCARD_SEARCH);
}

public class AppName
{
    public const string APP_NAME = WeltaTraConstants.APP_NAME;
}

public class AppKey
{
    public const string ZAPIER_URL_KEY = DatabaseKeys.ZapierToken;
}

public class ErrorMessage
{
    public const string FAILED_FILE_NULL = "Licence key file is missing";
    public const string FAILED_LICENSE_INVALID = "Licence key is not valid";
    public const string FAILED_LICENSE_NULL = "Licence key is empty";
}

public class FileConstants
{
    public const string FileExtensionTiff = WeltaTraConstants.FILE_EXT_TIFF;
}

public class FilterColumnsConstants
{
    public const string DETAILS_FRIDAY = "Friday";
    public const string DETAILS_MONDAY = "Monday";
    public const string DETAILS_SATURDAY = "Saturday";
    public const string DETAILS_SUNDAY = "Sunday";
    public const string DETAILS_THURSDAY = "Thursday";
    public const string DETAILS_TUESDAY = "Tuesday";
    public const string DETAILS_WEDNESDAY = "Wednesday";
}

public class AppConstant
{
    public const string WINDOWS_OPEN_MODE_SETTINGS = "ms-settings:";
}

public class ZapierPrefix
{
    public const string SCAN_LICENSE = "license_scan_";
}

public class ZapierIdentifier
{
    public const string ScanBusinessCard = SettingsKey.Zapier_WebHookURL;
}

public class SettingsConstants
{
    // FileUtility reads the Microsoft token under BizCardAttributeType.MICROSOFT_ACCESS_TOKEN.
    public const string MicrosoftServiceToken = nameof(BizCardAttributeType.MICROSOFT_ACCESS_TOKEN);
    public const string SETTING_KEY_BIZ_CARD = nameof(SETTING_KEY_BIZ_CARD);
}

public class SystemSettingNames
{
    public const string PreferredLanguage = nameof(PreferredLanguage);
}

public class AppConstants
{
    public const string SYSTEM_ANALYTICS_ACCESS_TOKEN_TXT = nameof(SYSTEM_ANALYTICS_ACCESS_TOKEN_TXT);
    public const string SYSTEM_ANALYTICS_LAST_UPLOAD_TXT = nameof(SYSTEM_ANALYTICS_LAST_UPLOAD_TXT);
    public const string SYSTEM_ANALYTICS_UPLOAD_TIMER_TXT = nameof(SYSTEM_ANALYTICS_UPLOAD_TIMER_TXT);
}

public class AppFormsConstant
{
    public class Constant
    {
        public const string EMPTY_STRING = "";
        public const string FILE_TYPE_EXTENSION_BMP = WeltaTraConstants.FILE_EXT_BMP;
        public const string FILE_TYPE_EXTENSION_TIF = ".tif";
        public const string FILE_TYPE_EXTENSION_JPG = WeltaTraConstants.FILE_EXT_JPG;
        public const string FILE_TYPE_EXTENSION_JPEG = WeltaTraConstants.FILE_EXT_JPEG;
    }
}

public class AppConfig
{
    public class ResultFolder
    {
        public static string Path => WeltaTra.Utilities.GlobalUtility.GetRootFolderPath(string.Empty);
    }
}

public class UserPreferences
{
    public class DeleteScannedContact
    {
        public static string GetKey() => nameof(DeleteScannedContact);
    }
}

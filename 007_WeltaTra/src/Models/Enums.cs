namespace WeltaTra.Models
{
    // The program's enums that no first-commit file held, written from their callers. Where a value is stored
    // (profiles, settings), its number follows the default profiles and the pickers that offer it.

    public enum MessageType
    {
        Information, PromptFileOverWrite, AppUpdate, FileDownload, AddPDFFilesToSeach, Confirmation, ConfirmationYesOrNo,
        ConfirmationAndRestart, SaveChange, PromptFileName, Registration, ManualRegister, ResetCredential, SharePointSite,
        LanguageUpdate, CardUnreadable, Inapp, BusinessActivation, DriverActivation, BizLicenseActivation, IDLicenseActivation
    }

    /// <summary>Profile.ScanType: 0 document, 1 business card, 2 ID card.</summary>
    public enum ScanType { DocumentScan, BusinessScan, IDScan }

    public enum DocumentDestinationType { Edit, LocalFile, GoogleDrive, OneDrive, Dropbox, SharePoint, ICloud, Email }

    public enum BusinessDestinationType
    {
        BusinessCard, MyContactsOnly, Outlook, CSVExcel, Salesforce, Microsoft, Google, Zapier, Apps, FTP, Email, Location, Fax, Printer
    }

    public enum IDDestinationType { Edit, LocalFile, CSVExcel, Zapier }

    public enum FileType { PDF, TIFF, JPG, JPEG, BMP, SearchablePDF, DOC, XLSX, PNG, DOCX }

    public enum FileNameType { None, DATE_TIME, Numeric, ID_NAME }

    public enum PageType { SinglePage, MultiPage }

    public enum DateFormatType
    {
        MM_DD_YYYY_HH_MM, MM_DD_YYYY, DD_MM_YYYY_HH_MM, DD_MM_YYYY, YYYY_MM_DD_HH_MM_SS, MM_DD_YYYY_HH_MM_SS, DD_MM_YYYY_HH_MM_SS
    }

    public enum NameFormatType { FIRST_LAST, LAST_FIRST }

    public enum DPI { DPI_100, DPI_150, DPI_200, DPI_300, DPI_600, DPI_1200 }

    /// <summary>The same numbers as PrinoDex.ScanMode, which the scan casts Profile.Color to.</summary>
    public enum ScanColor { BlackAndWhite, Grayscale, Color }

    /// <summary>Cast from the number stored under SystemSettingNames.PreferredLanguage.</summary>
    public enum Language { English, Spanish, French, Italian, German }

    public enum LicenseResult { Failure, Success, Cancel, Retry, Manual }

    public enum DataRetentionPeriod { Forever, ThirtyDays, SevenDays, SessionOnly }

    public enum AgeRequirement { TwentyOneOrOlder, EighteenOrOlder }

    public enum PrintAfterScanBehavior { Off, ReviewThenPrint, AutoPrint, OnDemand, Manual }

    public enum IDStatus { OK, Accepted, WatchList, Banned }

    public enum IDVerificationStatus { All, Approved, UnderAge, Expired, Timeout }

    public enum IDMatchStatus { Match, NotMatch }

    public enum BanDuration { TwentyDays }

    public enum Gender { Male, Female }

    public enum CustomNotificationType { Age, State, Zip, Licenses, AntiPass, TimeRestriction, DOB }

    public enum AgeType { Less, More }

    public enum AntiPassTimeFrameType { Minute, Hour }

    public enum TimeFormatType { AM, PM }

    public enum TimeLimitFormatType { Daily, WeekDays, Weekends, Custom }

    public enum NotificationAction { Add, Edit, Delete }

    public enum CRUDType { Create, Update }

    public enum CardOperationType { None, New, Update, Cancel }

    public enum BizCardOperationType { Scan, AutoScan, Manual }

    public enum ItemStatus { }

    public enum ActivityType { ID_SCAN }

    public enum ZohoAnalyticsScanOperation { ScanSessions, TotalScans, TotalIdScans, TotalIdAgeCheckScan }

    public enum ZohoAnalyticsIDScanOperations
    {
        PrintTemplate1, PrintTemplate2, PrintTemplate3, PrintTemplate4, PrintTemplate5, HhBarcodeScannedTotal, TotalIdCardPrints
    }

    /// <summary>The verification log's Module field in the search index.</summary>
    public enum LogModule { ID }

    // Key-name enums: each member's ToString() is the stored settings key.
    public enum OutputAttributeType { DROPBOX_FOLDER_NAME, DROPBOX_OPENDESTINATIONFOLDER, DROPBOX_OPENFILEAFTERSCAN, DROPBOX_SAVELOCALFILE, EMAIL_LOCAL_FOLDER, EMAIL_LOCAL_OPENFILEAFTERSCAN, EMAIL_OPENDESTINATIONFOLDER, GOOGLEDRIVE_FOLDER_NAME, GOOGLEDRIVE_OPENDESTINATIONFOLDER, GOOGLEDRIVE_OPENFILEAFTERSCAN, GOOGLEDRIVE_SAVELOCALFILE, ICLOUD_FOLDER_NAME, ICLOUD_OPENDESTINATIONFOLDER, ICLOUD_OPENFILEAFTERSCAN, ICLOUD_SAVELOCALFILE, ID_NAMEFORMAT, LOCAL_DESTINATION_LOCAL_FOLDER, LOCAL_DESTINATION_LOCAL_OPENFILEAFTERSCAN, LOCAL_OPENDESTINATIONFOLDER, ONEDRIVE_FOLDER_NAME, ONEDRIVE_OPENDESTINATIONFOLDER, ONEDRIVE_OPENFILEAFTERSCAN, ONEDRIVE_SAVELOCALFILE, SHAREPOINT_FOLDER_NAME, SHAREPOINT_OPENDESTINATIONFOLDER, SHAREPOINT_OPENFILEAFTERSCAN, SHAREPOINT_SAVELOCALFILE }

    public enum BizCardAttributeType { CSV_EXCEL_LOCAL_FOLDER, CSV_EXCEL_OPENDESTINATIONFOLDER, CSV_EXCEL_OPENFILEAFTERSCAN, DEFAULT_CONTACT_LIST, GOOGLE_ACCESS_TOKEN, GOOGLE_FOLDER_NAME, GOOGLE_LABEL_NAME, GOOGLE_OPENDESTINATIONFOLDER, GOOGLE_OPENFILEAFTERSCAN, LOCAL_DESTINATION_LOCAL_FOLDER, LOCAL_DESTINATION_LOCAL_OPENFILEAFTERSCAN, LOCAL_OPENDESTINATIONFOLDER, MICROSOFT_ACCESS_TOKEN, MICROSOFT_FOLDER_NAME, MICROSOFT_OPENDESTINATIONFOLDER, MICROSOFT_OPENFILEAFTERSCAN, OUTLOOK_FOLDER_NAME, OUTLOOK_OPENDESTINATIONFOLDER, OUTLOOK_OPENFILEAFTERSCAN, SALESFORCE_FOLDER_NAME, SALESFORCE_INSTANCE_URL, SALESFORCE_OPENDESTINATIONFOLDER, SALESFORCE_OPENFILEAFTERSCAN, ZAPIER_FOLDER_NAME, ZAPIER_OPENDESTINATIONFOLDER, ZAPIER_OPENFILEAFTERSCAN }

    public enum IDAttributeType { CSV_EXCEL_LOCAL_FOLDER, LOCAL_DESTINATION_LOCAL_FOLDER, ZAPIER_FOLDER_NAME }

    public enum GeneralSettingType { DROPBOX_ACCESS_TOKEN, GOOGLEDRIVE_CREDENTIAL, ONEDRIVE_ACCESS_TOKEN, SHAREPOINT_DOCUMENT_LIBRARY, SHAREPOINT_SITE }
}

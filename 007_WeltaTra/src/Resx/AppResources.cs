using WeltaTra.Core;

namespace WeltaTra.Resx;

/// <summary>
/// The default-profile texts and icon names, read from the app resources (AppResources/AppResource.resx) under their own names.
/// </summary>
public static class AppResources
{
    public static string AntiPass => LanguageResourceManager.GetString(nameof(AntiPass));
    public static string CSVExcel => LanguageResourceManager.GetString(nameof(CSVExcel));
    public static string Copy => LanguageResourceManager.GetString(nameof(Copy));
    public static string DocumentApps => LanguageResourceManager.GetString(nameof(DocumentApps));
    public static string DocumentCopy => LanguageResourceManager.GetString(nameof(DocumentCopy));
    public static string DocumentEmail => LanguageResourceManager.GetString(nameof(DocumentEmail));
    public static string DocumentFax => LanguageResourceManager.GetString(nameof(DocumentFax));
    public static string DocumentFolder => LanguageResourceManager.GetString(nameof(DocumentFolder));
    public static string DocumentSend => LanguageResourceManager.GetString(nameof(DocumentSend));
    public static string Dropbox => LanguageResourceManager.GetString("DROPBOX");
    public static string Email_1 => LanguageResourceManager.GetString(nameof(Email_1));
    public static string FTP => LanguageResourceManager.GetString(nameof(FTP));
    public static string Google => LanguageResourceManager.GetString(nameof(Google));
    public static string Microsoft => LanguageResourceManager.GetString(nameof(Microsoft));
    public static string MyContactsOnly => LanguageResourceManager.GetString(nameof(MyContactsOnly));
    public static string Myscans => LanguageResourceManager.GetString(nameof(Myscans));
    public static string OneDrive => LanguageResourceManager.GetString(nameof(OneDrive));
    public static string Salesforce => LanguageResourceManager.GetString(nameof(Salesforce));
    public static string ScanProfileName1 => LanguageResourceManager.GetString(nameof(ScanProfileName1));
    public static string ScanProfileName2 => LanguageResourceManager.GetString(nameof(ScanProfileName2));
    public static string ScanProfileName3 => LanguageResourceManager.GetString(nameof(ScanProfileName3));
    public static string SharePoint => LanguageResourceManager.GetString("SHAREPOINT");
    public static string gpCopy => LanguageResourceManager.GetString(nameof(gpCopy));
    public static string gpDropbox => LanguageResourceManager.GetString(nameof(gpDropbox));
    public static string gpEmail => LanguageResourceManager.GetString(nameof(gpEmail));
    public static string gpFTP => LanguageResourceManager.GetString(nameof(gpFTP));
    public static string gpGoogle => LanguageResourceManager.GetString(nameof(gpGoogle));
    public static string gpIcloudDrive => LanguageResourceManager.GetString(nameof(gpIcloudDrive));
    public static string gpIconAutoScanDocument => LanguageResourceManager.GetString(nameof(gpIconAutoScanDocument));
    public static string gpIconBackScanAutoDocument => LanguageResourceManager.GetString(nameof(gpIconBackScanAutoDocument));
    public static string gpIconContactOnly1 => LanguageResourceManager.GetString(nameof(gpIconContactOnly1));
    public static string gpIconCsvExcel => LanguageResourceManager.GetString(nameof(gpIconCsvExcel));
    public static string gpIconIDDocument => LanguageResourceManager.GetString(nameof(gpIconIDDocument));
    public static string gpIconOutLook1 => LanguageResourceManager.GetString(nameof(gpIconOutLook1));
    public static string gpIconSalesForce1 => LanguageResourceManager.GetString(nameof(gpIconSalesForce1));
    public static string gpIconSecurity1 => LanguageResourceManager.GetString(nameof(gpIconSecurity1));
    public static string gpIconZapier1 => LanguageResourceManager.GetString(nameof(gpIconZapier1));
    public static string gpMicrosoft => LanguageResourceManager.GetString(nameof(gpMicrosoft));
    public static string gpMyscans => LanguageResourceManager.GetString(nameof(gpMyscans));
    public static string gpOneDrive => LanguageResourceManager.GetString(nameof(gpOneDrive));
    public static string gpSharePoint => LanguageResourceManager.GetString(nameof(gpSharePoint));
    public static string iCloudDrive => LanguageResourceManager.GetString(nameof(iCloudDrive));
}

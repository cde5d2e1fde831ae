using WeltaTra.Core;

namespace WeltaTra.Resources.Strings;

/// <summary>
/// The profile-settings texts, read from the app resources (AppResources/AppResource.resx) under their own names.
/// </summary>
public static class PridaLioStrings
{
    public static string Str_Close => LanguageResourceManager.GetString(nameof(Str_Close));
    public static string Str_ColorBlacknWhite => LanguageResourceManager.GetString(nameof(Str_ColorBlacknWhite));
    public static string Str_ColorColor => LanguageResourceManager.GetString(nameof(Str_ColorColor));
    public static string Str_ColorGrayscale => LanguageResourceManager.GetString(nameof(Str_ColorGrayscale));
    public static string Str_DPI_100 => LanguageResourceManager.GetString(nameof(Str_DPI_100));
    public static string Str_DPI_150 => LanguageResourceManager.GetString(nameof(Str_DPI_150));
    public static string Str_DPI_200 => LanguageResourceManager.GetString(nameof(Str_DPI_200));
    public static string Str_DPI_300 => LanguageResourceManager.GetString(nameof(Str_DPI_300));
    public static string Str_DPI_600 => LanguageResourceManager.GetString(nameof(Str_DPI_600));
    public static string Str_DateFormatMM_DD_YYYY_HH_MM => LanguageResourceManager.GetString(nameof(Str_DateFormatMM_DD_YYYY_HH_MM));
    public static string Str_DateFormat_YYYY_MM_DD_HH_MM_SS => LanguageResourceManager.GetString(nameof(Str_DateFormat_YYYY_MM_DD_HH_MM_SS));
    public static string Str_DefaultSaveFolder => LanguageResourceManager.GetString(nameof(Str_DefaultSaveFolder));
    public static string Str_DefaultSaveName => LanguageResourceManager.GetString(nameof(Str_DefaultSaveName));
    public static string Str_DestinationCSVExcel => LanguageResourceManager.GetString(nameof(Str_DestinationCSVExcel));
    public static string Str_DestinationDropbox => LanguageResourceManager.GetString(nameof(Str_DestinationDropbox));
    public static string Str_DestinationEmail => LanguageResourceManager.GetString(nameof(Str_DestinationEmail));
    public static string Str_DestinationGoogleDrive => LanguageResourceManager.GetString(nameof(Str_DestinationGoogleDrive));
    public static string Str_DestinationGoogleWorkspace => LanguageResourceManager.GetString(nameof(Str_DestinationGoogleWorkspace));
    public static string Str_DestinationLocalFile => LanguageResourceManager.GetString(nameof(Str_DestinationLocalFile));
    public static string Str_DestinationMicrosoft365 => LanguageResourceManager.GetString(nameof(Str_DestinationMicrosoft365));
    public static string Str_DestinationMyContacts => LanguageResourceManager.GetString(nameof(Str_DestinationMyContacts));
    public static string Str_DestinationOneDrive => LanguageResourceManager.GetString(nameof(Str_DestinationOneDrive));
    public static string Str_DestinationOutlook => LanguageResourceManager.GetString(nameof(Str_DestinationOutlook));
    public static string Str_DestinationSalesforce => LanguageResourceManager.GetString(nameof(Str_DestinationSalesforce));
    public static string Str_DestinationSettings => LanguageResourceManager.GetString(nameof(Str_DestinationSettings));
    public static string Str_DestinationSharePoint => LanguageResourceManager.GetString(nameof(Str_DestinationSharePoint));
    public static string Str_DestinationZapier => LanguageResourceManager.GetString(nameof(Str_DestinationZapier));
    public static string Str_ManualBtnWait => LanguageResourceManager.GetString(nameof(Str_ManualBtnWait));
    public static string Str_PrintAfterScanAutoPrint => LanguageResourceManager.GetString(nameof(Str_PrintAfterScanAutoPrint));
    public static string Str_PrintAfterScanOnDemand => LanguageResourceManager.GetString(nameof(Str_PrintAfterScanOnDemand));
    public static string Str_PrintAfterScanReviewThenPrint => LanguageResourceManager.GetString(nameof(Str_PrintAfterScanReviewThenPrint));
    public static string Str_Save => LanguageResourceManager.GetString(nameof(Str_Save));
    public static string Strt_FileType_BMP => LanguageResourceManager.GetString(nameof(Strt_FileType_BMP));
    public static string Strt_FileType_Excel => LanguageResourceManager.GetString(nameof(Strt_FileType_Excel));
    public static string Strt_FileType_JPEG => LanguageResourceManager.GetString(nameof(Strt_FileType_JPEG));
    public static string Strt_FileType_JPG => LanguageResourceManager.GetString(nameof(Strt_FileType_JPG));
    public static string Strt_FileType_MSWord => LanguageResourceManager.GetString(nameof(Strt_FileType_MSWord));
    public static string Strt_FileType_PDF => LanguageResourceManager.GetString(nameof(Strt_FileType_PDF));
    public static string Strt_FileType_SearchablePDF => LanguageResourceManager.GetString(nameof(Strt_FileType_SearchablePDF));
    public static string Strt_FileType_TIFF => LanguageResourceManager.GetString(nameof(Strt_FileType_TIFF));
    public static string Title_Template_V1 => LanguageResourceManager.GetString(nameof(Title_Template_V1));
}

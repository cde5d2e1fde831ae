/*
 * Gathers the app's fixed values into static classes: app and file names, file type labels and
 * extensions, UI image resource names, scanner options, settings labels paired with .NET date
 * format strings, culture names, colors, font keys, service addresses, regex patterns and setting
 * keys. Nothing here runs logic; other code reads these members by name. Members declared const
 * are copied into each caller at compile time, so a changed value reaches callers only once they
 * are rebuilt, while static readonly members are created once, when their class is first used.
 * Values taken from nameof equal their own identifier, so renaming such a member also changes its
 * value.
 */
using Microsoft.Maui.Graphics;

namespace WeltaTra.Constants;

/// <summary>
/// Holds app identity, file and image names, and the fixed option labels that UI choices are
/// compared against, grouped under regions and comment headings.
/// </summary>
public class WeltaTraConstants
{
    public const string APP_NAME = "PridaLio";
    /// <summary>
    /// The database file and the three CSV file names below all start with the app name but end
    /// differently, so none of them overwrites another in a shared folder.
    /// </summary>
    public const string FILE_NAME_DB = "PridaLio_X.db";
    public const string APP_ID = "com.obsaza.PridaLio";
    /// <summary>
    /// APP_VERSION and APP_VERSION_EXE hold the same four-part value but are separate constants, so
    /// changing one leaves the other as it was.
    /// </summary>
    public const string APP_VERSION = "8.0.49.0";
    public const string APP_VERSION_EXE = "8.0.49.0";
    /// <summary>
    /// ROOT_FOLDER_SEARCH has the same value as DropboxConstants.ROOT_FOLDER_SEARCH, yet each is
    /// declared on its own, so editing one does not change the other.
    /// </summary>
    public const string ROOT_FOLDER_SEARCH = "Search";
    public const string ROOT_FOLDER_DOWNLOADS = "Downloads";
    public const string FILE_NAME_DEFAULT = "File";
    public const string FILE_NAME_PROFILES = "PridaLio_Profiles.csv";
    public const string FILE_NAME_CONTACTS = "PridaLio_Contacts.csv";
    public const string FILE_NAME_IDCARDS = "PridaLio_IDCards.csv";

    //File Types
    public const string FILE_TYPE_JPG = "JPG";
    /// <summary>
    /// Type labels are display names, one with a space ("Searchable PDF"). The FILE_EXT_ group
    /// below holds lower-case extensions instead.
    /// </summary>
    public const string FILE_TYPE_JPEG = "JPEG";
    public const string FILE_TYPE_TIFF = "Tiff";
    public const string FILE_TYPE_BMP = "BMP";
    public const string FILE_TYPE_PDF = "PDF";
    public const string FILE_TYPE_SEARCHABLE_PDF = "Searchable PDF";
    public const string FILE_TYPE_DOC = "DOC";
    public const string FILE_TYPE_XLSX = "XLSX";

    //File Extention
    public const string FILE_EXT_JPG = ".jpg";
    /// <summary>
    /// Each extension includes its leading dot, so a name plus an extension needs no separator,
    /// e.g. FILE_NAME_DEFAULT followed by FILE_EXT_PDF gives "File.pdf".
    /// </summary>
    public const string FILE_EXT_JPEG = ".jpeg";
    public const string FILE_EXT_TIFF = ".tiff";
    public const string FILE_EXT_PNG = ".png";
    public const string FILE_EXT_BMP = ".bmp";
    public const string FILE_EXT_PDF = ".pdf";
    public const string FILE_EXT_DOC = ".docx";
    public const string FILE_EXT_XLSX = ".xlsx";

    /// <summary>
    /// Width and height are double, the type MAUI uses for window and view dimensions.
    /// </summary>
    public const double WINDOW_WIDTH = 1250;
    public const double WINDOW_HEIGHT = 720;

    #region Button Animation

    /// <summary>
    /// MAUI's VisualStateManager finds groups and states by name, so these strings must match the
    /// group and state names exactly; "PointerOver" is the state applied while a pointer hovers
    /// over the element.
    /// </summary>
    public const string VISUAL_STATE_GROUP_COMMON_STATES = "CommonStates";
    public const string VISUAL_STATE_NORMAL = "Normal";
    public const string VISUAL_STATE_POINTER_OVER = "PointerOver";

    #endregion Button Animation

    // DEFAULT UI IMAGES

    #region UI Images

    public const string IMG_DOCUMENT_NORMAL = "document_color.png";
    /// <summary>
    /// For the document, card and ID card images the NORMAL file is the color one and SELECT the
    /// white one; for scan, search, settings, contacts and help below, the pairing is reversed.
    /// </summary>
    public const string IMG_DOCUMENT_SELECT = "document_white.png";

    public const string IMG_CARD_NORMAL = "card_color.png";

    public const string IMG_ID_CARD_NORMAL = "id_color.png";
    public const string IMG_ID_CARD_SELECT = "id_white.png";

    public const string IMG_CARD_SELECT = "card_white.png";
    public const string IMG_SCAN_NORMAL = "scan_white.png";
    public const string IMG_SCAN_SELECT = "scan_color.png";
    public const string IMG_SEARCH_NORMAL = "search_white.png";
    public const string IMG_SEARCH_SELECT = "search_color.png";
    public const string IMG_SETTINGS_NORMAL = "settings_white.png";
    public const string IMG_SETTINGS_SELECT = "settings_color.png";
    public const string IMG_CONTACTS_NORMAL = "contacts_white.png";
    public const string IMG_CONTACTS_SELECT = "contacts_color.png";
    public const string IMG_HELP_NORMAL = "help_white.png";
    public const string IMG_HELP_SELECT = "help_color.png";

    public const string IMG_CROSS = "cross.png";

    /// <summary>
    /// Scan mode icons come in ACTIVE and INACTIVE pairs; IMG_ID_NORMAL and IMG_ID_SELECT below map
    /// NORMAL to the inactive menu image and SELECT to the active one.
    /// </summary>
    public const string IMG_AUTO_SCAN_ACTIVE = "auto_scan_active.png";
    public const string IMG_AUTO_SCAN_INACTIVE = "auto_scan_inactive.png";
    public const string IMG_DOC_SCAN_ACTIVE = "doc_scan_active.png";
    public const string IMG_DOC_SCAN_INACTIVE = "doc_scan_inactive.png";
    public const string IMG_BIZ_SCAN_ACTIVE = "biz_scan_active.png";
    public const string IMG_BIZ_SCAN_INACTIVE = "biz_scan_inactive.png";
    public const string IMG_BIZ1_SCAN_ACTIVE = "biz1_scan_active.png";
    public const string IMG_BIZ1_SCAN_INACTIVE = "biz1_scan_inactive.png";
    public const string IMG_BIZ2_SCAN_ACTIVE = "biz2_scan_active.png";
    public const string IMG_BIZ2_SCAN_INACTIVE = "biz2_scan_inactive.png";
    public const string IMG_ID_NORMAL = "id_menu_inactive.png";
    public const string IMG_ID_SELECT = "id_menu_active.png";
    public const string IMG_IDCARD_SCAN_ACTIVE = "idcard_scan_active.png";
    public const string IMG_IDCARD_SCAN_INACTIVE = "idcard_scan_inactive.png";
    public const string IMG_ALERT = "alert.png";
    public const string IMG_ACCEPTED = "accepted.png";

    /// <summary>
    /// Destination icons match the DOC_ and BIZ_ labels further down by subject, e.g.
    /// IMG_GOOGLEDRIVE with DOC_GOOGLE_DRIVE, but nothing here ties each pair together, so a new
    /// destination needs both a label and an icon.
    /// </summary>
    public const string IMG_LOCALFILE = "local_file.png";
    public const string IMG_GOOGLEDRIVE = "google_drive.png";
    public const string IMG_ONEDRIVE = "onedrive.png";
    public const string IMG_DROPBOX = "dropbox.png";
    public const string IMG_SHAREPOINT = "sharepoint.png";
    public const string IMG_ICLOUD = "icloud.png";
    public const string IMG_EMAIL = "email.png";
    public const string IMG_MYCONTACTS = "my_contacts_only.png";
    public const string IMG_OUTLOOK_CLASSIC = "outlook_classic.png";
    public const string IMG_CSV_EXCEL = "csv_excel.png";
    public const string IMG_SALESFORCE = "salesforce.png";
    public const string IMG_MICROSOFT = "microsoft.png";
    public const string IMG_GOOGLE = "google.png";
    /// <summary>
    /// Three sort icons cover the unsorted, ascending and descending states.
    /// </summary>
    public const string IMG_SORT_INACTIVE = "sort_inactive.png";
    public const string IMG_SORT_ASCENDING = "sort_ascending.png";
    public const string IMG_SORT_DESCENDING = "sort_descending.png";
    public const string IMG_SHOW_PASSWORD = "show_password.png";
    public const string IMG_HIDE_PASSWORD = "hide_password.png";
    public const string IMG_LOCK_SETTINGS = "lock_settings.png";
    public const string IMG_ZAPIER = "zapier.png";

    /// <summary>
    /// One profile icon each for the document, ID and business card kinds.
    /// </summary>
    public const string IMG_DOCUMENT_PROFILE = "document_profile_icon.png";
    public const string IMG_ID_PROFILE = "id_profile_icon.png";
    public const string IMG_BIZ_CARD_PROFILE = "card_profile_icon.png";


    #endregion UI Images

    // SCANNER CONFIGURATORS
    public const string SCAN_COLOR = "Color";
    /// <summary>
    /// Color modes are stored as display text, so any comparison with them depends on exact case
    /// and spacing, e.g. "Black and White".
    /// </summary>
    public const string SCAN_GRAYSCALE = "Grayscale";
    public const string SCAN_BW = "Black and White";

    public const string PAGE_SIZE_LETTER = "Letter";

    /// <summary>
    /// DPI values are strings, not numbers, so arithmetic needs a parse first, e.g.
    /// int.Parse(DPI_300) gives 300.
    /// </summary>
    public const string DPI_100 = "100";
    public const string DPI_150 = "150";
    public const string DPI_200 = "200";
    public const string DPI_300 = "300";
    public const string DPI_600 = "600";

    /// <summary>
    /// Document destination names, paired by subject with the IMG_ icons above.
    /// </summary>
    public const string DOC_LOCAL_FILE = "Local File";
    public const string DOC_GOOGLE_DRIVE = "Google Drive";
    public const string DOC_ONEDRIVE = "OneDrive";
    public const string DOC_DROPBOX = "Dropbox";
    public const string DOC_SHAREPOINT = "Sharepoint";
    public const string DOC_ICLOUD = "iCloud";
    public const string DOC_EMAIL = "Email";

    /// <summary>
    /// Business card destination names; ZAPIER has no BIZ_ prefix but sits in the same group and
    /// has its own icon, IMG_ZAPIER.
    /// </summary>
    public const string BIZ_MY_CONTACT_ONLY = "My Contacts Only";

    public const string BIZ_OUTLOOK_CLASSIC = "Outlook Classic";

    public const string BIZ_CSV_EXCEL = "CSV/Excel";

    public const string BIZ_SALESFORCE = "Salesforce";
    public const string BIZ_MICROSOFT = "Microsoft";
    public const string BIZ_GOOGLE = "Google";
    public const string ZAPIER = "Zapier";


    // SCAN HISTORY

    #region Scan History

    public const string LBL_ALL = "All";
    /// <summary>
    /// LBL_A_Z and LBL_Z_A name the two sort directions, and the day-count labels carry their
    /// numbers only as text.
    /// </summary>
    public const string LBL_A_Z = "A-Z";
    public const string LBL_Z_A = "Z-A";
    public const string LBL_LAST_30_DAYS = "Last 30 days";
    public const string LBL_LAST_90_DAYS = "Last 90 days";
    public const string LBL_CUSTOM = "Custom";
    public const string LBL_BANNED = "Banned";
    public const string LBL_WATCH_LIST = "Watch List";
    public const string LBL_ACCEPTED = "Accepted";

    #endregion Scan History

    // SCAN HISTORY SEARCH CONSTANTS

    #region Scan History Search

    public const string LBL_SCAN_DATE = "Scan Date";
    public const string LBL_WATCHED = "Watched";
    public const string LBL_NOTES_ADDED = "Notes Added";

    #endregion Scan History Search

    // SETTINGS (LANG, DATE / TIME FORMAT, FILE NAME STRUCTURE, ID DISPLAY FORMAT)

    #region Settings

    public const string LBL_MM_DD_YYYY_HH_MM = "MM-DD-YYYY HH MM";
    /// <summary>
    /// Each LBL_ date format is a display label whose VAL_ twin below is the .NET custom format
    /// string. The labels write every part in upper case, but in .NET "MM" is month and "mm"
    /// minutes, and "DD" or "YYYY" are copied literally, so "MM-DD-YYYY HH MM" has to map to
    /// "MM-dd-yyyy HH mm".
    /// </summary>
    public const string LBL_MM_DD_YYYY = "MM-DD-YYYY";
    public const string LBL_DD_MM_YYYY_HH_MM = "DD-MM-YYYY HH MM";
    public const string LBL_DD_MM_YYYY = "DD-MM-YYYY";

    /// <summary>
    /// HH is the 24-hour clock and a space stands between hours and minutes, so 14:05 formats as
    /// "14 05" in the time part; none of these formats contains a colon or slash.
    /// </summary>
    public const string VAL_MM_DD_YYYY_HH_MM = "MM-dd-yyyy HH mm";
    public const string VAL_MM_DD_YYYY = "MM-dd-yyyy";
    public const string VAL_DD_MM_YYYY_HH_MM = "dd-MM-yyyy HH mm";
    public const string VAL_DD_MM_YYYY = "dd-MM-yyyy";

    /// <summary>
    /// Only these three VAL_ strings include seconds. The year-first one sorts as text in time
    /// order, because each field is zero-padded and the fields run from largest unit to smallest.
    /// </summary>
    public const string VAL_YYYY_MM_DD_HH_MM_SS = "yyyy-MM-dd HH mm ss";
    public const string VAL_MM_DD_YYYY_HH_MM_SS = "MM-dd-yyyy HH mm ss";
    public const string VAL_DD_MM_YYYY_HH_MM_SS = "dd-MM-yyyy HH mm ss";


    /// <summary>
    /// Label twin of VAL_YYYY_MM_DD_HH_MM_SS.
    /// </summary>
    public const string LBL_YYYY_MM_DD_HH_MM_SS = "YYYY-MM-DD HH MM SS";


    public const string LBL_MM_DD_YYYY_HH_MM_SS = "MM-DD-YYYY HH MM SS";
    public const string LBL_DD_MM_YYYY_HH_MM_SS = "DD-MM-YYYY HH MM SS";

    /// <summary>
    /// .NET culture names in language-region form, the form CultureInfo accepts when it sets the UI
    /// culture.
    /// </summary>
    public const string UICULTURE_ENGLISH = "en-US";
    public const string UICULTURE_SPANISH = "es-ES";
    public const string UICULTURE_FRENCH = "fr-FR";
    public const string UICULTURE_ITALIAN = "it-IT";
    public const string UICULTURE_GERMAN = "de-DE";


    /// <summary>
    /// Name order choices: first name then last, or the reverse.
    /// </summary>
    public const string FIRST_LAST = "First & Last";
    public const string LAST_FIRST = "Last & First";

    public const string ENABLE_TIME_STAMP = "Enable Time Stamp";
    public const string NUMERIC = "Numeric";
    public const string ID_NAME = "ID Name";

    /// <summary>
    /// Day-count labels hold their number only as text ("20 Days"); LBL_PERMANENT has no number, so
    /// code that needs a day count has to handle it apart from the others.
    /// </summary>
    public const string LBL_20_DAYS = "20 Days";
    public const string LBL_30_DAYS = "30 Days";
    public const string LBL_40_DAYS = "40 Days";
    public const string LBL_PERMANENT = "Permanent";

    // LICENSE SERVICE

    public const string LICENSE_SEPARATOR = "__LICENSE_SEPARATOR__";

    #endregion Settings

    // LICENSE SERVICE CONSTANTS
    #region License

    public const bool ENABLE_AI_CARD_READING = true;

    #endregion License

    // ID CARD CONSTANTS

    #region ID Card

    public const string ID_APPROVED = "Approved";
    /// <summary>
    /// ID status labels are plain text, so comparisons are case and space sensitive, e.g. "Under
    /// age" with a lower-case a.
    /// </summary>
    public const string ID_EXPIRED = "Expired";
    public const string ID_UNDER_AGE = "Under age";
    public const string ID_TIMEOUT = "Timeout";
    /// <summary>
    /// One-character default for the ID header glyph.
    /// </summary>
    public const string ID_HEADER_GLYPH_DEFAULT = "?";

    #endregion ID Card
}

/// <summary>
/// Fixed UI text for the scan destination options, plus the product status address and the word
/// "success".
/// </summary>
public class TextConstants
{
    public const string LBL_SCAN_MY_CONTACTS = "Scan to My Contacts (local database)";
    public const string LBL_SCAN_CSV = "Scan to CSV/Excel";
    public const string LBL_SCAN_OUTLOOK = "Scan to Outlook Classic";
    public const string LBL_SCAN_MICROSOFT = "Scan to Microsoft 365 / New Outlook";
    public const string LBL_SCAN_GOOGLE_CONTACT = "Scan to Google Contacts";
    public const string LBL_SCAN_SALESFORCE = "Scan to Salesforce";
    public const string LBL_SCAN_ID_CARD_LOCAL = "ID Card Scan to a local database";
    /// <summary>
    /// A const may take its value from another const; this one is REGISTRATION_URL, copied in at
    /// compile time, so both always hold the same address.
    /// </summary>
    public const string ProductStatusUrl = URLConstants.REGISTRATION_URL;
    public const string UrlSuccessText = "success";
}

/// <summary>
/// Colors are static readonly because Color is a class and cannot be a C# const; each instance is
/// created once, when the class is first used.
/// </summary>
public class ColorConstants
{
    /// <summary>
    /// Default holds the text "Default" through nameof; it is a string, not a color.
    /// </summary>
    public static readonly string Default = nameof(Default);
    /// <summary>
    /// FromArgb parses a hex string, and with six hex digits the color is fully opaque. MenuActive
    /// and FilterSelected use the same hex value but are separate objects.
    /// </summary>
    public static readonly Color MenuActive = Color.FromArgb("#207CCA");
    public static readonly Color BilobaFlower = Color.FromArgb("#A1A3D1");
    public static readonly Color ButtonNormal = Color.FromArgb("#7E7E7E");
    public static readonly Color ButtonEnabled = Color.FromArgb("#59ACED");
    public static readonly Color ButtonDisabled = Color.FromArgb("#D6D6D6");
    public static readonly Color FilterSelected = Color.FromArgb("#207CCA");
    public static readonly Color FilterUnSelected = Colors.White;
    /// <summary>
    /// FromRgb with int arguments takes each channel from 0 to 255; equal values in all three
    /// channels give a gray.
    /// </summary>
    public static readonly Color TabSelected = Color.FromRgb(127,127,127);
    public static readonly Color TabUnSelected = Color.FromRgb(242, 242, 242);
}

/// <summary>
/// Font keys whose values equal their own identifiers through nameof, so FF_PROMPT_BOLD holds
/// "FF_PROMPT_BOLD". The FILE, NAME and plain variants are therefore different strings, and
/// renaming one changes the text any font lookup receives.
/// </summary>
public class CustomFont
{
    public static readonly string FF_PROMPT_BLACK_FILE = nameof(FF_PROMPT_BLACK_FILE);
    public static readonly string FF_PROMPT_BOLD_FILE = nameof(FF_PROMPT_BOLD_FILE);
    public static readonly string FF_PROMPT_EXTRA_BOLD_FILE = nameof(FF_PROMPT_EXTRA_BOLD_FILE);
    public static readonly string FF_PROMPT_EXTRA_LIGHT_FILE = nameof(FF_PROMPT_EXTRA_LIGHT_FILE);
    public static readonly string FF_PROMPT_ITALIC_FILE = nameof(FF_PROMPT_ITALIC_FILE);
    public static readonly string FF_PROMPT_LIGHT_FILE = nameof(FF_PROMPT_LIGHT_FILE);
    public static readonly string FF_PROMPT_MEDIUM_FILE = nameof(FF_PROMPT_MEDIUM_FILE);
    public static readonly string FF_PROMPT_REGULAR_FILE = nameof(FF_PROMPT_REGULAR_FILE);
    public static readonly string FF_PROMPT_SEMIBOLD_FILE = nameof(FF_PROMPT_SEMIBOLD_FILE);
    public static readonly string FF_PROMPT_THIN_FILE = nameof(FF_PROMPT_THIN_FILE);
    public static readonly string FF_PROMPT_BLACK_NAME = nameof(FF_PROMPT_BLACK_NAME);
    public static readonly string FF_PROMPT_BOLD_NAME = nameof(FF_PROMPT_BOLD_NAME);
    public static readonly string FF_PROMPT_EXTRA_BOLD_NAME = nameof(FF_PROMPT_EXTRA_BOLD_NAME);
    public static readonly string FF_PROMPT_EXTRA_LIGHT_NAME = nameof(FF_PROMPT_EXTRA_LIGHT_NAME);
    public static readonly string FF_PROMPT_ITALIC_NAME = nameof(FF_PROMPT_ITALIC_NAME);
    public static readonly string FF_PROMPT_LIGHT_NAME = nameof(FF_PROMPT_LIGHT_NAME);
    public static readonly string FF_PROMPT_MEDIUM_NAME = nameof(FF_PROMPT_MEDIUM_NAME);
    public static readonly string FF_PROMPT_REGULAR_NAME= nameof(FF_PROMPT_REGULAR_NAME);
    public static readonly string FF_PROMPT_SEMIBOLD_NAME = nameof(FF_PROMPT_SEMIBOLD_NAME);
    public static readonly string FF_PROMPT_THIN_NAME = nameof(FF_PROMPT_THIN_NAME);
    public static readonly string FF_PROMPT_BLACK = nameof(FF_PROMPT_BLACK);
    public static readonly string FF_PROMPT_BOLD = nameof(FF_PROMPT_BOLD);
    public static readonly string FF_PROMPT_EXTRA_BOLD = nameof(FF_PROMPT_EXTRA_BOLD);
    public static readonly string FF_PROMPT_EXTRA_LIGHT = nameof(FF_PROMPT_EXTRA_LIGHT);
    public static readonly string FF_PROMPT_ITALIC = nameof(FF_PROMPT_ITALIC);
    public static readonly string FF_PROMPT_LIGHT = nameof(FF_PROMPT_LIGHT);
    public static readonly string FF_PROMPT_MEDIUM = nameof(FF_PROMPT_MEDIUM);
    public static readonly string FF_PROMPT_REGULAR = nameof(FF_PROMPT_REGULAR);
    public static readonly string FF_PROMPT_SEMIBOLD = nameof(FF_PROMPT_SEMIBOLD);
    public static readonly string FF_PROMPT_THIN = nameof(FF_PROMPT_THIN);
    public static readonly string FF_LICENSE_PLATE_EXTENDED_FILE = nameof(FF_LICENSE_PLATE_EXTENDED_FILE);
    public static readonly string FF_LICENSE_PLATE_EXTENDED = nameof(FF_LICENSE_PLATE_EXTENDED);
    public static readonly string FF_WINGDING_FILE = nameof(FF_WINGDING_FILE);
    public static readonly string FF_WINGDING = nameof(FF_WINGDING);
}

/// <summary>
/// Addresses on the vendor's site and file host; REGISTRATION_URL is also reused by
/// TextConstants.ProductStatusUrl.
/// </summary>
public class URLConstants
{
    public const string CONTACT_US = "https://scanvendor.example/contact-us/";
    public const string PRIDALIO_SETUP = "https://scanvendor.example/scanapp-setup/";
    public const string ABOUT_US = "https://scanvendor.example/about/";
    public const string SUPPORT_URL = "https://scanvendor.example/support/";
    public const string IDEA_URL = "https://forms.scanvendor.example/idea";
    public const string REGISTRATION_URL = "https://forms.scanvendor.example/registration";
    /// <summary>
    /// UPDATE_URL points at a text file, while BCS_URL and LLM_GPU_URL point at zip archives whose
    /// file names are part of the address, so a different package means a different constant value.
    /// </summary>
    public const string UPDATE_URL = "https://files.scanvendor.example/asx_update.txt";
    public const string BCS_URL = "https://files.scanvendor.example/BCS_1.0.zip";
    public const string LLM_GPU_URL = "https://files.scanvendor.example/LLM_GPU_2.0.zip";
    public const string ZAPIER_HOW_URL = "https://support.scanvendor.example/kb/articles/zapierwebhookhowto-17-11-2025";
}

/// <summary>
/// Result codes: Failure is 0 and Success is 1, held as static int fields rather than const, so
/// their values are read at run time wherever they are used.
/// </summary>
public class MessageRespConstants
{
   public static int Failure = 0;
   public static int Success = 1;
}

/// <summary>
/// Holds regex patterns, setting keys and two separator strings.
/// </summary>
public class RegexConstants
{
    /// <summary>
    /// Anchored with ^ and $, so a match has to cover the whole input rather than a part of it.
    /// </summary>
    public const string REGEX_PHONE_NO = @"^(?:\(\d+\) )?\+?(\d[\d-. ]+)?(?:\(\d+\)|\d+)[\d-. ]*$";
    public const string REGEX_EMAIL = @"^[a-zA-Z0-9._%+-]+@[a-zA-Z0-9.-]+\.[a-zA-Z]{2,}$";
    /// <summary>
    /// Each setting key's value is its own identifier through nameof, so renaming one changes the
    /// key string; IDDatRetainAgeRequirementSetting keeps that exact spelling in its value.
    /// </summary>
    public const string IDDataRetainStationNameSetting = nameof(IDDataRetainStationNameSetting);
    public const string IDDataRetainOperatorSetting = nameof(IDDataRetainOperatorSetting);
    public const string IDDatRetainAgeRequirementSetting = nameof(IDDatRetainAgeRequirementSetting);
    public const string IDDataRetainTimeSetting = nameof(IDDataRetainTimeSetting);
    public const string IDDataRetainEnableSetting = nameof(IDDataRetainEnableSetting);
    public const string IDCompareBeforeUpdateSetting = nameof(IDCompareBeforeUpdateSetting);
    public const string AutomaticIdCreationSetting = nameof(AutomaticIdCreationSetting);
    public const string EnableInstrumentedBuildSetting = nameof(EnableInstrumentedBuildSetting);
    public const string OutputOCRDataSetting = nameof(OutputOCRDataSetting);
    /// <summary>
    /// Unlike its neighbours this key is the literal "SelectedScanner", so renaming the constant
    /// leaves the key unchanged.
    /// </summary>
    public const string LastConnectedScannerSetting = "SelectedScanner";
    public const string VisibilitySettings = nameof(VisibilitySettings);
    // Column 12 of a Tesseract TSV row is the word text.
    public const string TEXT_TSV = @"(?m)^(?:[^\t\n]*\t){11}([^\t\r\n]*)\r?$";
    /// <summary>
    /// Letters, digits, parentheses and square brackets only; any other character, a space
    /// included, fails the whole input, and because of * zero characters also match.
    /// </summary>
    public const string ALPHA_NUM_WITH_BRACKETS = @"^[a-zA-Z0-9()\[\]]*$";
    /// <summary>
    /// Letters, digits, underscore and hyphen only, e.g. "scan_01-a" matches and "scan 01" fails on
    /// the space.
    /// </summary>
    public const string AllowedCharactersPattern = @"^[a-zA-Z0-9_\-]*$";
    /// <summary>
    /// Digits only, with no sign or decimal point, so "-5" and "1.5" fail.
    /// </summary>
    public const string ONLY_NUMBER_PATTERN = @"^[0-9]*$";
    /// <summary>
    /// Plain separator strings, not patterns.
    /// </summary>
    public const string COLON = ":";
    public const string SPACE_STRING = " ";
}

/// <summary>
/// Shared OAuth and HTTP values; REDIRECT_URL has the same value as OneDriveConstants.REDIRECT_URL
/// but is declared separately.
/// </summary>
public class CloudConstants
{
    public const string REDIRECT_URL = "https://scanvendor.example/configure/";

    // CLOUD  CONSTANTS
    public const string APP_FOLDER_NAME = "PridaLio";
    /// <summary>
    /// "Bearer" is the authorization scheme placed before an access token, and the three media
    /// types are Content-Type values for JSON, URL-encoded form and raw binary bodies.
    /// </summary>
    public const string BEARER = "Bearer";
    public const string METHOD_GET = "GET";
    public const string METHOD_POST = "POST";
    public const string APPLICATION_JSON = "application/json";
    public const string APPLICATION_FORM_URLENCODED = "application/x-www-form-urlencoded";
    public const string APPLICATION_OCTET_STREAM = "application/octet-stream";
    /// <summary>
    /// An OAuth server adds this query part to the redirect when the user refuses consent, so
    /// finding it in a redirect address means access was denied.
    /// </summary>
    public const string ERROR_ACCESS_DENIED = "error=access_denied";
}

/// <summary>
/// Google OAuth and Drive endpoints; some members are only prefixes or suffixes that form a full
/// address once an id sits between them.
/// </summary>
public class GoogleDriveConstants
{
    //GOOGLE DRIVE API
    public const string GOOGLE_DRIVE_CLIENT_ID = "YOUR_GOOGLE_CLIENT_ID";
    public const string GOOGLE_DRIVE_CLIENT_SECRET = "YOUR_GOOGLE_CLIENT_SECRET";
    /// <summary>
    /// S256 is the PKCE method in which the code challenge is the base64url SHA-256 hash of the
    /// code verifier.
    /// </summary>
    public const string GOOGLE_DRIVE_CODE_CHALLENGE_METHOD = "S256";
    public const string GOOGLE_DRIVE_AUTHORIZATION_URL = "https://accounts.google.com/o/oauth2/v2/auth";
    public const string GOOGLE_DRIVE_TOKEN_URL = "https://oauth2.googleapis.com/token";
    public const string GOOGLE_DRIVE_REVOKE_URL = "https://oauth2.googleapis.com/revoke";
    /// <summary>
    /// Four scopes are kept in one string separated by "|", whereas OAuth separates scopes with
    /// spaces in the scope parameter.
    /// </summary>
    public const string GOOGLE_DRIVE_API_SCOPE = "https://www.googleapis.com/auth/drive.file" +
                                                     "|https://www.googleapis.com/auth/userinfo.profile" +
                                                     "|https://www.googleapis.com/auth/contacts" +
                                                     "|https://www.googleapis.com/auth/userinfo.email";
    public const string GOOGLE_DRIVE_API = "https://www.googleapis.com/drive/v3";
    /// <summary>
    /// uploadType=multipart sends metadata and file content in one request, and fields limits the
    /// reply to id, name, mimeType and size.
    /// </summary>
    public const string GOOGLE_DRIVE_API_UPLOAD = "https://www.googleapis.com/upload/drive/v3/files?uploadType=multipart&fields=id,name,mimeType,size";
    public const string GOOGLE_FOLDER_MEME_TYPE = "application/vnd.google-apps.folder";
    public const string GOOGLE_USER_PROFILE = "https://www.googleapis.com/oauth2/v2/userinfo";
    public const string GOOGLE_DRIVE_LOGOUT = "https://accounts.google.com/logout";
    /// <summary>
    /// Lists folders by filtering on the folder MIME type, the same value as
    /// GOOGLE_FOLDER_MEME_TYPE, and on trashed being false.
    /// </summary>
    public const string GOOGLE_DRIVE_GET_ALL_FOLDER = "https://www.googleapis.com/drive/v3/files?q=mimeType='application/vnd.google-apps.folder'" +
                                                      "and trashed = false";
    /// <summary>
    /// fields=files(...) trims each listed file to id, name, mimeType and kind, and spaces=drive
    /// limits the listing to the user's Drive.
    /// </summary>
    public const string GOOGLE_GET_ALL_FILES = "https://www.googleapis.com/drive/v3/files?fields=files(id,name,mimeType,kind)&spaces=drive";
    /// <summary>
    /// GOOGLE_DRIVE_URL, a file id and PERMISSION in sequence form the files/{id}/permissions path;
    /// GOOGLE_DRIVE_FILE_URL, a file id and GOOGLE_DRIVE_VIEWS form a browser view address.
    /// </summary>
    public const string GOOGLE_DRIVE_URL = "https://www.googleapis.com/drive/v3/files/";
    public const string PERMISSION = "/permissions";
    public const string GOOGLE_DRIVE_FILE_URL = "https://drive.google.com/file/d/";
    public const string GOOGLE_DRIVE_VIEWS = "/view";
}

/// <summary>
/// People API endpoints for contacts and contact groups, which the API also uses as labels.
/// </summary>
public class GooglePeopleConstants
{
    // GOOGLE PEOPLE API 
    public const string CONTACT_IS_EXIST_API = "https://people.googleapis.com/v1/people/me/connections?pageSize=1000&personFields=names";
    /// <summary>
    /// The connections query above asks only for names and at most 1000 connections per page, so a
    /// lookup through it sees names alone.
    /// </summary>
    public const string CREATE_CONTACT_API = "https://people.googleapis.com/v1/people:createContact";
    public const string GET_ALL_LABELS_API = "https://people.googleapis.com/v1/contactGroups";
    /// <summary>
    /// ADD_CONTACT_IN_LABEL_API, a group resource name such as contactGroups/{id}, and
    /// MEMBER_MODIFY in sequence form the members:modify path.
    /// </summary>
    public const string ADD_CONTACT_IN_LABEL_API = "https://people.googleapis.com/v1/";
    public const string MEMBER_MODIFY = "/members:modify";
}

/// <summary>
/// ZOHO_ADD_ROW_API is built at compile time from ZOHO_WORKSPACE_ID and ZOHO_VIEW_ID, so changing
/// either id changes that address.
/// </summary>
public class ZohoConstants
{
    // ZOHO API (SCAN HISTORY)
    public const string ZOHO_CLIENT_ID = "YOUR_ZOHO_CLIENT_ID";
    public const string ZOHO_CLIENT_SECRET = "YOUR_ZOHO_CLIENT_SECRET";
    public const string ZOHO_REFRESH_TOKEN = "YOUR_ZOHO_REFRESH_TOKEN";
    public const string ZOHO_ORGANIZATION_ID = "YOUR_ZOHO_ORGANIZATION_ID";
    public const string ZOHO_WORKSPACE_ID = "YOUR_ZOHO_WORKSPACE_ID";
    public const string ZOHO_VIEW_ID = "YOUR_ZOHO_VIEW_ID";
    public const string ZOHO_TOKEN_API = "https://accounts.zoho.com/oauth/v2/token";
    public const string ZOHO_ADD_ROW_API = "https://analyticsapi.zoho.com/restapi/v2/workspaces/" + ZOHO_WORKSPACE_ID +
                                                                                         "/views/" + ZOHO_VIEW_ID + "/rows";
}

/// <summary>
/// Dropbox OAuth and account endpoints; its localhost redirect uses port 8080, while OneDrive's
/// uses port 9000.
/// </summary>
public class DropboxConstants
{
    // DROPBOX API
    public const string DROPBOX_CLIENT_ID = "YOUR_DROPBOX_CLIENT_ID";
    public const string DROPBOX_CLIENT_SECRET = "YOUR_DROPBOX_CLIENT_SECRET";
    public const string DROPBOX_AUTHORIZE_URL = "https://www.dropbox.com/oauth2/authorize";
    public const string DROPBOX_TOKEN_URL = "https://api.dropbox.com/oauth2/token";
    public const string DROPBOX_TOKEN_REVOKE_API = "https://api.dropboxapi.com/2/auth/token/revoke";
    public const string DROPBOX_LOCALHOST_REDIRECT_URI = "http://localhost:8080/lanrevia_login_redirect/";
    public const string DROPBOX_GET_EMAIL = "https://api.dropboxapi.com/2/users/get_current_account";
    public const string ROOT_FOLDER_SEARCH = "Search";
}

/// <summary>
/// The common tenant segment in the authorize, token and logout addresses accepts both work or
/// school and personal Microsoft accounts.
/// </summary>
public class OneDriveConstants
{
    // ONEDRIVE API
    public const string ONEDRIVE_CLIENT_ID = "YOUR_ONEDRIVE_CLIENT_ID";
    public const string ONEDRIVE_CLIENT_SECRET = "YOUR_ONEDRIVE_CLIENT_SECRET";
    public const string REDIRECT_URL = "https://scanvendor.example/configure/";
    public const string ONEDRIVE_AUTHORIZE_URL = "https://login.microsoftonline.com/common/oauth2/v2.0/authorize";
    public const string ONEDRIVE_TOKEN_URL = "https://login.microsoftonline.com/common/oauth2/v2.0/token";
    public const string ONEDRIVE_LOGOUT_URL = "https://login.microsoftonline.com/common/oauth2/v2.0/logout";
    public const string ONEDRIVE_DRIVE_URL = "https://graph.microsoft.com/v1.0/me/drive";
    public const string ONEDRIVE_CHILDREN_URL = "https://graph.microsoft.com/v1.0/me/drive/root/children";
    public const string ONEDRIVE_ITEMS_URL = "https://graph.microsoft.com/v1.0/me/drive/items";
    /// <summary>
    /// Graph permission scopes, each a separate constant; offline_access is the scope that makes
    /// the token endpoint also return a refresh token.
    /// </summary>
    public const string ONEDRIVE_SCOPE_USER_READ = "user.read";
    public const string ONEDRIVE_SCOPE_FILES_READWRITE_ALL = "Files.ReadWrite.All";
    public const string ONEDRIVE_SCOPE_OFFLINE_ACCESS = "offline_access";
    public const string ONEDRIVE_SCOPE_SITES_READWRITE_ALL = "Sites.ReadWrite.All";
    public const string ONEDRIVE_SCOPE_FILES_READWRITE = "Files.ReadWrite";
    public const string ONEDRIVE_LOCALHOST_REDIRECT_URI = "http://localhost:9000/lanrevia_login_redirect/";
    /// <summary>
    /// $filter=folder ne null keeps only children of the drive root that have a folder facet, that
    /// is, folders.
    /// </summary>
    public const string ONEDRIVE_GET_ALL_FOLDER = "https://graph.microsoft.com/v1.0/me/drive/root/children?$filter=folder ne null";
    public const string ONEDRIVE_GET_EMAIL = "https://graph.microsoft.com/v1.0/me";
    /// <summary>
    /// Both upload prefixes end with a slash, so appended text starts a new path segment under
    /// drive or drive/root.
    /// </summary>
    public const string ONEDRIVE_UPLOAD_FILE_URL = "https://graph.microsoft.com/v1.0/me/drive/";
    public const string ONEDRIVE_UPLOAD_FILE_ROOT_URL = "https://graph.microsoft.com/v1.0/me/drive/root/";
    /// <summary>
    /// ONEDRIVE_GET_FILE is ONEDRIVE_ITEMS_URL with a trailing slash, so an item id can be appended
    /// directly.
    /// </summary>
    public const string ONEDRIVE_GET_FILE = "https://graph.microsoft.com/v1.0/me/drive/items/";
}

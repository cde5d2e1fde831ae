/*
 * Builds every option list, default label, colour and enable flag that the profile settings screen
 * binds to, and exposes the commands that route picker selections and button taps to handler
 * methods. The constructor fills the fixed option lists first and then sets defaults. It reads
 * several persisted system settings through DatabaseUtility to seed toggles, the save folder and
 * name, and the age and retention selections. It also subscribes to two ActionSingleton actions,
 * so outside code can close popups or reload settings on this instance. IsFileSettingsEnabled is
 * derived last because it depends on IsSettingsLocked, which is read just before it.
 */
using WeltaTra.Core;
using WeltaTra.CustomViews;
using WeltaTra.Models;
using WeltaTra.Resources.Strings;
using QualaNor;
using System.ComponentModel;
using System.Windows.Input;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace WeltaTra.ViewModels;

public partial class ProfileSettingsViewModel : INotifyPropertyChanged
{
    /// <summary>
    /// Work happens in a fixed order: fixed picker lists, defaults that do not depend on storage,
    /// settings read from DatabaseUtility, event subscriptions, saved selections, and finally the
    /// lock-derived flag. Every storage read here is synchronous and happens once, so later changes
    /// to those settings are not seen unless the handlers subscribed below reload them.
    /// </summary>
    public ProfileSettingsViewModel()
    {
        #region Generic Properties

        // Profile type items start empty, and nothing in this constructor adds to them.
        ProfileTypePickerItems = [];

        // Each entry pairs localized display text with the ScanColor value it selects, and list
        // order is display order. The target-typed new() infers the item type from the
        // ColorOptions property type. ColorLabel is later set to the text of the first entry.
        ColorOptions = new()
        {
            new() 
            { 
                Text = Resources.Strings.PridaLioStrings.Str_ColorColor, 
                Value = ScanColor.Color
            },
            new() 
            { 
                Text = Resources.Strings.PridaLioStrings.Str_ColorGrayscale,
                Value = ScanColor.Grayscale
            },
            new() 
            { 
                Text = Resources.Strings.PridaLioStrings.Str_ColorBlacknWhite, 
                Value = ScanColor.BlackAndWhite
            },
        };

        // Page sizes start empty here, as do printers and print templates further down, because
        // their contents are not fixed lists.
        PageSizeOptions = [];
        // The five DPI choices run from 100 to 600. The DpiLabel default set later is the 300 DPI
        // string, which is the fourth entry's text; only the label text is set, not a selected
        // item.
        DpiOptions = [
            new(){
                Text = Resources.Strings.PridaLioStrings.Str_DPI_100,
                Value = DPI.DPI_100
            },
            new(){
                Text = Resources.Strings.PridaLioStrings.Str_DPI_150,
                Value = DPI.DPI_150
            },
            new(){
                Text = Resources.Strings.PridaLioStrings.Str_DPI_200,
                Value = DPI.DPI_200
            },
            new(){
                Text = Resources.Strings.PridaLioStrings.Str_DPI_300,
                Value = DPI.DPI_300
            },
            new(){
                Text = Resources.Strings.PridaLioStrings.Str_DPI_600,
                Value = DPI.DPI_600
            },
        ];
        // All six document destinations share the "profile_document" profile-type icon and differ
        // only in their destination icon, text and value. The LocalFile entry's icon and text
        // match the DocumentIconSource and DocumentDestinationLabel defaults set later, so the
        // screen first shows local save.
        DocumentDestinationOptions = [
            // Local save
            new PickerItem<DocumentDestinationType>()
            {
                ProfileTypeIcon = "profile_document",
                Icon = "profile_image",
                Text = Resources.Strings.PridaLioStrings.Str_DestinationLocalFile,
                Value = DocumentDestinationType.LocalFile
            },

            //Upload to Google Drive
            new PickerItem<DocumentDestinationType>()
            {
                ProfileTypeIcon = "profile_document",
                Icon = "cloud_google_drive",
                Text = Resources.Strings.PridaLioStrings.Str_DestinationGoogleDrive,
                Value = DocumentDestinationType.GoogleDrive
            },

            //Upload to Microsoft OneDrive
            new PickerItem<DocumentDestinationType>()
            {
                ProfileTypeIcon = "profile_document",
                Icon = "cloud_microsoft_one_drive",
                Text = Resources.Strings.PridaLioStrings.Str_DestinationOneDrive,
                Value = DocumentDestinationType.OneDrive
            },

            //Upload to Dropbox
            new PickerItem<DocumentDestinationType>()
            {
                ProfileTypeIcon = "profile_document",
                Icon = "cloud_dropbox",
                Text = Resources.Strings.PridaLioStrings.Str_DestinationDropbox,
                Value = DocumentDestinationType.Dropbox
            },

            // Upload to Microsoft SharePoint
            new PickerItem<DocumentDestinationType>()
            {
                ProfileTypeIcon = "profile_document",
                Icon = "cloud_microsoft_share_point",
                Text = Resources.Strings.PridaLioStrings.Str_DestinationSharePoint,
                Value = DocumentDestinationType.SharePoint
            },

            // Email
            new PickerItem<DocumentDestinationType>()
            {
                ProfileTypeIcon = "profile_document",
                Icon = "profile_email",
                Text = Resources.Strings.PridaLioStrings.Str_DestinationEmail,
                Value = DocumentDestinationType.Email
            }
        ];
        // The seven business card destinations all use the "profile_business" profile-type icon.
        // The MyContactsOnly entry's text and "profile_contact" icon match the
        // BusinessDestinationLabel and BusinessIconSource defaults set later.
        BusinessDestinationOptions = [
            #region Save from Business Cards Destination

            // Send to My Contacts Only
            new PickerItem<BusinessDestinationType>()
            {
                ProfileTypeIcon = "profile_business",
                Icon = "profile_contact",
                Text = Resources.Strings.PridaLioStrings.Str_DestinationMyContacts,
                Value = BusinessDestinationType.MyContactsOnly
            },

            // Outlook
            new PickerItem<BusinessDestinationType>()
            {
                ProfileTypeIcon = "profile_business",
                Icon = "profile_outlook",
                Text = Resources.Strings.PridaLioStrings.Str_DestinationOutlook,
                Value = BusinessDestinationType.Outlook
            },

            // CSV/Excel
            new PickerItem<BusinessDestinationType>()
            {
                ProfileTypeIcon = "profile_business",
                Icon = "profile_csv_excel",
                Text = Resources.Strings.PridaLioStrings.Str_DestinationCSVExcel,
                Value = BusinessDestinationType.CSVExcel
            },

            // Duplicate to Salesforce
            new PickerItem<BusinessDestinationType>()
            {
                ProfileTypeIcon = "profile_business",
                Icon = "profile_salesforce",
                Text = Resources.Strings.PridaLioStrings.Str_DestinationSalesforce,
                Value = BusinessDestinationType.Salesforce
            },

            // Microsoft 365
            new PickerItem<BusinessDestinationType>()
            {
                ProfileTypeIcon = "profile_business",
                Icon = "profile_microsoft",
                Text = Resources.Strings.PridaLioStrings.Str_DestinationMicrosoft365,
                Value = BusinessDestinationType.Microsoft
            },

            // Google Workspace
            new PickerItem<BusinessDestinationType>()
            {
                ProfileTypeIcon = "profile_business",
                Icon = "profile_google",
                Text = Resources.Strings.PridaLioStrings.Str_DestinationGoogleWorkspace,
                Value = BusinessDestinationType.Google
            },

            // Duplicate to Zapier CRM Integration
            new PickerItem<BusinessDestinationType>()
            {
                ProfileTypeIcon = "profile_business",
                Icon = "profile_zapier",
                Text = Resources.Strings.PridaLioStrings.Str_DestinationZapier,
                Value = BusinessDestinationType.Zapier
            },
            #endregion
        ];
        // The ID card list offers three destinations. Its LocalFile entry reuses the same text and
        // "profile_image" icon as the document LocalFile entry, and it matches the IdIconSource
        // default.
        IdDestinationOptions = [
            #region Save from ID Card Destination

            // Local save settings
            new PickerItem<IDDestinationType>()
            {
                ProfileTypeIcon = "profile_id",
                Icon = "profile_image",
                Text = Resources.Strings.PridaLioStrings.Str_DestinationLocalFile,
                Value = IDDestinationType.LocalFile
            },

            // CSV/Excel
            new PickerItem<IDDestinationType>()
            {
                ProfileTypeIcon = "profile_id",
                Icon = "profile_csv_excel",
                Text = Resources.Strings.PridaLioStrings.Str_DestinationCSVExcel,
                Value = IDDestinationType.CSVExcel
            },

            // Duplicate to Zapier CRM Integration
            new PickerItem<IDDestinationType>()
            {
                ProfileTypeIcon = "profile_id",
                Icon = "profile_zapier",
                Text = Resources.Strings.PridaLioStrings.Str_DestinationZapier,
                Value = IDDestinationType.Zapier
            },
            #endregion
        ];
        
        // Each text is produced once here by calling the same converter the bindings use, so
        // picker text and converted display text agree. Two of the four formats include hours and
        // minutes, and two are date only.
        DateFormatOptions =
        [
            new PickerOption<string, DateFormatType>()
            {
                Text = BindingConverters.DateFormatToLocalizedStringConverter.Convert(
                    DateFormatType.MM_DD_YYYY_HH_MM
                ),
                Value = DateFormatType.MM_DD_YYYY_HH_MM
            },
            new PickerOption<string, DateFormatType>()
            {
                Text = BindingConverters.DateFormatToLocalizedStringConverter.Convert(
                    DateFormatType.MM_DD_YYYY
                ),
                Value = DateFormatType.MM_DD_YYYY
            },
            new PickerOption<string, DateFormatType>()
            {
                Text = BindingConverters.DateFormatToLocalizedStringConverter.Convert(
                    DateFormatType.DD_MM_YYYY_HH_MM
                ),
                Value = DateFormatType.DD_MM_YYYY_HH_MM
            },
            new PickerOption<string, DateFormatType>()
            {
                Text = BindingConverters.DateFormatToLocalizedStringConverter.Convert(
                    DateFormatType.DD_MM_YYYY
                ),
                Value = DateFormatType.DD_MM_YYYY
            },
        ];
        // The ID card date formats are a separate list, and all three include seconds. The
        // IdDateFormatLabel default names the first entry, YYYY_MM_DD_HH_MM_SS.
        IdDateFormatOptions =
        [
            new PickerOption<string, DateFormatType>()
            {
                Text = BindingConverters.DateFormatToLocalizedStringConverter.Convert(
                    DateFormatType.YYYY_MM_DD_HH_MM_SS
                ),
                Value = DateFormatType.YYYY_MM_DD_HH_MM_SS
            },
            new PickerOption<string, DateFormatType>()
            {
                Text = BindingConverters.DateFormatToLocalizedStringConverter.Convert(
                    DateFormatType.MM_DD_YYYY_HH_MM_SS
                ),
                Value = DateFormatType.MM_DD_YYYY_HH_MM_SS
            },
            new PickerOption<string, DateFormatType>()
            {
                Text = BindingConverters.DateFormatToLocalizedStringConverter.Convert(
                    DateFormatType.DD_MM_YYYY_HH_MM_SS
                ),
                Value = DateFormatType.DD_MM_YYYY_HH_MM_SS
            }
        ];
        // The NameFormatLabel default is built with the same converter call on FIRST_LAST, so it
        // equals the first entry's text.
        NameFormatOptions =
        [
            new PickerOption<string, NameFormatType>()
            {
                Text = BindingConverters.NameFormatTypeToLocalizedStringConverter.Convert(
                    NameFormatType.FIRST_LAST
                ),
                Value = NameFormatType.FIRST_LAST
            },
            new PickerOption<string, NameFormatType>()
            {
                Text = BindingConverters.NameFormatTypeToLocalizedStringConverter.Convert(
                    NameFormatType.LAST_FIRST
                ),
                Value = NameFormatType.LAST_FIRST
            }
        ];
        // These three file naming choices use the FileNameType converter. The
        // NamingConventionLabel default converts DATE_TIME, matching the first entry.
        NamingConventionOptions =
        [
            new PickerOption<string, FileNameType>()
            {
                Text = BindingConverters.FileNameTypeToLocalizedStringConverter.Convert(
                    FileNameType.DATE_TIME
                ),
                Value = FileNameType.DATE_TIME
            },
            new PickerOption<string, FileNameType>()
            {
                Text = BindingConverters.FileNameTypeToLocalizedStringConverter.Convert(FileNameType.Numeric),
                Value = FileNameType.Numeric
            },
            new PickerOption<string, FileNameType>()
            {
                Text = BindingConverters.FileNameTypeToLocalizedStringConverter.Convert(FileNameType.ID_NAME),
                Value = FileNameType.ID_NAME
            },
        ];
        // The eight file types show localized names whose resource names differ from the enum in
        // two cases: the MSWord text maps to FileType.DOC and the Excel text to FileType.XLSX. The
        // FileTypeLabel default is the PDF text, matching the first entry.
        FileTypeOptions =
        [
            new PickerOption<string, FileType>()
            {
                Text = Resources.Strings.PridaLioStrings.Strt_FileType_PDF,
                Value = FileType.PDF
            },
            new PickerOption<string, FileType>()
            {
                Text = Resources.Strings.PridaLioStrings.Strt_FileType_SearchablePDF,
                Value = FileType.SearchablePDF
            },
            new PickerOption<string, FileType>()
            {
                Text = Resources.Strings.PridaLioStrings.Strt_FileType_JPG,
                Value = FileType.JPG
            },
            new PickerOption<string, FileType>()
            {
                Text = Resources.Strings.PridaLioStrings.Strt_FileType_JPEG,
                Value = FileType.JPEG
            },
            new PickerOption<string, FileType>()
            {
                Text = Resources.Strings.PridaLioStrings.Strt_FileType_TIFF,
                Value = FileType.TIFF
            },
            new PickerOption<string, FileType>()
            {
                Text = Resources.Strings.PridaLioStrings.Strt_FileType_MSWord,
                Value = FileType.DOC
            },
            new PickerOption<string, FileType>()
            {
                Text = Resources.Strings.PridaLioStrings.Strt_FileType_Excel,
                Value = FileType.XLSX
            },
            new PickerOption<string, FileType>()
            {
                Text = Resources.Strings.PridaLioStrings.Strt_FileType_BMP,
                Value = FileType.BMP
            },
        ];

        // Every picker starts enabled; nothing in this constructor turns one off.
        IsScanColorEnabled = true;
        IsScanDpiEnabled = true;
        IsPageSizeEnabled = true;
        IsDateFormatEnabled = true;
        IsNameFormatEnabled = true;
        IsNamingConventionEnabled = true;

        EmptyText = "";
        // DefaultPrintAfterScan reuses the ReviewThenPrint text, so it matches the first entry of
        // the print-after-scan list built below.
        DefaultPrintTemplate = Resources.Strings.PridaLioStrings.Str_ManualBtnWait;
        DefaultPrintAfterScan = Resources.Strings.PridaLioStrings.Str_PrintAfterScanReviewThenPrint;
        
        DefaultProfileName = "";
        PlaceholderColor = Colors.Gray;
        PrinterOptions = [];
        PrintTemplateOptions = [];
        // The target-typed new() entries take their type from PrintAfterScanOptions; the behaviour
        // enum is written fully qualified.
        PrintAfterScanOptions = [
            new()
            {
                Text = Resources.Strings.PridaLioStrings.Str_PrintAfterScanReviewThenPrint,
                Value = WeltaTra.Models.PrintAfterScanBehavior.ReviewThenPrint
            },
            new()
            {
                Text = Resources.Strings.PridaLioStrings.Str_PrintAfterScanAutoPrint,
                Value = WeltaTra.Models.PrintAfterScanBehavior.AutoPrint
            },
            new()
            {
                Text = Resources.Strings.PridaLioStrings.Str_PrintAfterScanOnDemand,
                Value = WeltaTra.Models.PrintAfterScanBehavior.OnDemand
            },
        ];
        // Text comes from the age requirement converter. The saved selection further down is
        // searched in AgeRequirements, not in this list.
        AgeRequirementOptions = [
            new PickerOption<string, AgeRequirement>()
            {
                Text = BindingConverters.AgeRequirementToLocalizedStringConverter.Convert(
                    AgeRequirement.TwentyOneOrOlder
                ),
                Value = AgeRequirement.TwentyOneOrOlder
            },
            new PickerOption<string, AgeRequirement>()
            {
                Text = BindingConverters.AgeRequirementToLocalizedStringConverter.Convert(
                    AgeRequirement.EighteenOrOlder
                ),
                Value = AgeRequirement.EighteenOrOlder
            },
        ];
        // The four retention periods are listed from longest (Forever) to shortest (SessionOnly),
        // with text from the retention converter.
        DataRetentionPeriodOptions = [
            new PickerOption<string, DataRetentionPeriod>()
            {
                Text = BindingConverters.DataRetentionPeriodToLocalizedStringConverter.Convert(
                    DataRetentionPeriod.Forever
                ),
                Value = DataRetentionPeriod.Forever
            },
            new PickerOption<string, DataRetentionPeriod>()
            {
                Text = BindingConverters.DataRetentionPeriodToLocalizedStringConverter.Convert(
                    DataRetentionPeriod.ThirtyDays
                ),
                Value = DataRetentionPeriod.ThirtyDays
            },
            new PickerOption<string, DataRetentionPeriod>()
            {
                Text = BindingConverters.DataRetentionPeriodToLocalizedStringConverter.Convert(
                    DataRetentionPeriod.SevenDays
                ),
                Value = DataRetentionPeriod.SevenDays
            },
            new PickerOption<string, DataRetentionPeriod>()
            {
                Text = BindingConverters.DataRetentionPeriodToLocalizedStringConverter.Convert(
                    DataRetentionPeriod.SessionOnly
                ),
                Value = DataRetentionPeriod.SessionOnly
            },
        ];

        // A stored folder wins. Only a null result falls back to the resource default, because ??
        // does not replace an empty string; a stored "" is kept as the folder.
        DefaultSaveFolder = DatabaseUtility.GetSystemSettings(DBSystemSettingsConstants.Default_Save_Folder)
                            ?? PridaLioStrings.Str_DefaultSaveFolder;
        // The same rule applies to the save name: a stored value, even an empty one, is used, and
        // only null falls back to the resource text.
        DefaultSaveName = DatabaseUtility.GetSystemSettings(DBSystemSettingsConstants.Default_Save_Name)
                          ?? PridaLioStrings.Str_DefaultSaveName;
        #endregion

        IsDocumentDestinationEnabled = true;
        IsBusinessDestinationEnabled = true;
        IsIdDestinationEnabled = true;
        IsPrinterEnabled = true;
        IsPrintTemplateEnabled = true;
        IsPrintAfterScanEnabled = true;
        IsProfilePickerEnabled = true;
        IsManualPageSizeEnabled = true;
        IsDpiEnabled = true;
        // This copies the global setting once at construction; later changes to GlobalSettings are
        // not reflected unless the flag is assigned again.
        IsIdCreationFromBarcodeEnabled = WeltaTra.Core.GlobalSettings.IsIdCreationFromBarcodeScanner;
        IsDocumentScanAvailable = true;
        IsIdCardScanAvailable = true;
        IsBusinessCardScanAvailable = true;
        IsCloseAvailable = true;
        IsSaveAvailable = true;
        // Image quality starts at 50 percent before any profile is loaded.
        ImageQualityPercent = 50;

        #region Bizcard Related
        // Title and header and footer icons start as empty strings, not null, so bindings receive
        // a value from the start.
        ProfileTitle = string.Empty;
        HeaderIconSource = string.Empty;
        FooterIconSource = string.Empty;
        HeaderText = Resources.Strings.PridaLioStrings.Str_Save;
        // The accent, button and border colours repeat the same RGB triple as three separate
        // assignments, so changing one leaves the others as they are.
        AccentColor = Microsoft.Maui.Graphics.Color.FromRgb(203, 104, 40);
        AccentTextColor = Colors.White;
        SubtitleText = Resources.Strings.PridaLioStrings.Str_Close;
        SubtitleColor = Colors.White;
        // bool.TryParse accepts "true" or "false" in any letter case. A missing, null or
        // unreadable value makes TryParse return false, so the && leaves the flag false. Example:
        // a stored "True" enables it, while "1" disables it.
        IsAutoCropEnabled = bool.TryParse(DatabaseUtility.GetSystemSettings(DBSettingConstants.UPLOAD_CLOUD), out bool uploadCloud) && uploadCloud;
        ButtonColor = Microsoft.Maui.Graphics.Color.FromRgb(203, 104, 40);
        ButtonTextColor = Colors.White;
        BorderColor = Microsoft.Maui.Graphics.Color.FromRgb(203, 104, 40);
        PageSizeLabel = Resources.Strings.PridaLioStrings.Str_DestinationSettings;
        #endregion

        #region Profile Related
        // The profile labels below show default choices as plain text. They are set independently
        // of any selected picker item, so they must be kept in step with the first or default
        // entries of the lists above.
        ColorLabel = PridaLioStrings.Str_ColorColor;
        DocumentDestinationLabel = Resources.Strings.PridaLioStrings.Str_DestinationLocalFile;
        DocumentIconSource = "profile_image";
        BusinessDestinationLabel = PridaLioStrings.Str_DestinationMyContacts;
        DestinationLabel = Resources.Strings.PridaLioStrings.Str_DestinationLocalFile;
        BusinessIconSource = "profile_contact";
        IdIconSource = "profile_image";
        TemplateName = PridaLioStrings.Title_Template_V1;
        DpiLabel = PridaLioStrings.Str_DPI_300;
        DateFormatLabel = PridaLioStrings.Str_DateFormatMM_DD_YYYY_HH_MM;
        IdDateFormatLabel = PridaLioStrings.Str_DateFormat_YYYY_MM_DD_HH_MM_SS;
        // The converter is called here rather than using a resource string, so the label matches
        // the NamingConventionOptions text exactly.
        NamingConventionLabel = BindingConverters.FileNameTypeToLocalizedStringConverter.Convert(
            FileNameType.DATE_TIME
        );
        NameFormatLabel = BindingConverters.NameFormatTypeToLocalizedStringConverter.Convert(NameFormatType.FIRST_LAST);
        FileTypeLabel = Resources.Strings.PridaLioStrings.Strt_FileType_PDF;
        #endregion

        #region Advanced Settings Related
        IsAutoPrintOptionEnabled = true;
        IsDefaultProfileEnabled = true;
        IsSharingEnabled = true;
        // The same TryParse pattern as above applies: only a stored value that parses to true
        // enables multi-page; anything else leaves it false.
        IsMultiPageEnabled = bool.TryParse(DatabaseUtility.GetSystemSettings(DBSettingConstants.IS_ENABLE_AUTO_BTN), out bool autoButton) && autoButton;
        // This lock flag must be set before IsFileSettingsEnabled is derived at the end of the
        // constructor.
        IsSettingsLocked = bool.TryParse(DatabaseUtility.GetSystemSettings(DBSystemSettingsConstants.FileSettingsDisabled), out bool settingsLocked) && settingsLocked;
        // This uses the same parse rule: searchable PDF is enabled only when the stored
        // title-enabled setting parses as true.
        IsSearchablePdfEnabled =
            bool.TryParse(DatabaseUtility.GetSystemSettings(DBSystemSettingsConstants.File_Settings_Title_Enabled), out bool titleEnabled) && titleEnabled;
        #endregion

        // Both subscriptions add this instance's handlers to a singleton. The singleton then holds
        // a reference to the instance, and each new instance adds another pair of handlers.
        ActionSingleton.Instance.CloseDestinationSettingsPopupAction += HidePopups;
        ActionSingleton.Instance.UpdateProfileSettingDataAction += LoadGlobalSettings;

        // The stored age requirement is an integer enum value. The entry whose Value casts to that
        // number is selected. Example: a stored "1" selects the entry whose Value is 1. If no
        // entry matches, FirstOrDefault returns the default for the item type.
        if (int.TryParse(DatabaseUtility.GetSystemSettings(DBSystemSettingsConstants.Age_Requirement), out int index))
        {
            SelectedAgeRequirement = AgeRequirements.FirstOrDefault(r => (int)r.Value == index);
        }
        else
        {
            // An unreadable or missing setting falls back to the entry whose enum value is 0.
            SelectedAgeRequirement = AgeRequirements.FirstOrDefault(r => (int)r.Value == 0);
        }

        // Retention uses the same scheme as age: parse the stored integer and pick the entry whose
        // enum value equals it.
        if (int.TryParse(DatabaseUtility.GetSystemSettings(DBSystemSettingsConstants.Data_Retention_Period),
                out int periodIndex))
        {
            SelectedDataRetentionPeriod = DataRetentionPeriods.FirstOrDefault(r => (int)r.Value == periodIndex);
        }
        else
        {
            // Without a parsable stored number, the entry whose enum value is 0 is selected.
            SelectedDataRetentionPeriod = DataRetentionPeriods.FirstOrDefault(r => (int)r.Value == 0);
        }

        // File settings are editable only when not locked. This is computed once here, so a later
        // change to IsSettingsLocked does not update it unless it is assigned again.
        IsFileSettingsEnabled = !IsSettingsLocked;
    }

    #region Commands

    /// <summary>
    /// Each command property has an expression body, so every read creates a new Command.
    /// Command&lt;object&gt; passes the bound CommandParameter to the handler, which is how picker
    /// selections reach the On... methods.
    /// </summary>
    public ICommand AIGpuAccelerationCommand => new Command<object>(OnGPUAIAccelerationToggled);

    public ICommand AIPoweredCardReadingCommand => new Command<object>(OnAIAutofillToggled);

    public ICommand DataRetentionPeriodItemSelectCommand => new Command<object>(SaveRetentionPeriod);
    
    /// <summary>
    /// Only a parameter of the age-requirement option type is handled; any other parameter does
    /// nothing. The selection is stored as the integer of its enum value, the same form the
    /// constructor parses back, and SelectedAgeRequirement is not changed here.
    /// </summary>
    public ICommand AgeRequirementsItemSelectCommand => new Command<object>((a) =>            
    {
        if (a is PickerOption<string, AgeRequirement> selection)
        {
            // Example: an option whose Value casts to 1 is written as the string "1".
            DatabaseUtility.SetSystemSettings(DBSettingConstants.Age_Requirement,
                ((int)selection.Value).ToString());
        }
    });

    public ICommand ColorItemSelectCommand => new Command<object>(OnColorSelected);

    public ICommand DocumentDestinationItemSelectCommand => new Command<object>(OnDocumentDestinationSelected);

    public ICommand BusinessDestinationItemSelectCommand => new Command<object>(OnBusinessDestinationSelected);

    public ICommand IDCardDestinationItemSelectCommand => new Command<object>(OnIdCardDestinationSelected);

    public ICommand PrinterItemSelectCommand => new Command<object>(OnPrinterSelected);

    public ICommand PrintTemplateItemSelectCommand => new Command<object>(OnPrintTemplateSelected);

    public ICommand PrintAfterScanItemSelectCommand => new Command<object>(OnPrintAfterScanSelected);

    public ICommand ProfilePickerItemSelectedCommand => new Command<object>(OnProfileSelected);

    public ICommand ManualPageSizeItemSelectCommand => new Command<object>(OnManualPageSizeSelected);

    public ICommand DPItemSelectCommand => new Command<object>(OnDpiSelected);

    public ICommand DateFormatItemSelectCommand => new Command<object>(OnDateFormatSelected);

    public ICommand IDDateFormatItemSelectCommand => new Command<object>(OnIdDateFormatSelected);

    public ICommand NameFormatItemSelectCommand => new Command<object>(OnNameFormatSelected);

    public ICommand NamingConventionItemSelectCommand => new Command<object>(OnIdCardFileNameTypeSelected);

    public ICommand FileTypeItemSelectCommand => new Command<object>(OnFileTypeSelected);

    #region Bizcard Settings

    /// <summary>
    /// Opens AddProfilePopup in rename mode for the selected profile.
    /// </summary>
    public ICommand EditProfileCommand => new Command(OnProfileAdd);

    #endregion

    #region Document Settings

    /// <summary>
    /// The plain Command(Action) overload used for these button commands calls handlers that take
    /// no parameter, so any CommandParameter is not passed on.
    /// </summary>
    public ICommand AddProfileCommand => new Command(ShowAddProfilePopup);

    public ICommand DeleteProfileCommand => new Command(OnProfileDelete);

    public ICommand DocumentScanCommand => new Command(OnDocumentModeToggled);

    #endregion

    #region ID Card Settings
    public ICommand IDCardScanCommand => new Command(OnIDModeToggled);
    #endregion

    #region BusinessCard Settings

    public ICommand BusinessCardScanCommand => new Command(OnBusinessModeToggled);
    
    /// <summary>
    /// The close button's tap runs DeleteProfile.
    /// </summary>
    public ICommand BtnCloseClicked => new Command(DeleteProfile);

    #endregion

    /// <summary>
    /// Wrapping the handler in Action&lt;object&gt; selects the Command overload that does pass the
    /// CommandParameter to OnPrintSettingsChanged.
    /// </summary>
    public ICommand BtnSaveCommand => new Command(new Action<object>(OnPrintSettingsChanged));

    /// <summary>
    /// This parameterless command opens the ID card data settings through IndCardSettingsPopup.
    /// </summary>
    public ICommand BtnIDDataSettingsCommand => new Command(IndCardSettingsPopup);

    #endregion
}

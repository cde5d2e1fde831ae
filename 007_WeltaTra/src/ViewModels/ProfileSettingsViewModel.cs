/*
 * Holds the bindable state of a profile settings screen: option lists for scan, destination,
 * naming, print, age and data-retention choices, the selected entry of several of them, and many
 * visibility and enable flags. Nearly every setter stores into a private field and then calls
 * OnPropertyChanged with its own name, so a bound view refreshes after each write. Selection
 * setters cascade: setting a chosen option also sets a text property and, for age requirement and
 * data retention, an index property, and each of these raises its own notification. IsPrintEnabled
 * and DisplayIDDataAfterScanStatus also save their value through
 * QualaNor.DatabaseUtility.SetSystemSettings.
 */
using PrinoDex;
using WeltaTra.Constants;
using WeltaTra.CustomViews;
using WeltaTra.Models;
using WeltaTra.Services;
using WeltaTra.Views;
using Microsoft.Maui.Controls.Shapes;
using System.Collections.ObjectModel;
using System.ComponentModel;

using Application = Microsoft.Maui.Controls.Application;
using Colors = Microsoft.Maui.Graphics.Colors;
using Microsoft.Maui.Storage;
using SelriNo;

namespace WeltaTra.ViewModels
{
    public partial class ProfileSettingsViewModel : INotifyPropertyChanged
    {
        #region Fields
        /// <summary>
        /// Subscribers receive the name each setter passes through nameof, so renaming a property
        /// keeps the event name in step with it.
        /// </summary>
        public event PropertyChangedEventHandler? PropertyChanged;
        /// <summary>
        /// Starts as an empty profile instead of null, so code that reads it before a profile is
        /// assigned gets a default instance.
        /// </summary>
        private QualaNor.Profile currentProfile = new();

        /// <summary>
        /// Written by SelectedScanType without any notification, so a bound view does not follow
        /// later changes to it.
        /// </summary>
        private ScanType selectedScanType;
        /// <summary>
        /// Exposed as ScanProfiles; as an ObservableCollection it reports item adds and removes to
        /// a bound picker, although replacing the whole collection raises no PropertyChanged.
        /// </summary>
        private ObservableCollection<PickerItem<string>>? ProfileTypePickerItems;

        /// <summary>
        /// The List-backed option sets report no item changes, unlike the ObservableCollection
        /// ones, so a bound picker does not see entries added to them after it has read them.
        /// </summary>
        private List<PickerOption<string, ScanColor>>? ColorOptions;
        private ObservableCollection<PickerOption<string, PageSize>>? PageSizeOptions;
        private ObservableCollection<PickerOption<string, DPI>>? DpiOptions;

        private List<PickerItem<DocumentDestinationType>>? DocumentDestinationOptions;
        private List<PickerItem<BusinessDestinationType>>? BusinessDestinationOptions;
        private List<PickerItem<IDDestinationType>>? IdDestinationOptions;

        private List<PickerOption<string, DateFormatType>>? DateFormatOptions;
        private List<PickerOption<string, DateFormatType>>? IdDateFormatOptions;
        private List<PickerOption<string, NameFormatType>>? NameFormatOptions;
        private List<PickerOption<string, FileNameType>>? NamingConventionOptions;
        private ObservableCollection<PickerOption<string, FileType>>? FileTypeOptions;

        /// <summary>
        /// Backs IsEnableDeleteProfile; from here on several field names do not match the property
        /// they back, so trace each field through its getter before reusing it.
        /// </summary>
        private bool IsScanColorEnabled;
        /// <summary>
        /// Backs IsEnableAddProfile, whose setter notifies only on an actual change.
        /// </summary>
        private bool IsScanDpiEnabled;
        bool isVisibleBusinessCardDestination;
        bool isVisibleIDCardDestination;
        bool isVisibleIDDataSettings;
        /// <summary>
        /// Backs IsVisibleNotificationSettings; the next three fields back IsVisibleScanSetting,
        /// IsEnableNotificationSettings and IsVisibleNotification in that order.
        /// </summary>
        bool IsPageSizeEnabled;
        bool IsDateFormatEnabled;
        bool IsNameFormatEnabled;
        bool IsNamingConventionEnabled;
        bool isVisiblePrintSettings;
        /// <summary>
        /// Backs IsPrintEnabled, whose setter also saves the value as a system setting.
        /// </summary>
        bool isPrintEnabled;
        /// <summary>
        /// These four strings back PrintPrinterName, PrintTemplateName, PrintAfterScanBehavior and
        /// PrintPrinterStatus, and start empty so the print labels show nothing until a selection
        /// or status is set.
        /// </summary>
        string EmptyText = string.Empty;
        string DefaultPrintTemplate = string.Empty;
        string DefaultPrintAfterScan = string.Empty;
        string DefaultProfileName = string.Empty;
        /// <summary>
        /// Backs PrintPrinterStatusColor; starting transparent gives a status label no visible
        /// color before a status is assigned.
        /// </summary>
        Color PlaceholderColor = Colors.Transparent;
        bool isVisiblePrintSettingsPopup;
        private ObservableCollection<PickerOption<string, string>>? PrinterOptions;
        private ObservableCollection<PickerOption<string, string>>? PrintTemplateOptions;
        private List<PickerOption<string, PrintAfterScanBehavior>>? PrintAfterScanOptions;
        private List<PickerOption<string, AgeRequirement>>? AgeRequirementOptions;
        private List<PickerOption<string, DataRetentionPeriod>>? DataRetentionPeriodOptions;
        /// <summary>
        /// Text, index and option for data retention are kept in step by the
        /// SelectedDataRetentionPeriod setter; until it runs the index holds the int default 0, not
        /// -1.
        /// </summary>
        private string selectedDataRetentionPeriodText = string.Empty;
        private int selectedDataRetentionPeriodIndex;
        private PickerOption<string, DataRetentionPeriod>? selectedDataRetentionPeriod;
        /// <summary>
        /// The same text, index and option trio for age requirement, kept in step by the
        /// SelectedAgeRequirement setter.
        /// </summary>
        private string selectedAgeRequirementText = string.Empty;
        private int selectedAgeRequirementIndex;
        private PickerOption<string, AgeRequirement>? selectedAgeRequirement;
        /// <summary>
        /// Back IDOperator and IDStationName respectively, both starting empty.
        /// </summary>
        private string DefaultSaveFolder = string.Empty;
        private string DefaultSaveName = string.Empty;
        /// <summary>
        /// Selected print options; their setters copy the chosen option's Text into the matching
        /// print string fields above.
        /// </summary>
        private PickerOption<string, string>? printerSelectedItem;
        private PickerOption<string, string>? printTemplateSelectedItem;
        private PickerOption<string, PrintAfterScanBehavior>? printAfterScanSelectedItem;
        /// <summary>
        /// Backs IsVisibleDocumentDestination; several flags from here down to IsDpiEnabled back
        /// visibility properties with different names, mapped at each property below.
        /// </summary>
        private bool IsDocumentDestinationEnabled;
        private bool isVisibleDocumentPreview;
        private bool isVisibleDestinationPopup;
        private bool isVisibleIDDateFormat;
        private bool IsBusinessDestinationEnabled;
        private bool isVisibleAllDestinationPopup;
        private bool IsIdDestinationEnabled;
        private bool IsPrinterEnabled;
        private bool IsPrintTemplateEnabled;
        private bool IsPrintAfterScanEnabled;
        private bool IsProfilePickerEnabled;
        private bool IsManualPageSizeEnabled;
        /// <summary>
        /// Backs DisplayIDDataAfterScanStatus, which saves each assignment as a system setting.
        /// </summary>
        private bool IsDpiEnabled;
        private bool IsIdCreationFromBarcodeEnabled;
        private bool isLoading;
        private bool IsDocumentScanAvailable;
        private bool IsIdCardScanAvailable;
        private bool IsBusinessCardScanAvailable;
        private bool IsCloseAvailable;
        private bool IsSaveAvailable;
        private bool isRefreshing;
        private double ImageQualityPercent;
        private bool isEditing;
        private bool isDirty;
        private bool isSplashVisible;
        private bool isPreviewLoaded;
        private bool isSelectionActive;
        private bool isScanEnabled;
        private bool isPopupOpen;
        private bool isDestinationChanged;
        private bool isFormatChanged;
        private bool isPageSizeChanged;
        private bool isDpiChanged;
        private bool isColorChanged;
        private bool isNameChanged;
        private bool isDateChanged;
        private string? ProfileTitle;
        private ImageSource? HeaderIconSource;
        private ImageSource? FooterIconSource;
        private int profileSelectedItemIndex;
        private PickerItem<string>? profileSelectedItem;
        private string? HeaderText;
        private Color? AccentColor;
        private Color? AccentTextColor;
        private string? SubtitleText;
        private Color? SubtitleColor;
        private bool isBizCardSelected;
        private bool IsAutoCropEnabled;
        private Color? ButtonColor;
        private Color? ButtonTextColor;
        private Color? BorderColor;
        private string? PageSizeLabel;
        private string? ColorLabel;
        private int colorSelectedItemIndex;
        private PickerOption<string, ScanColor>? colorSelectedItem;
        private string? DocumentDestinationLabel;
        private ImageSource? DocumentIconSource;
        private int documentDestinationSelectedItemIndex;
        private PickerItem<DocumentDestinationType>? documentDestinationSelectedItem;
        private string? BusinessDestinationLabel;
        private string? DestinationLabel;
        private ImageSource? BusinessIconSource;
        private ImageSource? IdIconSource;
        private int businessDestinationSelectedItemIndex;
        private int idCardDestinationSelectedItemIndex;
        private PickerItem<BusinessDestinationType>? businessDestinationSelectedItem;
        private PickerItem<IDDestinationType>? idCardDestinationSelectedItem;
        private string? TemplateName;
        private int manualPageSizeSelectedItemIndex;
        private PickerOption<string, PageSize>? manualPageSizeSelectedItem;
        private string? DpiLabel;
        private int dpiSelectedItemIndex;
        private PickerOption<string, DPI>? dpiSelectedItem;
        private string? DateFormatLabel;
        private string? IdDateFormatLabel;
        private string? NamingConventionLabel;
        private string? NameFormatLabel;
        private int dateFormatSelectedItemIndex;
        private int idDateFormatSelectedItemIndex;
        private int namingConventionSelectedItemIndex;
        private int nameFormatSelectedItemIndex;
        private PickerOption<string, DateFormatType>? dateFormatSelectedItem;
        private PickerOption<string, DateFormatType>? idDateFormatOption;
        private PickerOption<string, FileNameType>? idCardFileNameOption;
        private PickerOption<string, NameFormatType>? nameFormatOption;
        private string? FileTypeLabel;
        private int fileTypeIndex;
        private PickerOption<string, FileType>? fileTypeOption;
        private bool isBadgePrintEnabled;
        private bool isBadgeListVisible;
        private bool isBadgeBusy;
        private bool isBadgeConnected;
        private bool fileNameSettingVisible;
        private bool IsAutoPrintOptionEnabled;
        private bool IsDefaultProfileEnabled;
        private bool IsSharingEnabled;
        private bool gpuAccelerationVisible;
        private bool IsMultiPageEnabled;
        private bool isBadgeVisible;
        private bool fileSettingsEnabled;
        private bool IsSettingsLocked;
        private bool IsSearchablePdfEnabled;
        /// <summary>
        /// Starts as an empty list despite the nullable type, so iterating it before it is filled
        /// yields no items.
        /// </summary>
        private List<BadgePrinterInfo>? badgePrinters = new();
        #endregion

        #region Properties

        /// <summary>
        /// A plain pass-through that raises no PropertyChanged, so a view bound to it reads the
        /// value once and does not follow later assignments.
        /// </summary>
        public ScanType SelectedScanType
        {
            get => selectedScanType;
            set => selectedScanType = value;
        }

        /// <summary>
        /// Has a public setter, unlike most option lists, so code outside the class can replace the
        /// profile list; the replacement raises no PropertyChanged.
        /// </summary>
        public ObservableCollection<PickerItem<string>>? ScanProfiles
        {
            get => ProfileTypePickerItems;
            set => this.ProfileTypePickerItems = value;
        }

        /// <summary>
        /// The private setters mean only this class replaces these lists, and a replacement raises
        /// no PropertyChanged.
        /// </summary>
        public List<PickerOption<string, ScanColor>>? ScanColors
        {
            get => ColorOptions;
            private set => ColorOptions = value;
        }

        public ObservableCollection<PickerOption<string, PageSize>>? ScanPageSizes
        {
            get => PageSizeOptions;
            private set => PageSizeOptions = value;
        }

        public ObservableCollection<PickerOption<string, DPI>>? DpiSources
        {
            get => DpiOptions;
            private set => DpiOptions = value;
        }

        public List<PickerItem<DocumentDestinationType>>? DocumentDestinations
        {
            get => DocumentDestinationOptions;
            private set => DocumentDestinationOptions = value;
        }

        public List<PickerItem<BusinessDestinationType>>? BusinessCardDestinations
        {
            get => BusinessDestinationOptions;
            private set => BusinessDestinationOptions = value;
        }

        public List<PickerItem<IDDestinationType>>? IDCardDestinations
        {
            get => IdDestinationOptions;
            private set => IdDestinationOptions = value;
        }

        public List<PickerOption<string, DateFormatType>>? DateFormats
        {
            get => DateFormatOptions;
            private set => DateFormatOptions = value;
        }

        public List<PickerOption<string, DateFormatType>>? IDCardDateFormats
        {
            get => IdDateFormatOptions;
            private set => IdDateFormatOptions = value;
        }

        public List<PickerOption<string, NameFormatType>>? NameFormats
        {
            get => NameFormatOptions;
            private set => NameFormatOptions = value;
        }

        public List<PickerOption<string, FileNameType>>? IDCardNamingTypes
        {
            get => NamingConventionOptions;
            private set => NamingConventionOptions = value;
        }

        public ObservableCollection<PickerOption<string, FileType>>? FileTypes
        {
            get => FileTypeOptions;
            private set => FileTypeOptions = value;
        }

        /// <summary>
        /// Stored in IsScanColorEnabled; notifies on every assignment, even when the value is
        /// unchanged, so bound controls re-evaluate each time.
        /// </summary>
        public bool IsEnableDeleteProfile
        {
            get => IsScanColorEnabled;
            set
            {
                IsScanColorEnabled = value;
                OnPropertyChanged(nameof(IsEnableDeleteProfile));
            }
        }

        /// <summary>
        /// Stored in IsScanDpiEnabled; the equality guard drops redundant notifications, so setting
        /// true twice in a row raises PropertyChanged once.
        /// </summary>
        public bool IsEnableAddProfile
        {
            get => IsScanDpiEnabled;
            set
            {
                if (IsScanDpiEnabled != value)
                {
                    IsScanDpiEnabled = value;
                    OnPropertyChanged(nameof(IsEnableAddProfile));
                }
            }
        }

        public bool IsVisibleBusinessCardDestination
        {
            get => isVisibleBusinessCardDestination;
            set
            {
                this.isVisibleBusinessCardDestination = value;
                OnPropertyChanged(nameof(IsVisibleBusinessCardDestination));
            }
        }

        public bool IsVisibleIDCardDestination
        {
            get => isVisibleIDCardDestination;
            set
            {
                this.isVisibleIDCardDestination = value;
                OnPropertyChanged(nameof(IsVisibleIDCardDestination));
            }
        }

        public bool IsVisibleIDDataSettings
        {
            get => isVisibleIDDataSettings;
            set
            {
                isVisibleIDDataSettings = value;
                OnPropertyChanged(nameof(IsVisibleIDDataSettings));
            }
        }

        /// <summary>
        /// Stored in IsPageSizeEnabled; as with every field-backed flag here, writing the field
        /// directly instead of through this setter leaves the view showing the old value.
        /// </summary>
        public bool IsVisibleNotificationSettings
        {
            get => IsPageSizeEnabled;
            set
            {
                IsPageSizeEnabled = value;
                OnPropertyChanged(nameof(IsVisibleNotificationSettings));
            }
        }

        public bool IsVisibleScanSetting
        {
            get => IsDateFormatEnabled;
            set
            {
                IsDateFormatEnabled = value;
                OnPropertyChanged(nameof(IsVisibleScanSetting));
            }
        }

        public bool IsEnableNotificationSettings
        {
            get => IsNameFormatEnabled;
            set
            {
                IsNameFormatEnabled = value;
                OnPropertyChanged(nameof(IsEnableNotificationSettings));
            }
        }

        public bool IsVisibleNotification
        {
            get => IsNamingConventionEnabled;
            set
            {
                IsNamingConventionEnabled = value;
                OnPropertyChanged(nameof(IsVisibleNotification));
            }
        }

        public bool IsVisiblePrintSettings
        {
            get => isVisiblePrintSettings;
            set
            {
                isVisiblePrintSettings = value;
                OnPropertyChanged(nameof(IsVisiblePrintSettings));
            }
        }

        /// <summary>
        /// Only a real change is written to the database, saved as "1" or "0", but the notification
        /// fires on every assignment: setting true when already true raises PropertyChanged without
        /// a database write.
        /// </summary>
        public bool IsPrintEnabled
        {
            get => isPrintEnabled;
            set
            {
                if (isPrintEnabled != value)
                {
                    isPrintEnabled = value;
                    // IsPrintEnabled is read after the field is updated, so the saved text
                    // reflects the new value.
                    QualaNor.DatabaseUtility.SetSystemSettings(ASSettings.KeyPrintEnabled, IsPrintEnabled ? "1" : "0");
                }
                OnPropertyChanged(nameof(IsPrintEnabled));
            }
        }

        /// <summary>
        /// Stored in EmptyText; the PrinterSelectedItem setter also fills it from the chosen
        /// option's Text.
        /// </summary>
        public string PrintPrinterName
        {
            get => EmptyText;
            set
            {
                EmptyText = value;
                OnPropertyChanged(nameof(PrintPrinterName));
            }
        }

        /// <summary>
        /// Stored in DefaultPrintTemplate and also filled by the PrintTemplateSelectedItem setter.
        /// </summary>
        public string PrintTemplateName
        {
            get => DefaultPrintTemplate;
            set
            {
                DefaultPrintTemplate = value;
                OnPropertyChanged(nameof(PrintTemplateName));
            }
        }

        public string PrintAfterScanBehavior
        {
            get => DefaultPrintAfterScan;
            set
            {
                DefaultPrintAfterScan = value;
                OnPropertyChanged(nameof(PrintAfterScanBehavior));
            }
        }

        /// <summary>
        /// Stored in DefaultProfileName; shown together with PrintPrinterStatusColor for the
        /// printer status.
        /// </summary>
        public string PrintPrinterStatus
        {
            get => DefaultProfileName;
            set
            {
                DefaultProfileName = value;
                OnPropertyChanged(nameof(PrintPrinterStatus));
            }
        }

        public Color PrintPrinterStatusColor
        {
            get => PlaceholderColor;
            set
            {
                PlaceholderColor = value;
                OnPropertyChanged(nameof(PrintPrinterStatusColor));
            }
        }

        public bool IsVisiblePrintSettingsPopup
        {
            get => isVisiblePrintSettingsPopup;
            set
            {
                isVisiblePrintSettingsPopup = value;
                OnPropertyChanged(nameof(IsVisiblePrintSettingsPopup));
            }
        }

        /// <summary>
        /// Public setters here let callers swap the printer and template lists; as with the other
        /// lists, a replacement raises no PropertyChanged.
        /// </summary>
        public ObservableCollection<PickerOption<string, string>>? PrinterSources
        {
            get => PrinterOptions;
            set => PrinterOptions = value;
        }

        public ObservableCollection<PickerOption<string, string>>? PrintTemplateSources
        {
            get => PrintTemplateOptions;
            set => PrintTemplateOptions = value;
        }

        public List<PickerOption<string, PrintAfterScanBehavior>>? PrintAfterScanBehaviors
        {
            get => PrintAfterScanOptions;
            private set => PrintAfterScanOptions = value;
        }

        public List<PickerOption<string, AgeRequirement>>? AgeRequirements
        {
            get => AgeRequirementOptions;
            private set => AgeRequirementOptions = value;
        }

        public List<PickerOption<string, DataRetentionPeriod>>? DataRetentionPeriods
        {
            get => DataRetentionPeriodOptions;
            private set => DataRetentionPeriodOptions = value;
        }

        public string SelectedDataRetentionPeriodText
        {
            get => selectedDataRetentionPeriodText;
            set
            {
                selectedDataRetentionPeriodText = value;
                OnPropertyChanged(nameof(SelectedDataRetentionPeriodText));
            }
        }

        public int SelectedDataRetentionPeriodIndex
        {
            get => selectedDataRetentionPeriodIndex;
            set
            {
                selectedDataRetentionPeriodIndex = value;
                OnPropertyChanged(nameof(SelectedDataRetentionPeriodIndex));
            }
        }

        public PickerOption<string, DataRetentionPeriod>? SelectedDataRetentionPeriod
        {
            get => selectedDataRetentionPeriod;
            set
            {
                // Assigning the option already held does nothing: the text, index and notification
                // stay as they are.
                if (selectedDataRetentionPeriod != value)
                {
                    selectedDataRetentionPeriod = value;
                    // A null value clears the text.
                    SelectedDataRetentionPeriodText = selectedDataRetentionPeriod?.Text ?? string.Empty;
                    // An option that is not in DataRetentionPeriods, or a list not yet loaded,
                    // gives index -1, for example a copy made outside the list.
                    SelectedDataRetentionPeriodIndex = DataRetentionPeriods?.IndexOf(selectedDataRetentionPeriod!) ?? -1;
                    // Text and index have already raised their own notifications at this point, so
                    // a handler reacting to the option change sees matching text and index.
                    OnPropertyChanged(nameof(SelectedDataRetentionPeriod));
                }
            }
        }

        public string SelectedAgeRequirementText
        {
            get => selectedAgeRequirementText;
            set
            {
                selectedAgeRequirementText = value;
                OnPropertyChanged(nameof(SelectedAgeRequirementText));
            }
        }

        public int SelectedAgeRequirementIndex
        {
            get => selectedAgeRequirementIndex;
            set
            {
                selectedAgeRequirementIndex = value;
                OnPropertyChanged(nameof(SelectedAgeRequirementIndex));
            }
        }

        /// <summary>
        /// Same contract as SelectedDataRetentionPeriod: a null value clears the text, and the
        /// index is -1 for an option that is not in the list or when AgeRequirements is not
        /// loaded.
        /// </summary>
        public PickerOption<string, AgeRequirement>? SelectedAgeRequirement
        {
            get => selectedAgeRequirement;
            set
            {
                if (selectedAgeRequirement != value)
                {
                    selectedAgeRequirement = value;
                    SelectedAgeRequirementText = selectedAgeRequirement?.Text ?? string.Empty;
                    // With AgeRequirements holding three options and the second one assigned, the
                    // index becomes 1; assigning null calls IndexOf(null), which gives -1 unless
                    // the list holds a null entry.
                    SelectedAgeRequirementIndex = AgeRequirements?.IndexOf(selectedAgeRequirement!) ?? -1;
                    OnPropertyChanged(nameof(SelectedAgeRequirement));
                }
            }
        }

        /// <summary>
        /// Stored in DefaultSaveFolder, while IDStationName below uses DefaultSaveName.
        /// </summary>
        public string IDOperator
        {
            get => DefaultSaveFolder;
            set
            {
                DefaultSaveFolder = value;
                OnPropertyChanged(nameof(IDOperator));
            }
        }

        public string IDStationName
        {
            get => DefaultSaveName;
            set
            {
                DefaultSaveName = value;
                OnPropertyChanged(nameof(IDStationName));
            }
        }

        /// <summary>
        /// Notifies for the selection first, then copies Text into PrintPrinterName, which raises a
        /// second notification; a null selection leaves the previous printer name showing.
        /// </summary>
        public PickerOption<string, string>? PrinterSelectedItem
        {
            get => this.printerSelectedItem;
            set
            {
                this.printerSelectedItem = value;
                OnPropertyChanged(nameof(PrinterSelectedItem));
                if (value != null)
                {
                    PrintPrinterName = value.Text;
                }
            }
        }

        /// <summary>
        /// As with the printer, a null template selection keeps the last template name, and a
        /// non-null one updates PrintTemplateName after this property's own notification.
        /// </summary>
        public PickerOption<string, string>? PrintTemplateSelectedItem
        {
            get => this.printTemplateSelectedItem;
            set
            {
                this.printTemplateSelectedItem = value;
                OnPropertyChanged(nameof(PrintTemplateSelectedItem));
                if (value != null)
                {
                    PrintTemplateName = value.Text;
                }
            }
        }

        /// <summary>
        /// Inside this class PrintAfterScanBehavior names the enum when used as a type argument and
        /// the string property when used as a value, as in the assignment below; a null selection
        /// keeps the last text.
        /// </summary>
        public PickerOption<string, PrintAfterScanBehavior>? PrintAfterScanSelectedItem
        {
            get => this.printAfterScanSelectedItem;
            set
            {
                this.printAfterScanSelectedItem = value;
                OnPropertyChanged(nameof(PrintAfterScanSelectedItem));
                if (value != null)
                {
                    PrintAfterScanBehavior = value.Text;
                }
            }
        }

        /// <summary>
        /// Stored in IsDocumentDestinationEnabled.
        /// </summary>
        public bool IsVisibleDocumentDestination
        {
            get => IsDocumentDestinationEnabled;
            set
            {
                IsDocumentDestinationEnabled = value;
                OnPropertyChanged(nameof(IsVisibleDocumentDestination));
            }
        }

        public bool IsVisibleDocumentPreview
        {
            get => isVisibleDocumentPreview;
            set
            {
                isVisibleDocumentPreview = value;
                OnPropertyChanged(nameof(IsVisibleDocumentPreview));
            }
        }

        /// <summary>
        /// Bindings must use the exact name IsVisibleDestinationPoupUp, since nameof ties the
        /// raised event to it.
        /// </summary>
        public bool IsVisibleDestinationPoupUp
        {
            get => isVisibleDestinationPopup;
            set
            {
                isVisibleDestinationPopup = value;
                OnPropertyChanged(nameof(IsVisibleDestinationPoupUp));
            }
        }

        public bool IsVisibleIDDateFormat
        {
            get => isVisibleIDDateFormat;
            set
            {
                isVisibleIDDateFormat = value;
                OnPropertyChanged(nameof(IsVisibleIDDateFormat));
            }
        }

        /// <summary>
        /// Stored in IsBusinessDestinationEnabled.
        /// </summary>
        public bool IsVisibleDateFormat
        {
            get => IsBusinessDestinationEnabled;
            set
            {
                IsBusinessDestinationEnabled = value;
                OnPropertyChanged(nameof(IsVisibleDateFormat));
            }
        }

        public bool IsVisibleAllDestinationPoupUp
        {
            get => isVisibleAllDestinationPopup;
            set
            {
                isVisibleAllDestinationPopup = value;
                OnPropertyChanged(nameof(IsVisibleAllDestinationPoupUp));
            }
        }

        /// <summary>
        /// Stored in IsIdDestinationEnabled.
        /// </summary>
        public bool IsVisibleColor
        {
            get => IsIdDestinationEnabled;
            set
            {
                IsIdDestinationEnabled = value;
                OnPropertyChanged(nameof(IsVisibleColor));
            }
        }

        /// <summary>
        /// Stored in IsPrinterEnabled, with IsVisibleImgSettingsLine below using
        /// IsPrintTemplateEnabled.
        /// </summary>
        public bool IsVisibleImgSettings
        {
            get => IsPrinterEnabled;
            set
            {
                IsPrinterEnabled = value;
                OnPropertyChanged(nameof(IsVisibleImgSettings));
            }
        }

        public bool IsVisibleImgSettingsLine
        {
            get => IsPrintTemplateEnabled;
            set
            {
                IsPrintTemplateEnabled = value;
                OnPropertyChanged(nameof(IsVisibleImgSettingsLine));
            }
        }

        /// <summary>
        /// Stored in IsPrintAfterScanEnabled.
        /// </summary>
        public bool IsVisibleManualPageSize
        {
            get => IsPrintAfterScanEnabled;
            set
            {
                IsPrintAfterScanEnabled = value;
                OnPropertyChanged(nameof(IsVisibleManualPageSize));
            }
        }

        /// <summary>
        /// Stored in IsProfilePickerEnabled.
        /// </summary>
        public bool IsVisibleDPI
        {
            get => IsProfilePickerEnabled;
            set
            {
                IsProfilePickerEnabled = value;
                OnPropertyChanged(nameof(IsVisibleDPI));
            }
        }

        /// <summary>
        /// Stored in IsManualPageSizeEnabled.
        /// </summary>
        public bool IsVisibleDisplayIDDataAfterScan
        {
            get => IsManualPageSizeEnabled;
            set
            {
                IsManualPageSizeEnabled = value;
                OnPropertyChanged(nameof(IsVisibleDisplayIDDataAfterScan));
            }
        }

        /// <summary>
        /// Stored in IsDpiEnabled; unlike IsPrintEnabled it saves on every assignment, not only on
        /// change.
        /// </summary>
        public bool DisplayIDDataAfterScanStatus
        {
            get => IsDpiEnabled;
            set
            {
                IsDpiEnabled = value;
                // bool.ToString() saves "True" or "False", a different form from the "1" or "0"
                // saved for the print setting, so code reading these two keys must parse them
                // differently.
                QualaNor.DatabaseUtility.SetSystemSettings(ASSettings.KeyShowIDDataAfterScan, value.ToString());
                OnPropertyChanged(nameof(DisplayIDDataAfterScanStatus));
            }
        }
        #endregion
    }
}

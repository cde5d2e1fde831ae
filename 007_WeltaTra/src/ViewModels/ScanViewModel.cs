/*
 * View-model for the scan screen. It holds bindable state for the profile picker, the document,
 * ID-card and business-card panels, feed images, button enablement, file name and status text, and
 * each setter raises PropertyChanged. The constructor resolves the scanner and image-editing
 * services and subscribes class handlers to ActionSingleton events such as profile refresh,
 * scanner status, auto-scan and license activation. Picking a profile makes it the global active
 * profile, which FileNameTemplate later reads, and saves the choice to the database. Showing the
 * scan UI or the business-card queue disables the main side and top views.
 */
using PrinoDex;
using ZalteTor;
using PrinoDex;
using WeltaTra.Views.Popups;
using PelneBex;
using QualaNor;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;

namespace WeltaTra.ViewModels
{
    public partial class ScanViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Scanned images kept as a list of groups, each inner list holding its own bitmaps.
        /// </summary>
        private List<List<SKBitmap>> scanBatches = new List<List<SKBitmap>>();
        /// <summary>
        /// Flat list of scanned bitmaps, separate from the grouped batches above.
        /// </summary>
        private List<SKBitmap> scannedBitmaps = new List<SKBitmap>();

        public event PropertyChangedEventHandler? PropertyChanged;
        AIBusinessScanView businessScanPopup;
        IScannerService scannerService;
        IImageEditingService imageEditingService;

        /// <summary>
        /// Prefix of the card id sent to Zapier for a business card (AddContactPopup.CardSaving uses the same).
        /// </summary>
        public static string ZapierCardidOcr = "Robin_BizScanX_";

        /// <summary>
        /// Returns a new instance on each call. FileNameTemplate holds no fields, so separate
        /// instances behave the same.
        /// </summary>
        public static FileNameTemplate GetFRomTemplateInstance() => new();

        public sealed class FileNameTemplate
        {
            /// <summary>
            /// The file name (no folder, no extension) the active profile's naming template makes of
            /// fileName in its destination folder; fileName itself without an active profile.
            /// </summary>
            public async Task<string> FormatWithTemplateAsync(string fileName)
            {
                // Read on every call, so the result follows whichever profile
                // SelectScannerSelectedItem last made active.
                var profile = WeltaTra.Core.GlobalSettings.ActiveProfile;
                if (profile is null)
                    return fileName;
                // Only the destination folder is used here. The other three out values are
                // discarded.
                WeltaTra.Utilities.FileUtility.GetDestinationSettings(profile, out string destinationFolder, out _, out _, out _);
                // GetFileNameWithoutExtension strips the folder and extension from the path it is
                // given. For example, C:\out\Scan_1.pdf becomes Scan_1.
                return Path.GetFileNameWithoutExtension(await WeltaTra.Utilities.FileUtility.GetFileNameAsync(profile, string.Empty, fileName, destinationFolder));
            }
        }

        private bool isFeedReady;
        private bool isBusinessCardMode;
        private bool isBusinessCardQueueShown;
        private bool isBusinessCardPopupActive;

        private System.Collections.ObjectModel.ObservableCollection<WeltaTra.CustomViews.PickerItem<string>> scanProfiles = new System.Collections.ObjectModel.ObservableCollection<WeltaTra.CustomViews.PickerItem<string>>();
        /// <summary>
        /// The setter is private, so callers fill or clear this same collection instead of
        /// replacing it. The picker index below is computed against it.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<WeltaTra.CustomViews.PickerItem<string>> ScanProfiles
        {
            get => scanProfiles;
            private set => scanProfiles = value;
        }

        private WeltaTra.CustomViews.PickerItem<string> selectedScanner;

        public WeltaTra.CustomViews.PickerItem<string> SelectScannerSelectedItem
        {
            get => selectedScanner;
            set
            {
                // The guard stops a repeated selection of the same item from reloading the profile
                // and writing the setting again.
                if (selectedScanner != value)
                {
                    selectedScanner = value;

                    // Both icons are cast from the picker item's properties to ImageSource before
                    // being stored in the bound icon properties.
                    ProfileTypeSelectedItemIcon = (ImageSource)selectedScanner.ProfileTypeIcon;
                    ProfileSelectedItemIcon = (ImageSource)selectedScanner.Icon;
                    // Becomes the global active profile by looking up the item's Value as a
                    // profile id in the database. FormatWithTemplateAsync and other readers of
                    // GlobalSettings.ActiveProfile see this profile from now on.
                    WeltaTra.Core.GlobalSettings.ActiveProfile = QualaNor.DatabaseUtility.GetScanProfileById(selectedScanner.Value);
                    ProfileSelectedItemText = selectedScanner.Text;
                    // IndexOf gives -1 when the item is not in ScanProfiles.
                    ProfileSelectedItemIndex = ScanProfiles.IndexOf(selectedScanner);

                    // Saves the profile id under "SelectedScanProfile" in the database, so the
                    // choice persists beyond this instance.
                    QualaNor.DatabaseUtility.SetSystemSettings("SelectedScanProfile", selectedScanner.Value);
                }

                // Raised even when the value did not change, so bound pickers re-read the
                // selection on every assignment.
                OnPropertyChanged(nameof(SelectScannerSelectedItem));
            }

        }

        private int selectedProfileIndex;
        public int ProfileSelectedItemIndex
        {
            get => selectedProfileIndex;
            set
            {
                // There is no equality check, so every assignment notifies, including one with the
                // same index.
                selectedProfileIndex = value;
                OnPropertyChanged(nameof(ProfileSelectedItemIndex));
            }
        }

        private bool isScanUiVisible;
        public bool IsScanUIVisible
        {
            get => isScanUiVisible;
            set
            {
                // When true, the main side and top views are disabled, and they are enabled again
                // when false. IsBusinessCardQueueViewVisible toggles the same views, so whichever
                // of the two setters runs last decides their state.
                isScanUiVisible = value;

                WeltaTra.Views.MainSideView.UIEnabled(!isScanUiVisible);
                OnPropertyChanged(nameof(IsScanUIVisible));

                WeltaTra.Views.MainTopView.UIEnabled(!isScanUiVisible);
            }
        }

        private bool isAutoScanEnabled;
        public bool IsAutoScanEnabled
        {
            get => isAutoScanEnabled;
            set
            {
                // Like most flags here, this setter notifies on every assignment, whether or not
                // the value changed.
                isAutoScanEnabled = value;
                OnPropertyChanged(nameof(IsAutoScanEnabled));
            }
        }


        private bool isScanButtonEnabled;

        public bool IsScanButtonEnable
        {
            get => isScanButtonEnabled;
            set
            {
                isScanButtonEnabled = value;
                OnPropertyChanged(nameof(IsScanButtonEnable));
            }
        }


        private bool isScanDoneButtonEnabled;
        public bool IsScanDoneButtonEnabled
        {
            get => isScanDoneButtonEnabled;
            set
            {
                isScanDoneButtonEnabled = value;
                OnPropertyChanged(nameof(IsScanDoneButtonEnabled));
            }
        }

        private string profileSelectedItemText = string.Empty;
        public string ProfileSelectedItemText
        {
            get => profileSelectedItemText;
            set
            {
                profileSelectedItemText = value;
                OnPropertyChanged(nameof(ProfileSelectedItemText));
            }
        }

        private ImageSource profileSelectedItemIcon = (ImageSource)string.Empty;
        public ImageSource ProfileSelectedItemIcon
        {
            get => profileSelectedItemIcon;
            set
            {
                profileSelectedItemIcon = value;
                OnPropertyChanged(nameof(ProfileSelectedItemIcon));
            }
        }

        private ImageSource profileTypeSelectedItemIcon = (ImageSource)string.Empty;
        public ImageSource ProfileTypeSelectedItemIcon
        {
            get => profileTypeSelectedItemIcon;
            set
            {
                profileTypeSelectedItemIcon = value;
                OnPropertyChanged(nameof(ProfileTypeSelectedItemIcon));
            }
        }


        /// <summary>
        /// Default feed image names, which later assignments replace through the setters below.
        /// </summary>
        private string scannerDocumentFeedSource = ("label_empty_feed.png");
        public string ScannerDocumentFeedSource
        {
            get => scannerDocumentFeedSource;
            set
            {
                scannerDocumentFeedSource = value;
                OnPropertyChanged(nameof(ScannerDocumentFeedSource));
            }
        }

        private string scannerBizCardFeedFrontSource = ("BizCardScanner_Flatbed_S_empty.png");
        public string ScannerBizCardFeedFrontSource
        {
            get => scannerBizCardFeedFrontSource;
            set
            {
                scannerBizCardFeedFrontSource = value;
                OnPropertyChanged(nameof(ScannerBizCardFeedFrontSource));
            }
        }


        private string scannerIdCardFrontSource = "IDscanner_Front_N.png";
        public string ScannerIDCardFrontSource
        {
            get => scannerIdCardFrontSource;
            set
            {
                scannerIdCardFrontSource = value;
                OnPropertyChanged(nameof(ScannerIDCardFrontSource));
            }
        }

        private string scannerIdCardBackSource = "IDscanner_Front_N.png";
        public string ScannerIDCardBackSource
        {
            get => scannerIdCardBackSource;
            set
            {
                scannerIdCardBackSource = value;
                OnPropertyChanged(nameof(ScannerIDCardBackSource));
            }
        }

        private string scannerBizCardFeedBackSource = "BizCardScanner_Flatbed_S_empty.png";
        public string ScannerBizCardFeedBackSource
        {
            get => scannerBizCardFeedBackSource;
            set
            {
                scannerBizCardFeedBackSource = value;
                OnPropertyChanged(nameof(ScannerBizCardFeedBackSource));
            }
        }

        private string scannerBizCardFeedSource = "bizcardscanner_n_empty.png";
        public string ScannerBizCardFeedSource
        {
            get => scannerBizCardFeedSource;
            set
            {
                scannerBizCardFeedSource = value;
                OnPropertyChanged(nameof(ScannerBizCardFeedSource));
            }
        }


        /// <summary>
        /// Bound flag for two-sided business-card scanning. It is only stored and notified here.
        /// </summary>
        private bool isBizCardScanDuplex;

        public bool IsBizCardScanDuplex
        {
            get => isBizCardScanDuplex;
            set
            {
                isBizCardScanDuplex = value;
                OnPropertyChanged(nameof(IsBizCardScanDuplex));
            }
        }

        /// <summary>
        /// The three visibility flags below pick which scan panel is shown: business card, document
        /// or ID card.
        /// </summary>
        private bool isBizCardScanVisible;

        public bool IsBizCardScanVisible
        {
            get => isBizCardScanVisible;
            set
            {
                isBizCardScanVisible = value;
                OnPropertyChanged(nameof(IsBizCardScanVisible));
            }
        }

        private bool isDocumentScanVisible;

        public bool IsDocumentScanVisible
        {
            get => isDocumentScanVisible;
            set
            {
                isDocumentScanVisible = value;
                OnPropertyChanged(nameof(IsDocumentScanVisible));
            }
        }

        private bool isIdScanVisible;

        public bool IsIDScanVisible
        {
            get => isIdScanVisible;
            set
            {
                isIdScanVisible = value;
                OnPropertyChanged(nameof(IsIDScanVisible));
            }
        }

        private string scanFileName = ("A1A2A3");
        public string ScanFileName
        {
            get => scanFileName;
            set
            {
                // Only a real change is stored and notified. The new name is also copied into
                // GlobalSettings.ScanFileName, so that global setting follows this property.
                if (scanFileName != value)
                {
                    scanFileName = value;

                    WeltaTra.Core.GlobalSettings.ScanFileName = value;
                    OnPropertyChanged(nameof(ScanFileName));
                }
            }
        }


        private string totalScans = string.Empty;
        public string TotalScans
        {
            get => totalScans;
            set
            {
                // Notifies only when the text actually changes.
                if (totalScans != value)
                {
                    totalScans = value;
                    OnPropertyChanged(nameof(TotalScans));
                }
            }
        }


        /// <summary>
        /// Starts with the manual document-scan message from the language resources.
        /// </summary>
        private string lblScanMessageText = WeltaTra.Core.LanguageResourceManager.MSG_DOC_SCAN_MANUAL;
        public string LblScanMessageText
        {
            get => lblScanMessageText;
            set
            {
                // Notifies only when the text actually changes.
                if (lblScanMessageText != value)
                {
                    lblScanMessageText = value;
                    OnPropertyChanged(nameof(LblScanMessageText));
                }
            }
        }
        private bool isBusinessCardQueueViewVisible;
        public bool IsBusinessCardQueueViewVisible
        {
            get => isBusinessCardQueueViewVisible;
            set
            {
                // Disables the top and side views while the queue is shown, and enables them when
                // it is hidden.
                isBusinessCardQueueViewVisible = value;

                WeltaTra.Views.MainTopView.UIEnabled(!isBusinessCardQueueViewVisible);

                WeltaTra.Views.MainSideView.UIEnabled(!isBusinessCardQueueViewVisible);

                OnPropertyChanged(nameof(IsBusinessCardQueueViewVisible));
            }
        }

        public ScanViewModel()
        {
            // Services are resolved through the app's service provider rather than passed to the
            // constructor.
            scannerService = App.GetService<IScannerService>();

            // Subscribed before the first LoadInitialSettings call, so a profile refresh raised
            // from then on reloads the settings.
            WeltaTra.Core.ActionSingleton.Instance.RefreshProfile += LoadInitialSettings;

            // A blank or whitespace saved name keeps the default. A non-blank one is assigned
            // through ScanFileName, which also copies it into GlobalSettings.
            string fileName = QualaNor.DatabaseUtility.GetSystemSettings("ScanFileName");
            if (!string.IsNullOrWhiteSpace(fileName))
            {
                ScanFileName = fileName;
            }

            LoadInitialSettings();

            imageEditingService = App.GetService<IImageEditingService>();

            // These subscriptions route scanner status, auto-scanned images, auto-scan mode
            // changes and business-card queue requests into this view-model's handlers. Through
            // them, the singleton holds a reference to this instance.
            WeltaTra.Core.ActionSingleton.Instance.ScannerStatusChangeAction += ScannerStatusChange;

            WeltaTra.Core.ActionSingleton.Instance.AutoScanProcessAction += HandleScannedImage;

            WeltaTra.Core.ActionSingleton.Instance.AutoScanStatusChangeAction += RefreshScanMode;
            WeltaTra.Core.ActionSingleton.Instance.ShowBusinessCardQueuePopupAction += UpdateBusinessCardPopup;
            // Settings reload only when the activated license reports document scanning as
            // available. A false value does nothing.
            WeltaTra.Core.ActionSingleton.Instance.LicenseActivatedAction += async (isDocumentScanAvailable) =>
            {
                if (isDocumentScanAvailable)
                {
                    LoadInitialSettings();
                }
            };
        }

        /// <summary>
        /// Each read of a command property builds a new Command. This one runs OnScanDone.
        /// </summary>
        public System.Windows.Input.ICommand ScanStartCommand => new Microsoft.Maui.Controls.Command(OnScanDone);

        /// <summary>
        /// The "Next" button scans the next batch with the active profile.
        /// </summary>
        public System.Windows.Input.ICommand ScanNextCommand => new Microsoft.Maui.Controls.Command(OnBtnScanClicked);

        /// <summary>
        /// The "Done" button processes and saves what was scanned (documents, ID cards or business
        /// cards).
        /// </summary>
        public System.Windows.Input.ICommand ScanDoneCommand => new Microsoft.Maui.Controls.Command(async () => await AfterScanSuccess());

        /// <summary>
        /// Command&lt;object&gt; passes the binding's command parameter straight to SelectScanner.
        /// </summary>
        public System.Windows.Input.ICommand SelectScannerItemSelectCommand => new Microsoft.Maui.Controls.Command<object>(SelectScanner);
    }
}

/*
 * View-model state for the settings screen: bindable properties and commands, persistence of
 * several toggles to system settings, and activation of the ID-card and business-card licenses.
 * The constructor loads saved settings, then subscribes to three ActionSingleton callbacks
 * (license activation, scanner status, password update) so other screens can change this model.
 * Several setters persist to DatabaseUtility or invoke other ActionSingleton callbacks before
 * raising PropertyChanged, so a binding change can affect menus and stored settings. A successful
 * license activation stores a flag locally, posts it through SyncManager, and changes the button
 * text, which in turn drives menu and password-setting visibility.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Text.Json;
using System.Windows.Input;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.Services;
using WeltaTra.Views.Popups;
using PrinoDex;
using QualaNor;
using CommunityToolkit.Maui.Storage;
using BriveRen;
using SkiaSharp;
using Microsoft.Maui.Storage;
using LanreviaIDCard = ZenmeRen.Models.LanreviaIDCard;
using static WeltaTra.Models.CustomFilterModel;
using WeltaTra.Constants;

namespace WeltaTra.ViewModels;

public partial class SettingsViewModel : INotifyPropertyChanged
{
    /// <summary>
    /// Picker entries for the five supported languages; their order matters because the selected
    /// entry's position here is stored in App.LanguageSelectedIndex.
    /// </summary>
    private List<PickerOption<string, Language>> languagePickerOptions =
        [
            new ()
            {
                Text = LanguageResourceManager.LBL_ENGLISH,
                Value = Language.English,
            },
            new ()
            {
                Text = LanguageResourceManager.LBL_SPANISH,
                Value = Language.Spanish,
            },
            new ()
            {
                Text = LanguageResourceManager.LBL_FRENCH,
                Value = Language.French,
            },
            new ()
            {
                Text = LanguageResourceManager.LBL_ITALIAN,
                Value = Language.Italian,
            },
            new ()
            {
                Text = LanguageResourceManager.LBL_GERMAN,
                Value = Language.German,
            }
        ];
    /// <summary>
    /// Starts with a single placeholder entry whose Text and Value are both the "none" label, so
    /// the picker has a choice before any scanner is listed.
    /// </summary>
    private readonly ObservableCollection<PickerOption<string, string>> scannerSources = [new(){Text = LanguageResourceManager.LBL_NONE, Value = LanguageResourceManager.LBL_NONE }];

    /// <summary>
    /// The text fields start at the "off", "activate", English and "none" labels, which match the
    /// defaults of the fields they describe until LoadSettings changes them.
    /// </summary>
    private string autoFinishStatusText = LanguageResourceManager.LBL_OFF;
    private string bcsLicenseActiveButtonText = LanguageResourceManager.LBL_ACTIVATE;
    private string driverLicenseActiveButtonText = LanguageResourceManager.LBL_ACTIVATE;
    private string languageSelectedItemText = LanguageResourceManager.LBL_ENGLISH;
    private string scannerSourceSelectedItemText = LanguageResourceManager.LBL_NONE;
    private ProfileSettingsPopup? profileSettingsPopup;
    private CsvService? csvService;
    private IFolderPicker? folderPicker;
    private bool languageInitialized;
    private bool isScanEnabled;
    private bool toolTipStatus;
    private bool passwordSettingsEnabled;
    private bool autoFinishStatus;
    private int languageSelectedItemIndex;
    private int scannerSourceSelectedItemIndex;
    private bool isCheckForNewVersion;
    private PickerOption<string, Language>? languageItem;
    private PickerOption<string, string>? scannerSourceSelectedItem;

    /// <summary>
    /// LoadSettings runs before the subscriptions are attached, so callbacks cannot fire against a
    /// half-loaded model.
    /// </summary>
    public SettingsViewModel()
    {
        LoadSettings();
        folderPicker = App.GetService<IFolderPicker>();
        ActionSingleton.Instance.ActivateLicenseKeyAction += ActivateLicenseKey;
        UpdatePasswordSettings();
        csvService = new CsvService();
        ActionSingleton.Instance.ScannerStatusChangeAction += ScannerStatusChange;
        ActionSingleton.Instance.UpdatePasswordAction += UpdatePasswordSettings;
    }



    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// Each read of a command property builds a new Command instance around the named method.
    /// </summary>
    public ICommand PridaLioSetUpCommand => new Command(ApplySettingsAsync);
    public ICommand OpenProfileSettingCommand => new Command(LoadPopUpPage);
    public ICommand BCSLicenseCommand => new Command(ReloadScannerAsync);
    public ICommand DriverLicenseCommand => new Command(ValidateLicensesAsync);
    /// <summary>
    /// Exceptions are logged and swallowed, so the returned task always completes normally and
    /// callers learn the outcome only through the button text and stored settings.
    /// </summary>
    public async Task ActivateLicenseKey(MessageType messageType, LicenseType licenseType)
    {
        try
        {
            bool isSuccess = false;

            if (licenseType == LicenseType.Driver)
            {
                // Activation is attempted only while the button still shows the activate label;
                // otherwise this branch does nothing.
                if (DriverLicenseActiveButtonText == LanguageResourceManager.LBL_ACTIVATE)
                {
                    LanreviaIDCard.PdfPath = QualaNor.DatabaseUtility.GetSystemSettings(StringConstants.PdfPathForCamera);
                    // Environment preparation runs on the thread pool alongside a two-second
                    // delay, so this step takes at least two seconds even if preparation finishes
                    // sooner.
                    await Task.WhenAll(Task.Run(() => LanreviaIDCard.PrepairEnvironmentAsync()), Task.Delay(2000));
                    LanreviaIDCard.CheckEnvironment();
                    var (res, msg) = LanreviaIDCard.Activate(StringConstants.Key1, StringConstants.Key2, StringConstants.Key3, StringConstants.Key4);
                    // Both the activation result and the IsLicensed flag must be true; a true
                    // result with IsLicensed false is treated as a failure and shows msg.
                    if (res && LanreviaIDCard.IsLicensed)
                    {
                        isSuccess = true;
                        QualaNor.DatabaseUtility.SetSystemSettings(StringConstants.IdCardLicense, "1");
                        DriverLicenseActiveButtonText = LanguageResourceManager.LBL_DEACTIVATE;
                        // The PostAsync result is discarded, so a failed sync does not undo the
                        // local activation.
                        _ = await SyncManager.PostAsync(new Models.ASProfileHeader(), $"IdCardLicense", new { value = "1" });
                    }
                    else if (messageType == MessageType.Inapp)
                    {
                        // In-app requests use the enhanced alert; any other message type falls
                        // through to the standard alert with an OK button.
                        await App.Current.MainPage.DisplayEnhancedAlert(LanguageResourceManager.SC_ALERT, msg);
                    }
                    else
                        await App.Current.MainPage.DisplayAlertAsync(LanguageResourceManager.SC_ALERT, msg, LanguageResourceManager.SC_OK);
                }
            }
            else if (licenseType == LicenseType.Business)
            {
                // Success needs VerifyBcsLicense to return true and also a non-blank description;
                // a true result with an empty description shows the MSG_BCS1 alert.
                if (LicenseHelper.VerifyBcsLicense(StringConstants.KeyBCS, StringConstants.KDemoBCS,
                        out string description) && !string.IsNullOrWhiteSpace(description))
                {
                    isSuccess = true;
                    BcsLicenseActiveButtonText = @"Deactivate";
                    QualaNor.DatabaseUtility.SetSystemSettings(StringConstants.BcsLicense, @"Activated");
                    _ = await SyncManager.PostAsync(new Models.ASProfileHeader(), $"BcsLicense", new { value = "Activated" });
                }
                else if (messageType == MessageType.Inapp)
                {
                    await App.Current.MainPage.DisplayEnhancedAlert(LanguageResourceManager.SC_ALERT,
                        LanguageResourceManager.GetString(@"MSG_BCS1"));
                }
                else
                    await App.Current.MainPage.DisplayAlertAsync(LanguageResourceManager.SC_ALERT, LanguageResourceManager.GetString(@"MSG_BCS1"), LanguageResourceManager.SC_OK);
            }
        }
        catch (Exception e)
        {
            LanreviaLogHandler.LogHandler.LogError(e);
        }
    }

    public ICommand CalibrateYourScannerCommand => new Command(CalibrateScannerHelper.CalibrateYourScanner);
    public ICommand CleanCommand => new Command(OpenCleanScanPopup);

    public ICommand ResetAllCloudCredCommand => new Command(ResetCredentialss);
    public ICommand AddPdfFileToSearchCommand => new Command(BrowsePDFFolder);
    public ICommand ExportScanProfilesCommand => new Command(GetSelecetdOutPutFolder);
    public ICommand ImportScanProfilesCommand => new Command(GetImportSelecetdFolder);

    /// <summary>
    /// The null-conditional call means nothing happens if no navigation handler is registered.
    /// </summary>
    public ICommand AboutUsCommand => new Command(() => ActionSingleton.Instance.NavigateMenuFromSideBarAction?.Invoke(NavigationMenu.Help));
    /// <summary>
    /// Command&lt;object&gt; passes the binding's command parameter through to the handler.
    /// </summary>
    public ICommand LanguageItemSelectCommand => new Command<object>(LoadScannerSourcesAsync);
    public ICommand SelectScannerItemSelectCommand => new Command<object>(OnScannerSelected);
    public ICommand PasswordSettingsCommand => new Command(SetPasswordMode);
    public ICommand SwitchPasswordSettingsCommand => new Command(OnLogPasswordToggled);

    public string AutoFinishStatusText
    {
        get => autoFinishStatusText;
        set
        {
            autoFinishStatusText = value;
            OnPropertyChanged(nameof(AutoFinishStatusText));
        }
    }

    /// <summary>
    /// Setting this also shows or hides the business-card menu: any text other than the activate
    /// label counts as activated.
    /// </summary>
    public string BcsLicenseActiveButtonText
    {
        get => bcsLicenseActiveButtonText;
        set
        {
            bcsLicenseActiveButtonText = value;
            
            var updateBizCardMenuVisiblityAction = ActionSingleton.Instance.UpdateBizCardMenuVisiblityAction;
            updateBizCardMenuVisiblityAction?.Invoke(bcsLicenseActiveButtonText != LanguageResourceManager.LBL_ACTIVATE);
            
            OnPropertyChanged(nameof(BcsLicenseActiveButtonText));
        }
    }

    /// <summary>
    /// The ID-card menu and the password setting are both visible only while the text differs from
    /// the activate label, for example after activation sets it to the deactivate label.
    /// </summary>
    public string DriverLicenseActiveButtonText
    {
        get => driverLicenseActiveButtonText;
        set
        {
            driverLicenseActiveButtonText = value;
            IsPasswordSettingVisible = driverLicenseActiveButtonText != LanguageResourceManager.LBL_ACTIVATE;
            var updateIdCardMenuVisiblityAction = ActionSingleton.Instance.UpdateIdCardMenuVisiblityAction;
            updateIdCardMenuVisiblityAction?.Invoke(driverLicenseActiveButtonText != LanguageResourceManager.LBL_ACTIVATE);
            OnPropertyChanged(nameof(DriverLicenseActiveButtonText));
        }
    }

    private bool isPasswordSettingVisible;
    /// <summary>
    /// Guarded setters like this one raise PropertyChanged only when the value actually changes.
    /// </summary>
    public bool IsPasswordSettingVisible
    {
        get => isPasswordSettingVisible;
        set
        {
            if (isPasswordSettingVisible == value)
                return;
            isPasswordSettingVisible = value;
            OnPropertyChanged(nameof(IsPasswordSettingVisible));
        }
    }

    public bool IsScanEnabled
    {
        get => isScanEnabled;
        set
        {
            if (isScanEnabled == value)
                return;
            isScanEnabled = value;
            OnPropertyChanged(nameof(IsScanEnabled));
        }
    }


    /// <summary>
    /// A new value is written as "True" or "False"; PropertyChanged is raised even when the value
    /// is unchanged.
    /// </summary>
    public bool ToolTipStatus
    {
        get => toolTipStatus;
        set
        {
            if (toolTipStatus != value)
            {
                toolTipStatus = value;
                DatabaseUtility.SetSystemSettings(StringConstants.ToolTipStatus, value.ToString());
            }
            OnPropertyChanged(nameof(ToolTipStatus));
        }
    }


    /// <summary>
    /// Unlike the other toggles, this setter does not persist the value; UpdatePasswordSettings
    /// sets it from the stored settings.
    /// </summary>
    public bool PasswordSettingsEnabled
    {
        get => passwordSettingsEnabled;
        set
        {
            if (passwordSettingsEnabled != value)
            {
                passwordSettingsEnabled = value;
            }
            OnPropertyChanged(nameof(PasswordSettingsEnabled));
        }
    }

   

    /// <summary>
    /// Going from false to true stores "True", sets the field, and switches AutoFinishStatusText to
    /// the "on" label, which raises a separate notification before this one.
    /// </summary>
    public bool AutoFinishStatus
    {
        get => autoFinishStatus;
        set
        {
            if (autoFinishStatus != value)
            {
                DatabaseUtility.SetSystemSettings(StringConstants.AutoFinishStatus, value.ToString());
                autoFinishStatus = value;
                AutoFinishStatusText = value ? LanguageResourceManager.LBL_ON : LanguageResourceManager.LBL_OFF;
            }
            OnPropertyChanged(nameof(AutoFinishStatus));
        }
    }


    public string? LanguageSelectedItemText
    {
        get => languageSelectedItemText;
        set
        {
            languageSelectedItemText = value;
            OnPropertyChanged(nameof(LanguageSelectedItemText));
        }
    }


    public string? ScannerSourceSelectedItemText
    {
        get => scannerSourceSelectedItemText;
        set
        {
            scannerSourceSelectedItemText = value;
            OnPropertyChanged(nameof(ScannerSourceSelectedItemText));
        }
    }

    public int LanguageSelectedItemIndex { get => languageSelectedItemIndex; set { languageSelectedItemIndex = value; OnPropertyChanged(nameof(LanguageSelectedItemIndex)); } }
    public int ScannerSourceSelectedItemIndex { get => scannerSourceSelectedItemIndex; set { scannerSourceSelectedItemIndex = value; OnPropertyChanged(nameof(ScannerSourceSelectedItemIndex)); } }

    /// <summary>
    /// Storage and the analytics AutoUpdate flag are updated only on a change, but the field is
    /// assigned and PropertyChanged is raised every time.
    /// </summary>
    public bool IsCheckForNewVersion
    {
        get => isCheckForNewVersion; set
        {
            if (isCheckForNewVersion != value)
            {
                DatabaseUtility.SetSystemSettings(SettingConstants.IS_NEW_VERSION_CHECK, value.ToString());
                GlobalSettings.AppAnalytics.AutoUpdate = value;
            }
            isCheckForNewVersion = value;
            OnPropertyChanged(nameof(IsCheckForNewVersion));
        }
    }



    /// <summary>
    /// The field, App.LanguageSelectedIndex and the language application are all done inside a
    /// main-thread callback, so they run on the UI thread whichever thread sets the property.
    /// </summary>
    public PickerOption<string, Language>? LanguageSelectedItem
    {
        get => languageItem; set
        {
            if (languageItem == value)
                return;
            MainThread.BeginInvokeOnMainThread(() =>
            {
                languageItem = value;
                // IndexOf returns -1 if the value is not one of LanguagePickerOptions.
                App.LanguageSelectedIndex = LanguagePickerOptions.IndexOf(value!);
                ApplyLanguageSelectionAsync(languageItem);
            });
            OnPropertyChanged(nameof(LanguageSelectedItem));
        }
    }

    public List<PickerOption<string, Language>> LanguagePickerOptions
    {
        get => this.languagePickerOptions;
        private set => this.languagePickerOptions = value;
    }
    public ObservableCollection<PickerOption<string, string>> ScannerSources => this.scannerSources;


    /// <summary>
    /// Assigning null clears the selection but keeps the previous text and index, because both
    /// updates are skipped for null.
    /// </summary>
    public PickerOption<string, string>? ScannerSourceSelectedItem
    {
        get => scannerSourceSelectedItem;
        set
        {
            if (scannerSourceSelectedItem == value)
                return;
            scannerSourceSelectedItem = value;
            if (ScannerSourceSelectedItem != null)
                ScannerSourceSelectedItemText = ScannerSourceSelectedItem.Text;
            // IndexOf gives -1 for an option that is not in ScannerSources; the placeholder entry
            // gives 0.
            if (ScannerSourceSelectedItem != null) ScannerSourceSelectedItemIndex = ScannerSources.IndexOf(scannerSourceSelectedItem);

            OnPropertyChanged(nameof(ScannerSourceSelectedItem));
        }
    }

    /// <summary>
    /// A blank stored password always disables the setting; otherwise the flag must parse as a
    /// boolean, so "True" or "true" enables it while a missing or unparsable value disables it.
    /// </summary>
    public void UpdatePasswordSettings()
    {
        try
        {
            var pdfPassword = DatabaseUtility.GetSystemSettings(StringConstants.PdfPassword);
            if (string.IsNullOrWhiteSpace(pdfPassword))
                PasswordSettingsEnabled = false;
            else
                PasswordSettingsEnabled = bool.TryParse(DatabaseUtility.GetSystemSettings(StringConstants.PDFPasswordSettingOn), out var res) && res;
        }
        catch (Exception ex)
        {
            LanreviaLogHandler.LogHandler.LogError(ex);
        }
    }

    /// <summary>
    /// Raised through ActionSingleton.ScannerStatusChangeAction; because the setter is guarded,
    /// repeating the same status raises no notification.
    /// </summary>
    public void ScannerStatusChange(bool status)
    {
        IsScanEnabled = status;
    }
}

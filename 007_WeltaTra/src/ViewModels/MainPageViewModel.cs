/*
 * Tracks which of six screens (scan, search, settings, contacts, ID, help) is visible and exposes
 * each as a bindable flag, plus a loading flag. The constructor registers the instance as the
 * static current one, subscribes to the shared scanner reconnect action and runs the startup
 * licence check. NavigateView is the single place that switches screens. ResetAll reloads profiles
 * and then uses the current instance to return to the scan screen. Setters raise PropertyChanged
 * only on a real change, so bindings refresh just for actual transitions.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using BriveRen;
using LanreviaLogHandler;
using PrinoDex;
using WeltaTra.Constants;
using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.Utilities;

namespace WeltaTra.ViewModels;

public class MainPageViewModel : INotifyPropertyChanged
{
    /// <summary>
    /// Holds the most recently constructed instance and stays null until one exists, in which case
    /// ResetAll skips its navigation step.
    /// </summary>
    public static MainPageViewModel? CurrentInstance { get; private set; }

    public bool IsVisibleScanView
    {
        get => _IsVisibleScanView;
        set
        {
            // The equality guard keeps NavigateView from raising events for flags that already
            // hold the target value; navigating to Scan while on Scan raises none.
            if (_IsVisibleScanView != value)
            {
                _IsVisibleScanView = value;
                OnPropertyChanged(nameof(IsVisibleScanView));
            }
        }
    }

    public bool IsVisibleHelpView
    {
        get => _IsVisibleHelpView;
        set
        {
            if (_IsVisibleHelpView != value)
            {
                _IsVisibleHelpView = value;
                OnPropertyChanged(nameof(IsVisibleHelpView));
            }
        }
    }

    public bool IsVisibleSettingsView
    {
        get => _IsVisibleSettingsView;
        set
        {
            if (_IsVisibleSettingsView != value)
            {
                _IsVisibleSettingsView = value;
                OnPropertyChanged(nameof(IsVisibleSettingsView));
            }
        }
    }

    public bool IsVisibleSearchView
    {
        get => _IsVisibleSearchView;
        set
        {
            if (_IsVisibleSearchView != value)
            {
                _IsVisibleSearchView = value;
                OnPropertyChanged(nameof(IsVisibleSearchView));
            }
        }
    }

    public bool IsVisibleContactsView
    {
        get => _IsVisibleContactsView;
        set
        {
            if (_IsVisibleContactsView != value)
            {
                _IsVisibleContactsView = value;
                OnPropertyChanged(nameof(IsVisibleContactsView));
            }
        }
    }

    public bool IsVisibleIDView
    {
        get => _IsVisibleIDView;
        set
        {
            if (_IsVisibleIDView != value)
            {
                _IsVisibleIDView = value;
                OnPropertyChanged(nameof(IsVisibleIDView));
            }
        }
    }

    public bool IsLoading
    {
        get => _IsLoading;
        set
        {
            if (_IsLoading != value)
            {
                _IsLoading = value;
                OnPropertyChanged(nameof(IsLoading));
            }
        }
    }

    /// <summary>
    /// Scan starts visible so the first screen matches NavigationMenu.Scan before any navigation;
    /// the other flags start false.
    /// </summary>
    private bool _IsVisibleScanView = true;
    private bool _IsVisibleHelpView;
    private bool _IsVisibleSettingsView;
    private bool _IsVisibleSearchView;
    private bool _IsVisibleContactsView;
    private bool _IsVisibleIDView;
    private bool _IsLoading;
    private WeltaTra.Constants.NavigationMenu _activeNavigationMenu;

    /// <summary>
    /// Plain property with no change notification, so bindings to it do not refresh when
    /// NavigateView updates it.
    /// </summary>
    public WeltaTra.Constants.NavigationMenu ActiveNavigationMenu
    {
        get => _activeNavigationMenu; set => _activeNavigationMenu = value;
    }

    public MainPageViewModel()
    {
        // A later construction replaces this reference, but the handler subscribed by an earlier
        // instance stays attached to the shared action.
        CurrentInstance = this;
        ActionSingleton.Instance.ReconnectScannerAction += ReconnectScanner;
        // The called method contains no await, so its body runs to completion synchronously inside
        // the constructor; the discard only drops the finished task. Its exceptions are caught and
        // logged inside it.
        _ = ValidateStartupLicensingAsync();
    }

    /// <summary>
    /// After the settings were replaced: reloads the profiles, lets the scan screen pick them up and shows the
    /// start view again.
    /// </summary>
    public static void ResetAll()
    {
        // Profiles are reloaded before RefreshProfile is invoked so that subscribers read the new
        // ones.
        GlobalSettings.LoadProfiles(true);
        ActionSingleton.Instance.RefreshProfile?.Invoke();
        CurrentInstance?.NavigateView(NavigationMenu.Scan);
    }

    public WeltaTra.Constants.NavigationMenu NavigateView(WeltaTra.Constants.NavigationMenu navigationMenu)
    {
        try
        {
            // Each case sets exactly one flag true and the other five false. A value with no case,
            // such as None, changes no flags but is still stored as active and returned.
            switch (navigationMenu)
            {
                case NavigationMenu.Scan:
                    IsVisibleScanView = true;
                    IsVisibleSearchView = false;
                    IsVisibleSettingsView = false;
                    IsVisibleContactsView = false;
                    IsVisibleIDView = false;
                    IsVisibleHelpView = false;
                    break;
                case NavigationMenu.Search:
                    IsVisibleScanView = false;
                    IsVisibleSearchView = true;
                    IsVisibleSettingsView = false;
                    IsVisibleContactsView = false;
                    IsVisibleIDView = false;
                    IsVisibleHelpView = false;
                    break;
                case NavigationMenu.Settings:
                    IsVisibleScanView = false;
                    IsVisibleSearchView = false;
                    IsVisibleSettingsView = true;
                    IsVisibleContactsView = false;
                    IsVisibleIDView = false;
                    IsVisibleHelpView = false;
                    break;
                case NavigationMenu.Contacts:
                    IsVisibleScanView = false;
                    IsVisibleSearchView = false;
                    IsVisibleSettingsView = false;
                    IsVisibleContactsView = true;
                    IsVisibleIDView = false;
                    IsVisibleHelpView = false;
                    break;
                case NavigationMenu.ID:
                    IsVisibleScanView = false;
                    IsVisibleSearchView = false;
                    IsVisibleSettingsView = false;
                    IsVisibleContactsView = false;
                    IsVisibleIDView = true;
                    IsVisibleHelpView = false;
                    break;
                case NavigationMenu.Help:
                    IsVisibleScanView = false;
                    IsVisibleSearchView = false;
                    IsVisibleSettingsView = false;
                    IsVisibleContactsView = false;
                    IsVisibleIDView = false;
                    IsVisibleHelpView = true;
                    break;
            }
            ActiveNavigationMenu = navigationMenu;
            return navigationMenu;
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }
        // Reached only when an exception is thrown inside the try, for example by a
        // PropertyChanged handler running during one of the setters.
        return NavigationMenu.None;
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    protected virtual void OnPropertyChanged(string? propertyName)
    {
        if (PropertyChanged is null) return;
        PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// Auto-activates licensing at startup, then validates the existing business card and ID serial key files.
    /// </summary>
    private async Task ValidateStartupLicensingAsync()
    {
        try
        {
            // Activation runs before the serial key files are checked.
            GlobalUtility.LicenceAutoActivate();

            // Resolve serial key file paths
            var bizLicensePath = GlobalFunctions.GetLicenseCodePath(WeltaTraBizzCardConstants.BIZ_SERIAL_KEY_FILE_NAME);
            var idLicensePath = GlobalFunctions.GetLicenseCodePath(WeltaTraBizzCardConstants.ID_SERIAL_KEY_FILE_NAME);

            // Returns early only when both files are missing. If just one exists, the missing path
            // is still passed to ReadSerialKeyFromFile, and that licence is validated only if a
            // non-empty key comes back.
            if (!File.Exists(bizLicensePath) && !File.Exists(idLicensePath))
            {
                return;
            }

            string bizSerialKey = LicenseComponent.ReadSerialKeyFromFile(bizLicensePath);
            string idSerialKey = LicenseComponent.ReadSerialKeyFromFile(idLicensePath);

            // An empty key leaves IsBizLicenseValid at its previous value instead of setting it
            // false.
            if (!string.IsNullOrEmpty(bizSerialKey))
            {
                bool pass = LicenseComponent.ValidateLicense(bizLicensePath, LicenseType.BizCard, bizSerialKey, true);
                // The check is retried with the last argument false, so the flag is true if either
                // call passes.
                if (!pass) pass = LicenseComponent.ValidateLicense(bizLicensePath, LicenseType.BizCard, bizSerialKey, false);
                GlobalSettings.IsBizLicenseValid = pass;
            }

            if (!string.IsNullOrEmpty(idSerialKey))
            {
                bool pass = LicenseComponent.ValidateLicense(idLicensePath, LicenseType.ID, idSerialKey, true);
                // Uses the same two-attempt rule as the business card licence, applied to the ID
                // file and licence type.
                if (!pass) pass = LicenseComponent.ValidateLicense(idLicensePath, LicenseType.ID, idSerialKey, false);
                GlobalSettings.IsIdLicenseValid = pass;
            }
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }
    }

    /// <summary>
    /// Closes the scanner interface when a reconnect is requested while the scanner is connected.
    /// </summary>
    private async void ReconnectScanner()
    {
        try
        {
            // Acts only when the scanner reports SCANNER_READY; in any other state the request
            // does nothing.
            if (App.GetService<IScannerService>().GetCurrentState() == SCANNER_STATE.SCANNER_READY)
            {
                // CloseInterface runs on a thread-pool thread so the calling thread is not blocked
                // while the interface closes. Because the method is async void, the caller cannot
                // observe failures, so they are caught and logged here.
                await Task.Run(() => App.GetService<IScannerService>().CloseInterface());
            }
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }
    }
}

/*
 * Runs the settings screen's commands for this partial view model. It loads stored settings into
 * the bound properties, saves language and scanner choices, activates or deactivates the business
 * and driver licenses, and imports, exports or resets settings through CSV. LoadSettings is the
 * common refresh step; the reset and import handlers call it after the stored values change, so
 * the bound properties match them again. The handlers share the languageInitialized flag, the
 * static IsLoading flag on the main page view model, and GlobalUtility's MainPopup and
 * ScanCompleted members. Each async void handler wraps its body in a try/catch that logs, so no
 * exception leaves it.
 */
using LanreviaLogHandler;
using WeltaTra.BindingConverters;
using WeltaTra.Constants;
using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.Utilities;
using WeltaTra.Views.Popups;
using PrinoDex;
using QualaNor;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using SkiaSharp;
using System.ComponentModel;
using System.IO;
using System.Text.Json;

namespace WeltaTra.ViewModels;

public partial class SettingsViewModel : INotifyPropertyChanged
{
    /// <summary>
    /// Reads stored settings into the bound properties and picks a working scanner. The reset and
    /// import handlers below call it again after the stored values change.
    /// </summary>
    private void LoadSettings()
    {
        try
        {
            bool autoUpdate;
            // A missing or unparsable value turns the check on: null or "abc" fails bool.TryParse
            // and yields true, while "False" yields false. The result is also copied into the
            // analytics record.
            IsCheckForNewVersion = bool.TryParse(DatabaseUtility.GetSystemSettings(SettingConstants.IS_NEW_VERSION_CHECK), out autoUpdate) ? autoUpdate : true;
            GlobalSettings.AppAnalytics.AutoUpdate = IsCheckForNewVersion;  
            // Captions follow license validity: a valid license offers Deactivate, otherwise
            // Activate. The license handlers below set the same captions after a deactivation.
            BcsLicenseActiveButtonText = GlobalSettings.IsBizLicenseValid
                ? LanguageResourceManager.LBL_DEACTIVATE
                : LanguageResourceManager.LBL_ACTIVATE;
            DriverLicenseActiveButtonText = GlobalSettings.IsIdLicenseValid
                ? LanguageResourceManager.LBL_DEACTIVATE
                : LanguageResourceManager.LBL_ACTIVATE;
            // Only a null value falls back to BOOL_TRUE; any stored string, including one blanked
            // by ClearSavedSettings, goes to StringToBool as it is.
            var toolTipValue = DatabaseUtility.GetSystemSettings(SettingConstants.TOOLTIP) ?? BoolConstants.BOOL_TRUE;
            ToolTipStatus = GlobalUtility.StringToBool(toolTipValue);
            var autoFinishValue = DatabaseUtility.GetSystemSettings(SettingConstants.AUTO_FINISH) ?? BoolConstants.BOOL_TRUE;
            AutoFinishStatus = GlobalUtility.StringToBool(autoFinishValue);
            // int.TryParse leaves language at 0 when the value is missing, blank or not a number,
            // so the Language value 0 is looked up. If no option holds the stored value, the first
            // picker option is used.
            int language = 0;
            int.TryParse(DatabaseUtility.GetSystemSettings(SettingConstants.LANGUAGE), out language);
            // languageInitialized is true only while the three language properties are set here.
            // The language handler reads this flag to decide whether to offer the language sheet.
            languageInitialized = true;
            LanguageSelectedItem = LanguagePickerOptions.Where(x => x.Value == (Language)language).FirstOrDefault() ?? LanguagePickerOptions[0];
            LanguageSelectedItemText = languageItem.Text;
            LanguageSelectedItemIndex = LanguagePickerOptions.IndexOf(LanguageSelectedItem);
            languageInitialized = false;
            // When the scanner service reports no sources, ScannerSources keeps its previous
            // entries and no scanner is chosen or reconnected.
            var scannerSources = App.GetService<IScannerService>().GetSources();
            string selectedScanner = GlobalSettings.SelectedScanner;
            bool isScannerIntialized = false;
            if (scannerSources.Any())
            {
                ScannerSources.Clear();
                foreach (ScannerSourceInfo source in scannerSources)
                {
                    // Entries with a null source, or a blank name or identifier, are skipped, so
                    // they never reach the picker and are never tried for reconnection.
                    if (source != null && !string.IsNullOrWhiteSpace(source.SourceName) && !string.IsNullOrWhiteSpace(source.Source))
                    {
                        PickerOption<string, string> scanner = new()
                        {
                            Text = source.SourceName ?? string.Empty,
                            Value = source.Source ?? string.Empty,
                        };
                        // The stored scanner matches case-insensitively, so "Scan-A" and "scan-a"
                        // count as the same device. A match becomes the selected item even if the
                        // reconnect fails.
                        if (!string.IsNullOrWhiteSpace(selectedScanner) && scanner.Value.Equals(selectedScanner, StringComparison.OrdinalIgnoreCase))
                        {
                            ScannerSourceSelectedItem = scanner;
                            isScannerIntialized = GlobalUtility.ReConnectScanner(scanner.Value);
                        }
                        ScannerSources.Add(scanner);
                    }
                }
                // Fallback: each listed scanner is tried in picker order, and the first that
                // reconnects becomes both the selection and the stored scanner. Example: with
                // sources A, B and C, where the saved B fails and C reconnects, the loop tries A,
                // then B, then C, and selects C.
                if (!isScannerIntialized)
                {
                    foreach (var scanner in ScannerSources)
                    {
                        isScannerIntialized = GlobalUtility.ReConnectScanner(scanner.Value);
                        if (isScannerIntialized)
                        {
                            ScannerSourceSelectedItem = scanner;
                            GlobalSettings.SelectedScanner = ScannerSourceSelectedItem.Value;
                            break;
                        }
                    }
                    // Reached only when nothing reconnected and no scanner was saved; the first
                    // picker entry is selected without a connection. A saved scanner that failed
                    // to reconnect stays selected.
                    if (string.IsNullOrWhiteSpace(GlobalSettings.SelectedScanner))
                    {
                        ScannerSourceSelectedItem = ScannerSources[0];
                        GlobalSettings.SelectedScanner = ScannerSourceSelectedItem.Value;
                    }
                }
                // The scanners-used list is refreshed once per load, after the picker has been
                // rebuilt.
                GlobalSettings.ZohoService.UpdateScannersUsedList();
            }
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }
    }

    /// <summary>
    /// Reports processed/max as a fraction, so 3 of 12 reports 0.25. A null progress or a max of 0
    /// or less reports nothing, which also avoids dividing by zero.
    /// </summary>
    private static void ReportProgress(IProgress<double>? progress, int processed, int max)
    {
        if (progress != null && max > 0)
        {
            progress.Report((double)processed / max);
        }
    }

    /// <summary>
    /// Blanks each listed key by writing an empty string. SELECTED_SCANNER and IS_NEW_VERSION_CHECK
    /// are not in the list and keep their values. A failure part way through is logged, and the
    /// keys written before it stay blanked.
    /// </summary>
    private void ClearSavedSettings()
    {
        try
        {
            DatabaseUtility.SetSystemSettings(SettingConstants.ANDROID_ISSUE_AVOIDANCE, string.Empty);
            DatabaseUtility.SetSystemSettings(SettingConstants.AUTO_FINISH, string.Empty);
            DatabaseUtility.SetSystemSettings(SettingConstants.AUTO_PROCESS_BUSINESS, string.Empty);
            DatabaseUtility.SetSystemSettings(SettingConstants.AUTO_PROCESS_DELIVERY, string.Empty);
            DatabaseUtility.SetSystemSettings(SettingConstants.AUTO_PROCESS_ID, string.Empty);
            DatabaseUtility.SetSystemSettings(SettingConstants.AUTO_PROCESS_INVOICE, string.Empty);
            DatabaseUtility.SetSystemSettings(SettingConstants.AUTO_SCAN, string.Empty);
            DatabaseUtility.SetSystemSettings(SettingConstants.AUTO_SCAN_TIMER, string.Empty);
            DatabaseUtility.SetSystemSettings(SettingConstants.BIZ_JSON, string.Empty);
            DatabaseUtility.SetSystemSettings(SettingConstants.COLOR_MODE, string.Empty);
            DatabaseUtility.SetSystemSettings(SettingConstants.CROP_SCAN, string.Empty);
            DatabaseUtility.SetSystemSettings(SettingConstants.DIMENSION_IN_DPI, string.Empty);
            DatabaseUtility.SetSystemSettings(SettingConstants.DOUBLE_FEED_DETECTION, string.Empty);
            DatabaseUtility.SetSystemSettings(SettingConstants.FEEDER_AUTO_STRAIGHTENING, string.Empty);
            DatabaseUtility.SetSystemSettings(SettingConstants.GROUP_DUPLEX_PAGES, string.Empty);
            DatabaseUtility.SetSystemSettings(SettingConstants.ID_CARD_ORIENTATION, string.Empty);
            DatabaseUtility.SetSystemSettings(SettingConstants.ID_MERGE_FRONT_AND_BACK, string.Empty);
            DatabaseUtility.SetSystemSettings(SettingConstants.LANGUAGE, string.Empty);
            DatabaseUtility.SetSystemSettings(SettingConstants.MULTI_PAGE_TYPE, string.Empty);
            DatabaseUtility.SetSystemSettings(SettingConstants.RESULT_FOLDER, string.Empty);
            DatabaseUtility.SetSystemSettings(SettingConstants.SKIP_BLANK_PAGES, string.Empty);
            DatabaseUtility.SetSystemSettings(SettingConstants.TOOLTIP, string.Empty);
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }
    }

    /// <summary>
    /// Blanks the stored settings without asking and without reloading the bound properties. The
    /// reset handler below is the path that also reloads them.
    /// </summary>
    private void OnClearSettingsClicked(object? parameter)
    {
        ClearSavedSettings();
    }

    protected virtual void OnPropertyChanged(string propertyName)
    {
        // The delegate is copied once so that the null check and the call use the same subscriber
        // list, even if a handler is removed in between.
        var handler = PropertyChanged;
        if (handler == null)
        {
            return;
        }
        handler(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// Handles a language choice: it moves the chosen option to the front of the given list, saves
    /// it, and passes it to the profile popup's view model. While languageInitialized is set, it
    /// may also offer a language sheet and restart the UI. Unless a restart return is taken,
    /// LanguageSelectedItemIndex is put back to its value on entry.
    /// </summary>
    private async void LoadScannerSourcesAsync(object? parameter)
    {
        try
        {
            // Holds a weak reference to the profile popup's view model. If there is no popup, or
            // its binding context is another type, the target is null and TryGetTarget below
            // returns false.
            var profile = new WeakReference<ProfileSettingsViewModel>(profileSettingsPopup?.BindingContext as ProfileSettingsViewModel);
            int backupIndex = LanguageSelectedItemIndex;
            int selectedIndex = 0;
            if (parameter != null)
            {
                // Any other parameter type skips all language work and only restores the index.
                if (parameter is ValueTuple<SelectionChangedEventArgs, List<PickerOption<string, Language>>> param)
                {
                    var args = param.Item1;

                    var languages = param.Item2;
                    if (args.CurrentSelection != null && args.CurrentSelection.Any())
                    {
                        if (args.CurrentSelection[0] is PickerOption<string, Language> item)
                        {
                            // Remove followed by Insert at 0 moves the selection to the front of
                            // the caller's list, so the list passed in is changed. With [English,
                            // German, French] and French selected, it becomes [French, English,
                            // German].
                            languages.Remove(item);
                            LanguageSelectedItemText = item.Text;
                            languages.Insert(0, item);
                        }
                    }
                    // Looks up the option by its display text, then saves its value to system settings.
                    foreach (var processItem in languages)
                    {
                        if (LanguageSelectedItemText == processItem.Text)
                        {
                            LanguageSelectedItem = processItem ?? languages[0];
                            // The enum value is stored as its integer text, the form that
                            // LoadSettings parses back with int.TryParse.
                            DatabaseUtility.SetSystemSettings(SettingConstants.LANGUAGE, ((int)LanguageSelectedItem.Value).ToString());
                            break;
                        }
                        selectedIndex++;
                    }
                    // When the profile view model is still alive, it receives the selection and
                    // refreshes itself; otherwise the current language is updated directly.
                    if (profile.TryGetTarget(out ProfileSettingsViewModel? viewmodel))
                    {
                        viewmodel.LanguageSelectedItem = LanguageSelectedItem;
                        viewmodel.LanguageSelectedItemText = LanguageSelectedItemText;
                        await viewmodel.RefreshSettings();
                    }
                    else
                    {
                        GlobalUtility.UpdateCurrentLanguage();
                    }
                    // languageInitialized is true only while LoadSettings sets the language
                    // properties, so this branch runs only for a call made inside that window and
                    // only when the check returns false. Clearing the flag first stops a second
                    // sheet in the same window.
                    if (languageInitialized && !GlobalUtility.CheckForInvalidLanguage(LanguageSelectedItem.Value))
                    {
                        languageInitialized = false;
                        // An empty result from a cancelled sheet skips the save and the restart,
                        // leaving the earlier selection in place.
                        string language = await DisplayLanguageChangedWarningMessage();
                        if (!string.IsNullOrWhiteSpace(language))
                        {
                            // The picked text is matched trimmed and case-insensitively against
                            // the options, falling back to the first option. The result is saved
                            // in the same integer form as above.
                            LanguageSelectedItem = LanguagePickerOptions.Where(x => !string.IsNullOrWhiteSpace(x.Text) && x.Text.Trim().Equals(language.Trim(), StringComparison.OrdinalIgnoreCase)).FirstOrDefault() ?? LanguagePickerOptions[0];
                            DatabaseUtility.SetSystemSettings(SettingConstants.LANGUAGE, ((int)LanguageSelectedItem.Value).ToString());
                            if (profile.TryGetTarget(out ProfileSettingsViewModel? viewmodel2))
                            {
                                viewmodel2.LanguageSelectedItem = LanguageSelectedItem;
                                await viewmodel2.RefreshSettings();
                            }
                            // Language, theme and the IsLanguageChanged flag are updated before
                            // the restart check, so they take effect even when no restart follows.
                            await GlobalUtility.UpdateCurrentLanguage();
                            GlobalUtility.ChangeApplicationTheme();
                            GlobalUtility.IsLanguageChanged = true;
                            // A language that fails the check restarts the UI: navigation pages
                            // are cleared, popups are closed and the start screen is shown. Both
                            // outcomes return before the index is restored.
                            if (!GlobalUtility.CheckForInvalidLanguage(LanguageSelectedItem.Value))
                            {
                                try
                                {
                                    GlobalUtility.ClearNavigationPages(true);
                                    await GlobalUtility.CloseAllPopupsAsync();
                                    await GlobalUtility.ShowLoginPage();
                                    return;
                                }
                                catch (Exception ex)
                                {
                                    LogHandler.LogError(ex);
                                    return;
                                }
                            }
                        }
                    }
                }
            }
            LanguageSelectedItemIndex = backupIndex;
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }
    }

    /// <summary>
    /// Asks for a language from LanguagePickerOptions and returns the chosen text, or an empty
    /// string when the sheet is cancelled.
    /// </summary>
    private async Task<string> DisplayLanguageChangedWarningMessage()
    {
        // Passing null as the destruction argument shows the sheet with only Cancel and the
        // language texts as buttons.
        string? choice = await App.MainPage.DisplayActionSheetAsync(
            LanguageResourceManager.LBL_LANGUAGE,
            LanguageResourceManager.LBL_CANCEL,
            null,
            LanguagePickerOptions.Select(x => x.Text).ToArray());
        // A null, empty or Cancel answer becomes an empty string, which the caller treats as no
        // choice.
        return string.IsNullOrEmpty(choice) || choice == LanguageResourceManager.LBL_CANCEL ? string.Empty : choice;
    }

    private void OnScannerSelected(object? parameter)
    {
        try
        {
            // IsLoading acts as a reentrancy guard; a parameter that is not a scanner option
            // returns before the flag is set.
            if (MainPageViewModel.CurrentInstance.IsLoading || parameter is not PickerOption<string, string> item)
            {
                return;
            }
            // IsLoading is the main page view model's shared flag. It is set around the save so
            // that a second selection arriving meanwhile is ignored, and the catch clears it so a
            // failed save does not block later selections.
            MainPageViewModel.CurrentInstance.IsLoading = true;
            ScannerSourceSelectedItem = item;
            // The choice goes to both GlobalSettings.SelectedScanner, which LoadSettings reads,
            // and the stored SELECTED_SCANNER setting.
            GlobalSettings.SelectedScanner = ScannerSourceSelectedItem.Value;
            DatabaseUtility.SetSystemSettings(SettingConstants.SELECTED_SCANNER, ScannerSourceSelectedItem.Value);
            MainPageViewModel.CurrentInstance.IsLoading = false;
        }
        catch (Exception ex)
        {
            MainPageViewModel.CurrentInstance.IsLoading = false;
            LogHandler.LogError(ex);
        }
    }

    /// <summary>
    /// Opens the settings help page; errors from the launch are logged.
    /// </summary>
    private async void ApplySettingsAsync(object? parameter)
    {
        try
        {
            await GlobalUtility.OpenUri(HelpConstants.SETTINGS);
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }
    }

    /// <summary>
    /// Only shows the login page; nothing is saved here.
    /// </summary>
    private async void SaveLanguageAsync(object? parameter)
    {
        try
        {
            await GlobalUtility.ShowLoginPage();
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }
    }

    /// <summary>
    /// Toggles the business license. Without an internet connection it returns with no message. A
    /// valid license is offered for deactivation after a Yes/No confirmation; otherwise the
    /// activation popup is shown.
    /// </summary>
    private async void ReloadScannerAsync()
    {
        try
        {
            if (!GlobalUtility.CheckInternetConnection())
            {
                return;
            }
            if (GlobalSettings.IsBizLicenseValid)
            {
                var result = await GlobalUtility.Current.MainPage!.DisplayAlertAsync(LanguageResourceManager.MSG_BUSINESS_LICENSE,
                     LanguageResourceManager.MSG_REALLY_WANNA_DEACTIVATE_BUSINESS_LICENSE, LanguageResourceManager.LBL_YES, LanguageResourceManager.LBL_NO);
                if (result)
                {
                    LoadingPopup loadingPopup = new(LanguageResourceManager.MSG_LOADING, true);
                    await GlobalUtility.ShowPopupAsync(loadingPopup);
                    var removeBizLicenseTask = GlobalUtility.RemoveBizLicenseAsync();
                    // The removal races a 20000 ms (20-second) delay, and the loading popup closes
                    // whichever finishes first. A removal still running after the timeout is not
                    // awaited further.
                    var taskResult = await Task.WhenAny(removeBizLicenseTask, Task.Delay(20000));
                    await loadingPopup.CloseAsync();
                    var statusMessage = "";
                    // ReferenceEquals tells which task won. When the removal won, reading Result
                    // does not block because the task has already completed; a faulted removal
                    // throws here and the outer catch logs it.
                    if (ReferenceEquals(taskResult, removeBizLicenseTask))
                    {
                        // A true and a false result both clear the license settings and reset the
                        // caption; they differ only in the message shown.
                        if (removeBizLicenseTask.Result)
                        {
                            statusMessage = LanguageResourceManager.MSG_BUSINESS_LICENSE_SUCCESSFULLY_DEACTIVATED;
                            GlobalUtility.ClearLicenseSettings();
                            BcsLicenseActiveButtonText = LanguageResourceManager.LBL_ACTIVATE;
                        }
                        else
                        {
                            statusMessage = LanguageResourceManager.MSG_ACTIVE_APPLICATION_NOT_FOUND;
                            GlobalUtility.ClearLicenseSettings();
                            BcsLicenseActiveButtonText = LanguageResourceManager.LBL_ACTIVATE;
                        }
                    }
                    else
                    {
                        // On timeout the caption changes and the deactivated message is shown, but
                        // ClearLicenseSettings is not called.
                        statusMessage = LanguageResourceManager.MSG_BUSINESS_LICENSE_SUCCESSFULLY_DEACTIVATED;
                        BcsLicenseActiveButtonText = LanguageResourceManager.LBL_ACTIVATE;
                    }
                    // Only the current app type's expiry date is blanked: LicenseExpiryDate when
                    // IsCurrentAppBusinessCard is set, DocumentLicenseExpiryDate when
                    // IsCurrentAppDocument is set, and neither otherwise.
                    if (GlobalUtility.IsCurrentAppBusinessCard)
                    {
                        GlobalSettings.AppAnalytics.LicenseExpiryDate = string.Empty;
                    }
                    else if (GlobalUtility.IsCurrentAppDocument)
                    {
                        GlobalSettings.AppAnalytics.DocumentLicenseExpiryDate = string.Empty;
                    }
                    // After the toast, the main popup closes and IsLicenseUpdated is set. After a
                    // one-second pause the route is registered and the shell goes to the tabbed
                    // home, so the screens rebuild under the changed license.
                    BindingConverters.VisibilityMapConverter.Main.ClearNavigationPages(false);
                    var toast = Toast.Make(statusMessage, ToastDuration.Long, 14);
                    await toast.Show();
                    await (GlobalUtility.MainPopup?.CloseAsync()!);
                    GlobalUtility.IsLicenseUpdated = true;
                    await Task.Delay(TimeSpan.FromSeconds(1));
                    Routing.RegisterRoute(nameof(MainPage), typeof(MainPage));
                    await Shell.Current.GoToAsync("//TabbedHome");
                }
                // A No answer also returns here, so the activation popup is never shown while the
                // license is valid.
                return;
            }
            // A refused online activation goes on to the registration popup: retry, or register by key.
            if (await ShowLicensePopupAsync(new ActivateBizLicenseKeyPopup()) == LicenseResult.Failure)
                await ActivateLicense(MessageType.BusinessActivation, BriveRen.LicenseType.Business);
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }
    }

    /// <summary>
    /// Follows the same flow as the business license handler, applied to the license checked
    /// through IsIdLicenseValid: confirmation, a 20-second race, a message, then navigation home.
    /// </summary>
    private async void ValidateLicensesAsync()
    {
        try
        {
            if (!GlobalUtility.CheckInternetConnection())
            {
                return;
            }
            if (GlobalSettings.IsIdLicenseValid)
            {
                var result = await GlobalUtility.Current.MainPage!.DisplayAlertAsync(LanguageResourceManager.MSG_DRIVER_LICENSE,
                     LanguageResourceManager.MSG_REALLY_WANNA_DEACTIVATE_DRIVER_LICENSE, LanguageResourceManager.LBL_YES, LanguageResourceManager.LBL_NO);
                if (result)
                {
                    LoadingPopup loadingPopup = new(LanguageResourceManager.MSG_LOADING, true);
                    await GlobalUtility.ShowPopupAsync(loadingPopup);
                    var removeIdLicenseTask = GlobalUtility.RemoveIdLicenseAsync();
                    var taskResult = await Task.WhenAny(removeIdLicenseTask, Task.Delay(20000));
                    await loadingPopup.CloseAsync();
                    var statusMessage = "";
                    if (ReferenceEquals(taskResult, removeIdLicenseTask))
                    {
                        if (removeIdLicenseTask.Result)
                        {
                            statusMessage = LanguageResourceManager.MSG_DRIVER_LICENSE_SUCCESSFULLY_DEACTIVATED;
                            GlobalUtility.ClearLicenseSettings();
                            DriverLicenseActiveButtonText = LanguageResourceManager.LBL_ACTIVATE;
                        }
                        else
                        {
                            statusMessage = LanguageResourceManager.MSG_ACTIVE_APPLICATION_NOT_FOUND;
                            GlobalUtility.ClearLicenseSettings();
                            DriverLicenseActiveButtonText = LanguageResourceManager.LBL_ACTIVATE;
                        }
                    }
                    else
                    {
                        statusMessage = LanguageResourceManager.MSG_DRIVER_LICENSE_SUCCESSFULLY_DEACTIVATED;
                        DriverLicenseActiveButtonText = LanguageResourceManager.LBL_ACTIVATE;
                    }
                    // Only when IsCurrentAppIDCard is set is LicenseExpiryDate blanked; there is
                    // no branch for the document expiry date here.
                    if (GlobalUtility.IsCurrentAppIDCard)
                    {
                        GlobalSettings.AppAnalytics.LicenseExpiryDate = string.Empty;
                    }
                    BindingConverters.VisibilityMapConverter.Main.ClearNavigationPages(false);
                    var toast = Toast.Make(statusMessage, ToastDuration.Long, 14);
                    await toast.Show();
                    await (GlobalUtility.MainPopup?.CloseAsync()!);
                    GlobalUtility.IsLicenseUpdated = true;
                    await Task.Delay(TimeSpan.FromSeconds(1));
                    Routing.RegisterRoute(nameof(MainPage), typeof(MainPage));
                    await Shell.Current.GoToAsync("//TabbedHome");
                }
                return;
            }
            // As with the business license, a Failure result goes on to activation with the driver
            // message and license type.
            if (await ShowLicensePopupAsync(new ActivateDriverLicenseKeyPopup()) == LicenseResult.Failure)
                await ActivateLicense(MessageType.DriverActivation, BriveRen.LicenseType.Driver);
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }
    }

    /// <summary>
    /// Resets settings after a confirmation. It blanks the stored keys and reloads them from the
    /// CSV settings. On success it refreshes the bound properties and re-runs the main page reset
    /// and custom-filter updates behind a loading popup.
    /// </summary>
    private async void SyncLicenseStatusAsync(object? parameter)
    {
        try
        {
            var resetResult = await GlobalUtility.Current.MainPage!.DisplayAlertAsync(string.Empty,
                                LanguageResourceManager.MSG_RESET_SETTINGS,
                                LanguageResourceManager.LBL_YES,
                                LanguageResourceManager.LBL_NO);
            if (resetResult)
            {
                LoadingPopup popup = new(LanguageResourceManager.MSG_PLEASE_WAIT);
                await GlobalUtility.ShowPopupAsync(popup);
                // Keys are blanked first and the CSV load runs next. The wait popup is then closed
                // through MainPopup, whatever the load returned.
                ClearSavedSettings();
                var isSuccess = await AuthenticationAndSettingsHandler.LoadCSVSettingsAsync();
                var popup2 = GlobalUtility.MainPopup;
                if (popup2 != null)
                {
                    await popup2.CloseAsync();
                }
                if (isSuccess)
                {
                    // A successful load is followed by a 400 ms pause before reloading. A failed
                    // load waits 200 ms and skips both the reload and the reset.
                    await Task.Delay(TimeSpan.FromMilliseconds(400));
                    try
                    {
                        LoadSettings();
                        // These four notifications are raised explicitly after LoadSettings, so
                        // the bindings read the reloaded values.
                        this.OnPropertyChanged(nameof(IsCheckForNewVersion));
                        this.OnPropertyChanged(nameof(ToolTipStatus));
                        this.OnPropertyChanged(nameof(AutoFinishStatus));
                        this.OnPropertyChanged(nameof(LanguageSelectedItem));
                        GlobalUtility.CloseLocalBackUpFile();
                    }
                    catch (IOException ex)
                    {
                        // Logging an IOException here lets the reset go on to the filter updates;
                        // any other exception type leaves through the outer catch and ends the
                        // reset.
                        LogHandler.LogError(ex);
                    }
                    // The completion source turns the ScanCompleted event into an awaitable task:
                    // the handler closes the loading popup and completes it, and TrySetResult
                    // ignores any second raise.
                    var taskCompletionSource = new TaskCompletionSource();
                    LoadingPopup loadingPopup = new(false);
                    // The handler is removed once the reset has finished, so each reset leaves
                    // the shared ScanCompleted event as it found it.
                    EventHandler scanCompleted = async (sender, e) =>
                    {
                        await loadingPopup.CloseAsync();
                        taskCompletionSource.TrySetResult();
                    };
                    // The handler is attached before the popup is shown and the background work
                    // starts, so the raise at the end of that work cannot be missed.
                    GlobalUtility.ScanCompleted += scanCompleted;
                    await GlobalUtility.ShowPopupAsync(loadingPopup);
                    MainPageViewModel.ResetAll();
                    // The custom-filter updates run off the UI thread. Raising ScanCompleted when
                    // they finish, or when one throws, closes the loading popup and completes the
                    // awaited task.
                    _ = Task.Run(() =>
                    {
                        try
                        {
                            // Sort options are updated before filter options, and each result
                            // string is logged in that order.
                            string result = CustomFilterHandler.UpdateDefaultSortOptionsForCustomFilters();
                            LogHandler.Log(result);
                            result = CustomFilterHandler.UpdateDefaultFilterOptionsForCustomFilters();
                            LogHandler.Log(result);
                        }
                        catch (Exception ex)
                        {
                            LogHandler.LogError(ex);
                        }
                        finally
                        {
                            GlobalUtility.ScanCompleted?.Invoke(null, EventArgs.Empty);
                        }
                    });
                    // Waits until ScanCompleted is raised. A raise of the event from elsewhere
                    // while waiting completes the task as well.
                    await taskCompletionSource.Task;
                    GlobalUtility.ScanCompleted -= scanCompleted;
                }
                else
                {
                    await Task.Delay(TimeSpan.FromMilliseconds(200));
                }
            }
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }
    }

    /// <summary>
    /// Writes the current settings to a CSV and shares it; failures are logged.
    /// </summary>
    private async void CheckForUpdatesAsync(object? parameter)
    {
        try
        {
            await AuthenticationAndSettingsHandler.CreateAndShareCsvSettingsAsync();
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }
    }

    /// <summary>
    /// Imports settings from the CSV and reloads them without confirming first. The wait popup is
    /// shown before the import starts.
    /// </summary>
    private async void UpdateVisibilityAsync(object? parameter)
    {
        try
        {
            LoadingPopup popup = new(LanguageResourceManager.MSG_PLEASE_WAIT);
            await GlobalUtility.ShowPopupAsync(popup);
            // The load's result is not checked here, unlike in the reset handler, so LoadSettings,
            // the backup close and the theme change run whatever the load returned.
            await AuthenticationAndSettingsHandler.LoadCSVSettingsAsync();
            LoadSettings();
            GlobalUtility.CloseLocalBackUpFile();
            GlobalUtility.ChangeApplicationTheme();
            MainPage mainPage = BindingConverters.VisibilityMapConverter.Main;
            // Closes whatever popup MainPopup refers to at this point.
            var popup2 = GlobalUtility.MainPopup;
            if (popup2 != null)
            {
                await popup2.CloseAsync();
            }
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }
    }
}

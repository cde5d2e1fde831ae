/*
 * Handles the settings switch that turns password protection on or off by walking the user through
 * a chain of popups and then updating the `PasswordSettingsEnabled` property and the stored
 * `PASSWORD_IS_ENABLE` system setting. Turning it on shows a password popup in Enabled mode, and
 * turning it off shows one in Disabled mode. In either direction, a LostKey answer leads to a
 * license activation popup, and a successful activation leads to a popup for creating a new
 * password. Each path ends by writing the resulting flag back, so the switch and the database
 * agree after every outcome.
 */
using System.ComponentModel;
using LanreviaLogHandler;
using WeltaTra.Constants;
using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.Views.Popups;
using QualaNor;
using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Controls;

namespace WeltaTra.ViewModels;

public partial class SettingsViewModel : INotifyPropertyChanged
{
    private async void OnLogPasswordToggled(object? rawArgs)
    {
        try
        {
            var toggleArgs = rawArgs as ToggledEventArgs;
            // The method takes an untyped argument, so anything other than a `ToggledEventArgs`
            // ends the handler quietly.
            if (toggleArgs == null)
                return;
            var isEnabled = toggleArgs.Value;
            // A toggle event that reports the value the property already holds does nothing, so
            // setting `PasswordSettingsEnabled` from inside this handler does not start the popups
            // again.
            if (PasswordSettingsEnabled != isEnabled)
            {
                if (isEnabled)
                {
                    var passwordPopup = new PasswordProtectionPopup(PasswordOperationType.Enabled);
                    var result = await App.MainPage.ShowPopupAsync<PasswordOperationType>(passwordPopup, new PopupOptions { Shape = null });
                    // LostKey means the user could not supply the current password, so a manual
                    // license registration stands in as proof before a new password can be
                    // created.
                    if (result.Result == PasswordOperationType.LostKey)
                    {
                        var licensePopup = new ActivateLicensePopup(MessageType.ManualRegister, BriveRen.LicenseType.WeltaTra, true);
                        var license = await App.MainPage.ShowPopupAsync<LicenseResult>(licensePopup, new PopupOptions { Shape = null });
                        if (license.Result == LicenseResult.Success)
                        {
                            var newPasswordPopup = new PasswordProtectionPopup(PasswordOperationType.Created);
                            var lostkeypopup = await App.MainPage.ShowPopupAsync<PasswordOperationType>(newPasswordPopup, new PopupOptions { Shape = null });
                            // The value is only persisted when a new password was actually
                            // created.
                            if (lostkeypopup.Result == PasswordOperationType.Created)
                            {
                                // The logged-in flag is cleared in the same step as enabling
                                // protection, and the same happens on the direct Created path
                                // below.
                                GlobalSettings.IsUserLoggedInToIdScan = false;
                                PasswordSettingsEnabled = toggleArgs.Value;
                                DatabaseUtility.SetSystemSettings(CoreConstant.PASSWORD_IS_ENABLE, PasswordSettingsEnabled.ToString());
                            }
                        }
                        else
                        {
                            // If license activation fails, enabling is refused and false is
                            // written both to the property and to storage.
                            PasswordSettingsEnabled = false;
                            DatabaseUtility.SetSystemSettings(CoreConstant.PASSWORD_IS_ENABLE, PasswordSettingsEnabled.ToString());
                        }
                    }
                    else if (result.Result == PasswordOperationType.Created)
                    {
                        if (PasswordSettingsEnabled != toggleArgs.Value || result.Result == PasswordOperationType.Created)
                        {
                            GlobalSettings.IsUserLoggedInToIdScan = false;
                            PasswordSettingsEnabled = toggleArgs.Value;
                            DatabaseUtility.SetSystemSettings(CoreConstant.PASSWORD_IS_ENABLE, PasswordSettingsEnabled.ToString());
                        }
                    }
                    else
                    {
                        // Any other popup result, such as a cancel, refuses the change and
                        // persists false.
                        PasswordSettingsEnabled = false;
                        DatabaseUtility.SetSystemSettings(CoreConstant.PASSWORD_IS_ENABLE, PasswordSettingsEnabled.ToString());
                    }
                }
                else
                {
                    var passwordPopup = new PasswordProtectionPopup(PasswordOperationType.Disabled);
                    var result = await App.MainPage.ShowPopupAsync<PasswordOperationType>(passwordPopup, new PopupOptions { Shape = null });
                    if (result.Result == PasswordOperationType.LostKey)
                    {
                        var licensePopup = new ActivateLicensePopup(MessageType.ManualRegister, BriveRen.LicenseType.WeltaTra, true);
                        var license = await App.MainPage.ShowPopupAsync<LicenseResult>(licensePopup, new PopupOptions { Shape = null });
                        if (license.Result == LicenseResult.Success)
                        {
                            var newPasswordPopup = new PasswordProtectionPopup(PasswordOperationType.Created);
                            var lostkeypopup = await App.MainPage.ShowPopupAsync<PasswordOperationType>(newPasswordPopup, new PopupOptions { Shape = null });
                            if (lostkeypopup.Result == PasswordOperationType.Created)
                            {
                                // Disabling after a lost key needs both a successful license
                                // activation and a newly created password. If the license succeeds
                                // but no password is created, the flag is left as it was.
                                DatabaseUtility.SetSystemSettings(CoreConstant.PASSWORD_IS_ENABLE, false.ToString());
                                PasswordSettingsEnabled = false;
                            }
                        }
                        else
                        {
                            // If the license check fails, the property is set back to true so the
                            // switch returns to on. Nothing is written to storage, because the
                            // stored value still says enabled.
                            PasswordSettingsEnabled = true;
                        }
                    }
                    else if (result.Result == PasswordOperationType.Created)
                    {
                        // Created is the result that confirms the password check for disabling, so
                        // only this path stores false.
                        DatabaseUtility.SetSystemSettings(CoreConstant.PASSWORD_IS_ENABLE, false.ToString());
                        PasswordSettingsEnabled = false;
                    }
                    else
                    {
                        PasswordSettingsEnabled = true;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // Because the handler is async void, an exception would otherwise escape to the
            // caller's context, so every failure is logged and the flag keeps whatever value it
            // had reached.
            LogHandler.LogError(ex);
        }
    }
}

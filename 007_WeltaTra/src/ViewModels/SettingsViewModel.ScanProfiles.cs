/*
 * Handles settings-page actions for scan profiles and password protection. These are exporting
 * profiles to a CSV file in a picked folder, importing profiles from a picked file, showing the
 * profile settings popup, and acting on the outcome of password create, delete or key-recovery
 * popups. Each method is async void and catches every exception, handing it to
 * LogHandler.LogError, so no failure reaches the caller. Import reads the file, reloads profiles
 * through GlobalSettings and then fires the RefreshProfile action, so listeners see the new data.
 * The methods share the reused profileSettingsPopup field and the PasswordSettingsEnabled
 * property.
 */
using BriveRen;
using LanreviaLogHandler;
using WeltaTra.Core;
using WeltaTra.CustomViews;
using WeltaTra.Models;
using WeltaTra.Services;
using WeltaTra.Utilities;
using WeltaTra.Views.Popups;
using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Maui.Storage;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Storage;
using System.ComponentModel;
using System.Linq;

namespace WeltaTra.ViewModels
{

    public partial class SettingsViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Exports profiles by combining the picked folder's path with a fixed resource file name.
        /// Any existing file at that path is deleted before csvService writes the profile data
        /// there. A cancelled picker (null result) or a blank folder path ends the method without
        /// writing anything.
        /// </summary>
        private async void GetSelecetdOutPutFolder()
        {
            try
            {
                var result = await folderPicker.PickAsync();

                if (result is not null)
                {
                    string selectedFolder = result.Folder?.Path ?? string.Empty;

                    if (!string.IsNullOrWhiteSpace(selectedFolder))
                    {
                        string csvFilePath = Path.Combine(selectedFolder, StringResources.Lookup(92371));

                        if (!string.IsNullOrEmpty(csvFilePath))
                        {
                            if (File.Exists(csvFilePath))
                                File.Delete(csvFilePath);
                        }

                        csvService.WriteProfileCsvFile(csvFilePath);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }

        private async void GetImportSelecetdFolder()
        {
            try
            {
                // Allowed file types come from the ImportFileFormat enum names, lowercased. WinUI
                // gets each extension with a leading dot and MacCatalyst gets it bare, so a member
                // named Abc becomes ".abc" on Windows and "abc" on Mac.
                List<string> formats = Enum.GetNames(typeof(ImportFileFormat)).ToList();
                IEnumerable<string> extensions = formats.Select(format => format.ToLower());
                var filePickerFileType = new FilePickerFileType(new Dictionary<DevicePlatform, IEnumerable<string>>
                                {
                                { DevicePlatform.WinUI, extensions.Select(ext => "." + ext) },
                                { DevicePlatform.MacCatalyst, extensions },
                                });

                PickOptions options = new()
                {
                    FileTypes = filePickerFileType
                };

                var result = await FilePicker.Default.PickAsync(options);

                if (result is not null)
                {
                    string path = result.FullPath;

                    // The picked file's lowercased extension must also equal a resource string.
                    // Otherwise an information message is shown and the method returns without
                    // importing anything.
                    if (!Path.GetExtension(path).ToLower().Equals(StringResources.Lookup(93613)))
                    {
                        await UIUtility.ShowMessage(LanguageResourceManager.MSG_CSV_ERROR, MessageType.Information);
                        return;
                    }

                    // The order matters here: the file is read first, then profiles are reloaded
                    // with false, and only then are RefreshProfile listeners invoked, so they
                    // observe the freshly loaded profiles.
                    csvService.ReadProfileCsvFile(path);
                    GlobalSettings.LoadProfiles(false);
                    ActionSingleton.Instance.RefreshProfile?.Invoke();
                }
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }

        private async void LoadPopUpPage()
        {            
            try
            {
                // Records whether the popup is being created on this call. A new popup gets a 100
                // ms delay and a reused one gets 10 ms before UpdateProfileSettingDataAction runs.
                // The activity indicator stays on across the delay and the update.
                bool popUpNull = false;

                if (profileSettingsPopup == null)
                {
                    popUpNull = true;
                    profileSettingsPopup = new ProfileSettingsPopup();
                }

                MainPage.popupViewer?.ShowCustomPopup(profileSettingsPopup);
                profileSettingsPopup.ActivityIndicator = true;

                if (popUpNull)
                {
                    await Task.Delay(100);
                }
                else
                {
                    await Task.Delay(10);
                }

                ActionSingleton.Instance.UpdateProfileSettingDataAction?.Invoke();
                profileSettingsPopup.ActivityIndicator = false;

            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }

        private async void SetPasswordMode()
        {
            try
            {
                // The popup's returned PasswordOperationType picks the branch. Delete stores false
                // under PASSWORD_IS_ENABLE and disables the setting. Created clears the IdScan
                // login flag and enables the setting. Any other value changes nothing.
                var passwordPopup = new PasswordProtectionPopup(PasswordOperationType.Settings);
                var result = await App.MainPage.ShowPopupAsync<PasswordOperationType>(passwordPopup, new PopupOptions { Shape = null });
                
                var passwordOp = result.Result;
                if(passwordOp == PasswordOperationType.Delete)
                {
                    QualaNor.DatabaseUtility.SetSystemSettings(CoreConstant.PASSWORD_IS_ENABLE, false.ToString());
                    PasswordSettingsEnabled = false;
                }
                else if(passwordOp == PasswordOperationType.Created)
                {
                    GlobalSettings.IsUserLoggedInToIdScan = false;
                    PasswordSettingsEnabled = true;
                }
                else if(passwordOp == PasswordOperationType.LostKey)
                {
                    // For a lost key, the enterprise license activation popup must return Success
                    // before a new password-creation popup is shown. Only a Created result from
                    // that second popup clears the login flag and enables the setting.
                    var licensePopup = new ActivateLicensePopup(MessageType.ManualRegister, LicenseType.Enterprise, true);
                    var licenseResult = await App.MainPage.ShowPopupAsync<LicenseResult>(licensePopup, new PopupOptions { Shape = null });

                    if(licenseResult.Result == LicenseResult.Success)
                    {
                        passwordPopup = new PasswordProtectionPopup(PasswordOperationType.Created);
                        result = await App.MainPage.ShowPopupAsync<PasswordOperationType>(passwordPopup, new PopupOptions { Shape = null });

                        if (result.Result == PasswordOperationType.Created)
                        {
                            GlobalSettings.IsUserLoggedInToIdScan = false;
                            PasswordSettingsEnabled = true;
                        }
                    }
                }                
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }

        private async void ResetCredentialss()
        {
            try
            {
                // OnClearSettingsClicked is passed to the reset prompt as its callback. A returned
                // value of 0 hides the popup viewer, and any other value leaves it as it is.
                int result = await UIUtility.ShowSaveChangeMessage(LanguageResourceManager.MSG_RESET_CREDENTIALS, MessageType.ResetCredential, OnClearSettingsClicked);

                if(result == 0)
                {
                    MainPage.popupViewer?.HidePopup();
                }
               
            }
            catch(Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }
    }
}

/*
 * Handles the profile-settings popup actions: adding a profile and refreshing dependent views,
 * checking for unsaved profile changes before closing the popup viewer, opening the ID card data
 * popup, and switching two AI features. Both toggle handlers act only when the switch differs from
 * its bound property, and on failure or refusal they set the switch back to that property's value.
 * The GPU handler checks for hardware, downloads a model, tests the backend and restarts the app
 * once the user confirms, and the autofill handler downloads its component before saving the
 * setting. Most handlers log exceptions instead of letting them escape the async void method.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Text.Json;
using LanreviaLogHandler;
using RalbeNor;
using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.Utilities;
using WeltaTra.Views;
using WeltaTra.Views.Popups;
using PelneBex;
using QualaNor;
using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Extensions;
using Microsoft.Maui.Controls;

namespace WeltaTra.ViewModels;

public partial class ProfileSettingsViewModel : INotifyPropertyChanged
{
    private async void ShowAddProfilePopup()
    {
        try
        {
            var addProfilePopup = new AddProfilePopup(true, 0);
            var result = await App.MainPage.ShowPopupAsync<int>(addProfilePopup, new PopupOptions { Shape = null });
            // A positive popup result means a profile was added; zero or less leaves every setting
            // untouched.
            if (result.Result > 0)
            {
                // Profiles are reloaded before the refresh and picker callbacks run, so those
                // callbacks read the updated list, and InitializeSettings receives the popup's
                // returned value.
                GlobalSettings.LoadProfiles(false);
                ActionSingleton.Instance.RefreshProfile?.Invoke();
                InitializeSettings(result.Result);
                ActionSingleton.Instance.UpdateProfilePickerAction?.Invoke();
            }
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }
    }

    private async void DeleteProfile()
    {
        try
        {
            string profileName = ProfileSelectedItem.Value;

            // When no profile is selected, or BuildScanProfile returns null, nothing happens and
            // the popup stays open.
            Profile currentProfile = GetSelectedProfile();

            if (currentProfile is not null)
            {
                // Holds the profile built from the current on-screen settings under the selected
                // name, so comparing it with the stored profile shows whether anything was edited.
                Profile? profileList = BuildScanProfile(profileName);

                if (profileList is not null)
                {
                    bool isProfileEqual = true;

                    string nameFormatSetting = DatabaseUtility.GetProfileSettings(SystemKey.PROFILE_NAME_FORMAT_TYPE, currentProfile.ProfileId);
                    // A missing setting falls back to FIRST_LAST.
                    if (nameFormatSetting is null)
                    {
                        nameFormatSetting = NameFormatType.FIRST_LAST.ToString();
                    }

                    // The stored text must be numeric. The FIRST_LAST.ToString() fallback yields
                    // the member name, so TryParse fails and the result is still FIRST_LAST.
                    NameFormatType nameFormatType = int.TryParse(nameFormatSetting, out int nameFormatValue) ? (NameFormatType)nameFormatValue : NameFormatType.FIRST_LAST;

                    // Only for scan type 2 does a changed name format also count as an unsaved
                    // edit.
                    if (profileList.ScanType == 2)
                    {
                        if (!GlobalUtility.AreProfilesEqual(currentProfile, profileList))
                        {
                            isProfileEqual = false;
                        }

                        if (NameFormatSelectedItem.Value != nameFormatType)
                        {
                            isProfileEqual = false;
                        }
                    }
                    else
                    {
                        if (!GlobalUtility.AreProfilesEqual(currentProfile, profileList))
                        {
                            isProfileEqual = false;
                        }
                    }

                    if (!isProfileEqual)
                    {
                        // OnScanSettingsChanged is handed to the prompt. Only a result of 0 closes
                        // the popup viewer; any other answer keeps it open.
                        int result = await UIUtility.ShowSaveChangeMessage(LanguageResourceManager.MSG_SAVE_PROFILE, MessageType.SaveChange, OnScanSettingsChanged);

                        if (result == 0)
                        {
                            if (MainPage.popupViewer is not null)
                            {
                                MainPage.popupViewer.HidePopup();
                            }
                        }
                    }
                    else
                    {
                        if (MainPage.popupViewer is not null)
                        {
                            MainPage.popupViewer.HidePopup();
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }
    }

    private async void IndCardSettingsPopup()
    {
        // The selected profile value is parsed as an integer and passed to the popup, so it must
        // be numeric.
        var idCardDataPopup = new IDCardDataPopup(int.Parse(ProfileSelectedItem.Value));
        await App.MainPage.ShowPopupAsync(idCardDataPopup, new PopupOptions { Shape = null });
    }

    private async void OnGPUAIAccelerationToggled(object? obj)
    {
        if (obj is Microsoft.Maui.Controls.Switch gpuSwitch)
        {
            // This guard matters because the handler later sets gpuSwitch.IsToggled back itself.
            // When the switch already matches the property, the handler does nothing.
            if (IsGPUAIAccelerationEnabled != gpuSwitch.IsToggled)
            {
                bool isChecked = gpuSwitch.IsToggled;
                var reader = App.GetService<AIPoweredCardReader>();

                int hasChoice = 0;

                if (isChecked)
                {
                    bool hasCUDA = reader.IsCudaAvailable();
                    bool hasVulkan = reader.IsVulkanAvailable();

                    if (!hasCUDA && !hasVulkan)
                    {
                        await UIUtility.ShowMessage(LanguageResourceManager.MSG_GPU_ACCELERATION_UNAVAILABLE_HW, MessageType.Information);
                        // Rejecting the change keeps the stored value and sets the switch back to
                        // it.
                        IsGPUAIAccelerationEnabled = IsGPUAIAccelerationEnabled;
                        gpuSwitch.IsToggled = IsGPUAIAccelerationEnabled;
                        return;
                    }

                    // The model is downloaded before any backend test, because BackendTest reads
                    // from AppManager.LLMGPUFolder.
                    bool isSuccess = await AppManager.DownloadLLM();

                    if (isSuccess)
                    {
                        // CUDA is preferred whenever it is present; Vulkan is tested only when
                        // CUDA is absent.
                        if (!reader.BackendTest(AppManager.LLMGPUFolder, hasCUDA ? BackendType.LLM_CUDA : BackendType.LLM_VULKAN))
                        {
                            // This stores the backend type that was just tried, and it does so on
                            // this failed-test path.
                            DatabaseUtility.SetSystemSettings(GlobalStringConstants.LLMBackendTypeCommand, (hasCUDA ? BackendType.LLM_CUDA : BackendType.LLM_VULKAN).ToString());

                            await UIUtility.ShowMessage(LanguageResourceManager.MSG_GPU_ACCELERATION_UNAVAILABLE_SW, MessageType.Information);

                            IsGPUAIAccelerationEnabled = IsGPUAIAccelerationEnabled;
                            gpuSwitch.IsToggled = IsGPUAIAccelerationEnabled;
                            return;
                        }
                        else
                        {
                            // AI Hardware Acceleration activated using GPU

                            hasChoice = await UIUtility.ShowMessage(LanguageResourceManager.MSG_AI_GPU_ON + Environment.NewLine + LanguageResourceManager.MSG_AI_GPU_RESTART, MessageType.ConfirmationAndRestart);
                        }
                    }
                    else
                    {
                        // A failed download takes the same branch as a refused restart (choice 2),
                        // so the switch reverts.
                        hasChoice = 2;
                    }
                }
                else
                {
                    // AI Hardware Acceleration deactivated using GPU

                    hasChoice = await UIUtility.ShowMessage(LanguageResourceManager.MSG_AI_GPU_RESTART, MessageType.ConfirmationAndRestart);
                }

                // Choice 2 means the user declined the restart. Any other value saves the new
                // state and restarts.
                if (hasChoice == 2)
                {
                    IsGPUAIAccelerationEnabled = IsGPUAIAccelerationEnabled;
                    gpuSwitch.IsToggled = IsGPUAIAccelerationEnabled;
                }
                else
                {
                    IsGPUAIAccelerationEnabled = isChecked;
                    // The new state must be saved before the process ends, because the relaunched
                    // instance reads it from the system settings.
                    DatabaseUtility.SetSystemSettings(GlobalStringConstants.LLMGPURAMCommand, IsGPUAIAccelerationEnabled.ToString());
                    // The app restarts by starting a new copy of its own executable and then
                    // killing the current process, so no code after Kill is expected to run.
                    Process.Start(Environment.ProcessPath ?? string.Empty);
                    Process.GetCurrentProcess().Kill();
                    reader = null;
                }
            }
        }
    }

    private async void OnAIAutofillToggled(object? obj)
    {
        try
        {
            if (obj is Microsoft.Maui.Controls.Switch aiSwitch)
            {
                // This guard stops the handler from running again when the code below sets
                // aiSwitch.IsToggled to false.
                if (IsAutoCropEnabled != aiSwitch.IsToggled)
                {
                    // The property changes first, and on a failed download it is set back to false
                    // along with the switch.
                    IsAutoCropEnabled = aiSwitch.IsToggled;
                    if (IsAutoCropEnabled)
                    {
                        // The TWAIN row is hidden (height 0) while autofill is on and shown at 50
                        // when it is off.
                        ShowTWAINHeight = 0;

                        bool hasDownloaded = await AppManager.DownloadBCS();

                        if (hasDownloaded)
                        {
                            // The enabled state is saved only after a successful download. On
                            // failure nothing is written.
                            DatabaseUtility.SetSystemSettings(GlobalStringConstants.AppSettingsAutofillCommand, bool.TrueString);
                        }
                        else
                        {
                            IsAutoCropEnabled = false;
                            aiSwitch.IsToggled = false;
                        }
                    }
                    else
                    {
                        ShowTWAINHeight = 50;
                        DatabaseUtility.SetSystemSettings(GlobalStringConstants.AppSettingsAutofillCommand, IsAutoCropEnabled.ToString());
                    }

                    // After either change, GPU acceleration visibility follows
                    // IsAIPoweredCardReadingEnabled.
                    IsGPUAIAccelerationVisible = IsAIPoweredCardReadingEnabled;
                }
            }
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }
    }
}

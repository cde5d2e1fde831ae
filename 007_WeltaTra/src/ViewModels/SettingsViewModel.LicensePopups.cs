/*
 * Shows modal popups on the app's main page and applies a language change. The three license
 * methods await an ActivateLicensePopup and return the LicenseResult it closes with, while the
 * clean-scan popup is shown only for its effect, with any failure logged. The language handler
 * asks for confirmation, saves the choice as a system setting, then starts the executable again
 * and kills the running process.
 */
using LanreviaLogHandler;
using WeltaTra.BindingConverters;
using WeltaTra.Constants;
using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.Utilities;
using WeltaTra.Views.Popups;
using QualaNor;
using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Extensions;
using Microsoft.Maui.Graphics;
using SkiaSharp;
using SkiaSharp.Views.Maui;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Text.Json;
using System.Threading.Tasks;

namespace WeltaTra.ViewModels
{
    public partial class SettingsViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Being async void, exceptions cannot reach the caller, so anything thrown while showing
        /// the popup is logged here instead.
        /// </summary>
        public async void OpenCleanScanPopup(object test)
        {
            try
            {
                var popup = new CleanScanPopup();
                await App.MainPage.ShowPopupAsync(popup, new PopupOptions
                {
                    Shape = null
                });
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }

        public async Task<LicenseResult> ShowLicensePopupAsync(ActivateLicensePopup popup)
        {
            var result = await App.MainPage.ShowPopupAsync<LicenseResult>(popup, new PopupOptions
            {
                Shape = null
            });
            // Result is the value the popup was closed with, passed back unchanged to the caller.
            LicenseResult licenseResult = result.Result;
            return licenseResult;
        }

        public async Task<LicenseResult> ShowLicensePopupResultAsync(ActivateLicensePopup popup)
        {
            var result = await App.MainPage.ShowPopupAsync<LicenseResult>(popup, new PopupOptions
            {
                Shape = null
            });
            LicenseResult licenseResult = result.Result;
            return licenseResult;
        }

        private async void ApplyLanguageSelectionAsync(PickerOption<string, Language> value)
        {
            var response = await UIUtility.ShowMessage(LanguageResourceManager.MSG_LANGUAGE_UPDATE, MessageType.LanguageUpdate);
            // Only a confirmed prompt saves the language and restarts the app.
            if (response == MessageRespConstants.Success)
            {
                languageItem = value;
                LanguageSelectedItemText = languageItem.Text;
                // The language is stored as its enum's integer value in string form.
                DatabaseUtility.SetSystemSettings(AppResources.KEY_SELECTED_LANGUAGE, ((int)languageItem.Value).ToString());
                var env = Environment.ProcessPath ?? string.Empty;
                // The new process is started before the current one is killed, because Kill ends
                // this method and nothing after it runs.
                Process.Start(env);
                var currentProcess = Process.GetCurrentProcess();
                currentProcess.Kill();
            }
            else
            {
                // A declined prompt neither saves nor restarts; it only updates the shown
                // selection, and only once languageInitialized is set.
                if (languageInitialized)
                {
                    languageItem = value;
                    LanguageSelectedItemText = languageItem.Text;
                }
            }
        }

        public async Task<LicenseResult> OpenActivateLicensePopup(ActivateLicensePopup popup)
        {
            var result = await App.MainPage.ShowPopupAsync<LicenseResult>(popup, new PopupOptions
            {
                Shape = null
            });
            LicenseResult licenseResult = result.Result;
            return licenseResult;
        }
    }
}

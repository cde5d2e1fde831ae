/*
 * Handles three sign-in related button actions in the business destination popup: choosing an
 * Outlook contact folder, and toggling Google Contacts or Microsoft between sign-in and sign-out.
 * The Google and Microsoft handlers pick their branch from a stored system setting, and their
 * sign-out branches blank that setting so the next click starts configuration again. Both sign-out
 * branches reset the same shared controls: the credentials button text, the account label and the
 * configure button.
 */
using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.Utilities;
using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Maui.Views;
using LanreviaLogHandler;
using WeltaTra.Services;
using QualaNor;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace WeltaTra.Views.Popups
{
    /// <summary>
    /// Popup for configuring business scan destinations.
    /// </summary>
    public partial class BusinessDestinationPopup : ContentView
    {
        // ─── Outlook Addressbook ─────────────────────────────────────────────
        private async Task WbtnOutlookBookmarkFolder_Clicked(object? sender, EventArgs e)
        {
            OutlookClassicService outlookService = new OutlookClassicService();
            string? outlookContactFolderPath = await outlookService.GetOutlookContactFolder();

            // A null or empty path leaves every setting untouched and shows no message.
            if (outlookContactFolderPath != null && outlookContactFolderPath.Length > 0)
            {
                DatabaseUtility.SetSystemSettings(SettingKey.OutlookContactFolder, outlookContactFolderPath);
                // Profile settings are stored per profileId; the checkbox states go in as the
                // strings "True" or "False".
                DatabaseUtility.SetProfileSettings(ProfileKey.OutlookFolderEnabled, folderPathLabel.Text, profileId);
                DatabaseUtility.SetProfileSettings(ProfileKey.OutlookFolderNotifyOnSuccess, firstOptionCheckBox.IsChecked.ToString(), profileId);
                DatabaseUtility.SetProfileSettings(ProfileKey.OutlookFolderNotifyOnFailure, secondOptionCheckBox.IsChecked.ToString(), profileId);
                await UIUtility.ShowMessage(LanguageResourceManager.MSG_OUTLOOK_FOLDER_SUCCESS, MessageType.Information);
            }
        }

        // ─── Google Contacts ─────────────────────────────────────────────────
        private async Task WBtnGoogleContactsSignIn(object? sender, EventArgs e)
        {
            // Exceptions are only logged, so if the logout call throws, the UI and stored settings
            // stay as they were.
            try
            {
                // A missing or whitespace-only refresh token counts as signed out, so the click
                // starts configuration; otherwise the click signs out.
                if (string.IsNullOrWhiteSpace(DatabaseUtility.GetSystemSettings(SettingKey.GCONTACTS_REFRESH_TOKEN)))
                {
                    GoogleContactsService.Instance.ConfigureGoogleDrive();
                }
                else
                {
                    // The logout is awaited before anything is cleared.
                    await GoogleContactsService.Instance.LogoutGoogleDrive();
                    // Re-show credentials so user can configure a new account.
                    credentialsButton.Text = LanguageResourceManager.LBL_SET_CREDENTIALS;
                    accountLabel.Text = string.Empty;
                    configureButton.IsEnabled = false;
                    DatabaseUtility.SetSystemSettings(StringResources.Lookup(51759), string.Empty);
                    DatabaseUtility.SetSystemSettings(StringResources.Lookup(51765), string.Empty);
                    // Blanking the token that the branch test reads means the next click takes the
                    // configuration branch.
                    DatabaseUtility.SetSystemSettings(SettingKey.GCONTACTS_REFRESH_TOKEN, string.Empty);
                }
            }
            catch (Exception ex) { LogHandler.LogError(ex); }
        }

        // ─── Microsoft ───────────────────────────────────────────────────────
        private async Task WBtnMicrosoftSignIn(object? sender, EventArgs e)
        {
            // As with Google, a failure here is logged and not rethrown.
            try
            {
                if (string.IsNullOrWhiteSpace(DatabaseUtility.GetSystemSettings(StringResources.Lookup(51492))))
                {
                    await MicrosoftService.Instance.ConfigureMicrosoft();
                }
                else
                {
                    await MicrosoftService.Instance.LogoutMicrosoft();
                    // Re-show credentials so user can configure a new account.
                    credentialsButton.Text = LanguageResourceManager.LBL_SET_CREDENTIALS;
                    accountLabel.Text = string.Empty;
                    configureButton.IsEnabled = false;
                    DatabaseUtility.SetSystemSettings(StringResources.Lookup(51567), string.Empty);
                    DatabaseUtility.SetSystemSettings(StringResources.Lookup(51592), string.Empty);
                    // This is the same key tested above, so clearing it sends the next click to
                    // configuration.
                    DatabaseUtility.SetSystemSettings(StringResources.Lookup(51492), string.Empty);
                }
            }
            catch (Exception ex) { LogHandler.LogError(ex); }
        }
    }
}

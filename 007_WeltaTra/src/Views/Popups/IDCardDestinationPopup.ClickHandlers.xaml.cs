/*
 * Handles taps and clicks for a destination settings popup. The handlers cover opening an external
 * web page, closing with a save prompt when the inputs differ from the saved destination, and
 * picking folders for two path labels. They also connect a Zapier URL and test a webhook URL. The
 * handlers share the entry fields, labels and `folderPicker` declared in the rest of the class.
 * `ManualEntryResult` is a separate plain data holder for manual entry values.
 */
using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.Services;
using WeltaTra.Utilities;
using LanreviaLogHandler;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Storage;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Storage;
using System.Net.Http.Headers;

namespace WeltaTra.Views.Popups
{
    public partial class IDCardDestinationPopup : ContentView
    {

         async void Destination_Button_Clicked(object sender, TappedEventArgs e)
        {
            // The launcher hands this fixed address to the platform, so the page opens outside the
            // popup.
            await Launcher.OpenAsync("https://lanrevia.zapier.app/?utm_source=na_app_weltatra&utm_medium=web&utm_campaign=weltatra_zapier_webapp");
        }

        private async void OnBackButtonClicked(object sender, EventArgs e)
        {
            try
            {
                // The user is only prompted when the current inputs no longer match the saved
                // destination; otherwise the popup closes straight away.
                if (!MatchesSavedDestination())
                {
                    var result = await UIUtility.ShowSaveChangeMessage(
                        LanguageResourceManager.MSG_SAVE_CHANGES,
                        MessageType.SaveChange,
                        HandleCloseRequest
                    );

                    // A result of 0 closes the popup here without saving, while the save-and-close
                    // path runs through `HandleCloseRequest` passed as the callback.
                    if (result == 0) ActionSingleton.Instance.CloseDestinationSettingsPopupAction?.Invoke();
                }
                else
                {
                    ActionSingleton.Instance.CloseDestinationSettingsPopupAction?.Invoke();
                }
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }

        /// <summary>
        /// Saving runs before the close action so the settings are stored before the popup is
        /// dismissed.
        /// </summary>
        private void HandleCloseRequest(object? t)
        {
            SaveDestinationSettings();
            ActionSingleton.Instance.CloseDestinationSettingsPopupAction?.Invoke();

        }

        #region Save Excel Click
        private async void OnSelectExcelFolderClicked(object sender, EventArgs e)
        {
            try
            {
                // The same `folderPicker` serves both folder buttons, and `CancellationToken.None`
                // means only the user can cancel the pick.
                var getFolderPath = (await folderPicker.PickAsync(CancellationToken.None));
                // A cancelled pick keeps the current path. Without a folder path, the label falls back to the root folder path.
                if (getFolderPath.IsSuccessful)
                    excelPathLabel.Text = getFolderPath.Folder?.Path.ToString() ?? GlobalUtility.GetRootFolderPath(string.Empty);
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }
        #endregion


        #region Select Folder Click
        private async void OnSelectFolderClicked(object sender, EventArgs e)
        {
            try
            {
                var getFolderPath = (await folderPicker.PickAsync(CancellationToken.None));
                // As with the Excel path, a cancelled pick leaves `pathLabel` as it was, and a
                // missing folder path falls back to the root folder path.
                if(getFolderPath.IsSuccessful)
                    pathLabel.Text = getFolderPath.Folder?.Path.ToString() ?? GlobalUtility.GetRootFolderPath(string.Empty);
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }
        #endregion

        #region Save Google Sheet Click
        private async void OnZapierToggleButtonClicked(object sender, EventArgs e)
        {
            try
            {
                // The checks run in order: non-blank text, a valid URL, then a successful connect,
                // and a failure at any step leaves the saved state and the UI unchanged without a
                // message.
                if (!string.IsNullOrWhiteSpace(zapierUrlEntry.Text))
                {
                    if(GlobalUtility.IsValidUrl(zapierUrlEntry.Text))
                    {
                        if (await ZapierService.Instance.ConnectZapier(zapierUrlEntry.Text, ScanType.IDScan))
                        {
                            // The URL is persisted first, then the UI is switched to reflect the
                            // connected address.
                            SaveZapierUrl(true);
                            ApplyZapierState(zapierUrlEntry.Text);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }
        #endregion

        #region Test Connection Click
        private async void OnTestConnectionButtonClicked(object sender, EventArgs e)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(webhookUrlEntry.Text))
                {
                    if (GlobalUtility.IsValidUrl(webhookUrlEntry.Text))
                    {
                        // This uses the same connect call as the toggle but saves nothing, only
                        // showing the success label, and a failed test does not hide a label shown
                        // by an earlier success.
                        if (await ZapierService.Instance.ConnectZapier(webhookUrlEntry.Text, ScanType.IDScan))
                        {
                            testSuccessLabel.IsVisible = true;
                        }
                        else
                        {
                            LogHandler.LogInfo("Zapier connection test failed.");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }
        #endregion

    }

    /// <summary>
    /// Carries a chosen `Action` with the entered fields, and each text field starts as an empty
    /// string rather than null.
    /// </summary>
    public class ManualEntryResult
    {
        public ManualEntryAction Action { get; set; }
        public string FirstName { get; set; } = string.Empty;
        public string LastName { get; set; } = string.Empty;
        public string DOB { get; set; } = string.Empty;
        public string LicenseNumber { get; set; } = string.Empty;
        public string State { get; set; } = string.Empty;
        public string Expiration { get; set; } = string.Empty;
    }
}

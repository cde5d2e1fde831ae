/*
 * Handles the business destination popup's taps and clicks: opening the Windows mode settings,
 * closing with an optional save prompt, testing webhook URLs through ZapierService, and picking
 * folders. The handlers are async void. Apart from the settings tap and the close flow, each one
 * wraps its work in try/catch and logs any exception through LogHandler, so nothing escapes to the
 * UI thread.
 */
using LanreviaLogHandler;
using WeltaTra.Constants;
using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.Services;
using WeltaTra.Utilities;
using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Maui.Storage;

namespace WeltaTra.Views.Popups;

public partial class BusinessDestinationPopup : ContentView
{
    private async void WindowsAccountModeSettingsTapGestureRecognizer_OnTapped(object? sender, TappedEventArgs e)
    {
        // Opens the URI held in the constant through the platform launcher and ignores the awaited
        // result.
        await Launcher.OpenAsync(Constants.AppConstant.WINDOWS_OPEN_MODE_SETTINGS);
    }

    /// <summary>
    /// When nothing has changed the popup closes at once; otherwise the user sees a save prompt,
    /// and a result of 0 closes the popup directly here.
    /// </summary>
    private async void OnConnectClickedAsync(object sender, EventArgs e)
    {
        if (this.AreSettingsUnchanged())
        {
            ActionSingleton.Instance.CloseDestinationSettingsPopupAction.Invoke();
        }
        else
        {
            // HandleCloseClicked is handed to the dialog as the callback that saves and then
            // closes.
            var result = await UIUtility.ShowSaveChangeMessage(LanguageResourceManager.MSG_SAVE_CHANGES, MessageType.SaveChange, this.HandleCloseClicked);

            if (result == 0)
            {
                ActionSingleton.Instance.CloseDestinationSettingsPopupAction.Invoke();
            }
        }
    }

    private void HandleCloseClicked(object? obj)
    {
        // Saving runs before the close action is invoked, so the popup closes only after the save
        // has finished.
        this.SaveSettings();
        ActionSingleton.Instance.CloseDestinationSettingsPopupAction.Invoke();
    }

    private async void OnDisconnectClickedAsync(object sender, EventArgs e)
    {
        try
        {
            // Only a non-blank, valid URL is sent to ZapierService; any other text ends the
            // handler without doing anything.
            if (!string.IsNullOrWhiteSpace(this.destinationEntry.Text) && GlobalUtility.IsValidUrl(this.destinationEntry.Text))
            {
                var result = await ZapierService.Instance.ConnectZapier(this.destinationEntry.Text, ScanType.BusinessScan);

                if (result)
                {
                    // On success the webhook flag is saved as true and the labels refresh from the
                    // entered URL; a false result leaves both unchanged.
                    this.SaveWebhookSetting(true);
                    this.RefreshLabels(this.destinationEntry.Text);
                }
            }
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }
    }

    private async void OutlookSettingsTapGestureRecognizer_OnTapped(object sender, TappedEventArgs e)
    {
        try
        {
            // Outlook goes to its bookmark folder flow; every other destination type opens a
            // SelectFolderPopup for local files, and that popup's result is not used.
            if (this.destinationType == BusinessDestinationType.Outlook)
            {
                await this.WbtnOutlookBookmarkFolder_Clicked(sender, e);
            }
            else
            {
                var filePickerPopup = new SelectFolderPopup(true, this.destinationType, DocumentDestinationType.LocalFile);

                var result = await App.MainPage.ShowPopupAsync(filePickerPopup, new PopupOptions { Shape = null });
            }
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }
    }

    private async void OnConfigureClickedAsync(object sender, EventArgs e)
    {
        try
        {
            // A cancelled pick keeps the current path.
            var result = await this.folderPicker.PickAsync();

            // Set folder full path as text
            if (result.IsSuccessful)
                this.folderPathLabel.Text = result.Folder?.Path.ToString() ?? GlobalUtility.GetRootFolderPath(string.Empty);
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }
    }

    /// <summary>
    /// Uses the same picking as OnConfigureClickedAsync but writes the path to secondaryPathLabel.
    /// </summary>
    private async void LifeExcelFilePickerButton_OnClicked(object? sender, EventArgs e)
    {
        try
        {
            var result = await this.folderPicker.PickAsync();

            // Set folder full path as text
            if (result.IsSuccessful)
                this.secondaryPathLabel.Text = result.Folder?.Path.ToString() ?? GlobalUtility.GetRootFolderPath(string.Empty);
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }
    }

    private async void ParsingFolderEntry_TextChanged(object? sender, TextChangedEventArgs e)
    {
        try
        {
            // This runs when the test button is clicked.
            if (!string.IsNullOrWhiteSpace(this.inputEntry.Text) && GlobalUtility.IsValidUrl(this.inputEntry.Text))
            {
                var result = await ZapierService.Instance.ConnectZapier(this.inputEntry.Text, ScanType.BusinessScan);

                if (!result)
                {
                    LogHandler.LogInfo(AsanaConstant.NO_WORK_CONNECTION);
                }
                else
                {
                    this.captionLabel.IsVisible = true;
                }
            }
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }
    }
}

/*
 * Shows the settings popup for one document destination type and profile. The constructor stores
 * both values and takes a folder picker from the app's service container. It then applies the
 * layout and subscribes UpdateView to the shared cloud-information action. Closing saves the
 * settings before raising the shared close action, and confirming passes the chosen destination
 * type to its own connection handler.
 */
using LanreviaLogHandler;
using WeltaTra.BindingConverters;
using WeltaTra.Core;
using WeltaTra.Models;
using QualaNor;
using CommunityToolkit.Maui.Core;
using System;
using WeltaTra.Models;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Devices;
using CommunityToolkit.Maui.Storage;

namespace WeltaTra.Views.Popups;

public partial class DocumentDestinationPopup : ContentView
{
    IFolderPicker folderPicker;
    DocumentDestinationType destinationType;
    int profileId = -1;
    public DocumentDestinationPopup(DocumentDestinationType documentDestinationType, int profileId)
    {
        InitializeComponent();
        this.destinationType = documentDestinationType;
        this.profileId = profileId;
        folderPicker = App.GetService<IFolderPicker>();
        // Runs only after the type, profile and picker fields are set.
        ApplyDestinationLayout();
        ActionSingleton.Instance.UpdateCloudInformatonAction += UpdateView;
    }

    private void OnCloseClicked(object? sender, EventArgs e)
    {
        // Saving comes first so settings are stored before the popup's close action runs.
        SaveDestinationSettings();
        ActionSingleton.Instance.CloseDestinationSettingsPopupAction();
    }

    private void OnResetClicked(object? sender, EventArgs e)
    {
        SaveEntryText(false);
        ApplyZapierState(string.Empty);
    }

    /// <summary>
    /// The overlay and the indicator follow one flag, so they show and hide together.
    /// </summary>
    private void SetProcessingVisible(bool show)
    {
        busyOverlay.IsVisible = show;
        busyIndicator.IsRunning = show;
        busyIndicator.IsVisible = show;
    }

    private void OnConfirmClicked(object sender, EventArgs e)
    {
        // Any handler exception is logged here and does not leave the click event.
        try
        {
            switch (destinationType)
            {
                case DocumentDestinationType.GoogleDrive:
                    LogoutGDriveFromDB();
                    break;
                case DocumentDestinationType.Dropbox:
                    ToggleDropboxConnection();
                    break;
                case DocumentDestinationType.OneDrive:
                    ToggleOneDriveConnection();
                    break;
                case DocumentDestinationType.SharePoint:
                    ToggleSharePointConnection();
                    break;
                // Any other destination type does nothing on confirm.
                default:
                    break;
            }
        }
        catch (Exception ex)
        {
            LanreviaLogHandler.LogHandler.LogError(ex);
        }
    }
}

using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Layouts;
using SkiaSharp;
using SkiaSharp.Views.Maui;
using SkiaSharp.Views.Maui.Controls;
using LanreviaLogHandler;
using PrinoDex;
using WeltaTra;
using WeltaTra.BindingConverters;
using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.Services;
using WeltaTra.Utilities;
using WeltaTra.ViewModels;
using PelneBex;
using QualaNor;
using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Maui.Storage;
using CommunityToolkit.Maui.Views;
using Dropbox.Api;
using Newtonsoft.Json;
using static WeltaTra.Constants.RegexConstants;
using DocumentFormat.OpenXml.Drawing;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json;
using System.Linq.Expressions;
using System.Threading.Tasks;
using View = Microsoft.Maui.Controls.View;
using Colors = Microsoft.Maui.Graphics.Colors;
using Dictionary = System.Collections.Generic.Dictionary<string, object>;
using Path = System.IO.Path;
using Application = Microsoft.Maui.Controls.Application;

#if WINDOWS
using Microsoft.Maui.Platform;
using System.Runtime.InteropServices.JavaScript;
#endif

namespace WeltaTra.Views.Popups;

public partial class DocumentDestinationPopup : ContentView
{
    private void OnSaveChangeResult(object? sender)
    {
        SaveDestinationSettings();
        ActionSingleton.Instance.CloseDestinationSettingsPopupAction();
    }
    private async void CloseDestinationSettingsPopup()
    {
        if (!AreSettingsUnchanged())
        {
            var value = await UIUtility.ShowSaveChangeMessage(LanguageResourceManager.MSG_SAVE_CHANGES, MessageType.SaveChange, OnSaveChangeResult);
            if (value == 0)
            {
                ActionSingleton.Instance.CloseDestinationSettingsPopupAction();
            }
        }
        else
        {
            ActionSingleton.Instance.CloseDestinationSettingsPopupAction();
        }
    }

    public async void OpenWebLink(object? sender, TappedEventArgs args)
    {
        await Launcher.OpenAsync(StringResources.Lookup(57633));
    }

    private async void ConnectZapierClicked(object sender, EventArgs args)
    {
        try
        {
            if (!string.IsNullOrWhiteSpace(folderNameEntry.Text) && GlobalUtility.IsValidUrl(folderNameEntry.Text))
            {
                bool isConnected = await ZapierService.Instance.ConnectZapier(folderNameEntry.Text, ScanType.DocumentScan);
                if (isConnected)
                {
                    SaveEntryText(true);
                    ApplyZapierState(folderNameEntry.Text);
                }
            }
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }
    }

    public async void WriteToAnyLocation_Clicked(object sender, EventArgs args)
    {
        try
        {
            var picker = await folderPicker.PickAsync(default);
            if (picker.IsSuccessful)
                nameLabel.Text = picker.Folder?.Path ?? GlobalUtility.GetRootFolderPath(string.Empty);
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }
    }

    private async void ConnectSharePointSite()
    {
        try
        {
            if (destinationType == DocumentDestinationType.SharePoint)
            {
                if (string.IsNullOrWhiteSpace(DatabaseUtility.GetSystemSettings(StringResources.Lookup(57845))))
                {
                    UIUtility.ShowEntryPopupForGetSharePointSiteId(LanguageResourceManager.LBL_SHAREPOINT_ADDRESS, MessageType.SharePointSite, GetSharePointSiteDetail);
                }
                else
                {
                    SetProcessingVisible(true);

                    await Task.Delay(100);

                    SelectFolderPopup popup = new(false, BusinessDestinationType.Google, destinationType);
                    SetProcessingVisible(false);
                    await App.MainPage.ShowPopupAsync(popup, new PopupOptions { Shape = null });
                }
            }
            else
            {
                SetProcessingVisible(true);

                await Task.Delay(100);

                SelectFolderPopup popup = new(false, BusinessDestinationType.Google, destinationType);
                SetProcessingVisible(false);
                await App.MainPage.ShowPopupAsync(popup, new PopupOptions { Shape = null });
            }
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }
    }

    private async void Validate_UserISharePointSite(object? sender, EventArgs args)
    {
        try
        {
            if (!string.IsNullOrWhiteSpace(pathEntry.Text) && GlobalUtility.IsValidUrl(pathEntry.Text))
            {
                bool isConnected = await ZapierService.Instance.ConnectZapier(pathEntry.Text, ScanType.DocumentScan);
                if (isConnected)
                {
                    statusMessageLabel.IsVisible = true;
                }
                else
                {
                    LogHandler.LogInfo(StringResources.Lookup(59141));
                }
            }
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }
    }
}

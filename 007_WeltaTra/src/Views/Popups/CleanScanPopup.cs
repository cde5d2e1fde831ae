/*
 * Drives a scanner-cleaning dialog that closes with an int result. Clean queues DoCleanProcess on
 * the main thread. That method checks the feeder, runs the scanner's Clean call on a background
 * task, and records the outcome in IsPaperPresent, CleanScanStatus and PopupResult before showing
 * only OK. OK closes with PopupResult when paper was present and cleaning succeeded; otherwise it
 * restores the insert-paper message with Clean and Cancel. Cancel closes with 0.
 */
using PrinoDex;
using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.ViewModels;
using CommunityToolkit.Maui.Views;
using System;
using System.Threading.Tasks;
using CommunityToolkit.Maui;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.ApplicationModel;
using Label = Microsoft.Maui.Controls.Label;
using LanreviaLogHandler;



namespace WeltaTra.Views.Popups;

public partial class CleanScanPopup : CommunityToolkit.Maui.Views.Popup<int>
{
    /// <summary>
    /// Set only by DoCleanProcess and read by the OK handler to decide whether to close.
    /// </summary>
    private bool _isPaperPresent = false;
    public bool IsPaperPresent
    {
        get => _isPaperPresent;
        set
        {
            if(_isPaperPresent != value)
            {
                _isPaperPresent = value;
            }
        }
    }

    /// <summary>
    /// True only after the latest Clean call returned SirSuccess; a failed retry resets it to
    /// false.
    /// </summary>
    private bool _cleanScanStatus = false;
    public bool CleanScanStatus
    {
        get => _cleanScanStatus;
        set
        {
            if(_cleanScanStatus != value)
            {
                _cleanScanStatus = value;
            }
        }
    }
    private readonly IScannerService _scannerService;
    /// <summary>
    /// 1 means cleaning succeeded and 0 means cancel or failure; the popup closes with it.
    /// </summary>
    public int PopupResult;
    public CleanScanPopup()
    {
        InitializeComponent();

        // Resolved once per popup; this instance serves both the feeder check and the clean call.
        _scannerService = App.GetService<IScannerService>();
        InitializeLabels();
    }

    private void InitializeLabels()
    {
        try
        {
            lblCleanTitle.Text = LanguageResourceManager.LBL_CLEAN_SCANNER;
            lblCleanMsg.Text = LanguageResourceManager.MSG_CLEAN_INSERT_PAPER;
            btnClean.Text = LanguageResourceManager.LBL_CLEAN;
            btnCancel.Text = LanguageResourceManager.LBL_CANCEL;
            btnOK.Text = LanguageResourceManager.LBL_OK;
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }
    }

    private void Button_Clicked(object? sender, EventArgs e)
    {
        try
        {
            // Returns at once, so the clean work runs later on the main thread, outside this try
            // block.
            MainThread.BeginInvokeOnMainThread(DoCleanProcess);

        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }
    }

    private void Button_Clicked_1(object? sender, EventArgs e)
    {
        try
        {
            // Close popup on cancel. No Result
            PopupResult = 0;
            // The close is not awaited; a result of 0 tells the caller nothing was cleaned.
            CloseAsync(PopupResult);
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }
    }

    private void Button_Clicked_2(object? sender, EventArgs e)
    {
        try
        {
            // Check IsPaperPresent and the clean status and set the visibility of buttons accordingly
            if(IsPaperPresent && CleanScanStatus)
            {
                CloseAsync(PopupResult);
                return;
            }
            lblCleanMsg.Text = LanguageResourceManager.MSG_CLEAN_INSERT_PAPER;

            btnClean.IsVisible = true;
            btnOK.IsVisible = false;
            btnCancel.IsVisible = true;
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }
    }

    private async void DoCleanProcess()
    {
        if(_scannerService.IsFeederLoaded())
        {
            IsPaperPresent = true;
            lblCleanMsg.Text = LanguageResourceManager.MSG_CLEAN_PROGRESS;
            // Hide the buttons while cleaning
            btnOK.IsVisible = false;
            btnClean.IsVisible = false;
            btnCancel.IsVisible = false;
            // Clean runs off the UI thread so the popup stays responsive. The await returns to the
            // captured UI context, where the following label and button updates must run.
            var task = Task.Run(() =>
            {
                return _scannerService.Clean();
            });
            var result = await task;
            if(result == SiResult.SirSuccess)
            {
                lblCleanMsg.Text = LanguageResourceManager.MSG_CLEAN_SUCCESS;
                CleanScanStatus = true;
                PopupResult = 1;
            }
            else
            {
                lblCleanMsg.Text = LanguageResourceManager.MSG_CLEAN_FAILED;
                CleanScanStatus = false;
                PopupResult = 0;
            }
        }
        else
        {
            IsPaperPresent = false;
            lblCleanMsg.Text = LanguageResourceManager.MSG_CLEAN_NO_PAPER;
        }
        // Both branches end here, leaving OK as the only visible button.
        btnOK.IsVisible = true;
        btnClean.IsVisible = false;
        btnCancel.IsVisible = false;
    }
}

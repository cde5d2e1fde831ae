/*
 * Runs one scan session for the active profile when the scan action fires: it checks licences,
 * maps the profile's DPI, reconnects the scanner, then captures images on a worker thread and
 * files them into scanBatches. The profile's scan type picks the path: document pages, with
 * optional merging of duplex pairs; ID cards, either shown in a verification popup or collected
 * front then back; or business cards, paired or queued one per card. On single-sided hardware, a
 * two-sided ID or business card takes two calls: the first image waits in the scannedBitmaps field
 * until the next call supplies the back. MainPageViewModel.CurrentInstance.IsLoading works as a
 * busy flag: it is set at the start and cleared at the end or on any exception.
 */
#region NameSpaces

using LanreviaLogHandler;

using PrinoDex;

using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.Utilities;
using WeltaTra.Views;
using WeltaTra.Views.Popups;

using QualaNor;

using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Maui.Views;

using SkiaSharp;

using System.ComponentModel;
using System.Runtime.CompilerServices;

using Application = Microsoft.Maui.Controls.Application;

#endregion

namespace WeltaTra.ViewModels
{
    public partial class ScanViewModel : INotifyPropertyChanged
    {
        #region  Private Methods

        /// <summary>
        /// Being async void, exceptions can't reach the caller, so the whole body sits in one try
        /// whose catch clears the busy flag and logs the error.
        /// </summary>
        internal async void OnScanDone()
        {
            try
            {
                Profile? activeProfile = GlobalSettings.ActiveProfile;

                // ******************************* Check if Valid License is avaialble to Proceed ********************************

                #region Biz License

                if (activeProfile is null)
                    return;

                // Scan type 1 needs the business licence and type 2 the ID licence; each failure
                // shows its own message and ends the call before any scanner work. Other scan
                // types skip both checks.
                if (!GlobalSettings.IsBizLicenseValid && (activeProfile.ScanType == 1))
                {
                    await UIUtility.ShowMessage(LanguageResourceManager.MSG_LICENSE_REQ_BUSINESS, MessageType.Information);
                    return;
                }
                else if (!GlobalSettings.IsIdLicenseValid && (activeProfile.ScanType == 2))
                {
                    await UIUtility.ShowMessage(LanguageResourceManager.MSG_LICENSE_REQ_DRIVER, MessageType.Information);
                    return;
                }
                #endregion

                #region Scan Start

                // Starts at 300 DPI so that a profile value matching none of the four cases below
                // still scans at 300.
                ScanDPI scanResolution;
                scanResolution = ScanDPI.DPI_300;
                DPI dpi = (DPI)activeProfile.DPI;
                switch (dpi)
                {
                    case DPI.DPI_100:
                        scanResolution = ScanDPI.DPI_100; break;
                    case DPI.DPI_200:
                        scanResolution = ScanDPI.DPI_200; break;
                    case DPI.DPI_300:
                        scanResolution = ScanDPI.DPI_300; break;
                    case DPI.DPI_600:
                        scanResolution = ScanDPI.DPI_600; break;
                }

                // Cleared first so the count label is empty while a new session runs; it is
                // refilled at the end from the batch count.
                TotalScans = string.Empty;
                // If a scan is already running, IsLoading is true and the call returns here, which
                // keeps a second click from starting an overlapping session. A failed reconnect
                // also ends the call, before any state changes.
                var shouldShowScanUI = MainPageViewModel.CurrentInstance.IsLoading;

                // ******************************** Reconnect to the Scanner Device (Required if device is disconnected after one use) ********************************
                if (shouldShowScanUI || !GlobalUtility.ReConnectScanner(GlobalSettings.SelectedScanner) || GlobalSettings.ActiveProfile is null)
                    return;

                {
                    LogHandler.LogInfo("OnScanDone Clicked for Scanner: " + GlobalSettings.SelectedScanner);

                    // Only the batches are reset per call; scannedBitmaps is kept on purpose,
                    // because it may hold the front side from the previous call.
                    scanBatches.Clear();

                    // From here on the busy flag is set, so every later exit path has to clear it:
                    // the popup path in its finally block, the normal path at the end, and the
                    // catch block.
                    MainPageViewModel.CurrentInstance.IsLoading = true;
                    GlobalSettings.ZohoService.UpdateScanOperationsCount(ZohoAnalyticsScanOperation.ScanSessions, 1);

                    bool IsDuplexSupported = scannerService.IsDuplexSupported();
                    bool IsDataRetainEnabled = GlobalSettings.IsIDDataRetainEnabled;
                    // Shared capture settings for every scan path; the business-card path wraps it
                    // in a FixedScanCapture as the parent.
                    var profileScanCapture = new ProfileScanCapture { Profile = activeProfile, Dpi = scanResolution, IsScanBothSides = IsDuplexSupported, Owner = this };

                    #region Scanner Collection Process

                    // With ID data retention on, ID scans skip the normal UI and batches: the
                    // images go straight into the verification popup, and the call returns after
                    // the popup closes.
                    if (IsDataRetainEnabled && activeProfile.ScanType == (int)ScanType.IDScan)
                    {
                        GlobalSettings.AppStateIsBusy = true;
                        try
                        {
                            List<SKBitmap> images = await Task.Run(GlobalUtility.DoScanProcess);
                            if (images.Any())
                            {
                                IDVerificationView popUp = App.GetService<IDVerificationView>();
                                await popUp.AddImages(images);
                                await App.MainPage!.ShowPopupAsync(popUp, new PopupOptions() { Shape = null });
                            }
                        }
                        finally
                        {
                            // Both flags are reset in finally so that a failed scan or popup
                            // doesn't leave the app marked as busy.
                            GlobalSettings.AppStateIsBusy = false;
                            MainPageViewModel.CurrentInstance.IsLoading = false;
                        }
                        return;
                    }

                    #endregion

                    // A setting that is missing or can't be parsed counts as auto mode on. On
                    // failure TryParse sets the out value to false, but the ternary ignores it and
                    // returns true.
                    bool isAutoScanModeEnabled = bool.TryParse(QualaNor.DatabaseUtility.GetSystemSettings("isAutoScanModeEnabled"), out isAutoScanModeEnabled) ? isAutoScanModeEnabled : true;
                    // This field is read again after the scan to decide whether the counters are
                    // updated and contact extraction runs.
                    isBusinessCardMode = activeProfile!=null && activeProfile.ScanType == (int)ScanType.BusinessScan;

                    if (isBusinessCardMode)
                    {
                        IsDocumentScanVisible = false;
                        IsIDScanVisible = false;
                        IsBizCardScanVisible = true;

                        if (IsDuplexSupported)
                        {
                            IsBizCardScanDuplex = true;
                            LblScanMessageText = IsAutoScanEnabled ? LanguageResourceManager.MSG_BIZ_SCAN_AUTO : LanguageResourceManager.MSG_BIZ_SCAN_MANUAL;
                        }
                        else
                        {
                            // Without duplex hardware, a two-sided profile gets the manual duplex
                            // prompt (unless auto scan is on) and IsBizCardScanDuplex is false,
                            // because the back has to be fed as a second pass.
                            if (activeProfile is not null && activeProfile.IsScanBothSides)
                            {
                                IsBizCardScanDuplex = false;
                                LblScanMessageText = IsAutoScanEnabled ? LanguageResourceManager.MSG_BIZ_SCAN_AUTO : LanguageResourceManager.MSG_BIZ_SCAN_MANUAL_DUPLEX;
                            }
                            else
                            {
                                IsBizCardScanDuplex = true;
                                LblScanMessageText = IsAutoScanEnabled ? LanguageResourceManager.MSG_BIZ_SCAN_AUTO : LanguageResourceManager.MSG_BIZ_SCAN_MANUAL;
                            }
                        }
                    }
                    else
                    {
                        if (activeProfile is not null && activeProfile.ScanType == (int)ScanType.IDScan)
                        {
                            IsBizCardScanVisible = false;
                            IsDocumentScanVisible = false;
                            IsIDScanVisible = true;
                            IsBizCardScanDuplex = IsDuplexSupported;
                            LblScanMessageText = IsAutoScanEnabled ? LanguageResourceManager.MSG_BIZ_SCAN_AUTO : LanguageResourceManager.MSG_BIZ_SCAN_MANUAL;
                        }
                        else
                        {
                            IsBizCardScanVisible = false;
                            IsIDScanVisible = false;
                            IsDocumentScanVisible = true;
                            LblScanMessageText = IsAutoScanEnabled ? LanguageResourceManager.MSG_DOC_SCAN_AUTO : LanguageResourceManager.MSG_DOC_SCAN_MANUAL;
                        }
                    }
                    // The scan panel is shown only when auto mode is off, even though the
                    // visibility flags above were set either way.
                    IsScanUIVisible = !isAutoScanModeEnabled;

                    // Waits 100 ms after the property updates and before the scan starts on a
                    // worker thread.
                    await Task.Delay(100);

                    // ******************************** Document Scan Process *********************************
                    if (activeProfile is not null && activeProfile.ScanType == 0)
                    {
                        IsScanDoneButtonEnabled = true;
                        // The capture runs through Task.Run so the blocking scanner call stays off
                        // the UI thread; the feed source is then set back on the main thread.
                        List<SKBitmap> images = await Task.Run(profileScanCapture.DoImageScanProcess);
                        if (images.Any())
                        {
                            if (activeProfile is not null && activeProfile.IsScanBothSides && images.Count > 1)
                            {
                                // Pages are merged in front/back pairs; an unpaired last page, or a
                                // pair whose merge returns null, is added unmerged.
                                if (activeProfile.IsMergeDuplexImages)
                                {
                                    var mergedImages = new List<SKBitmap>();
                                    // Steps two at a time. For example, with 5 pages the ranges
                                    // are (0,1), (2,3) and (4), giving 3 entries if both merges
                                    // succeed; the single last page is added unmerged.
                                    for (int i = 0; i < images.Count; i += 2)
                                    {
                                        var pair = images.GetRange(i, Math.Min(2, images.Count - i));
                                        var mergedImage = pair.Count == 2 ? imageEditingService.Merge2Bitmap(pair[0], pair[1]) : null;
                                        if (mergedImage is not null)
                                            mergedImages.Add(mergedImage);
                                        else
                                            mergedImages.AddRange(pair);
                                    }
                                    images.Clear();
                                    // The whole merged list goes in through Add as one item, while
                                    // the unmerged paths below go through AddRange.
                                    this.scanBatches.Add(mergedImages);
                                }
                                else
                                {
                                    this.scanBatches.AddRange(images);
                                }
                            }
                            else
                            {
                                this.scanBatches.AddRange(images);
                            }
                            MainThread.BeginInvokeOnMainThread(SetDocumentFeedSource);
                        }
                    }
                    // ******************************** ID Card Scan Process *********************************
                    else if (activeProfile is not null && activeProfile.ScanType == (int)ScanType.IDScan)
                    {
                        this.IsScanDoneButtonEnabled = true;
                        List<SKBitmap> images = await Task.Run(profileScanCapture.DocumentScanProcese);
                        if (images.Any())
                        {
                            // Duplex hardware returns both sides in one pass. Otherwise the first
                            // pass only stores the front, and the next call appends the back and
                            // stores the pair as one batch.
                            if (IsDuplexSupported)
                            {
                                this.scanBatches.AddRange(images);
                                MainThread.BeginInvokeOnMainThread(SetIdCardFrontSource);
                            }
                            else if (scannedBitmaps.Any())
                            {
                                this.scannedBitmaps.AddRange(images);
                                this.scanBatches.Add(scannedBitmaps);
                                // A new list is assigned instead of clearing the old one, since
                                // the old list was just added to scanBatches and clearing it would
                                // empty that batch.
                                this.scannedBitmaps = new List<SKBitmap>();
                                MainThread.BeginInvokeOnMainThread(SetIdCardBackSource);
                            }
                            else
                            {
                                this.scannedBitmaps.AddRange(images);
                                MainThread.BeginInvokeOnMainThread(ResetIdCardSources);
                            }
                        }
                    }
                    //***************************** Business Card Scans *************************************
                    else
                    {
                        // In auto mode the TWAIN interface is never shown, whatever the profile
                        // says.
                        bool isScannerTwainShown = activeProfile.IsShowTWAINInterface;
                        if (isAutoScanModeEnabled)
                            isScannerTwainShown = false;

                        // Two-sided capture follows the profile only in manual mode or on duplex
                        // hardware. Auto mode on single-sided hardware always scans one side,
                        // since there is no manual step to feed the back.
                        var ispostiveEndoresement = (isAutoScanModeEnabled == false || IsDuplexSupported) ? activeProfile.IsScanBothSides : false;

                        IsScanDoneButtonEnabled = true;
                        var fixedScanCapture = new FixedScanCapture { IsBizCardDuplex = ispostiveEndoresement, IsShowTwainInterface = isScannerTwainShown, ParentCapture = profileScanCapture };
                        List<SKBitmap> images = await Task.Run(fixedScanCapture.DoBizCardScanProcess);

                        // The busy flag is cleared as soon as any image arrives, before the
                        // batches are built; the final clear below covers the zero-image case.
                        if (images.Count > 0)
                            MainPageViewModel.CurrentInstance.IsLoading = false;

                        switch (images.Count)
                        {
                            case 0: /* no scan images */ break;
                            // Three or more images come from a feeder run. With two-sided capture
                            // on duplex hardware, images are paired in order: 5 images give
                            // batches [1,2] and [3,4], and the 5th stays in scannedBitmaps for the
                            // next call. In every other case each image is its own batch.
                            case > 2:
                                {
                                    IsBizCardScanDuplex = true;
                                    LblScanMessageText = IsAutoScanEnabled ? LanguageResourceManager.MSG_BIZ_SCAN_AUTO : LanguageResourceManager.MSG_BIZ_SCAN_MANUAL;

                                    foreach (var image in images)
                                    {
                                        if (ispostiveEndoresement && IsDuplexSupported)
                                        {
                                            if (scannedBitmaps.Any())
                                            {
                                                // AddRange is called here with a single SKBitmap,
                                                // not a list.
                                                this.scannedBitmaps.AddRange(image);
                                                this.scanBatches.Add(scannedBitmaps);
                                                this.scannedBitmaps = new List<SKBitmap>();
                                            }
                                            else
                                                this.scannedBitmaps.AddRange(image);
                                        }
                                        else
                                        {
                                            this.scanBatches.Add(new List<SKBitmap> { image });
                                        }
                                    }
                                    MainThread.BeginInvokeOnMainThread(SetBizCardFeedSource);
                                    break;
                                }
                            // Handles one or two images. With two-sided capture on single-sided
                            // hardware, this works like the ID path: a front is held, then joined
                            // with the next image as a pair. The break inside that branch skips
                            // the queue source set below.
                            default:
                                {
                                    if (ispostiveEndoresement)
                                    {
                                        if (IsDuplexSupported == false)
                                        {
                                            foreach (var image in images)
                                            {
                                                if (scannedBitmaps.Any())
                                                {
                                                    this.scannedBitmaps.AddRange(image);
                                                    this.scanBatches.Add(scannedBitmaps);
                                                    this.scannedBitmaps = new List<SKBitmap>();
                                                    MainThread.BeginInvokeOnMainThread(SetBizCardFeedBackSource);
                                                }
                                                else
                                                {
                                                    this.scannedBitmaps.AddRange(image);
                                                    MainThread.BeginInvokeOnMainThread(ResetBizCardFeedSources);
                                                }
                                            }
                                            break;
                                        }
                                    }

                                    // On duplex hardware the one or two images returned are a
                                    // single card's front and back, so they go in as one batch;
                                    // otherwise each image is its own card.
                                    if (ispostiveEndoresement && IsDuplexSupported)
                                    {
                                        this.scanBatches.Add(images);
                                    }
                                    else
                                    {
                                        foreach (var image in images)
                                        {
                                            this.scanBatches.Add(new List<SKBitmap> { image });
                                        }
                                    }
                                    MainThread.BeginInvokeOnMainThread(SetBizCardQueueSource);
                                    break;
                                }
                        }
                    }

                    // Counters and contact extraction run for business-card scans when this setting
                    // is true, with the batch count used for both counters.
                    if (isAutoScanModeEnabled && isBusinessCardMode)
                    {
                        GlobalSettings.ZohoService.UpdateBizCardTotal(scanBatches.Count);
                        GlobalSettings.ZohoService.UpdateBizCardAIEnabled(scanBatches.Count);

                        UpdateBusinessCardPopup(true);
                        if (isBusinessCardPopupActive)
                        {
                            // Contact extraction gets the whole batch collection, and only while
                            // the business-card popup is active.
                            ActionSingleton.Instance.AddAIContactsAction.Invoke(scanBatches);
                        }
                    }

                    MainPageViewModel.CurrentInstance.IsLoading = false;
                    // Shows the batch count, not the image count, so a merged or paired card
                    // counts as one; zero shows as an empty label.
                    TotalScans = scanBatches?.Count is null or 0 ? string.Empty : scanBatches.Count.ToString();
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Clearing the busy flag here keeps the early re-entry check from blocking every
                // later scan after a failure.
                MainPageViewModel.CurrentInstance.IsLoading = false;
                LogHandler.LogError(ex);
            }
        }
        #endregion
    }
}

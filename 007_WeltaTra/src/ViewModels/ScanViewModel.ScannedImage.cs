/*
 * Sorts each batch of scanned bitmaps into the view model's session state according to the active
 * profile's scan type. When ID data retention is on, ID images go straight to a verification popup
 * and are not batched. Otherwise the first batch of a session sets up the scan UI flags and
 * message and empties scanBatches. Later batches skip that setup because IsScanUIVisible stays
 * true. Single-sided halves wait in scannedBitmaps until the next side arrives, and image-source
 * updates are queued to the main thread.
 */
using ZalteTor;
using LanreviaLogHandler;
using PrinoDex;
using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.Services;
using WeltaTra.Views;
using WeltaTra.Views.Popups;
using PelneBex;
using QualaNor;
using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Extensions;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Newtonsoft.Json;
using SkiaSharp;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Text.Json.Serialization;

namespace WeltaTra.ViewModels
{
    public partial class ScanViewModel: INotifyPropertyChanged
    {
        /// <summary>
        /// This method handles the scanned image based on the scan type set in the active profile.
        /// It adds the image to the list and invokes the appropriate action to process the image.
        /// It also handles updating the user interface state and managing the scan process for Business Cards, Document and ID Cards.
        /// </summary>
        /// <param name="images"></param>
        /// <returns></returns>
        public async Task HandleScannedImage(List<SKBitmap> images)
        {
            // Any exception, including one from a null list reaching Any(), is logged, and the
            // page's loading flag is cleared so the UI does not stay stuck.
            try
            {
                // An empty list, or a null active profile below, returns without changing any
                // state.
                if (images.Any())
                {
                    bool isDuplexSupported = scannerService.IsDuplexSupported();
                    var activeProfile = GlobalSettings.ActiveProfile;
                    if (activeProfile != null)
                    {
                        // Handle scanned image for ID scan
                        if (GlobalSettings.IsIDDataRetainEnabled&& activeProfile.ScanType == (int)ScanType.IDScan)
                        {
                            // The busy flag covers the whole popup lifetime, and the finally block
                            // resets it even if AddImages or the popup throws; the exception then
                            // reaches the outer catch.
                            GlobalSettings.AppStateIsBusy = true;
                            try
                            {

                                var idVerificationView = App.GetService<IDVerificationView>();

                                await idVerificationView.AddImages(images);
                                idVerificationView.Closed += async (sender, e) =>
                                {
                                };
                                // Awaiting the popup holds this method until the popup closes, so
                                // ID images in retain mode never reach scanBatches or the scan
                                // counters.
                                await App.MainPage.ShowPopupAsync(idVerificationView, new PopupOptions { Shape = null });
                                idVerificationView = null;
                            }
                            finally
                            {
                                GlobalSettings.AppStateIsBusy = false;
                            }
                        }
                        else
                        {
                            // A missing or unparseable setting counts as auto mode on.
                            bool isAutoScanModeEnabled = bool.TryParse(DatabaseUtility.GetSystemSettings("isAutoScanModeEnabled"), out bool parsed) ? parsed : true;
                            GlobalSettings.ZohoService.UpdateScanOperationsCount(ZohoAnalyticsScanOperation.ScanSessions);
                            // Setup runs only when the scan UI is not yet shown, which marks the
                            // first batch of a session. Clearing scanBatches here starts each
                            // session empty, but a pending half in scannedBitmaps is kept.
                            if (!IsScanUIVisible)
                            {
                                // Update UI visibility based on scan type
                                isBusinessCardMode = activeProfile.ScanType == (int)ScanType.BusinessScan;
                                if (isBusinessCardMode)
                                {
                                    IsIDScanVisible = false;
                                    IsDocumentScanVisible = false;
                                    IsBizCardScanVisible = true;
                                    // With duplex hardware, both sides arrive in one pass, so no
                                    // flip prompt is needed.
                                    if (isDuplexSupported)
                                    {
                                        IsBizCardScanDuplex = true;
                                        LblScanMessageText = IsAutoScanEnabled ? LanguageResourceManager.MSG_BIZ_SCAN_AUTO : LanguageResourceManager.MSG_BIZ_SCAN_MANUAL;
                                    }
                                    else
                                    {
                                        // Without duplex but with both sides requested, the duplex
                                        // flag goes false and the manual message asks the user to
                                        // feed the other side separately.
                                        if (activeProfile.IsScanBothSides)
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
                                    // Any scan type other than business card or ID falls through
                                    // to the document settings.
                                    if (activeProfile.ScanType == (int)ScanType.IDScan)
                                    {
                                        IsBizCardScanVisible = false;
                                        IsBizCardScanDuplex = isDuplexSupported;
                                        IsDocumentScanVisible = false;
                                        IsIDScanVisible = true;
                                        LblScanMessageText = IsAutoScanEnabled ? LanguageResourceManager.MSG_BIZ_SCAN_AUTO : LanguageResourceManager.MSG_BIZ_SCAN_MANUAL;

                                    }
                                    else
                                    {
                                        IsIDScanVisible = false;
                                        IsBizCardScanVisible = false;
                                        IsDocumentScanVisible = true;
                                        LblScanMessageText = IsAutoScanEnabled ? LanguageResourceManager.MSG_DOC_SCAN_AUTO : LanguageResourceManager.MSG_DOC_SCAN_MANUAL;
                                    }

                                }
                                scanBatches.Clear();// Clear the list to avoid duplication
                            }
                            // Handle different scan types
                            if (activeProfile.ScanType == (int)ScanType.DocumentScan)
                            {
                                // Setting the UI visible here makes later batches skip the setup
                                // block above.
                                IsScanUIVisible = true;
                                IsScanDoneButtonEnabled = true;
                                // Merging needs at least two images; pages are merged in
                                // front/back pairs, and an unpaired last page, or a pair whose
                                // merge returns null, is added unmerged.
                                if (activeProfile.IsScanBothSides && images.Count > 1 && activeProfile.IsMergeDuplexImages) //Merge duplex scanned images if the option is enabled
                                {
                                    var mergedImages = new List<SKBitmap>();
                                    // Example with 5 images: i=0 merges images 0 and 1, i=2 merges
                                    // 2 and 3, and i=4 takes a one-image range that is added as
                                    // is, giving 3 bitmaps if both merges succeed.
                                    for (int i = 0; i < images.Count; i += 2)
                                    {
                                        var pair = images.GetRange(i, Math.Min(2, images.Count - i));
                                        var mergedImage = pair.Count == 2 ? imageEditingService.Merge2Bitmap(pair[0], pair[1]) : null;
                                        if (mergedImage != null)
                                            mergedImages.Add(mergedImage);
                                        else
                                            mergedImages.AddRange(pair);
                                    }
                                    // The caller's list is emptied once the merged bitmaps hold its
                                    // content, so the separate sides are not batched a second time.
                                    images.Clear();// Clear the list to avoid duplication
                                    // The merged bitmaps enter scanBatches as one Add call, while
                                    // the unmerged path below passes the images to AddRange.
                                    scanBatches.Add(mergedImages);
                                }
                                else
                                {
                                    scanBatches.AddRange(images);
                                }

                                // Source updates are queued to the main thread rather than
                                // awaited, so they may run after this method returns.
                                MainThread.BeginInvokeOnMainThread(SetDocumentSourceDefault);
                            }
                            else if (activeProfile.ScanType == (int)ScanType.IDScan)
                            {
                                // The ID branch turns on scan UI visibility without enabling the
                                // done button.
                                IsScanUIVisible = true;
                                if (images.Any())
                                {
                                    // Duplex hardware delivers both sides at once, so the images
                                    // are batched immediately and the front source is shown.
                                    if (isDuplexSupported)
                                    {
                                        scanBatches.AddRange(images);
                                        MainThread.BeginInvokeOnMainThread(EnableIdCardFrontSource);
                                    }
                                    else if (scannedBitmaps.Any())
                                    {
                                        // Without duplex, the front and back come in two calls:
                                        // the first call only stores images as pending, and the
                                        // second joins them into one batch. For example, call 1
                                        // with [front] waits, and call 2 with [back] adds [front,
                                        // back].
                                        scannedBitmaps.AddRange(images);
                                        scanBatches.Add(scannedBitmaps);
                                        // A new list is assigned instead of clearing, because
                                        // scanBatches now holds the old list and clearing it would
                                        // empty that batch.
                                        scannedBitmaps = new List<SKBitmap>();
                                        MainThread.BeginInvokeOnMainThread(EnableIdCardBackSource);
                                    }
                                    else
                                    {
                                        scannedBitmaps.AddRange(images);
                                        MainThread.BeginInvokeOnMainThread(ResetIdCardFeedSources);
                                    }
                                }
                            }
                            else
                            {
                                // Every scan type except document and ID ends up here and is
                                // handled as business cards; the scan UI is shown only in manual
                                // mode.
                                IsScanUIVisible = !isAutoScanModeEnabled;
                                bool isBothSideScanned = false;
                                // Pairing sides applies only in manual mode or on duplex hardware.
                                // In auto mode without duplex, each image is treated as a separate
                                // card.
                                if (!isAutoScanModeEnabled || isDuplexSupported)
                                {
                                    isBothSideScanned = activeProfile.IsScanBothSides;

                                }
                                var scannedImagesCount = images.Count;
                                if (scannedImagesCount > 0)
                                {
                                    // More than two images is treated as a stream of cards fed in
                                    // one run.
                                    if (scannedImagesCount > 2)
                                    {
                                        IsBizCardScanDuplex = true;
                                        LblScanMessageText = IsAutoScanEnabled ? LanguageResourceManager.MSG_BIZ_SCAN_AUTO : LanguageResourceManager.MSG_BIZ_SCAN_MANUAL;
                                        foreach (var item in images)
                                        {
                                            // Consecutive images are paired as front and back, so
                                            // 4 images give batches [1,2] and [3,4]. With an odd
                                            // count, the last image stays pending in
                                            // scannedBitmaps for the next call.
                                            if(isBothSideScanned && isDuplexSupported)
                                            {
                                                if (scannedBitmaps.Any())
                                                {
                                                    scannedBitmaps.AddRange(item);
                                                    scanBatches.Add(scannedBitmaps);
                                                    scannedBitmaps = new List<SKBitmap>();
                                                }
                                                else
                                                {
                                                    scannedBitmaps.AddRange(item);
                                                }
                                            }
                                            else
                                            {
                                                // In the stream case without pairing, each image
                                                // becomes a one-card batch.
                                                scanBatches.Add(new List<SKBitmap> { item });
                                            }
                                        }

                                        MainThread.BeginInvokeOnMainThread(SetBizCardStreamSource);
                                    }
                                    else if (isBothSideScanned)
                                    {
                                        // With one or two images, pairing alternates: a pending
                                        // front plus this image makes a batch and shows the back
                                        // source, while an image with nothing pending becomes the
                                        // pending front and resets the sources.
                                        foreach (var item in images)
                                        {
                                            if (scannedBitmaps.Any())
                                            {
                                                scannedBitmaps.AddRange(item);
                                                scanBatches.Add(scannedBitmaps);
                                                // A fresh list is needed for the same reason as in
                                                // the ID branch, since the finished pair is still
                                                // referenced from scanBatches.
                                                scannedBitmaps = new List<SKBitmap>();
                                                MainThread.BeginInvokeOnMainThread(EnableBizCardBackSource);
                                            }
                                            else
                                            {
                                                scannedBitmaps.AddRange(item);
                                                MainThread.BeginInvokeOnMainThread(ResetBizCardStreamSources);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Single-sided cards are complete as soon as they are
                                        // scanned, so the done button can be enabled at once.
                                        IsScanDoneButtonEnabled = true;
                                        foreach (var item in images)
                                        {
                                            scanBatches.Add(new List<SKBitmap> { item });
                                        }
                                        MainThread.BeginInvokeOnMainThread(SetBizCardStreamPath);
                                    }

                                    if (isAutoScanModeEnabled)
                                    {
                                        // Both counters receive scanBatches.Count, which is the
                                        // running total for the session rather than the number of
                                        // cards in this call.
                                        GlobalSettings.ZohoService.UpdateBizCardTotal(scanBatches.Count);
                                        GlobalSettings.ZohoService.UpdateBizCardAIEnabled(scanBatches.Count);
                                        UpdateBusinessCardPopup(true);
                                        if (isBusinessCardPopupActive)
                                        {
                                            // The AI contacts action gets the whole batch list,
                                            // not just this call's cards, and only while the
                                            // business card popup is active.
                                            ActionSingleton.Instance.AddAIContactsAction.Invoke(scanBatches);
                                        }
                                    }
                                }
                                
                            }
                            // Loading ends after each non-retain scan type is handled; the retain
                            // ID path and empty input never reach this line.
                            MainPageViewModel.CurrentInstance.IsLoading = false;
                            int totalScans = scanBatches?.Count ?? 0;
                            // A count of zero shows as an empty string, so the counter label stays
                            // blank instead of showing 0.
                            TotalScans = totalScans == 0 ? string.Empty : totalScans.ToString();
                        }
                    }
                    
                }
            }
            catch(Exception ex)
            {
                MainPageViewModel.CurrentInstance.IsLoading = false;
                LogHandler.LogError(ex);
            }
        }

    }
}

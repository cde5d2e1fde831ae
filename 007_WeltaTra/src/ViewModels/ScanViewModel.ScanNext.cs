/*
 * Handles a scan button press by checking the loading flag, the scanner reconnection and the
 * active profile, then mapping the profile DPI to a scan DPI and running the scan on a background
 * thread through a ScanContext. The returned bitmaps are grouped into scanBatches according to the
 * profile's scan type and duplex settings. A single side waiting for its partner is held in the
 * scannedBitmaps field, so a front scanned on one press can pair with a back on the next. Each
 * branch posts a UI path update to the main thread, and afterwards TotalScans is refreshed and
 * IsLoading cleared.
 */
using ZalteTor;
using LanreviaLogHandler;
using PrinoDex;
using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.Utilities;
using SkiaSharp;
using System.ComponentModel;

namespace WeltaTra.ViewModels;

    public partial class ScanViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Being async void, exceptions cannot reach the caller, so the catch below is the only
        /// handler and must reset IsLoading itself.
        /// </summary>
        private async void OnBtnScanClicked()
        {
            try
            {
                //Checking if Scanner is connected. Only if scanner is connected then start scanning
                    if (!(!MainPageViewModel.CurrentInstance.IsLoading 
                        && GlobalUtility.ReConnectScanner(GlobalSettings.SelectedScanner) 
                        && GlobalSettings.ActiveProfile != null))
                    {
                    // Leaves without touching IsLoading; because of short-circuit evaluation
                    // ReConnectScanner is only called when nothing is loading.
                    return;
                    }

                    // Set before the first await so a second press during the scan is rejected by
                    // the check above.
                    MainPageViewModel.CurrentInstance.IsLoading = true;

                    var bizProfile = GlobalSettings.ActiveProfile;
                    await Task.Delay(100);

                    // The profile DPI is mapped one step down: 100 to 75, 200 to 150, 300 to 200,
                    // 600 to 300, and any unlisted value falls to the default and gives 200.
                    var ScanDPIVal = ScanDPI.DPI_200;
                    DPI DPIVal = (DPI)bizProfile.DPI;
                    switch (DPIVal)
                    {
                        case DPI.DPI_100:
                            ScanDPIVal = ScanDPI.DPI_75;
                            break;

                        case DPI.DPI_200:
                            ScanDPIVal = ScanDPI.DPI_150;
                            break;

                        case DPI.DPI_300:
                        default:
                            ScanDPIVal = ScanDPI.DPI_200;
                            break;

                        case DPI.DPI_600:
                            ScanDPIVal = ScanDPI.DPI_300;
                            break;
                    }

                // The scan methods below take their settings from this context, with this view
                // model as owner.
                var scanContext = new ScanContext { Profile = bizProfile, Dpi = ScanDPIVal, Owner = this };

                //For DOCUMENT Category
                if (bizProfile.ScanType == (int)ScanType.DocumentScan)
                    {
                    // Enabled before scanning, so it stays enabled even when the scan returns no
                    // pages.
                    this.IsScanDoneButtonEnabled = true;

                    // Task.Run keeps the scan off the UI thread; the grouping after the await runs
                    // once it completes.
                    List<SKBitmap> bitmaps = await Task.Run(scanContext.ScanWithProfileSettings);

                    if (bitmaps.Any())
                        {
                            // Pages are merged in front/back pairs, and the merged pages form one
                            // batch. Without merging, all pages form one batch.
                            if (bizProfile.IsScanBothSides && bitmaps.Count > 1 && bizProfile.IsMergeDuplexImages)
                            {
                                var mergedPages = new List<SKBitmap>();
                                // Steps over pages in pairs, e.g. 5 pages give merged (0,1),
                                // merged (2,3) and page 4 alone, 3 entries; if a merge returns
                                // null both originals are kept as separate entries.
                                for (int i = 0; i < bitmaps.Count; i += 2)
                                {
                                    if (i + 1 < bitmaps.Count)
                                    {
                                        var front = bitmaps[i];
                                        var back = bitmaps[i + 1];
                                        var merged = imageEditingService.Merge2Bitmap(front, back);
                                        if (merged != null)
                                            mergedPages.Add(merged);
                                        else
                                            mergedPages.AddRange([front, back]);
                                    }
                                    else
                                    {
                                        mergedPages.Add(bitmaps[i]);
                                    }
                                }
                                if (mergedPages.Count > 0)
                                {
                                    // Only empties the local list; the pages stay referenced
                                    // through mergedPages.
                                    bitmaps.Clear();
                                    scanBatches.Add(mergedPages);
                                }
                            }
                            else
                            {
                                // The collection expression adds the list itself, so all pages
                                // become one batch rather than one batch each.
                                scanBatches.AddRange([bitmaps]);
                            }

                            MainThread.BeginInvokeOnMainThread(SetDocumentFeedPath);
                        }
                    }
                //For BIZCARD Category
                else if (bizProfile.ScanType == (int)ScanType.BusinessScan)
                    { 
                    this.IsScanDoneButtonEnabled = true;
                    List<SKBitmap> bitmaps = await Task.Run(scanContext.ScanBizCardDuplex);

                    if (bitmaps.Any())
                    {
                        // IsBizCardScanDuplex is set to true further down when a scan in the other
                        // branch returns more than two pages.
                        if (this.IsBizCardScanDuplex)
                        {
                            scanBatches.AddRange([bitmaps]);
                            MainThread.BeginInvokeOnMainThread(SetIdCardFrontPath);
                        }
                        else if (scannedBitmaps.Any())
                        {
                            // Second press: the pending front and these pages form one batch; a
                            // new list is assigned instead of clearing because the batch keeps a
                            // reference to the old one.
                            scannedBitmaps.AddRange(bitmaps);
                            scanBatches.Add(scannedBitmaps);
                            scannedBitmaps = new List<SKBitmap>();
                            MainThread.BeginInvokeOnMainThread(SetIdCardBackPath);
                        }
                        else
                        {
                            // First press: the pages wait in scannedBitmaps for the next press to
                            // supply the other side.
                            scannedBitmaps.AddRange(bitmaps);
                            MainThread.BeginInvokeOnMainThread(ResetIdCardPaths);
                        }
                    }
                }
                //For All Other Scan Categories - Businesscard, Photo, Receipt, Larger formats
                else
                {
                    List<SKBitmap> bitmaps = await Task.Run(scanContext.ScanFixedColor);

                    if (bitmaps.Count > 0)
                    {
                        //Checking supported features for backward compatibility
                        bool duplexSupport = this.scannerService.IsDuplexSupported();

                        // More than two pages is treated as a feed of several cards, which also
                        // switches later business-card presses to the duplex path.
                        if (bitmaps.Count > 2)
                        {
                            this.IsBizCardScanDuplex = true;
                            LblScanMessageText = IsAutoScanEnabled ? LanguageResourceManager.MSG_BIZ_SCAN_AUTO : LanguageResourceManager.MSG_BIZ_SCAN_MANUAL; 

                            foreach (SKBitmap bitmap in bitmaps)
                            {
                                // With both sides and duplex support, pages alternate front and
                                // back, so 4 pages give 2 batches of 2; with an odd count the last
                                // page stays pending in scannedBitmaps for the next press.
                                if (bizProfile.IsScanBothSides && duplexSupport)
                                {
                                    if (scannedBitmaps.Any())
                                    {
                                        scannedBitmaps.AddRange([bitmap]);
                                        scanBatches.Add(scannedBitmaps);
                                        scannedBitmaps = new List<SKBitmap>();
                                    }
                                    else
                                    {
                                        scannedBitmaps.AddRange([bitmap]);
                                    }
                                }
                                else
                                {
                                    // Single-sided or no duplex support: every page becomes its
                                    // own batch.
                                    scanBatches.Add(new List<SKBitmap> { bitmap });
                                }
                            }

                            MainThread.BeginInvokeOnMainThread(SetBizCardFeedPath);
                        }
                        else
                        {
                            if (bizProfile.IsScanBothSides)
                            {
                                // Without duplex support each page pairs with a pending one,
                                // across presses if needed; one page per press gives a batch on
                                // every second press, and two pages in one press pair here and
                                // post both UI updates in turn.
                                if (!duplexSupport)
                                {
                                    foreach (SKBitmap skBitmap in bitmaps)
                                    {
                                        if (scannedBitmaps.Any())
                                        {
                                            scannedBitmaps.AddRange([skBitmap]);
                                            scanBatches.Add(scannedBitmaps);
                                            scannedBitmaps = new List<SKBitmap>();
                                            MainThread.BeginInvokeOnMainThread(SetBizCardFeedBackPath);
                                        }
                                        else
                                        {
                                            scannedBitmaps.AddRange([skBitmap]);
                                            MainThread.BeginInvokeOnMainThread(ResetBizCardFeedPaths);
                                        }
                                    }
                                }
                                else
                                {
                                    // With duplex support the one or two pages returned are
                                    // already one card, so they form a single batch.
                                    scanBatches.Add(bitmaps);
                                    MainThread.BeginInvokeOnMainThread(SetBizCardQueuePath);
                                }
                            }
                            else
                            {
                                foreach (SKBitmap bitmap in bitmaps)
                                {
                                    scanBatches.Add(new List<SKBitmap> { bitmap });
                                }

                                MainThread.BeginInvokeOnMainThread(SetBizCardQueuePath);
                            }
                        }
                        }//End of If - scanned images are not empty
                }

                // TotalScans counts batches, not pages, and is empty when there are none.
                if ((scanBatches?.Count ?? 0) > 0)
                    TotalScans = scanBatches?.Count.ToString();
                        else
                            TotalScans = string.Empty;

                // Reached only when no exception was thrown; the catch clears the flag otherwise.
                MainPageViewModel.CurrentInstance.IsLoading = false;
            }
            catch(Exception ex)
            {
                MainPageViewModel.CurrentInstance.IsLoading = false;
                LogHandler.LogError(ex);
            }
        }//End of Btn_Scan_Clicked 
    }

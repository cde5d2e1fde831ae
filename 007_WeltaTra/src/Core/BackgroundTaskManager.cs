/*
 * Runs a polling loop that scans from the feeder whenever auto-scan is on, the app is idle, a
 * scanner reconnects, a profile is active and the Scan menu is shown. Scan settings come from the
 * active profile, and the scanned bitmaps go to a shared processing action. StartBackgroundTask
 * reads the stored auto-scan setting and launches the loop without awaiting it. StartAutoScan and
 * StopAutoScan only flip the flag that the loop reads on each pass, so a change never interrupts a
 * scan already running.
 */
using PrinoDex;
using QualaNor;
using ZalteTor;
using WeltaTra.BindingConverters;
using WeltaTra.Constants;
using WeltaTra.Models;
using WeltaTra.Utilities;
using WeltaTra.ViewModels;
using SkiaSharp;
using System.Collections.Concurrent;

namespace WeltaTra.Core
{
    public class BackgroundTaskManager
    {
        /// <summary>
        /// Read once per pass before the feeder is checked; while it is false, each pass only waits
        /// 2 seconds.
        /// </summary>
        private bool _isAutoScanStarted;
        private IScannerService _scannerService;
        private int _lastScrollPosition;
        private CancellationTokenSource cts = new CancellationTokenSource();
        private IImageEditingService imageEditingService;

        public BackgroundTaskManager(IScannerService scannerService)
        {
            _scannerService = scannerService;
            imageEditingService = App.GetService<IImageEditingService>();
        }

        private async Task StartScanCheckerTask()
        {
            // Any exception is swallowed by the catch, so this loop only ends with the
            // process; a failing pass waits 2 seconds before it restarts.
            while (true)
            {
                try
                {
                    // The checks short-circuit, so ReConnectScanner runs only when the app is not
                    // busy and not loading. A failed reconnect or a missing profile backs off for
                    // 10 seconds instead of 2.
                    if (GlobalSettings.AppStateIsBusy ||
                        MainPageViewModel.CurrentInstance.IsLoading ||
                        (!GlobalUtility.ReConnectScanner(GlobalSettings.SelectedScanner) || GlobalSettings.ActiveProfile == null))
                    {
                        await Task.Delay(TimeSpan.FromSeconds(10));
                        continue;
                    }

                    // IsFeederLoaded is only queried while auto-scan is on; an empty feeder or
                    // another menu falls through to the 2-second wait.
                    if (_isAutoScanStarted && _scannerService.IsFeederLoaded() && MainPageViewModel.CurrentInstance.ActiveNavigationMenu == NavigationMenu.Scan)
                    {
                        var cardScanning = GlobalSettings.ActiveProfile;

                        // With the feeder still loaded, the license message repeats about every 4
                        // seconds until a license is valid or the profile changes.
                        if (!GlobalSettings.IsBizLicenseValid && cardScanning.ScanType == (int)ScanType.BusinessScan)
                        {
                            await UIUtility.ShowMessage(LanguageResourceManager.MSG_LICENSE_REQ_BUSINESS, MessageType.Information);
                            await Task.Delay(TimeSpan.FromSeconds(4));
                            continue;
                        }
                        else if (!GlobalSettings.IsIdLicenseValid && cardScanning.ScanType == (int)ScanType.IDScan)
                        {
                            await UIUtility.ShowMessage(LanguageResourceManager.MSG_LICENSE_REQ_DRIVER, MessageType.Information);
                            await Task.Delay(TimeSpan.FromSeconds(4));
                            continue;
                        }

                        // Stays at 300 for any profile DPI value that matches none of the cases
                        // below.
                        ScanDPI scanDPI = ScanDPI.DPI_300;

                        switch ((DPI)cardScanning.DPI)
                        {
                            case DPI.DPI_100: scanDPI = ScanDPI.DPI_100; break;
                            case DPI.DPI_200: scanDPI = ScanDPI.DPI_200; break;
                            case DPI.DPI_300: scanDPI = ScanDPI.DPI_300; break;
                            case DPI.DPI_600: scanDPI = ScanDPI.DPI_600; break;
                        }

                        var scanType = (ScanType)cardScanning.ScanType; // 1 -> Business Card, 2 -> Driver License

                        // Business scans ignore the profile's color, DPI and page size and always
                        // use Color, 300 DPI and A4. ID scans use the profile's color and DPI, A4,
                        // duplex only if the scanner supports it, and forced auto-crop. For
                        // example, an ID profile at 600 DPI with auto-crop off still scans at 600
                        // DPI and crops. Other types take page size and both-sides from the
                        // profile. CancellationToken.None means StopAutoScan cannot abort a scan
                        // in progress.
                        var taskBackground = Task.Run(() =>
                        {
                            return _scannerService.ScanDocument(
                                (ScanMode)(scanType == ScanType.BusinessScan ? (int)ScanMode.Color : cardScanning.Color),
                                scanType == ScanType.BusinessScan ? ScanDPI.DPI_300 : scanDPI,
                                CancellationToken.None,
                                scanType == ScanType.BusinessScan || scanType == ScanType.IDScan ? PageSize.LAYOUT_A4 : (PageSize)cardScanning.PageSize,
                                scanType == ScanType.IDScan ? _scannerService.IsDuplexSupported() : cardScanning.IsScanBothSides,
                                scanType == ScanType.IDScan || cardScanning.IsAutoCrop,
                                cardScanning.IsAutoDeskew,
                                cardScanning.IsBlankPageRemoval,
                                cardScanning.IsAutoRotate,
                                false);
                        });

                        // Set after the scan has started, so the next pass's IsLoading guard holds
                        // off until the processing below ends.
                        MainPageViewModel.CurrentInstance.IsLoading = true;

                        try
                        {
                            var scannedBitmaps = await taskBackground;
                            MainPageViewModel.CurrentInstance.IsLoading = false;

                            // An empty result, or no registered action, drops the scan without any
                            // message.
                            if (scannedBitmaps.Any() && ActionSingleton.Instance.AutoScanProcessAction != null)
                                await ActionSingleton.Instance.AutoScanProcessAction(scannedBitmaps);
                        }
                        finally
                        {
                            // Repeated so IsLoading also ends false after the processing action or a failure.
                            MainPageViewModel.CurrentInstance.IsLoading = false;
                        }
                    }

                    await Task.Delay(TimeSpan.FromSeconds(2));
                }
                catch
                {
                    await Task.Delay(TimeSpan.FromSeconds(2));
                }
            }
        }

        public void StartAutoScan()
        {
            _isAutoScanStarted = true;
        }

        public void StopAutoScan()
        {
            _isAutoScanStarted = false;
        }

        public void StartBackgroundTask()
        {
            _isAutoScanStarted = GlobalUtility.StringToBool(DatabaseUtility.GetSystemSettings(GlobalVar.KEY_AUTO_SCAN_ENABLE), true);
            // Not awaited: the call returns at the loop's first await, and each call starts a
            // separate loop that shares this instance's flag.
            StartScanCheckerTask();
        }
    }
}

/*
 * Runs one scan through twainApi when the service is ready and converts each returned Bitmap into
 * an SKBitmap. The shared scannerState field blocks overlapping scans: it holds scanning for the
 * duration and returns to ready on every exit after that point.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using RalteRia;
using System.Drawing;
using System.Linq;
using SkiaSharp;

namespace PrinoDex
{
    public partial class ScannerService : IScannerService
    {
        /// <summary>
        /// Returns an empty list when no scan happens and null when an exception is caught, so
        /// callers must tell these apart.
        /// </summary>
        public List<SKBitmap> ScanDocument(ScanMode mode, ScanDPI dpi, CancellationToken tokenSource, PageSize layout = PageSize.LAYOUT_NONE, bool isDuplex = false, bool isAutoCrop = false, bool autoDeskew = false, bool blankPageRemoval = false, bool autoRotate = false, bool showTwainUI = false)
        {
            try
            {
                List<SKBitmap> scannedBitmaps = new List<SKBitmap>();

                // Any state other than ready returns at once and leaves the state unchanged.
                if (scannerState == SCANNER_STATE.SCANNER_MALFUNCTION)
                    return scannedBitmaps;
                else if (scannerState == SCANNER_STATE.SCANNER_IDLE)
                    return scannedBitmaps;
                else if (scannerState != SCANNER_STATE.SCANNER_READY)
                    return scannedBitmaps;

                scannerState = SCANNER_STATE.SCANNER_SCANNING;

                // A paper status of 0 ends the call early, restoring ready so later scans can
                // proceed.
                if (GetPaperStatus() == 0)
                {
                    scannerState = SCANNER_STATE.SCANNER_READY;
                    return scannedBitmaps;
                }

                ApplyScanSettings(mode, dpi, layout, isDuplex, isAutoCrop, autoDeskew, autoRotate, blankPageRemoval, showTwainUI);

                var scanResult = twainApi.Scan();

                // A failed, null or empty result still yields an empty list rather than null.
                if (scanResult.Success && scanResult.Data != null && scanResult.Data.Any())
                {
                    foreach (Bitmap img in scanResult.Data)
                    {
                        scannedBitmaps.Add(ToSKBitmap(img));
                    }
                }

                scannerState = SCANNER_STATE.SCANNER_READY;

                return scannedBitmaps;
            }
            catch (Exception)
            {
                // The state is restored only if this call set it to scanning.
                if (scannerState == SCANNER_STATE.SCANNER_SCANNING)
                    scannerState = SCANNER_STATE.SCANNER_READY;
                return null;
            }
        }
    }
}

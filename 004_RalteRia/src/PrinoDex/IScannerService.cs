/*
 * Declares the operations a scanner back end provides: opening and closing a named scanner,
 * maintenance, listing sources and capabilities, reporting state, and scanning pages into
 * SkiaSharp bitmaps.
 */
using System.Collections.Generic;
using SkiaSharp;
using System.Threading;

namespace PrinoDex
{
    public interface IScannerService
    {
        SiResult OpenInterface(string scanner);
        SiResult CloseInterface();
        SiResult Calibrate();
        SiResult Clean();
        bool IsFeederLoaded();
        List<ScannerSourceInfo> GetSources();
        /// <summary>
        /// Only mode, dpi and the cancellation token are required; the optional arguments default
        /// to no page layout with every flag off.
        /// </summary>
        List<SKBitmap> ScanDocument(ScanMode mode, ScanDPI dpi, CancellationToken tokenSource, PageSize layout = PageSize.LAYOUT_NONE, bool isDuplex = false, bool isAutoCrop = false, bool autoDeskew = false, bool blankPageRemoval = false, bool autoRotate = false, bool showTwainUI = false);
        bool IsScannerMalf();
        bool SI_IsScannerAvailable();
        bool IsScannerAvailable(string source);
        SiScannerState GetScannerState();
        string GetScannerSerialNumber();
        void StartPrefeedWithCarrierSheetMode(double feedDistance);
        List<ScanPageSize> GetSupportedPaperSizes(string scannerName);
        List<string> GetSupportedDPI();
        bool IsDuplexSupported();
        void RefreshSources();
        /// <summary>
        /// Returns a SCANNER_STATE, a different type from GetScannerState's SiScannerState.
        /// </summary>
        SCANNER_STATE GetCurrentState();
        void SetCurrentState();
    }
}

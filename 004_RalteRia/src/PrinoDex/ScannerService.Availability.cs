/*
 * Reports whether a named scanner can be used, answering yes without probing while the shared
 * scanner state is calibrating, scanning, or cleaning with a blank source, and otherwise asking
 * the TWAIN layer and caching the answer in the shared busy flag and status message.
 */
#define DEBUG
using System;
#region SS
using System.Drawing.Imaging;
#endregion SS
using System.Collections.Concurrent;
using RalteRia;
using SkiaSharp;

namespace PrinoDex
{
    public partial class ScannerService : IScannerService
    {
        public bool IsScannerAvailable(string source)
        {
            try
            {
                if ((string.IsNullOrWhiteSpace(source) && scannerState == SCANNER_STATE.SCANNER_CLEANING)
                    || scannerState == SCANNER_STATE.SCANNER_CALIBRATING
                    || scannerState == SCANNER_STATE.SCANNER_SCANNING)
                    return true;

                var connectResult = twainApi.IsScannerConnected(source);
                var connected = connectResult.Success && connectResult.Data;

                // A repeat check of the same connected source, compared case-insensitively,
                // returns here and skips the DPI refresh and the reset to ready.
                if (isBusy == connected && isBusy
                    && statusMessage.Equals(source, StringComparison.OrdinalIgnoreCase)
                    )
                    return isBusy;

                isBusy = connected;

                if (isBusy)
                {
                    // Remembering the source lets the next call for it take the early return
                    // above.
                    statusMessage = source;
                    RefreshDpi();
                    scannerState = SCANNER_STATE.SCANNER_READY;
                    return true;
                }
                else
                {
                    // Clearing the remembered source means a later reconnect refreshes DPI again.
                    if (!string.IsNullOrWhiteSpace(statusMessage))
                        statusMessage = string.Empty;
                }

                return isBusy;
            }
            catch (Exception)
            { }
            // Any exception, including one from the connection check, reports the scanner as
            // unavailable.
            return false;
        }
    }
}

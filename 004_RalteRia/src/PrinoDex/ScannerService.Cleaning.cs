/*
 * Runs a cleaning cycle through the TWAIN layer only when the scanner is ready, holding the
 * cleaning state during the call and mapping every other state to an error code.
 */
using System;
using RalteRia;

namespace PrinoDex
{
    // Main Scanner Service Implementation
    public partial class ScannerService : IScannerService
    {
        public SiResult Clean()
        {
            try
            {
                var cleaningState = SCANNER_STATE.SCANNER_CLEANING;
                if (scannerState == SCANNER_STATE.SCANNER_READY)
                {
                    // While cleaning, a second call to this method falls to the final else branch
                    // and gets SirScannerBusy.
                    scannerState = cleaningState;
                    // Success requires both a successful call and a true Data value.
                    SiResult result = SiResult.SirUnknownError;
                    var cleanResult = twainApi.Clean();
                    if (cleanResult.Success && cleanResult.Data)
                        result = SiResult.SirSuccess;
                    scannerState = SCANNER_STATE.SCANNER_READY;
                    return result;
                }
                else
                {
                    // Malfunction maps to not-ready, idle to interface-not-open, and any other
                    // state to busy.
                    if (scannerState == SCANNER_STATE.SCANNER_MALFUNCTION)
                        return SiResult.SirScannerNotReady;
                    else if (scannerState == SCANNER_STATE.SCANNER_IDLE)
                        return SiResult.SirInterfaceNotOpen;
                    else
                        return SiResult.SirScannerBusy;
                }
            }
            catch (Exception)
            {
                // Resets to ready so an exception from twainApi.Clean cannot leave the scanner
                // stuck in cleaning.
                scannerState = SCANNER_STATE.SCANNER_READY;
                return SiResult.SirUnknownError;
            }
        }
    }
}

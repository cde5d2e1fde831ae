/*
 * Opens a named scanner through twainApi, with the shared scannerState field deciding whether to
 * open at all: ready returns success, malfunction is refused, and any other state moves through
 * opening to ready or back to idle.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Concurrent;
using RalteRia;

namespace PrinoDex;

public partial class ScannerService : IScannerService
{
    public SiResult OpenInterface(string scanner)
    {
        SiResult ret;
        try
        {
            if (scannerState == SCANNER_STATE.SCANNER_READY)
            {
                ret = SiResult.SirSuccess;
            }
            else if (scannerState == SCANNER_STATE.SCANNER_MALFUNCTION)
            {
                ret = SiResult.SirScannerNotReady;
            }
            else
            {
                scannerState = SCANNER_STATE.SCANNER_OPENING;
                ret = SiResult.SirUnknownError;
                var rc = twainApi.OpenSource(scanner);

                // Both the call succeeding and Data being true are required.
                if (rc.Success && rc.Data)
                {
                    scannerState = SCANNER_STATE.SCANNER_READY;
                    ret = SiResult.SirSuccess;
                    return ret;
                }
                else
                {
                    statusMessage = string.Empty;
                    scannerState = SCANNER_STATE.SCANNER_IDLE;
                }
            }
        }
        catch (Exception)
        {
            // Idle lets a later call try again.
            scannerState = SCANNER_STATE.SCANNER_IDLE;
            ret = SiResult.SirUnknownError;
        }

        return ret;
    }
}

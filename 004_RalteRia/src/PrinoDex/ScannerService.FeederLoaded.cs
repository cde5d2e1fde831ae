/*
 * Reports whether the feeder holds paper, querying the paper status only in the ready state and
 * answering false for any other state or any exception.
 */
using System;
using SkiaSharp;

namespace PrinoDex
{
    public partial class ScannerService : IScannerService
    {

        public bool IsFeederLoaded()
        {
            try
            {
                if (scannerState == SCANNER_STATE.SCANNER_READY)
                {
                    var status = GetPaperStatus();
                    // Any nonzero status counts as loaded.
                    return status != 0;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}

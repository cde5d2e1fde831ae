/*
 * Closes the scanning source through twainApi and resets the service to idle with an empty status
 * message, and reports whether twainApi says duplex is supported.
 */
using RalteRia;
using System;

namespace PrinoDex
{
    public partial class ScannerService : IScannerService
    {

        public SiResult CloseInterface()
        {
            SiResult status;
            try
            {
                twainApi.CloseSource();
                statusMessage = string.Empty;
                status = SiResult.SirSuccess;
                scannerState = SCANNER_STATE.SCANNER_IDLE;
            }
            catch (Exception e)
            {
                // The exception is swallowed, so scannerState and statusMessage keep whatever
                // values they had before the failed close.
                status = SiResult.SirUnknownError;
            }
            return status;
        }
        public bool IsDuplexSupported()
        {
            return twainApi.IsDuplex();
        }
    }
}

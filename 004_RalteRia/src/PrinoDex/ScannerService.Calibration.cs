/*
 * Runs a scanner calibration through the TWAIN wrapper, and only when the shared scanner state is
 * READY. The state is set to CALIBRATING and defaultInstance is claimed for the duration of the
 * call. Both are restored afterwards, on success, failure or exception.
 */
using System;
using RalteRia;

namespace PrinoDex
{
    public partial class ScannerService : IScannerService
    {
        public SiResult Calibrate()
        {
            SiResult result;
            try
            {
                // Rejections are checked in order: malfunction gives not ready, idle gives
                // interface not open, and any other non-ready state gives busy.
                if (scannerState == SCANNER_STATE.SCANNER_MALFUNCTION)
                {
                    result = SiResult.SirScannerNotReady;
                    return result;
                }
                if (scannerState == SCANNER_STATE.SCANNER_IDLE)
                {
                    result = SiResult.SirInterfaceNotOpen;
                    return result;
                }
                if (scannerState != SCANNER_STATE.SCANNER_READY)
                {
                    result = SiResult.SirScannerBusy;
                    return result;
                }
                scannerState = SCANNER_STATE.SCANNER_CALIBRATING;
                SiResult sirFunctionResult = SiResult.SirUnknownError;
                // If another instance already holds defaultInstance, the state goes back to READY
                // and busy is returned, leaving that claim untouched.
                if (defaultInstance != null)
                {
                    scannerState = SCANNER_STATE.SCANNER_READY;
                    result = SiResult.SirScannerBusy;
                    return result;
                }
                defaultInstance = this;
                ActionResult<bool> calibrateResult = twainApi.Calibrate();
                // A call that succeeds but returns false counts as an unknown error.
                if (calibrateResult.Success && calibrateResult.Data)
                {
                    sirFunctionResult = SiResult.SirSuccess;
                }
                else
                {
                    sirFunctionResult = SiResult.SirUnknownError;
                }
                defaultInstance = null;
                scannerState = SCANNER_STATE.SCANNER_READY;
                result = sirFunctionResult;
            }
            catch (Exception)
            {
                // Clears the claim and the CALIBRATING state so a thrown call does not leave the
                // scanner stuck.
                defaultInstance = null;
                scannerState = SCANNER_STATE.SCANNER_READY;
                result = SiResult.SirUnknownError;
            }
            return result;
        }
    }
}

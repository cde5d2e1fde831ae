/*
 * Reports scanner status by combining TWAIN availability with the shared scannerState, returning
 * an SIResult.
 */
using System;
using RalteRia;
namespace PrinoDex;
public partial class ScannerService : IScannerService
{
	public SIResult GetScannerStatus(ref SIScannerStatus status)
	{
		SIResult result59;
		try
		{
			ActionResult<bool> actionResult = twainApi.IsAvailable();
			// Checked first, so an available source reports ready even mid-scan; a failed query
			// falls through to the state checks.
			if (actionResult.Success && actionResult.Data)
			{
				status = SIScannerStatus.SI_SS_ONLINE_READY;
			}
			else if (scannerState == SCANNER_STATE.SCANNER_CLEANING || scannerState == SCANNER_STATE.SCANNER_CALIBRATING || scannerState == SCANNER_STATE.SCANNER_SCANNING)
			{
				status = SIScannerStatus.SI_SS_ONLINE_BUSY;
			}
			else
			{
				status = SIScannerStatus.SI_SS_OFFLINE;
			}
			result59 = SIResult.SIR_SUCCESS;
		}
		catch (Exception)
		{
			// Here status keeps the caller's value.
			result59 = SIResult.SIR_UNKNOWN_ERROR;
		}
		return result59;
	}
}

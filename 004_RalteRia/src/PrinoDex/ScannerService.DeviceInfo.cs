using System;
using System.Collections.Generic;
using System.Linq;
using static System.Runtime.InteropServices.JavaScript.JSType;
using RalteRia;
using static System.Net.Mime.MediaTypeNames;
using SkiaSharp;

namespace PrinoDex
{
	// Scanner Service class for Windows platform - Using a Universal TWAIN driver
	public partial class ScannerService : IScannerService
	{
        
        // check scanner state
        public SiScannerState GetScannerState()
		{
			ActionResult<bool> available = twainApi.IsAvailable();
			return available.Success && available.Data ? SiScannerState.StateConnected : SiScannerState.StateDisconnected;
		}

		public bool IsScannerMalf()
		{
			try
			{
				return (false);
			}
			catch (Exception e) 
			{
				return (false);
			}
		}


		// check if scanner is ok(no error)
		public bool SI_IsScannerAvailable()
		{
			try
			{
				SiScannerState stateResult = GetScannerState();
				// Only a connected state counts as available.
				if (stateResult != SiScannerState.StateConnected)
				{
					return false;
				}

				return true;
			}
			catch (Exception e)
			{
				return false;
			}
		}


		public string GetScannerSerialNumber()
		{
			return string.Empty;             
		}


		// Returns the list of discovered scanner sources
		public List<ScannerSourceInfo> GetSources()
		{
            // Returns the stored list itself, which can be null if discovery never assigned it.
            return discoveredSources;
		}


		private SIResult GetUnknownResult()
		{
			try
			{
				return (SIResult.SIR_UNKNOWN_ERROR);
			}
			catch (Exception e)
			{
				return SIResult.SIR_UNKNOWN_ERROR;
			}
		}


		// Returns a list of available page(s) size(s) from scanner 
		public List<ScanPageSize> GetSupportedPaperSizes(string scannerName)
		{
			List<ScanPageSize> SupportedPaperSizes = new();
			var ps = twainApi.GetAvailablePageSizes();
            foreach (var p in ps)
            {
                SupportedPaperSizes.Add(new ScanPageSize()
                {
                    Name = p.DisplayName,
                    PageSize = (PageSize)p.LayoutID
                });
            }
			return SupportedPaperSizes;
		}


		// Returns a list of available DPI(s) from scanner
		public List<string> GetSupportedDPI()
		{
			// Returns the live list, not a copy, so it reflects the last RefreshDpi and callers
			// see later changes.
			return messages;
		}


		private SIResult ResolveScannerResult(ref string strDpi)
		{
			try
			{
				return (SIResult.SIR_UNKNOWN_ERROR);
			}
			catch (Exception e)
			{
				return SIResult.SIR_UNKNOWN_ERROR;
			}
		}


		// Get Scanner Error
		private SIResult GetStateResult()
		{
			try
			{
				// Check order matters: malfunction and idle are tested before the generic
				// not-ready case, which maps every other non-ready state to busy.
				if (scannerState == SCANNER_STATE.SCANNER_MALFUNCTION) return SIResult.SIR_SCANNER_NOT_READY;
				else if (scannerState == SCANNER_STATE.SCANNER_IDLE) return SIResult.SIR_INTERFACE_NOT_OPEN;
				else if (scannerState != SCANNER_STATE.SCANNER_READY) return SIResult.SIR_SCANNER_BUSY;
				else return (SIResult.SIR_UNKNOWN_ERROR);
			}
			catch (Exception e)
			{
				return SIResult.SIR_UNKNOWN_ERROR;
			}
		}


		// This function fills list of dpi supported by scanner
		private void RefreshDpi()
		{
            // Cleared first so repeated refreshes replace the list instead of appending duplicate
            // DPI values.
            messages.Clear();
			messages.AddRange(twainApi.GetDPI());
		}
	}


}

/*
 * Builds the list of usable scanner sources by creating the RalteRia toolkit object, initializing
 * it to set scannerState, asking it for its sources, and adding to discoveredSources those whose
 * manufacturer matches one of three string-table entries.
 */
using Microsoft.Win32;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace PrinoDex
{
    using RalteRia;

    public partial class ScannerService : IScannerService
    {
        
        private void DiscoverSources()
        {
            twainApi = new RalteRiaAPI();
            if (twainApi == null)
            {
                scannerState = SCANNER_STATE.SCANNER_NO_INIT;
                return;
            }
            RalteRia.ActionResult<List<TwainSourceInfo>> twainActionResult;

            // scannerState reflects only whether toolkit initialization succeeded, and the source
            // lookup below runs in either case.
            if(twainApi.InitilizeToolKit())
            {
                scannerState = SCANNER_STATE.SCANNER_IDLE;
            }
            else
            {
               scannerState = SCANNER_STATE.SCANNER_NO_INIT;
            }

                twainActionResult = twainApi.GetSources();

                // If the lookup fails, nothing is added and the state set above stays.
                if (twainActionResult.Success == true)
                {
                    foreach (var twainSourceInfo in twainActionResult.Data)
                    {
                        // The test is a case-insensitive substring match, so any of the three
                        // table strings appearing anywhere in the manufacturer qualifies.
                        if ((twainSourceInfo.Manufacturer.Contains(StringTable.GetString(14139), StringComparison.OrdinalIgnoreCase)) ||
                   (twainSourceInfo.Manufacturer.Contains(StringTable.GetString(14204), StringComparison.OrdinalIgnoreCase)) ||
                   (twainSourceInfo.Manufacturer.Contains(StringTable.GetString(14174), StringComparison.OrdinalIgnoreCase)))
                        {
                            // Only the source and its name are carried over.
                            discoveredSources.Add(new ScannerSourceInfo
                            {
                                Source = twainSourceInfo.Source,
                                SourceName = twainSourceInfo.SourceName
                            });
                        }
                    }
                }
            
        }
    }
}

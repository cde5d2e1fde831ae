/*
 * Enumerates TWAIN sources through the DTWAIN native API, reads each source's product name and
 * manufacturer, and keeps those accepted by IsSupportedSourceName. Accepted sources fill the
 * shared sourceInfos list and settingsMap, which are cleared first, and the list is returned
 * wrapped in an ActionResult, while any exception becomes an error result.
 */
using Valnodor;
using System;
using System.Collections.Generic;
using System.Text;

namespace RalteRia;
public partial class RalteRiaAPI
{
    private ActionResult<List<TwainSourceInfo>> GetSources2()
    {
        nint sourceArray = IntPtr.Zero;
        StringBuilder Name;
        int NumSources = 0, j = 0;

        TwainSourceInfo source;

        // Clearing first makes each call replace earlier results rather than append to them.
        settingsMap.Clear();
        sourceInfos.Clear();

        try
        {
            sourceArray = IntPtr.Zero;
            if (TwainAPI.DTWAIN_EnumSources(ref sourceArray) > 0)
            {
                nint CurSource = IntPtr.Zero;
                NumSources = TwainAPI.DTWAIN_ArrayGetCount(sourceArray);
                for (j = 0; j < NumSources; j++)
                {
                    TwainAPI.DTWAIN_ArrayGetSourceAt(sourceArray, j, ref CurSource);
                    // Capacity 256 matches the length passed to both name calls, and the builder
                    // is reused for the manufacturer after the product name is copied out.
                    Name = new StringBuilder(256);
                    TwainAPI.DTWAIN_GetSourceProductName(CurSource, Name, 256);
                    source = new TwainSourceInfo();
                    source.Source = Name.ToString();
                    // Both fields hold the same product name, so settingsMap maps each name to
                    // itself.
                    source.SourceName = Name.ToString();
                    TwainAPI.DTWAIN_GetSourceManufacturer(CurSource, Name, 256);
                    source.Manufacturer = Name.ToString();
                    if (IsSupportedSourceName(source.Source))
                    {
                        sourceInfos.Add(source);
                        settingsMap.Add(source.SourceName, source.Source);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // Sources added before the exception stay in the shared collections.
            return new ActionResult<List<TwainSourceInfo>>(true, ex.Message);
        }
        return new ActionResult<List<TwainSourceInfo>>(sourceInfos);
    }
}

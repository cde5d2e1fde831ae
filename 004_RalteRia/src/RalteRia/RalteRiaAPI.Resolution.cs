/*
 * Converts a ScanDPI value and applies it to the device, returning a bool rather than throwing.
 */
using System;
using Valnodor;

namespace RalteRia;

public partial class RalteRiaAPI
{
    private bool TrySetResolution(ScanDPI dpi)
    {
        try
        {
            int resolution = ResolveDpi(dpi);
            if (Valnodor.TwainAPI.DTWAIN_SetResolution(deviceHandle, resolution) == 1)
            {
                // Success needs both a return of 1 and a non-zero handle.
                if (deviceHandle != IntPtr.Zero)
                    return true;
                else
                    return false;
            }
            else
                return false;
        }
        catch (Exception ex)
        {
            // Any exception, including from ResolveDpi, becomes false.
            return false;
        }
    }
}

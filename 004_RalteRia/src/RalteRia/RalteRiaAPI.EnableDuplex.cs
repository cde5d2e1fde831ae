/*
 * Turns duplex on or off for the device handle, returning false when the handle is zero or the
 * call throws.
 */
using System;
using Valnodor;
using static Valnodor.TwainAPI;
namespace RalteRia;

public partial class RalteRiaAPI
{
    private bool EnableDuplex(bool args)
    {
        try
        {
            if (deviceHandle != IntPtr.Zero)
            {
                DTWAIN_EnableDuplex(deviceHandle, args ? 1 : 0);
                return true;
            }
            return false;
        }
        catch { return false; }
    }
}

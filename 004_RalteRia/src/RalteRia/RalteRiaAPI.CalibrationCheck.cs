/*
 * Opens the current source and reads one device capability through the TWAIN wrapper, returning
 * true only when the first value read back equals 1. Each other path (the source fails to open,
 * there is no device handle, or an exception is thrown) returns false.
 */
using System;
using Valnodor;

namespace RalteRia
{
    public partial class RalteRiaAPI
    {
        private ActionResult<bool> ReadCapabilityValues()
        {
            int num = 0;
            ActionResult<bool> result;
            if (OpenSource(CurrentSource).Success)

            {
                try
                {
                    int capability = 48640;
                    if (deviceHandle != IntPtr.Zero)
                    {
                        IntPtr ptr = TwainAPI.DTWAIN_ArrayCreate(2, 1);
                        TwainAPI.DTWAIN_GetCapValuesEx2(deviceHandle, capability, 1, 32, 6, ref ptr);
                        // The read must find a value of 1, so leftover state counts as false.
                        num = 0;
                        TwainAPI.DTWAIN_ArrayGetAtLong(ptr, 0, ref num);
                        result = new ActionResult<bool>(num == 1);
                    }
                    else
                    {
                        result = new ActionResult<bool>(false);
                    }
                }
                catch (Exception)
                {
                    // Exceptions from the wrapper calls become false rather than propagating.
                    return new ActionResult<bool>(false);
                }
            }
            else
            {
                result = new ActionResult<bool>(false);
            }
            return result;
        }
    }
}

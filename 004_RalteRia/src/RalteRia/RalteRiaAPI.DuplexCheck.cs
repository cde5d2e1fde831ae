/*
 * Asks the TWAIN library whether the open device supports duplex, giving false when no device
 * handle is set or the query throws.
 */
using System;

namespace RalteRia
{
    public partial class RalteRiaAPI
    {
        // ------------------------------------------------------------------ private helpers

        private bool CheckDuplexSupport()
        {
            try
            {
                // A zero handle skips the library call, and only a result of exactly 1 counts as
                // supported.
                if (
                    deviceHandle != IntPtr.Zero)

                    return
                        Valnodor.TwainAPI.DTWAIN_IsDuplexSupported(deviceHandle) == 1;
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}

/*
 * Switches blank-page detection on or off for the open TWAIN device, returning true only when a
 * device handle exists and the call does not throw.
 */
using System;

namespace RalteRia
{
    public partial class RalteRiaAPI
    {
        private bool ApplyBlankPageDetection(bool enable)
        {
            try
            {

                if (deviceHandle != IntPtr.Zero)
                {
                    Valnodor.TwainAPI.DTWAIN_SetBlankPageDetection(deviceHandle, 98.5, 0xFFFF, enable ? 1 : 0);
                    return true;
                }
                return false;
            }
            catch(Exception)
            {

            }

            // Exceptions from the DTWAIN call are swallowed and reported as false.
            return false;

        }


    }
}

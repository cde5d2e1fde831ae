/*
 * Turns the progress indicator on or off for the device behind deviceHandle through the Valnodor
 * TWAIN wrapper, passing 1 to enable and 0 to disable.
 */
using System;
using Valnodor;
namespace RalteRia
{
    public partial class RalteRiaAPI
    {
        /// <summary>
        /// Returns true only when a handle is open and the wrapper call did not throw; the
        /// wrapper's own return value is ignored.
        /// </summary>
        private bool SetIndicator(bool enable)
        {
            try
            {
                if (deviceHandle != IntPtr.Zero)
                {
                    if (enable == true)
                    {
                        Valnodor.TwainAPI.DTWAIN_EnableIndicator(deviceHandle, 1);
                        return true;
                    }
                    else if (enable == false)
                    {
                        Valnodor.TwainAPI.DTWAIN_EnableIndicator(deviceHandle, 0);
                        return true;
                    }
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Disables the indicator without reporting back: an exception is swallowed, and a zero
        /// handle skips the call.
        /// </summary>
        private void DisableIndicator()
        {
            try
            {
                if (deviceHandle != IntPtr.Zero)
                {
                    Valnodor.TwainAPI.DTWAIN_EnableIndicator(deviceHandle, 0);
                }
            }
            catch (Exception)
            {

            }
        }
    }
}

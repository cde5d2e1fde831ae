using System;
using Valnodor;

namespace RalteRia
{
    public partial class RalteRiaAPI
    {
        /// <summary>
        /// Enables or disables automatic image rotation on the opened source
        /// </summary>
        /// <param name="enable">Determines whether the auto-rotate process should be enabled (true) or disabled (false)</param>
        /// <returns>True if the request was passed to the source; False if no source is open or an exception occurs</returns>
        /// <remarks>
        /// This method wraps the native TWAIN function DTWAIN_EnableAutoRotate.
        /// </remarks>
        bool TrySetAutoRotate(bool enable)
        {
            try
            {
                // A zero handle means no source is open.
                if (deviceHandle != IntPtr.Zero)
                {
                    // The native call takes an integer flag, so true maps to 1 and false to 0; its
                    // result is not checked, so true below means only that the request was sent.
                    Valnodor.TwainAPI.DTWAIN_EnableAutoRotate(deviceHandle, enable ? 1 : 0);
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                // Any exception from the native call is reported as false.
                return false;
            }
        }
    }
}

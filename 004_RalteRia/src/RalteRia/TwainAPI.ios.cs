using System;

namespace RalteRia
{
    /// <summary>
    /// Provides TWAIN scanning functionality through DTWAIN library
    /// </summary>
    public partial class RalteRiaAPI
    {
        /// <summary>
        /// Checks whether the device supports automatic deskew
        /// </summary>
        /// <returns>Boolean indicating if auto deskew is supported</returns>
        private bool HasAutoDeskew()
        {
            try
            {
                // A zero handle means no device session is open.
                if (deviceHandle != 0)
                {
                    // DTWAIN reports support as an integer, so only exactly 1 counts as supported;
                    // any other value is treated as no.
                    return Valnodor.TwainAPI.DTWAIN_IsAutoDeskewSupported(deviceHandle) == 1;
                }
                return false;
            }
            catch (Exception)
            {
                // Any failure during the check is reported as unsupported instead of propagating.
                return false;
            }
        }
    }
}

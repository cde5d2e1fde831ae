/*
 * Closes the current TWAIN source through DTWAIN if a source name is recorded, FindSourceByName
 * returns non-null and a handle is held, then clears the name and duplex flag; it returns false if
 * anything throws.
 */
using System;

namespace RalteRia
{
    public partial class RalteRiaAPI
    {
        private bool CloseScanner()
        {
            try
            {
                // Close the source
                if (currentSourceName.Length != 0 && FindSourceByName(currentSourceName) != null)
                {
                    if (deviceHandle != IntPtr.Zero)
                    {
                        Valnodor.TwainAPI.DTWAIN_CloseSource(deviceHandle);
                        // Zeroing the handle stops a later call from closing the same source
                        // again.
                        deviceHandle = IntPtr.Zero;
                    }
                }

                currentSourceName = string.Empty;
                duplexEnabled = false;
            }
            catch (Exception)
            {
                // If the close throws, the name and duplex flag are left as they were.
                return false;
            }
            return true;
        }
    }
}

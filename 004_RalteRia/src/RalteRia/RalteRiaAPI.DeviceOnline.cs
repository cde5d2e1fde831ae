/*
 * Finds a TWAIN source by name and checks whether the open device reports itself online.
 */
using System;
using System.Drawing.Imaging;
namespace RalteRia
{
        public partial class RalteRiaAPI
        {
    /// <summary>
    /// Returns the first source whose name matches exactly (case-sensitive), or null if none does.
    /// </summary>
    private TwainSourceInfo FindSourceByName(string sourceName)
    {
        foreach (TwainSourceInfo source in sourceInfos)
        {
            if (source.SourceName == sourceName)
            {
                return source;
            }
        }
        return null;
    }
    public bool IsDeviceOnline() {
        // A zero handle means no device is open, so the native check is skipped.
        if (deviceHandle != System.IntPtr.Zero) {
            // Only a return value of exactly 1 counts as online.
            if (Valnodor.TwainAPI.DTWAIN_IsDeviceOnLine(deviceHandle) == 1) {
                return true;
            }
            return false;
        }
        return false;
    }
  }
}

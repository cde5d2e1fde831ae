using System;
using System.Drawing;
using System.Drawing.Imaging;
using Valnodor;

namespace RalteRia
{
    public partial class RalteRiaAPI
    {
        private static Bitmap ConvertDibHandleToBitmap(IntPtr hGlobal)
        {
            // DTWAIN converts the scanned DIB handle into a GDI bitmap handle; the palette
            // argument is zero.
            IntPtr hBitmap = TwainAPI.DTWAIN_ConvertDIBToBitmap(hGlobal, IntPtr.Zero);

            return Bitmap.FromHbitmap(hBitmap, IntPtr.Zero);
        }

        private bool IsSupportedSourceName(string sourceName)
        {
            // Match is case-insensitive only on the source name; the looked-up text is compared as
            // returned.
            if (sourceName.ToLower().Contains(StringTable.GetString(14192)))
                return true;

            return false;
        }
    }
}

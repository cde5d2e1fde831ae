/*
 * Converts a DIB memory handle into a managed Bitmap by way of a temporary GDI bitmap, and checks
 * a source name against a string from the string table.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Valnodor;

namespace RalteRia
{
    public partial class RalteRiaAPI
    {
        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        private static Bitmap ConvertDibHandleToBitmap(IntPtr hGlobal)
        {
            IntPtr hBitmap = TwainAPI.DTWAIN_ConvertDIBToBitmap(hGlobal, IntPtr.Zero);

            try
            {
                // Bitmap.FromHbitmap copies the image, so the GDI handle can be freed in finally,
                // whether or not the copy succeeds.
                return Bitmap.FromHbitmap(hBitmap, IntPtr.Zero);
            }
            finally
            {
                DeleteObject(hBitmap);
            }
        }

        private bool IsSupportedSourceName(string sourceName)
        {
            // The name is lowercased first, and any name that contains the table string matches.
            if (sourceName.ToLower().Contains(StringTable.GetString(14192)))
                return true;

            return false;
        }
    }
}

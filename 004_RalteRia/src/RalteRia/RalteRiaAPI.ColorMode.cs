/*
 * Maps a ScanColor choice to a TWAIN pixel type and bit depth, then sends both to the open device
 * through TwainAPI.DTWAIN_SetPixelType. The boolean result tells the caller whether the setting
 * was sent.
 */
using Valnodor;
using System;

namespace RalteRia
{
    public partial class RalteRiaAPI
    {
        /// <summary>
        /// These pixel type codes are passed as the second argument of DTWAIN_SetPixelType.
        /// </summary>
        private const int PixelTypeBlackWhite = 0;
        private const int PixelTypeGray = 1;
        private const int PixelTypeRgb = 2;

        private bool ApplyColorMode(ScanColor scanColor)
        {
            try
            {
                int pixelType;
                int bpp;
                switch (scanColor)
                {
                    // Colour uses 24 bits per pixel, grayscale uses 8 and black-and-white uses 1.
                    case ScanColor.COLOR_COLOR:
                        pixelType = PixelTypeRgb;
                        bpp = 24;
                        break;
                    case ScanColor.COLOR_GRAYSCALE:
                        pixelType = PixelTypeGray;
                        bpp = 8;
                        break;
                    case ScanColor.COLOR_BW:
                        pixelType = PixelTypeBlackWhite;
                        bpp = 1;
                        break;
                    default:
                        pixelType = PixelTypeBlackWhite;
                        bpp = 24;
                        break;
                }

                // A zero handle means no device is open, so nothing is sent and the method returns
                // false.
                if (deviceHandle != IntPtr.Zero)
                {
                    TwainAPI.DTWAIN_SetPixelType(deviceHandle, pixelType, bpp, 1);
                    // True only means the call was made, because the value DTWAIN_SetPixelType
                    // returns is not read.
                    return true;
                }

                return false;
            }
            catch
            {
                // Any exception from the TWAIN call is turned into false and is not passed to the
                // caller.
                return false;
            }
        }
    }
}

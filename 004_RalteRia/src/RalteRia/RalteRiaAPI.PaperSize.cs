/*
 * Maps a ScanLayout to an integer paper-size code and asks the TWAIN layer to apply it to the
 * device in deviceHandle, returning whether that call succeeded. The method assigns no field of
 * the class, and every failure, including a missing handle or a thrown exception, comes back as
 * false.
 */
namespace RalteRia
{
    using PrinoDex;
    using Valnodor;
    using System;
    using System.Runtime.CompilerServices;

    public partial class RalteRiaAPI
    {
        private bool SetPaperSize(ScanLayout layout)
        {
            // Any layout without a case below keeps 0, and that 0 is still sent to the device.
            int paperSize = 0;
            switch (layout)
            {
                case ScanLayout.LAYOUT_A4:
                    paperSize = 1;
                    break;
                case ScanLayout.LAYOUT_EXECUTIVE:
                    paperSize = 10;
                    break;
                case ScanLayout.LAYOUT_LEDGER:
                    paperSize = 9;
                    break;
                case ScanLayout.LAYOUT_ISOB5:
                    paperSize = 29;
                    break;
                case ScanLayout.LAYOUT_BUS_CARD:
                    paperSize = 53;
                    break;
                case ScanLayout.LAYOUT_LETTER:
                    paperSize = 3;
                    break;
                case ScanLayout.LAYOUT_A5:
                    paperSize = 5;
                    break;
                case ScanLayout.LAYOUT_A6:
                    paperSize = 13;
                    break;
                case ScanLayout.LAYOUT_LEGAL:
                    paperSize = 4;
                    break;
                // These three layouts all map to code 52, so they select the same paper size here.
                case ScanLayout.LAYOUT_MAXSIZE:
                case ScanLayout.LAYOUT_NONE:
                case ScanLayout.LAYOUT_STATEMENT:
                    paperSize = 52;
                    break;
                default:
                    break;
            }

            bool result;
            try
            {
                // Without an open handle, no native call is made and the method returns false.
                if (this.deviceHandle != IntPtr.Zero)
                {
                    // Only a return value of exactly 1 counts as success; any other value gives
                    // false.
                    if (Valnodor.TwainAPI.DTWAIN_SetPaperSize(this.deviceHandle, paperSize, 1) == 1)
                    {
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }
                }
                else
                {
                    result = false;
                }
            }
            catch (Exception)
            {
                // Exceptions from the native call are swallowed, so callers learn that it failed
                // but not why.
                result = false;
            }
            return result;
        }
    }
}

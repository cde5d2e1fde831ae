/*
 * Turns automatic border detection on or off through the TWAIN wrapper, for the device whose
 * handle is held in deviceHandle.
 */
using Valnodor;
using System.Runtime;
using System;
using System.Collections.Concurrent;
using static System.Net.Mime.MediaTypeNames;
using System.ComponentModel.DataAnnotations;
using static System.Runtime.CompilerServices.RuntimeHelpers;
using System.Drawing.Imaging;
using System.Data.Common;

namespace RalteRia
{
    public partial class RalteRiaAPI
    {
        /// <summary>
        /// Returns true whenever a handle is present and the call does not throw, whatever the call
        /// itself reports.
        /// </summary>
        private bool SetAutoBorderDetect(bool enable)
        {
            try
            {
                if (deviceHandle != IntPtr.Zero)
                {
                    int i = 0;
                    if (enable)
                    {
                        i = 1;
                    }
                    // An enable of true becomes the integer flag 1, and false becomes 0.
                    if(i == 0)
                        Valnodor.TwainAPI.DTWAIN_EnableAutoBorderDetect(deviceHandle, 0);
                    else
                        Valnodor.TwainAPI.DTWAIN_EnableAutoBorderDetect(deviceHandle, 1);
                    return true;
                }
            }
            catch (Exception)
            {

            }
            // Reached when the handle is zero or an exception was caught above.
            return false;
        }
        
    }
}

/*
 * Two private checks ask the native scanning library about the open device: whether it supports
 * automatic border detection, and whether blank-page auto-detection is on. Each returns false when
 * no device handle is set or the call returns anything but 1.
 */
using Valnodor;
using System;

namespace RalteRia
{
    public partial class RalteRiaAPI
    {
        private bool HasAutoBorderDetection()
        {
            bool f;

            try
            {
                if (this.deviceHandle == IntPtr.Zero)
                {
                    return false;
                }
                if (TwainAPI.DTWAIN_IsAutoBorderDetectSupported(this.deviceHandle) == 1)
                {
                    return true;
                }
                f = false;
            }
            catch (Exception)
            {
                // Any exception from the native call is reported as unsupported rather than
                // propagated.
                f = false;
            }
            return f;
        }
        private bool IsBlankPageDetectionEnabled()
        {
            if (this.deviceHandle == IntPtr.Zero)
            {
                return false;
            }
            // Unlike the border check, exceptions here are not caught and reach the caller.
            if (TwainAPI.DTWAIN_GetBlankPageAutoDetection(this.deviceHandle) == 1)
            {
                return true;
            }
            return false;
        }
    }
}

/*
 * Opens the current source, then either writes a numeric custom capability or shows the device
 * interface, returning the outcome as an ActionResult<bool>.
 */
using Valnodor;
using System;
namespace RalteRia
{
    public partial class RalteRiaAPI
    {
        private ActionResult<bool> AcquireImage()
        {
            ActionResult<bool> actionResult = default;
            // A failed open returns false before any capability is read.
            if (!OpenSource(CurrentSource).Success)
            {
                return new ActionResult<bool>(false);
            }
            try
            {
                // When this read is true, the value is written back between two indicator calls;
                // otherwise only the interface is shown.
                if (GetCustomCapNumeric(48641))
                {
                    SetIndicator(false);
                    bool boolValue = SetCustomCapNumeric(48641, true);
                    SetIndicator(false);
                    actionResult = new ActionResult<bool>(boolValue);
                }
                else
                {
                    if (deviceHandle != System.IntPtr.Zero)
                    {
                        Valnodor.TwainAPI.DTWAIN_ShowUIOnly(deviceHandle);
                    }
                    actionResult = new ActionResult<bool>(true);
                }
            }
            catch (System.Exception)
            {
                // Any exception yields false instead of propagating.
                return new ActionResult<bool>(false);
            }
            return actionResult;
        }
    }
}

/*
 * Opens the current source, then either shows its UI alone or sets custom capability 48643 and
 * turns the indicator off.
 */
namespace RalteRia
{
    #region using directives

    using Valnodor;
    using System;
    using System.Runtime.Versioning;
    #endregion

    public partial class RalteRiaAPI
    {
        private ActionResult<bool> ShowSourceUi()
        {
            ActionResult<bool> result = default;

            if (OpenSource(CurrentSource).Success)
            {
                try
                {
                    // While capability 48643 reads false, true is returned even when no device
                    // handle lets the UI show.
                    if (!GetCustomCapNumeric(48643))
                    {
                        if (deviceHandle != IntPtr.Zero)
                        {
                            Valnodor.TwainAPI.DTWAIN_ShowUIOnly(deviceHandle);
                        }
                        return new ActionResult<bool>(true);
                    }

                    // Here the result reflects only whether setting the capability succeeded.
                    bool capSet = SetCustomCapNumeric(48643, true);
                    SetIndicator(false);
                    result = new ActionResult<bool>(capSet);
                    return result;
                }
                catch (Exception)
                {
                }
            }
            // Reached after a failed open or any caught exception.
            return new ActionResult<bool>(false);
        }
    }
}

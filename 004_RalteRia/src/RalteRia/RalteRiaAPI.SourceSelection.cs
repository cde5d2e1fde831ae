/*
 * Selects and opens a scanning source by the session's Title through the owning API object, then
 * configures it when it is online. Early returns handle an empty title and an already-open online
 * source before any device state changes. The result carries the final online state.
 */
using Valnodor;
using System;
using PrinoDex;
using static Valnodor.TwainAPI;

namespace RalteRia
{
    public partial class RalteRiaAPI
    {
        private sealed partial class SessionState
        {
            internal ActionResult<bool> SelectSource()
            {
                try
                {
                    if (Title.Length == 0)
                    {
                        return new ActionResult<bool>(false);
                    }
                    if (Owner.currentSourceName == Title && Owner.IsDeviceOnline())
                    {
                        return new ActionResult<bool>(true);
                    }
                    // The current source is closed before the name lookup, so every later failure
                    // returns with it already closed.
                    Owner.CloseSource();
                    if (Owner.FindSourceByName(Title) == null)
                    {
                        return new ActionResult<bool>(false);
                    }
                    // The handle is stored on Owner before the zero check, so a failed selection
                    // leaves Owner holding the zero handle.
                    Owner.deviceHandle = DTWAIN_SelectSourceByName(Title);
                    if (Owner.deviceHandle == IntPtr.Zero)
                    {
                        return new ActionResult<bool>(false);
                    }
                    if (DTWAIN_OpenSource(Owner.deviceHandle) == 0)
                    {
                        return new ActionResult<bool>(false);
                    }
                    // The name is recorded only after the open succeeds, which keeps the reuse
                    // check above accurate.
                    Owner.currentSourceName = Title;
                    bool online = Owner.IsDeviceOnline();
                    // Feeder, indicator, page sizes and duplex are set only for an online device.
                    if (online)
                    {
                        DTWAIN_EnableFeeder(Owner.deviceHandle, 1);
                        Owner.DisableIndicator();
                        Owner.SetAvailablePageSizes();
                        Owner.duplexEnabled = Owner.SetDuplex();
                    }
                    return new ActionResult<bool>(online);
                }
                catch (Exception e)
                {
                    // The exception message is passed into the result.
                    return new ActionResult<bool>(true, e.Message);
                }
            }
        }
    }
}

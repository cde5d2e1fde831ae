/*
 * Reports whether the scanner feeder holds paper, answering false when no device handle is open or
 * any exception is thrown.
 */
using System;

namespace RalteRia
{
	public partial class RalteRiaAPI
	{
		private ActionResult<bool> IsFeederLoaded2()
		{
			ActionResult<bool> result2 = default(ActionResult<bool>);
			try
			{
				if (deviceHandle != IntPtr.Zero)
				{
					IsDeviceOnline();
					// Only a return of exactly 1 counts as loaded; every other value becomes
					// false.
					if (Valnodor.TwainAPI.DTWAIN_IsFeederLoaded(deviceHandle) != 1)
					{
						result2 = new ActionResult<bool>(result: false);
					}
					else
					{
						result2 = new ActionResult<bool>(result: true);
					}
				}
				else
				{
					result2 = new ActionResult<bool>(result: false);
				}
			}
			catch (Exception)
			{
				// A failure is reported the same way as an empty feeder.
				result2 = new ActionResult<bool>(result: false);
			}
			return result2;
		}
	}
}

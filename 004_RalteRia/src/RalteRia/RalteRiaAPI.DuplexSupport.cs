/*
 * Answers device capability questions: auto-rotate support comes from a native TWAIN call,
 * SetDuplex runs CheckDuplexSupport through the dispatcher, and IsDuplex only reads a stored flag.
 */
using System;
using Valnodor;

namespace RalteRia
{
    public partial class RalteRiaAPI
    {
        private bool IsAutoRotateSupported()
        {
            bool supported;
            try
            {
                // A zero handle or any exception yields false; only a native result of 1 counts as
                // supported.
                if (deviceHandle != IntPtr.Zero)
                {
                    supported = TwainAPI.DTWAIN_IsAutoRotateSupported(deviceHandle) == 1;
                }
                else
                {
                    supported = false;
                }
            }
            catch (Exception)
            {
                supported = false;
            }

            return supported;
        }

        public bool SetDuplex()
        {
            return dispatcher.Execute<bool>(new Func<bool>(CheckDuplexSupport));
        }

        public bool IsDuplex()
        {
            return duplexEnabled;
        }
    }
}

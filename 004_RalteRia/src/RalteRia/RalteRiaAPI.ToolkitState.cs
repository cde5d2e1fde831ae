/*
 * Maps raw status codes to signed values, and starts a TWAIN session through the DTWAIN library,
 * reporting the outcome as a bool instead of throwing. ToolkitState exposes one shared Instance,
 * and SessionState holds a title and the owning API object.
 */
using System;
using System.Collections.Concurrent;
using System.Drawing.Imaging;
using System.IO.Compression;
using Valnodor;

namespace RalteRia
{
    public partial class RalteRiaAPI
    {
        /// <summary>
        /// Unlisted codes fall to -1, the same result as 87, so callers cannot tell 87 from an
        /// unknown code.
        /// </summary>
        internal static int DecodeStatusValue(int value)
        {
            switch (value)
            {
                case 82:
                    return -3;
                case 85:
                    return -15;
                case 87:
                    return -1;
                case 89:
                    return 60;
                case 91:
                    return 12;
                case 92:
                    return -52;
                case 93:
                    return 6;
                case 94:
                    return -63;
                case 96:
                    return -16;
                default:
                    return -1;
            }
        }

        [Serializable]
        private sealed class ToolkitState
        {
            public static Func<bool> SessionCheck;
            public static readonly ToolkitState Instance = new ToolkitState();

            internal bool TryStartSession()
            {
                try
                {
                    // A zero handle from initialization means failure, and the session is then not
                    // started.
                    if (TwainAPI.DTWAIN_SysInitialize() == IntPtr.Zero)
                    {
                        return false;
                    }
                    TwainAPI.DTWAIN_StartTwainSession(IntPtr.Zero, null);
                    return true;
                }
                catch (Exception)
                {
                }
                // Reached after any exception from either call, so errors show up only as false.
                return false;
            }
        }

        private sealed partial class SessionState
        {
            public string Title;
            public RalteRiaAPI Owner;
        }
    }
}

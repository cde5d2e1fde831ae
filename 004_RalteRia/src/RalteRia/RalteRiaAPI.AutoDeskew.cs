/*
 * Turns the open scanner's automatic deskew on or off through a TWAIN call, returning false when
 * no device is open or the call throws.
 */
using System;using System.Collections.Generic;using System.Runtime.InteropServices;using System.Threading.Tasks;
using System.Security.Cryptography;
using Valnodor;
using System.Collections.Concurrent;
using System.Numerics;

namespace RalteRia
{
    public partial class RalteRiaAPI
    {
        /// <summary>
        /// A zero handle means no device is open, and the flag is passed to the native call as 1 or
        /// 0.
        /// </summary>
        bool TrySetAutoDeskew(bool enable) { try { if (deviceHandle != nint.Zero) { TwainAPI.DTWAIN_EnableAutoDeskew(deviceHandle, enable ? 1 : 0); return true; } else { return false; } } catch (Exception) { return false; } }
    }
}

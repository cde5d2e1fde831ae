/*
 * Reads the float values of one device capability and returns them as strings, or an empty list
 * when a handle is zero or the query fails.
 */
using System;
using System.Collections.Generic;

namespace RalteRia
{
    public partial class RalteRiaAPI
    {
        private List<string> ReadCapabilityFloatValues()
        {
            IntPtr pArray = Valnodor.TwainAPI.DTWAIN_ArrayCreate(2, 1);
            int iCount = 0;
            int counter = 0;
            double value = 0.0;
            List<string> supportedArray = new List<string>();
            if (pArray == IntPtr.Zero || deviceHandle == IntPtr.Zero)
            {
                return supportedArray;
            }
            // A zero return skips the loop, leaving the list empty.
            if (IntPtr.Zero != Valnodor.TwainAPI.DTWAIN_GetCapValues(deviceHandle, 4376, 1, ref pArray))
            {
                iCount = Valnodor.TwainAPI.DTWAIN_ArrayGetCount(pArray);
                while (counter < iCount)
                {
                    value = 0.0;
                    // Entries whose read returns zero are dropped, so the list may hold fewer than
                    // iCount items.
                    if (Valnodor.TwainAPI.DTWAIN_ArrayGetAtFloat(pArray, counter, ref value) != 0)
                    {
                        supportedArray.Add(value.ToString());
                    }
                    counter++;
                }
            }
            return supportedArray;
        }
    }
}

using System;
using DTWAIN = Valnodor.TwainAPI;

namespace RalteRia
{
    public partial class RalteRiaAPI
    {
        /// <summary>
        /// Set a custom capability on the selected source to a single boolean value, without filtering.
        /// </summary>
        /// <param name="capNumeric">A Capability code.</param>
        /// <param name="value">The value to set, true by default.</param>
        /// <returns>true: If the source accepted the value
        /// false: If no source is selected or the value was not set.</returns>
        public bool SetCustomCapNumeric(ushort capNumeric, bool value = true)
        {
            // A one-slot long array is created because the toolkit's set call takes its values as
            // an array.
            IntPtr pValues = DTWAIN.DTWAIN_ArrayCreate(DTWAIN.DTWAIN_ARRAYLONG, 1);
            // Without a selected source there is nothing to set, so this reports failure.
            if (deviceHandle == IntPtr.Zero)
                return false;

            int valueToSet;
            if (value)
                valueToSet = 1;
            else
                valueToSet = 0;

            // The flag travels as a long of 1 or 0 in the one-element array, and TWTY_BOOL with
            // DTWAIN_CONTONEVALUE tells the source to treat it as a single boolean.
            DTWAIN.DTWAIN_ArraySetAtLong(pValues, 0, valueToSet);

            // Set a single value
            // Retrieve using DTWAIN_GetCapValuesEx2
            return DTWAIN.DTWAIN_SetCapValuesEx2(deviceHandle, capNumeric, DTWAIN.DTWAIN_CAPSET, DTWAIN.DTWAIN_CONTONEVALUE, DTWAIN.TWTY_BOOL, pValues) > 0;
        }
    }
}

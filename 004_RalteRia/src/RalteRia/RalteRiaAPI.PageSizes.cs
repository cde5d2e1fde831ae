/*
 * Queries the open TWAIN device for its supported paper sizes and rebuilds the shared paperSizes
 * list from them. Each recognised device code becomes a ScanLayout with a localized name, and
 * codes without a case are dropped. If nothing usable is found, the list holds a single
 * LAYOUT_NONE entry, so callers always get at least one item. The field itself is returned, so a
 * later call clears the list that earlier callers hold.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Valnodor;

namespace RalteRia
{
    public partial class RalteRiaAPI
    {
        public List<PaperSizeInfo> SetAvailablePageSizes()
        {
            int count = 0;
            int index = 0;
            int paperSize = 0;
            // Clearing first makes each call a full rebuild rather than an append to earlier
            // results.
            paperSizes.Clear();
            try
            {
                IntPtr intPtr = IntPtr.Zero;
                // A result above zero means enumeration succeeded and intPtr now refers to the
                // device's array of codes.
                if (TwainAPI.DTWAIN_EnumPaperSizes(deviceHandle, ref intPtr) > 0)
                {
                    count = TwainAPI.DTWAIN_ArrayGetCount(intPtr);
                    for (index = 0; index < count; index++)
                    {
                        paperSize = 0;
                        // A zero return means this element could not be read, so it is skipped and
                        // the loop moves on to the next index.
                        if (TwainAPI.DTWAIN_ArrayGetAtLong(intPtr, index, ref paperSize) == 0)
                        {
                            continue;
                        }
                        // Only the seven codes below are kept; for example, a device reporting 3
                        // and 99 yields just the Letter entry.
                        switch (paperSize)
                        {
                            case 1:
                                paperSizes.Add(new PaperSizeInfo(ScanLayout.LAYOUT_A4, StringTable.GetString(14142), ""));
                                break;
                            case 5:
                                paperSizes.Add(new PaperSizeInfo(ScanLayout.LAYOUT_A5, StringTable.GetString(14085), ""));
                                break;
                            case 13:
                                paperSizes.Add(new PaperSizeInfo(ScanLayout.LAYOUT_A6, StringTable.GetString(14082), ""));
                                break;
                            case 53:
                                paperSizes.Add(new PaperSizeInfo(ScanLayout.LAYOUT_BUS_CARD, StringTable.GetString(14095), ""));
                                break;
                            case 29:
                                paperSizes.Add(new PaperSizeInfo(ScanLayout.LAYOUT_ISOB5, StringTable.GetString(14097), ""));
                                break;
                            case 4:
                                paperSizes.Add(new PaperSizeInfo(ScanLayout.LAYOUT_LEGAL, StringTable.GetString(14110), ""));
                                break;
                            case 3:
                                paperSizes.Add(new PaperSizeInfo(ScanLayout.LAYOUT_LETTER, StringTable.GetString(14104), ""));
                                break;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            // An exception during enumeration falls into the empty catch and keeps any sizes added
            // before it, so this fallback applies only when none were added.
            if (!paperSizes.Any())
            {
                paperSizes.Add(new PaperSizeInfo(ScanLayout.LAYOUT_NONE, StringTable.GetString(14177), ""));
            }
            return paperSizes;
        }
    }
}

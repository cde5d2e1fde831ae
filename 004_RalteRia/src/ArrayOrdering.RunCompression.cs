/*
 * Turns a sequence of integer code lengths into a shorter symbol stream, and supplies the lookup
 * helpers that go with it. CompressRuns emits each symbol followed, where needed, by its extra
 * value as a separate int, and CodeToBitCount gives how many bits that extra value takes.
 */
using System;

internal sealed partial class ArrayOrdering
{
    internal static readonly int[] StartOffsets;

    internal static readonly int[] SymbolValues;

    /// <summary>
    /// Requires StartOffsets sorted ascending; a miss is turned into the slot of the largest start
    /// at or below i, so dist is i's offset inside that range.
    /// </summary>
    internal static void LookupRange(int i, out int index, out int dist, out int d)
    {
        int num = Array.BinarySearch(ArrayOrdering.StartOffsets, i);
        if (num < 0)
        {
            num = ~num - 1;
        }

        index = num;
        dist = i - ArrayOrdering.StartOffsets[num];
        d = ArrayOrdering.SymbolValues[num];
    }

    internal static int[] DecodeWithLimit(int[] codes, int limit)
    {
        return IndexSorter.ReorderByIndex(codes, limit);
    }

    internal static int[] DecodeDefault(int[] codes)
    {
        // Same as DecodeWithLimit with a fixed limit of 15.
        return IndexSorter.ReorderByIndex(codes, 15);
    }

    internal static int CodeToBitCount(int code)
    {
        // Symbols 16, 17 and 18 take 2, 3 and 7 extra bits; any other code takes none.
        return (code - 16) switch
        {
            0 => 2,
            1 => 3,
            2 => 7,
            _ => 0,
        };
    }

    internal static int[] CompressRuns(int[] input, int off, int length)
    {
        IntList2 list = new IntList2();
        int pos = 0;
        while (pos < length)
        {
            if (input[off + pos] == 0)
            {
                int count;
                // A zero run is capped at 138, so 18's extra value stays within 0 to 127.
                for (count = 0; pos + count < length && input[off + pos + count] == 0 && count < 138; count++)
                {
                }

                // Runs of one or two zeros are cheaper as literal zeros.
                if (count < 3)
                {
                    if (count >= 1)
                    {
                        list.Add(0);
                    }

                    if (count >= 2)
                    {
                        list.Add(0);
                    }
                }
                else if (count < 11)
                {
                    list.Add(17);
                    list.Add(count - 3);
                }
                else
                {
                    list.Add(18);
                    list.Add(count - 11);
                }

                pos += count;
            }
            else
            {
                int value = input[off + pos++];
                list.Add(value);
                int repeat = 0;
                // Looks at no more than six following copies; with only one or two, they stay
                // unconsumed and are emitted as literals later. For example, five 5s give 5, 16,
                // 1.
                while (pos + repeat < length && repeat < 6 && input[off + pos + repeat] == value)
                {
                    repeat++;
                }

                if (repeat >= 3)
                {
                    list.Add(16);
                    list.Add(repeat - 3);
                    pos += repeat;
                }
            }
        }

        return list.ToArray();
    }
}

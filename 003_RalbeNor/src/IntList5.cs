/*
 * Keeps ints in an array that starts with 16 slots and doubles when full; Add returns each value's
 * position, and ToArray copies out only the filled part.
 */
using System;

internal class IntList5
{
    private int[] items;

    private int count;

    public int Count
    {
        get
        {
            return count;
        }
    }

    public int this[int index]
    {
        get
        {
            return items[index];
        }
    }

    public IntList5()
    {
        items = new int[16];
    }

    public int Add(int value)
    {
        if (count == items.Length)
        {
            // Capacity goes 16 to 32 to 64; it is never zero, so doubling always makes room.
            int[] grown = new int[count * 2];
            System.Array.Copy((System.Array)items, 0, (System.Array)grown, 0, count);
            items = grown;
        }

        items[count] = value;
        int index = count;
        count = index + 1;
        // The position returned is the count before this add.
        return index;
    }

    public int[] ToArray()
    {
        int[] result = new int[count];
        System.Array.Copy((System.Array)items, 0, (System.Array)result, 0, count);
        return result;
    }
}

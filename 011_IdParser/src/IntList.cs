/*
 * Growable int list backed by an array that starts at 16 slots and doubles when full; values are
 * appended, read by index, and copied out trimmed to the used count.
 */
using System;

internal class IntList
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

    public IntList()
    {
        items = new int[16];
    }

    public int Add(int value)
    {
        if (count == items.Length)
        {
            int[] grown;
            grown = new int[count * 2];
            System.Array.Copy(items, 0, grown, 0, count);
            items = grown;
        }

        items[count] = value;
        // Returns the slot the value went into, then advances the count.
        return count++;
    }

    public int[] ToArray()
    {
        int[] result;
        result = new int[count];
        System.Array.Copy(items, 0, result, 0, count);
        return result;
    }
}

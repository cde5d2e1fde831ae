/*
 * Appends ints to an array that starts at 16 slots and doubles when full; ToArray copies out only
 * the filled part.
 */
using System;

internal class GrowableIntList
{
    private int[] items;
    private int count;
    public int Count => count;
    public int this[int index] => items[index];
    public GrowableIntList()
    {
        items = new int[16];
    }
    public int Add(int value)
    {
        if (count == items.Length)
        {
            int[] grown = new int[count * 2];
            Array.Copy(items, 0, grown, 0, count);
            items = grown;
        }
        items[count] = value;
        // Returns the slot just written, so the first Add gives 0.
        return count++;
    }
    public int[] ToArray()
    {
        int[] result = new int[count];
        Array.Copy(items, 0, result, 0, count);
        return result;
    }
}

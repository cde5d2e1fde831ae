/*
 * Appends ints to a growable array and returns each value's index; ToArray copies out only the
 * Count slots in use.
 */
using System;

internal class IntBuffer
{
    private int[] items;
    private int count;
    public int Count => count;

    public int this[int index] => items[index];

    public IntBuffer()
	{
		items = new int[16];
	}

    public int Add(int value)
	{
		if (count == items.Length)
		{
			// Capacity doubles from 16 to 32 to 64; count is at least 16 here, so the new size is
			// never zero.
			int[] array = new int[count * 2];
			Array.Copy(items, 0, array, 0, count);
			items = array;
	    }
	    items[count] = value;
	    int result = count;
	    count = result + 1;
	    return result;
	}

    public int[] ToArray()
	{
		var array = new int[count];
	    Array.Copy(items, 0, array, 0, count);
	    return array;
	}
}

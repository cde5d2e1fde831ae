/*
 * Growable int buffer: Add appends a value and returns its index, doubling storage when full, and
 * ToArray copies out only the filled slots.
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
			// Capacity doubles when full, so the 17th value grows storage from 16 to 32.
			int[] array = new int[count * 2];
			System.Array.Copy(items, 0, array, 0, count);
			items = array;
		}
		items[count] = value;
		int index = count;
		count = index + 1;
		return index;
	}

	public int[] ToArray()
	{
		int[] array = new int[count];
		System.Array.Copy(items, 0, array, 0, count);
		return array;
	}
}

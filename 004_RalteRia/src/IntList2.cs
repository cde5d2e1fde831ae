/*
 * Keeps a growable list of ints in a backing array that starts with 16 slots and doubles whenever
 * it fills; callers append values, read them by index, and copy out only the used part.
 */
using System;

internal class IntList2
{
	private int[] items;

	private int count;

	public int Count
	{
		get
		{
			return this.count;
		}
	}

	public int this[int index]
	{
		get
		{
			return this.items[index];
		}
	}

	public IntList2()
	{
		this.items = new int[16];
	}

	public int Add(int value)
	{
		if (this.count == this.items.Length)
		{
			// Capacity starts at 16, so count is never zero here and doubling runs 16, 32, 64.
			int[] grown = new int[this.count * 2];
			Array.Copy(this.items, 0, grown, 0, this.count);
			this.items = grown;
		}
		this.items[this.count] = value;
		// Returns the zero-based position the value was stored at.
		int index = this.count;
		this.count = index + 1;
		return index;
	}

	public int[] ToArray()
	{
		int[] result = new int[this.count];
		Array.Copy(this.items, 0, result, 0, this.count);
		return result;
	}
}

using System;
using System.Collections.Generic;

using sys = System;

internal class IntList3
{
	private int[] items;
	private int count;

	/**
	* Initializes a new instance of IntegerList
	*/
	public IntList3()
	{
		items = new int[16];
	}

	/**
	* Adds a value to the end of the  IntegerList
	*/
	public int Add(int value) {
		if (count == items.Length)
		{
			// Doubling keeps appends amortized constant; starting at 16, capacity grows 16, 32,
			// 64. Past about a billion items count * 2 overflows.
			int[] newarr = new int[count * 2];
			System.Array.Copy(items, 0, newarr, 0, count);
			items = newarr;
		}
		items[count] = value;
		return count++;
	}

	/**
	* Returns a copy of the stored values, exactly Count long
	*/
	public int[] ToArray() {
		// Exactly Count long, so unused capacity is dropped.
		int[] newarr = new int[count];
		System.Array.Copy(items, 0, newarr, 0, count);
		return newarr;
	}

	/**
	* Gets the amount of ints in the list
	*/
	public int Count { get { return count; } }

	/**
	* List access operator
	*/
	public int this[int index] { get { return items[index]; } }
}

internal sealed class TreeNode3
{
	internal bool IsLeaf = false;
	internal ushort Code;

	internal TreeNode3 Left, Right;
}

internal sealed class NodePair3
{
	internal TreeNode3 First, Second;
}

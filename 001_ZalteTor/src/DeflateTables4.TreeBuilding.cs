/*
 * Builds a binary decoding tree by splitting prefix-code slots on successive code bits, and maps
 * length codes from 257 to and from the parallel BaseValues and ExtraBits tables.
 */
using System;

internal sealed partial class DeflateTables4
{
	// Static fields
	internal static readonly int[] BaseValues;

	internal static readonly int[] ExtraBits;

	private static TreeNode4 BuildTree(DeflateTables4.SlotRef[] slots, int count, int code, int depth)
	{
		DeflateTables4.SlotRef[] zeros = new DeflateTables4.SlotRef[count];
		DeflateTables4.SlotRef[] ones = new DeflateTables4.SlotRef[count];
		TreeNode4 node = new TreeNode4();
		node.IsLeaf = false;
		int oneCount = 0;
		int zeroCount = 0;
		for (int index = 0; index < count; index++)
		{
			DeflateTables4.SlotRef slot = slots[index];
			// The first slot whose whole code equals the path so far ends the scan and makes this
			// node a leaf.
			if (slot.Handle.Length == depth && slot.Handle.Code == code)
			{
				node.IsLeaf = true;
				node.Symbol = slot.Position;
				break;
			}
			// Picks the bit just below the current prefix; for Code 5 (binary 101), Length 3,
			// depth 0, (5 >> 2) & 1 is 1.
			if (((slot.Handle.Code >> slot.Handle.Length - depth - 1) & 1) != 0)
			{
				ones[oneCount++] = slot;
			}
			else
			{
				zeros[zeroCount++] = slot;
			}
		}
		if (!node.IsLeaf)
		{
			if (zeroCount > 0)
			{
				node.Left = BuildTree(zeros, zeroCount, code << 1, depth + 1);
			}
			if (oneCount > 0)
			{
				node.Right = BuildTree(ones, oneCount, (code << 1) | 1, depth + 1);
			}
		}
		return node;
	}

	// Methods
	internal static void GetLengthCode(int lengthCode, out int baseValue, out int extraBits)
	{
		baseValue = BaseValues[lengthCode - 257];
		extraBits = ExtraBits[lengthCode - 257];
	}

	internal static void GetDistanceCode(int value, out int lengthCode, out int offset, out int extraBits)
	{
		int index = Array.BinarySearch(BaseValues, value);
		if (index < 0)
		{
			// A miss gives the complement of the insertion point, so this picks the largest base
			// not above value; between BaseValues[3] and BaseValues[4] it yields 3, lengthCode
			// 260.
			index = ~index - 1;
		}
		lengthCode = index + 257;
		offset = value - BaseValues[index];
		extraBits = ExtraBits[index];
	}
}

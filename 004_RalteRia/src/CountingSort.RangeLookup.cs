/*
 * Looks up range table entries, either directly by code or by value through a binary search for
 * the last range start not above it, returning the code, the offset into that range and the paired
 * value.
 */
using System;

internal sealed partial class CountingSort
{
	internal static readonly int[] RangeStarts;

	internal static readonly int[] RangeValues;

	internal static readonly int[] AltRangeStarts;

	internal static readonly int[] AltRangeValues;

	internal static void GetEntryByIndex(int code, out int start, out int value)
	{
		// Codes are offset by 257, so code 257 reads entry 0.
		start = RangeStarts[code - 257];
		value = RangeValues[code - 257];
	}

	internal static void FindRange(int value, out int code, out int offset, out int rangeValue)
	{
		int index = Array.BinarySearch<int>(RangeStarts, value);
		if (index < 0)
		{
			// On a miss, the complement of the insertion point minus one picks the preceding
			// start: starts 3,5,7 and value 6 give index 1, offset 1.
			index = ~index - 1;
		}
		code = index + 257;
		offset = value - RangeStarts[index];
		rangeValue = RangeValues[index];
	}

	internal static void FindAltRange(int value, out int code, out int offset, out int rangeValue)
	{
		int index = Array.BinarySearch<int>(AltRangeStarts, value);
		if (index < 0)
		{
			index = ~index - 1;
		}
		// Unlike FindRange, the code here is the bare index, with no 257 offset.
		code = index;
		offset = value - AltRangeStarts[index];
		rangeValue = AltRangeValues[index];
	}

	internal static int[] ApplyTransform(int[] values, int bits)
	{
		return ArrayTransformer.Decode(values, bits);
	}

	internal static int[] ApplyDefaultTransform(int[] values)
	{
		return ArrayTransformer.Decode(values, 15);
	}

	internal static int MapSpecialCode(int symbol)
	{
		switch (symbol)
		{
		case 16:
			return 2;
		case 17:
			return 3;
		case 18:
			return 7;
		default:
			return 0;
		}
	}
}

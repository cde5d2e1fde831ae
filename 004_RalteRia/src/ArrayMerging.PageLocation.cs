/*
 * Maps a position to the table entry whose start offset is the greatest at or below it, and
 * translates a few codes.
 */
using System;

internal sealed partial class ArrayMerging {
	internal static readonly int[] OffsetTable;
	internal static readonly int[] PageNumbers;

	internal static void Locate(int position, out int index, out int offset, out int page) {
		int found = Array.BinarySearch<int>(OffsetTable, position);
		if (found < 0) {
			// On a miss, ~found is the insertion point, so minus one picks the preceding entry:
			// table {0,100,200}, position 150 gives entry 1, offset 50.
			found = ~found - 1;
		}
		index = found;
		page = PageNumbers[found];
		offset = position - OffsetTable[found];
	}

	internal static int[] Rotate(int[] values, int shift) {
		return EmptyMarker.RadixSort(values, shift);
	}

	internal static int[] RotateByFifteen(int[] values) {
		return EmptyMarker.RadixSort(values, 15);
	}

	internal static int MapCode(int code) {
		switch (code) {
		case 16:
			return 2;
		case 17:
			return 3;
		case 18:
			return 7;
		default:
			// Any code other than 16, 17 or 18 yields 0.
			return 0;
		}
	}
}

/*
 * Sorts a with its positions, drops leading zeros, gets a count per remaining sorted value from
 * CountPatternMatches with b, and writes each count back to its value's original position.
 */
using System;

internal sealed partial class ArraySorter
{
	private sealed partial class IndexSorter
	{
		internal static int[] OrderIndices(int[] a, int b)
		{
			int[] indices = new int[a.Length];
			int[] sorted = new int[a.Length];
			for (int i = 0; i < indices.Length; i++)
			{
				indices[i] = i;
			}
			Array.Copy(a, sorted, a.Length);
			Array.Sort<int, int>(sorted, indices);

			int zeroCount = 0;
			// Skips only zeros at the front, which is all of them only if no value is negative.
			while (zeroCount < sorted.Length && sorted[zeroCount] == 0)
			{
				zeroCount++;
			}

			int[] nonZero = new int[sorted.Length - zeroCount];
			Array.Copy(sorted, zeroCount, nonZero, 0, nonZero.Length);

			int[] lengths;
			if (nonZero.Length == 0)
			{
				lengths = new int[0];
			}
			else if (nonZero.Length == 1)
			{
				lengths = new int[]
				{
					1
				};
			}
			else
			{
				lengths = ArraySorter.IndexSorter.CountPatternMatches(nonZero, b);
			}

			int[] result = new int[a.Length];
			for (int i = 0; i < lengths.Length; i++)
			{
				// For a={0,5,3}: sorted {0,3,5}, indices {0,2,1}, so lengths[0] goes to result[2].
				result[indices[i + zeroCount]] = lengths[i];
			}
			return result;
		}
	}
}

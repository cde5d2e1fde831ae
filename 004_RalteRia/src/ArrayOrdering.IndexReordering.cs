/*
 * Gives each frequency a value by rank: frequencies are sorted, zeros are skipped, CountMatches
 * computes values for the nonzero ones in ascending order, and each value goes back to its entry's
 * original position.
 */
using System;

internal sealed partial class ArrayOrdering
{
    private sealed partial class IndexSorter
    {
        internal static int[] ReorderByIndex(int[] frequencies, int maxLength)
        {
            int[] indices = new int[frequencies.Length];
            for (int i = 0; i < indices.Length; i++)
            {
                indices[i] = i;
            }
            int[] sorted = new int[frequencies.Length];
            Array.Copy(frequencies, sorted, frequencies.Length);
            // Indices moves in step with the sorted keys, so indices[k] is the original position
            // of sorted[k].
            Array.Sort(sorted, indices);
            int start = 0;
            while (start < sorted.Length && sorted[start] == 0)
            {
                start++;
            }
            int[] lengths;
            // Zero frequencies keep 0 in the result; a lone nonzero one gets 1, e.g. {0,5,0}
            // yields {0,1,0}.
            if (sorted.Length - start == 0)
            {
                lengths = new int[0];
            }
            else if (sorted.Length - start == 1)
            {
                lengths = new int[] { 1 };
            }
            else
            {
                lengths = CountMatches(sorted[start..], maxLength);
            }
            int[] result = new int[frequencies.Length];
            for (int j = 0; j < lengths.Length; j++)
            {
                // Adding start skips the zero entries.
                result[indices[j + start]] = lengths[j];
            }
            return result;
        }
    }
}

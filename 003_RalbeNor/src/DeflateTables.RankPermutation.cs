/*
 * Gives each weight a length at its original index: zero weights keep 0, and the nonzero ones,
 * sorted ascending, are passed to CountWindowMatches.
 */
using System;

internal sealed partial class DeflateTables
{
    private sealed partial class HuffmanTreeBuilder
    {
        internal static int[] PermuteByRank(int[] weights, int maxLength)
        {
            var order = new int[weights.Length];
            var sorted = new int[weights.Length];
            for (var i = 0; i < order.Length; i++) order[i] = i;
            Array.Copy(weights, sorted, weights.Length);
            // Sorting with order as the items array keeps order[k] as the original index of the
            // k-th smallest weight.
            Array.Sort(sorted, order);
            var skip = 0;
            while (skip < sorted.Length && sorted[skip] == 0) skip++;
            var used = new int[sorted.Length - skip];
            Array.Copy(sorted, skip, used, 0, used.Length);
            int[] lengths;
            if (used.Length == 0) lengths = new int[0];
            else if (used.Length == 1) lengths = new[] { 1 };
            else lengths = CountWindowMatches(used, maxLength);
            var result = new int[weights.Length];
            // Adding skip maps the i-th used weight back to its original slot.
            for (var i = 0; i < lengths.Length; i++) result[order[i + skip]] = lengths[i];
            return result;
        }
    }
}

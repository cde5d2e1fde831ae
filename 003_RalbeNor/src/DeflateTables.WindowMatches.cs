internal sealed partial class DeflateTables
{
    private sealed partial class HuffmanTreeBuilder
    {
        /// <summary>
        /// Requires depth of at least 1, because the first level is always the input array itself;
        /// for empty input the final scan does nothing, since its limit starts at -1, and the
        /// returned array is empty.
        /// </summary>
        private static int[] CountWindowMatches(int[] values, int depth)
        {
            int elementCount = values.Length;
            int[][] levels = new int[depth][];
            levels[0] = values;

            // Adjacent entries are summed in pairs, and an odd last entry is dropped: [1,2,3,4,5]
            // gives [3,7].
            int[] pairSums = new int[values.Length / 2];
            for (int index = 0; index < pairSums.Length; index++)
            {
                pairSums[index] = values[index * 2] + values[index * 2 + 1];
            }

            for (int level = 1; level < depth; level++)
            {
                // Each deeper level combines the previous level's pair sums with the original
                // values, and the next pair sums come from that combined level.
                int[] merged = Merge(pairSums, values);
                levels[level] = merged;
                pairSums = new int[merged.Length / 2];
                for (int index = 0; index < pairSums.Length; index++)
                {
                    pairSums[index] = merged[index * 2] + merged[index * 2 + 1];
                }
            }

            int[] matchCounts = new int[elementCount];
            // The deepest level scans its first 2 × (elementCount − 1) entries.
            int limit = elementCount - 1;
            for (int level = depth - 1; level >= 0; level--)
            {
                int[] current = levels[level];
                int misses = 0;
                int position = 0;
                for (int index = 0; index < limit * 2; index++)
                {
                    // Entries equal to the next unmatched input value credit that element, in
                    // order; every other entry counts as a miss.
                    if (position < values.Length && values[position] == current[index])
                    {
                        matchCounts[position]++;
                        position++;
                    }
                    else
                    {
                        misses++;
                    }
                }
                // The misses at this level set how many pairs the next shallower level scans.
                limit = misses;
            }

            return matchCounts;
        }
    }
}

internal sealed partial class ArraySorter
{
    private sealed partial class IndexSorter
    {
        /// <summary>
        /// Needs depth of at least 1, since levels[0] is written unconditionally; level 0 holds
        /// values itself.
        /// </summary>
        private static int[] CountPatternMatches(int[] values, int depth)
        {
            int length = values.Length;
            int[][] levels = new int[depth][];
            levels[0] = values;
            // Adjacent pairs are summed, so an odd trailing element is dropped: {1,2,3} gives sums
            // {3}.
            int[] sums = new int[values.Length / 2];
            for (int i = 0; i < sums.Length; i++)
            {
                sums[i] = values[i * 2] + values[i * 2 + 1];
            }

            for (int level = 1; level < depth; level++)
            {
                int[] merged = Merge(sums, values);
                levels[level] = merged;
                sums = new int[merged.Length / 2];
                for (int i = 0; i < sums.Length; i++)
                {
                    sums[i] = merged[i * 2] + merged[i * 2 + 1];
                }
            }

            int[] counts = new int[length];
            int limit = length - 1;
            for (int level = depth - 1; level >= 0; level--)
            {
                int[] current = levels[level];
                int misses = 0;
                int matched = 0;
                // Scans limit*2 entries. On the first pass limit is length-1; after that it is the
                // previous level's miss count.
                for (int j = 0; j < limit * 2; j++)
                {
                    // matched only advances on equality, so counts[k] rises once per level whose
                    // scan reached the k-th value in order.
                    if (matched < values.Length && values[matched] == current[j])
                    {
                        counts[matched]++;
                        matched++;
                    }
                    else
                    {
                        misses++;
                    }
                }
                // Misses at this level bound the next shallower level's scan.
                limit = misses;
            }
            return counts;
        }
    }
}

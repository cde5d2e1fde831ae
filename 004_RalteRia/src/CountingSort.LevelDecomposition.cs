internal sealed partial class CountingSort
{
    private sealed partial class ArrayTransformer
    {
        /// <summary>
        /// Stores the source and then one Merge result per further level, each made from the
        /// previous level's pairwise sums. It then returns, for each source position, how many
        /// levels matched it in an in-order scan. iterations must be at least 1.
        /// </summary>
        private static int[] Decompose(int[] source, int iterations)
        {
            int[][] iters;
            int[] previous_iter;
            int[] merged;
            int[] candidate;
            int index, i, ind, matched, strikes, limit;
            int size = source.Length;

            iters = new int[iterations][];
            iters[0] = source;
            // Adjacent pairs are summed, so {3,1,2,4} gives {4,6}; an odd last element is dropped.
            previous_iter = new int[source.Length / 2];
            i = 0;
            while (i < previous_iter.Length)
            {
                previous_iter[i] = (source[i * 2] + source[i * 2 + 1]);
                i++;
            }

            int iter = 1;
            while (iter < iterations)
            {
                merged = Merge(previous_iter, source);
                iters[iter] = merged;
                previous_iter = new int[merged.Length / 2];
                i = 0;
                while (i < previous_iter.Length)
                {
                    previous_iter[i] = (merged[i * 2] + merged[i * 2 + 1]);
                    i++;
                }
                iter++;
            }

            int[] total_matrix = new int[size];
            // The first level scanned reads 2*(size-1) entries. Each later level reads twice the
            // previous level's strike count, so each level needs at least that many entries.
            limit = size - 1;
            index = iterations - 1;

            while (index >= 0)
            {
                candidate = iters[index];
                ind = 0;
                matched = 0;
                strikes = 0;
                while (ind < limit * 2)
                {
                    // Source values are matched in order, so {3,1} against {3,5,1} hits at 0 and 2
                    // with one strike.
                    if (matched < size && source[matched] == candidate[ind])
                    {
                        total_matrix[matched]++;
                        matched++;
                    }
                    else
                    {
                        strikes++;
                    }
                    ind++;
                }

                limit = strikes;

                index--;
            }

            // Each count lies between 0 and iterations.
            return total_matrix;
        }
    }
}

internal sealed partial class DeflateTables4
{
    private sealed partial class LevelWorker
    {
        /// <summary>
        /// Builds num levels, level 0 being a itself, then counts for each index of a how many
        /// levels, scanned from the top down, match that index's value; these counts are returned.
        /// </summary>
        private static int[] DecomposeLevels(int[] a, int num)
        {
            int[][] regularList;
            int[] sumList;
            int b, v;
            int l = a.Length;

            // prva razina računanja

            regularList = new int[num][];

            regularList[0] = a;

            // Adjacent entries are summed in pairs, and an odd last entry is dropped, e.g. a =
            // {1,2,3,4,5} gives {3,7}.
            sumList = new int[a.Length / 2];

            v = 0;

            while (v < sumList.Length)
            {
                sumList[v] = a[v * 2] + a[v * 2 + 1];

                v++;
            }

            b = 1;

            while (b < num)
            {
                // Each higher level is built by Merge from the previous level's pair sums and a,
                // and its own pair sums feed the next level.
                regularList[b] = Merge(sumList, a);

                sumList = new int[regularList[b].Length / 2];

                v = 0;

                while (v < sumList.Length)
                {
                    sumList[v] = regularList[b][v * 2] + regularList[b][v * 2 + 1];

                    v++;
                }

                b++;
            }

            int[] finalList = new int[l];

            // The top level scans its first 2*(l-1) entries.
            b = l - 1;

            for (int x = num - 1; x >= 0; x--)
            {
                int[] currentList = regularList[x];

                int i = 0;
                int j = 0;

                int dubCounter = 0;

                while (j < (b * 2))
                {
                    // Entries of a are matched in order, so an entry equal to a[i] counts for
                    // index i, and any other entry adds to dubCounter.
                    if (i < a.Length && a[i] == currentList[j])
                    {
                        finalList[i]++;
                        i++;
                    }
                    else
                    {
                        dubCounter++;
                    }
                    j++;
                }
                // The unmatched count becomes b, so the next lower level scans 2*b entries.
                b = dubCounter;
            }
            return finalList;
        }
    }
}

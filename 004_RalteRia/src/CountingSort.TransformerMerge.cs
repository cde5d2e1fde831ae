internal sealed partial class CountingSort
{
    private sealed partial class ArrayTransformer
    {
        /// <summary>
        /// merges two sorted arrays into one sorted array
        /// </summary>
        /// <param name="a">first sorted array</param>
        /// <param name="b">second sorted array</param>
        /// <returns>merged array</returns>
        private static int[] Merge(int[] a, int[] b)
        {
            // Output length is the sum of both lengths, so empty inputs give an empty array.
            int[] o = new int[a.Length + b.Length];
            int p = 0;
            int q = 0;
            int r = 0;

            while (p < a.Length && q < b.Length)
            {
                // On equal values b is taken first, so ties from b come before ties from a.
                if (a[p] < b[q])
                    o[r++] = a[p++];
                else
                    o[r++] = b[q++];
            }

            // At most one of these two loops runs, because the first loop ended when one array was
            // used up.
            while (p < a.Length)
                o[r++] = a[p++];

            while (q < b.Length)
                o[r++] = b[q++];

            return o;
        }
    }

    private struct CodeEntry
    {
        internal IndexPair Target;
        internal ushort Index;
    }
}

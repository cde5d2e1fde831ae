internal sealed partial class DeflateTables
{
    private sealed partial class HuffmanTreeBuilder
    {
        /// <summary>
        /// Builds a new ascending array from two arrays that are each expected to be ascending. For
        /// example, left {1,4} and right {2,4} give {1,2,4,4}. If either input is empty, the result
        /// is a copy of the other.
        /// </summary>
        private static int[] Merge(int[] left, int[] right)
        {
            int i = 0;
            int j = 0;
            int k = 0;
            int[] array = new int[left.Length + right.Length];
            while (i < left.Length && j < right.Length)
            {
                // Strict less-than means a tie takes the right element first.
                if (left[i] < right[j])
                {
                    array[k++] = left[i++];
                }
                else
                {
                    array[k++] = right[j++];
                }
            }
            while (i < left.Length)
            {
                array[k++] = left[i++];
            }
            while (j < right.Length)
            {
                array[k++] = right[j++];
            }
            return array;
        }
    }

    private struct Slot
    {
        internal HuffmanEntry Holder;

        /// <summary>
        /// As a ushort, Index can hold only 0 to 65535.
        /// </summary>
        internal ushort Index;
    }
}

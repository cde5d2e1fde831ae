internal sealed partial class ArraySorter
{
	private sealed partial class IndexSorter
	{
        /// <summary>
        /// Merges two ascending arrays into a new array of their combined length. On equal values
        /// the element from second goes first, so [1,3] and [2,3] give [1,2,3,3] with second's 3
        /// ahead.
        /// </summary>
        private static int[] MergeSorted(int[] first, int[] second)
        {
            int firstIndex = 0;
            int secondIndex = 0;
            int targetIndex = 0;
            int[] merged = new int[first.Length + second.Length];

            while (firstIndex < first.Length && secondIndex < second.Length)
            {
                if (first[firstIndex] < second[secondIndex])
                    merged[targetIndex++] = first[firstIndex++];
                else
                    merged[targetIndex++] = second[secondIndex++];
            }

            // Only one of these tail loops copies anything, because the main loop stops as soon as
            // either input runs out.
            while (firstIndex < first.Length)
                merged[targetIndex++] = first[firstIndex++];

            while (secondIndex < second.Length)
                merged[targetIndex++] = second[secondIndex++];

            return merged;
        }
	}

	private struct Chunk
	{
		internal Block Segment;
		/// <summary>
		/// ushort limits Count to 0 through 65535.
		/// </summary>
		internal ushort Count;
	}
}

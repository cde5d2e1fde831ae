internal sealed partial class ArrayOrdering
{
	private sealed partial class IndexSorter
	{
		/// <summary>
		/// Combines two arrays that are each already sorted ascending into one new sorted array of
		/// their combined length; neither input is changed.
		/// </summary>
		private static int[] Merge(int[] a, int[] b)
		{
			int[] array = new int[a.Length + b.Length];
			int first = 0;
			int second = 0;
			int target = 0;
			while (first < a.Length && second < b.Length)
			{
				// On a tie the element from b goes first, so a=[1,3] and b=[3] give [1,3,3] with
				// b's 3 ahead of a's.
				if (a[first] < b[second])
				{
					array[target++] = a[first++];
				}
				else
				{
					array[target++] = b[second++];
				}
			}
			while (first < a.Length)
			{
				array[target++] = a[first++];
			}
			while (second < b.Length)
			{
				array[target++] = b[second++];
			}
			return array;
		}
	}

	private struct CodeEntry
	{
		internal Extent Handle;

		internal ushort Offset;
	}
}

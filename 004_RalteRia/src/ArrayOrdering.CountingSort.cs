internal sealed partial class ArrayOrdering
{
	/// <summary>
	/// Only High is copied from values; Low is filled in afterwards by CountingSort.
	/// </summary>
	internal static Extent[] BuildRecords(int[] values)
	{
		Extent[] records = new Extent[values.Length];
		for (int index = 0; index < values.Length; index++)
		{
			records[index].High = values[index];
		}
		CountingSort(records);
		return records;
	}

	internal static void CountingSort(Extent[] extents)
	{
		// An empty array throws here, and a negative High would fail when indexing counts.
		int maxHigh = extents[0].High;
		for (int index = 1; index < extents.Length; index++)
		{
			if (maxHigh < extents[index].High)
			{
				maxHigh = extents[index].High;
			}
		}

		int[] counts = new int[maxHigh + 1];
		for (int index = 0; index < extents.Length; index++)
		{
			counts[extents[index].High]++;
		}

		int[] starts = new int[maxHigh + 1];
		int total = 0;
		// Records with High zero go uncounted and keep their Low.
		counts[0] = 0;
		for (int value = 1; value <= maxHigh; value++)
		{
			// Each start is the previous start plus the previous count, doubled; for High values
			// {1,2,2} the starts are 0 and 2, so Low becomes 0, 2, 3.
			total = (total + counts[value - 1]) << 1;
			starts[value] = total;
		}

		for (int index = 0; index < extents.Length; index++)
		{
			int high = extents[index].High;
			if (high != 0)
			{
				extents[index].Low = starts[high];
				starts[high]++;
			}
		}
	}

	internal static NodePair CreatePair(Extent[] first, Extent[] second)
	{
		return new NodePair
		{
			Head = CreateSourceList(first),
			Tail = CreateSourceList(second)
		};
	}
}

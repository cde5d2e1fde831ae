internal sealed partial class CountingSort
{
	/// <summary>
	/// Rewrites values[offset..offset+count) as a list where zero runs and repeats of a nonzero
	/// value are replaced by a marker symbol (16, 17 or 18) followed by the run length minus its
	/// minimum.
	/// </summary>
	internal static int[] Decode(int[] values, int offset, int count)
	{
		IntList list = new IntList();
		int position = 0;
		while (position < count)
		{
			if (values[offset + position] == 0)
			{
				int zeroCount = 0;
				do
				{
					zeroCount++;
				}
				while (position + zeroCount < count && zeroCount < 138 && values[offset + position + zeroCount] == 0);

				// One or two zeros stay literal; a run of three or more costs two entries.
				if (zeroCount < 3)
				{
					if (zeroCount >= 1)
					{
						list.Add(0);
					}
					if (zeroCount >= 2)
					{
						list.Add(0);
					}
				}
				else if (zeroCount < 11)
				{
					list.Add(17);
					list.Add(zeroCount - 3);
				}
				else
				{
					// A zero run is capped at 138 entries, so the second entry here is at most
					// 127.
					list.Add(18);
					list.Add(zeroCount - 11);
				}
				position += zeroCount;
			}
			else
			{
				int value = values[offset + position++];
				list.Add(value);

				int repeatCount = 0;
				while (position + repeatCount < count && repeatCount < 6 && values[offset + position + repeatCount] == value)
				{
					repeatCount++;
				}

				// With fewer than three repeats nothing is skipped, so the next iterations copy
				// those values literally. For example, 5,5,5,5,5 becomes 5,16,1.
				if (repeatCount >= 3)
				{
					list.Add(16);
					list.Add(repeatCount - 3);
					position += repeatCount;
				}
			}
		}
		return list.ToArray();
	}
}

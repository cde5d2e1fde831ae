internal sealed partial class ArrayOrdering
{
	/// <summary>
	/// Keeps only extents whose High is positive, in input order, then builds the tree from the
	/// first count entries.
	/// </summary>
	internal static LinkNode CreateSourceList(Extent[] extents)
	{
		int count = 0;
		CodeEntry[] entries = new CodeEntry[extents.Length];
		for (int index = 0; index < extents.Length; index++)
		{
			if (extents[index].High <= 0)
			{
				continue;
			}
			CodeEntry entry = default(CodeEntry);
			entry.Handle = extents[index];
			// Index is cast to ushort, so positions above 65535 wrap.
			entry.Offset = (ushort)index;
			entries[count++] = entry;
		}
		return BuildTree(entries, count, 0, 0);
	}
}

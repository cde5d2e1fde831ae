internal sealed partial class DeflateTables4
{
	/// <summary>
	/// Packs buckets with positive b, keeping each original index as Position, then builds the tree
	/// from only the first count slots.
	/// </summary>
	internal static TreeNode4 BuildTable(Bucket[] buckets)
	{
		int count = 0;
		SlotRef[] slots = new SlotRef[buckets.Length];
		for (int index = 0; index < buckets.Length; index++)
		{
			// A zero or negative b skips the bucket, so slots past count stay default.
			if (buckets[index].b <= 0)
			{
				continue;
			}
			SlotRef slot = default(SlotRef);
			slot.Handle = buckets[index];
			slot.Position = (ushort)index;
			slots[count++] = slot;
		}
		return BuildTree(slots, count, 0, 0);
	}
}

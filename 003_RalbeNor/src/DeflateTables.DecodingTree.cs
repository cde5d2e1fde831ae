internal sealed partial class DeflateTables
{
	/// <summary>
	/// Builds a binary decoding tree where each entry's a holds the code bits and b its length;
	/// entries with length zero or less are dropped, and Index keeps each entry's input position.
	/// </summary>
	internal static TreeNode BuildTree(HuffmanEntry[] a)
	{
		int num = 0;
		DeflateTables.Slot[] array = new DeflateTables.Slot[a.Length];
		for (int num2 = 0; num2 < a.Length; num2++)
		{
			if (a[num2].b <= 0)
			{
				continue;
			}
			DeflateTables.Slot ci = default(DeflateTables.Slot);
			ci.Holder = a[num2];
			ci.Index = (ushort)num2;
			array[num++] = ci;
		}
		// Recursion starts at the root with an empty prefix at depth zero.
		return DeflateTables.BuildNode(array, num, 0, 0);
	}

	private static TreeNode BuildNode(DeflateTables.Slot[] a, int b, int c, int d)
	{
		DeflateTables.Slot[] array = new DeflateTables.Slot[b];
		DeflateTables.Slot[] array2 = new DeflateTables.Slot[b];
		TreeNode ae = new TreeNode();
		ae.IsActive = false;
		int num = 0;
		int num2 = 0;
		for (int num3 = 0; num3 < b; num3++)
		{
			DeflateTables.Slot ci = a[num3];
			// An entry whose length equals the depth and whose code equals the prefix makes this
			// node a leaf holding its index, so no children are built.
			if (ci.Holder.b == d && ci.Holder.a == c)
			{
				ae.IsActive = true;
				ae.Flags = ci.Index;
				continue;
			}
			// Tests the code's bit at depth d, counting from the most significant; code 0b101,
			// length 3, depth 1 shifts by 1, gives 0, goes left.
			if ((ci.Holder.a >> ci.Holder.b - d - 1 & 1) != 0)
			{
				array2[num++] = ci;
			}
			else
			{
				array[num2++] = ci;
			}
		}
		if (!ae.IsActive)
		{
			if (num2 > 0)
			{
				// Each child extends the prefix by one bit: 0 left, 1 right.
				ae.Left = DeflateTables.BuildNode(array, num2, c << 1, d + 1);
			}
			if (num > 0)
			{
				ae.Right = DeflateTables.BuildNode(array2, num, c << 1 | 1, d + 1);
			}
		}
		return ae;
	}
}

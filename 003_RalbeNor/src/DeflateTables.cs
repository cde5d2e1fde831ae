internal sealed partial class DeflateTables
{
	/// <summary>
	/// Must be assigned before WeightedSum runs; each forward weight multiplies its node's b.
	/// </summary>
	internal static HuffmanEntry[] ForwardNodes;

	internal static HuffmanEntry[] BackwardNodes;

	/// <summary>
	/// Iterates over left's length, so right needs at least as many elements.
	/// </summary>
	internal static int DotProduct(int[] left, int[] right)
	{
		int sum = 0;
		for (int i = 0; i < left.Length; i++)
		{
			sum += left[i] * right[i];
		}
		return sum;
	}

	/// <summary>
	/// Forward and backward terms add into one total; each array must not outrun its node table.
	/// </summary>
	internal static int WeightedSum(int[] forward, int[] backward)
	{
		int sum = 0;
		for (int i = 0; i < forward.Length; i++)
		{
			sum += forward[i] * ForwardNodes[i].b;
		}
		for (int j = 0; j < backward.Length; j++)
		{
			sum += backward[j] * BackwardNodes[j].b;
		}
		return sum;
	}
}

internal sealed partial class CountingSort
{
	/// <summary>
	/// ComputeWeightedSum reads LeftWeights by index, so it must hold at least as many entries as
	/// the left array, or indexing throws.
	/// </summary>
	internal static IndexPair[] LeftWeights;

	internal static IndexPair[] RightWeights;

	/// <summary>
	/// Sums each element times the Second of its weight at the same index; left {2,3} with weights
	/// 4,5 gives 2*4+3*5=23.
	/// </summary>
	internal static int
      ComputeWeightedSum(int[] left, int[] right)
    {
        int nResult = 0;
        
        for (int y = 0; y < left.Length; y++)
        {
            nResult += left[y] * LeftWeights[y].Second;
        }
        
        for (int y = 0; y < right.Length; y++)
        {
            nResult += right[y] * RightWeights[y].Second;
        }
        
        return nResult;
    }
}

internal sealed partial class ArrayMerging
{
	/// <summary>
	/// Multiplies each element by the same-position handler's Index; e.g. a={2}, Index 3 adds 6.
	/// </summary>
	internal static int SumProducts(int[] a, int[] b)
	{
		int sum = 0;
		for (int r = 0; r < a.Length; r++)
		{
			sum += a[r] * PrimaryHandlers[r].Index;
		}
		for (int s = 0; s < b.Length; s++)
		{
			sum += b[s] * SecondaryHandlers[s].Index;
		}
		return sum;
	}
}

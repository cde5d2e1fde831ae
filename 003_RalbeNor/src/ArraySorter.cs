internal sealed partial class ArraySorter
{
    /// <summary>
    /// Sums pairwise products, e.g. [1,2] and [3,4] give 3+8=11; empty arrays give 0.
    /// </summary>
    internal static int DotProduct(int[] iArr, int[] iArr2)
    {
        int i3 = 0;

        // Bounded by iArr only, so iArr2 must be at least as long.
        for (int i = 0; i < iArr.Length; i++)
        {
            i3 += iArr[i] * iArr2[i];
        }

        return i3;
    }
}

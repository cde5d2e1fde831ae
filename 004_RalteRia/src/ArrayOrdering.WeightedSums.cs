internal sealed partial class ArrayOrdering
{
    /// <summary>
    /// Read by ComputeWeighted, which indexes each array by position, so each must be at least as
    /// long as the matching input array.
    /// </summary>
    internal static Extent[] PrimaryRecords;
    internal static Extent[] SecondaryRecords;

    /// <summary>
    /// Sum of pairwise products, so [1,2] and [3,4] give 3+8=11; right must be at least as long as
    /// left.
    /// </summary>
    internal static int ComputeDot(int[] left, int[] right)
    {
        int sum = 0;
        for (int index = 0; index < left.Length; index++)
        {
            sum += left[index] * right[index];
        }
        return sum;
    }

    internal static int ComputeWeighted(int[] first, int[] second)
    {
        int sum = 0;
        for (int index = 0; index < first.Length; index++)
        {
            // Both loops add into one total.
            sum += first[index] * PrimaryRecords[index].High;
        }
        for (int index = 0; index < second.Length; index++)
        {
            sum += second[index] * SecondaryRecords[index].High;
        }
        return sum;
    }
}

internal sealed partial class ArraySorter
{
    internal static Block[] FirstTable;
    internal static Block[] SecondTable;

    /// <summary>
    /// Pairs each element with the same-index entry of its table, so each table needs at least as
    /// many entries as its array.
    /// </summary>
    internal static int WeightedSum(int[] first, int[] second)
    {
        // Products and the sum wrap on overflow instead of throwing.
        unchecked
        {
            int H = 0;
            for (int i = 0; i < first.Length; i++)
            {
                H += first[i] * FirstTable[i].d;
            }
            for (int i = 0; i < second.Length; i++)
            {
                H += second[i] * SecondTable[i].d;
            }
            return H;
        }
    }
}

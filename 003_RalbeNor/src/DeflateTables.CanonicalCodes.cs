/// <summary>
/// Builds canonical prefix-code tables from code lengths.
/// </summary>
internal sealed partial class DeflateTables
{
    internal static HuffmanEntry[] CreateItems(int[] lengths)
    {
        var items = new HuffmanEntry[lengths.Length];
        for (int i = 0; i < lengths.Length; i++)
            items[i].Length = lengths[i];
        CountingSort(items);
        return items;
    }

    internal static void CountingSort(HuffmanEntry[] items)
    {
        // Longest code length in use
        int maxLength = items[0].Length;
        for (int i = 1; i < items.Length; i++)
        {
            if (maxLength < items[i].Length)
                maxLength = items[i].Length;
        }

        // Number of codes per length
        var counts = new int[maxLength + 1];
        for (int i = 0; i < items.Length; i++)
            counts[items[i].Length]++;

        // First code for each length
        var nextCode = new int[maxLength + 1];
        // Zero-length entries are unused symbols, so they must not shift the codes of the other
        // lengths.
        counts[0] = 0;
        int code = 0;
        for (int bits = 1; bits <= maxLength; bits++)
        {
            // For example, lengths {2,1,3,3} give nextCode[1]=0, [2]=(0+1)<<1=2 and
            // [3]=(2+1)<<1=6.
            code = (code + counts[bits - 1]) << 1;
            nextCode[bits] = code;
        }

        // Assign consecutive codes to entries of the same length
        for (int i = 0; i < items.Length; i++)
        {
            int length = items[i].Length;
            if (length != 0)
            {
                // Entries keep their original order, so symbols of the same length get consecutive
                // codes in index order. In the example this gives 2, 0, 6 and 7.
                items[i].Code = nextCode[length];
                nextCode[length]++;
            }
        }
    }

    internal static NodePair BuildResult(HuffmanEntry[] first, HuffmanEntry[] second)
    {
        return new NodePair { First = BuildTree(first), Second = BuildTree(second) };
    }
}

internal sealed partial class CountingSort
{
    /// <summary>
    /// Builds the primary and secondary tables from two lists of index pairs
    /// </summary>
    /// <param name="first">Pairs for the primary table</param>
    /// <param name="second">Pairs for the secondary table</param>
    /// <returns>The dispatcher holding both tables</returns>
    internal static ScanDispatcher BuildPair(IndexPair[] first, IndexPair[] second)
    {
        return new ScanDispatcher { Primary = BuildTable(first), Secondary = BuildTable(second) };
    }

    /// <summary>
    /// Collects every pair with a positive second value, together with its
    /// original position, and builds a tree from the collected entries
    /// </summary>
    /// <param name="pairs">The pairs to collect</param>
    /// <returns>The root of the built tree</returns>
    internal static ScanNode BuildTable(IndexPair[] pairs)
    {
        // Sized for the worst case; only the first count slots are filled and passed on.
        CodeEntry[] entries = new CodeEntry[pairs.Length];
        int count = 0;
        for (int i = 0; i < pairs.Length; i++)
        {
            // Zero and negative second values are dropped, so an empty result tree is possible.
            if (pairs[i].Second <= 0)
                continue;

            CodeEntry entry = default(CodeEntry);
            entry.Target = pairs[i];
            // The cast wraps once i exceeds 65535, so inputs longer than that give duplicate or
            // wrong stored positions.
            entry.Index = (ushort)i;
            entries[count++] = entry;
        }
        return BuildTree(entries, count, 0, 0);
    }
}

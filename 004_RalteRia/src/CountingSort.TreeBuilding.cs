internal sealed partial class CountingSort
{
    /// <summary>
    /// Recursively builds a binary trie where the node stands for prefix code of length depth and
    /// entries are routed by their next bit, most significant first.
    /// </summary>
    private static ScanNode BuildTree(CodeEntry[] entries, int count, int code, int depth)
    {
        CodeEntry[] zeroBranch = new CodeEntry[count];
        CodeEntry[] oneBranch = new CodeEntry[count];
        ScanNode node = new ScanNode();
        node.IsFlagged = false;
        int oneCount = 0;
        int zeroCount = 0;
        for (int i = 0; i < count; i++)
        {
            CodeEntry entry = entries[i];
            // An entry ending exactly here makes this node a leaf; if several match, the last
            // Index wins.
            if (entry.Target.d == depth && entry.Target.c == code)
            {
                node.IsFlagged = true;
                node.Code = entry.Index;
                continue;
            }
            // Example: c=5 (101), d=3, depth=1 tests bit 1, which is 0, so it goes left.
            if (((entry.Target.c >> (entry.Target.d - depth - 1)) & 1) == 0)
            {
                zeroBranch[zeroCount++] = entry;
            }
            else
            {
                oneBranch[oneCount++] = entry;
            }
        }
        // A leaf gets no children, so entries routed below it are dropped.
        if (!node.IsFlagged)
        {
            if (zeroCount > 0)
            {
                node.Left = BuildTree(zeroBranch, zeroCount, code << 1, depth + 1);
            }
            if (oneCount > 0)
            {
                node.Right = BuildTree(oneBranch, oneCount, code << 1 | 1, depth + 1);
            }
        }
        return node;
    }
}

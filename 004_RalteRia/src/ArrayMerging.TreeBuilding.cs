internal sealed partial class ArrayMerging
{
    /// <summary>
    /// Builds a binary tree from prefix codes. Each call tests the next bit of every entry, most
    /// significant bit first, and recurses left for 0 and right for 1. The path code grows one bit
    /// per level.
    /// </summary>
    private static TreeNode4 BuildTree(CodeEntry[] entries, int count, int code, int depth)
    {
        CodeEntry[] zeros = new CodeEntry[count];
        CodeEntry[] ones = new CodeEntry[count];
        TreeNode4 node = new TreeNode4();
        node.IsMarked = false;
        int oneCount = 0;
        int zeroCount = 0;
        for (int index = 0; index < count; index++)
        {
            CodeEntry entry = entries[index];
            // An entry whose length equals the depth and whose code matches the path becomes this
            // node's leaf value.
            if (entry.Payload.b == depth && entry.Payload.a == code)
            {
                node.IsMarked = true;
                node.Weight = entry.Index;
            }
            else if ((entry.Payload.a >> entry.Payload.b - depth - 1 & 1) == 0)
            {
                // Example: a=5 (101), b=3 at depth 0 tests bit 2, which is 1, so the entry goes to
                // ones.
                zeros[zeroCount++] = entry;
            }
            else
            {
                ones[oneCount++] = entry;
            }
        }
        // A marked node gets no children, so other entries that reached it are dropped.
        if (!node.IsMarked)
        {
            if (zeroCount > 0)
            {
                node.Left = BuildTree(zeros, zeroCount, code << 1, depth + 1);
            }
            if (oneCount > 0)
            {
                node.Right = BuildTree(ones, oneCount, code << 1 | 1, depth + 1);
            }
        }
        return node;
    }
}

/*
 * Keeps only pages with positive height, each tagged with its original array position, and hands
 * the compacted entries to BuildTree.
 */
using System;
using System.Collections.Concurrent;

internal sealed partial class ArrayMerging
{
    internal static TreeNode4 CollectPages(Dimensions[] pages)
    {
        CodeEntry[] entries = new CodeEntry[pages.Length];
        int count = 0;
        for (int index = 0; index < pages.Length; index++)
        {
            if (pages[index].Height <= 0)
            {
                continue;
            }

            CodeEntry entry = default(CodeEntry);
            entry.Payload = pages[index];
            entry.Index = (ushort)index;
            entries[count++] = entry;
        }

        // Only the first count slots are filled; with every page skipped, count is zero.
        return BuildTree(entries, count, 0, 0);
    }
}

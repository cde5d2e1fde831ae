/*
 * Filters block arrays into chunk trees and pairs two such trees as primary and secondary.
 */
#nullable disable

internal sealed partial class ArraySorter
{
    internal static Tracker BuildPair(Block[] first, Block[] second)
    {
        return new Tracker { Primary = BuildChunks(first), Secondary = BuildChunks(second) };
    }

    internal static ChainNode BuildChunks(Block[] blocks)
    {
        Chunk[] chunks = new Chunk[blocks.Length];
        int count = 0;
        for (int index = 0; index < blocks.Length; index++)
        {
            // Blocks with d zero or below are dropped, so count can end below blocks.Length.
            if (blocks[index].d <= 0)
            {
                continue;
            }

            Chunk chunk = default;
            chunk.Segment = blocks[index];
            // Keeps the block's original input index, so gaps left by skipped blocks stay visible.
            chunk.Count = (ushort)index;
            chunks[count++] = chunk;
        }

        return BuildTree(chunks, count, 0, 0);
    }
}

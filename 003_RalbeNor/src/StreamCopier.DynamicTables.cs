internal sealed partial class StreamCopier
{
    public sealed partial class Accumulator
    {
        /// <summary>
        /// Reads three counts from the bit stream, then 3-bit lengths that build a tree, uses that
        /// tree to read one run of lengths for both tables, and splits the run into a literal table
        /// and a distance table, each passed to ArraySorter.Sort.
        /// </summary>
        private void ReadDynamicTables(BitReader reader, out Block[] literalTable, out Block[] distanceTable)
        {
            // The offsets keep each count above zero: 5 bits give 257–288 literals and 1–32
            // distances, and 4 bits give 4–19, so codeLengthCount never exceeds the 19 slots
            // below.
            int literalCount = reader.ReadBits(5) + 257;
            int distanceCount = reader.ReadBits(5) + 1;
            int codeLengthCount = reader.ReadBits(4) + 4;

            int[] order = ArraySorter.FirstIndexes;
            int[] codeLengthLengths = new int[19];
            for (int i = 0; i < codeLengthCount; i++)
            {
                codeLengthLengths[order[i]] = reader.ReadBits(3);
            }

            ChainNode codeLengthTree = ArraySorter.BuildChunks(ArraySorter.CreateItems(codeLengthLengths));
            // Slots the loop above skipped stay zero. Both tables' lengths come from this one run,
            // literal entries first.
            int[] lengths = ReadCodeLengths(reader, codeLengthTree, literalCount + distanceCount);

            literalTable = new Block[literalCount];
            for (int i = 0; i < literalCount; i++)
            {
                literalTable[i].d = lengths[i];
            }
            ArraySorter.Sort(literalTable);

            distanceTable = new Block[distanceCount];
            for (int i = 0; i < distanceCount; i++)
            {
                // Distance lengths start right after the literal ones, so index 0 here reads
                // lengths[literalCount].
                distanceTable[i].d = lengths[i + literalCount];
            }
            ArraySorter.Sort(distanceTable);
        }
    }
}

internal sealed partial class DeflateDecoder
{
    public sealed partial class BlockReader
    {
        private void ReadDynamicHuffmanTables(DeflateDecoder.BitReader reader, out IndexPair[] literalCodes, out IndexPair[] distanceCodes)
        {
            // Header counts come with fixed biases: 5 bits give 257 to 288 literal codes, 5 bits
            // give 1 to 32 distance codes, and 4 bits give 4 to 19 code-length codes, so the
            // 19-slot array below always fits.
            int literalCount = reader.ReadBits(5) + 257;
            int distanceCount = reader.ReadBits(5) + 1;
            int codeLengthCount = reader.ReadBits(4) + 4;

            int[] order = CountingSort.FirstCodes;
            int[] codeLengthLengths = new int[19];
            for (int index = 0; index < codeLengthCount; index++)
            {
                // The order table decides which symbol slot each 3-bit length fills, and slots
                // that are not read stay zero.
                codeLengthLengths[order[index]] = reader.ReadBits(3);
            }

            ScanNode codeLengthTree = CountingSort.BuildTable(CountingSort.CreateSlots(codeLengthLengths));
            // Literal and distance lengths are read as one run, in that order.
            int[] lengths = ReadCodeLengths(reader, codeLengthTree, literalCount + distanceCount);

            literalCodes = new IndexPair[literalCount];
            for (int index = 0; index < literalCount; index++)
            {
                literalCodes[index].Second = lengths[index];
            }
            CountingSort.Sort(literalCodes);

            distanceCodes = new IndexPair[distanceCount];
            for (int index = 0; index < distanceCount; index++)
            {
                // Distance lengths follow the literal lengths in that run, hence the literalCount
                // offset.
                distanceCodes[index].Second = lengths[index + literalCount];
            }
            CountingSort.Sort(distanceCodes);
        }
    }
}

/*
 * Parses the header of the next block from a bit source and sets how its data is decoded,
 * recording the bit offsets where the header begins and ends.
 */
#nullable disable

internal sealed partial class ScanTransfer
{
    public sealed partial class BlockReader
    {
        private bool Validate()
        {
            // Once a block flagged as last has been read, no further headers are parsed.
            if (this.isEmpty)
                return false;

            this.position = this.source.BitsRead;
            this.isEmpty = this.source.ReadBits(1) > 0;
            this.bufferIndex = this.source.ReadBits(2);

            if (this.bufferIndex == 0)
            {
                // Stored blocks start on a byte boundary, so leftover bits are skipped first.
                this.source.AlignToByte();
                int length = this.source.ReadBits(16) ^ 27150;
                this.bitCount = length;
                this.current = (NodePair3) null;
                this.isClosed = true;
            }
            else if (this.bufferIndex == 1)
            {
                this.bitCount = 0;
                this.current = ArrayMerging.CurrentContext;
                this.isClosed = false;
            }
            else if (this.bufferIndex == 2)
            {
                // Code tables are read from the stream before being built.
                this.ReadDynamicTables(this.source, out Dimensions[] literals, out Dimensions[] distances);
                this.bitCount = 0;
                this.current = ArrayMerging.BuildPair(literals, distances);
                this.isClosed = false;
            }

            // endOffset minus position gives the header length in bits.
            this.endOffset = this.source.BitsRead;
            return true;
        }
    }
}

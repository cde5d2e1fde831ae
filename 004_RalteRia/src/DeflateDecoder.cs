/*
 * Decodes a compressed bit stream one block at a time: AdvanceChunk reads each block's 1-bit final
 * flag and 4-bit kind and sets up its length or code tables, then ReadBytes2 fills a caller's
 * buffer from the current block. Every output byte is also passed to matchTable, and an unfinished
 * copy is kept in pendingBits and blockSize between calls.
 */
using System;

internal sealed partial class DeflateDecoder
{
    public sealed partial class BlockReader
    {
        /// <summary>
        /// Returns false once the block with the final flag has been read. Otherwise it reads the
        /// next header and records TotalBits before it in bytesRead and after it in bytesTotal.
        /// </summary>
        private bool AdvanceChunk()
        {
            if (this.endOfData)
            {
                return false;
            }
            this.bytesRead = this.baseStream.TotalBits;
            this.endOfData = this.baseStream.ReadBits(1) > 0;
            this.currentBlockIndex = this.baseStream.ReadBits(4);
            if (this.currentBlockIndex == 13)
            {
                // Kind 13 holds byte-aligned raw bytes with a masked 16-bit length. Setting
                // hasHeader to true makes ReadBytes2 skip symbol decoding for it.
                this.baseStream.AlignToByte();
                this.bitOffset = this.baseStream.ReadBits(16) ^ 0xEAEB;
                this.header = null;
                this.hasHeader = true;
            }
            else if (this.currentBlockIndex == 12)
            {
                this.bitOffset = 0;
                this.header = CountingSort.DefaultLookup;
                this.hasHeader = false;
            }
            else if (this.currentBlockIndex == 7)
            {
                IndexPair[] first;
                IndexPair[] second;
                this.ReadDynamicHuffmanTables(this.baseStream, out first, out second);
                this.bitOffset = 0;
                this.header = CountingSort.BuildPair(first, second);
                this.hasHeader = false;
            }
            this.bytesTotal = this.baseStream.TotalBits;
            return true;
        }

        /// <summary>
        /// Returns the number of bytes written, which can be less than count. For example, count 10
        /// with 4 raw bytes left copies 4 and returns 4.
        /// </summary>
        private int ReadBytes2(byte[] buffer, int offset, int count)
        {
            int start = offset;
            if (this.currentBlockIndex == 13)
            {
                if (this.bitOffset > 0)
                {
                    int chunk = Math.Min(count, this.bitOffset);
                    this.baseStream.ReadBytes(buffer, offset, chunk);
                    this.matchTable.Write(buffer, offset, chunk);
                    this.bitOffset -= chunk;
                    count -= chunk;
                    offset += chunk;
                }
            }
            else if (!this.hasHeader)
            {
                // Finishes a copy that an earlier call left open before it decodes new symbols.
                if (this.pendingBits > 0)
                {
                    this.ReadInto(buffer, ref offset, ref count);
                }
                if (count > 0)
                {
                    do
                    {
                        int symbol = Descend(this.baseStream, this.header.Primary);
                        // Symbol 256 ends the block. Decoding then stays off until AdvanceChunk
                        // reads the next header.
                        this.hasHeader = symbol == 256;
                        if (this.hasHeader)
                        {
                            break;
                        }
                        if (symbol < 256)
                        {
                            buffer[offset++] = (byte)symbol;
                            this.matchTable.Put((byte)symbol);
                            count -= 1;
                        }
                        else if (symbol <= 285)
                        {
                            int length = ReadExtra(this.baseStream, symbol);
                            int distance = ReadIndexedSum(this.baseStream, this.header.Secondary);
                            // Distance and length are kept in fields, not locals, so the check at
                            // the top can resume this copy on a later call.
                            this.blockSize = distance;
                            this.pendingBits = length;
                            this.ReadInto(buffer, ref offset, ref count);
                        }
                    }
                    while (count > 0);
                }
            }
            this.bytesTotal = this.baseStream.TotalBits;
            return offset - start;
        }
    }
}

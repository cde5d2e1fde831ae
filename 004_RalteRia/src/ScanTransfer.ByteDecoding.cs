internal sealed partial class ScanTransfer
{
    public sealed partial class BlockReader
    {
        /// <summary>
        /// Writes up to count bytes into output from offset and returns how many were written,
        /// which is fewer when the block ends first.
        /// </summary>
        private int ReadBytes(byte[] output, int offset, int count)
        {
            int start = offset;

            // With bufferIndex zero, bytes are copied raw, at most bitCount of them, and also
            // stored in buffer for later back-references.
            if (bufferIndex == 0)
            {
                if (bitCount > 0)
                {
                    int chunk = System.Math.Min(count, bitCount);
                    source.ReadBytes(output, offset, chunk);
                    buffer.CopyBytes(output, offset, chunk);
                    bitCount -= chunk;
                    count -= chunk;
                    offset += chunk;
                }
            }
            else if (!isClosed)
            {
                // A copy left unfinished by an earlier call is completed before new symbols are
                // decoded.
                if (pendingValue > 0)
                {
                    this.CopyBufferedChunks(output, ref offset, ref count);
                }

                if (count > 0)
                {
                    do
                    {
                        int symbol = DecodeSymbol(source, current.LiteralTree);
                        // Symbol 256 ends the block; isClosed then keeps later calls from
                        // decoding.
                        isClosed = symbol == 256;
                        if (isClosed)
                        {
                            break;
                        }

                        if (symbol < 256)
                        {
                            output[offset++] = (byte)symbol;
                            buffer.PutByte((byte)symbol);
                            count -= 1;
                            continue;
                        }

                        // Symbols 257 to 285 give a length; with the decoded distance they start a
                        // copy, and whatever count cannot hold stays in pendingValue.
                        if (symbol <= 285)
                        {
                            int length = DecodeLength(source, symbol);
                            int distance = SumPageCounts(source, current.DistanceTree);
                            bufferLimit = distance;
                            pendingValue = length;
                            this.CopyBufferedChunks(output, ref offset, ref count);
                        }
                    }
                    while (count > 0);
                }
            }

            // endOffset keeps the source bit position reached by this call.
            endOffset = source.BitsRead;
            return offset - start;
        }
    }
}

/// <summary>
/// Decompresses a block-structured stream of Huffman-coded literals and back-references, in the
/// style of DEFLATE, producing bytes on demand from an input stream. CopyInflated drives an
/// InflaterState in 81920-byte chunks into an output stream. InflaterState parses a block header
/// whenever no block is active. It then either copies a stored block straight through or decodes
/// literal, length and distance symbols with that block's trees. A back-reference that does not fit
/// in the caller's buffer is kept pending for the next Read. BitInput supplies bits
/// least-significant first and raw bytes for stored blocks, and SlidingWindow keeps recent output
/// so back-references can copy from it.
/// </summary>
internal sealed class DeflateDecoder2
{
    /// <summary>
    /// Read returns 0 only after the block marked final has been used up, so the loop copies the
    /// whole decoded stream; output is neither flushed nor disposed here.
    /// </summary>
    public static void CopyInflated(System.IO.Stream input, System.IO.Stream output)
    {
        var (buffer, state) = (new byte[81920], new InflaterState(input));
        for (int read = state.Read(buffer, 0, buffer.Length); read > 0; read = state.Read(buffer, 0, buffer.Length))
        {
            output.Write(buffer, 0, read);
        }
    }

    public sealed class InflaterState
    {
        private BitInput bits;
        /// <summary>
        /// Trees for the current Huffman block: Root decodes literal/length symbols and Sentinel
        /// decodes distance codes; null for stored blocks.
        /// </summary>
        private TreeHeader trees;
        private bool finalBlock;
        /// <summary>
        /// Bytes still to be copied from the current stored block.
        /// </summary>
        private int storedRemaining;
        private long blockStart;
        private long position;
        private bool finished;
        /// <summary>
        /// copyLength and copyDistance hold a back-reference cut short because the caller's buffer
        /// filled; Inflate finishes it before decoding new symbols.
        /// </summary>
        private int copyLength;
        /// <summary>
        /// Set once the end-of-block symbol is decoded, and also for stored blocks so the Huffman
        /// branch is not entered for them.
        /// </summary>
        private bool blockDone;
        private SlidingWindow window = new SlidingWindow(32769);
        /// <summary>
        /// -1 means no block is active and Read must parse a header before decoding.
        /// </summary>
        private int blockType = -1;
        private int copyDistance = -1;

        public InflaterState(System.IO.Stream input)
        {
            bits = new BitInput(input);
        }

        /// <summary>
        /// Fills up to count bytes and returns fewer only when the stream has ended, so a return of
        /// 0 means the final block is finished.
        /// </summary>
        public int Read(byte[] buffer, int offset, int count)
        {
            if (count == 0 || finished)
            {
                return 0;
            }
            int total = 0;
            while (total < count)
            {
                while (blockType < 0 && !finished)
                {
                    // ReadBlockHeader returns false only when asked for a header after the final
                    // block.
                    finished = !ReadBlockHeader();
                }
                if (finished)
                {
                    break;
                }
                int read = Inflate(buffer, offset + total, count - total);
                if (read > 0)
                {
                    total += read;
                }
                else
                {
                    // Inflate yields nothing only when the block is exhausted (stored bytes used
                    // up or end-of-block seen), so this forces a new header on the next pass.
                    blockType = -1;
                }
            }
            return total;
        }

        /// <summary>
        /// The final-block flag is read first, then a 4-bit type; 2 selects a stored block, 14 the
        /// fixed trees and 6 trees read from the stream.
        /// </summary>
        private bool ReadBlockHeader()
        {
            if (finalBlock)
            {
                return false;
            }
            blockStart = bits.totalBits;
            finalBlock = bits.ReadBits(1) > 0;
            blockType = bits.ReadBits(4);
            switch (blockType)
            {
                case 2:
                    // Stored data starts on a byte boundary, so the leftover bits of the current
                    // byte are dropped before the length is read.
                    bits.AlignToByte();
                    // The 16-bit length is combined with a constant by XOR; no other length field
                    // is read.
                    storedRemaining = bits.ReadBits(16) ^ 23787;
                    trees = null;
                    blockDone = true;
                    break;
                case 14:
                    storedRemaining = 0;
                    trees = DeflateTables2.FixedTreePair;
                    blockDone = false;
                    break;
                case 6:
                    Bounds[] literalCodes, distanceCodes;
                    // Code lengths for this block follow the header directly and are turned into
                    // the block's trees before any symbol is decoded.
                    ReadDynamicTrees(bits, out literalCodes, out distanceCodes);
                    trees = DeflateTables2.BuildTreePair(literalCodes, distanceCodes);
                    storedRemaining = 0;
                    blockDone = false;
                    break;
            }
            position = bits.totalBits;
            return true;
        }

        /// <summary>
        /// Returns how many bytes were written at offset; 0 tells Read the block is done.
        /// </summary>
        private int Inflate(byte[] buffer, int offset, int count)
        {
            int start = offset;
            if (blockType == 2)
            {
                if (storedRemaining > 0)
                {
                    // Stored bytes go straight from the stream into the caller's buffer and are
                    // mirrored into the window so later blocks can refer back to them.
                    int chunk = System.Math.Min(count, storedRemaining);
                    bits.ReadStored(buffer, offset, chunk);
                    window.Write(buffer, offset, chunk);
                    storedRemaining -= chunk;
                    count -= chunk;
                    offset += chunk;
                }
            }
            else if (!blockDone)
            {
                if (copyLength > 0)
                {
                    // A back-reference left over from the previous call is finished first so
                    // output stays in order.
                    CopyMatch(buffer, ref offset, ref count);
                }
                if (count > 0)
                {
                    do
                    {
                        int symbol = DecodeSymbol(bits, trees.Root);
                        // Symbol 256 ends the block; bytes produced so far are returned and the
                        // next call returns 0.
                        blockDone = symbol == 256;
                        if (blockDone)
                        {
                            break;
                        }
                        if (symbol < 256)
                        {
                            buffer[offset++] = (byte)symbol;
                            count--;
                            window.WriteByte((byte)symbol);
                            continue;
                        }
                        if (symbol <= 285)
                        {
                            int length = ReadLength(bits, symbol);
                            int distance = ReadDistance(bits, trees.Sentinel);
                            // A distance must point at bytes already written and inside the
                            // window, so zero, negative or too-distant values are rejected before
                            // copying.
                            if (distance <= 0 || distance > window.size || distance > window.totalWritten)
                            {
                                throw new System.IO.InvalidDataException("Back-reference distance is out of range.");
                            }
                            copyDistance = distance;
                            copyLength = length;
                            // If the match does not fit, the rest stays in copyLength, count drops
                            // to 0 and the loop exits.
                            CopyMatch(buffer, ref offset, ref count);
                        }
                    }
                    while (count > 0);
                }
            }

            position = bits.totalBits;
            return offset - start;
        }

        /// <summary>
        /// Only min(remaining, copyDistance) bytes are fetched; when the distance is shorter than
        /// the length the match overlaps its own output, and repeating the chunk rebuilds it. With
        /// history ending in "abc", distance 3 and length 7, the chunk "abc" is written twice in
        /// the loop and then "a" once, giving "abcabca". Each piece also goes into the window.
        /// </summary>
        private void CopyMatch(byte[] buffer, ref int offset, ref int count)
        {
            int remaining = System.Math.Min(copyLength, count);
            byte[] chunk = window.CopyFromHistory(copyDistance, System.Math.Min(remaining, copyDistance));
            // Both counters are reduced up front; any part beyond count stays pending for the next
            // Inflate call.
            count = count - remaining;
            copyLength -= remaining;
            while (remaining > chunk.Length)
            {
                System.Array.Copy(chunk, 0, buffer, offset, chunk.Length);
                offset = offset + chunk.Length;
                remaining -= chunk.Length;
                window.Write(chunk, 0, chunk.Length);
            }

            System.Array.Copy(chunk, 0, buffer, offset, remaining);
            offset = offset + remaining;
            window.Write(chunk, 0, remaining);
        }

        /// <summary>
        /// Decodes and discards up to count bytes in 1024-byte pieces; returns false if the stream
        /// ended before that many were skipped.
        /// </summary>
        public bool Skip(int count)
        {
            byte[] scratch = new byte[1024];
            int read;
            while (count > 0 && (read = this.Read(scratch, 0, System.Math.Min(1024, count))) > 0)
            {
                count -= read;
            }
            return count <= 0;
        }

        public void Drain()
        {
            byte[] scratch = new byte[1024];
            while (this.Read(scratch, 0, 1024) > 0)
            {
            }
        }

        /// <summary>
        /// Walks down one level per input bit, 1 choosing Right and 0 choosing Left, until a node
        /// with IsRed set, whose Key is the symbol.
        /// </summary>
        private static int DecodeSymbol(BitInput input, TreeNode3 node)
        {
            while (node != null && !node.IsRed)
            {
                node = input.ReadBits(1) > 0 ? node.Right : node.Left;
            }

            return node.Key;
        }

        /// <summary>
        /// A length symbol gives a base length; any extra bits read after it are added.
        /// </summary>
        private static int ReadLength(BitInput input, int symbol)
        {
            int baseValue, extraBits;
            DeflateTables2.GetLengthInfo(symbol, out baseValue, out extraBits);
            if (extraBits > 0)
            {
                return baseValue + input.ReadBits(extraBits);
            }

            return baseValue;
        }

        private static int ReadDistance(BitInput input, TreeNode3 tree)
        {
            int code = DecodeSymbol(input, tree);
            int baseValue = DeflateTables2.DistanceBases[code];
            int extraBits = DeflateTables2.DistanceExtraBits[code];
            if (extraBits > 0)
            {
                return baseValue + input.ReadBits(extraBits);
            }

            return baseValue;
        }

        /// <summary>
        /// The header gives a 5-bit literal count plus 257, a 5-bit distance count plus 1 and a
        /// 4-bit count plus 4 of 3-bit code-length lengths, stored in CodeLengthOrder positions;
        /// positions not sent keep length 0.
        /// </summary>
        private void ReadDynamicTrees(BitInput input, out Bounds[] literalCodes, out Bounds[] distanceCodes)
        {
            int literalCount = input.ReadBits(5) + 257;
            int distanceCount = input.ReadBits(5) + 1;
            int codeLengthCount = input.ReadBits(4) + 4;
            int[] order = DeflateTables2.CodeLengthOrder;
            int[] codeLengthLengths = new int[19];
            for (int index = 0; index < codeLengthCount; index++)
            {
                codeLengthLengths[order[index]] = input.ReadBits(3);
            }

            TreeNode3 codeLengthTree = DeflateTables2.CreateHuffmanTree(DeflateTables2.AssignCodeLengths(codeLengthLengths));
            // Literal and distance lengths are read as one run, so a repeat may cross from the
            // last literal into the first distance entries.
            int[] lengths = ReadCodeLengths(input, codeLengthTree, literalCount + distanceCount);

            literalCodes = new Bounds[literalCount];
            for (int index = 0; index < literalCount; index++)
            {
                literalCodes[index].Maximum = lengths[index];
            }

            DeflateTables2.ComputeCanonicalCodes(literalCodes);

            distanceCodes = new Bounds[distanceCount];
            for (int index = 0; index < distanceCount; index++)
            {
                // Distance lengths follow the literal ones; with literalCount 260, distance entry
                // 0 is lengths[260].
                distanceCodes[index].Maximum = lengths[index + literalCount];
            }

            DeflateTables2.ComputeCanonicalCodes(distanceCodes);
        }

        /// <summary>
        /// Symbols 0-15 are lengths; 16 repeats the previous length 3-6 times, 17 gives 3-10 zeros
        /// and 18 gives 11-138 zeros. Zero runs only advance the index because the array starts
        /// zeroed.
        /// </summary>
        private static int[] ReadCodeLengths(BitInput input, TreeNode3 tree, int count)
        {
            var lengths = new int[count];
            for (int index = 0; index < count; index++)
            {
                int symbol = DecodeSymbol(input, tree);
                if (symbol < 16)
                {
                    lengths[index] = symbol;
                }
                else if (symbol == 16)
                {
                    int repeat = input.ReadBits(2) + 3;
                    // A repeat needs an earlier length and may not run past count; at index 5 with
                    // extra bits 1, lengths[4] is copied into indices 5-8.
                    if (index == 0 || index + repeat > count)
                    {
                        throw new System.IO.InvalidDataException("Code length repeat is out of range.");
                    }
                    for (int step = 0; step < repeat; step++)
                    {
                        lengths[index + step] = lengths[index - 1];
                    }

                    // The for-loop adds the last 1, so the next symbol lands just after the run.
                    index += repeat - 1;
                }
                else if (symbol == 17)
                {
                    int zeros = input.ReadBits(3) + 3;
                    if (index + zeros > count)
                    {
                        throw new System.IO.InvalidDataException("Code length repeat is out of range.");
                    }
                    index += zeros - 1;
                }
                else if (symbol == 18)
                {
                    int zeros = input.ReadBits(7) + 11;
                    if (index + zeros > count)
                    {
                        throw new System.IO.InvalidDataException("Code length repeat is out of range.");
                    }
                    index += zeros - 1;
                }
            }

            return lengths;
        }
    }

    /// <summary>
    /// Between calls fewer than 8 unread bits are buffered, all the high bits of the last byte
    /// loaded, so AlignToByte can drop them and ReadStored can then read whole bytes from the
    /// stream itself.
    /// </summary>
    private sealed class BitInput
    {
        internal long totalBits;
        private uint buffer;
        private int consumed;
        private int available;
        private System.IO.Stream stream;
        internal BitInput(System.IO.Stream input)
        {
            this.stream = input;
        }

        /// <summary>
        /// Loads bytes above the buffered bits until count bits are there, then takes them from the
        /// low end: 3 bits buffered and count 5 loads one byte, giving 11, and leaves 6. For counts
        /// up to 16 the buffer stays under 32 bits.
        /// </summary>
        internal int ReadBits(int count)
        {
            this.totalBits += count;
            for (int missing = count - (this.available - this.consumed); missing > 0; missing -= 8)
            {
                // At end of input ReadByte returns -1, and the checked conversion to uint throws
                // OverflowException.
                this.buffer |= checked((uint)this.stream.ReadByte()) << this.available;
                this.available += 8;
            }

            int value = (int)(this.buffer >> this.consumed) & ((1 << count) - 1);
            this.consumed += count;
            if (this.available == this.consumed)
            {
                this.available = this.consumed = 0;
                this.buffer = 0u;
                return value;
            }

            // Consumed bits are shifted out once a byte's worth is used, keeping consumed below 8.
            if (this.consumed >= 8)
            {
                this.buffer >>= this.consumed;
                this.available -= this.consumed;
                this.consumed = 0;
            }

            return value;
        }

        /// <summary>
        /// The dropped bits still count toward totalBits.
        /// </summary>
        internal void AlignToByte()
        {
            if (this.available != this.consumed)
            {
                this.totalBits += this.available - this.consumed;
            }

            this.available = this.consumed = 0;
            this.buffer = 0u;
        }

        /// <summary>
        /// Loops because Stream.Read may return fewer bytes than asked; throws EndOfStreamException
        /// if the stream ends first.
        /// </summary>
        internal void ReadStored(byte[] target, int offset, int count)
        {
            int read = 0;
            while (read < count)
            {
                int got = this.stream.Read(target, offset + read, count - read);
                if (got <= 0)
                {
                    throw new System.IO.EndOfStreamException();
                }
                read += got;
            }
            this.totalBits += read << 3;
        }
    }

    /// <summary>
    /// position is where the next byte goes; totalWritten counts every byte ever written, so
    /// back-references into unwritten history can be rejected before the buffer fills.
    /// </summary>
    private sealed class SlidingWindow
    {
        private byte[] history;
        private int position;
        internal int size;
        internal long totalWritten;
        internal SlidingWindow(int capacity)
        {
            this.size = capacity;
            history = new byte[capacity];
        }

        internal void WriteByte(byte value)
        {
            history[position++] = value;
            if (position >= this.size)
            {
                position = 0;
            }

            this.totalWritten++;
        }

        internal void Write(byte[] data, int offset, int count)
        {
            this.totalWritten += count;
            // A write at least as large as the buffer keeps only its last size bytes, from index
            // 0, with position 0.
            if (count >= this.size)
            {
                System.Array.Copy(data, offset + count - this.size, history, 0, this.size);
                position = 0;
            }
            else if (position + count > this.size)
            {
                // A write crossing the end is split: size 10, position 8, count 5 puts 2 bytes at
                // 8-9 and 3 at 0-2, leaving position 3.
                int first = this.size - position;
                int second = position + count - this.size;
                System.Array.Copy(data, offset, history, position, first);
                System.Array.Copy(data, offset + first, history, 0, second);
                position = second;
            }
            else
            {
                System.Array.Copy(data, offset, history, position, count);
                position += count;
                if (position == this.size)
                {
                    position = 0;
                }
            }
        }

        /// <summary>
        /// Reads length bytes starting distance behind position; CopyMatch keeps length within
        /// distance, so the read never passes position. With size 32769, position 2, distance 5,
        /// length 4, tail is 3: history[32766..32768] then history[0].
        /// </summary>
        internal byte[] CopyFromHistory(int distance, int length)
        {
            byte[] result = new byte[length];
            if (position >= distance)
            {
                System.Array.Copy(history, position - distance, result, 0, length);
            }
            else
            {
                int tail = distance - position;
                if (tail >= length)
                {
                    System.Array.Copy(history, this.size - tail, result, 0, length);
                }
                else
                {
                    System.Array.Copy(history, this.size - tail, result, 0, tail);
                    System.Array.Copy(history, 0, result, tail, length - tail);
                }
            }

            return result;
        }
    }
}

/*
 * Decodes a compressed stream made of blocks that hold stored bytes or Huffman-coded literals and
 * back-references, and copies the result to an output stream. Decompress pulls chunks from
 * InflaterStream until Read returns zero. Read alternates between ReadBlockHeader, which picks a
 * block kind and its code trees, and ReadBlockData, which emits bytes. BitReader serves input bits
 * least significant first and keeps a running bit count. OutputWindow keeps a circular copy of
 * recent output for back-references to read from. A match that overflows the caller's buffer is
 * kept in pendingLength and matchDistance and finished on the next Read call.
 */
using System;
using System.IO;


internal sealed class Inflater2
{
    public static void Decompress(Stream input, Stream output)
    {
        // The loop ends on the first zero return, which Read gives only once the end of the stream
        // has been reached.
        var buffer = new byte[81920];
        var inflater = new InflaterStream(input);
        while (true)
        {
            var count = inflater.Read(buffer, 0, buffer.Length);
            if (count <= 0)
            {
                break;
            }

            output.Write(buffer, 0, count);
        }
    }

    public sealed class InflaterStream
    {
        /// <summary>
        /// These are compared against the 4-bit type field read in ReadBlockHeader; EndOfBlock is
        /// the literal/length symbol that closes a coded block.
        /// </summary>
        private const int StoredBlockType = 14;
        private const int FixedBlockType = 12;
        private const int DynamicBlockType = 6;
        private const int EndOfBlock = 256;

        private readonly BitReader bitReader;
        /// <summary>
        /// First is the literal/length tree and Second the distance tree; stored blocks set this to
        /// null.
        /// </summary>
        private NodePair3 trees;
        private bool finalBlock;
        private int storedRemaining;
        private long blockStartBit;
        private long blockEndBit;
        private bool endOfStream;
        /// <summary>
        /// Bytes of the current match still to be copied, reading from matchDistance bytes back in
        /// the window.
        /// </summary>
        private int pendingLength;
        /// <summary>
        /// Set to true as soon as a stored block starts, so only storedRemaining governs those
        /// blocks; coded blocks set it when the end symbol is decoded.
        /// </summary>
        private bool blockEnded;
        /// <summary>
        /// Match distances are checked against this window's size, so it bounds how far back a
        /// reference may reach.
        /// </summary>
        private readonly OutputWindow window = new OutputWindow(32769);
        /// <summary>
        /// A value of -1 means no block is open, which makes Read fetch a new header first.
        /// </summary>
        private int blockType = -1;
        private int matchDistance = -1;

        public InflaterStream(Stream input)
        {
            bitReader = new BitReader(input);
        }

        /// <summary>
        /// Fills up to count bytes, crossing block boundaries as needed. Example: asked for 10
        /// bytes with 4 left in the block, ReadBlockData returns 4, then returns 0, blockType is
        /// reset and the next header is read. Fewer than count bytes come back only at end of
        /// stream.
        /// </summary>
        public int Read(byte[] buffer, int offset, int count)
        {
            if (count == 0 || endOfStream)
            {
                return 0;
            }

            var total = 0;
            while (total < count)
            {
                // ReadBlockHeader returns false only when a header is requested after the
                // final-block flag has been seen.
                while (blockType < 0 && !endOfStream)
                {
                    endOfStream = !ReadBlockHeader();
                }

                if (endOfStream)
                {
                    break;
                }

                var read = ReadBlockData(buffer, offset + total, count - total);
                if (read > 0)
                {
                    total += read;
                }
                else
                {
                    blockType = -1;
                }
            }

            return total;
        }

        private bool ReadBlockHeader()
        {
            if (finalBlock)
            {
                return false;
            }

            blockStartBit = bitReader.TotalBitsRead;
            finalBlock = bitReader.ReadBits(1) > 0;
            blockType = bitReader.ReadBits(4);
            if (blockType == StoredBlockType)
            {
                // Stored bytes start on a byte boundary, so the unread bits of the current byte
                // are dropped before the 16-bit length field.
                bitReader.AlignToByte();
                storedRemaining = bitReader.ReadBits(16) ^ 62549;
                trees = null;
                blockEnded = true;
            }
            else if (blockType == FixedBlockType)
            {
                storedRemaining = 0;
                trees = HuffmanTables.FixedTrees;
                blockEnded = false;
            }
            else if (blockType == DynamicBlockType)
            {
                // The table definitions follow the type field directly in the bit stream, so they
                // must be read before the trees are built.
                ReadDynamicTables(bitReader, out var literalCodes, out var distanceCodes);
                storedRemaining = 0;
                trees = HuffmanTables.BuildTrees(literalCodes, distanceCodes);
                blockEnded = false;
            }

            blockEndBit = bitReader.TotalBitsRead;
            return true;
        }

        /// <summary>
        /// Returns the number of bytes written on this call; zero tells Read that the current block
        /// has nothing more to give.
        /// </summary>
        private int ReadBlockData(byte[] buffer, int offset, int count)
        {
            var start = offset;
            if (blockType == StoredBlockType)
            {
                var length = Math.Min(count, storedRemaining);
                if (storedRemaining > 0)
                {
                    var bitsBefore = bitReader.TotalBitsRead;
                    bitReader.ReadBytes(buffer, offset, length);
                    // The length is recomputed from the bits actually consumed, because
                    // stream.Read may return fewer bytes than asked; no progress while bytes are
                    // still expected throws.
                    length = (int)((bitReader.TotalBitsRead - bitsBefore) >> 3);
                    if (length <= 0)
                    {
                        throw new InvalidDataException("Unexpected end of stored data.");
                    }

                    window.Write(buffer, offset, length);
                    storedRemaining -= length;
                    count -= length;
                    offset += length;
                }
            }
            else if (!blockEnded)
            {
                // A match cut short by a full buffer on the previous call is finished before any
                // new symbol is decoded.
                if (pendingLength > 0)
                {
                    CopyMatch(buffer, ref offset, ref count);
                }

                if (count > 0)
                {
                    do
                    {
                        // Symbols below 256 are literals, 256 ends the block, and 257 to 285 are
                        // match lengths followed by a distance code.
                        var symbol = DecodeSymbol(bitReader, trees.First);
                        blockEnded = symbol == EndOfBlock;
                        if (blockEnded)
                        {
                            break;
                        }

                        if (symbol < 256)
                        {
                            buffer[offset++] = (byte)symbol;
                            window.WriteByte((byte)symbol);
                            count--;
                            continue;
                        }

                        if (symbol <= 285)
                        {
                            var length = DecodeLength(bitReader, symbol);
                            var distance = DecodeDistance(bitReader, trees.Second);
                            if (distance < 1 || distance > window.WindowSize)
                            {
                                throw new InvalidDataException("Invalid match distance.");
                            }

                            matchDistance = distance;
                            pendingLength = length;
                            CopyMatch(buffer, ref offset, ref count);
                        }
                    } while (count > 0);
                }
            }

            blockEndBit = bitReader.TotalBitsRead;
            return offset - start;
        }

        /// <summary>
        /// Copies min(pendingLength, count) bytes. When the distance is shorter than the length,
        /// the source overlaps the output, so the pattern repeats. Example: window ends with "ab",
        /// distance 2, length 5: pattern is "ab", the loop writes "ab" twice, and the tail writes
        /// "a", giving "ababa". Each chunk also goes into the window.
        /// </summary>
        private void CopyMatch(byte[] buffer, ref int offset, ref int count)
        {
            var length = Math.Min(pendingLength, count);
            var pattern = window.GetRecentBytes(matchDistance, Math.Min(length, matchDistance));
            pendingLength -= length;
            count -= length;
            while (length > pattern.Length)
            {
                Array.Copy(pattern, 0, buffer, offset, pattern.Length);
                offset += pattern.Length;
                length -= pattern.Length;
                window.Write(pattern, 0, pattern.Length);
            }

            Array.Copy(pattern, 0, buffer, offset, length);
            offset += length;
            window.Write(pattern, 0, length);
        }

        /// <summary>
        /// Decodes and discards output, returning true only if all count bytes were available.
        /// </summary>
        public bool SkipBytes(int count)
        {
            var buffer = new byte[1024];
            int read;
            while (count > 0 && (read = Read(buffer, 0, Math.Min(1024, count))) > 0)
            {
                count -= read;
            }

            return count <= 0;
        }

        public void Drain()
        {
            var buffer = new byte[1024];
            while (Read(buffer, 0, 1024) > 0)
            {
            }
        }

        /// <summary>
        /// Walks down one level per input bit, 1 to the right and 0 to the left, until it reaches a
        /// leaf.
        /// </summary>
        private static int DecodeSymbol(BitReader reader, TreeNode3 node)
        {
            while (node != null && !node.IsLeaf)
            {
                node = reader.ReadBits(1) > 0 ? node.Right : node.Left;
            }

            return node.Code;
        }

        private static int DecodeLength(BitReader reader, int symbol)
        {
            // The length is the table's base value for the symbol plus the given number of extra
            // raw bits.
            HuffmanTables.GetLengthInfo(symbol, out var baseLength, out var extraBits);
            if (extraBits > 0)
            {
                return baseLength + reader.ReadBits(extraBits);
            }

            return baseLength;
        }

        private static int DecodeDistance(BitReader reader, TreeNode3 tree)
        {
            var code = DecodeSymbol(reader, tree);
            // The decoded code indexes the base and extra-bit tables, as for lengths.
            var baseDistance = HuffmanTables.DistanceBase[code];
            var extraBits = HuffmanTables.DistanceExtraBits[code];
            if (extraBits <= 0)
            {
                return baseDistance;
            }

            return baseDistance + reader.ReadBits(extraBits);
        }

        /// <summary>
        /// Reads the literal count (5 bits plus 257), the distance count (5 bits plus 1), and 4 to
        /// 19 three-bit code-length lengths in CodeLengthOrder, with unlisted entries left at 0.
        /// One run-length-coded sequence then covers both alphabets and is split at literalCount;
        /// for example, 260 and 5 give 265 lengths, the last 5 being distance lengths.
        /// </summary>
        private void ReadDynamicTables(BitReader reader, out HuffmanCode[] literalCodes, out HuffmanCode[] distanceCodes)
        {
            var literalCount = reader.ReadBits(5) + 257;
            var distanceCount = reader.ReadBits(5) + 1;
            var codeLengthLengths = new int[19];
            var codeLengthCount = reader.ReadBits(4) + 4;
            var order = HuffmanTables.CodeLengthOrder;
            for (var i = 0; i < codeLengthCount; i++)
            {
                codeLengthLengths[order[i]] = reader.ReadBits(3);
            }

            var codeLengthTree = HuffmanTables.BuildTree(HuffmanTables.BuildCodes(codeLengthLengths));
            var lengths = ReadCodeLengths(reader, codeLengthTree, literalCount + distanceCount);

            literalCodes = new HuffmanCode[literalCount];
            for (var i = 0; i < literalCount; i++)
            {
                // Only the length goes in here; AssignCanonicalCodes then derives each code from
                // the lengths.
                literalCodes[i].b = lengths[i];
            }

            HuffmanTables.AssignCanonicalCodes(literalCodes);

            distanceCodes = new HuffmanCode[distanceCount];
            for (var i = 0; i < distanceCount; i++)
            {
                distanceCodes[i].b = lengths[i + literalCount];
            }

            HuffmanTables.AssignCanonicalCodes(distanceCodes);
        }

        /// <summary>
        /// Symbols 0 to 15 are lengths. 16 repeats the previous length 3 to 6 times, 17 gives 3 to
        /// 10 zeros, and 18 gives 11 to 138 zeros. Zeros are skipped because the new array is
        /// already zeroed. Each run advances index by its size minus one since the loop adds one;
        /// for example, 18 with extra value 5 covers 16 entries.
        /// </summary>
        private static int[] ReadCodeLengths(BitReader reader, TreeNode3 tree, int count)
        {
            var lengths = new int[count];
            for (var index = 0; index < count; index++)
            {
                var symbol = DecodeSymbol(reader, tree);
                if (symbol < 16)
                {
                    lengths[index] = symbol;
                }
                else if (symbol == 16)
                {
                    var repeat = reader.ReadBits(2) + 3;
                    // A repeat needs an earlier length to copy, and the run must fit within count.
                    if (index == 0 || index + repeat > count)
                    {
                        throw new InvalidDataException("Invalid code length repeat.");
                    }

                    for (var i = 0; i < repeat; i++)
                    {
                        lengths[index + i] = lengths[index - 1];
                    }

                    index += repeat - 1;
                }
                else if (symbol == 17)
                {
                    var zeros = reader.ReadBits(3) + 3;
                    index += zeros - 1;
                }
                else if (symbol == 18)
                {
                    var zeros = reader.ReadBits(7) + 11;
                    index += zeros - 1;
                }
            }

            return lengths;
        }
    }

    /// <summary>
    /// bitBuffer holds loaded bits, bitPosition is the next unread bit in it, and bitCount is how
    /// many bits are loaded.
    /// </summary>
    private sealed class BitReader
    {
        private uint bitBuffer;
        private int bitPosition;
        private int bitCount;
        private readonly Stream stream;
        internal long TotalBitsRead;

        internal BitReader(Stream stream)
        {
            this.stream = stream;
        }

        internal int ReadBits(int count)
        {
            TotalBitsRead += count;
            for (var missing = count - (bitCount - bitPosition); missing > 0; missing -= 8)
            {
                // Each new byte goes above the bits already loaded. At end of input ReadByte
                // returns -1 and the checked cast throws OverflowException.
                bitBuffer |= checked((uint)stream.ReadByte()) << bitCount;
                bitCount += 8;
            }

            // The mask keeps the low count bits; for count 3 it is 7.
            var value = (int)(bitBuffer >> bitPosition) & ((1 << count) - 1);
            bitPosition += count;
            if (bitCount == bitPosition)
            {
                bitCount = bitPosition = 0;
                bitBuffer = 0u;
                return value;
            }

            // Whole bytes already consumed are shifted out, so loaded bits never exceed the 32-bit
            // buffer.
            if (bitPosition >= 8)
            {
                bitBuffer >>= bitPosition;
                bitCount -= bitPosition;
                bitPosition = 0;
            }

            return value;
        }

        /// <summary>
        /// ReadBits loads bytes only until enough bits are present, so fewer than 8 unread bits
        /// remain here: the tail of the current byte. Those bits are still counted in
        /// TotalBitsRead.
        /// </summary>
        internal void AlignToByte()
        {
            if (bitCount != bitPosition)
            {
                TotalBitsRead += bitCount - bitPosition;
            }

            bitCount = bitPosition = 0;
            bitBuffer = 0u;
        }

        /// <summary>
        /// This reads straight from the stream and bypasses the bit buffer, so it relies on a prior
        /// AlignToByte.
        /// </summary>
        internal void ReadBytes(byte[] buffer, int offset, int count)
        {
            var read = stream.Read(buffer, offset, count);
            TotalBitsRead += read << 3;
        }
    }

    /// <summary>
    /// A circular buffer of recent output; position is the next write index.
    /// </summary>
    private sealed class OutputWindow
    {
        private readonly byte[] buffer;
        private int position;
        internal int WindowSize;
        internal long BytesWritten;

        internal OutputWindow(int size)
        {
            WindowSize = size;
            buffer = new byte[size];
        }

        internal void WriteByte(byte value)
        {
            buffer[position++] = value;
            if (position >= WindowSize)
            {
                position = 0;
            }

            BytesWritten++;
        }

        /// <summary>
        /// A write of at least WindowSize bytes keeps only the last WindowSize bytes. Otherwise a
        /// write that passes the end is split. Example: size 10, position 8, count 5 puts 2 bytes
        /// at 8 and 9, puts 3 at 0 to 2, and leaves position at 3.
        /// </summary>
        internal void Write(byte[] data, int offset, int count)
        {
            BytesWritten += count;
            if (count >= WindowSize)
            {
                Array.Copy(data, offset + count - WindowSize, buffer, 0, WindowSize);
                position = 0;
                return;
            }

            if (position + count > WindowSize)
            {
                var firstPart = WindowSize - position;
                var secondPart = position + count - WindowSize;
                Array.Copy(data, offset, buffer, position, firstPart);
                Array.Copy(data, offset + firstPart, buffer, 0, secondPart);
                position = secondPart;
                return;
            }

            Array.Copy(data, offset, buffer, position, count);
            position += count;
            if (position == WindowSize)
            {
                position = 0;
            }
        }

        /// <summary>
        /// Copies count bytes starting distance bytes before position, wrapping to the array's end
        /// when needed. Example: size 10, position 3, distance 5 gives wrapped 2, so it takes
        /// indices 8 and 9 and then continues from 0.
        /// </summary>
        internal byte[] GetRecentBytes(int distance, int count)
        {
            var result = new byte[count];
            if (position >= distance)
            {
                Array.Copy(buffer, position - distance, result, 0, count);
                return result;
            }

            var wrapped = distance - position;
            if (wrapped >= count)
            {
                Array.Copy(buffer, WindowSize - wrapped, result, 0, count);
            }
            else
            {
                Array.Copy(buffer, WindowSize - wrapped, result, 0, wrapped);
                Array.Copy(buffer, 0, result, wrapped, count - wrapped);
            }

            return result;
        }
    }
}

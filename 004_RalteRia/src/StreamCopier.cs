using System;
using System.IO;

/// <summary>
/// Holds the decoder types and the copy entry point. InflateStream turns a bit-packed compressed
/// stream into plain bytes, and BitReader and SlidingWindow are its private helpers.
/// </summary>
internal sealed class StreamCopier {
    /// <summary>
    /// Decodes all of source into destination in 81920-byte chunks. The loop stops at the first
    /// ReadDecoded call that returns 0, which happens once the last block is spent.
    /// </summary>
    public static void CopyStream(Stream source, Stream destination) {
        byte[] buffer = new byte[81920];
        StreamCopier.InflateStream inflater = new(source);
        for (; ; ) {
            int read = inflater.ReadDecoded(buffer, 0, buffer.Length);
            if (read > 0) {
                destination.Write(buffer, 0, read);
            } else {
                break;
            }
        }
    }

    /// <summary>
    /// Decodes one block at a time. blockType below zero means a new header must be read.
    /// copyRemaining and copyDistance carry a back-reference that did not fit into the caller's
    /// buffer over to the next ReadDecoded call.
    /// </summary>
    public sealed class InflateStream {
        private BitReader reader;
        private CodeTable tables;
        private bool finalBlock;
        private int storedRemaining;
        private long blockStartBit;
        private long blockEndBit;
        private bool finished;
        private int copyRemaining;
        private bool blockEnded;
        /// <summary>
        /// Keeps the most recent 32769 output bytes so that back-references can copy earlier
        /// output.
        /// </summary>
        private SlidingWindow window = new SlidingWindow(32769);
        /// <summary>
        /// -1 means no block is open, so ReadDecoded reads a header before decoding.
        /// </summary>
        private int blockType = -1;
        private int copyDistance = -1;

        public InflateStream(Stream source) {
            reader = new BitReader(source);
        }

        /// <summary>
        /// Fills up to count bytes, moving from one block to the next. It returns fewer than count
        /// only when the final block is exhausted, and 0 after that.
        /// </summary>
        public int ReadDecoded(byte[] buffer, int offset, int count) {
            if (count == 0 || finished) {
                return 0;
            }
            int total = 0;
            while (total < count) {
                // A header read after the final block returns false, which sets finished for good.
                while (blockType < 0 && !finished) {
                    finished = !this.ReadBlockHeader();
                }
                if (finished) {
                    break;
                }
                int read = this.ReadBlock(buffer, offset + total, count - total);
                if (read > 0) {
                    total += read;
                } else {
                    // A return of 0 from ReadBlock means the current block has nothing left, so
                    // the next pass reads a new header.
                    blockType = -1;
                }
            }
            return total;
        }

        /// <summary>
        /// Reads a 1-bit last-block flag and a 4-bit block type. Types 5, 6 and 9 get a stored
        /// length, fixed tables or tables decoded from the stream, in that order.
        /// </summary>
        private bool ReadBlockHeader() {
            if (finalBlock) {
                return false;
            }
            blockStartBit = reader.bitCount;
            finalBlock = reader.ReadBits(1) > 0;
            blockType = reader.ReadBits(4);
            if (blockType == 5) {
                // A stored block's length starts on a byte boundary, so leftover bits of the
                // current byte are dropped.
                reader.AlignToByte();
                // The raw 16-bit field is combined with a fixed mask to give the stored byte
                // count.
                storedRemaining = reader.ReadBits(16) ^ 0xA345;
                tables = null;
                // Stored blocks never decode symbols, so the Huffman branch of ReadBlock is closed
                // for them.
                blockEnded = true;
            } else if (blockType == 6) {
                storedRemaining = 0;
                tables = DeflateHuffman.FixedTrees;
                blockEnded = false;
            } else if (blockType == 9) {
                this.ReadDynamicTrees(reader, out Offset[] literalCodes, out Offset[] distanceCodes);
                storedRemaining = 0;
                tables = DeflateHuffman.CreateTrees(literalCodes, distanceCodes);
                blockEnded = false;
            }
            blockEndBit = reader.bitCount;
            return true;
        }

        /// <summary>
        /// Returns the number of bytes written at offset. A stored block copies raw bytes. A
        /// Huffman block first finishes any pending back-reference, then decodes symbols until
        /// count is used up or symbol 256 ends the block.
        /// </summary>
        private int ReadBlock(byte[] buffer, int offset, int count) {
            int start = offset;
            if (blockType == 5) {
                if (storedRemaining > 0) {
                    int length = Math.Min(count, storedRemaining);
                    reader.ReadBytes(buffer, offset, length);
                    window.WriteBytes(buffer, offset, length);
                    storedRemaining -= length;
                    offset += length;
                }
            } else if (!blockEnded) {
                // Finishes a match cut short by a previous call's full buffer before any new
                // symbol is read.
                if (copyRemaining > 0) {
                    this.CopyMatch(buffer, ref offset, ref count);
                }
                if (count > 0) {
                    do {
                        int symbol = DecodeSymbol(reader, tables.Root);
                        blockEnded = symbol == 256;
                        if (blockEnded) {
                            break;
                        }
                        if (symbol < 256) {
                            buffer[offset++] = (byte)symbol;
                            window.WriteByte((byte)symbol);
                            count--;
                            continue;
                        }
                        // Symbols 257 through 285 are length codes, and each is followed by a
                        // distance code from the distance tree.
                        if (symbol <= 285) {
                            int length = ReadLength(reader, symbol);
                            int distance = ReadDistance(reader, tables.Tail);
                            // The distance must lie in 1..windowSize and may not reach before the
                            // first byte ever written. For example, distance 4 after only 3 output
                            // bytes throws.
                            if (distance <= 0 || distance > window.windowSize || distance > window.bytesWritten) {
                                throw new InvalidDataException("Invalid back-reference distance.");
                            }
                            copyDistance = distance;
                            copyRemaining = length;
                            // Copies as much of the match as fits. Any rest stays in copyRemaining
                            // for the next call.
                            this.CopyMatch(buffer, ref offset, ref count);
                        }
                    } while (count > 0);
                }
            }
            blockEndBit = reader.bitCount;
            return offset - start;
        }

        /// <summary>
        /// Copies min(copyRemaining, count) bytes, repeating the last copyDistance bytes. For
        /// distance 2 and length 5 after output "ab", the pattern "ab" is copied twice and then its
        /// first byte once, giving "ababa".
        /// </summary>
        private void CopyMatch(byte[] buffer, ref int offset, ref int count) {
            int length = Math.Min(copyRemaining, count);
            // Only min(length, distance) bytes exist behind the write position, so overlapping
            // matches reuse that pattern. Each copy is also written into the window so later
            // matches see it.
            byte[] pattern = window.GetRecent(copyDistance, Math.Min(length, copyDistance));
            count -= length;
            copyRemaining -= length;
            while (length > pattern.Length) {
                Array.Copy(pattern, 0, buffer, offset, pattern.Length);
                offset += pattern.Length;
                length -= pattern.Length;
                window.WriteBytes(pattern, 0, pattern.Length);
            }
            Array.Copy(pattern, 0, buffer, offset, length);
            offset += length;
            window.WriteBytes(pattern, 0, length);
        }

        /// <summary>
        /// Decodes and discards count bytes in steps of at most 1024. It returns false if the
        /// stream ends before that many bytes are produced.
        /// </summary>
        public bool SkipBytes(int count) {
            byte[] buffer = new byte[1024];
            int read;
            while ((count > 0) && ((read = this.ReadDecoded(buffer, 0, Math.Min(1024, count))) > 0)) {
                count -= read;
            }
            return count <= 0;
        }

        /// <summary>
        /// Decodes and discards everything up to the end of the final block.
        /// </summary>
        public void Drain() {
            byte[] buffer = new byte[1024];
            while ((this.ReadDecoded(buffer, 0, 1024) > 0)) {
            }
        }

        /// <summary>
        /// Walks the tree one bit at a time, with 1 going right and 0 going left, until a terminal
        /// node is reached. A missing child means the bits match no code.
        /// </summary>
        private static int DecodeSymbol(BitReader reader, TreeNode2 node) {
            while (node != null && !node.IsTerminal) {
                node = reader.ReadBits(1) > 0 ? node.Right : node.Left;
            }
            if (node == null) {
                throw new InvalidDataException("Invalid Huffman code.");
            }
            return node.Symbol;
        }

        /// <summary>
        /// The length symbol gives a base length and an extra-bit count, and those extra bits are
        /// added to the base.
        /// </summary>
        private static int ReadLength(BitReader reader, int symbol) {
            int baseLength, extraBits;
            DeflateHuffman.GetLengthCode(symbol, out baseLength, out extraBits);
            if (extraBits > 0) {
                return baseLength + reader.ReadBits(extraBits);
            }

            return baseLength;
        }

        /// <summary>
        /// Decodes a distance symbol and adds its extra bits to the table base. Symbols outside
        /// both tables throw before any lookup.
        /// </summary>
        private static int ReadDistance(BitReader reader, TreeNode2 tree) {
            int symbol = DecodeSymbol(reader, tree);
            if (symbol < 0 || symbol >= DeflateHuffman.DistanceBase.Length || symbol >= DeflateHuffman.DistanceExtraBits.Length) {
                throw new InvalidDataException("Invalid distance symbol.");
            }
            int baseDistance = DeflateHuffman.DistanceBase[symbol];
            int extraBits = DeflateHuffman.DistanceExtraBits[symbol];
            if (extraBits <= 0) {
                return baseDistance;
            }
            return baseDistance + reader.ReadBits(extraBits);
        }

        /// <summary>
        /// The header counts are 257..288 literal/length codes, 1..32 distance codes and 4..19
        /// code-length codes. Code-length code lengths arrive in CodeLengthOrder, and any not sent
        /// stay 0.
        /// </summary>
        private void ReadDynamicTrees(BitReader reader, out Offset[] literalCodes, out Offset[] distanceCodes) {
            int literalCount = reader.ReadBits(5) + 257;
            int distanceCount = reader.ReadBits(5) + 1;
            int codeLengthCount = reader.ReadBits(4) + 4;
            int[] order = DeflateHuffman.CodeLengthOrder;
            int[] codeLengthLengths = new int[19];
            for (int i = 0; i < codeLengthCount; i++) {
                codeLengthLengths[order[i]] = reader.ReadBits(3);
            }
            // One run of lengths covers both alphabets. The first literalCount entries go to the
            // literal codes and the rest go to the distance codes.
            TreeNode2 codeLengthTree = DeflateHuffman.CreateHuffmanTree(DeflateHuffman.CreateSymbolCodes(codeLengthLengths));
            int[] lengths = ReadCodeLengths(reader, codeLengthTree, literalCount + distanceCount);

            literalCodes = new Offset[literalCount];
            for (int i = 0; i < literalCount; i++) {
                literalCodes[i].Y = lengths[i];
            }
            DeflateHuffman.AssignCanonicalCodes(literalCodes);

            distanceCodes = new Offset[distanceCount];
            for (int i = 0; i < distanceCount; i++) {
                distanceCodes[i].Y = lengths[i + literalCount];
            }
            DeflateHuffman.AssignCanonicalCodes(distanceCodes);
        }

        /// <summary>
        /// Symbols 0-15 are lengths themselves. Symbol 16 repeats the previous length 3-6 times.
        /// Symbols 17 and 18 skip 3-10 and 11-138 entries, which stay 0 from the array's creation.
        /// </summary>
        private static int[] ReadCodeLengths(BitReader reader, TreeNode2 tree, int count) {
            int[] lengths = new int[count];
            for (int i = 0; i < count; i++) {
                int symbol = DecodeSymbol(reader, tree);
                if (symbol < 16) {
                    lengths[i] = symbol;
                } else if (symbol == 16) {
                    int repeat = reader.ReadBits(2) + 3;
                    // A repeat needs a previous length and must stay inside the array.
                    if (i == 0 || i + repeat > count) {
                        throw new InvalidDataException("Invalid code length repeat.");
                    }
                    for (int j = 0; j < repeat; j++) {
                        lengths[i + j] = lengths[i - 1];
                    }
                    i += repeat - 1;
                } else if (symbol == 17) {
                    int zeros = reader.ReadBits(3) + 3;
                    i += zeros - 1;
                } else if (symbol == 18) {
                    int zeros = reader.ReadBits(7) + 11;
                    i += zeros - 1;
                }
            }
            return lengths;
        }
    }

    /// <summary>
    /// Reads bits least-significant first from a byte stream and keeps a running total of consumed
    /// bits in bitCount.
    /// </summary>
    private sealed class BitReader {
        private uint buffer;
        private int bitPosition;
        private int bitsAvailable;
        private Stream stream;
        internal long bitCount;

        internal BitReader(Stream stream) {
            this.stream = stream;
        }

        /// <summary>
        /// Refills whole bytes above bitsAvailable until count unread bits exist, then masks them
        /// off. For bitsAvailable 8, bitPosition 5 and count 6, one byte is loaded (16 available),
        /// bits 5-10 are returned, and then the buffer shifts by 11, leaving 5 bits at position 0.
        /// </summary>
        internal int ReadBits(int count) {
            this.bitCount += count;
            for (int missing = count - (bitsAvailable - bitPosition); missing > 0; missing -= 8) {
                // At end of stream ReadByte gives -1, and the checked conversion to uint then
                // throws OverflowException.
                buffer |= checked((uint)this.stream.ReadByte()) << bitsAvailable;
                bitsAvailable += 8;
            }

            int value = (int)(buffer >> bitPosition) & ((1 << count) - 1);
            bitPosition += count;

            // When every loaded bit has been used, the buffer is cleared, so AlignToByte and
            // ReadBytes start at a clean byte edge.
            if (bitsAvailable == bitPosition) {
                bitsAvailable = bitPosition = 0;
                buffer = 0;
                return value;
            } else if (bitPosition >= 8) {
                buffer >>= bitPosition;
                bitsAvailable -= bitPosition;
                bitPosition = 0;
            }

            return value;
        }

        /// <summary>
        /// Drops the unread bits of the buffered bytes and still counts them in bitCount.
        /// </summary>
        internal void AlignToByte() {
            if (bitsAvailable != bitPosition) {
                this.bitCount += bitsAvailable - bitPosition;
            }

            bitsAvailable = bitPosition = 0;
            buffer = 0;
        }

        internal void ReadBytes(byte[] target, int offset, int count) {
            // A single Read call may return fewer bytes than asked for, so Read is repeated until
            // count bytes arrive, and only the returned counts are added to bitCount.
            while (count > 0) {
                int read = this.stream.Read(target, offset, count);
                if (read <= 0) {
                    throw new EndOfStreamException();
                }

                this.bitCount += read << 3;
                offset += read;
                count -= read;
            }
        }
    }

    /// <summary>
    /// A circular buffer. position is the next slot to write, and bytesWritten counts every byte
    /// ever written, including overwritten ones.
    /// </summary>
    private sealed class SlidingWindow {
        private byte[] data;
        private int position;
        internal int windowSize;
        internal long bytesWritten;

        internal SlidingWindow(int size) {
            windowSize = size;
            data = new byte[size];
        }

        internal void WriteByte(byte value) {
            data[position++] = value;
            if (position >= windowSize) {
                position = 0;
            }

            this.bytesWritten += 1;
        }

        /// <summary>
        /// Three cases: input at least as long as the window keeps only its last windowSize bytes,
        /// input crossing the end is split, and anything else is copied in place.
        /// </summary>
        internal void WriteBytes(byte[] source, int offset, int count) {
            this.bytesWritten += count;
            if (count >= windowSize) {
                Array.Copy(source, offset + count - windowSize, data, 0, windowSize);
                position = 0;
                return;
            }
            // For example, with windowSize 32769, position 32767 and count 5, two bytes go at the
            // end and three at the start, leaving position at 3.
            if (position + count > windowSize) {
                int head = windowSize - position;
                int tail = position + count - windowSize;
                Array.Copy(source, offset, data, position, head);
                Array.Copy(source, offset + head, data, 0, tail);
                position = tail;
                return;
            }
            Array.Copy(source, offset, data, position, count);
            position += count;
            if (position == windowSize) {
                position = 0;
            }
        }

        /// <summary>
        /// Copies length bytes starting distance bytes behind position, wrapping around the end
        /// when needed.
        /// </summary>
        internal byte[] GetRecent(int distance, int length) {
            byte[] result = new byte[length];
            if (position >= distance) {
                Array.Copy(data, position - distance, result, 0, length);
                return result;
            }
            // For example, with position 3, distance 5 and length 4, wrapped is 2. The last two
            // slots of data are copied first, then slots 0 and 1.
            int wrapped = distance - position;
            if (wrapped >= length) {
                Array.Copy(data, windowSize - wrapped, result, 0, length);
            } else {
                Array.Copy(data, windowSize - wrapped, result, 0, wrapped);
                Array.Copy(data, 0, result, wrapped, length - wrapped);
            }
            return result;
        }
    }
}

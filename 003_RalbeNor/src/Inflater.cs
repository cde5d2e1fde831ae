/*
 * Decompresses a bit-packed, block-structured stream into an output stream. `Inflater.Decompress`
 * pulls decoded bytes from an `InflateReader`, which reads each block header through a shared
 * `BitReader` and then copies stored bytes or decodes Huffman symbols via trees from
 * `DeflateTables2`. Every decoded byte also goes into an `OutputWindow` ring buffer, so that later
 * back-references can copy earlier output. A back-reference too long for the caller's buffer is
 * kept in `pendingLength`/`pendingDistance` and resumed on the next `Read`, so decoder state
 * carries over between calls.
 */
using System;
using System.IO;

internal sealed class Inflater {
    public static void Decompress(Stream input, Stream output) {
        // Pulls decoded data in 81920-byte chunks and stops at the first `Read` that returns zero,
        // which `Read` only does once the final block has been fully consumed.
        byte[] buffer = new byte[81920];
        Inflater.InflateReader reader = new Inflater.InflateReader(input);
        while (true) {
            int read = reader.Read(buffer, 0, buffer.Length);
            if (read <= 0) {
                break;
            }
            output.Write(buffer, 0, read);
        }
    }

    public sealed class InflateReader {
        /// <summary>
        /// The single bit source shared by header parsing, symbol decoding and stored-byte copying,
        /// so all of them advance one read position.
        /// </summary>
        private Inflater.BitReader reader;
        private NodePair2 trees;
        private bool isFinalBlock;
        private int storedRemaining;
        private long blockStart;
        private long blockEnd;
        private bool finished;
        private int pendingLength;
        private bool blockDone;
        private Inflater.OutputWindow window = new Inflater.OutputWindow(32769);
        /// <summary>
        /// A negative value means no block is active, and the next `Read` must parse a header
        /// before decoding anything.
        /// </summary>
        private int blockType = -1;
        private int pendingDistance = -1;

        public InflateReader(Stream input) {
            this.reader = new Inflater.BitReader(input);
        }

        public int Read(byte[] buffer, int offset, int count) {
            // Once `finished` is set, every later call returns zero without touching the stream.
            if (count == 0 || this.finished) {
                return 0;
            }
            int total = 0;
            while (total < count) {
                // A header is parsed only when no block is active. `ReadBlockHeader` returns false
                // when the previous block was marked final, and that ends the stream.
                while (this.blockType < 0 && !this.finished) {
                    this.finished = !this.ReadBlockHeader();
                }
                if (this.finished) {
                    break;
                }
                int read = this.ReadBlock(buffer, offset + total, count - total);
                if (read > 0) {
                    total += read;
                } else {
                    this.blockType = -1;
                }
            }
            return total;
        }

        private bool ReadBlockHeader() {
            // The final flag comes from the previous header, so this call is the one after the
            // last block ended.
            if (this.isFinalBlock) {
                return false;
            }
            this.blockStart = this.reader.bitCount;
            this.isFinalBlock = this.reader.ReadBits(1) > 0;
            this.blockType = this.reader.ReadBits(4);
            if (this.blockType == 1) {
                // Stored data starts on a byte boundary. After alignment, the 16-bit read consumes
                // exactly two whole bytes and leaves the bit buffer empty, so `ReadBytes` can then
                // read straight from the stream.
                this.reader.AlignToByte();
                this.storedRemaining = this.reader.ReadBits(16) ^ 51205;
                this.trees = null;
                // Marking the block done keeps the Huffman branch of `ReadBlock` from running for
                // a stored block.
                this.blockDone = true;
            } else if (this.blockType == 10) {
                this.storedRemaining = 0;
                this.blockDone = false;
                this.trees = DeflateTables2.FixedTrees;
            } else if (this.blockType == 12) {
                CodeEntry[] literalCodes;
                CodeEntry[] distanceCodes;
                this.ReadDynamicCodes(this.reader, out literalCodes, out distanceCodes);
                this.storedRemaining = 0;
                this.trees = DeflateTables2.BuildTrees(literalCodes, distanceCodes);
                this.blockDone = false;
            }
            this.blockEnd = this.reader.bitCount;
            return true;
        }

        private int ReadBlock(byte[] buffer, int offset, int count) {
            int start = offset;
            if (this.blockType == 1) {
                // Copies at most what the caller asked for. Any rest of the stored block stays in
                // `storedRemaining` for later calls, and zero remaining yields a zero return that
                // ends the block.
                int length = Math.Min(count, this.storedRemaining);
                if (this.storedRemaining > 0) {
                    this.reader.ReadBytes(buffer, offset, length);
                    this.window.Write(buffer, offset, length);
                    this.storedRemaining -= length;
                    count -= length;
                    offset += length;
                }
            } else if (!this.blockDone) {
                // Finishes a back-reference cut short by the previous call's full buffer before
                // any new symbol is decoded.
                if (this.pendingLength > 0) {
                    this.CopyMatch(buffer, ref offset, ref count);
                }
                if (count > 0) {
                    do {
                        int symbol = DecodeSymbol(this.reader, this.trees.First);
                        // Symbol 256 ends the block. This call returns what it has so far, and the
                        // next call returns zero because `blockDone` is set.
                        this.blockDone = symbol == 256;
                        if (this.blockDone) {
                            break;
                        }
                        if (symbol < 256) {
                            buffer[offset] = (byte)symbol;
                            offset = offset + 1;
                            this.window.WriteByte((byte)symbol);
                            count -= 1;
                            continue;
                        }
                        if (symbol <= 285) {
                            int length = DecodeLength(this.reader, symbol);
                            int distance = DecodeDistance(this.reader, this.trees.Second);
                            // A distance must be at least 1, fit in the ring buffer and not reach
                            // back before the first byte ever written.
                            if (distance <= 0 || distance > this.window.windowSize || distance > this.window.totalWritten) {
                                throw new InvalidDataException("Invalid match distance.");
                            }
                            this.pendingDistance = distance;
                            this.pendingLength = length;
                            this.CopyMatch(buffer, ref offset, ref count);
                        }
                    } while (count > 0);
                }
            }
            this.blockEnd = this.reader.bitCount;
            return offset - start;
        }

        private void CopyMatch(byte[] buffer, ref int offset, ref int count) {
            // Only as much as fits in the caller's buffer is copied now, and the rest stays
            // pending. When distance is smaller than length, the history holds only `distance`
            // bytes and is repeated. For example, distance 2, length 5 and window ending "ab"
            // gives "ab", "ab", then "a".
            int length = Math.Min(this.pendingLength, count);
            byte[] history = this.window.ReadHistory(this.pendingDistance, Math.Min(length, this.pendingDistance));
            count = count - length;
            this.pendingLength -= length;
            while (length > history.Length) {
                Array.Copy(history, 0, buffer, offset, history.Length);
                length -= history.Length;
                offset = offset + history.Length;
                // Each repetition is written to the window as it is produced, which keeps the
                // window in step with the output.
                this.window.Write(history, 0, history.Length);
            }
            Array.Copy(history, 0, buffer, offset, length);
            offset = offset + length;
            this.window.Write(history, 0, length);
        }

        public bool Skip(int count) {
            byte[] buffer = new byte[1024];
            int read;
            // Decodes and discards up to `count` bytes in 1024-byte pieces. It returns false if
            // the stream ends first.
            while (count > 0 && (read = this.Read(buffer, 0, Math.Min(1024, count))) > 0) {
                count -= read;
            }
            return count <= 0;
        }

        public void Drain() {
            byte[] buffer = new byte[1024];
            do {
            } while (this.Read(buffer, 0, 1024) > 0);
        }

        private static int DecodeSymbol(Inflater.BitReader bits, TreeNode2 node) {
            // Walks the tree one bit at a time, with 1 going right and 0 going left, until it
            // reaches a marked leaf. A null child means the bits match no code.
            while (node != null && !node.IsMarked) {
                node = bits.ReadBits(1) > 0 ? node.Right : node.Left;
            }
            if (node == null) {
                throw new InvalidDataException("Invalid code.");
            }
            return node.Code;
        }

        private static int DecodeLength(Inflater.BitReader bits, int symbol) {
            int baseValue;
            int extraBits;
            // The length symbol selects a base length and a number of extra bits, and the extra
            // bits are added to that base.
            DeflateTables2.GetLengthInfo(symbol, out baseValue, out extraBits);
            if (extraBits > 0) {
                return baseValue + bits.ReadBits(extraBits);
            }
            return baseValue;
        }

        private static int DecodeDistance(Inflater.BitReader bits, TreeNode2 tree) {
            int code = DecodeSymbol(bits, tree);
            // Rejects codes outside either distance table, so a tree with more leaves than the
            // tables cannot index past them.
            if (code < 0 || code >= DeflateTables2.DistanceBase.Length || code >= DeflateTables2.DistanceExtraBits.Length) {
                throw new InvalidDataException("Invalid distance code.");
            }
            int baseValue = DeflateTables2.DistanceBase[code];
            int extraBits = DeflateTables2.DistanceExtraBits[code];
            if (extraBits <= 0) {
                return baseValue;
            }
            int extra = bits.ReadBits(extraBits);
            return baseValue + extra;
        }

        private void ReadDynamicCodes(Inflater.BitReader bits, out CodeEntry[] literalCodes, out CodeEntry[] distanceCodes) {
            // The three counts are read as offsets from their minimums: 257 literal/length codes,
            // 1 distance code and 4 code-length codes.
            int literalCount = bits.ReadBits(5) + 257;
            int distanceCount = bits.ReadBits(5) + 1;
            int codeLengthCount = bits.ReadBits(4) + 4;
            int[] order = DeflateTables2.CodeLengthOrder;
            int[] codeLengthLengths = new int[19];
            for (int i = 0; i < codeLengthCount; i++) {
                // Code-length code lengths arrive in the permuted `CodeLengthOrder` sequence.
                // Entries not sent stay zero.
                codeLengthLengths[order[i]] = bits.ReadBits(3);
            }
            TreeNode2 codeLengthTree = DeflateTables2.BuildTree(DeflateTables2.CreateCodeArray(codeLengthLengths));
            // Literal and distance lengths are decoded as one run, so a repeat may cross from the
            // literal part into the distance part, and the run is then split at `literalCount`.
            int[] lengths = ReadCodeLengths(bits, codeLengthTree, literalCount + distanceCount);
            literalCodes = new CodeEntry[literalCount];
            for (int i = 0; i < literalCount; i++) {
                literalCodes[i].d = lengths[i];
            }
            DeflateTables2.AssignCanonicalCodes(literalCodes);
            distanceCodes = new CodeEntry[distanceCount];
            for (int i = 0; i < distanceCount; i++) {
                distanceCodes[i].d = lengths[i + literalCount];
            }
            DeflateTables2.AssignCanonicalCodes(distanceCodes);
        }

        private static int[] ReadCodeLengths(Inflater.BitReader bits, TreeNode2 tree, int count) {
            int[] lengths = new int[count];
            for (int i = 0; i < count; i++) {
                int symbol = DecodeSymbol(bits, tree);
                if (symbol < 16) {
                    lengths[i] = symbol;
                } else if (symbol == 16) {
                    // Symbol 16 repeats the previous length 3 to 6 times. There is no previous
                    // length at index 0, and a run past `count` is rejected.
                    int repeat = bits.ReadBits(2) + 3;
                    if (i == 0 || i + repeat > count) {
                        throw new InvalidDataException("Invalid code length repeat.");
                    }
                    for (int j = 0; j < repeat; j++) {
                        lengths[i + j] = lengths[i - 1];
                    }
                    i += repeat - 1;
                } else if (symbol == 17) {
                    int repeat = bits.ReadBits(3) + 3;
                    if (i + repeat > count) {
                        throw new InvalidDataException("Invalid code length repeat.");
                    }
                    // Symbols 17 and 18 (below) give zero runs of 3–10 and 11–138. They only
                    // advance the index, because the new array is already zero-filled. The `- 1`
                    // makes up for the loop's own increment.
                    i += repeat - 1;
                } else if (symbol == 18) {
                    int repeat = bits.ReadBits(7) + 11;
                    if (i + repeat > count) {
                        throw new InvalidDataException("Invalid code length repeat.");
                    }
                    i += repeat - 1;
                }
            }
            return lengths;
        }
    }

    private sealed class BitReader {
        /// <summary>
        /// Holds bits LSB-first. `bitPosition` is the next unread bit and `bitLength` is how many
        /// bits are loaded.
        /// </summary>
        private uint buffer;
        private int bitPosition;
        private int bitLength;
        private Stream stream;
        /// <summary>
        /// A running count of bits consumed, including bits skipped by alignment and whole bytes
        /// read directly.
        /// </summary>
        internal long bitCount;

        internal BitReader(Stream input) {
            this.stream = input;
        }

        internal int ReadBits(int count) {
            this.bitCount += count;
            // Loads whole bytes above the ones already held until enough unread bits exist. At end
            // of stream `ReadByte` returns -1, and the checked conversion throws
            // `OverflowException`.
            for (int missing = count - (this.bitLength - this.bitPosition); missing > 0; missing -= 8) {
                this.buffer |= checked((uint)this.stream.ReadByte()) << this.bitLength;
                this.bitLength += 8;
            }
            int result = (int)(this.buffer >> this.bitPosition) & ((1 << count) - 1);
            this.bitPosition += count;
            if (this.bitLength == this.bitPosition) {
                // When every loaded bit is used, the buffer resets completely, so a byte-aligned
                // reader holds no leftover bits.
                this.bitLength = this.bitPosition = 0;
                this.buffer = 0u;
                return result;
            }
            if (this.bitPosition >= 8) {
                // Shifts out consumed whole bytes so `bitPosition` stays below 8 and new bytes fit
                // in the 32-bit buffer.
                this.buffer >>= this.bitPosition;
                this.bitLength -= this.bitPosition;
                this.bitPosition = 0;
            }
            return result;
        }

        internal void AlignToByte() {
            if (this.bitLength != this.bitPosition) {
                // Counts the dropped bits of the partial byte before discarding them, so
                // `bitCount` still matches the stream position.
                this.bitCount += this.bitLength - this.bitPosition;
            }
            this.bitLength = this.bitPosition = 0;
            this.buffer = 0u;
        }

        internal void ReadBytes(byte[] target, int offset, int count) {
            while (count > 0) {
                // Reads bypass the bit buffer, so this is only correct when that buffer is empty.
                // A short or zero read loops, and end of stream throws.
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

    private sealed class OutputWindow {
        /// <summary>
        /// A ring buffer of the most recent output. `position` is the next write index and wraps to
        /// 0 at `windowSize`.
        /// </summary>
        private byte[] buffer;
        private int position;
        internal int windowSize;
        internal long totalWritten;

        internal OutputWindow(int size) {
            this.windowSize = size;
            this.buffer = new byte[size];
        }

        internal void WriteByte(byte value) {
            this.buffer[this.position++] = value;
            if (this.position >= this.windowSize) {
                this.position = 0;
            }
            this.totalWritten++;
        }

        internal void Write(byte[] data, int offset, int count) {
            this.totalWritten += count;
            if (count >= this.windowSize) {
                // A write at least as large as the window keeps only its last `windowSize` bytes,
                // placed from index 0, with `position` reset to 0 to match.
                Array.Copy(data, offset + count - this.windowSize, this.buffer, 0, this.windowSize);
                this.position = 0;
                return;
            }
            if (this.position + count > this.windowSize) {
                int first = this.windowSize - this.position;
                // For example, with window 10, position 8 and count 5, two bytes go to indices 8–9
                // and three go to 0–2, leaving `position` at 3.
                int rest = this.position + count - this.windowSize;
                Array.Copy(data, offset, this.buffer, this.position, first);
                Array.Copy(data, offset + first, this.buffer, 0, rest);
                this.position = rest;
                return;
            }
            Array.Copy(data, offset, this.buffer, this.position, count);
            this.position += count;
            if (this.position == this.windowSize) {
                this.position = 0;
            }
        }

        internal byte[] ReadHistory(int distance, int length) {
            byte[] result = new byte[length];
            // The source run starts `distance` bytes behind `position`. If that is not before
            // index 0, one contiguous copy is enough.
            if (this.position >= distance) {
                Array.Copy(this.buffer, this.position - distance, result, 0, length);
                return result;
            }
            // Otherwise the first `wrapped` bytes sit at the end of the array. For example,
            // position 3 and distance 5 start at `windowSize - 2`, and anything past those two
            // bytes continues from index 0.
            int wrapped = distance - this.position;
            if (wrapped >= length) {
                Array.Copy(this.buffer, this.windowSize - wrapped, result, 0, length);
                return result;
            }
            Array.Copy(this.buffer, this.windowSize - wrapped, result, 0, wrapped);
            Array.Copy(this.buffer, 0, result, wrapped, length - wrapped);
            return result;
        }
    }
}

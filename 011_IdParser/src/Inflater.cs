using System;
using System.IO;
using System.Linq;

/// <summary>
/// Static entry point plus nested decoder types; all decoding state lives in an InflateDecoder
/// instance.
/// </summary>
internal sealed class Inflater
{
	/// <summary>
	/// Decompresses the input stream into the output stream.
	/// </summary>
	/// <param name="input">The stream providing compressed data.</param>
	/// <param name="output">The stream to write to.</param>
	public static void Decompress(Stream input, Stream output)
	{
		// Buffer size only sets how much is decoded per Read call; output is the same for any
		// size.
		byte[] buffer = new byte[81920];
		InflateDecoder decoder = new InflateDecoder(input);
		while (true)
		{
			// Read returns zero only after the last block has been fully consumed, so a zero count
			// ends the copy loop.
			int count = decoder.Read(buffer, 0, buffer.Length);
			if (count > 0)
			{
				output.Write(buffer, 0, count);
			}
			else
			{
				break;
			}
		}
	}

	/// <summary>
	/// Decodes a compressed stream block by block.
	/// </summary>
	public sealed class InflateDecoder
	{
		#region Instance Fields
		/// <summary>
		/// The stream data is read from.
		/// </summary>
		private BitReader input;
		/// <summary>
		/// Literal/length and distance trees of the current block.
		/// </summary>
		private NodePair2 trees;
		/// <summary>
		/// True if the current block is the last one.
		/// </summary>
		private bool lastBlock;
		/// <summary>
		/// Bytes left in the current stored block.
		/// </summary>
		private int storedRemaining;
		/// <summary>
		/// Bit position where the current block started.
		/// </summary>
		private long blockStart;
		/// <summary>
		/// Bit position after the last decoding step.
		/// </summary>
		private long blockEnd;
		/// <summary>
		/// True if the end of the stream has been reached.
		/// </summary>
		private bool finished;
		/// <summary>
		/// Bytes of the current match still to be copied.
		/// </summary>
		private int pendingLength;
		/// <summary>
		/// True if the current block has been fully decoded.
		/// </summary>
		private bool blockDone;
		/// <summary>
		/// Window of the recent output.
		/// </summary>
		private SlidingWindow window = new SlidingWindow(32769);
		/// <summary>
		/// Type of the current block, negative if none.
		/// </summary>
		private int blockType = -1;
		/// <summary>
		/// Distance of the current match.
		/// </summary>
		private int pendingDistance = -1;
		#endregion Instance Fields

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="InflateDecoder"/> class.
		/// </summary>
		/// <param name="input">The <see cref="Stream"/> to read compressed data from.</param>
		public InflateDecoder(Stream input)
		{
			this.input = new BitReader(input);
		}
		#endregion Constructors

		#region Instance Methods
		/// <summary>
		/// Reads decompressed data into the buffer.
		/// </summary>
		/// <returns>The number of bytes read, zero at the end of the stream.</returns>
		public int Read(byte[] buffer, int offset, int count)
		{
			// Once finished is set, every later call returns zero without touching the input.
			if (count == 0 || finished)
			{
				return 0;
			}

			int total = 0;
			while (total < count)
			{
				// A negative blockType means no block is active, so a header must be read before
				// decoding continues.
				while (blockType < 0 && !finished)
				{
					finished = !ReadBlockHeader();
				}
				if (finished)
				{
					break;
				}

				int decoded = DecodeBlock(buffer, offset + total, count - total);
				if (decoded > 0)
				{
					total += decoded;
				}
				else
				{
					// A block that yields no bytes is exhausted; resetting the type makes the next
					// pass read a new header.
					blockType = -1;
				}
			}
			return total;
		}

		/// <summary>
		/// Reads the header of the next block.
		/// </summary>
		/// <returns>
		/// Returns false if the last block has already been read.
		/// </returns>
		private bool ReadBlockHeader()
		{
			if (lastBlock)
			{
				return false;
			}

			// Block header layout: one last-block bit, then a four-bit type read lowest bit first.
			blockStart = input.totalBits;
			lastBlock = input.ReadBits(1) > 0;
			blockType = input.ReadBits(4);

			// Type 5 is a stored block, whose length is kept XOR-masked with a fixed constant. The
			// reader is byte-aligned first because the length starts on a byte boundary.
			if (blockType == 5)
			{
				input.AlignToByte();
				int length = input.ReadBits(16) ^ 53807;
				storedRemaining = length;
				trees = null;
				// blockDone stays true for stored blocks so DecodeBlock never enters the Huffman
				// path for them.
				blockDone = true;
			}
			else if (blockType == 1)
			{
				storedRemaining = 0;
				trees = HuffmanEncoder.FixedTrees;
				blockDone = false;
			}
			else if (blockType == 3)
			{
				CodeWord[] literalCodes;
				CodeWord[] distanceCodes;
				ReadDynamicTrees(input, out literalCodes, out distanceCodes);
				storedRemaining = 0;
				trees = HuffmanEncoder.CreateTreePair(literalCodes, distanceCodes);
				blockDone = false;
			}

			blockEnd = input.totalBits;
			return true;
		}

		/// <summary>
		/// Decodes data of the current block into the buffer.
		/// </summary>
		/// <returns>The number of bytes decoded.</returns>
		private int DecodeBlock(byte[] buffer, int offset, int count)
		{
			int start = offset;
			// A stored block returns zero once storedRemaining reaches 0, which makes Read move on
			// to the next header.
			if (blockType == 5)
			{
				if (storedRemaining > 0)
				{
					int length = Math.Min(count, storedRemaining);
					input.ReadBytes(buffer, offset, length);
					// Stored bytes go into the window as well, because later matches may point
					// back into them.
					window.Write(buffer, offset, length);
					storedRemaining -= length;
					count -= length;
					offset += length;
				}
			}
			else if (!blockDone)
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
						int symbol = DecodeSymbol(input, trees.First);
						// Symbol 256 ends the block. Later calls then return zero for this block.
						blockDone = symbol == 256;
						if (blockDone)
						{
							break;
						}

						if (symbol < 256)
						{
							buffer[offset++] = (byte)symbol;
							window.WriteByte((byte)symbol);
							count -= 1;
							continue;
						}

						// Symbols 257 to 285 are length codes; each is always followed by a
						// distance code.
						if (symbol <= 285)
						{
							int length = DecodeLength(input, symbol);
							int distance = DecodeDistance(input, trees.Second);
							// A distance may not exceed the window size or the number of bytes
							// produced so far. Otherwise ReadBack would return bytes that were
							// never written.
							if (distance < 1 || distance > window.size || distance > window.totalWritten)
							{
								throw new InvalidDataException("Invalid match distance.");
							}
							pendingDistance = distance;
							pendingLength = length;
							CopyMatch(buffer, ref offset, ref count);
						}
					} while (count > 0);
				}
			}
			blockEnd = input.totalBits;
			return offset - start;
		}

		/// <summary>
		/// Copies the pending match from the window into the buffer.
		/// </summary>
		private void CopyMatch(byte[] buffer, ref int offset, ref int length)
		{
			// The match length can overlap its own output when distance is less than length. In
			// that case only distance bytes exist to copy, and that chunk is repeated. Example:
			// distance 2, length 5 gives chunk "ab", which is written as ab, ab, a to make
			// "ababa".
			int n = Math.Min(pendingLength, length);
			byte[] chunk = window.ReadBack(pendingDistance, Math.Min(n, pendingDistance));
			// Whatever is not copied now stays in pendingLength for the next call.
			length = length - n;
			pendingLength -= n;
			while (n > chunk.Length)
			{
				Array.Copy(chunk, 0, buffer, offset, chunk.Length);
				offset = offset + chunk.Length;
				n -= chunk.Length;
				// Each repeat is also written to the window, so the window stays identical to the
				// output.
				window.Write(chunk, 0, chunk.Length);
			}
			Array.Copy(chunk, 0, buffer, offset, n);
			offset = offset + n;
			window.Write(chunk, 0, n);
		}

		/// <summary>
		/// Skip bytes.
		/// </summary>
		/// <param name="count">The number of bytes to skip.</param>
		/// <returns>
		/// True if all bytes were skipped, false if the end of
		/// stream has been reached first.
		/// </returns>
		public bool Skip(int count)
		{
			byte[] tmpBuffer = new byte[1024];
			int length;
			// Decodes and discards output; stops early if Read returns zero before count bytes.
			while ((count > 0) && ((length = this.Read(tmpBuffer, 0, Math.Min(1024, count))) > 0)) {
				count -= length;
			}
			return count <= 0;
		}

		/// <summary>
		/// Skip to the end of the input stream.
		/// </summary>
		public void Drain()
		{
			byte[] tmpBuffer = new byte[1024];
			while (Read(tmpBuffer, 0, 1024) > 0) {
			}
		}

		/// <summary>
		/// Decodes a Huffman encoded symbol.
		/// </summary>
		/// <param name="input">Input stream.</param>
		/// <param name="tree">Huffman tree.</param>
		/// <returns>Returns decoded symbol.</returns>
		private static int DecodeSymbol(BitReader input, Node tree)
		{
			// Walks one bit per level from the root until it reaches a marked (leaf) node, whose
			// Code is the symbol.
			while (tree != null && !tree.IsMarked)
			{
				tree = input.ReadBits(1) > 0 ? tree.Right : tree.Left;
			}
			return tree.Code;
		}

		/// <summary>
		/// Decodes a match length.
		/// </summary>
		private static int DecodeLength(BitReader input, int symbol)
		{
			int baseLength;
			int extraBits;
			HuffmanEncoder.GetLengthInfo(symbol, out baseLength, out extraBits);
			if (extraBits > 0)
			{
				// Extra bits are added to the base. Example: base 11 with one extra bit gives 11
				// or 12.
				return baseLength + input.ReadBits(extraBits);
			}
			return baseLength;
		}

		/// <summary>
		/// Decodes a match distance.
		/// </summary>
		private static int DecodeDistance(BitReader input, Node tree)
		{
			int code = DecodeSymbol(input, tree);
			if (code < 0 || code >= HuffmanEncoder.DistanceBase.Length || code >= HuffmanEncoder.DistanceExtraBits.Length)
			{
				throw new InvalidDataException("Invalid distance code.");
			}
			int baseDistance = HuffmanEncoder.DistanceBase[code];
			int extraBits = HuffmanEncoder.DistanceExtraBits[code];
			if (extraBits <= 0)
			{
				return baseDistance;
			}
			int extra = input.ReadBits(extraBits);
			return baseDistance + extra;
		}

		/// <summary>
		/// Reads the literal/length and distance codes of a dynamic block.
		/// </summary>
		private void ReadDynamicTrees(BitReader input, out CodeWord[] literalCodes, out CodeWord[] distanceCodes)
		{
			// Header counts: 257 to 288 literal/length codes, 1 to 32 distance codes, and 4 to 19
			// code-length codes.
			int literalCount = input.ReadBits(5) + 257;
			int distanceCount = input.ReadBits(5) + 1;
			int codeLengthCount = input.ReadBits(4) + 4;
			int[] order = HuffmanEncoder.CodeLengthOrder;
			int[] codeLengthLengths = new int[19];
			// Code-length code lengths arrive in the permuted CodeLengthOrder. Entries that are
			// not sent stay zero.
			for (int i = 0; i < codeLengthCount; i++)
			{
				codeLengthLengths[order[i]] = input.ReadBits(3);
			}

			Node codeLengthTree = HuffmanEncoder.BuildTree(HuffmanEncoder.CreateCodes(codeLengthLengths));
			// Literal and distance lengths are read as one run, so a repeat may cross from literal
			// codes into distance codes.
			int[] lengths = ReadCodeLengths(input, codeLengthTree, literalCount + distanceCount);

			literalCodes = new CodeWord[literalCount];
			for (int i = 0; i < literalCount; i++)
			{
				literalCodes[i].Length = lengths[i];
			}
			HuffmanEncoder.AssignCodeLengths(literalCodes);

			distanceCodes = new CodeWord[distanceCount];
			for (int i = 0; i < distanceCount; i++)
			{
				distanceCodes[i].Length = lengths[i + literalCount];
			}
			HuffmanEncoder.AssignCodeLengths(distanceCodes);
		}

		/// <summary>
		/// Reads run-length encoded code lengths.
		/// </summary>
		private static int[] ReadCodeLengths(BitReader input, Node tree, int count)
		{
			int[] lengths = new int[count];
			for (int i = 0; i < count; i++)
			{
				int symbol = DecodeSymbol(input, tree);
				if (symbol < 16)
				{
					lengths[i] = symbol;
				}
				else if (symbol == 16)
				{
					int repeat = input.ReadBits(2) + 3;
					// Symbol 16 repeats the previous length 3 to 6 times, so it needs an earlier
					// entry. Every repeat must also fit inside count.
					if (i == 0 || i + repeat > count)
					{
						throw new InvalidDataException("Invalid code length repeat.");
					}
					for (int j = 0; j < repeat; j++)
					{
						lengths[i + j] = lengths[i - 1];
					}
					i += repeat - 1;
				}
				else if (symbol == 17)
				{
					int repeat = input.ReadBits(3) + 3;
					if (i + repeat > count)
					{
						throw new InvalidDataException("Invalid code length repeat.");
					}
					// Symbols 17 (3 to 10 zeros) and 18 (11 to 138 zeros) only advance the index,
					// because the array already starts zeroed.
					i += repeat - 1;
				}
				else if (symbol == 18)
				{
					int repeat = input.ReadBits(7) + 11;
					if (i + repeat > count)
					{
						throw new InvalidDataException("Invalid code length repeat.");
					}
					i += repeat - 1;
				}
			}
			return lengths;
		}
		#endregion Instance Methods
	}

	/// <summary>
	/// Reads single bits and bytes from a stream.
	/// </summary>
	private sealed class BitReader
	{
		#region Instance Fields
		/// <summary>
		/// Bits in buffer below start are already consumed; bitCount marks the top of the valid
		/// bits.
		/// </summary>
		private uint buffer;
		private int bitCount;
		private int start;
		private System.IO.Stream inputStream;
		internal long totalBits;
		#endregion Instance Fields

		#region Constructors
		/// <summary>
		/// Initialise a reader on a source.
		/// </summary>
		/// <param name="stream">The source (<see cref="System.IO.Stream">stream</see>) to read data from.</param>
		internal BitReader(System.IO.Stream stream)
		{
			inputStream = stream;
		}
		#endregion Constructors

		/// <summary>
		/// Reads a number of bits, lowest bit first.
		/// </summary>
		/// <param name="count">Amount of bits to read.</param>
		/// <returns>Value read.</returns>
		internal int ReadBits(int count)
		{
			// totalBits counts requested bits, not bytes pulled from the stream.
			totalBits += count;
			while (bitCount - start < count)
			{
				// New bytes are OR-ed in above the existing valid bits. The checked cast throws at
				// end of stream, because ReadByte then returns -1.
				buffer |= checked((uint)inputStream.ReadByte()) << bitCount;
				bitCount += 8;
			}

			int bucket = unchecked((int)buffer);
			// Example: buffer 0b1011_0110, start 2, count 3 gives (0b101101) & 0b111 = 0b101.
			int ret = unchecked((bucket >>> start) & ((1 << count) - 1));
			start += count;

			if (bitCount == start)
			{
				bitCount = start = 0;
				buffer = 0;

				return ret;
			}


			// Once a whole byte has been consumed, it is shifted out so that bitCount stays small
			// enough for the 32-bit buffer.
			if (start >= 8)
			{
				buffer >>= start;
				bitCount -= start;
				start = 0;
			}

			return ret;
		}

		/// <summary>
		/// Aligns the input onto a byte boundary so that the next read starts with a whole byte.
		/// </summary>
		internal void AlignToByte()
		{
			if (bitCount != start) {
				// The skipped padding bits are still counted in totalBits.
				totalBits += bitCount - start;
			}
			bitCount = start = 0;
			buffer = 0;
		}

		/// <summary>
		/// Reads whole bytes from the stream.
		/// </summary>
		internal void ReadBytes(byte[] buffer, int offset, int length)
		{
			int read = 0;
			while (read < length)
			{
				int n = inputStream.Read(buffer, offset + read, length - read);
				if (n <= 0)
				{
					throw new EndOfStreamException();
				}
				read += n;
			}
			// Bytes bypass the bit buffer. This is only consistent after AlignToByte has emptied
			// it.
			totalBits += read << 3;
		}
	}

	/// <summary>
	/// Contains the recent output, so that matches can refer
	/// backwards into the output stream.
	/// </summary>
	private sealed class SlidingWindow
	{
		#region Instance Fields
		/// <summary>
		/// Our Window.
		/// </summary>
		private byte[] window;
		private int end;
		internal int size;
		/// <summary>
		/// Gets the number of bytes written.
		/// </summary>
		internal long totalWritten;
		#endregion Instance Fields

		#region Constructors
		/// <summary>
		/// Construct instance.
		/// </summary>
		/// <param name="size">The size of the window.</param>
		internal SlidingWindow(int size)
		{
			this.size = size;
			this.window = new byte[size];
		}
		#endregion Constructors

		#region Internal Methods
		/// <summary>
		/// Add a byte to the window.
		/// </summary>
		/// <param name="val">Value to write.</param>
		internal void WriteByte(byte val)
		{
			// end is the next write slot and wraps to 0 at size, so the newest byte is always at
			// end - 1.
			window[end++] = val;
			if (end >= size)
			{
				end = 0;
			}
			totalWritten++;
		}

		/// <summary>
		/// Add a byte array (buffer) to the window.
		/// </summary>
		/// <param name="buffer">Data to write.</param>
		/// <param name="offset">Offset of first byte in buffer.</param>
		/// <param name="length">Number of bytes to write.</param>
		internal void Write(byte[] buffer, int offset, int length)
		{
			int n;
			totalWritten += length;

			// When the input is at least as long as the window, only its last size bytes are kept
			// and end is reset to 0.
			if (length >= this.size) {
				System.Array.Copy(buffer, offset + length - this.size, this.window, 0, this.size);
				end = 0;
			}
			else {

				// The write wraps: it fills to the end of the array, then continues from index 0.
				if (end + length > this.size) {
					n = size - end;
					System.Array.Copy(buffer, offset, this.window, end, n);
					System.Array.Copy(buffer, offset + n, this.window, 0, length - n);
					end = length - n;
				}
				else {
					System.Array.Copy(buffer, offset, this.window, end, length);
					end += length;
					if (end == size) {
						end = 0;
					}
				}
			}
		}

		/// <summary>
		/// Reads bytes that were written the given distance back.
		/// </summary>
		/// <param name="distance">How far back to start.</param>
		/// <param name="length">Number of bytes to read.</param>
		internal byte[] ReadBack(int distance, int length)
		{
			byte[] result = new byte[length];
			// The start point lies distance bytes behind end. If that position is before index 0,
			// it wraps to size - (distance - end). Example: size 10, end 3, distance 5 starts at
			// index 8.
			if (end >= distance)
			{
				System.Array.Copy(this.window, end - distance, result, 0, length);
			}
			else
			{
				int n = distance - end;
				if (n >= length)
				{
					System.Array.Copy(this.window, size - n, result, 0, length);
				}
				else
				{
					// A read that wraps takes the tail of the array first and then the head.
					System.Array.Copy(this.window, size - n, result, 0, n);
					System.Array.Copy(this.window, 0, result, n, length - n);
				}
			}
			return result;
		}
		#endregion Internal Methods
	}
}

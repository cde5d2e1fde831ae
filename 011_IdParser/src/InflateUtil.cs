/*
 * Decompresses a Huffman-coded block stream from one stream into another. Decompress pulls output
 * in 80 KB chunks from an Inflater. The Inflater reads block headers and block bodies through a
 * little-endian bit reader. It keeps every produced byte in a circular OutputWindow so that
 * back-references can copy earlier output. Decoding state lives in Inflater fields between Read
 * calls, so a literal run or match cut short by a small caller buffer resumes on the next call.
 */
using System;
using System.IO;

internal sealed class InflateUtil
{
	public static void Decompress(Stream input, Stream output)
	{
		byte[] array = new byte[81920];
		Inflater inflater = new Inflater(input);
		while (true)
		{
			// A return of 0 means the final block has been fully consumed; partial reads are
			// written and the loop keeps pulling.
			int num = inflater.Read(array, 0, array.Length);
			if (num <= 0)
			{
				break;
			}
			output.Write(array, 0, num);
		}
	}

	public sealed class Inflater
	{
		private const int StoredBlockType = 5;

		private const int FixedBlockType = 6;

		private const int DynamicBlockType = 3;

		private BitInputBuffer input;

		/// <summary>
		/// Literal/length tree in First and distance tree in Second; null for stored blocks.
		/// </summary>
		private NodePair trees;

		private bool finalBlock;

		private int storedRemaining;

		private long blockStart;

		private long position;

		private bool finished;

		/// <summary>
		/// Bytes of the current back-reference not yet delivered, kept across Read calls when the
		/// caller's buffer fills mid-match.
		/// </summary>
		private int matchRemaining;

		private bool blockEnded;

		private OutputWindow window = new OutputWindow(32769);

		/// <summary>
		/// -1 means no block is open, and Read must parse a header before decoding more data.
		/// </summary>
		private int blockType = -1;

		private int distance = -1;

		public Inflater(Stream stream)
		{
			input = new BitInputBuffer(stream);
		}

		public int Read(byte[] buffer, int offset, int count)
		{
			if (count == 0 || finished)
			{
				return 0;
			}
			int num = 0;
			while (num < count)
			{
				// ReadBlockHeader returns false only once the final block has already been read,
				// which latches finished.
				while (blockType < 0 && !finished)
				{
					finished = !ReadBlockHeader();
				}
				if (finished)
				{
					break;
				}
				int num2 = ReadBlockData(buffer, offset + num, count - num);
				if (num2 > 0)
				{
					num += num2;
				}
				else
				{
					// ReadBlockData produced nothing, so the current block is exhausted; clearing
					// blockType makes the next pass read the following header.
					blockType = -1;
				}
			}
			return num;
		}

		private bool ReadBlockHeader()
		{
			if (finalBlock)
			{
				return false;
			}
			blockStart = input.totalBitsRead;
			finalBlock = input.ReadBits(1) > 0;
			blockType = input.ReadBits(3);
			if (blockType == StoredBlockType)
			{
				input.AlignToByte();
				// Stored blocks are read byte-aligned: the leftover bits of the current byte are
				// dropped before the 16-bit length, which is masked with a fixed XOR value.
				storedRemaining = input.ReadBits(16) ^ 61753;
				trees = null;
				// Marking the block as ended keeps the Huffman branch of ReadBlockData from
				// running for stored data.
				blockEnded = true;
			}
			else if (blockType == FixedBlockType)
			{
				storedRemaining = 0;
				trees = DeflateTables.FixedTrees;
				blockEnded = false;
			}
			else if (blockType == DynamicBlockType)
			{
				ReadDynamicTrees(input, out var literalCodes, out var distanceCodes);
				storedRemaining = 0;
				trees = DeflateTables.CreateTrees(literalCodes, distanceCodes);
				blockEnded = false;
			}
			position = input.totalBitsRead;
			return true;
		}

		private int ReadBlockData(byte[] buffer, int offset, int count)
		{
			int num = offset;
			if (blockType == StoredBlockType)
			{
				int num2 = Math.Min(count, storedRemaining);
				if (storedRemaining > 0)
				{
					// ReadRaw fills the whole request or throws, so storedRemaining is reduced by
					// the full request.
					input.ReadRaw(buffer, offset, num2);
					window.Write(buffer, offset, num2);
					storedRemaining -= num2;
					count -= num2;
					offset += num2;
				}
			}
			else if (!blockEnded)
			{
				if (trees == null)
				{
					throw new InvalidDataException();
				}
				// Finish a match left over from the previous call before decoding new symbols.
				if (matchRemaining > 0)
				{
					CopyMatch(buffer, ref offset, ref count);
				}
				while (count > 0)
				{
					int num3 = DecodeSymbol(input, trees.First);
					// Symbol 256 ends the block. Bytes already produced in this call are still
					// returned, and the next call then returns 0.
					blockEnded = num3 == 256;
					if (blockEnded)
					{
						break;
					}
					if (num3 < 256)
					{
						buffer[offset++] = (byte)num3;
						window.WriteByte((byte)num3);
						count--;
						continue;
					}
					if (num3 <= 285)
					{
						int num4 = DecodeLength(input, num3);
						int num5 = DecodeDistance(input, trees.Second);
						// Distances are limited to the window size, so GetLastBytes never reaches
						// past data the window can hold.
						if (num5 <= 0 || num5 > window.windowSize)
						{
							throw new InvalidDataException();
						}
						distance = num5;
						matchRemaining = num4;
						CopyMatch(buffer, ref offset, ref count);
					}
				}
			}
			position = input.totalBitsRead;
			return offset - num;
		}

		private void CopyMatch(byte[] buffer, ref int offset, ref int count)
		{
			// When the match is longer than the distance, the source overlaps the output. Only
			// `distance` bytes are fetched and then repeated. For example, distance 2 and length 5
			// after "AB" copy AB, AB, then A, giving ABABA.
			int num = Math.Min(matchRemaining, count);
			byte[] array = window.GetLastBytes(distance, Math.Min(num, distance));
			count -= num;
			matchRemaining -= num;
			while (num > array.Length)
			{
				Array.Copy(array, 0, buffer, offset, array.Length);
				num -= array.Length;
				offset += array.Length;
				// Each repeated chunk also goes into the window, so a match resumed on a later
				// call reads the correct recent bytes.
				window.Write(array, 0, array.Length);
			}
			Array.Copy(array, 0, buffer, offset, num);
			window.Write(array, 0, num);
			offset += num;
		}

		public bool Skip(int count)
		{
			byte[] array = new byte[1024];
			while (count > 0)
			{
				int num = Read(array, 0, Math.Min(1024, count));
				if (num <= 0)
				{
					break;
				}
				count -= num;
			}
			// True only if all requested bytes were discarded before the stream ended.
			return count <= 0;
		}

		public void Drain()
		{
			byte[] array = new byte[1024];
			while (Read(array, 0, 1024) > 0)
			{
			}
		}

		private static int DecodeSymbol(BitInputBuffer bits, TreeNode node)
		{
			// Walks the tree one bit at a time, 1 going right and 0 going left, until it reaches a
			// marked leaf. A null link means the bit pattern is not a valid code.
			while (node != null && !node.Marked)
			{
				node = ((bits.ReadBits(1) > 0) ? node.Right : node.Left);
			}
			if (node == null)
			{
				throw new InvalidDataException();
			}
			return node.Key;
		}

		private static int DecodeLength(BitInputBuffer bits, int symbol)
		{
			DeflateTables.GetLengthBase(symbol, out var baseLength, out var extraBits);
			if (extraBits > 0)
			{
				return baseLength + bits.ReadBits(extraBits);
			}
			return baseLength;
		}

		private static int DecodeDistance(BitInputBuffer bits, TreeNode node)
		{
			int num = DecodeSymbol(bits, node);
			// The index is checked against both tables, because a malformed tree could yield a
			// symbol past either one.
			if (num < 0 || num >= DeflateTables.DistanceBase.Length || num >= DeflateTables.DistanceExtraBits.Length)
			{
				throw new InvalidDataException();
			}
			int num2 = DeflateTables.DistanceBase[num];
			int num3 = DeflateTables.DistanceExtraBits[num];
			if (num3 <= 0)
			{
				return num2;
			}
			return num2 + bits.ReadBits(num3);
		}

		private void ReadDynamicTrees(BitInputBuffer bits, out HuffmanCode[] literalCodes, out HuffmanCode[] distanceCodes)
		{
			// The counts are 257 to 288 literal/length codes, 1 to 32 distance codes and 4 to 19
			// code-length codes.
			int num = bits.ReadBits(5) + 257;
			int num2 = bits.ReadBits(5) + 1;
			int num3 = bits.ReadBits(4) + 4;
			int[] array2 = DeflateTables.CodeLengthOrder;
			int[] array = new int[19];
			for (int i = 0; i < num3; i++)
			{
				// Code-length code lengths arrive in CodeLengthOrder's permuted order. Entries not
				// sent stay 0, meaning unused.
				array[array2[i]] = bits.ReadBits(3);
			}
			TreeNode tree = DeflateTables.BuildTree(DeflateTables.CreateCodes(array));
			// Both code-length lists are decoded as one sequence, so a repeat run may cross from
			// the literal part into the distance part before it is split below.
			int[] lengths = ReadCodeLengths(bits, tree, num + num2);
			literalCodes = new HuffmanCode[num];
			for (int j = 0; j < num; j++)
			{
				literalCodes[j].b = lengths[j];
			}
			DeflateTables.AssignCodes(literalCodes);
			distanceCodes = new HuffmanCode[num2];
			for (int k = 0; k < num2; k++)
			{
				distanceCodes[k].b = lengths[k + num];
			}
			DeflateTables.AssignCodes(distanceCodes);
		}

		private static int[] ReadCodeLengths(BitInputBuffer bits, TreeNode tree, int count)
		{
			int[] array = new int[count];
			int num = 0;
			while (num < count)
			{
				int num2 = DecodeSymbol(bits, tree);
				if (num2 < 16)
				{
					array[num] = num2;
				}
				else if (num2 == 16)
				{
					int num3 = bits.ReadBits(2) + 3;
					if (num == 0 || num + num3 > count)
					{
						throw new InvalidDataException();
					}
					for (int i = 0; i < num3; i++)
					{
						array[num + i] = array[num - 1];
					}
					num += num3 - 1;
				}
				else if (num2 == 17)
				{
					int num4 = bits.ReadBits(3) + 3;
					num += num4 - 1;
				}
				else if (num2 == 18)
				{
					int num5 = bits.ReadBits(7) + 11;
					num += num5 - 1;
				}
				// Every branch leaves num on the last entry it wrote, so this single increment
				// moves to the next free slot.
				num++;
			}
			return array;
		}
	}

	private sealed class BitInputBuffer
	{
		/// <summary>
		/// Holds bytes loaded but not fully consumed, least significant bit first. bitPosition
		/// counts consumed bits and bitCount counts loaded bits.
		/// </summary>
		private uint bitBuffer;

		private int bitPosition;

		private int bitCount;

		private Stream stream;

		internal long totalBitsRead;

		internal BitInputBuffer(Stream stream)
		{
			this.stream = stream;
		}

		internal int ReadBits(int count)
		{
			totalBitsRead += count;
			for (int num = count - (bitCount - bitPosition); num > 0; num -= 8)
			{
				// Whole bytes are loaded above the unread bits until count bits are available. At
				// end of stream ReadByte returns -1, and the checked cast throws
				// OverflowException.
				bitBuffer |= checked((uint)stream.ReadByte()) << bitCount;
				bitCount += 8;
			}
			int result = (int)(bitBuffer >> bitPosition) & ((1 << count) - 1);
			bitPosition += count;
			if (bitCount == bitPosition)
			{
				bitCount = bitPosition = 0;
				bitBuffer = 0u;
				return result;
			}
			// Once a whole byte has been consumed it is shifted out, which keeps bitPosition below
			// 8 and the buffer within 32 bits.
			if (bitPosition >= 8)
			{
				bitBuffer >>= bitPosition;
				bitCount -= bitPosition;
				bitPosition = 0;
			}
			return result;
		}

		internal void AlignToByte()
		{
			// The dropped bits are still added to totalBitsRead, so the counter matches the stream
			// position.
			if (bitCount != bitPosition)
			{
				totalBitsRead += bitCount - bitPosition;
			}
			bitCount = bitPosition = 0;
			bitBuffer = 0u;
		}

		/// <summary>
		/// Reads straight from the stream and bypasses bitBuffer, so it must only follow
		/// AlignToByte.
		/// </summary>
		internal void ReadRaw(byte[] buffer, int offset, int count)
		{
			int total = 0;
			while (total < count)
			{
				int num = stream.Read(buffer, offset + total, count - total);
				if (num <= 0)
				{
					throw new EndOfStreamException();
				}
				total += num;
				totalBitsRead += num << 3;
			}
		}
	}

	private sealed class OutputWindow
	{
		private byte[] buffer;

		private int position;

		internal int windowSize;

		internal long totalWritten;

		internal OutputWindow(int size)
		{
			windowSize = size;
			buffer = new byte[size];
		}

		internal void WriteByte(byte value)
		{
			buffer[position++] = value;
			if (position >= windowSize)
			{
				position = 0;
			}
			totalWritten++;
		}

		internal void Write(byte[] data, int offset, int count)
		{
			totalWritten += count;
			// Only the last windowSize bytes matter, so a larger write keeps just its tail, stored
			// from index 0.
			if (count >= windowSize)
			{
				Array.Copy(data, offset + count - windowSize, buffer, 0, windowSize);
				position = 0;
				return;
			}
			// A wrapping write is split at the end of the buffer. With size 10, position 8 and
			// count 5, two bytes land at 8 and 9, three land at 0 to 2, and position becomes 3.
			if (position + count > windowSize)
			{
				int num = windowSize - position;
				int num2 = position + count - windowSize;
				Array.Copy(data, offset, buffer, position, num);
				Array.Copy(data, offset + num, buffer, 0, num2);
				position = num2;
				return;
			}
			Array.Copy(data, offset, buffer, position, count);
			position += count;
			if (position == windowSize)
			{
				position = 0;
			}
		}

		/// <summary>
		/// Returns count bytes starting `distance` back from the next write position, wrapping to
		/// the buffer end when needed. Callers pass count no greater than distance. For example,
		/// size 10, position 3, distance 5 and count 4 copy buffer[8..9] and then buffer[0..1].
		/// </summary>
		internal byte[] GetLastBytes(int distance, int count)
		{
			byte[] array = new byte[count];
			if (position >= distance)
			{
				Array.Copy(buffer, position - distance, array, 0, count);
				return array;
			}
			int num = distance - position;
			if (num >= count)
			{
				Array.Copy(buffer, windowSize - num, array, 0, count);
				return array;
			}
			Array.Copy(buffer, windowSize - num, array, 0, num);
			Array.Copy(buffer, 0, array, num, count - num);
			return array;
		}
	}
}

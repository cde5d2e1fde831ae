/*
 * Builds the tables and helpers a DEFLATE encoder needs: fixed Huffman codes, length and distance
 * base and extra-bit tables, canonical code assignment, decoding tries and length-limited code
 * lengths. The static constructor fills the fixed literal and distance tables and then builds
 * FixedTrees from them. For dynamic codes the pieces chain together: ComputeDeflateLengths or
 * ComputeCodeLengths turns frequencies into lengths, CreateCodeEntries turns lengths into
 * canonical codes, and BuildTree turns codes into a trie. EncodeCodeLengths run-length packs a
 * length array.
 */
using System;

internal sealed class DeflateTables
{
	/// <summary>
	/// Indexed by symbol; each Interval holds a code in Start and its bit length in End.
	/// </summary>
	internal static Interval[] LiteralCodes;

	internal static Interval[] DistanceCodes;

	internal static NodePair2 FixedTrees;

	/// <summary>
	/// Order in which DEFLATE sends the lengths of the 19 code-length symbols.
	/// </summary>
	internal static readonly int[] CodeLengthOrder = new int[19]
	{
		16, 17, 18, 0, 8, 7, 9, 6, 10, 5,
		11, 4, 12, 3, 13, 2, 14, 1, 15
	};

	/// <summary>
	/// Entry i is the shortest match length for symbol 257 + i; index 28 (symbol 285) is exactly
	/// 258.
	/// </summary>
	internal static readonly int[] LengthBase = new int[29]
	{
		3, 4, 5, 6, 7, 8, 9, 10, 11, 13,
		15, 17, 19, 23, 27, 31, 35, 43, 51, 59,
		67, 83, 99, 115, 131, 163, 195, 227, 258
	};

	/// <summary>
	/// Indexes 0-7 take 0 extra bits, each later group of four takes one more (24-27 take 5), and
	/// index 28 stays 0 because length 258 needs none.
	/// </summary>
	internal static readonly int[] LengthExtraBits;

	internal static readonly int[] DistanceBase = new int[30]
	{
		1, 2, 3, 4, 5, 7, 9, 13, 17, 25,
		33, 49, 65, 97, 129, 193, 257, 385, 513, 769,
		1025, 1537, 2049, 3073, 4097, 6145, 8193, 12289, 16385, 24577
	};

	/// <summary>
	/// Indexes 0-3 take 0 extra bits, then each pair takes one more, so 4-5 take 1 and 28-29 take
	/// 13.
	/// </summary>
	internal static readonly int[] DistanceExtraBits;

	static DeflateTables()
	{
		LiteralCodes = new Interval[288];
		DistanceCodes = new Interval[32];

		LengthExtraBits = new int[29];
		int lengthExtra = 0;
		for (int i = 8; i < 28; i++)
		{
			if (i % 4 == 0)
			{
				lengthExtra++;
			}
			LengthExtraBits[i] = lengthExtra;
		}

		DistanceExtraBits = new int[30];
		int distanceExtra = 0;
		for (int i = 4; i < 30; i++)
		{
			if (i % 2 == 0)
			{
				distanceExtra++;
			}
			DistanceExtraBits[i] = distanceExtra;
		}

		// Fixed code: 0-143 get 8-bit codes from 48, 144-255 9-bit codes from 400, 256-279 7-bit
		// codes from 0, 280-287 8-bit codes from 192.
		for (int i = 0; i <= 143; i++)
		{
			LiteralCodes[i].Start = 48 + i;
			LiteralCodes[i].End = 8;
		}
		for (int i = 144; i <= 255; i++)
		{
			LiteralCodes[i].Start = 400 + i - 144;
			LiteralCodes[i].End = 9;
		}
		for (int i = 256; i <= 279; i++)
		{
			LiteralCodes[i].Start = i - 256;
			LiteralCodes[i].End = 7;
		}
		for (int i = 280; i <= 287; i++)
		{
			LiteralCodes[i].Start = 192 + i - 280;
			LiteralCodes[i].End = 8;
		}
		for (int i = 0; i <= 31; i++)
		{
			DistanceCodes[i].Start = i;
			DistanceCodes[i].End = 5;
		}

		// Must run last, because BuildTree reads the tables filled above.
		FixedTrees = BuildTrees(LiteralCodes, DistanceCodes);
	}

	/// <summary>
	/// Reads b at the same indexes as a, so b must be at least as long as a.
	/// </summary>
	internal static int DotProduct(int[] a, int[] b)
	{
		int sum = 0;
		for (int i = 0; i < a.Length; i++)
		{
			sum += a[i] * b[i];
		}
		return sum;
	}

	/// <summary>
	/// Counts only fixed-code bits weighted by frequency; length and distance extra bits are not
	/// included.
	/// </summary>
	internal static int ComputeEncodedBits(int[] literalFrequencies, int[] distanceFrequencies)
	{
		int bits = 0;
		for (int i = 0; i < literalFrequencies.Length; i++)
		{
			bits += literalFrequencies[i] * LiteralCodes[i].End;
		}
		for (int i = 0; i < distanceFrequencies.Length; i++)
		{
			bits += distanceFrequencies[i] * DistanceCodes[i].End;
		}
		return bits;
	}

	/// <summary>
	/// A zero length marks an unused symbol, which keeps Start 0.
	/// </summary>
	internal static Interval[] CreateCodeEntries(int[] lengths)
	{
		Interval[] codes = new Interval[lengths.Length];
		for (int i = 0; i < lengths.Length; i++)
		{
			codes[i].End = lengths[i];
		}
		AssignCanonicalCodes(codes);
		return codes;
	}

	/// <summary>
	/// Shorter codes come first, and within one length lower symbols get lower codes. Lengths
	/// 2,1,3,3 give first codes 0, 2 and 6, so symbol 1 gets 0, symbol 0 gets 10, and symbols 2 and
	/// 3 get 110 and 111.
	/// </summary>
	internal static void AssignCanonicalCodes(Interval[] codes)
	{
		int maxLength = codes[0].End;
		for (int i = 1; i < codes.Length; i++)
		{
			if (maxLength < codes[i].End)
			{
				maxLength = codes[i].End;
			}
		}

		int[] lengthCounts = new int[maxLength + 1];
		for (int i = 0; i < codes.Length; i++)
		{
			lengthCounts[codes[i].End]++;
		}

		int[] nextCode = new int[maxLength + 1];
		int code = 0;
		// Clearing this stops unused symbols from shifting the first code of length 1.
		lengthCounts[0] = 0;
		for (int bits = 1; bits <= maxLength; bits++)
		{
			// Addition binds tighter than the shift, so this is (code + count) << 1.
			code = code + lengthCounts[bits - 1] << 1;
			nextCode[bits] = code;
		}

		for (int i = 0; i < codes.Length; i++)
		{
			int length = codes[i].End;
			if (length != 0)
			{
				codes[i].Start = nextCode[length];
				nextCode[length]++;
			}
		}
	}

	internal static NodePair2 BuildTrees(Interval[] literalCodes, Interval[] distanceCodes)
	{
		return new NodePair2
		{
			First = BuildTree(literalCodes),
			Second = BuildTree(distanceCodes)
		};
	}

	internal static TreeNode BuildTree(Interval[] codes)
	{
		TreeItem[] items = new TreeItem[codes.Length];
		int count = 0;
		for (int i = 0; i < codes.Length; i++)
		{
			if (codes[i].End > 0)
			{
				TreeItem item = default(TreeItem);
				item.Code = codes[i];
				item.Value = (ushort)i;
				items[count++] = item;
			}
		}
		return BuildSubtree(items, count, 0, 0);
	}

	/// <summary>
	/// An item whose length equals the depth and whose code equals the path bits in code becomes
	/// this node: IsRed is set, Rank takes the symbol, and no children are built. Other items go
	/// left or right by their next bit below the path, bit End - depth - 1.
	/// </summary>
	private static TreeNode BuildSubtree(TreeItem[] items, int count, int code, int depth)
	{
		TreeItem[] left = new TreeItem[count];
		TreeItem[] right = new TreeItem[count];
		TreeNode node = new TreeNode();
		node.IsRed = false;
		int rightCount = 0;
		int leftCount = 0;
		for (int i = 0; i < count; i++)
		{
			TreeItem item = items[i];
			if (item.Code.End == depth && item.Code.Start == code)
			{
				node.IsRed = true;
				node.Rank = item.Value;
			}
			else if (((item.Code.Start >> (item.Code.End - depth - 1)) & 1) != 0)
			{
				right[rightCount++] = item;
			}
			else
			{
				left[leftCount++] = item;
			}
		}

		if (!node.IsRed)
		{
			if (leftCount > 0)
			{
				node.Left = BuildSubtree(left, leftCount, code << 1, depth + 1);
			}
			if (rightCount > 0)
			{
				node.Right = BuildSubtree(right, rightCount, code << 1 | 1, depth + 1);
			}
		}
		return node;
	}

	internal static void GetLengthInfo(int symbol, out int baseLength, out int extraBits)
	{
		// Symbol must be 257-285.
		baseLength = LengthBase[symbol - 257];
		extraBits = LengthExtraBits[symbol - 257];
	}

	internal static void GetLengthSymbol(int length, out int symbol, out int offset, out int extraBits)
	{
		// When length is not a base, ~index is the first larger base, so one less gives the
		// largest base not above it. Length 20 lies between 19 (index 12) and 23, giving symbol
		// 269, offset 1, 2 extra bits. Length must be 3-258.
		int index = Array.BinarySearch(LengthBase, length);
		if (index < 0)
		{
			index = ~index - 1;
		}
		symbol = index + 257;
		offset = length - LengthBase[index];
		extraBits = LengthExtraBits[index];
	}

	internal static void GetDistanceSymbol(int distance, out int symbol, out int offset, out int extraBits)
	{
		// Distance 100 lies between 97 (index 13) and 129, giving symbol 13, offset 3, 5 extra
		// bits. Distance must be at least 1.
		int index = Array.BinarySearch(DistanceBase, distance);
		if (index < 0)
		{
			index = ~index - 1;
		}
		symbol = index;
		offset = distance - DistanceBase[index];
		extraBits = DistanceExtraBits[index];
	}

	internal static int[] ComputeCodeLengths(int[] frequencies, int maxLength)
	{
		return HuffmanLengthBuilder.ComputeLengths(frequencies, maxLength);
	}

	internal static int[] ComputeDeflateLengths(int[] frequencies)
	{
		// 15 is the longest code DEFLATE allows for these alphabets.
		return HuffmanLengthBuilder.ComputeLengths(frequencies, 15);
	}

	internal static int GetRepeatExtraBits(int symbol)
	{
		switch (symbol)
		{
			case 16:
				return 2;
			case 17:
				return 3;
			case 18:
				return 7;
			default:
				return 0;
		}
	}

	/// <summary>
	/// Output is flat: each 16, 17 or 18 is followed by its count minus 3, 3 or 11. Zero runs of
	/// 1-2 stay literal, 3-10 use 17, 11-138 use 18, and longer runs split.
	/// </summary>
	internal static int[] EncodeCodeLengths(int[] lengths, int start, int count)
	{
		GrowableIntList output = new GrowableIntList();
		int position = 0;
		while (position < count)
		{
			if (lengths[start + position] == 0)
			{
				int run = 0;
				do
				{
					run++;
				}
				while (position + run < count && run < 138 && lengths[start + position + run] == 0);

				if (run < 3)
				{
					if (run >= 1)
					{
						output.Add(0);
					}
					if (run >= 2)
					{
						output.Add(0);
					}
				}
				else if (run < 11)
				{
					output.Add(17);
					output.Add(run - 3);
				}
				else
				{
					output.Add(18);
					output.Add(run - 11);
				}
				position += run;
			}
			else
			{
				// Up to six following equal lengths are checked; three or more become 16. Fewer
				// are left for later passes, so 8,8,8,8,8 gives 8,16,1 but 8,8,8 stays as is.
				int value = lengths[start + position++];
				output.Add(value);
				int repeat = 0;
				while (position + repeat < count && repeat < 6 && lengths[start + position + repeat] == value)
				{
					repeat++;
				}
				if (repeat >= 3)
				{
					output.Add(16);
					output.Add(repeat - 3);
					position += repeat;
				}
			}
		}
		return output.ToArray();
	}

	private sealed class HuffmanLengthBuilder
	{
		/// <summary>
		/// Sorts frequencies with their symbol indexes, drops zeros, sizes the rest, and writes
		/// each length back at its symbol's index. A single used symbol gets length 1.
		/// </summary>
		internal static int[] ComputeLengths(int[] frequencies, int maxLength)
		{
			int[] order = new int[frequencies.Length];
			int[] sorted = new int[frequencies.Length];
			for (int i = 0; i < order.Length; i++)
			{
				order[i] = i;
			}
			Array.Copy(frequencies, sorted, frequencies.Length);
			Array.Sort(sorted, order);

			int skipped = 0;
			while (skipped < sorted.Length && sorted[skipped] == 0)
			{
				skipped++;
			}

			int[] weights = new int[sorted.Length - skipped];
			Array.Copy(sorted, skipped, weights, 0, weights.Length);

			int[] lengths;
			if (weights.Length == 0)
			{
				lengths = new int[0];
			}
			else if (weights.Length == 1)
			{
				lengths = new int[] { 1 };
			}
			else
			{
				lengths = PackageMerge(weights, maxLength);
			}

			int[] result = new int[frequencies.Length];
			for (int i = 0; i < lengths.Length; i++)
			{
				result[order[i + skipped]] = lengths[i];
			}
			return result;
		}

		/// <summary>
		/// Each level merges pairwise sums of the level below with the weights. Walking back from
		/// the top, 2(n-1) items are taken; each leaf taken gains a bit, and the packages taken set
		/// how many pairs to take below. Weights 1,1,2,4 with limit 2: level 1 is 1,1,2,2,4,6,
		/// giving four leaves and two packages, then level 0 adds a bit to all four, so every
		/// length is 2.
		/// </summary>
		private static int[] PackageMerge(int[] weights, int maxLength)
		{
			int count = weights.Length;
			int[][] levels = new int[maxLength][];
			levels[0] = weights;

			int[] packages = new int[weights.Length / 2];
			for (int i = 0; i < packages.Length; i++)
			{
				packages[i] = weights[i * 2] + weights[i * 2 + 1];
			}

			for (int level = 1; level < maxLength; level++)
			{
				int[] merged = Merge(packages, weights);
				levels[level] = merged;
				packages = new int[merged.Length / 2];
				for (int i = 0; i < packages.Length; i++)
				{
					packages[i] = merged[i * 2] + merged[i * 2 + 1];
				}
			}

			int[] lengths = new int[count];
			int take = count - 1;
			for (int level = maxLength - 1; level >= 0; level--)
			{
				int[] items = levels[level];
				int leaf = 0;
				int packageCount = 0;
				for (int k = 0; k < take * 2; k++)
				{
					// Leaves are matched by value; Merge puts a weight before an equal package, so
					// a package never matches the next unused leaf.
					if (leaf < weights.Length && weights[leaf] == items[k])
					{
						lengths[leaf]++;
						leaf++;
					}
					else
					{
						packageCount++;
					}
				}
				take = packageCount;
			}
			return lengths;
		}

		private static int[] Merge(int[] first, int[] second)
		{
			int[] merged = new int[first.Length + second.Length];
			int i = 0;
			int j = 0;
			int k = 0;
			while (i < first.Length && j < second.Length)
			{
				// Strict comparison takes from second on ties.
				if (first[i] < second[j])
				{
					merged[k++] = first[i++];
				}
				else
				{
					merged[k++] = second[j++];
				}
			}
			while (i < first.Length)
			{
				merged[k++] = first[i++];
			}
			while (j < second.Length)
			{
				merged[k++] = second[j++];
			}
			return merged;
		}
	}

	/// <summary>
	/// Pairs a code and length with its symbol for the trie build.
	/// </summary>
	private struct TreeItem
	{
		internal Interval Code;

		internal ushort Value;
	}
}

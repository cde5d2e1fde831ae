/*
 * Builds the tables a Deflate encoder uses: the fixed literal/length and distance codes, the base
 * and extra-bit tables for lengths and distances, canonical codes made from code lengths, and
 * bit-by-bit trees made from those codes. The static constructor fills every table and then builds
 * FixedTree, so all static members are ready before any method runs. A code set is made by turning
 * frequencies into limited code lengths with package-merge, turning those lengths into canonical
 * codes, and building trees from the codes. EncodeCodeLengths shortens a code-length sequence with
 * the repeat symbols 16, 17 and 18.
 */
using System;

// Deflate 符号化用の静的テーブルと Huffman 符号の構築処理を提供します。
internal sealed class DeflateEncoder {

	// 静的 Huffman テーブル (RFC1951)

	// リテラル長さの Huffman 符号
	internal static CodeEntry2[] FixedLiteralCodes;
	// 距離の Huffman 符号
	internal static CodeEntry2[] FixedDistanceCodes;
	// 固定 Huffman 符号の符号木
	internal static NodePair4 FixedTree;

	// Code lengths の並べる順番
	internal static readonly int[] CodeLengthOrder;

	// 長さのテーブル
	internal static readonly int[] LengthBase;
	internal static readonly int[] LengthExtraBits;

	// 距離のテーブル
	internal static readonly int[] DistanceBase;
	internal static readonly int[] DistanceExtraBits;



	static DeflateEncoder () {
		int i1, j1;

		FixedLiteralCodes = new CodeEntry2[288];
		FixedDistanceCodes = new CodeEntry2[32];

		CodeLengthOrder = new int[] { 16,17,18 ,0,8,7,9,6,10,5,11,4,12,3,13,2,14,1,15 };

		LengthBase = new int[] {
			 3,  4,  5,  6,  7,  8,  9, 10, 11, 13,
			15, 17, 19, 23, 27, 31, 35, 43, 51, 59,
			67, 83, 99, 115, 131, 163, 195, 227, 258 };

		// 長さの拡張ビット数
		LengthExtraBits = new int[29];
		// Indices 0–7 keep 0 extra bits, and each group of four after them gets one more bit: 8–11
		// get 1 and 24–27 get 5. Index 28 (length 258) is outside the loop and stays 0.
		for (i1 = 8, j1 = 0; i1 < 28; i1++) {
			if (i1 % 4 == 0) {
				j1++;
			}
			LengthExtraBits[i1] = j1;
		}

		DistanceBase = new int[] {
			    1,    2,    3,    4,    5,    7,    9,   13,   17,   25,
			   33,   49,   65,   97,  129,  193,  257,  385,  513,  769,
			 1025, 1537, 2049, 3073, 4097, 6145, 8193, 12289, 16385, 24577 };

		// 距離の拡張ビット数
		DistanceExtraBits = new int[30];
		// Indices 0–3 keep 0 bits, and each pair after them gets one more bit: 4–5 get 1 and 28–29
		// get 13.
		for (i1 = 4, j1 = 0; i1 < 30; i1++) {
			if (i1 % 2 == 0) {
				j1++;
			}
			DistanceExtraBits[i1] = j1;
		}

		// リテラル長さのテーブルを作成
		for (i1 = 0; i1 <= 143; i1++) {
			// Symbols 0–143 get 8-bit codes starting at 48, so symbol 0 is 00110000 and symbol 143
			// is 191.
			FixedLiteralCodes[i1].b = 48 + i1;
			FixedLiteralCodes[i1].c = 8;
		}
		for (i1 = 144; i1 <= 255; i1++) {
			// Symbols 144–255 get 9-bit codes counting up from 400 (110010000).
			FixedLiteralCodes[i1].b = 400 + i1 - 144;
			FixedLiteralCodes[i1].c = 9;
		}
		for (i1 = 256; i1 <= 279; i1++) {
			// End-of-block and the first length symbols (256–279) get 7-bit codes 0–23.
			FixedLiteralCodes[i1].b = i1 - 256;
			FixedLiteralCodes[i1].c = 7;
		}
		for (i1 = 280; i1 <= 287; i1++) {
			// Symbols 280–287 get 8-bit codes from 192 (11000000).
			FixedLiteralCodes[i1].b = 192 + i1 - 280;
			FixedLiteralCodes[i1].c = 8;
		}

		// 距離のテーブルを作成
		for (i1 = 0; i1 <= 31; i1++) {
			FixedDistanceCodes[i1].b = i1;
			FixedDistanceCodes[i1].c = 5;
		}

		// This must run last because the tree is read from the code arrays filled above.
		FixedTree = BuildTrees(FixedLiteralCodes, FixedDistanceCodes);
	}


	// 2 つの配列の積和を求めます。
	internal static int DotProduct (int[] values, int[] weights) {
		int sum = 0;
		// The length of values drives the loop, so weights must be at least as long.
		for (int i = 0; i < values.Length; i++) {
			sum += values[i] * weights[i];
		}
		return sum;
	}

	// 固定 Huffman 符号で符号化したときのビット数を求めます。
	internal static int WeightedCost (int[] literalCounts, int[] distanceCounts) {
		int sum = 0;
		// Each count is multiplied by that symbol's fixed code length, giving the size of the data
		// in bits without headers.
		for (int i = 0; i < literalCounts.Length; i++) {
			sum += literalCounts[i] * FixedLiteralCodes[i].c;
		}
		for (int i = 0; i < distanceCounts.Length; i++) {
			sum += distanceCounts[i] * FixedDistanceCodes[i].c;
		}
		return sum;
	}


#region codeLength の配列から相当する符号を導き出す

	internal static CodeEntry2[] BuildCodes (int[] codeLength) {
		CodeEntry2[] codes = new CodeEntry2[codeLength.Length];
		for (int i = 0; i < codeLength.Length; i++) {
			codes[i].c = codeLength[i];
		}
		// The lengths are set first because the canonical pass reads only .c and writes .b.
		AssignCanonicalCodes(codes);
		return codes;
	}

	internal static void AssignCanonicalCodes (CodeEntry2[] codes) {
		int i1;

		// 最大の符号長
		int maxLength = codes[0].c;
		for (i1 = 1; i1 < codes.Length; i1++) {
			if (maxLength < codes[i1].c) {
				maxLength = codes[i1].c;
			}
		}

		// 1.  Count the number of codes of each length.
		int[] bl_count = new int[maxLength + 1];
		for (i1 = 0; i1 < codes.Length; i1++) {
			bl_count[codes[i1].c]++;
		}

		// 2. Find the numerical value of the smallest code for each code length.
		int[] next_code = new int[maxLength + 1];
		int code = 0;
		// Unused symbols are counted in bl_count[0] above, and clearing it keeps them from
		// shifting the first code values.
		bl_count[0] = 0;
		for (i1 = 1; i1 <= maxLength; i1++) {
			// + binds tighter than <<, so this is (code + count) << 1. For lengths {2,1,3,3},
			// next_code becomes [1]=0, [2]=2 and [3]=6.
			code = code + bl_count[i1 - 1] << 1;
			next_code[i1] = code;
		}

		// 3. Assign numerical values to all codes. Codes that are never used
		// (which have a bit length of zero) must not be assigned a value.
		for (i1 = 0; i1 < codes.Length; i1++) {
			int len = codes[i1].c;
			if (len != 0) {
				// In that example, codes go out in symbol order: 10, 0, 110, 111. Equal lengths
				// get consecutive values.
				codes[i1].b = next_code[len];
				next_code[len]++;
			}
		}
	}
#endregion


#region 符号から符号木を求める

	internal static NodePair4 BuildTrees (CodeEntry2[] literalCodes, CodeEntry2[] distanceCodes) {
		// Head holds the literal/length tree and Tail holds the distance tree.
		return new NodePair4 { Head = BuildTree(literalCodes), Tail = BuildTree(distanceCodes) };
	}

	internal static Node BuildTree (CodeEntry2[] codes) {
		SymbolEntry[] entries = new SymbolEntry[codes.Length];
		int count = 0;
		for (int i = 0; i < codes.Length; i++) {
			// Symbols with length 0 stay out of the tree, and Value keeps each symbol's index.
			if (codes[i].c > 0) {
				SymbolEntry entry = default(SymbolEntry);
				entry.Code = codes[i];
				entry.Value = (ushort)i;
				entries[count++] = entry;
			}
		}
		return BuildSubtree(entries, count, 0, 0);
	}

	// prefix と depth に一致する符号をリーフに、それ以外をビットの値で左右に振り分けます。
	private static Node BuildSubtree (SymbolEntry[] entries, int count, int prefix, int depth) {
		SymbolEntry[] zeros = new SymbolEntry[count];
		SymbolEntry[] ones = new SymbolEntry[count];
		Node node = new Node();
		node.IsMarked = false;
		int oneCount = 0, zeroCount = 0;

		for (int i = 0; i < count; i++) {
			SymbolEntry entry = entries[i];
			// A code whose length equals the depth, and whose bits equal the path so far, ends
			// here as a leaf holding its symbol in Rank.
			if (entry.Code.c == depth && entry.Code.b == prefix) {
				node.IsMarked = true;
				node.Rank = entry.Value;
				continue;
			}
			// This takes the code's bit at this depth, reading from the most significant bit. For
			// code 110 of length 3 at depth 0, it shifts right 2 and gets 1.
			if ((entry.Code.b >> entry.Code.c - depth - 1 & 1) != 0) {
				ones[oneCount++] = entry;
			} else {
				zeros[zeroCount++] = entry;
			}
		}

		if (!node.IsMarked) {
			if (zeroCount > 0) {
				// The 0 branch goes in Next and the 1 branch goes in Previous. A leaf gets no
				// children.
				node.Next = BuildSubtree(zeros, zeroCount, prefix << 1, depth + 1);
			}
			if (oneCount > 0) {
				node.Previous = BuildSubtree(ones, oneCount, prefix << 1 | 1, depth + 1);
			}
		}
		return node;
	}
#endregion


#region 長さと距離の符号

	internal static void GetLengthBase (int symbol, out int baseLength, out int extraBits) {
		// The symbol must be in the range 257–285.
		baseLength = LengthBase[symbol - 257];
		extraBits = LengthExtraBits[symbol - 257];
	}

	internal static void GetLengthSymbol (int length, out int symbol, out int extraValue, out int extraBits) {
		int index = Array.BinarySearch<int>(LengthBase, length);
		if (index < 0) {
			// When there is no exact match, the complement gives the insertion point, and one
			// below it is the largest base not above the value. Length 12 gives index 8: symbol
			// 265, extra value 1, 1 extra bit.
			index = ~index - 1;
		}
		symbol = index + 257;
		extraValue = length - LengthBase[index];
		extraBits = LengthExtraBits[index];
	}

	internal static void GetDistanceSymbol (int distance, out int symbol, out int extraValue, out int extraBits) {
		int index = Array.BinarySearch<int>(DistanceBase, distance);
		if (index < 0) {
			// Distance 100 falls between 97 and 129 and gives index 13: symbol 13, extra value 3,
			// 6 extra bits.
			index = ~index - 1;
		}
		symbol = index;
		extraValue = distance - DistanceBase[index];
		extraBits = DistanceExtraBits[index];
	}
#endregion


#region 符号長の計算と符号化

	internal static int[] BuildLimitedLengths (int[] frequencies, int maxLength) {
		return CodeLengthCalculator.ComputeCodeLengths(frequencies, maxLength);
	}

	internal static int[] BuildLengths (int[] frequencies) {
		// 15 is used as the upper limit on length for these codes.
		return CodeLengthCalculator.ComputeCodeLengths(frequencies, 15);
	}

	// 繰り返し符号 (16, 17, 18) の拡張ビット数
	internal static int GetRepeatExtraBits (int symbol) {
		switch (symbol) {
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

	// 符号長の並びを繰り返し符号を用いて符号化します。
	internal static int[] EncodeCodeLengths (int[] codeLength, int offset, int count) {
		IntList4 result = new IntList4();
		int i = 0;

		while (i < count) {
			if (codeLength[offset + i] == 0) {
				// 0 の連続
				int run = 0;
				do {
					run++;
					// A run stops at the end of the range or at 138, the longest run one symbol 18
					// can hold.
					if (i + run >= count || run >= 138) {
						break;
					}
				} while (codeLength[offset + i + run] == 0);

				// Runs of 1–2 are written as plain zeros. Runs of 3–10 use 17 and runs of 11–138
				// use 18, each followed by the run minus its minimum as the next element.
				if (run < 3) {
					if (run >= 1) {
						result.Add(0);
					}
					if (run >= 2) {
						result.Add(0);
					}
				} else if (run < 11) {
					result.Add(17);
					result.Add(run - 3);
				} else {
					result.Add(18);
					result.Add(run - 11);
				}
				i += run;
			} else {
				// 直前の値の繰り返し
				int value = codeLength[offset + i++];
				result.Add(value);

				int run = 0;
				// Up to 6 copies of the value just written are counted. [0,0,0,0,0,8,8,8,8,8]
				// becomes 17,2, 8, 16,1.
				while (i + run < count && run < 6 && codeLength[offset + i + run] == value) {
					run++;
				}
				if (run >= 3) {
					result.Add(16);
					result.Add(run - 3);
					i += run;
				}
			}
		}

		return result.ToArray();
	}
#endregion


	// 頻度から上限付きの符号長を求めます (package-merge)。
	private sealed class CodeLengthCalculator {

		internal static int[] ComputeCodeLengths (int[] frequencies, int maxLength) {
			int i;

			int[] indexList = new int[frequencies.Length];
			int[] sorted = new int[frequencies.Length];
			for (i = 0; i < indexList.Length; i++) {
				indexList[i] = i;
			}
			Array.Copy(frequencies, sorted, frequencies.Length);
			// Frequencies are sorted in ascending order, and indexList moves with them so each
			// length can be put back at its symbol.
			Array.Sort<int, int>(sorted, indexList);

			int j;
			// Zero frequencies sort first, and j counts them so they can be skipped. Those symbols
			// keep length 0 in the result.
			for (j = 0; j < sorted.Length && sorted[j] == 0; j++) {
				;
			}
			int[] tmp1 = new int[sorted.Length - j];
			Array.Copy(sorted, j, tmp1, 0, tmp1.Length);

			int[] lengths;
			if (tmp1.Length == 0) {
				lengths = new int[0];
			} else if (tmp1.Length == 1) {
				// A single used symbol still needs a 1-bit code.
				lengths = new int[] { 1 };
			} else {
				lengths = PackageMerge(tmp1, maxLength);
			}

			int[] result = new int[frequencies.Length];
			for (i = 0; i < lengths.Length; i++) {
				result[indexList[i + j]] = lengths[i];
			}
			return result;
		}

		private static int[] PackageMerge (int[] items, int maxLength) {
			int itemCount = items.Length;
			int[][] levels = new int[maxLength][];
			levels[0] = items;

			int[] packages = new int[items.Length / 2];
			for (int i = 0; i < packages.Length; i++) {
				// Neighbors are paired in sorted order. With an odd count, the last entry is not
				// packaged.
				packages[i] = items[i * 2] + items[i * 2 + 1];
			}

			for (int level = 1; level < maxLength; level++) {
				int[] merged = Merge(packages, items);
				levels[level] = merged;
				packages = new int[merged.Length / 2];
				for (int i = 0; i < packages.Length; i++) {
					packages[i] = merged[i * 2] + merged[i * 2 + 1];
				}
			}

			int[] lengths = new int[itemCount];
			// The top level picks 2n−2 entries. Each entry picked that matches the next item adds
			// one bit to that item's length. The other entries are packages, and their count sets
			// how many pairs the level below picks.
			int take = itemCount - 1;
			for (int level = maxLength - 1; level >= 0; level--) {
				int[] current = levels[level];
				int itemIndex = 0;
				int packageCount = 0;
				for (int k = 0; k < take * 2; k++) {
					if (itemIndex < items.Length && items[itemIndex] == current[k]) {
						lengths[itemIndex]++;
						itemIndex++;
					} else {
						packageCount++;
					}
				}
				take = packageCount;
			}
			return lengths;
		}

		private static int[] Merge (int[] packages, int[] items) {
			int[] result = new int[packages.Length + items.Length];
			int p = 0, q = 0, r = 0;
			while (p < packages.Length && q < items.Length) {
				// On equal values the item comes before the package, which the matching in
				// PackageMerge depends on.
				if (packages[p] < items[q]) {
					result[r++] = packages[p++];
				} else {
					result[r++] = items[q++];
				}
			}
			while (p < packages.Length) {
				result[r++] = packages[p++];
			}
			while (q < items.Length) {
				result[r++] = items[q++];
			}
			return result;
		}
	}

	private struct SymbolEntry {
		internal CodeEntry2 Code;
		internal ushort Value;
	}
}

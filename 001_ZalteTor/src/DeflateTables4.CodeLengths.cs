/*
 * Converts a code-length array into the Deflate (RFC 1951) run-length symbol stream, and finds a
 * value's entry in the sorted Offsets table. Each repeat symbol 16, 17 or 18 is followed by its
 * count as a separate element, and RepeatExtraBits gives that count's bit width.
 */
using System;

internal sealed partial class DeflateTables4
{
	internal static void FindEntry(int value, out int index, out int offset, out int extra)
	{
		int position = Array.BinarySearch<int>(DeflateTables4.Offsets, value);
		bool flag = position < 0;
		if (flag)
		{
			// On a miss the complement gives the insertion point, and minus one picks the largest
			// entry below value, so value must not be below Offsets[0].
			position = ~position - 1;
		}
		index = position;
		offset = value - DeflateTables4.Offsets[position];
		extra = DeflateTables4.TableFive[position];
	}

	internal static int[] RemapCodes(int[] codeLengths, int maxLength)
	{
		return LevelWorker.RadixSortPass(codeLengths, maxLength);
	}

	internal static int[] RemapCodesDefault(int[] codeLengths)
	{
		return LevelWorker.RadixSortPass(codeLengths, 15);
	}

	internal static int RepeatExtraBits(int code)
	{
		int result;
		switch (code)
		{
		case 16:
			result = 2;
			break;
		case 17:
			result = 3;
			break;
		case 18:
			result = 7;
			break;
		default:
			result = 0;
			break;
		}
		return result;
	}

	internal static int[] EncodeCodeLengths(int[] codeLengths, int start, int length)
	{
		IntList3 list = new IntList3();
		int i = 0;
		while (i < length)
		{
			bool isZero = codeLengths[start + i] == 0;
			if (isZero)
			{
				int runLength = 0;
				do
				{
					runLength++;
					bool atEnd = i + runLength >= length;
					if (atEnd)
					{
						break;
					}
					// 138 is the longest zero run symbol 18 can express: 11 plus a 7-bit count.
					bool atLimit = runLength >= 138;
					if (atLimit)
					{
						break;
					}
				}
				while (codeLengths[start + i + runLength] == 0);
				bool shortRun = runLength < 3;
				if (shortRun)
				{
					bool hasFirst = runLength >= 1;
					if (hasFirst)
					{
						list.Add(0);
					}
					bool hasSecond = runLength >= 2;
					if (hasSecond)
					{
						list.Add(0);
					}
				}
				else
				{
					// Runs of 3 to 10 zeros use symbol 17 and longer runs use 18; five zeros
					// become 17, 2.
					bool mediumRun = runLength < 11;
					if (mediumRun)
					{
						list.Add(17);
						list.Add(runLength - 3);
					}
					else
					{
						list.Add(18);
						list.Add(runLength - 11);
					}
				}
				i += runLength;
			}
			else
			{
				int value = codeLengths[start + i++];
				list.Add(value);
				int repeat = 0;
				// Symbol 16 covers at most six repeats (3 plus a 2-bit count); an 8 followed by
				// four more 8s gives 8, 16, 1.
				while (i + repeat < length && repeat < 6 && codeLengths[start + i + repeat] == value)
				{
					repeat++;
				}
				// Fewer than three repeats are written out literally by later iterations.
				bool longRepeat = repeat >= 3;
				if (longRepeat)
				{
					list.Add(16);
					list.Add(repeat - 3);
					i += repeat;
				}
			}
		}
		return list.ToArray();
	}

	public DeflateTables4()
	{
	}

	internal static readonly int[] Offsets;

	internal static readonly int[] TableFive;
}

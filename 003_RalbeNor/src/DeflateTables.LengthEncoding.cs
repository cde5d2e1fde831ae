internal sealed partial class DeflateTables
{
    // Run-length encodes Huffman code lengths with the deflate repeat symbols:
    // 16 repeats the previous length 3-6 times, 17 and 18 stand for runs of zeros.
    internal static int[] EncodeCodeLengths(int[] codeLengths, int offset, int count)
    {
        // Repeat symbols 16, 17 and 18 are each followed by their extra-bits value in this list.
        IntList symbols = new IntList();
        int index = 0;

        while (index < count)
        {
            if (codeLengths[offset + index] == 0)
            {
                // The run is capped at 138, the most symbol 18 can express (11 plus 127).
                int zeros = 0;
                do
                {
                    zeros++;
                }
                while (index + zeros < count && zeros < 138 && codeLengths[offset + index + zeros] == 0);

                // One or two zeros are written literally, since 17 covers at least three.
                if (zeros < 3)
                {
                    if (zeros >= 1)
                    {
                        symbols.Add(0);
                    }
                    if (zeros >= 2)
                    {
                        symbols.Add(0);
                    }
                }
                else if (zeros < 11)
                {
                    // Symbol 17 covers 3 to 10 zeros, with an extra value of 0 to 7.
                    symbols.Add(17);
                    symbols.Add(zeros - 3);
                }
                else
                {
                    // Example: 12 zeros give 18, 1.
                    symbols.Add(18);
                    symbols.Add(zeros - 11);
                }

                index += zeros;
            }
            else
            {
                // The length is written literally first because 16 repeats the previous one.
                int length = codeLengths[offset + index++];
                symbols.Add(length);

                int repeats = 0;
                while (index + repeats < count && repeats < 6 && codeLengths[offset + index + repeats] == length)
                {
                    repeats++;
                }

                // Fewer than three matches leave index unmoved, so later passes write those
                // lengths literally; five 5s give 5, 16, 1.
                if (repeats >= 3)
                {
                    symbols.Add(16);
                    symbols.Add(repeats - 3);
                    index += repeats;
                }
            }
        }

        return symbols.ToArray();
    }
}

internal sealed partial class ArrayMerging
{
  /// <summary>
  /// Run-length encodes count entries from offset: other values stay literal, while zero runs and
  /// repeats become a marker plus an extra value.
  /// </summary>
  internal static int[] Decompress(int[] lengths, int offset, int count)
  {
    IntList5 output = new IntList5();
    int position = 0;
    while (position < count)
    {
      if (lengths[offset + position] == 0)
      {
        int zeroRun = 0;
        do
        {
          ++zeroRun;
        }
        while (position + zeroRun < count && zeroRun < 138 && lengths[offset + position + zeroRun] == 0);
        // Runs of one or two zeros stay literal zeros.
        if (zeroRun < 3)
        {
          if (zeroRun >= 1)
            output.Add(0);
          if (zeroRun >= 2)
            output.Add(0);
        }
        else if (zeroRun < 11)
        {
          // Runs of 3 to 10 zeros become 17 and run minus 3, e.g. 7 zeros gives 17, 4.
          output.Add(17);
          output.Add(zeroRun - 3);
        }
        else
        {
          // Runs of 11 to 138 zeros become 18 and run minus 11.
          output.Add(18);
          output.Add(zeroRun - 11);
        }
        position += zeroRun;
      }
      else
      {
        int value = lengths[offset + position++];
        output.Add(value);
        int repeatCount = 0;
        while (position + repeatCount < count && repeatCount < 6 && lengths[offset + position + repeatCount] == value)
          ++repeatCount;
        // Three to six further copies become 16 and count minus 3; fewer are emitted as literals
        // later.
        if (repeatCount >= 3)
        {
          output.Add(16);
          output.Add(repeatCount - 3);
          position += repeatCount;
        }
      }
    }
    return output.ToArray();
  }
}

internal sealed partial class DeflateDecoder
{
	public sealed partial class BlockReader
	{
		/// <summary>
		/// Decodes count code lengths through the tree, expanding run symbols 16 to 18; skipped
		/// entries stay zero from array creation.
		/// </summary>
		private static int[] ReadCodeLengths(BitReader reader, ScanNode tree, int count)
		{
			int[] lengths = new int[count];
			for (int index = 0; index < count; index++)
			{
				int symbol = Descend(reader, tree);
				if (symbol < 16)
				{
					lengths[index] = symbol;
				}
				else if (symbol == 16)
				{
					// Two extra bits give 3 to 6 copies of the previous length, so bits 2 give 5.
					int repeat = reader.ReadBits(2) + 3;
					if (index == 0 || repeat > count - index)
					{
						throw new System.IO.InvalidDataException("Invalid repeat in code length table.");
					}
					for (int offset = 0; offset < repeat; offset++)
					{
						lengths[index + offset] = lengths[index - 1];
					}
					// One less than repeat, since the loop increment adds the last step.
					index += repeat - 1;
				}
				else if (symbol == 17)
				{
					int zeros = reader.ReadBits(3) + 3;
					index += zeros - 1;
				}
				else if (symbol == 18)
				{
					// Seven extra bits give 11 to 138 zeros.
					int zeros = reader.ReadBits(7) + 11;
					index += zeros - 1;
				}
			}
			return lengths;
		}
	}
}

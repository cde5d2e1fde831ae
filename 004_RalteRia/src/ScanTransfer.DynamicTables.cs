internal sealed partial class ScanTransfer
{
	public sealed partial class BlockReader
	{
		/// <summary>
		/// Reads a DEFLATE dynamic-block header and builds the literal and distance tables from one
		/// shared length sequence.
		/// </summary>
		private void ReadDynamicTables(BitReader reader, out Dimensions[] literalTable, out Dimensions[] distanceTable)
		{
			// These fields are stored as offsets, giving 257-288 literal codes, 1-32 distance
			// codes and 4-19 code-length entries.
			int literalCount = reader.ReadBits(5) + 257;
			int distanceCount = reader.ReadBits(5) + 1;
			int codeLengthCount = reader.ReadBits(4) + 4;
			int[] codeLengths = new int[19];
			int[] order = ArrayMerging.FirstTable;
			// Lengths arrive in FirstTable's permuted order, and any slot not read stays zero.
			for (int index = 0; index < codeLengthCount; index++)
			{
				codeLengths[order[index]] = reader.ReadBits(3);
			}
			TreeNode4 tree = ArrayMerging.hh(ArrayMerging.CreateSlots(codeLengths));
			// Literal and distance lengths are decoded as one sequence, then split at
			// literalCount.
			int[] lengths = DecodeValues(reader, tree, literalCount + distanceCount);
			literalTable = new Dimensions[literalCount];
			for (int index = 0; index < literalCount; index++)
			{
				literalTable[index].Height = lengths[index];
			}
			ArrayMerging.BuildCodeTables(literalTable);
			distanceTable = new Dimensions[distanceCount];
			for (int index = 0; index < distanceCount; index++)
			{
				distanceTable[index].Height = lengths[index + literalCount];
			}
			ArrayMerging.BuildCodeTables(distanceTable);
		}
	}
}

internal sealed partial class ScanTransfer
{
	public sealed partial class BlockReader
	{
		public int ReadBlock(byte[] buffer, int offset, int count)
		{
			if (count == 0 || BlockReader.hasPendingValue)
			{
				return 0;
			}
			int total = 0;
			while (total < count)
			{
				while (BlockReader.bufferIndex < 0 && !BlockReader.hasPendingValue)
				{
					// A false Validate result sets hasPendingValue, ending this loop and later
					// reads; a negative bufferIndex means the current block is used up.
					BlockReader.hasPendingValue = !this.Validate();
				}
				if (BlockReader.hasPendingValue)
				{
					break;
				}
				int read = this.ReadBytes(buffer, offset + total, count - total);
				if (read > 0)
				{
					total += read;
				}
				else
				{
					// A zero read marks the block exhausted so the next pass refills.
					BlockReader.bufferIndex = -1;
				}
			}
			return total;
		}

		private static int bufferIndex;

		private static bool hasPendingValue;
	}
}

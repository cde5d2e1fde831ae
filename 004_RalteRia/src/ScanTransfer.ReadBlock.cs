internal sealed partial class ScanTransfer
{
	public sealed partial class BlockReader
	{
		public int ReadBlock(byte[] buffer, int offset, int count)
		{
			// Returns zero when nothing is asked for, or when an earlier failed Validate left
			// hasPendingValue set.
			if (count == 0 || this.hasPendingValue)
			{
				return 0;
			}
			int total = 0;
			while (total < count)
			{
				// A negative bufferIndex means no current block; Validate is retried until one
				// exists or it returns false.
				while (this.bufferIndex < 0 && !this.hasPendingValue)
				{
					this.hasPendingValue = !this.Validate();
				}
				if (this.hasPendingValue)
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
					// A zero read marks the block as used up, so the next pass calls Validate
					// again.
					this.bufferIndex = -1;
				}
			}
			return total;
		}
	}
}

/*
 * Copies bytes from a circular buffer, starting a given distance behind the write position and
 * wrapping from the buffer's end to its start when needed.
 */
using System;

internal sealed partial class ScanTransfer
{
	private sealed partial class ChunkCopier
	{
		internal byte[] ReadBytes(int distance, int length)
		{
			byte[] result = new byte[length];
			if (writePosition >= distance)
			{
				Array.Copy(buffer, writePosition - distance, result, 0, length);
				return result;
			}
			// Count of bytes from the start to the buffer's end. For example, with Size 8,
			// writePosition 2, distance 5 and length 4, tailLength is 3, so buffer[5..7] is
			// copied, then buffer[0].
			int tailLength = distance - writePosition;
			if (tailLength >= length)
			{
				Array.Copy(buffer, Size - tailLength, result, 0, length);
			}
			else
			{
				Array.Copy(buffer, Size - tailLength, result, 0, tailLength);
				Array.Copy(buffer, 0, result, tailLength, length - tailLength);
			}
			return result;
		}
	}
}

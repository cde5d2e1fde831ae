/*
 * Copies input into output in 81920-byte blocks read through a reader.
 */
using System.IO;

internal sealed partial class ScanTransfer
{
	public static void CopyStream(Stream input, Stream output)
	{
		byte[] buffer = new byte[81920];
		BlockReader reader = new BlockReader(input);
		int num;
		// Stops once the reader returns zero or a negative count.
		while ((num = reader.ReadBlock(buffer, 0, buffer.Length)) > 0)
		{
			output.Write(buffer, 0, num);
		}
	}
}

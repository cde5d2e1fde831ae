/*
 * Holds the state of a reader that reads a stream through a BitReader. The constructor sets only
 * that source, so every other field keeps its initializer or default.
 */
using System.IO;

internal sealed partial class ScanTransfer
{
		public sealed partial class BlockReader
	{
				private BitReader source;


				private ChunkCopier buffer = new ChunkCopier(32769);


				private int bufferIndex = -1;


				private int bufferLimit = -1;


				private NodePair3 current;


				private bool isEmpty;


				private int bitCount;


				private long position;


				private long endOffset;


				private bool hasPendingValue;


				private int pendingValue;


				private bool isClosed;

		public BlockReader(Stream a)
    {
      this.source = new BitReader(a);
    }
  }
}

/*
 * Copies one stream into another by pulling data through an Accumulator built over the source, not
 * the source itself, and writing each chunk as it comes.
 */
using System.IO;

internal sealed partial class StreamCopier
{
    public static void CopyStream(Stream source, Stream destination)
    {
        byte[] buffer = new byte[81920];
        StreamCopier.Accumulator reader = new StreamCopier.Accumulator(source);
        while (true)
        {
            int read = reader.Read(buffer, 0, buffer.Length);
            // A count of zero or less ends the copy; otherwise only the first read bytes of the
            // buffer are written.
            if (read <= 0)
            {
                break;
            }
            destination.Write(buffer, 0, read);
        }
    }

    public StreamCopier()
    {
    }

    public sealed partial class Accumulator
    {
        private StreamCopier.BitReader input;
        private Tracker header;
        private bool hasPending;
        private int bitCount;
        private long elapsedTicks;
        private long endPosition;
        private bool isFinished;
        private int pendingCount;
        private bool isDone;
        private StreamCopier.SlidingWindow Buffers = new StreamCopier.SlidingWindow(32769);
        private int endMarker = -1;
        private int Partition = -1;

        public Accumulator(Stream source)
        {
            // The constructor only wraps the source in a BitReader.
            input = new StreamCopier.BitReader(source);
        }
    }
}

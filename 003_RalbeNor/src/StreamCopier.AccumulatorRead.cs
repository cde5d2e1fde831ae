internal sealed partial class StreamCopier
{
    public sealed partial class Accumulator
    {
        /// <summary>
        /// Once set, every later Read returns 0 at once.
        /// </summary>
        private bool isFinished;
        private int endMarker;

        /// <summary>
        /// Keeps reading across sections until count bytes are filled, so it returns fewer only
        /// after Prepare returns false.
        /// </summary>
        public int Read(byte[] buffer, int offset, int count)
        {
            if (count == 0 || this.isFinished)
            {
                return 0;
            }
            int total = 0;
            while (total < count)
            {
                // A negative endMarker means no section is ready, so Prepare is retried until
                // endMarker is non-negative or Prepare returns false.
                while (this.endMarker < 0 && !this.isFinished)
                {
                    this.isFinished = !this.Prepare();
                }
                if (this.isFinished)
                {
                    return total;
                }
                int read = this.ReadBytes(buffer, offset + total, count - total);
                if (read > 0)
                {
                    total += read;
                }
                else
                {
                    // A zero or negative read ends the current section, and -1 makes the inner
                    // loop prepare the next one.
                    this.endMarker = -1;
                }
            }
            return total;
        }
    }
}

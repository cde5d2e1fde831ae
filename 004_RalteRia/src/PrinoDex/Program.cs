/*
 * Plain data holders for a counted array, a range with bounds, step, default and current values,
 * and a single value with current and default; every SIValue field starts as a new instance.
 */
namespace PrinoDex
{
    public class SIArray
    {
        /// <summary>
        /// Nothing here ties this count to items, so callers must keep them consistent.
        /// </summary>
        public int numItems;

        public SIValue items = new SIValue();
    }

    public class SIRange
    {
        public SIValue minimum = new SIValue();
        public SIValue maximum = new SIValue();
        public SIValue stepSize = new SIValue();

        public SIValue def = new SIValue();

        public SIValue current = new SIValue();
    }

    public class SISingle
    {
        public SIValue current = new SIValue();

        public SIValue def = new SIValue();
    }
}

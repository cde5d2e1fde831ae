namespace RalteRia
{
    /// <summary>
    /// Describes one scanner driver source found on the computer.
    /// </summary>
    public class TwainSourceInfo
    {
        /// <summary>
        /// Gets or sets the internal code name of the data source.
        /// </summary>
        public string Source { get; set; }

        /// <summary>
        /// Gets or sets the name of the data source as registred in the system.
        /// </summary>
        public string SourceName { get; set; }

        /// <summary>
        /// Gets or sets the name of the data source manufacturer as registred in the system.
        /// </summary>
        public string Manufacturer { get; set; }

        /// <summary>
        /// Translates a raw driver status code into the application's own code. Only the seven
        /// listed codes are mapped; any other input, including zero and negatives, returns -1.
        /// </summary>
        internal static int MapStateCode(int code)
        {
            switch (code)
            {
                case 31:
                    return 2;
                case 32:
                    return 6;
                case 38:
                    return 56;
                case 39:
                    return 60;
                case 43:
                    return -10;
                case 47:
                    return 14;
                case 49:
                    return -12;
                // Unrecognised codes collapse to -1, so callers cannot recover the original value.
                default:
                    return -1;
            }
        }
    }
}

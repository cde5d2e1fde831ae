namespace PelneBex
{
    #region Class SearchWildCard
    /// <summary>
    /// Constants for Lucene.NET search wildcards.
    /// </summary>
    public class SearchWildCard
    {
        // Matches all
        public const string SEARCH_MATCH_ALL_WILDCARD = "*:*";
        // Matches any sequence of characters (including none)
        public const string SEARCH_MATCH_ANY_SEQUENCE_WILDCARD = "*";
    }
    #endregion
}

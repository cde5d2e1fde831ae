using System.ComponentModel.DataAnnotations;

namespace PelneBex
{
    /// <summary>
    /// Values start at 1, so a default of zero matches no search category.
    /// </summary>
    public enum IndexSearchType
    {
        BizCard = 1,
        ScanHistory = 2,
        IDCard = 3,
        IDCardActivity = 4,
        IDCardEntries = 5
    }

    public enum SortOption
    {
        MostRecent,
        Oldest,
        Location,
        DateRange,
        NameZToA,
        NameAToZ
    }

    /// <summary>
    /// Document Scanner History
    /// </summary>
    public class SearchModelScanHistory
    {
        public string Id { get; set; } = string.Empty;
        /// <summary>
        /// Fixed to the enum name so index queries can filter on this category; the private setter
        /// keeps callers from retagging it.
        /// </summary>
        public string SearchType { private set; get; } = IndexSearchType.ScanHistory.ToString();
        public DateTime CreationDate { get; set; }
        public string FileName { get; set; } = string.Empty;
        public string FileContent { get; set; } = string.Empty;
        public string FileSize { get; set; } = string.Empty;
        public string Destination { get; set; } = string.Empty;
        public int Pages { get; set; } = 0;
        public string FilePath { get; set; } = string.Empty;
        public string DocumentTag { get; set; } = string.Empty;
        public string FileType { get; set; } = string.Empty;
        public string CloudFilePath { get; set; } = string.Empty;
    }

    /// <summary>
    /// defines table IDActivity - holds the ID Card UserActivity
    /// </summary>
    public class IDActivity
    {
        public string IDActivityGuid { get; set; } = string.Empty;
        /// <summary>
        /// Tags every activity record with the IDCardActivity category name when indexed.
        /// </summary>
        public string SearchType { private set; get; } = IndexSearchType.IDCardActivity.ToString();
        /// <summary>
        /// Dates are held as text, so they sort and compare as strings, not as dates.
        /// </summary>
        public string ActivityCreatedDate { get; set; } = string.Empty;
        public string ActivityLog { get; set; } = string.Empty;
        public string ActivityExpiryTime { get; set; } = string.Empty;
        public string ActivityNote { get; set; } = string.Empty;
        public string IDActivityDD { get; set; } = string.Empty;
        public string ActivityType { get; set; } = string.Empty;
    }

    /// <summary>
    /// Defines table IDLogEntry - Holds the Log Entries for the Logged In User
    /// </summary>
    public class SearchModelLogEntry
    {
        /// <summary>
        /// The null-forgiving initialisers leave every field null until set, so indexing code must
        /// allow null values.
        /// </summary>
        public string? Id { get; set; } = null!;
        public string Entry { get; set; } = null!;
        public string DateTime { get; set; } = null!;
        public string Station { get; set; } = null!;
        public string Operator { get; set; } = null!;
        public string Check { get; set; } = null!;
        public string IDVerificationStatus { get; set; } = null!;
        public string IDMatchStatus { get; set; } = null!;
        public string Input { get; set; } = null!;
        /// <summary>
        /// Unlike the other models this setter is public, so a caller can overwrite the category.
        /// </summary>
        public string SearchType { get; set; } = IndexSearchType.IDCardEntries.ToString();
    }
}

/*
 * Defines the record shapes that are stored in and read back from a search index, plus enums for
 * choosing an index, a sort order and a record category. Each record class carries a SearchType
 * string preset to its category's number from SearchType, so the category travels with the record
 * as text without callers setting it. Most fields default to empty strings, so unset values are
 * stored as blanks; the log-entry record starts its fields as null instead. IndexSearchType
 * numbers start at 1 and SearchType numbers start at 0, so the same category name gives different
 * numbers in the two enums.
 */
using System.ComponentModel.DataAnnotations;

namespace PelneBex
{
    /// <summary>
    /// Explicitly numbered from 1, so the default value 0 matches no member.
    /// </summary>
    public enum IndexSearchType
    {
        BizCard = 1,
        ScanHistory = 2,
        IDCard = 3,
        IDCardActivity = 4,
        IDCardEntries = 5
    }

    /// <summary>
    /// Members carry implicit values 0 through 8 in declaration order. Inserting a member shifts
    /// the numbers of every member after it.
    /// </summary>
    public enum SortOption
    {
        MostRecent,
        Oldest,
        Location,
        DateRange,
        NameZToA,
        NameAToZ,
        Ascending,
        Date,
        SortById
    }

    /// <summary>
    /// Index searches filter on a record's category as this enum's number in text form.
    /// </summary>
    public enum SearchType
    {
        /// <summary>
        /// Implicitly 0, so a business-card record is tagged "0". The rest follow as 1 through 4;
        /// for example, LogEntry gives "4". Reordering these members changes the tag new records
        /// get, so it would no longer match records tagged under the old order.
        /// </summary>
        BizCardContact,
        ScanHistory,
        IDCard,
        IDVerificationActivity,
        LogEntry
    }

    /// <summary>
    /// Document Scanner History
    /// </summary>
    public class SearchModelScanHistory
    {
        public string Id { get; set; } = string.Empty;
        /// <summary>
        /// Fixed to the category's number, the term index queries filter on; the private setter
        /// keeps callers from retagging it.
        /// </summary>
        public string SearchType { private set; get; } = ((int)PelneBex.SearchType.ScanHistory).ToString();
        /// <summary>
        /// The only typed date among these records; every other record holds its dates as strings.
        /// </summary>
        public DateTime CreationDate { get; set; }
        public string FileName { get; set; } = string.Empty;
        public string FileContent { get; set; } = string.Empty;
        public string FileSize { get; set; } = string.Empty;
        public string Destination { get; set; } = string.Empty;
        /// <summary>
        /// Starts at 0 until the page count is set.
        /// </summary>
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
        /// Tags every activity record with the activity category's number when indexed.
        /// </summary>
        public string SearchType { private set; get; } = ((int)PelneBex.SearchType.IDVerificationActivity).ToString();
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
        /// Id is declared nullable, and every field here starts as null through null!. That
        /// silences the non-nullable warning without supplying a value, so readers must expect null
        /// until a field is set.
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
        /// Unlike the other records, this tag has a public setter, so callers can overwrite it. By
        /// default it is "4".
        /// </summary>
        public string SearchType { get; set; } = ((int)PelneBex.SearchType.LogEntry).ToString();
    }

    /// <summary>
    /// Business-card contact as indexed and found again
    /// </summary>
    public class SearchModelBizCardContact
    {
        public string Id { get; set; } = string.Empty;
        /// <summary>
        /// Preset to "0", the business-card category number.
        /// </summary>
        public string SearchType { private set; get; } = ((int)PelneBex.SearchType.BizCardContact).ToString();
        public string FirstName { get; set; } = string.Empty;
        public string LastName { get; set; } = string.Empty;
        public string CreatedDate { get; set; } = string.Empty;
        public string MobilePhone { get; set; } = string.Empty;
        public string Company { get; set; } = string.Empty;
        public string Notes { get; set; } = string.Empty;
        public string Address { get; set; } = string.Empty;
        public string PathFront { get; set; } = string.Empty;
        public string PathBack { get; set; } = string.Empty;
        public string Fax { get; set; } = string.Empty;
        public string Email { get; set; } = string.Empty;
        public string Website { get; set; } = string.Empty;
        public string OfficePhone { get; set; } = string.Empty;
        public string Title { get; set; } = string.Empty;
    }

    /// <summary>
    /// ID card as indexed and found again; DD is its key
    /// </summary>
    public class SearchModelIDCard
    {
        /// <summary>
        /// Preset to "2". This record has no Id property.
        /// </summary>
        public string SearchType { private set; get; } = ((int)PelneBex.SearchType.IDCard).ToString();
        public string FirstName { get; set; } = string.Empty;
        public string LastName { get; set; } = string.Empty;
        public string Status { get; set; } = string.Empty;
        public string DOB { get; set; } = string.Empty;
        public string Address { get; set; } = string.Empty;
        public string State { get; set; } = string.Empty;
        public string Zip { get; set; } = string.Empty;
        public string LIC { get; set; } = string.Empty;
        public string Expiration { get; set; } = string.Empty;
        public string PortraitImagePath { get; set; } = string.Empty;
        public string FullIDImageFrontPath { get; set; } = string.Empty;
        public string FullIDImageBackPath { get; set; } = string.Empty;
        public string Sex { get; set; } = string.Empty;
        public string Height { get; set; } = string.Empty;
        public string Weight { get; set; } = string.Empty;
        public string Eyes { get; set; } = string.Empty;
        public string HairColor { get; set; } = string.Empty;
        public string Class { get; set; } = string.Empty;
        public string ClassEnd { get; set; } = string.Empty;
        public string Rest { get; set; } = string.Empty;
        public string Iss { get; set; } = string.Empty;
        public string City { get; set; } = string.Empty;
        /// <summary>
        /// The record's only identifying field, so leaving it empty gives the record no key.
        /// </summary>
        public string DD { get; set; } = string.Empty;
        public string Scans { get; set; } = string.Empty;
        public string Incidents { get; set; } = string.Empty;
        public string LastVisit { get; set; } = string.Empty;
        public string ReasonForBan { get; set; } = string.Empty;
        public string BanDuration { get; set; } = string.Empty;
        public string CreatedDate { get; set; } = string.Empty;
        public string AdditionalNotes { get; set; } = string.Empty;
        public string CustomAlertMessage { get; set; } = string.Empty;
    }
}

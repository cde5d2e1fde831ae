/*
 * Holds shared string constants: lowercase file extensions that each carry a leading dot, and
 * upper-case field name strings.
 */
namespace PelneBex
{
    /// <summary>
    /// Constants used in the solution
    /// </summary>
    class Constants
    {
        #region Constants array for filtering files
        /// <summary>
        /// Each extension includes its dot, so a direct string comparison matches only an extension
        /// written the same way, such as ".pdf" but not "pdf" or ".PDF".
        /// </summary>
        public const string EXT_PDF=".pdf";
        public const string EXT_XLS=".xls";
        public const string EXT_XLSX=".xlsx";
        public const string EXT_DOC=".doc";
        public const string EXT_DOCX=".docx";
        public const string EXT_TXT=".txt";
        public const string EXT_JPG=".jpg";
        public const string EXT_TIF=".tif";
        public const string EXT_CSV = ".csv";
        public const string FIELD_LENGTH = "LENGTH";
        public const string FIELD_TAG = "TAG";
        public const string FIELD_FILENAME= "FILENAME";
        public const string FIELD_LINETEXT= "LINETEXT";
        /// <summary>
        /// The value is FILETEXT, not FILECONTENT, so lookups should use this constant rather than
        /// its name.
        /// </summary>
        public const string FIELD_FILECONTENT = "FILETEXT";
        #endregion

    }
}

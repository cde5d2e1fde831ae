/*
 * Two plain data holders: ScanPageSize pairs a display name with a PageSize value, and
 * ScannerSourceInfo pairs a source identifier with its name.
 */
namespace PrinoDex
{
    public class ScanPageSize
    {
        private string name;
        private PageSize pageSize;

        /// <summary>
        /// The setter stores any value without checks, so null, empty or duplicate names are kept
        /// as given.
        /// </summary>
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        public PageSize PageSize
        {
            get
            {
                return this.pageSize;
            }
            set
            {
                this.pageSize = value;
            }
        }
    }

    public class ScannerSourceInfo
    {
        private string source;
        private string sourceName;
        /// <summary>
        /// Source and SourceName are set independently and nothing ties one to the other, so
        /// callers must keep the pair consistent themselves.
        /// </summary>
        public string Source
        {
            get
            {
                return this.source;
            }
            set
            {
                this.source = value;
            }
        }

        public string SourceName
        {
            get
            {
                return this.sourceName;
            }
            set
            {
                this.sourceName = value;
            }
        }
    }
}

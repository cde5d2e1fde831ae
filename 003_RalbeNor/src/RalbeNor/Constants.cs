/*
 * Gathers five CSV file names as const strings, so each name is defined once and compiled into
 * every place that uses it.
 */
namespace RalbeNor
{
    public class Constants
    {
        public const string JOB_TITLES_CSV = "jobtitles.csv";
        public const string NAMES_CSV = "names.csv";
        public const string COMPANIES_CSV = "companies.csv";
        public const string PRIMARY_COMPANY_WORDS_CSV = "primary_company_words.csv";
        public const string PRIMARY_TITLE_WORDS_CSV = "primary_title_words.csv";
    }
}

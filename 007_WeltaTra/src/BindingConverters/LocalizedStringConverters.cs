using WeltaTra.Constants;
using WeltaTra.Models;

namespace WeltaTra.BindingConverters
{
    /// <summary>
    /// The display texts of the profile and ID setting choices.
    /// </summary>
    public static class DateFormatToLocalizedStringConverter
    {
        public static string Convert(DateFormatType value) => value switch
        {
            DateFormatType.MM_DD_YYYY_HH_MM => WeltaTraConstants.LBL_MM_DD_YYYY_HH_MM,
            DateFormatType.MM_DD_YYYY => WeltaTraConstants.LBL_MM_DD_YYYY,
            DateFormatType.DD_MM_YYYY_HH_MM => WeltaTraConstants.LBL_DD_MM_YYYY_HH_MM,
            DateFormatType.DD_MM_YYYY => WeltaTraConstants.LBL_DD_MM_YYYY,
            DateFormatType.YYYY_MM_DD_HH_MM_SS => WeltaTraConstants.LBL_YYYY_MM_DD_HH_MM_SS,
            DateFormatType.MM_DD_YYYY_HH_MM_SS => WeltaTraConstants.LBL_MM_DD_YYYY_HH_MM_SS,
            DateFormatType.DD_MM_YYYY_HH_MM_SS => WeltaTraConstants.LBL_DD_MM_YYYY_HH_MM_SS,
            _ => value.ToString(),
        };
    }

    public static class NameFormatTypeToLocalizedStringConverter
    {
        public static string Convert(NameFormatType value) => value switch
        {
            NameFormatType.FIRST_LAST => WeltaTraConstants.FIRST_LAST,
            NameFormatType.LAST_FIRST => WeltaTraConstants.LAST_FIRST,
            _ => value.ToString(),
        };
    }

    public static class FileNameTypeToLocalizedStringConverter
    {
        public static string Convert(FileNameType value) => value switch
        {
            FileNameType.DATE_TIME => WeltaTraConstants.ENABLE_TIME_STAMP,
            FileNameType.Numeric => WeltaTraConstants.NUMERIC,
            FileNameType.ID_NAME => WeltaTraConstants.ID_NAME,
            _ => value.ToString(),
        };
    }

    public static class AgeRequirementToLocalizedStringConverter
    {
        public static string Convert(AgeRequirement value) => value switch
        {
            AgeRequirement.TwentyOneOrOlder => "21+",
            AgeRequirement.EighteenOrOlder => "18+",
            _ => value.ToString(),
        };
    }

    public static class DataRetentionPeriodToLocalizedStringConverter
    {
        public static string Convert(DataRetentionPeriod value) => value switch
        {
            DataRetentionPeriod.Forever => WeltaTraConstants.LBL_PERMANENT,
            DataRetentionPeriod.ThirtyDays => WeltaTraConstants.LBL_30_DAYS,
            DataRetentionPeriod.SevenDays => "7 Days",
            DataRetentionPeriod.SessionOnly => "Session only",
            _ => value.ToString(),
        };
    }

    /// <summary>
    /// Reaches the main page from code that has no view of its own.
    /// </summary>
    public static class VisibilityMapConverter
    {
        public static MainPage Main => MainPage.MainPage2;
    }
}

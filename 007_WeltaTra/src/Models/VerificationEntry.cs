/*
 * Describes one verification log row and derives display text and colors from its two status enums
 * for binding. The string fields are stored as given. The computed properties have no setters and
 * are worked out again on every read, so changing a status changes what they return, though this
 * class raises no change notification itself.
 */
using WeltaTra.Core;
using Microsoft.Maui.Graphics;

namespace WeltaTra.Models
{
    public class VerificationEntry
    {
        public string Entry { get; set; }
        /// <summary>
        /// Kept as a string, so no date parsing or formatting happens in this class.
        /// </summary>
        public string DateTime { get; set; }
        public string Station { get; set; }
        public string Operator { get; set; }
        public string Check { get; set; }
        public IDVerificationStatus IDVerificationStatus { get; set; }
        public IDMatchStatus IDMatchStatus { get; set; }
        public string Input { get; set; }

        // Computed properties for UI binding (follows MVVM pattern)
        public string Result => IDVerificationStatus switch
        {
            IDVerificationStatus.Approved => "Approved",
            IDVerificationStatus.UnderAge => "Under Age",
            IDVerificationStatus.Expired => "Expired",
            IDVerificationStatus.Timeout => "Timeout",
            _ => "Timeout"
        };

        /// <summary>
        /// Every named status gives the same background, and only an unlisted value gives
        /// transparent, while Result above maps unlisted values to "Timeout".
        /// </summary>
        public Color ResultBackgroundColor => IDVerificationStatus switch
        {
            IDVerificationStatus.Approved => Color.FromArgb("#EDFFF2"),
            IDVerificationStatus.UnderAge => Color.FromArgb("#EDFFF2"),
            IDVerificationStatus.Expired => Color.FromArgb("#EDFFF2"),
            IDVerificationStatus.Timeout => Color.FromArgb("#EDFFF2"),
            _ => Colors.Transparent
        };

        /// <summary>
        /// Approved gets one text color, the other three named statuses share another, and anything
        /// unlisted gets a third.
        /// </summary>
        public Color ResultTextColor => IDVerificationStatus switch
        {
            IDVerificationStatus.Approved => Color.FromArgb("#167F00"),
            IDVerificationStatus.UnderAge => Color.FromArgb("#DB0000"),
            IDVerificationStatus.Expired => Color.FromArgb("#DB0000"),
            IDVerificationStatus.Timeout => Color.FromArgb("#DB0000"),
            _ => Color.FromArgb("#FFFFFF")
        };

        /// <summary>
        /// Any value other than Match or NotMatch falls to the third color.
        /// </summary>
        public Color IDMatchResultColor => IDMatchStatus switch
        {
            IDMatchStatus.Match => Color.FromArgb("#EDFFF2"),
            IDMatchStatus.NotMatch => Color.FromArgb("#FFEDED"),
            _ => Color.FromArgb("#EBBD00")
        };

        /// <summary>
        /// Match and NotMatch use localized labels, but the fallback "Not Checked" is a fixed
        /// English literal.
        /// </summary>
        public string IDMatchResult => IDMatchStatus switch
        {
            IDMatchStatus.Match => LanguageResourceManager.LBL_ID_MATCH_STATUS_MATCH,
            IDMatchStatus.NotMatch => LanguageResourceManager.LBL_ID_MATCH_STATUS_NOT_MATCH,
            _ => "Not Checked"
        };
    }
}

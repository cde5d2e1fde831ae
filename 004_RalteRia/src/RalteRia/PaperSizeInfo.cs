/*
 * Holds one paper size entry, pairing a ScanLayout with a display name and a TWAIN value; all
 * three properties stay settable after construction.
 */
namespace RalteRia
{
    // <summary>
    // 用紙サイズ情報を保持するクラス
    // </summary>
    public class PaperSizeInfo
    {
        public ScanLayout LayoutID { get; set; }
        public string DisplayName { get; set; }
        public string TwainValue { get; set; }

        /// <summary>
        /// If twainValue is omitted, TwainValue is an empty string rather than null.
        /// </summary>
        public PaperSizeInfo(ScanLayout layoutID, string displayName, string twainValue = "")
        {
            LayoutID = layoutID;
            DisplayName = displayName;
            TwainValue = twainValue;
        }
    }
}

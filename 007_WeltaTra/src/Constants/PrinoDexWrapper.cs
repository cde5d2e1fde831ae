namespace WeltaTra.Models;

// The scan-screen indicator images ScanViewModel shows for the feed, ID-card and business-card steps.
public class PrinoDexWrapper
{
    public class UrlReferenceConstants
    {
        public const string URL_ICON_BIZSCAN_1 = "icon_bizscan_1.png";
        public const string URL_ICON_BIZSCAN_2 = "icon_bizscan_2.png";
        public const string URL_ICON_BIZSCAN_3 = "icon_bizscan_3.png";
        public const string URL_ICON_BIZSCAN_DUPLEX_1 = "icon_bizscan_duplex_1.png";
        public const string URL_ICON_BIZSCAN_FEED_1 = "icon_bizscan_feed_1.png";
        public const string URL_ICON_BIZSCAN_FRONT_DISABLE = "icon_bizscan_front_disable.png";
        public const string URL_ICON_ID_BACK_DISABLE = "icon_id_back_disable.png";
        public const string URL_ICON_ID_BACK_SCAN = "icon_id_back_scan.png";
        public const string URL_ICON_ID_FRONT_DISABLE = "icon_id_front_disable.png";
        public const string URL_ICON_ID_FRONT_SCAN = "icon_id_front_scan.png";
    }
}

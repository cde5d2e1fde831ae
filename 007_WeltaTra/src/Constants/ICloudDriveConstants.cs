/*
 * Two iCloud path segments, each ending in a slash so they can be joined directly.
 */
namespace WeltaTra.Constants
{
    public class ICloudDriveConstants
    {
        // iCloud Drive service paths
        public const string ICLOUD_SERVICE_DRIVE_PATH = "com~apple~CloudDocs/";
        public const string ICLOUD_SERVICE_ICLOUD_PATH = "iCloud~AmbitScanX/";
    }
}

/*
 * Holds one usage-analytics report as a plain data object: identity and version fields, the
 * reporting period, the platform, licence state, and many counters for scans, export destinations,
 * ID-card work, file formats, page edits and webhooks. It has no behaviour beyond its constructor,
 * so other code must fill and read the properties. The constructor sets the identity, platform and
 * date fields and makes every string non-null. All counters start at zero and all flags at false
 * by the usual C# defaults.
 */
using System;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Storage;
using J2N.Collections.Generic;
using J2N.Collections.Generic.Extensions;


namespace WeltaTra.Models
{
    public class AppAnalytics {
    
        public string ReportId { get; set; }

        public string AnonymousId { get; set; } 
        public string AppId { get; set; }

        public string AppVersion { get; set; }

        public DateTime ReportStartDate { get; set; }
        public DateTime ReportEndDate { get; set; }
        /// <summary>
        /// A double, so the gap since the last upload can hold a fraction of a day.
        /// </summary>
        public double DaysSinceLastUpload { get; set; }
        public int AppLaunchesSinceLastUpload { get; set; }

        public string OsName { get; set; }
        public string OsVersion { get; set; }

        public bool BusinessCardLicenseActive { get; set; }
        public bool IdLicenseActive { get; set; }
        public string LicenseExpiryDate { get; set; }
        public string DocumentLicenseExpiryDate { get; set; }

        public int ScanSessions { get; set; }
        public int TotalScans { get; set; }

        /// <summary>
        /// Kept as one string rather than a collection, and the constructor starts it empty, not
        /// null.
        /// </summary>
        public string ScannersUsed { get; set; }

        public int ProfilesUsed { get; set; }

        public int DocumentDestinationLocalFile { get; set; }
        public int DocumentDestinationGoogleDrive { get; set; }
        public int DocumentDestinationSharePoint { get; set; }
        public int DocumentDestinationOneDrive { get; set; }
        public int DocumentDestinationDropbox { get; set; }
        public int DocumentDestinationEmail { get; set; }
        public int BizCardDestinationContacts { get; set; }
        public int BizCardDestinationCsvExcel { get; set; }
        public int BizCardDestinationOutlookClassic { get; set; }
        public int BizCardDestinationMicrosoft365 { get; set; }
        public int BizCardDestinationSalesforce { get; set; }
        public int BizCardDestinationGoogle { get; set; }
        public int BizLicenseMoreInfoCount { get; set; }
        public int BizLicenseVCardQRCode { get; set; }
        public int BizCardTotal { get; set; }
        public int BizCardAIEnabled { get; set; }

        public int TotalIdScans { get; set; }
        public int IDCardDestionationLocal { get; set; }
        public int IDCardDestionationCsv { get; set; }
        public int IdLicenseMoreInfoCount { get; set; }
        public int PrintTemplate1Count { get; set; }
        public int PrintTemplate2Count { get; set; }
        public int PrintTemplate3Count { get; set; }
        public int PrintTemplate4Count { get; set; }
        public int PrintTemplate5Count { get; set; }
        public int HhbarcodeScannedTotalCount { get; set; }
        public int TotalIdCardPrints { get; set; }
        public int TotalIdAgeCheckScan { get; set; }

        public int DOCXCount { get; set; }
        public int XLSXCount { get; set; }
        public int PdfCount { get; set; }
        public int JpegCount { get; set; }
        public int TiffCount { get; set; }
        public int BmpCount { get; set; }
        public int SearchablePdfCount { get; set; }
        public int SearchBarUsed { get; set; }
        public int FileNameChanges { get; set; }

        public bool AutoUpdate { get; set; }

        /// <summary>
        /// Insertion-ordered set: adding profile 3, then 7, then 3 again leaves two entries in the
        /// order 3, 7.
        /// </summary>
        public LinkedHashSet<int> UniqueProfiles { get; set; }

        public int ScansEnabled { get; set; }

        public int AddPages { get; set; }

        public int DeletePage { get; set; }

        public int Rotate { get; set; }

        public int ZapierGoogleDriveWebhookUsed { get; set; }
        public int ZapierBusinessCardWebhookUsed { get; set; }
        public int ZapierIdWebhookUsed { get; set; }
        public int ZapierSharepointWebhookUsed { get; set; }
        public int ZapierOneDriveWebhookUsed { get; set; }
        public int ZapierDropboxWebhookUsed { get; set; }

        /// <summary>
        /// Only these fields get explicit start values, so a new report can be filled in without
        /// null checks on these strings or the set.
        /// </summary>
        public AppAnalytics()
        {
            // A fresh GUID per instance gives every report its own id in the standard hyphenated
            // text form.
            ReportId = Guid.NewGuid().ToString();
            AnonymousId = "";
            AppId = "";
            AppVersion = "V2.0.2";
            // Both dates come from separate DateTime.Now reads in local time, so the end may be a
            // few ticks after the start.
            ReportStartDate = DateTime.Now;
            ReportEndDate = DateTime.Now;
            // Only MacCatalyst is checked: every other platform, Android or iOS included, is
            // recorded as "Windows".
            OsName = DeviceInfo.Platform == DevicePlatform.MacCatalyst ? "MacCatalyst" : "Windows";
            // Falls back to an empty string if the platform reports no version text.
            OsVersion = DeviceInfo.VersionString ?? "";
            ScannersUsed = "";
            UniqueProfiles = new LinkedHashSet<int>();
        }
    }
}

/*
 * Collects anonymous usage counters in the shared GlobalSettings.AppAnalytics object and
 * periodically posts them to a remote analytics endpoint. The Update methods only add to fields of
 * that object in memory, and none of them saves it. UploadAnalyticsAsync first makes sure an
 * access token is available, through a cached token in system settings or a refreshed one from
 * GetAccessTokenAsync. It then checks the last-upload time against the configured interval and
 * checks for internet access. After that it sends every counter as one JSON row. Only after a
 * successful response does it replace the counters with a fresh AppAnalytics, save them and stamp
 * a new last-upload time, so failed or skipped attempts carry the totals forward.
 */
using BriveRen;
using LanreviaLogHandler;
using WeltaTra.Constants;
using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.Utilities;
using PrinoDex;
using Microsoft.Maui.Networking;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;

namespace WeltaTra.Services
{
    /// <summary>
    /// Provides methods to update anonymous analytics.
    /// </summary>
    /// <remarks>This class handles the authentication and upload of anonymous usage analytics and licensing
    /// information to Zoho Analytics. It manages access tokens and updates usage counts
    /// for scanning and destinations.</remarks>
    public class ZohoService
    {
        /// <summary>
        /// Set only by ValidateAccessToken and read when the upload's header is built, so
        /// validation has to succeed before a request is created; UploadAnalyticsAsync keeps that
        /// order.
        /// </summary>
        private string accessToken = string.Empty;
        /// <summary>
        /// One client instance serves both the token refresh and the upload requests for the
        /// lifetime of this service object.
        /// </summary>
        private readonly HttpClient httpClient = new();

        /// <summary>
        /// Shape of the token endpoint's JSON reply; the lower-case property names match the
        /// reply's keys, and only access_token and expires_in are read.
        /// </summary>
        private class TokenResponse2
        {
            public string access_token { get; set; }
            public int expires_in { get; set; }
            public string RefreshToken { get; set; }
            public string TokenType { get; set; }
        }

        /// <summary>
        /// Returns true only when the POST succeeds. Every earlier exit returns false and leaves
        /// the counters and last-upload time alone, so their totals roll into the next attempt.
        /// </summary>
        public async Task<bool> UploadAnalyticsAsync()
        {
            try
            {
                string accessTokenJson = QualaNor.DatabaseUtility.GetSystemSettings(AppConstants.SYSTEM_ANALYTICS_ACCESS_TOKEN_TXT);
                // A missing setting is handed on as an empty string instead of null.
                accessTokenJson = accessTokenJson == null ? string.Empty : accessTokenJson;

                // Token handling comes first: if no usable token can be had, nothing else runs,
                // not even the first-run timestamp below.
                if (!await ValidateAccessToken(accessTokenJson))
                    return false;

                // The parse result is ignored on purpose: a missing or unparsable value leaves
                // lastUpload at DateTime.MinValue, which the next block treats as a first run.
                // Parsing uses the current culture, the same one DateTime.Now.ToString() uses when
                // the value is written.
                DateTime.TryParse(QualaNor.DatabaseUtility.GetSystemSettings(AppConstants.SYSTEM_ANALYTICS_LAST_UPLOAD_TXT), out DateTime lastUpload);

                // On a first run the current time is only recorded, so the first real upload waits
                // one full interval from now.
                if (lastUpload == DateTime.MinValue)
                {
                    QualaNor.DatabaseUtility.SetSystemSettings(AppConstants.SYSTEM_ANALYTICS_LAST_UPLOAD_TXT, DateTime.Now.ToString());
                    return false;
                }

                DateTime now = DateTime.Now;
                // The interval is in minutes. If it comes back null, the lifted comparison below
                // evaluates to false and the interval does not block the upload.
                int? analyticsUploadTimer = GlobalUtility.GetAnalyticsTimer(AppConstants.SYSTEM_ANALYTICS_UPLOAD_TIMER_TXT);

                // Example: with a timer of 1440, a last upload at 10:00 and now at 09:00 the next
                // day, 1380 < 1440, so the upload is skipped and the counters keep growing.
                if ((now - lastUpload).TotalMinutes < analyticsUploadTimer)
                {
                    LogHandler.LogInfo($"Analytics upload skipped. Upload interval has not elapsed (Current timer value is {analyticsUploadTimer} mins)");
                    return false;
                }

                // Connectivity is checked only once the interval has elapsed, so runs that are
                // throttled by the timer never log the connection message.
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    LogHandler.LogInfo($"{WeltaTra.Core.LanguageResourceManager.MSG_INTERNET_CONNECTION}");
                    return false;
                }

                // Preparing the data to be uploaded
                GlobalSettings.AppAnalytics.BusinessCardLicenseActive = GlobalSettings.IsBizLicenseValid;
                GlobalSettings.AppAnalytics.IdLicenseActive = GlobalSettings.IsIdLicenseValid;
                // The report covers the window from the last upload to now. DaysSinceLastUpload is
                // fractional: a gap of 36 hours gives 1.5.
                GlobalSettings.AppAnalytics.ReportStartDate = lastUpload;
                GlobalSettings.AppAnalytics.ReportEndDate = now;
                GlobalSettings.AppAnalytics.DaysSinceLastUpload = (now - lastUpload).TotalDays;

                // Most values are turned into strings, but entries added without ToString are
                // serialized in their own JSON type. The dates use the pattern "dd-MMM-yyyy
                // HH:mm:ss", with month abbreviations from the current culture.
                var subJSON = new Dictionary<string, object>
                {
                    {"ANALYTICS_REPORTID", GlobalSettings.AppAnalytics.ReportId},
                    {"ANALYTICS_USER_ANONYMOUS_ID" , GlobalSettings.AppAnalytics.AnonymousId},
                    {"ANALYTICS_USER_APP_ID" ,GlobalSettings.AppAnalytics.AppId.ToString()},
                    {"ANALYTICS_OWNER_EMAIL", "support@scanvendor.example"},
                    {"REPORTSTARTDATETIME", GlobalSettings.AppAnalytics.ReportStartDate.ToString("dd-MMM-yyyy HH:mm:ss")},
                    {"REPORTENDDATETIME", GlobalSettings.AppAnalytics.ReportEndDate.ToString("dd-MMM-yyyy HH:mm:ss")},
                    {"DAY_SINCE_LAST_ANALYTICS_UPLOAD", GlobalSettings.AppAnalytics.DaysSinceLastUpload.ToString()},
                    {"APP_LAUNCHES_SINCE_LAST_UPLOAD", GlobalSettings.AppAnalytics.AppLaunchesSinceLastUpload.ToString()},
                    
                    {"ANALYTICS_OS_NAME" , GlobalSettings.AppAnalytics.OsName.ToString()},
                    {"ANALYTICS_OS_VERSION", GlobalSettings.AppAnalytics.OsVersion.ToString()},
                    
                    {"ANALYTICS_BIZ_LICENSE_ACTIVE", GlobalSettings.AppAnalytics.BusinessCardLicenseActive.ToString()},
                    {"ANALYTICS_ID_LICENSE_ACTIVE", GlobalSettings.AppAnalytics.IdLicenseActive.ToString()},
                    
                    {"ANALYTICS_SCANSESSIONS", GlobalSettings.AppAnalytics.ScanSessions.ToString()},
                    {"ANALYTICS_TOTALSCANS", GlobalSettings.AppAnalytics.TotalScans.ToString()},                    
                    {"ANALYTICS_SCANNERS", GlobalSettings.AppAnalytics.ScannersUsed.ToString()},
                    {"ANALYTICS_PROFILES", GlobalSettings.AppAnalytics.ProfilesUsed.ToString()},

                    {"ANALYTICS_DESTINATION_ONEDRIVE", GlobalSettings.AppAnalytics.DocumentDestinationOneDrive.ToString()},
                    {"ANALYTICS_DESTINATION_DROPBOX", GlobalSettings.AppAnalytics.DocumentDestinationDropbox.ToString()},
                    {"ANALYTICS_DESTINATION_EMAIL", GlobalSettings.AppAnalytics.DocumentDestinationEmail.ToString()},
                    {"ANALYTICS_DESTINATION_SHAREPOINT", GlobalSettings.AppAnalytics.DocumentDestinationSharePoint.ToString()},
                    {"ANALYTICS_DESTINATION_LOCALFILE", GlobalSettings.AppAnalytics.DocumentDestinationLocalFile.ToString()},
                    {"ANALYTICS_DESTINATION_GOOGLEDRIVE", GlobalSettings.AppAnalytics.DocumentDestinationGoogleDrive.ToString()},
                    {"ANALYTICS_DESTINATION_CONTACTSONLY", GlobalSettings.AppAnalytics.BizCardDestinationContacts.ToString()},
                    {"ANALYTICS_DESTINATION_CSVEXCEL", GlobalSettings.AppAnalytics.BizCardDestinationCsvExcel.ToString()},
                    {"ANALYTICS_DESTINATION_OUTLOOKCLASSIC", GlobalSettings.AppAnalytics.BizCardDestinationOutlookClassic.ToString()},
                    {"ANALYTICS_DESTINATION_MICROSOFT365", GlobalSettings.AppAnalytics.BizCardDestinationMicrosoft365.ToString()},
                    {"ANALYTICS_DESTINATION_SALESFORCE", GlobalSettings.AppAnalytics.BizCardDestinationSalesforce.ToString()},
                    {"ANALYTICS_DESTINATION_GOOGLE", GlobalSettings.AppAnalytics.BizCardDestinationGoogle.ToString()},

                    {"ANALYTICS_BIZLICENSE_MORE_INFO_USED", GlobalSettings.AppAnalytics.BizLicenseMoreInfoCount },
                    {"ANALYTICS_BIZLICENSE_VCARDQR", GlobalSettings.AppAnalytics.BizLicenseVCardQRCode },
                    {"ANALYTICS_BIZCARD_TOTAL", GlobalSettings.AppAnalytics.BizCardTotal },
                    {"ANALYTICS_BIZCARD_AI_USED", GlobalSettings.AppAnalytics.BizCardAIEnabled },

                    {"ANALYTICS_ID_AGE_CHECK_USED", GlobalSettings.AppAnalytics.TotalIdAgeCheckScan.ToString()},
                    {"ANALYTICS_ID_TOTAL", GlobalSettings.AppAnalytics.TotalIdScans.ToString()},

                    {"ANALYTICS_ID_DESTINATION_LOCAL", GlobalSettings.AppAnalytics.IDCardDestionationLocal.ToString()},
                    {"ANALYTICS_ID_DESTINATION_CSV", GlobalSettings.AppAnalytics.IDCardDestionationCsv.ToString()},

                    {"ANALYTICS_LICENSE_MORE_INFO_USED", GlobalSettings.AppAnalytics.IdLicenseMoreInfoCount },
                    {"ANALYTICS_ID_PRINT_USED", GlobalSettings.AppAnalytics.TotalIdCardPrints },
                    {"ANALYTICS_ID_TEMPLATE_PORTRAIT-FRONT_USED", GlobalSettings.AppAnalytics.PrintTemplate1Count },
                    {"ANALYTICS_ID_TEMPLATE_LANDSCAPE-FRONT_USED", GlobalSettings.AppAnalytics.PrintTemplate2Count },
                    {"ANALYTICS_ID_TEMPLATE_PORTRAIT-BOTH_USED", GlobalSettings.AppAnalytics.PrintTemplate3Count },
                    {"ANALYTICS_ID_TEMPLATE_LANDSCAPE-BOTH_USED", GlobalSettings.AppAnalytics.PrintTemplate4Count },
                    {"ANALYTICS_ID_TEMPLATE_BADGE_USED", GlobalSettings.AppAnalytics.PrintTemplate5Count },
                    {"ANALYTICS_ID_BARCODE_EXTRACTIONS_USED", GlobalSettings.AppAnalytics.HhbarcodeScannedTotalCount },

                    {"ANALYTICS_FILETYPE_DOCX_ENABLED", GlobalSettings.AppAnalytics.DOCXCount.ToString()},
                    {"ANALYTICS_FILETYPE_XLSX_ENABLED", GlobalSettings.AppAnalytics.XLSXCount.ToString()},
                    {"ANALYTICS_FILETYPE_PDF_ENABLED", GlobalSettings.AppAnalytics.PdfCount.ToString()},
                    {"ANALYTICS_FILETYPE_JPEG_ENABLED", GlobalSettings.AppAnalytics.JpegCount.ToString()},
                    {"ANALYTICS_FILETYPE_TIFF_ENABLED", GlobalSettings.AppAnalytics.TiffCount.ToString()},
                    {"ANALYTICS_FILETYPE_BMP_ENABLED", GlobalSettings.AppAnalytics.BmpCount.ToString()},
                    {"ANALYTICS_FILETYPE_SEARCHABLEPDF_ENABLED", GlobalSettings.AppAnalytics.SearchablePdfCount.ToString()},

                    {"ANALYTICS_CHANGES_IN_FILENAME", GlobalSettings.AppAnalytics.FileNameChanges.ToString()},
                    {"ANALYTICS_SEARCH_BAR_USAGE", GlobalSettings.AppAnalytics.SearchBarUsed.ToString()},
                    
                    {"ANALYTICS_LIVE_PREVIEW", GlobalSettings.AppAnalytics.ScansEnabled.ToString()},
                    {"ANALYTICS_NEW_PAGES_ADDED", GlobalSettings.AppAnalytics.AddPages.ToString()},
                    {"ANALYTICS_SCANS_DELETED", GlobalSettings.AppAnalytics.DeletePage.ToString()},
                    {"ANALYTICS_ROTATE_PAGES", GlobalSettings.AppAnalytics.Rotate.ToString()},

                    {"ANALYTICS_DESTINATION_ZAPIER_GOOGLE_DRIVE", GlobalSettings.AppAnalytics.ZapierGoogleDriveWebhookUsed},
                    {"ANALYTICS_DESTINATION_ZAPIER_BUSINESS_CARD", GlobalSettings.AppAnalytics.ZapierBusinessCardWebhookUsed},
                    {"ANALYTICS_DESTINATION_ZAPIER_ID", GlobalSettings.AppAnalytics.ZapierIdWebhookUsed},
                    {"ANALYTICS_DESTINATION_ZAPIER_SHAREPOINT", GlobalSettings.AppAnalytics.ZapierSharepointWebhookUsed},
                    {"ANALYTICS_DESTINATION_ZAPIER_ONEDRIVE", GlobalSettings.AppAnalytics.ZapierOneDriveWebhookUsed},
                    {"ANALYTICS_DESTINATION_ZAPIER_DROPBOX", GlobalSettings.AppAnalytics.ZapierDropboxWebhookUsed},
                };

                // Everything is nested under one ROW_DATA key, so the serialized text has the form
                // {"ROW_DATA":{...}}.
                var rowData = new Dictionary<string, object>
                {
                    {"ROW_DATA", subJSON }
                };

                // Newtonsoft.Json turns the nested dictionaries into a single JSON object string.
                string JSONString = Newtonsoft.Json.JsonConvert.SerializeObject(rowData);

                // The JSON travels as the value of one form-encoded field, not as a JSON request
                // body.
                var dataToSend = new List<KeyValuePair<string, string>>
                {
                    new("ANALYTICS_JSON_DATA", JSONString)
                };

                var requestMessage = new HttpRequestMessage(HttpMethod.Post, GlobalSettings.postAnalyticsURL);
                // The header value is the configured prefix followed directly by the token that
                // ValidateAccessToken stored in the field.
                requestMessage.Headers.Add("ANALYTICS_API_CONFIGS", $"{GlobalSettings.postAPIConfigs}{accessToken}");
                requestMessage.Headers.Add("ANALYTICS_HEADER_NAME", "ANALYTICS_HEADER_VALUE");

                requestMessage.Content = new FormUrlEncodedContent(dataToSend);

                // Making the request to Zoho Analytics API
                HttpResponseMessage response = await httpClient.SendAsync(requestMessage);

                // Only a success status counts as delivered; the body is read just for logging.
                if (response.IsSuccessStatusCode)
                {
                    string responseBody = await response.Content.ReadAsStringAsync();
                    LogHandler.LogInfo($"Response from Analytics upload request is {responseBody}");

                    // The counters are replaced with a fresh instance before saving, so the saved
                    // state no longer holds the numbers just sent. The new last-upload stamp is
                    // taken from a fresh DateTime.Now, slightly later than the ReportEndDate that
                    // was sent.
                    GlobalSettings.AppAnalytics = new AppAnalytics();
                    GlobalUtility.SaveAnalytics();
                    QualaNor.DatabaseUtility.SetSystemSettings(AppConstants.SYSTEM_ANALYTICS_LAST_UPLOAD_TXT, DateTime.Now.ToString());

                    return true;
                }

                // On a non-success status the counters and last-upload time stay as they were.
                // Because the interval has already elapsed, the next call tries again right away.
                string errorResponseBody = await response.Content.ReadAsStringAsync();
                LogHandler.LogInfo($"Request to upload analytics data was not successful. " +
                    $"HttpRequestStatusCode: {response.StatusCode}\nHttpRequestErrorMessage: {errorResponseBody}");
                return false;
            }
            catch (Exception ex)
            {
                // Any exception, from settings access to the network call, ends here as a logged
                // error and a false result, with counters kept.
                LogHandler.LogError(ex);
            }

            return false;
        }

        /// <summary>
        /// Reuses the cached token while DateTime.Now is at or before its stored expiry; otherwise
        /// it asks GetAccessTokenAsync for a new one. On success the token goes into the
        /// accessToken field. A cached entry that is still within its expiry but has a blank token
        /// yields false without a refresh.
        /// </summary>
        public async Task<bool> ValidateAccessToken(string tokenJson)
        {
            try
            {
                var tokenInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<TokenInfo>(tokenJson);
                string token = string.Empty;

                // The expiry is compared in local time, matching how GetAccessTokenAsync writes it
                // with DateTime.Now.
                if (tokenInfo != null && tokenInfo.AccessTokenExpiration != null && DateTime.Now <= tokenInfo.AccessTokenExpiration)
                {
                    token = tokenInfo.AccessToken;
                }
                else
                {
                    // A successful refresh has already written the new token JSON to system
                    // settings, so the next call finds it cached.
                    token = await GetAccessTokenAsync();

                    if (string.IsNullOrWhiteSpace(token))
                        return false;
                }

                accessToken = token;
                return !string.IsNullOrWhiteSpace(accessToken);
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }

            return false;
        }

        /// <summary>
        /// Performs an OAuth 2.0 refresh_token grant against GlobalSettings.refreshTokenURL and
        /// returns the new access token. It returns an empty string when offline, on a non-success
        /// status or on an exception. The token is stored only when the reply deserializes to a
        /// non-null object.
        /// </summary>
        private async Task<string> GetAccessTokenAsync()
        {
            string newAccessToken = string.Empty;

            try
            {
                // Offline yields an empty token, which makes ValidateAccessToken, and so the
                // upload, return false.
                if (Microsoft.Maui.Networking.Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    LogHandler.LogInfo(WeltaTra.Core.LanguageResourceManager.MSG_INTERNET_CONNECTION);
                    return newAccessToken;
                }


                // request new token using refresh token
                var content = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("refresh_token", "YOUR_REFRESH_TOKEN"),
                    new KeyValuePair<string, string>("client_id", "YOUR_CLIENT_ID"),
                    new KeyValuePair<string, string>("client_secret", "YOUR_CLIENT_SECRET"),
                    new KeyValuePair<string, string>("grant_type", "refresh_token")
                });

                HttpResponseMessage response = await httpClient.PostAsync(GlobalSettings.refreshTokenURL, content);

                if (response.IsSuccessStatusCode)
                {
                    // The whole reply body is deserialized into TokenResponse2; a reply that
                    // cannot be parsed throws and is handled by the catch below.
                    TokenResponse2 tokenResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<TokenResponse2>(await response.Content.ReadAsStringAsync());

                    if (tokenResponse != null)
                    {
                        newAccessToken = tokenResponse.access_token;

                        // The expiry is local now plus expires_in seconds; for example, expires_in
                        // of 3600 makes the token valid for one hour from this moment.
                        TokenInfo tokenInfo = new() { AccessToken = newAccessToken, RefreshToken = "YOUR_REFRESH_TOKEN", AccessTokenExpiration = DateTime.Now.AddSeconds(tokenResponse.expires_in) };
                        string tokenJson = Newtonsoft.Json.JsonConvert.SerializeObject(tokenInfo);

                        // Saved as JSON so that later calls, including those after a restart,
                        // reuse this token through ValidateAccessToken until it expires.
                        QualaNor.DatabaseUtility.SetSystemSettings(AppConstants.SYSTEM_ANALYTICS_ACCESS_TOKEN_TXT, tokenJson);
                    }
                }
                else
                {
                    // The status and body are logged, and the empty token is returned so the
                    // caller treats this as a failure.
                    string errorResponseBody = await response.Content.ReadAsStringAsync();
                    LogHandler.LogInfo($"Request to get Access Token was not successful. " +
                        $"HttpRequestStatusCode: {response.StatusCode}\nHttpRequestErrorMessage: {errorResponseBody}");
                }
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
                // Clears any token already read before a later step threw, such as serializing or
                // storing it, so the caller never gets a token that was not stored.
                newAccessToken = string.Empty;
            }

            return newAccessToken;
        }

        /// <summary>
        /// Adds count, which defaults to 1, to the document-destination counter that matches the
        /// enum value. Enum values without a case are ignored.
        /// </summary>
        public void UpdateDocumentScanDestinationCounts(DocumentDestinationType documentDestinationType, int count = 1)
        {
            switch (documentDestinationType)
            {
                case DocumentDestinationType.GoogleDrive:
                    GlobalSettings.AppAnalytics.DocumentDestinationGoogleDrive += count;
                    break;
                case DocumentDestinationType.Dropbox:
                    GlobalSettings.AppAnalytics.DocumentDestinationDropbox += count;
                    break;
                case DocumentDestinationType.OneDrive:
                    GlobalSettings.AppAnalytics.DocumentDestinationOneDrive += count;
                    break;
                case DocumentDestinationType.SharePoint:
                    GlobalSettings.AppAnalytics.DocumentDestinationSharePoint += count;
                    break;
                case DocumentDestinationType.LocalFile:
                    GlobalSettings.AppAnalytics.DocumentDestinationLocalFile += count;
                    break;
                case DocumentDestinationType.Email:
                    GlobalSettings.AppAnalytics.DocumentDestinationEmail += count;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Maps each business-card destination to its counter: Outlook to OutlookClassic, Microsoft
        /// to Microsoft365, and MyContactsOnly to the counter sent under the CONTACTSONLY key.
        /// Unlisted values are ignored.
        /// </summary>
        public void UpdateBizCardScanDestinationCounts(BusinessDestinationType businessDestinationType, int count = 1)
        {
            switch (businessDestinationType)
            {
                case BusinessDestinationType.Outlook:
                    GlobalSettings.AppAnalytics.BizCardDestinationOutlookClassic += count;
                    break;
                case BusinessDestinationType.CSVExcel:
                    GlobalSettings.AppAnalytics.BizCardDestinationCsvExcel += count;
                    break;
                case BusinessDestinationType.Microsoft:
                    GlobalSettings.AppAnalytics.BizCardDestinationMicrosoft365 += count;
                    break;
                case BusinessDestinationType.Google:
                    GlobalSettings.AppAnalytics.BizCardDestinationGoogle += count;
                    break;
                case BusinessDestinationType.MyContactsOnly:
                    GlobalSettings.AppAnalytics.BizCardDestinationContacts += count;
                    break;
                case BusinessDestinationType.Salesforce:
                    GlobalSettings.AppAnalytics.BizCardDestinationSalesforce += count;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Only LocalFile and CSVExcel have ID-card counters; any other destination leaves the
        /// counters unchanged.
        /// </summary>
        public void UpdateIDCardScanDestinationCounts(IDDestinationType idDestinationType, int count = 1)
        {
            switch (idDestinationType)
            {
                case IDDestinationType.LocalFile:
                    GlobalSettings.AppAnalytics.IDCardDestionationLocal += count;
                    break;
                case IDDestinationType.CSVExcel:
                    GlobalSettings.AppAnalytics.IDCardDestionationCsv += count;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Takes the file type as an int and compares it with each FileType value cast to int; the
        /// first match gets count added, and a number that matches none is ignored.
        /// </summary>
        public void UpdateFileTypeCount(int fileType, int count = 1)
        {
            if (fileType == (int)FileType.PDF)
                GlobalSettings.AppAnalytics.PdfCount += count;

            else if (fileType == (int)FileType.JPEG)
                GlobalSettings.AppAnalytics.JpegCount += count;

            else if (fileType == (int)FileType.TIFF)
                GlobalSettings.AppAnalytics.TiffCount += count;

            else if (fileType == (int)FileType.BMP)
                GlobalSettings.AppAnalytics.BmpCount += count;

            else if (fileType == (int)FileType.SearchablePDF)
                GlobalSettings.AppAnalytics.SearchablePdfCount += count;

            else if (fileType == (int)FileType.DOCX)
                GlobalSettings.AppAnalytics.DOCXCount += count;

            else if (fileType == (int)FileType.XLSX)
                GlobalSettings.AppAnalytics.XLSXCount += count;
        }

        /// <summary>
        /// Each call adds one; the total is sent as the search-bar usage figure.
        /// </summary>
        public void UpdateSearchBarUsedCount()
        {
            GlobalSettings.AppAnalytics.SearchBarUsed++;
        }

        /// <summary>
        /// Adds every profile's id to UniqueProfiles and then sets ProfilesUsed from that
        /// collection's count. The figure therefore covers all profiles recorded since the counters
        /// were last reset, not just this list.
        /// </summary>
        public void UpdateProfilesUsedCount(List<QualaNor.Profile> profiles)
        {
            for (int i = 0; i < profiles.Count; i++)
            {
                GlobalSettings.AppAnalytics.UniqueProfiles.Add(profiles[i].ProfileId);
            }

            // The count is taken after all the adds, so ProfilesUsed always equals
            // UniqueProfiles.Count at the end of a call.
            GlobalSettings.AppAnalytics.ProfilesUsed = GlobalSettings.AppAnalytics.UniqueProfiles.Count;
        }

        /// <summary>
        /// Each call adds one rename to the total sent with the next upload.
        /// </summary>
        public void UpdateFileNameChangesCount()
        {
            GlobalSettings.AppAnalytics.FileNameChanges ++;
        }

        /// <summary>
        /// Keeps ScannersUsed as a comma-separated list of distinct scanner names and appends the
        /// selected scanner only if it is not already there.
        /// </summary>
        public void UpdateScannersUsedList()
        {
            // An empty or blank value starts an empty list. Otherwise entries are split on commas
            // and trimmed, so the ", " separator written below does not leave leading spaces that
            // would break the comparison.
            List<string> scannersUsed = string.IsNullOrWhiteSpace(GlobalSettings.AppAnalytics.ScannersUsed) ? [] :
                GlobalSettings.AppAnalytics.ScannersUsed.Split(',').Select(s => s.Trim()).ToList();

            // Example: with "A, B" stored and "C" selected, the list becomes "A, B, C"; selecting
            // "B" again changes nothing. Matching is exact and case-sensitive.
            if (!scannersUsed.Contains(GlobalSettings.SelectedScanner))
            {
                scannersUsed.Add(GlobalSettings.SelectedScanner);
                GlobalSettings.AppAnalytics.ScannersUsed = String.Join(", ", scannersUsed);
            }
        }

        /// <summary>
        /// Adds count to one of four scan totals picked by the operation; other operation values
        /// are ignored.
        /// </summary>
        public void UpdateScanOperationsCount(ZohoAnalyticsScanOperation zohoAnalyticsScanOperation, int count = 1)
        {
            switch (zohoAnalyticsScanOperation)
            {
                case ZohoAnalyticsScanOperation.ScanSessions:
                    GlobalSettings.AppAnalytics.ScanSessions += count;
                    break;
                case ZohoAnalyticsScanOperation.TotalIdScans:
                    GlobalSettings.AppAnalytics.TotalIdScans += count;
                    break;
                case ZohoAnalyticsScanOperation.TotalScans:
                    GlobalSettings.AppAnalytics.TotalScans += count;
                    break;
                case ZohoAnalyticsScanOperation.TotalIdAgeCheckScan:
                    GlobalSettings.AppAnalytics.TotalIdAgeCheckScan += count;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Adds count to the print-template, barcode or print total picked by the operation.
        /// Unlisted values are ignored, and any exception is logged instead of passed to the
        /// caller.
        /// </summary>
        public void UpdateIDScanOperationsCount(ZohoAnalyticsIDScanOperations operation, int count = 1)
        {
            try
            {
                switch (operation)
                {
                    case ZohoAnalyticsIDScanOperations.PrintTemplate1:
                        GlobalSettings.AppAnalytics.PrintTemplate1Count += count;
                        break;
                    case ZohoAnalyticsIDScanOperations.PrintTemplate2:
                        GlobalSettings.AppAnalytics.PrintTemplate2Count += count;
                        break;
                    case ZohoAnalyticsIDScanOperations.PrintTemplate3:
                        GlobalSettings.AppAnalytics.PrintTemplate3Count += count;
                        break;
                    case ZohoAnalyticsIDScanOperations.PrintTemplate4:
                        GlobalSettings.AppAnalytics.PrintTemplate4Count += count;
                        break;
                    case ZohoAnalyticsIDScanOperations.PrintTemplate5:
                        GlobalSettings.AppAnalytics.PrintTemplate5Count += count;
                        break;
                    case ZohoAnalyticsIDScanOperations.HhBarcodeScannedTotal:
                        GlobalSettings.AppAnalytics.HhbarcodeScannedTotalCount += count;
                        break;
                    case ZohoAnalyticsIDScanOperations.TotalIdCardPrints:
                        GlobalSettings.AppAnalytics.TotalIdCardPrints += count;
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }

        /// <summary>
        /// Counts launches since the last successful upload; the total starts from the new
        /// AppAnalytics created after each successful upload.
        /// </summary>
        public void UpdateAppLaunchCount()
        {
            GlobalSettings.AppAnalytics.AppLaunchesSinceLastUpload += 1;
        }

        /// <summary>
        /// Every argument defaults to 0, so callers name only the counters they touch; for example
        /// UpdateScanPreviewData(rotate: 2) adds 2 to Rotate and nothing else.
        /// </summary>
        public void UpdateScanPreviewData(int scansEnabled = 0, int addPages = 0, int deletePage = 0, int rotate = 0)
        {
            GlobalSettings.AppAnalytics.ScansEnabled += scansEnabled;
            GlobalSettings.AppAnalytics.AddPages += addPages;
            GlobalSettings.AppAnalytics.DeletePage += deletePage;
            GlobalSettings.AppAnalytics.Rotate += rotate;
        }

        /// <summary>
        /// Works like UpdateScanPreviewData: each webhook counter gets its own argument added, and
        /// omitted arguments add 0.
        /// </summary>
        public void UpdateZapierData(int zapierGoogleDriveWebhookUsed = 0, int zapierBusinessCardWebhookUsed = 0, int zapierIdWebhookUsed = 0, 
            int zapierSharepointWebhookUsed = 0, int zapierOneDriveWebhookUsed = 0, int zapierDropboxWebhookUsed = 0)
        {
            GlobalSettings.AppAnalytics.ZapierGoogleDriveWebhookUsed += zapierGoogleDriveWebhookUsed;
            GlobalSettings.AppAnalytics.ZapierBusinessCardWebhookUsed += zapierBusinessCardWebhookUsed;
            GlobalSettings.AppAnalytics.ZapierIdWebhookUsed += zapierIdWebhookUsed;
            GlobalSettings.AppAnalytics.ZapierSharepointWebhookUsed += zapierSharepointWebhookUsed;
            GlobalSettings.AppAnalytics.ZapierOneDriveWebhookUsed += zapierOneDriveWebhookUsed;
            GlobalSettings.AppAnalytics.ZapierDropboxWebhookUsed += zapierDropboxWebhookUsed;
        }

        /// <summary>
        /// Has no default, so the caller supplies the amount, which is added as given.
        /// </summary>
        public void UpdateVCardQRCode(int vCard)
        {
            GlobalSettings.AppAnalytics.BizLicenseVCardQRCode += vCard;
        }

        /// <summary>
        /// Adds the given number to the business-card total; there is no default amount.
        /// </summary>
        public void UpdateBizCardTotal(int bizCard)
        {
            GlobalSettings.AppAnalytics.BizCardTotal += bizCard;
        }
        
        /// <summary>
        /// Adds the given number to the counter of business cards processed with AI enabled.
        /// </summary>
        public void UpdateBizCardAIEnabled(int aiBizCard)
        {
            GlobalSettings.AppAnalytics.BizCardAIEnabled += aiBizCard;
        }

        /// <summary>
        /// Only Business and ID license types have counters; any other type leaves them unchanged.
        /// </summary>
        public void UpdateLicenseMoreInfo(LicenseType type, int count = 1)
        {
            if (type == LicenseType.Business)
            {
                GlobalSettings.AppAnalytics.BizLicenseMoreInfoCount += count;
            }

            else if (type == LicenseType.ID)
            {
                GlobalSettings.AppAnalytics.IdLicenseMoreInfoCount += count;
            }
        }
    }
}

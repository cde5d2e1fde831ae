/*
 * Builds JSON payloads from scan results and posts them to a webhook URL that the caller supplies,
 * through a shared instance exposed as Instance. Each public method wraps its data in a
 * ZapierPayload with an event-type string and a UTC timestamp. It serializes the payload with
 * Newtonsoft.Json as UTF-8 application/json and posts it with a new HttpClient. ConnectZapier
 * sends an empty placeholder record that matches the scan type and reports the outcome as a bool,
 * while the three Send methods report only through LogHandler. Every method catches and logs
 * exceptions instead of letting them reach the caller.
 */
using LanreviaLogHandler;
using WeltaTra.Models;
using WeltaTra.Utilities;
using Newtonsoft.Json;
using System.Text;

namespace WeltaTra.Services
{
    public class ZapierService
    {
        /// <summary>
        /// Lazy&lt;T&gt; in its default thread-safe mode creates the instance on the first read of
        /// Instance, so concurrent first callers all receive the same object.
        /// </summary>
        private static readonly Lazy<ZapierService> Lazy = new(() => new());
        public static ZapierService Instance => Lazy.Value;

        #region Method(s)
        /// <summary>
        /// Connects to Zapier webhook URL
        /// </summary>
        public async Task<bool> ConnectZapier(string webhookUrl, ScanType scanType)
        {
            try
            {
                // The round-trip "o" format on a UTC value gives ISO 8601 text ending in Z, so the
                // receiver gets an unambiguous moment.
                var timeStamp = DateTime.UtcNow.ToString("o");
                // This empty payload only gives the variable a value, because every branch below
                // replaces it.
                ZapierPayload payload = new();
                // ScanType decides which record shape is sent. BusinessScan and IDScan have their
                // own branches, and any other value falls through to the document record.
                if (scanType == ScanType.BusinessScan)
                {
                    // The card fields are all empty and the id repeats the event name. DateTime is
                    // stamped from local time through GlobalUtility, the same way
                    // SendBusinessCardData stamps real cards.
                    payload = new()
                    {
                        EventType = "connection_test",
                        Timestamp = timeStamp,
                        Data = new BusinessCardData()
                        {
                            CardId = "connection_test",
                            FirstName = string.Empty,
                            LastName = string.Empty,
                            Title = string.Empty,
                            Company = string.Empty,
                            Address = string.Empty,
                            Email = string.Empty,
                            OfficePhone = string.Empty,
                            MobilePhone = string.Empty,
                            Fax = string.Empty,
                            Website = string.Empty,
                            Notes = string.Empty,
                            DateTime = GlobalUtility.GetDateTimeFromTimeStamp(DateTime.Now)
                        },
                    };
                }
                else if (scanType == ScanType.IDScan)
                {
                    // The license placeholder sets only ScanId and leaves every other field as an
                    // empty string.
                    payload = new()
                    {
                        EventType = "connection_test",
                        Timestamp = timeStamp,
                        Data = new LicenseScanData()
                        {
                            ScanId = "connection_test",
                            FirstName = string.Empty,
                            LastName = string.Empty,
                            DateOfBirth = string.Empty,
                            Address = string.Empty,
                            State = string.Empty,
                            Zip = string.Empty,
                            LicenseNumber = string.Empty,
                            Expiration = string.Empty,
                            Sex = string.Empty,
                            Height = string.Empty,
                            Weight = string.Empty,
                            Eyes = string.Empty,
                            Class = string.Empty,
                            ClassEnd = string.Empty,
                            City = string.Empty,
                            Restrictions = string.Empty,
                            IssueDate = string.Empty,
                            Dd = string.Empty
                        }
                    };
                }
                else
                {
                    // FileSize 0 and PageCount 1 are fixed placeholder values. UserId falls back
                    // to the literal only when Environment.UserName yields null.
                    payload = new()
                    {
                        EventType = "connection_test",
                        Timestamp = timeStamp,
                        Data = new DocumentData()
                        {
                            DocumentId = string.Empty,
                            FileName = string.Empty,
                            FileSize = 0,
                            FileType = string.Empty,
                            PageCount = 1,
                            StorageProvider = "local",
                            UserId = Environment.UserName ?? "connection_test",
                            ScanSource = "auto_scan",
                            FileUrl = string.Empty
                        }
                    };
                }

                // The whole payload, including the nested Data object, becomes one JSON string
                // sent in the request body.
                var jsonContent = new StringContent(JsonConvert.SerializeObject(payload), Encoding.UTF8, "application/json");
                HttpClient httpClient = new();
                // PostAsync completes normally for any HTTP status. Only an unusable URL or a
                // transport failure throws, and that lands in the catch below.
                var response = await httpClient.PostAsync(webhookUrl, jsonContent);

                // A 2xx status returns true. Any other status skips the return and reaches the
                // false at the end without being logged.
                if (response.IsSuccessStatusCode)
                    return true;
            }
            catch (Exception exc)
            {
                // A thrown exception is logged and swallowed, so the caller sees only false.
                LogHandler.LogError(exc);
            }
            return false;
        }

        /// <summary>
        /// Send document scan data to Zapier
        /// </summary>
        public async Task SendDocumentData(string webhookUrl, DocumentData documentData)
        {
            try
            {
                // The timestamp records when the send happens, not when the document was scanned.
                var timeStamp = DateTime.UtcNow.ToString("o");

                // Create payload
                var payload = new ZapierPayload()
                {
                    EventType = "document_scan",
                    Timestamp = timeStamp,
                    Data = documentData
                };

                // The caller's DocumentData is serialized as it was given, with no fields filled
                // in or checked here.
                var jsonContent = new StringContent(
                    JsonConvert.SerializeObject(payload),
                    Encoding.UTF8,
                    "application/json");

                var httpClient = new HttpClient();
                var response = await httpClient.PostAsync(webhookUrl, jsonContent);

                // Success and failure are both logged at info level, and the method completes
                // normally either way. A caller therefore cannot tell from the returned Task
                // whether the webhook accepted the data.
                if (response.IsSuccessStatusCode)
                    LogHandler.LogInfo("Document scan data sent successfully to Zapier.");
                else
                    LogHandler.LogInfo($"Failed to send document data to Zapier: {response.StatusCode}");
            }
            catch (Exception exc)
            {
                // Exceptions, including a failed connection or an invalid URL, are logged and not
                // rethrown.
                LogHandler.LogError(exc);
            }
        }

        /// <summary>
        /// Send business card scan data to Zapier
        /// </summary>
        public async Task SendBusinessCardData(string webhookUrl, BusinessCardData businessCardData)
        {
            try
            {
                // This overwrites any DateTime the caller set on the card with the current local
                // time before serializing.
                businessCardData.DateTime = GlobalUtility.GetDateTimeFromTimeStamp(DateTime.Now);
                var timeStamp = DateTime.UtcNow.ToString("o");
                var payload = new ZapierPayload()
                {
                    EventType = "contact_scan",
                    Timestamp = timeStamp,
                    Data = businessCardData
                };

                // Serialization runs after the DateTime stamp above, so the posted JSON contains
                // the new value.
                var jsonContent = new StringContent(JsonConvert.SerializeObject(payload), Encoding.UTF8, "application/json");

                HttpClient httpClient = new();
                var response = await httpClient.PostAsync(webhookUrl, jsonContent);

                // A non-2xx reply is logged with only its status code; the response body is not
                // read.
                if (response.IsSuccessStatusCode)
                    LogHandler.LogInfo("Business card scan data sent successfully to Zapier.");
                else
                    LogHandler.LogInfo($"Failed to send data: {response.StatusCode}");
            }
            catch (Exception exc)
            {
                LogHandler.LogError(exc);
            }
        }

        /// <summary>
        /// Send ID card scan data to Zapier
        /// </summary>
        public async Task SendIDCardData(string webhookUrl, LicenseScanData licenseScanData)
        {
            try
            {
                var timeStamp = DateTime.UtcNow.ToString("o");
                // Unlike the business card path, the license record is sent exactly as given, with
                // no field stamped here.
                var payload = new ZapierPayload()
                {
                    EventType = "license_scan",
                    Timestamp = timeStamp,
                    Data = licenseScanData
                };

                var jsonContent = new StringContent(JsonConvert.SerializeObject(payload), Encoding.UTF8, "application/json");

                HttpClient httpClient = new();
                var response = await httpClient.PostAsync(webhookUrl, jsonContent);

                // The outcome is only logged, matching the other Send methods, so a rejected post
                // does not reach the caller.
                if (response.IsSuccessStatusCode)
                    LogHandler.LogInfo("License scan data sent successfully to Zapier.");
                else
                    LogHandler.LogInfo($"Failed to send license data to Zapier: {response.StatusCode}");
            }
            catch (Exception exc)
            {
                // As in the other methods, any exception ends here, and the awaiting caller sees a
                // completed Task.
                LogHandler.LogError(exc);
            }
        }
        #endregion
    }
}

namespace WeltaTra.Models
{
    /// <summary>
    /// The JSON body posted to a Zapier webhook: the event name, a UTC ISO 8601 time stamp and the
    /// scan data (DocumentData, BusinessCardData or LicenseScanData).
    /// </summary>
    public class ZapierPayload
    {
        public string EventType { get; set; }
        public string Timestamp { get; set; }
        public object Data { get; set; }
    }
}

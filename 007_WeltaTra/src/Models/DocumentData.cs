namespace WeltaTra.Models
{
    /// <summary>
    /// A scanned document as sent to Zapier with the "document_scan" event.
    /// </summary>
    public class DocumentData
    {
        public string DocumentId { get; set; }
        public string FileName { get; set; }
        public long? FileSize { get; set; }
        public string FileType { get; set; }
        public int PageCount { get; set; }
        public string StorageProvider { get; set; }
        public string FileUrl { get; set; }
        public string UserId { get; set; }
        public string ScanSource { get; set; }
    }
}

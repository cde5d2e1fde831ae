namespace WeltaTra.Models
{
    /// <summary>
    /// One row of the scan-history list, built from a SearchModelScanHistory; Date, FileSize and
    /// PageCount are display text.
    /// </summary>
    public class ScanHistoryModel
    {
        public int Index { get; set; }
        public string Id { get; set; }
        public string Name { get; set; }
        public string FilePath { get; set; }
        public string Date { get; set; }
        public string FileSize { get; set; }
        public string Destination { get; set; }
        public string PageCount { get; set; }
        public string DestinationType { get; set; }
        public bool IsSelected { get; set; }
    }
}

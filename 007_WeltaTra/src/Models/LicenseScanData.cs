namespace WeltaTra.Models
{
    /// <summary>
    /// A scanned driver licence / ID card as sent to Zapier with the "license_scan" event.
    /// </summary>
    public class LicenseScanData
    {
        public string ScanId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string DateOfBirth { get; set; }
        public string Address { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string LicenseNumber { get; set; }
        public string Expiration { get; set; }
        public string Sex { get; set; }
        public string Height { get; set; }
        public string Weight { get; set; }
        public string Eyes { get; set; }
        public string Class { get; set; }
        public string ClassEnd { get; set; }
        public string City { get; set; }
        public string Restrictions { get; set; }
        public string IssueDate { get; set; }
        public string Dd { get; set; }
    }
}

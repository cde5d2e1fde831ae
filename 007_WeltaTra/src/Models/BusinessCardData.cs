namespace WeltaTra.Models
{
    /// <summary>
    /// A scanned business card as sent to Zapier with the "contact_scan" event.
    /// </summary>
    public class BusinessCardData
    {
        public string CardId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Title { get; set; }
        public string Company { get; set; }
        public string Address { get; set; }
        public string Email { get; set; }
        public string OfficePhone { get; set; }
        public string MobilePhone { get; set; }
        public string Fax { get; set; }
        public string Website { get; set; }
        public string Notes { get; set; }
        public string DateTime { get; set; }
    }
}

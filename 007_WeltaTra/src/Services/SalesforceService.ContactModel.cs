namespace WeltaTra.Services;
public partial class SalesforceService
{
    /// <summary>
    /// System-settings key of the stored credential JSON; FileUtility reads the same key
    /// (BizCardAttributeType.SALESFORCE_INSTANCE_URL) and hands the JSON to AddContactAsync.
    /// </summary>
    public const string SALESFORCE_CLOUD_SETTINGS = "SALESFORCE_INSTANCE_URL";

    /// <summary>
    /// The Contact sObject fields posted to {instance}/services/data/v54.0/sobjects/Contact.
    /// </summary>
    public class SalesforceContact
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Title { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string MobilePhone { get; set; }
        public string Fax { get; set; }
        public string MailingStreet { get; set; }
        public string MailingCity { get; set; }
        public string MailingState { get; set; }
        public string MailingPostalCode { get; set; }
        public string Description { get; set; }
    }
}

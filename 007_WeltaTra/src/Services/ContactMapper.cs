using WeltaTra.Models;

namespace WeltaTra.Services
{
    /// <summary>
    /// Turns a business card into the Google People contact shape; blank card fields give no
    /// entry, so the People API gets no empty values.
    /// </summary>
    public static class ContactMapper
    {
        public static GoogleContact ConvertToGoogleContact(BizCardContactModel contact)
        {
            var googleContact = new GoogleContact
            {
                Names = [new Name { GivenName = contact.FirstName, FamilyName = contact.LastName }],
                EmailAddresses = [],
                PhoneNumbers = [],
                Organizations = [],
                Addresses = [],
                Websites = [],
                Biographies = []
            };

            if (!string.IsNullOrWhiteSpace(contact.Email))
                googleContact.EmailAddresses.Add(new EmailAddress { Value = contact.Email });
            foreach (var phone in new[] { contact.OfficePhone, contact.MobilePhone, contact.Fax })
            {
                if (!string.IsNullOrWhiteSpace(phone))
                    googleContact.PhoneNumbers.Add(new PhoneNumber { Value = phone });
            }
            if (!string.IsNullOrWhiteSpace(contact.Company) || !string.IsNullOrWhiteSpace(contact.Title))
                googleContact.Organizations.Add(new Organization { Name = contact.Company, Title = contact.Title });
            if (!string.IsNullOrWhiteSpace(contact.Address) || !string.IsNullOrWhiteSpace(contact.City)
                || !string.IsNullOrWhiteSpace(contact.State) || !string.IsNullOrWhiteSpace(contact.Zip))
                googleContact.Addresses.Add(new Address { StreetAddress = contact.Address, City = contact.City, Region = contact.State, PostalCode = contact.Zip });
            if (!string.IsNullOrWhiteSpace(contact.Website))
                googleContact.Websites.Add(new GoogleWebsite { Value = contact.Website, Type = "work" });
            if (!string.IsNullOrWhiteSpace(contact.Notes))
                googleContact.Biographies.Add(new Biography { Value = contact.Notes });

            return googleContact;
        }
    }
}

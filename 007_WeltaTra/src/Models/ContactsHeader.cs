/*
 * Supplies fixed column labels for contact fields as get-only properties. City, State and Zip have
 * no label here. CreatedTimeStamp is the only label identical to its property name, with no
 * spaces.
 */
namespace WeltaTra.Models;

public static class ContactsHeader
{
    public static string FirstName => "First Name";
    public static string LastName => "Last Name";
    public static string Company => "Company";
    public static string Title => "Title";
    public static string Email => "Email";
    public static string Address => "Address";
    public static string OfficePhone => "Office Phone";
    public static string MobilePhone => "Mobile Phone";
    public static string Fax => "Fax";
    public static string Website => "Website";
    public static string Notes => "Notes";
    public static string CreatedTimeStamp => "CreatedTimeStamp";
}

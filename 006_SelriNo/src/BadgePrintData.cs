using System.Globalization;

namespace SelriNo;

/// <summary>
/// The card fields a badge prints. DOB is MM/dd/yyyy; each mapping's Source picks the field.
/// </summary>
public class BadgePrintData
{
    public string FirstName { get; set; } = "";
    public string LastName { get; set; } = "";
    public string DOB { get; set; } = "";
    public string Sex { get; set; } = "";
    public string Address { get; set; } = "";
    public string City { get; set; } = "";
    public string State { get; set; } = "";
    public string Zip { get; set; } = "";
    public string LicenseNumber { get; set; } = "";
    public string IssueDate { get; set; } = "";
    public string Expiration { get; set; } = "";
    public string Height { get; set; } = "";
    public string Weight { get; set; } = "";
    public string EyeColor { get; set; } = "";
    public string DocumentDiscriminator { get; set; } = "";
    public byte[] PhotoBytes { get; set; }

    /// <summary>Whole years from DOB to today; null when DOB is not MM/dd/yyyy.</summary>
    public int? GetAge()
    {
        if (!DateTime.TryParseExact(DOB, "MM/dd/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var dob))
            return null;
        var today = DateTime.Today;
        int age = today.Year - dob.Year;
        if (dob.Date > today.AddYears(-age)) age--;
        return age;
    }

    /// <summary>The text a mapping prints; an unknown source, or the photo, gives an empty string.</summary>
    public string ResolveField(PrintFieldMapping mapping)
    {
        switch (mapping.Source)
        {
            case DataSource.Name:
                // NameFormat 2 is "Last, First", as the wristband stores it; any other is "First Last".
                return mapping.NameFormat == 2 ? $"{LastName}, {FirstName}" : $"{FirstName} {LastName}";
            case DataSource.PatientName: return $"{LastName}, {FirstName}";
            case DataSource.DOB: return DOB;
            case DataSource.Sex: return Sex;
            case DataSource.BarcodeData: return LicenseNumber;
            case DataSource.AddressLine1: return Address;
            case DataSource.CityStateZip: return $"{City}, {State} {Zip}";
            case DataSource.Date:
                return DateTime.Now.ToString(string.IsNullOrEmpty(mapping.DateFormat) ? "MMM d, yyyy" : mapping.DateFormat);
            case DataSource.Literal: return mapping.LiteralValue ?? "";
            default: return "";
        }
    }
}

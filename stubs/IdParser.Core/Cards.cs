// Stands in for the IdParser.Core library (AAMVA card parsing): the card types its callers read, written from those callers.
namespace IdParser.Core
{
    public enum Validation
    {
        Strict,
        None
    }

    /// <summary>
    /// The issuing country; it decides how dates are written (US: MMDDCCYY, Canada: CCYYMMDD).
    /// </summary>
    public enum Country
    {
        USA,
        Canada
    }

    public enum Sex
    {
        Male = 1,
        Female = 2,
        NotSpecified = 9
    }

    /// <summary>
    /// One element of the card: its text as read, and the value parsed from it (default when absent or unreadable).
    /// </summary>
    public class Field<T>
    {
        public string RawValue { get; set; }
        public T Value { get; set; }
    }

    public class IdentificationCard
    {
        public Field<string> IdNumber { get; set; } = new();
        public Field<string> FirstName { get; set; } = new();
        public Field<string> LastName { get; set; } = new();
        public Field<string> StreetLine1 { get; set; } = new();
        public Field<string> StreetLine2 { get; set; } = new();
        public Field<string> City { get; set; } = new();
        public Field<string> JurisdictionCode { get; set; } = new();
        public Field<string> PostalCode { get; set; } = new();
        public Field<string> DocumentDiscriminator { get; set; } = new();
        public Field<DateTime?> DateOfBirth { get; set; } = new();
        public Field<DateTime?> ExpirationDate { get; set; } = new();
        public Field<DateTime?> IssueDate { get; set; } = new();
        public Field<Sex?> Sex { get; set; } = new();
        public Field<string> Height { get; set; } = new();
        public Field<string> Weight { get; set; } = new();
        public Field<string> EyeColor { get; set; } = new();
        public Field<string> HairColor { get; set; } = new();
    }

    public class DriversLicense : IdentificationCard
    {
        public Field<string> VehicleClass { get; set; } = new();
        public Field<string> RestrictionCodes { get; set; } = new();
        public Field<string> EndorsementCodes { get; set; } = new();
    }

    public class ParseResult
    {
        public IdentificationCard Card { get; set; }
    }
}

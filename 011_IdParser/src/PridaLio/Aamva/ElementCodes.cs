/*
 * Defines fixed lookup data for AAMVA element codes. It has string constants for some three-letter
 * codes, a table from code to display label, a table giving some codes an expected length and
 * validation pattern, and decoding tables for eye color, hair color and sex values. Each table is
 * a read-only view over a dictionary built with ordinal comparison, so keys must match exactly,
 * including case. Nothing here parses input: the tables are static, built once when the class is
 * initialized, and shared by all users.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace PridaLio.Aamva;

/// <summary>
/// Human-readable element names + basic validation patterns for fixed-format AAMVA DL/ID elements.
/// </summary>
public static class ElementCodes
{
    /// <summary>
    /// The constants cover only part of the codes in Names. For vehicle class, restrictions and
    /// endorsements they use DCA, DCB and DCD, while Names gives the same labels to DAR, DAS and
    /// DAT as well. InventoryControlNumber uses DCK, and Names also gives that label to DDM.
    /// </summary>
    public const string FirstName = "DAC";
    public const string MiddleName = "DAD";
    public const string LastName = "DCS";
    public const string NameSuffix = "DCU";
    public const string FullName = "DAA";
    public const string ComplianceType = "DDA";
    public const string ExpirationDate = "DBA";
    public const string IssueDate = "DBD";
    public const string BirthDate = "DBB";
    public const string Height = "DAU";
    public const string WeightLbs = "DAW";
    public const string LicenseNumber = "DAQ";
    public const string AddressLine1 = "DAG";
    public const string AddressLine2 = "DAH";
    public const string AddressZip = "DAK";
    public const string AddressState = "DAJ";
    public const string InventoryControlNumber = "DCK";
    public const string AddressCity = "DAI";
    public const string DocumentDiscriminator = "DCF";
    public const string VehicleClass = "DCA";
    public const string Restrictions = "DCB";
    public const string Endorsements = "DCD";

    /// <summary>
    /// Covers more codes than the constants above, such as DBC, DAY and DAZ. Indexing with a code
    /// that is not present throws KeyNotFoundException, so TryGetValue suits input whose codes are
    /// not known in advance.
    /// </summary>
    public static readonly IReadOnlyDictionary<string, string> Names =
        new Dictionary<string, string>(StringComparer.Ordinal)
        {
            ["DAC"] = "First Name",
            ["DCS"] = "Last Name",
            ["DAD"] = "Middle Name",
            ["DBA"] = "Expiration Date",
            ["DBB"] = "Date of Birth",
            ["DBD"] = "Issue Date",
            ["DBC"] = "Sex",
            ["DAU"] = "Height",
            ["DAW"] = "Weight (lbs)",
            ["DAY"] = "Eye Color",
            ["DAZ"] = "Hair Color",
            ["DAG"] = "Street 1 (Address)",
            ["DAH"] = "Street 2 (Address)",
            ["DAI"] = "City",
            ["DAJ"] = "State",
            ["DAK"] = "Postal Code / ZIP",
            ["DCG"] = "Country",
            ["DAQ"] = "License Number",
            ["DAR"] = "Vehicle Class",
            ["DAS"] = "Restrictions",
            ["DAT"] = "Endorsements",
            ["DCF"] = "Document Discriminator",
            ["DDA"] = "Compliance Type (REAL ID(R))",
            ["DDB"] = "Card Revision Date",
            ["DCL"] = "Race / Ethnicity",
            ["DCM"] = "Standard Vehicle Class",
            ["DDE"] = "Last Name (Truncation)",
            ["DDF"] = "First Name (Truncation)",
            ["DDG"] = "Middle Name (Truncation)",
            ["DDH"] = "Under 18 Until",
            ["DDI"] = "Under 19 Until",
            ["DDJ"] = "Under 21 Until",
            ["DDK"] = "Organ Donor",
            ["DDL"] = "Veteran",
            ["DDM"] = "Inventory Control Number",
            ["DDN"] = "Standard Alias Name",
            ["DDO"] = "Jurisdiction Postal Code",
            ["DDP"] = "Address Jurisdiction Code",
            ["DDQ"] = "Name Suffix (alt)",
            ["DDR"] = "Title of Self Disclosure",
            ["DDS"] = "R.F.ID Issue Date",
            ["DDT"] = "R.F.ID Status Change Date",
            ["DDU"] = "Last Name / Possibly R.F.ID Secondary Code",
            ["DDV"] = "First Name / Possibly R.F.ID Secondary Code",
            ["DDW"] = "Middle Name / Possibly R.F.ID Secondary Code",
            ["DDX"] = "Last Name (alt)",
            ["DDY"] = "First Name (alt)",
            ["DDZ"] = "Middle Name (alt)",
            ["DDD"] = "Current Country Code",
            ["DAA"] = "Full Name",
            ["DAB"] = "Last Name (version 1)",
            ["DCT"] = "Given Names (version 2)",
            ["DCU"] = "Name Suffix",
            ["DCK"] = "Inventory Control Number",
            ["DCA"] = "Vehicle Class",
            ["DCB"] = "Restrictions",
            ["DCD"] = "Endorsements"
        };

    /// <summary>
    /// Element code -> (expected fixed length, regex) where applicable.
    /// </summary>
    public static readonly IReadOnlyDictionary<string, (int Length, Regex Pattern)> FixedLength =
        new Dictionary<string, (int, Regex)>(StringComparer.Ordinal)
        {
            // Only the codes listed here have an entry. Each pattern is anchored at both ends and
            // is what limits the content, while the stored length can differ from what the pattern
            // accepts. DAK is listed as 11 yet matches five or nine digits plus optional trailing
            // whitespace, so 12345 and 123456789 followed by two spaces both pass. DAW is listed
            // as 3 but accepts 85 as well as 185. The date codes accept any eight digits, 99999999
            // included, because no calendar check is made.
            ["DBA"] = (8, new Regex(@"^\d{8}$", RegexOptions.Compiled)),
            ["DBD"] = (8, new Regex(@"^\d{8}$", RegexOptions.Compiled)),
            ["DBB"] = (8, new Regex(@"^\d{8}$", RegexOptions.Compiled)),
            ["DCL"] = (1, new Regex(@"^[0-5]$", RegexOptions.Compiled)),
            ["DAK"] = (11, new Regex(@"^\d{5}(\d{4})?\s*$", RegexOptions.Compiled)),
            ["DAW"] = (3, new Regex(@"^\d{2,3}$", RegexOptions.Compiled)),
            ["DBC"] = (1, new Regex(@"^[1-3]$", RegexOptions.Compiled)),
            ["DDA"] = (1, new Regex(@"^[FN]$", RegexOptions.Compiled)),
            ["DDH"] = (8, new Regex(@"^\d{8}$", RegexOptions.Compiled)),
            ["DDI"] = (8, new Regex(@"^\d{8}$", RegexOptions.Compiled)),
            ["DDJ"] = (8, new Regex(@"^\d{8}$", RegexOptions.Compiled)),
            ["DDK"] = (1, new Regex(@"^[01]$", RegexOptions.Compiled)),
            ["DDL"] = (1, new Regex(@"^[01]$", RegexOptions.Compiled))
        };

    /// <summary>
    /// Three-letter codes map to display names. Because matching is ordinal, a lowercase code such
    /// as blu finds no entry.
    /// </summary>
    public static readonly IReadOnlyDictionary<string, string> EyeColor =
        new Dictionary<string, string>(StringComparer.Ordinal)
        {
            ["BLK"] = "Black",
            ["BLU"] = "Blue",
            ["BRO"] = "Brown",
            ["GRY"] = "Gray",
            ["GRN"] = "Green",
            ["HAZ"] = "Hazel",
            ["MAR"] = "Maroon",
            ["PNK"] = "Pink",
            ["DIC"] = "Dichromatic",
            ["UNK"] = "Unknown"
        };

    /// <summary>
    /// BLK, BRO and GRY also appear in EyeColor. Keeping the tables separate lets each field decode
    /// its own set of codes.
    /// </summary>
    public static readonly IReadOnlyDictionary<string, string> HairColor =
        new Dictionary<string, string>(StringComparer.Ordinal)
        {
            ["BAL"] = "Bald",
            ["BLK"] = "Black",
            ["BLN"] = "Blond/Strawberry",
            ["BRO"] = "Brown",
            ["GRY"] = "Gray",
            ["RED"] = "Red",
            ["SDY"] = "Sandy",
            ["WHI"] = "White",
            ["UNK"] = "Unknown"
        };

    /// <summary>
    /// Holds both digit codes and letter forms. A 3, which the DBC pattern allows, has no entry
    /// here, and neither do lowercase m or f. UNSPECIFIED, M and F have entries but fail the DBC
    /// pattern.
    /// </summary>
    public static readonly IReadOnlyDictionary<string, string> Sex =
        new Dictionary<string, string>(StringComparer.Ordinal)
        {
            ["1"] = "Male",
            ["2"] = "Female",
            ["UNSPECIFIED"] = "Unspecified",
            ["M"] = "Male",
            ["F"] = "Female"
        };
}

/*
 * Holds the fields read from one AAMVA DL/ID record as nullable properties, so an element missing
 * from the input stays null rather than taking a default value. Next to the decoded values it
 * keeps the raw element map, the raw input and a list of parse errors. FullName is derived from
 * the name parts each time it is read. ToJson renders the whole object as indented JSON.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace PridaLio.Aamva;

public class AamvaResult
{
    public bool Valid { get; set; }
    /// <summary>
    /// Starts as an empty list, so errors can be appended without a null check, and ToJson writes
    /// [] for it rather than leaving it out.
    /// </summary>
    public List<string> ParseErrors { get; set; } = new();

    public string? IssuerId { get; set; }
    public string? IssuerName { get; set; }
    public int? AamvaVersion { get; set; }
    public int? JurisdictionVersion { get; set; }
    public int? SubfileCount { get; set; }

    public string? FirstName { get; set; }
    public string? MiddleName { get; set; }
    public string? LastName { get; set; }
    public string? NameSuffix { get; set; }
    public string? DateOfBirth { get; set; }
    public string? ExpirationDate { get; set; }
    public string? IssueDate { get; set; }
    public int? Age { get; set; }
    public bool? IsExpired { get; set; }
    public bool? IsUnder18 { get; set; }
    public bool? IsUnder21 { get; set; }

    public string? Sex { get; set; }
    public string? Height { get; set; }
    public string? WeightLbs { get; set; }
    public string? EyeColor { get; set; }
    public string? HairColor { get; set; }
    public string? AddressStreet1 { get; set; }
    public string? AddressStreet2 { get; set; }
    public string? AddressCity { get; set; }
    public string? AddressState { get; set; }
    public string? AddressZip { get; set; }
    public string? Country { get; set; }
    public string? LicenseNumber { get; set; }
    public string? DocumentDiscriminator { get; set; }
    public string? InventoryControlNumber { get; set; }
    public string? ComplianceType { get; set; }
    public bool? IsRealId { get; set; }
    public bool? OrganDonor { get; set; }
    public bool? Veteran { get; set; }
    public string? VehicleClass { get; set; }
    public string? Restrictions { get; set; }
    public string? Endorsements { get; set; }

    /// <summary>
    /// Also starts empty, so it is serialized as {} even when nothing was stored in it, unless a
    /// caller assigns null.
    /// </summary>
    public Dictionary<string, string> RawElements { get; set; } = new();
    public string? RawInput { get; set; }

    /// <summary>
    /// Left out of the JSON because it is recomputed from the name parts. Blank parts are skipped,
    /// so First JOHN, Middle null, Last DOE and Suffix JR give JOHN DOE JR, and when every part is
    /// blank the result is an empty string.
    /// </summary>
    [JsonIgnore]
    public string FullName => string.Join(" ", new[] { FirstName, MiddleName, LastName }
                                                .Where(s => !string.IsNullOrWhiteSpace(s)))
        + (string.IsNullOrWhiteSpace(NameSuffix) ? "" : " " + NameSuffix);

    /// <summary>
    /// WhenWritingNull drops every null property, so an unset field is absent from the output
    /// rather than written as null.
    /// </summary>
    public string ToJson() =>
        JsonSerializer.Serialize(this, new JsonSerializerOptions
        {
            WriteIndented = true,
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull
        });
}

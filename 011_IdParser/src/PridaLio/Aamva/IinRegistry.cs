using System.Collections.Generic;

namespace PridaLio.Aamva;

/// <summary>
/// Maps implementation identification numbers (IINs) to the jurisdiction
/// that issued the card. An IIN not listed here yields null.
/// </summary>
public static class IinRegistry
{
    public static string? GetIssuerName(string? iin)
    {
        // Dictionary lookups throw ArgumentNullException on a null key, so null must be turned
        // away here to keep the documented "unknown yields null" contract.
        if (iin is null) return null;
        // The match is exact and ordinal: the IIN must be the six digits alone, so "636021 " or a
        // longer prefix such as "6360210" returns null rather than "California".
        return Issuers.TryGetValue(iin, out string? name) ? name : null;
    }

    /// <summary>
    /// Keys are six-digit IIN strings. The ordinal comparer makes lookups case- and
    /// culture-independent, and duplicate keys in this initializer would throw at type
    /// initialization. Callers see it only as read-only, and several IINs may map to one issuer.
    /// </summary>
    public static readonly IReadOnlyDictionary<string, string> Issuers =
        new Dictionary<string, string>(System.StringComparer.Ordinal)
        {
            ["636007"] = "Alaska",
            ["636011"] = "Arizona",
            ["636019"] = "Arkansas",
            ["636021"] = "California",
            ["636026"] = "Colorado",
            ["636058"] = "Delaware",
            ["636033"] = "District of Columbia",
            ["636022"] = "Connecticut",
            ["636047"] = "Florida",
            ["636030"] = "Georgia",
            ["636032"] = "Hawaii",
            ["636037"] = "Idaho",
            ["636043"] = "Illinois",
            ["636018"] = "Indiana",
            ["636014"] = "Iowa",
            ["636020"] = "Kansas",
            ["636046"] = "Kentucky",
            ["636010"] = "Louisiana",
            ["636015"] = "Maine",
            ["636003"] = "Maryland",
            ["636005"] = "Massachusetts",
            ["636038"] = "Michigan",
            ["636051"] = "Minnesota",
            ["636055"] = "Mississippi",
            ["636002"] = "Missouri",
            ["636060"] = "New Mexico",
            ["636008"] = "New Hampshire",
            ["636004"] = "New Jersey",
            ["636048"] = "New York",
            ["636039"] = "North Carolina",
            ["636061"] = "North Dakota",
            ["636001"] = "Nebraska",
            ["636013"] = "Ohio",
            ["636009"] = "Oklahoma",
            ["636052"] = "Oregon",
            ["636053"] = "Pennsylvania",
            ["636049"] = "South Carolina",
            ["636045"] = "Rhode Island",
            ["636023"] = "Maryland/Georgia (combined)",
            ["636044"] = "Tennessee",
            ["636040"] = "Texas",
            ["636054"] = "Utah",
            ["636024"] = "Vermont",
            ["636006"] = "Virginia",
            ["636016"] = "Washington",
            ["636025"] = "West Virginia",
            ["636056"] = "Wisconsin",
            ["636059"] = "Wyoming",
            ["636050"] = "Montana",
            ["636012"] = "Nevada",
            ["636036"] = "Maine",
            ["636027"] = "Alabama",
            ["636017"] = "Vermont (alternate IIN)",
            ["636042"] = "Tennessee (alternate IIN)",
            ["636057"] = "South Dakota",
        };
}

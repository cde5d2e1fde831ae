/*
 * Resolves a six-digit issuer number to a place name through a fixed table, with GetIssuerName
 * wrapping a plain dictionary lookup on the public Issuers map.
 */
using System.Collections.Generic;

namespace PridaLio.Aamva;

/// <summary>
/// Maps implementation identification numbers (IINs) to the jurisdiction
/// that issued the card. An IIN not listed here yields null.
/// </summary>
public static class IinRegistry
{
    /// <summary>
    /// Returns null for a null argument and for any key absent from Issuers, and it never throws.
    /// The input is neither trimmed nor normalised, so "636014" yields "California" while "0636014"
    /// yields null.
    /// </summary>
    public static string? GetIssuerName(string? iin)
    {
        // This guard is needed because Dictionary.TryGetValue throws ArgumentNullException on a
        // null key. The early return turns that case into the same null result as an unknown IIN.
        if (iin is null) return null;
        // The match is exact and ordinal: the IIN must be the six digits alone, so "636021 " or a
        // longer prefix such as "6360210" returns null rather than "Arkansas".
        return Issuers.TryGetValue(iin, out string? name) ? name : null;
    }

    /// <summary>
    /// The table is built once, before the class is first used, and is shared by every lookup. The
    /// entries form two runs: 636000 to 636062 without gaps, then 604426 to 604434. The ordinal
    /// comparer compares characters exactly, independent of culture. The entries use indexer
    /// syntax, so a repeated key would silently replace the earlier name instead of throwing. Each
    /// added IIN must therefore be checked for uniqueness by hand.
    /// </summary>
    public static readonly IReadOnlyDictionary<string, string> Issuers =
        new Dictionary<string, string>(System.StringComparer.Ordinal)
        {
            ["636000"] = "Virginia",
            ["636001"] = "New York",
            ["636002"] = "Massachusetts",
            ["636003"] = "Maryland",
            ["636004"] = "North Carolina",
            ["636005"] = "South Carolina",
            ["636006"] = "Connecticut",
            ["636007"] = "Louisiana",
            ["636008"] = "Montana",
            ["636009"] = "New Mexico",
            ["636010"] = "Florida",
            ["636011"] = "Delaware",
            ["636012"] = "Ontario",
            ["636013"] = "Nova Scotia",
            ["636014"] = "California",
            ["636015"] = "Texas",
            ["636016"] = "Newfoundland and Labrador",
            ["636017"] = "New Brunswick",
            ["636018"] = "Iowa",
            ["636019"] = "Guam",
            ["636020"] = "Colorado",
            ["636021"] = "Arkansas",
            ["636022"] = "Kansas",
            ["636023"] = "Ohio",
            ["636024"] = "Vermont",
            ["636025"] = "Pennsylvania",
            ["636026"] = "Arizona",
            ["636027"] = "US Department of State",
            ["636028"] = "British Columbia",
            ["636029"] = "Oregon",
            ["636030"] = "Missouri",
            ["636031"] = "Wisconsin",
            ["636032"] = "Michigan",
            ["636033"] = "Alabama",
            ["636034"] = "North Dakota",
            ["636035"] = "Illinois",
            ["636036"] = "New Jersey",
            ["636037"] = "Indiana",
            ["636038"] = "Minnesota",
            ["636039"] = "New Hampshire",
            ["636040"] = "Utah",
            ["636041"] = "Maine",
            ["636042"] = "South Dakota",
            ["636043"] = "District of Columbia",
            ["636044"] = "Saskatchewan",
            ["636045"] = "Washington",
            ["636046"] = "Kentucky",
            ["636047"] = "Hawaii",
            ["636048"] = "Manitoba",
            ["636049"] = "Nevada",
            ["636050"] = "Idaho",
            ["636051"] = "Mississippi",
            ["636052"] = "Rhode Island",
            ["636053"] = "Tennessee",
            ["636054"] = "Nebraska",
            ["636055"] = "Georgia",
            ["636056"] = "Coahuila",
            ["636057"] = "Hidalgo",
            ["636058"] = "Oklahoma",
            ["636059"] = "Alaska",
            ["636060"] = "Wyoming",
            ["636061"] = "West Virginia",
            ["636062"] = "US Virgin Islands",
            ["604426"] = "Prince Edward Island",
            ["604427"] = "American Samoa",
            ["604428"] = "Quebec",
            ["604429"] = "Yukon",
            ["604430"] = "Northern Mariana Islands",
            ["604431"] = "Puerto Rico",
            ["604432"] = "Alberta",
            ["604433"] = "Nunavut",
            ["604434"] = "Northwest Territories",
        };
}

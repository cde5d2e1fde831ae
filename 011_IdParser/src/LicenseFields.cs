/*
 * Defines shared, read-only Field<T> descriptors, each built by small factory methods that call
 * the five-argument Field<T> constructor positionally. Of fills only the code, leaving the value
 * at default(T), the next two slots null and the last argument false; the other two factories pass
 * true.
 */
using IdParser.Core;
using IdParser.Core.Attributes;

internal static class LicenseFields
{
    static Field<T> Of<T>(string? code)
    {
        return new Field<T>(code, default, null, null, false);
    }

    /// <summary>
    /// Puts expirationCode in the third constructor slot and null in the fourth.
    /// </summary>
    internal static Field<T> CreateWithDefault<T>(string code, T defaultValue, string expirationCode)
    {
        return new Field<T>(code, defaultValue, expirationCode, null, true);
    }

    /// <summary>
    /// Here count takes the third slot and expirationCode the fourth; the value stays default(T),
    /// null for reference and nullable types.
    /// </summary>
    internal static Field<T> CreateMapped<T>(string code, string? count, string expirationCode)
    {
        return new Field<T>(code, default, count, expirationCode, true);
    }

    /// <summary>
    /// Static readonly fields are created once, when the class is first used, so every caller
    /// shares the same instances.
    /// </summary>
    internal static readonly Field<IssuerIdentificationNumber> IssuerNumber = Of<IssuerIdentificationNumber>(null);
    internal static readonly Field<AAMVAVersion> AamvaVersion = Of<AAMVAVersion>(null);
    internal static readonly Field<ComplianceType?> Compliance = Of<ComplianceType?>(DAJTag.ComplianceType);
    internal static readonly Field<Country> IssuingCountry = Of<Country>(DAITag.Country);
    internal static readonly Field<Sex?> Sex = Of<Sex?>(DBCTag.Sex);
    internal static readonly Field<EyeColor?> EyeColor = Of<EyeColor?>(DAYTag.EyeColor);
    internal static readonly Field<HairColor?> HairColor = Of<HairColor?>(DAZTag.HairColor);
    internal static readonly Field<Ethnicity?> Ethnicity = Of<Ethnicity?>(DCETag.Ethnicity);
    internal static readonly Field<Height> Height = Of<Height>(DAUTag.Height);
    /// <summary>
    /// Entries built with a null code, like this one, carry no tag code.
    /// </summary>
    internal static readonly Field<Weight> Weight = Of<Weight>(null);
    internal static readonly Field<WeightRange?> WeightRange = Of<WeightRange?>(DCBTag.WeightRange);
    /// <summary>
    /// The default value here is false, while OptionalFlag's bool? default is null.
    /// </summary>
    internal static readonly Field<bool> Flag = Of<bool>(null);
    internal static readonly Field<bool?> OptionalFlag = Of<bool?>(null);
    internal static readonly Field<DateTime?> DateValue = Of<DateTime?>(null);
    internal static readonly Field<int> IntValue = Of<int>(null);
    internal static readonly Field<string> TextValue = Of<string>(null);
    internal static readonly Field<string> OtherText = Of<string>(null);
}

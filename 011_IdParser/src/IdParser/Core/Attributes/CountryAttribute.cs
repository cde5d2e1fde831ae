namespace IdParser.Core.Attributes;

/// <summary>
/// Represents an enum value for specific country.
/// </summary>
/// <param name="country">Value representing a country like United States of America or Croatia</param>
[AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = false)]
public sealed class CountryAttribute(Country country) : Attribute
{
    /// <summary>
    /// Value representing a country like United States or Croatia.
    /// </summary>
    public Country Country { get; } = country;
}

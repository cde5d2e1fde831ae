namespace IdParser.Core.Attributes;

/// <summary>
/// Represents an enum member abbreviation, that is a shorter textual representation of an enum member.
/// </summary>
[AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = false)]
public sealed class AbbreviationAttribute : Attribute
{
    /// <param name="abbreviation">Abbreviation for an enum value; must not be empty or white space.</param>
    public AbbreviationAttribute(string abbreviation)
    {
        // Rejecting null, empty or white-space text here keeps every tag usable as output, so
        // readers of this attribute never need to check for a blank abbreviation.
        ArgumentException.ThrowIfNullOrWhiteSpace(abbreviation);
        Abbreviation = abbreviation;
    }

    /// <summary>
    /// Abbreviation for an enum value.
    /// </summary>
    public string Abbreviation { get; }
}

namespace IdParser.Core.Attributes;

/// <summary>
/// Represents an enum member description that provides better explanation what an enum value stands for.
/// </summary>
[AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = false)]
public sealed class DescriptionAttribute : Attribute
{
    /// <param name="description">Description for an enum value; must not be empty or white space.</param>
    public DescriptionAttribute(string description)
    {
        // Null, empty or white-space text is rejected at construction, so a description read back
        // from an enum member is never blank.
        ArgumentException.ThrowIfNullOrWhiteSpace(description);
        Description = description;
    }

    /// <summary>
    /// Description for an enum value.
    /// </summary>
    public string Description { get; }
}

/// <summary>
/// Immutable record bundling four strings, compared by value rather than reference.
/// </summary>
internal record IdentityEntry(string Code, string Label, string Value, string Detail);

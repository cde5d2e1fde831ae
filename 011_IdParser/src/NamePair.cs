/// <summary>
/// Represents a structured pair of values parsed from a serialized string.
/// </summary>
/// <param name="First">The first value.</param>
/// <param name="Second">The second value (if set, else null).</param>
internal record NamePair(string First, string? Second);

/// <summary>
/// Parses serialized strings into structured pairs.
/// </summary>
internal static class NamePairParser
{
    private static readonly char[] Separators = [',', '$', ' '];

    /// <summary>
    /// Tries to parse the string to a structured pair.
    /// </summary>
    /// <param name="value">The string to be parsed.</param>
    /// <returns>The parsed pair or null</returns>
    internal static NamePair? Parse(string value)
    {
        // Null, empty or all-whitespace input yields null.
        if (string.IsNullOrWhiteSpace(value))
        {
            return null;
        }

        // Split keeps empty entries, so leading or doubled separators give empty parts; for
        // "A,B$C" only "A" and "B" are used and "C" is dropped.
        string[] parts = value.Split(Separators);

        // Split always returns at least one element, so parts[0] exists.
        string first = parts[0].Trim();
        string? second = null;
        if (parts.Length > 1)
        {
            second = IdParser.Core.IdParserExtensions.a(parts[1].Trim());
        }

        return new NamePair(first, second);
    }
}

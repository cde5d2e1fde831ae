/// <summary>
/// Holds the two parts of a split value; Second may be null.
/// </summary>
internal record IdTokenPair(string First, string Second);

// Stands in for the obfuscator's string-table accessors, whose data is not in the repository: each returns string.Empty.
internal static class StringDecryptor
{
    internal static string LookupString(int id) => string.Empty;
}

internal static class p
{
    internal static string a(int id) => string.Empty;
}

internal static class StringTable
{
    internal static string Get(int id) => string.Empty;
}

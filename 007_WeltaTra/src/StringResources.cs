// The obfuscator's string-table accessor that 007 calls and no file defines. Its table is not in the
// repo, so no text is decoded: every lookup returns an empty string.
internal static class StringResources
{
    public static string Lookup(int id)
    {
        return string.Empty;
    }
}

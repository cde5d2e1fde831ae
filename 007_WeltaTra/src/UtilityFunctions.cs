// The obfuscator's string accessor (UtilityFunctions.db) that 007 calls and no file defines. Its table is not in the
// repo, so no text is decoded: every lookup returns an empty string.
internal static class UtilityFunctions
{
    public static string db(string id)
    {
        return string.Empty;
    }
}

// The hidden-string accessor: its table is not in the repo, so every lookup gives an empty string.
internal static class StringTable
{
    public static string GetString(int id) => string.Empty;
}

// Hidden-string accessor that no file defines: the smallest class that compiles; the strings are not in the repo.
internal static class StringResolver
{
    internal static string Lookup(int id) => string.Empty;
}

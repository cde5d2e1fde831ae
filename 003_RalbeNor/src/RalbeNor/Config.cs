namespace RalbeNor;

public static class Config
{
    /// <summary>
    /// Folder of the word lists inside the app package; empty means the package root.
    /// </summary>
    public static string assetsPath = string.Empty;
}

public static class TextStrings
{
    public const string commaToken = ",";
    public const string lineFeed = "\n";
}

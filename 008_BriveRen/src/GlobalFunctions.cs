namespace BriveRen;

public static class GlobalFunctions
{
    /// <summary>
    /// The licence files live in the app's own folder under the user's local application data.
    /// </summary>
    public static string GetLicenseCodePath(string fileName)
    {
        string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "WeltaTra");
        Directory.CreateDirectory(folder);
        return Path.Combine(folder, fileName);
    }
}

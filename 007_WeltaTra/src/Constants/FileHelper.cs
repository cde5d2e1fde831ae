namespace WeltaTra.Constants;

// Size units of the file-size text FileUtility writes ("1.5 MB"); const because they are switch labels.
public class FileHelper
{
    public const string SizeKB = "KB";
    public const string SizeMB = "MB";
    public const string SizeGB = "GB";
}

namespace WeltaTra.Constants;

// File-type names compared with the selected file-type text of the profile settings.
public class ExtensionStr
{
    public const string PDF = WeltaTraConstants.FILE_TYPE_PDF;
    public const string PNG = "PNG";
    public const string JPEG = WeltaTraConstants.FILE_TYPE_JPEG;
    public const string WEBP = "WEBP";
}

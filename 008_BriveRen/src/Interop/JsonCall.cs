namespace BriveRen.Interop;

public static class JsonCall
{
    public const string SET_CURRENT_SCANNER = "SET_CURRENT_SCANNER";
    public const string UPDATE_PDF_PROPERTIES = "UPDATE_PDF_PROPERTIES";
}

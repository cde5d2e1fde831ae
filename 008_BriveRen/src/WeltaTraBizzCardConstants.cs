namespace BriveRen;

public static class WeltaTraBizzCardConstants
{
    public const string BIZ_SERIAL_KEY_FILE_NAME = "BizCardSerialKey.lic";
    public const string ID_SERIAL_KEY_FILE_NAME = "IdSerialKey.lic";
    public const string TEMP_ID_KEY_FILE_NAME = "TempIdKey.lic";
    public const string TEMP_BCS_KEY_FILE_NAME = "TempBcsKey.lic";
    public const string ID_SERIAL_KEY_TITLE = "IdSerialKey";
}

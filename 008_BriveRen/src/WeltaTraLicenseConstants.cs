namespace BriveRen;

public static class WeltaTraLicenseConstants
{
    // The maker's validation key is not in the source: it stays empty, so no licence code validates.
    public const string VALIDATION_KEY = "";

    // A setting the host may change; it points at this machine.
    public static string AS_ATHENA_BASIC_LICENSE_SERVICE_URL = "http://localhost/Licensing/Service.asmx";
}

namespace BriveRen;

public enum LicenseType
{
    BizCard,
    ID,
    BCS,
    WeltaTra,
    Business,
    Driver,
    DriverLicense,
    BusinessScan,
    IdCardScan,
    Enterprise,
}

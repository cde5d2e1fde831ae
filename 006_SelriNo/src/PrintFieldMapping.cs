namespace SelriNo;

/// <summary>
/// One slot of a template, stored in PrintTemplate.FieldMappingsJson: the property names are the
/// stored format.
/// </summary>
public class PrintFieldMapping
{
    public string SlotName { get; set; } = "";
    public DataSource Source { get; set; }
    public int NameFormat { get; set; }
    public string LiteralValue { get; set; } = "";
    public string DateFormat { get; set; } = "";
    public int PhotoMode { get; set; }
    public int BarcodeType { get; set; }
    public bool IsBold { get; set; }
    public bool IsItalic { get; set; }
    public string FontSizeCategory { get; set; }
}

/// <summary>Source codes of a mapping, as the built-in templates store them.</summary>
public enum DataSource
{
    None = 0,
    Name = 2,
    PatientName = 3,
    DOB = 5,
    Sex = 7,
    BarcodeData = 8,
    AddressLine1 = 9,
    CityStateZip = 13,
    Date = 16,
    Photo = 19,
    Literal = 20
}

public static class TemplateTypeEnum
{
    public const int VisitorSticker = 0;
    public const int AddressLabel = 1;
    public const int Wristband = 2;
    public const int EventBadge = 3;
    public const int ConferenceBadge = 4;
}

/// <summary>
/// Photo sizes. Medium is 0: the built-in Photo slots store 0, or no PhotoMode at all, and expect
/// the photo that a template without a Photo slot also gets.
/// </summary>
public static class PhotoModeEnum
{
    public const int Medium = 0;
    public const int None = 1;
    public const int Tiny = 2;
    public const int Small = 3;
    public const int Large = 4;
}

/// <summary>The built-in templates store 0 for their linear barcodes and 2 for their QR codes.</summary>
public static class BarcodeTypeEnum
{
    public const int Code128 = 0;
    public const int QRCode = 2;
    public const int None = 5;
}

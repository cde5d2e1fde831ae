namespace SelriNo;

public enum SlotKind { FreeText, Dropdown, Barcode }

/// <summary>A choice for a slot; picking it copies its values into the slot's mapping.</summary>
public class SlotOption
{
    public string Label { get; set; } = "";
    public DataSource Source { get; set; }
    public int NameFormat { get; set; }
    public string DateFormat { get; set; } = "";
    public int PhotoMode { get; set; }
    public bool IsLiteral { get; set; }
}

/// <summary>A slot that a template type draws, with the values of its built-in mapping.</summary>
public class SlotDef
{
    public string SlotName { get; set; } = "";
    public string DisplayName { get; set; } = "";
    public SlotKind Kind { get; set; }
    public List<SlotOption> Options { get; set; } = new();
    public DataSource DefaultSource { get; set; }
    public int DefaultNameFormat { get; set; }
    public string DefaultDateFormat { get; set; } = "";
    public int DefaultBarcodeType { get; set; }
    public string DefaultLiteralValue { get; set; } = "";
}

/// <summary>
/// The editable slots of each template type, the same slots and defaults as the built-in templates
/// QualaNor seeds.
/// </summary>
public static class BadgeSlotDefinitions
{
    public static readonly List<(string Label, int BarcodeType)> BarcodeTypeOptions = new()
    {
        ("Code 128", BarcodeTypeEnum.Code128),
        ("QR Code", BarcodeTypeEnum.QRCode),
        ("None", BarcodeTypeEnum.None)
    };

    private static SlotOption Custom => new() { Label = "Custom text", Source = DataSource.Literal, IsLiteral = true };

    private static List<SlotOption> NameOptions => new()
    {
        new() { Label = "First Last", Source = DataSource.Name, NameFormat = 0 },
        new() { Label = "Last, First", Source = DataSource.Name, NameFormat = 2 },
        Custom
    };

    private static List<SlotOption> DateOptions => new()
    {
        new() { Label = "Today (Jan 1, 2026)", Source = DataSource.Date, DateFormat = "MMM d, yyyy" },
        new() { Label = "Today (01/01/2026)", Source = DataSource.Date, DateFormat = "MM/dd/yyyy" },
        Custom
    };

    private static List<SlotOption> PhotoOptions => new()
    {
        new() { Label = "Medium", Source = DataSource.Photo, PhotoMode = PhotoModeEnum.Medium },
        new() { Label = "Tiny", Source = DataSource.Photo, PhotoMode = PhotoModeEnum.Tiny },
        new() { Label = "Small", Source = DataSource.Photo, PhotoMode = PhotoModeEnum.Small },
        new() { Label = "Large", Source = DataSource.Photo, PhotoMode = PhotoModeEnum.Large },
        new() { Label = "None", Source = DataSource.Photo, PhotoMode = PhotoModeEnum.None }
    };

    private static SlotDef Field(string slot, string display, DataSource source, List<SlotOption> options, int nameFormat = 0, string dateFormat = "")
        => new() { SlotName = slot, DisplayName = display, Kind = SlotKind.Dropdown, Options = options, DefaultSource = source, DefaultNameFormat = nameFormat, DefaultDateFormat = dateFormat };

    private static SlotDef Text(string slot, string display, string literal)
        => new() { SlotName = slot, DisplayName = display, Kind = SlotKind.FreeText, DefaultSource = DataSource.Literal, DefaultLiteralValue = literal };

    private static SlotDef Barcode(int barcodeType)
        => new()
        {
            SlotName = "Barcode", DisplayName = "Barcode", Kind = SlotKind.Barcode, DefaultSource = DataSource.BarcodeData, DefaultBarcodeType = barcodeType,
            Options = new() { new() { Label = "License number", Source = DataSource.BarcodeData }, Custom }
        };

    /// <summary>Unknown types get the visitor badge's slots, as the renderer draws them.</summary>
    public static List<SlotDef> GetSlotDefs(int templateType) => templateType switch
    {
        TemplateTypeEnum.AddressLabel => new()
        {
            Field("Recipient", "Recipient", DataSource.Name, NameOptions, nameFormat: 1),
            Field("AddressLine1", "Address line 1", DataSource.AddressLine1, new() { new() { Label = "Address", Source = DataSource.AddressLine1 }, Custom }),
            Field("AddressLine2", "Address line 2", DataSource.CityStateZip, new() { new() { Label = "City, State Zip", Source = DataSource.CityStateZip }, Custom }),
            Text("ReturnAddress", "Return address", "Lanrevia Technology \u00b7 Lakeview, XX"),
            Barcode(BarcodeTypeEnum.Code128)
        },
        TemplateTypeEnum.Wristband => new()
        {
            Field("PatientName", "Patient name", DataSource.PatientName, new() { new() { Label = "Last, First", Source = DataSource.PatientName, NameFormat = 2 }, Custom }, nameFormat: 2),
            Field("DOB", "Date of birth", DataSource.DOB, new() { new() { Label = "Date of birth", Source = DataSource.DOB }, Custom }),
            Field("Sex", "Sex", DataSource.Sex, new() { new() { Label = "Sex", Source = DataSource.Sex }, new() { Label = "None", Source = DataSource.None } }),
            Text("IDNumber", "ID number", "MRN-______"),
            Field("DateIssued", "Date issued", DataSource.Date, DateOptions, dateFormat: "MMM d, yyyy"),
            Barcode(BarcodeTypeEnum.Code128)
        },
        TemplateTypeEnum.EventBadge or TemplateTypeEnum.ConferenceBadge => new()
        {
            Field("Name", "Name", DataSource.Name, NameOptions),
            Text("Subtitle", "Subtitle", templateType == TemplateTypeEnum.EventBadge ? "ATTENDEE" : "SPEAKER"),
            Field("Date", "Date", DataSource.Date, DateOptions, dateFormat: "MMM d, yyyy"),
            Field("Photo", "Photo", DataSource.Photo, PhotoOptions),
            templateType == TemplateTypeEnum.EventBadge ? Text("EventName", "Event name", "Annual Conference 2026") : Text("Company", "Company", "Lanrevia Technology"),
            Barcode(BarcodeTypeEnum.QRCode)
        },
        _ => new()
        {
            Field("Name", "Name", DataSource.Name, NameOptions),
            Text("Subtitle", "Subtitle", "VISITOR"),
            Field("Date", "Date", DataSource.Date, DateOptions),
            Field("Photo", "Photo", DataSource.Photo, PhotoOptions),
            Barcode(BarcodeTypeEnum.Code128)
        }
    };

    public static int FindMatchingBarcodeTypeIndex(int barcodeType)
        => BarcodeTypeOptions.FindIndex(o => o.BarcodeType == barcodeType);

    /// <summary>
    /// The option with the mapping's source and formats; else the first with its source; else -1.
    /// An empty date format matches the renderer's default, "MMM d, yyyy".
    /// </summary>
    public static int FindMatchingOptionIndex(PrintFieldMapping mapping, List<SlotOption> options)
    {
        string date = string.IsNullOrEmpty(mapping.DateFormat) ? "MMM d, yyyy" : mapping.DateFormat;
        int exact = options.FindIndex(o => o.Source == mapping.Source && o.NameFormat == mapping.NameFormat
            && o.PhotoMode == mapping.PhotoMode && (o.Source != DataSource.Date || o.DateFormat == date));
        return exact >= 0 ? exact : options.FindIndex(o => o.Source == mapping.Source);
    }
}

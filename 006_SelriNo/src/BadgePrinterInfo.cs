namespace SelriNo;

/// <summary>A printer the spooler lists.</summary>
public class BadgePrinterInfo
{
    public string Name { get; set; } = "";
    public bool IsOnline { get; set; }
    public string Status { get; set; } = "";
    public string PrinterName => Name;
}

namespace WeltaTra.Views.Popups;

/// <summary>
/// One row of PrintHistoryPopup: the template and printer used, the copies printed and the print
/// date as shown.
/// </summary>
public class PrintHistoryDisplayItem
{
    public string TemplateName { get; set; } = string.Empty;
    public string PrinterName { get; set; } = string.Empty;
    public int Copies { get; set; }
    public string PrintedDateDisplay { get; set; } = string.Empty;
}

namespace SelriNo;

public static class BadgePrinterEnumeration
{
    /// <summary>Lists the spooler's printers again when asked to refresh or when none are known.</summary>
    public static async Task<List<BadgePrinterInfo>> EnumeratePrintersAsync(List<BadgePrinterInfo> known, bool refresh)
        => refresh || known == null || known.Count == 0 ? await BadgePrintService.Instance.GetPrintersAsync() : known;
}

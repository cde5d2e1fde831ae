/*
 * Holds a printer error action together with a printer name.
 */
using System;

namespace WeltaTra.Views.Popups;

public class PrinterErrorResult
{
    public PrinterErrorAction Action { get; set; }

    public string NewPrinterName { get; set; }
}

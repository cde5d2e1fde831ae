namespace WeltaTra.Views.Popups
{
    // What the print and manual-entry popups close with, written from their callers.
    public enum AutoPrintCountdownAction { Print, Cancel }

    public enum ManualEntryAction { Cancel, SaveOnly, SaveAndPrint }

    public enum PrinterErrorAction { Retry, ChooseAnother, Cancel }

    public enum PrintPreviewAction { Printed, Cancel }

    public class PrintPreviewResult
    {
        public PrintPreviewAction Action { get; set; }
        public int CopiesPrinted { get; set; }
    }
}

/*
 * Shows a badge-printer failure with its message, status and likely cause, and lets the user
 * retry, cancel, switch printer or open the label-purchase URI. The constructor fills the labels,
 * then starts an unawaited printer fetch that stores the list and shows the switch button only
 * when another printer exists. The switch handler filters that stored list again and maps the
 * picked action-sheet entry back to a printer. Each closing handler returns a PrinterErrorResult
 * whose Action tells the caller what to do next.
 */
using SelriNo;
using LanreviaLogHandler;
using WeltaTra.Core;
using CommunityToolkit.Maui.Views;

namespace WeltaTra.Views.Popups;

public partial class PrinterErrorPopup : Popup<object>
{
    private static readonly string BuyLabelsUri = "buylabels:";

    /// <summary>
    /// Starts empty, so a switch click before the fetch finishes finds no other printers and shows
    /// the no-other-printers message.
    /// </summary>
    private List<BadgePrinterInfo> _availablePrinters = new();
    private readonly string _currentPrinterName;

    public PrinterErrorPopup(string printerName, string errorMessage, string statusText = "Offline", string? personName = null, bool dataSaved = false, string? likelyCause = null)
    {
        InitializeComponent();
        _currentPrinterName = printerName;

        // With a person name the text has two lines, "person — printer" and then the error;
        // without one it is just the error.
        lblErrorMessage.Text = string.IsNullOrEmpty(personName) ? errorMessage : $"{personName} — {printerName}\n{errorMessage}";
        lblPrinterName.Text = printerName;
        lblStatus.Text = "Erreur: " + statusText;
        lblLikelyCause.Text = !string.IsNullOrEmpty(likelyCause) ? likelyCause : LanguageResourceManager.MSG_LIKELY_CAUSE_OFFLINE;

        if (dataSaved)
            borderDataSaved.IsVisible = true;

        // Runs without being awaited, so the constructor returns before the printer list arrives.
        LoadOtherPrinters();
    }

    private async void LoadOtherPrinters()
    {
        try
        {
            var printers = await BadgePrintService.Instance.GetPrintersAsync();
            _availablePrinters = printers;
            // The current printer is excluded whatever its letter case.
            var otherPrinters = _availablePrinters.Where(p => !p.Name.Equals(_currentPrinterName, StringComparison.OrdinalIgnoreCase)).ToList();
            
            // Only show Change Printer if there are other printers
            btnChoosePrinter.IsVisible = otherPrinters.Count > 0;
        }
        catch (Exception ex)
        {
            LanreviaLogHandler.LogHandler.LogError(ex);
        }
    }

    private async void OnChoosePrinterClicked(object? sender, EventArgs e)
    {
        try
        {
            var otherPrinters = _availablePrinters
                .Where(p => !p.Name.Equals(_currentPrinterName, StringComparison.OrdinalIgnoreCase))
                .ToList();

            if (otherPrinters.Count == 0)
            {
                lblErrorMessage.Text = LanguageResourceManager.MSG_NO_OTHER_PRINTERS;
                return;
            }

            var otherNames = otherPrinters
                .Select(p => $"{p.Name} ({p.Status})")
                .ToArray();

            string? choice = await App.MainPage!.DisplayActionSheetAsync(
                LanguageResourceManager.LBL_CHOOSE_A_PRINTER,
                LanguageResourceManager.LBL_CANCEL,
                null,
                otherNames);

            // Choosing the cancel entry returns its label text, so it is checked as well as an
            // empty result.
            if (string.IsNullOrEmpty(choice) || choice == LanguageResourceManager.LBL_CANCEL)
                return;

            // otherNames was built from otherPrinters in the same order, so the index picks the
            // matching printer; identical name and status strings resolve to the first one.
            int selectedIndex = Array.IndexOf(otherNames, choice);
            if (selectedIndex < 0)
                return;

            var selectedPrinter = otherPrinters[selectedIndex];

            await CloseAsync(new PrinterErrorResult { Action = PrinterErrorAction.ChooseAnother, NewPrinterName = selectedPrinter.Name });
        }
        catch (Exception ex)
        {
            LanreviaLogHandler.LogHandler.LogError(ex);
        }
    }

    private void OnRetryClicked(object? sender, EventArgs e)
    {
        CloseAsync(new PrinterErrorResult { Action = PrinterErrorAction.Retry });
    }

    private async void OnBuyLabelsClicked(object? sender, EventArgs e)
    {
        try
        {
            // If opening the URI fails, the error is logged and the popup stays open.
            await Launcher.OpenAsync(new Uri(BuyLabelsUri));
        }
        catch (Exception ex)
        {
            LanreviaLogHandler.LogHandler.LogError(ex);
        }
    }

    private void OnCancelClicked(object? sender, EventArgs e)
    {
        CloseAsync(new PrinterErrorResult { Action = PrinterErrorAction.Cancel });
    }
}

/*
 * Shows a badge print preview for one person and sends the badge to a printer when asked. The
 * constructor fills the labels from the template and badge data, renders a preview image and
 * starts a background check of the printer's status. Printing first checks the printer, then
 * prints. If the printer is offline or the job fails, the user can retry or switch printers until
 * the badge prints or the user gives up. A successful print updates the analytics counters, lowers
 * the active profile's remaining labels and closes the popup with a Printed result, while Cancel
 * closes it with a Cancel result.
 */
using QualaNor;
using SelriNo;
using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.Utilities;
using LanreviaLogHandler;
using Popup = CommunityToolkit.Maui.Views.Popup<object>;

namespace WeltaTra.Views.Popups
{
    public partial class PrintPreviewPopup : Popup
    {
        private readonly PrintTemplate _template;
        private readonly BadgePrintData _badgeData;
        private readonly string _defaultPrinter;
        private readonly int _defaultCopies;
        private readonly List<AgeRule> _ageRules;
        private readonly string _personName;

        public PrintPreviewPopup(
            PrintTemplate template,
            BadgePrintData badgeData,
            string printerName,
            int copies,
            List<AgeRule> ageRules,
            string? personName = null)
        {
            InitializeComponent();

            _template = template;
            _badgeData = badgeData;
            _defaultPrinter = printerName;
            _defaultCopies = copies;
            _ageRules = ageRules;
            // When no name is passed, the first and last names are joined and trimmed, so
            // FirstName "Ana" with an empty LastName shows "Ana".
            _personName = personName ?? $"{badgeData.FirstName} {badgeData.LastName}".Trim();

            // Show person name
            lblPersonName.Text = _personName;

            // Template info: name | size
            lblTemplateInfo.Text = $"{template.Name}  |  {template.WidthInches}\" × {template.HeightInches}\"";

            lblPrinterName.Text = printerName;
            entryCopies.Text = copies.ToString();

            // The preview renders synchronously, but the status check is not awaited, so the popup
            // opens without waiting on the printer; the check logs its own exceptions.
            RenderPreview();
            _ = CheckPrinterStatusAsync();
        }

        private void RenderPreview()
        {
            try
            {
                var pngBytes = BadgePrintService.Instance.GetBadgePreview(_template, _badgeData, _ageRules);
                // A null result leaves the preview empty. The stream factory builds a new
                // MemoryStream over the same bytes each time the image source opens it.
                if (pngBytes is not null)
                    imgPreview.Source = ImageSource.FromStream(() => new MemoryStream(pngBytes));
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }

        private async Task CheckPrinterStatusAsync()
        {
            try
            {
                var online = await BadgePrintService.Instance.IsPrinterOnlineAsync(_defaultPrinter);
                lblPrinterStatus.Text = online ? $" {LanguageResourceManager.LBL_ONLINE}" : $" {LanguageResourceManager.LBL_OFFLINE}";
                // An online printer shows a fixed color and an offline one shows red.
                lblPrinterStatus.TextColor = online ? Color.FromArgb("#2E7D32") : Colors.Red;
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }

        private async void OnPrintClicked(object sender, EventArgs e)
        {
            // Both buttons stay disabled through the whole print attempt, so no second print or
            // cancel can start meanwhile; the finally block turns them back on.
            btnPrint.IsEnabled = false;
            btnCancel.IsEnabled = false;
            try
            {
                // Copies fall back to the constructor value unless the entry holds a positive
                // integer: "3" gives 3, while "0", "-1" or "abc" give the default.
                var copies = int.TryParse(entryCopies.Text, out var c) && c > 0 ? c : _defaultCopies;
                // A printer chosen in an error dialog applies only to this click, and the next
                // click starts again from the default printer.
                var printer = _defaultPrinter;
                lblStatus.Text = LanguageResourceManager.MSG_SENDING_TO_PRINTER;

                // Each pass checks the printer and then prints. Retry repeats with the same
                // printer, ChooseAnother with a non-empty name repeats with that printer, and any
                // other choice ends the loop without closing the popup.
                while (true)
                {
                    if (!await BadgePrintService.Instance.IsPrinterOnlineAsync(printer))
                    {
                        lblStatus.Text = string.Empty;
                        var errResult = await UIUtility.ShowPrinterError(
                            printer, LanguageResourceManager.MSG_PRINTER_OFFLINE,
                            LanguageResourceManager.LBL_OFFLINE, _personName);

                        if (errResult.Action == PrinterErrorAction.Retry) { lblStatus.Text = LanguageResourceManager.MSG_SENDING_TO_PRINTER; continue; }
                        if (errResult.Action == PrinterErrorAction.ChooseAnother && !string.IsNullOrEmpty(errResult.NewPrinterName)) { printer = errResult.NewPrinterName; lblStatus.Text = LanguageResourceManager.MSG_SENDING_TO_PRINTER; continue; }
                        break;
                    }

                    var ok = await BadgePrintService.Instance.PrintBadgeAsync(
                        _template, _badgeData, printer, copies, _ageRules);

                    if (ok)
                    {
                        GlobalSettings.ZohoService.UpdateIDScanOperationsCount(ZohoAnalyticsIDScanOperations.TotalIdCardPrints);
                        var templateMapping = _template.Name switch
                        {
                            Template.STANDARD => ZohoAnalyticsIDScanOperations.PrintTemplate1,
                            Template.WITH_IMAGE => ZohoAnalyticsIDScanOperations.PrintTemplate2,
                            Template.LANDSCAPE => ZohoAnalyticsIDScanOperations.PrintTemplate3,
                            Template.LARGE_CARD => ZohoAnalyticsIDScanOperations.PrintTemplate4,
                            Template.AGE_BADGE => ZohoAnalyticsIDScanOperations.PrintTemplate5
                        };
                        GlobalSettings.ZohoService.UpdateIDScanOperationsCount(templateMapping);
                        var printingProfile = GlobalSettings.ActiveProfile;
                        if (printingProfile != null)
                            BadgePrintService.DecrementLabelsRemaining(printingProfile.ProfileId, copies);
                        await CloseAsync(new PrintPreviewResult { Action = PrintPreviewAction.Printed, CopiesPrinted = copies });
                        break;
                    }

                    lblStatus.Text = string.Empty;
                    var failResult = await UIUtility.ShowPrinterError(
                        printer, LanguageResourceManager.MSG_PRINT_JOB_FAILED,
                        LanguageResourceManager.LBL_ERROR, _personName);

                    if (failResult.Action == PrinterErrorAction.Retry) { lblStatus.Text = LanguageResourceManager.MSG_SENDING_TO_PRINTER; continue; }
                    if (failResult.Action == PrinterErrorAction.ChooseAnother && !string.IsNullOrEmpty(failResult.NewPrinterName)) { printer = failResult.NewPrinterName; lblStatus.Text = LanguageResourceManager.MSG_SENDING_TO_PRINTER; continue; }
                    break;
                }
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
                await UIUtility.ShowMessage(LanguageResourceManager.MSG_PRINT_ERROR, MessageType.Information);
            }
            finally
            {
                // This runs after every outcome, including after a successful print has closed the
                // popup.
                lblStatus.Text = string.Empty;
                btnPrint.IsEnabled = true;
                btnCancel.IsEnabled = true;
            }
        }

        private void OnCancelClicked(object? sender, EventArgs e)
        {
            // The close is not awaited, so the handler returns at once.
            _ = CloseAsync(new PrintPreviewResult { Action = PrintPreviewAction.Cancel });
        }
    }
}

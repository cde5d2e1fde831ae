/*
 * Decides what happens to the badge after an ID card is scanned and, on the automatic path, prints
 * it. Both card handlers read the stored print-after-scan behavior and hand off either to the
 * countdown-driven auto-print or to the print preview. The auto-print method reads its own
 * settings again on every call, builds badge data from the card fields and a PNG of the photo, and
 * then loops through printer checks and print attempts. Popups run on the main thread. Any
 * exception on the auto-print path is logged and not rethrown.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using WeltaTra.Models;
using WeltaTra.Utilities;
using WeltaTra.Views.Popups;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Views;
using QualaNor;
using NorroBex;
using PrinoDex;
using ZenmeRen;
using PelneBex;
using SkiaSharp;
using RalbeNor;
using CsvHelper;
using CsvHelper.Configuration;
using SelriNo;
using Google.Apis.Drive.v3;
using Newtonsoft.Json;
using LanreviaLogHandler;
using Microsoft.Maui.Controls;
using Image = Microsoft.Maui.Controls.Image;

namespace WeltaTra.ViewModels
{
    public partial class ScanViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// The badge after an ID scan, as the print-after-scan behaviour chooses: AutoPrint counts
        /// down and prints (TriggerAutoPrintIfEnabledAsync); ReviewThenPrint, which the profile
        /// editor shows when none is stored, opens the print preview (HandlePrintAsync); OnDemand
        /// and Off print nothing after the scan.
        /// </summary>
        private async Task ProcessIdCardFrontAsync(SearchModelIDCard idCard, SKBitmap? photo)
        {
            // A missing or unparsable setting falls back to ReviewThenPrint, so a fresh install
            // still shows the preview.
            var behavior = System.Enum.TryParse<PrintAfterScanBehavior>(
                DatabaseUtility.GetSystemSettings(ASSettingKeys.PrintAfterScanBehavior),
                out var parsedBehavior)
                ? parsedBehavior
                : PrintAfterScanBehavior.ReviewThenPrint;
            // OnDemand, Off and any other value match neither branch, so nothing is printed after
            // the scan.
            if (behavior == PrintAfterScanBehavior.AutoPrint)
                await TriggerAutoPrintIfEnabledAsync(idCard, photo);
            else if (behavior == PrintAfterScanBehavior.ReviewThenPrint)
                await HandlePrintAsync(idCard, photo);
        }

        /// <summary>
        /// A card kept through AddIDPopup gets its badge the same way.
        /// </summary>
        private Task ProcessIdCardBackAsync(SearchModelIDCard idCard, SKBitmap? photo) =>
            ProcessIdCardFrontAsync(idCard, photo);

        /// <summary>
        /// Stops quietly, with a log line where one is written, at each missing prerequisite: the
        /// enable flag, the behavior, a printer or a template. Otherwise it shows the countdown and
        /// prints.
        /// </summary>
        private async Task TriggerAutoPrintIfEnabledAsync(SearchModelIDCard idCard, SKBitmap? photo)
        {
            try
            {
                // When the legacy flag is missing, its default constant is used, and StringToBool
                // falls back to false on text it cannot read.
                var behaviorRaw = DatabaseUtility.GetSystemSettings(
                    ASSettings.KeyPrintEnabled)
                    ?? ASSettingDefaultValues.SCAN_PRINT_BADGE;
                #pragma warning disable CS0618
                bool legacyEnabled = GlobalUtility.StringToBool(behaviorRaw, false);
                #pragma warning restore CS0618
                // Unlike the caller's fallback, an unreadable value here becomes Off. Anything not
                // explicitly AutoPrint therefore stops below.
                var behavior = System.Enum.TryParse<PrintAfterScanBehavior>(
                    DatabaseUtility.GetSystemSettings(
                        ASSettingKeys.PrintAfterScanBehavior),
                    out var parsedBehavior)
                    ? parsedBehavior
                    : PrintAfterScanBehavior.Off;

                // Both settings must agree. The legacy flag has to be true and the newer behavior
                // must be AutoPrint. A missing or unparsable behavior counts as Off and skips
                // printing.
                if (!legacyEnabled || behavior != PrintAfterScanBehavior.AutoPrint)
                    return;

                // A null setting is turned into an empty string, so a single emptiness check
                // covers both missing and blank.
                var printerName = DatabaseUtility.GetSystemSettings(
                    ASSettingKeys.PrintAfterScanPrinter) ?? string.Empty;
                if (string.IsNullOrEmpty(printerName))
                {
                    LogHandler.LogInfo("TriggerAutoPrintIfEnabledAsync: PrintAfterScanPrinter is not configured; skipping auto-print");
                    return;
                }

                var templateIdRaw = DatabaseUtility.GetSystemSettings(
                    ASSettingKeys.PrintAfterScanTemplateId);
                PrintTemplate? template = null;
                // A non-numeric id, or an id with no matching template, falls through to the
                // default template.
                if (int.TryParse(templateIdRaw, out var templateId))
                    template = DatabaseUtility.GetPrintTemplateById(templateId);
                if (template == null)
                    template = DatabaseUtility.GetDefaultPrintTemplate();
                if (template == null)
                {
                    LogHandler.LogInfo("TriggerAutoPrintIfEnabledAsync: no print template available; skipping auto-print");
                    return;
                }

                var copiesRaw = DatabaseUtility.GetSystemSettings(
                    ASSettingKeys.PrintAfterScanCopies);
                // For example, "3" gives three copies and a missing or blank value gives 1. Any
                // parsed integer, including 0 or a negative number, is passed on as it is.
                var copies = int.TryParse(copiesRaw, out var parsedCopies) ? parsedCopies : 1;

                List<AgeRule>? ageRules = null;
                var ageRuleEnabledRaw = DatabaseUtility.GetSystemSettings(
                    ASSettingKeys.BadgePrintAgeRuleEnabled)
                    ?? ASSettingDefaultValues.BadgePrintAgeRuleEnabled;
                // Age rules are loaded only when this flag is on. Otherwise ageRules stays null
                // when it reaches PrintBadgeAsync.
                var ageRuleEnabled = GlobalUtility.StringToBool(ageRuleEnabledRaw, false);
                if (ageRuleEnabled)
                {
                    var ageRulesJson = DatabaseUtility.GetSystemSettings(
                        ASSettingKeys.BadgePrintAgeRules);
                    // Missing rule JSON is passed as an empty string rather than null.
                    ageRules = BadgePrintService.DeserializeAgeRules(ageRulesJson ?? string.Empty);
                }

                // Every null card field becomes an empty string, so the template only ever
                // receives strings. The short card names LIC, Iss, Eyes and DD map to the longer
                // badge field names.
                var printData = new BadgePrintData
                {
                    FirstName = idCard.FirstName ?? string.Empty,
                    LastName = idCard.LastName ?? string.Empty,
                    DOB = idCard.DOB ?? string.Empty,
                    Sex = idCard.Sex ?? string.Empty,
                    Address = idCard.Address ?? string.Empty,
                    City = idCard.City ?? string.Empty,
                    State = idCard.State ?? string.Empty,
                    Zip = idCard.Zip ?? string.Empty,
                    LicenseNumber = idCard.LIC ?? string.Empty,
                    IssueDate = idCard.Iss ?? string.Empty,
                    Expiration = idCard.Expiration ?? string.Empty,
                    Height = idCard.Height ?? string.Empty,
                    Weight = idCard.Weight ?? string.Empty,
                    EyeColor = idCard.Eyes ?? string.Empty,
                    DocumentDiscriminator = idCard.DD ?? string.Empty,
                };

                // The encoded bytes are copied into an array before the using scopes dispose the
                // image and the encoded data.
                if (photo != null)
                {
                    using var image = SkiaSharp.SKImage.FromBitmap(photo);
                    using var photoData = image.Encode(SkiaSharp.SKEncodedImageFormat.Png, 90);
                    printData.PhotoBytes = photoData.ToArray();
                }

                // The countdown popup must be built and shown on the main thread. This awaits the
                // action it returns, and only Cancel stops printing.
                var action = await Microsoft.Maui.ApplicationModel.MainThread.InvokeOnMainThreadAsync<WeltaTra.Views.Popups.AutoPrintCountdownAction>(
                    () => new ClosedEventCache().ShowAutoPrintCountdownAsync());

                if (action == WeltaTra.Views.Popups.AutoPrintCountdownAction.Cancel)
                {
                    LogHandler.LogInfo("TriggerAutoPrintIfEnabledAsync: user cancelled auto-print countdown; skipping");
                    return;
                }

                // Kept separate from printerName because a ChooseAnother reply can switch printers
                // partway through the loop.
                var activePrinterName = printerName;
                // Concatenating a null name yields an empty part. For example, "Ana" plus a null
                // last name gives "Ana " and then "Ana" after Trim.
                var copyNameForPrint = (idCard.FirstName + " " + idCard.LastName).Trim();

                // Each pass checks the printer first and then prints. The loop only ends on
                // success or on a reply that is neither Retry nor a usable ChooseAnother.
                while (true)
                {
                    var isOnline = await BadgePrintService.Instance.IsPrinterOnlineAsync(
                        activePrinterName);

                    if (!isOnline)
                    {
                        LogHandler.LogInfo("TriggerAutoPrintIfEnabledAsync: printer '" + activePrinterName + "' is offline or not found - firing callback for user prompt");
                        // Retry checks the same printer again. ChooseAnother with a non-empty name
                        // switches printers. Any other reply ends the method without printing.
                        var errorResult = await Microsoft.Maui.ApplicationModel.MainThread.InvokeOnMainThreadAsync<PrinterErrorResult>(
                            () => new PrintContext { PrinterName = activePrinterName, ErrorDetails = copyNameForPrint }.ShowPrinterErrorAsync());
                        if (errorResult.Action == PrinterErrorAction.Retry)
                            continue;
                        if (errorResult.Action == PrinterErrorAction.ChooseAnother &&
                            !string.IsNullOrEmpty(errorResult.NewPrinterName))
                        {
                            activePrinterName = errorResult.NewPrinterName;
                            continue;
                        }
                        return;
                    }

                    // Every copy and the optional age rules go through this single call, so a
                    // retry reprints all copies.
                    var success = await BadgePrintService.Instance.PrintBadgeAsync(
                        template, printData, activePrinterName, copies, ageRules);

                    if (!success)
                    {
                        LogHandler.LogInfo("TriggerAutoPrintIfEnabledAsync: auto-print failed or aborted - firing callback for user prompt");
                        // The failure dialog loops back on the same replies as the offline dialog.
                        // Any other reply falls through to the break.
                        var errorResult = await Microsoft.Maui.ApplicationModel.MainThread.InvokeOnMainThreadAsync<PrinterErrorResult>(
                            () => new PrintContext { PrinterName = activePrinterName, ErrorDetails = copyNameForPrint }.ShowPrinterErrorWithRetryAsync());
                        if (errorResult.Action == PrinterErrorAction.Retry)
                            continue;
                        if (errorResult.Action == PrinterErrorAction.ChooseAnother &&
                            !string.IsNullOrEmpty(errorResult.NewPrinterName))
                        {
                            activePrinterName = errorResult.NewPrinterName;
                            continue;
                        }
                    }
                    // Reached after a successful print, or when the failure dialog returns neither
                    // Retry nor a usable printer choice.
                    break;
                }
            }
            catch (Exception ex)
            {
                // Errors from settings, encoding, popups or printing end here, so the awaiting
                // scan flow completes normally.
                LogHandler.LogError(ex);
            }
        }
    }
}

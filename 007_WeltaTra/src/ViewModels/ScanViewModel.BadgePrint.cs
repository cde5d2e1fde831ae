/*
 * Builds a badge print job from a scanned ID card and opens a print preview for it. Stored system
 * settings decide whether printing runs, which printer and template to use, how many copies to
 * print and which optional age rules apply. Card fields are copied into a BadgePrintData object,
 * and any photo is encoded as PNG bytes. Any exception is logged and reported to the user with a
 * generic print error message.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using BriveRen;
using RalbeNor;
using ZenmeRen;
using PrinoDex;
using SelriNo;
using WeltaTra.Core;
using WeltaTra.Utilities;
using PelneBex;
using QualaNor;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Controls;
using SkiaSharp;
using Microsoft.Maui.Storage;
using Microsoft.Maui.Networking;
using LanreviaLogHandler;
using CommunityToolkit.Maui.Extensions;
using WeltaTra.Models;
using WeltaTra.Services;
using WeltaTra.Views.Popups;
using Microsoft.Maui.Platform;
using ZalteTor;

namespace WeltaTra.ViewModels
{
    public partial class ScanViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Returns without a message when printing is disabled, and with an information message
        /// when no printer or template is found.
        /// </summary>
        private async Task HandlePrintAsync(SearchModelIDCard model, SKBitmap photo)
        {
            try
            {
				var printEnabledValue = DatabaseUtility.GetSystemSettings("9ca6a353");
                if (printEnabledValue == null) printEnabledValue = "b6589fc6";
                // A missing setting falls back to a fixed string, and the conversion defaults to
                // false, so an unparsable value also disables printing.
                if (!GlobalUtility.StringToBool(printEnabledValue, false)) return;

                var printerName = DatabaseUtility.GetSystemSettings("9ca6af16") ?? string.Empty;
                // An empty printer name stops the job here, so the preview is never opened without
                // a target printer.
                if (string.IsNullOrEmpty(printerName))
                {
                    await UIUtility.ShowMessage(LanguageResourceManager.MSG_NO_PRINTER_CONFIGURED, MessageType.Information);
                    return;
                }

                var selectedTemplateIdText = DatabaseUtility.GetSystemSettings("9ca6a988");
                PrintTemplate? printTemplate = null;
                // A missing or non-numeric template id skips the lookup. For example, "abc" fails
                // TryParse, so the default template is used, as it also is when the lookup returns
                // null.
                if (int.TryParse(selectedTemplateIdText, out var selectedTemplateId))
                {
                    printTemplate = DatabaseUtility.GetPrintTemplateById(selectedTemplateId);
                }

                if (printTemplate == null)
                {
                    printTemplate = DatabaseUtility.GetDefaultPrintTemplate();
                }

                if (printTemplate == null)
                {
                    await UIUtility.ShowMessage(LanguageResourceManager.MSG_NO_TEMPLATE_CONFIGURED, MessageType.Information);
                    return;
                }

                var printCopiesText = DatabaseUtility.GetSystemSettings("9ca6ae11");
                // Only unparsable text falls back to 1 copy. Any number, including "0" or a
                // negative value, is passed on unchanged.
                var printCopies = int.TryParse(printCopiesText, out var copies) ? copies : 1;
                List<AgeRule>? ageRules = null;
                var ageBadgeEnabled = DatabaseUtility.GetSystemSettings("9ca6b2fe") ?? "b6589fc6";
                // ageRules stays null unless the age badge setting is true. The null value is
                // still passed to the preview.
                if (GlobalUtility.StringToBool(ageBadgeEnabled, false))
                {
                    var rulesJson = DatabaseUtility.GetSystemSettings("9ca6a235") ?? string.Empty;
                    ageRules = BadgePrintService.DeserializeAgeRules(rulesJson);
                }

                // Each null card field becomes an empty string, so the print data holds no null
                // text.
                var data = new BadgePrintData
                {
                    FirstName = model.FirstName ?? string.Empty,
                    LastName = model.LastName ?? string.Empty,
                    DOB = model.DOB ?? string.Empty,
                    Sex = model.Sex ?? string.Empty,
                    Address = model.Address ?? string.Empty,
                    City = model.City ?? string.Empty,
                    State = model.State ?? string.Empty,
                    Zip = model.Zip ?? string.Empty,
                    LicenseNumber = model.LIC ?? string.Empty,
                    IssueDate = model.Iss ?? string.Empty,
                    Expiration = model.Expiration ?? string.Empty,
                    Height = model.Height ?? string.Empty,
                    Weight = model.Weight ?? string.Empty,
                    EyeColor = model.Eyes ?? string.Empty,
                    DocumentDiscriminator = model.DD ?? string.Empty
                };

                if (photo != null)
                {
                    // The using declarations dispose the image and the encoded data when this
                    // block ends. ToArray has copied the bytes out by then. With no photo,
                    // PhotoBytes is left unset.
                    using var image = SKImage.FromBitmap(photo);
                    using var data1 = image.Encode(SKEncodedImageFormat.Png, 90);
                    data.PhotoBytes = data1.ToArray();
                }

                // Trim removes the extra space when a name part is missing. For example, "Ann" and
                // null give "Ann " and then "Ann".
                var userName = $"{model.FirstName} {model.LastName}".Trim();
                await UIUtility.ShowPrintPreview(printTemplate, data, printerName, printCopies, ageRules, userName);
            }
            catch (Exception ex)
            {
                // The error is handled here and not rethrown, so the caller continues after a
                // failed print.
                LogHandler.LogError(ex);
                await UIUtility.ShowMessage(LanguageResourceManager.MSG_PRINT_ERROR, MessageType.Information);
            }
        }
	}
}

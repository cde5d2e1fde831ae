/*
 * Shows a popup that reprints a badge for one scanned ID card. The constructor fills the name
 * labels and starts loading templates and printers without waiting for them. The loader fills both
 * pickers and preselects entries from stored settings. Choosing a template renders a preview
 * image. The Reprint button checks both picker selections, builds the print data with the portrait
 * and any age rules, and opens the print preview. The popup closes with true only when that
 * preview reports a print. `_templates` and `_printers` are built in the same order as their
 * pickers' items, so a picker's SelectedIndex indexes straight into its list.
 */
using LanreviaLogHandler;
using WeltaTra.Core;
using WeltaTra.Models;
using QualaNor;
using WeltaTra.Utilities;
using CommunityToolkit.Maui.Views;
using SelriNo;

namespace WeltaTra.Views.Popups
{
    public partial class ReprintBadgePopup : Popup<object>
    {
        /// <summary>
        /// Source for the labels, every print-data field and the portrait path.
        /// </summary>
        private readonly IDCardModel _idCard;
        /// <summary>
        /// Empty until the loader runs, so every index into these lists is bounds-checked first.
        /// </summary>
        private List<PrintTemplate> _templates = new();
        private List<BadgePrinterInfo> _printers = new();
        /// <summary>
        /// Set only by the template picker handler; RefreshPreview does nothing while this is null.
        /// </summary>
        private PrintTemplate? _selectedTemplate;

        public ReprintBadgePopup(IDCardModel idCard)
        {
            InitializeComponent();
            _idCard = idCard;

            // Trim drops the stray space when a name part is missing, e.g. "Ann" plus a null last
            // name gives "Ann".
            lblPersonName.Text = $"{idCard.FirstName} {idCard.LastName}".Trim();
            lblPersonDetails.Text = $"DOB: {idCard.DOB}";

            // The constructor cannot await, so the load runs detached. Its errors are caught and
            // logged inside the loader, and the pickers stay empty until it finishes.
            _ = LoadTemplatesAndPrintersAsync();
        }

        private async Task LoadTemplatesAndPrintersAsync()
        {
            try
            {
                // Load templates
                _templates = DatabaseUtility.GetPrintTemplates();
                // For example, a 4 by 3 template named Visitor shows as `Visitor (4" x 3")`.
                pickerTemplate.ItemsSource = _templates.Select(t => $"{t.Name} ({t.WidthInches}\" x {t.HeightInches}\")").ToList();

                var profile = GlobalSettings.ActiveProfile;
                int selectedTemplateIndex = 0;
                // The stored template is used only when a profile is active. A missing or
                // non-numeric setting, or an id matching no template, leaves index 0.
                if (profile != null && int.TryParse(DatabaseUtility.GetSystemSettings(DatabaseKeyConstants.KEY_SELECTED_PRINT_TEMPLATE), out var profileTemplateId))
                {
                    var index = _templates.FindIndex(t => t.TemplateId == profileTemplateId);
                    if (index >= 0)
                    {
                        selectedTemplateIndex = index;
                    }
                }

                // Guarded because index 0 does not exist in an empty list.
                if (_templates.Count > 0)
                {
                    pickerTemplate.SelectedIndex = selectedTemplateIndex;
                }

                // Load printers
                _printers = await BadgePrintService.Instance.GetPrintersAsync();
                pickerPrinter.ItemsSource = _printers.Select(p => $"{p.Name} ({p.Status})").ToList();

                // Both branches fall back to the first printer. With no printers nothing is
                // selected, and Reprint later asks the user to pick one.
                if (profile != null)
                {
                    var defaultPrinterName = DatabaseUtility.GetSystemSettings(DatabaseKeyConstants.KEY_PRINTER_MODEL_NAME) ?? string.Empty;
                    // Matching ignores case. A missing setting becomes an empty string, which
                    // matches only a printer with an empty name.
                    var printerIndex = _printers.FindIndex(p => p.Name.Equals(defaultPrinterName, StringComparison.OrdinalIgnoreCase));
                    if (printerIndex >= 0)
                    {
                        pickerPrinter.SelectedIndex = printerIndex;
                    }
                    else if (_printers.Count > 0)
                    {
                        pickerPrinter.SelectedIndex = 0;
                    }
                }
                else if (_printers.Count > 0)
                {
                    pickerPrinter.SelectedIndex = 0;
                }

                // Copies
                if (profile != null && int.TryParse(DatabaseUtility.GetSystemSettings(DatabaseKeyConstants.KEY_BARCODE_COPIES_PER_SCAN), out var copies) && copies > 0)
                {
                    entryCopies.Text = copies.ToString();
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged, and the popup stays open with whatever had loaded.
                LogHandler.LogError(ex);
            }
        }

        private void PickerTemplate_SelectedIndexChanged(object? sender, EventArgs e)
        {
            try
            {
                // SelectedIndex can be -1 when nothing is selected, so the range is checked before
                // indexing.
                if (pickerTemplate.SelectedIndex >= 0 && pickerTemplate.SelectedIndex < _templates.Count)
                {
                    _selectedTemplate = _templates[pickerTemplate.SelectedIndex];
                    lblPreviewInfo.Text = $"{_selectedTemplate.Name} - {_selectedTemplate.WidthInches}\" x {_selectedTemplate.HeightInches}\"";
                    borderPreview.IsVisible = true;
                    // This preview is built without the portrait, since PhotoBytes is filled only
                    // in the reprint path.
                    RefreshPreview();
                }
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }

        private void RefreshPreview()
        {
            try
            {
                if (_selectedTemplate is null)
                {
                    return;
                }

                var printData = BuildPrintData();
                List<AgeRule>? ageRules = null;
                if (GlobalSettings.ActiveProfile != null)
                {
                    // A missing setting counts as "False", so the rules JSON is read only when age
                    // flagging is switched on. BtnReprint_Clicked repeats this lookup.
                    var rulesEnabled = DatabaseUtility.GetSystemSettings(DatabaseKeyConstants.KEY_AGE_FLAGGING_ENABLED) ?? "False";
                    if (GlobalUtility.StringToBool(rulesEnabled, false))
                    {
                        var json = DatabaseUtility.GetSystemSettings(DatabaseKeyConstants.KEY_AMENDMENT_18_21_RULES) ?? string.Empty;
                        ageRules = BadgePrintService.DeserializeAgeRules(json);
                    }
                }
                var preview = BadgePrintService.Instance.GetBadgePreview(_selectedTemplate, printData, ageRules);
                // A null preview leaves the previous image on screen.
                if (preview != null)
                {
                    // The factory opens a new MemoryStream over the same bytes each time the image
                    // source asks for one.
                    imgBadgePreview.Source = ImageSource.FromStream(() => new MemoryStream(preview));
                }
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }

        private BadgePrintData BuildPrintData()
        {
            // Each text field turns null into an empty string.
            return new BadgePrintData
            {
                FirstName = _idCard.FirstName ?? string.Empty,
                LastName = _idCard.LastName ?? string.Empty,
                DOB = _idCard.DOB ?? string.Empty,
                Sex = _idCard.Sex == Gender.Male ? "M" : "F",
                Address = _idCard.Address ?? string.Empty,
                City = _idCard.City ?? string.Empty,
                State = _idCard.State ?? string.Empty,
                Zip = _idCard.Zip ?? string.Empty,
                LicenseNumber = _idCard.LIC ?? string.Empty,
                IssueDate = _idCard.Iss ?? string.Empty,
                Expiration = _idCard.Expiration ?? string.Empty,
                Height = _idCard.Height ?? string.Empty,
                Weight = _idCard.Weight ?? string.Empty,
                EyeColor = _idCard.Eyes ?? string.Empty,
                DocumentDiscriminator = _idCard.DD ?? string.Empty
            };
        }

        private async void BtnReprint_Clicked(object? sender, EventArgs e)
        {
            try
            {
                // Disabled so repeated taps cannot start a second reprint while the awaits run.
                // The finally block enables it again, including after the early returns.
                btnReprint.IsEnabled = false;

                if (pickerTemplate.SelectedIndex < 0 || pickerTemplate.SelectedIndex >= _templates.Count)
                {
                    await UIUtility.ShowMessage(LanguageResourceManager.MSG_SELECT_A_TEMPLATE, MessageType.Information);
                    return;
                }

                if (pickerPrinter.SelectedIndex < 0 || pickerPrinter.SelectedIndex >= _printers.Count)
                {
                    await UIUtility.ShowMessage(LanguageResourceManager.MSG_SELECT_A_PRINTER, MessageType.Information);
                    return;
                }

                var template = _templates[pickerTemplate.SelectedIndex];
                var printer = _printers[pickerPrinter.SelectedIndex];
                int copies = 1;
                // Text that is not a number, or is zero or negative, falls back to 1 copy: "0"
                // gives 1 and "3" gives 3.
                if (int.TryParse(entryCopies.Text, out var enteredCopies) && enteredCopies > 0)
                {
                    copies = enteredCopies;
                }

                var printData = BuildPrintData();
                if (!string.IsNullOrEmpty(_idCard.PathPortrait) &&
                    File.Exists(_idCard.PathPortrait))
                {
                    // The comparison is ordinal and case-sensitive, so ".TIFF" and ".tif" take the
                    // ReadAllBytesAsync branch.
                    if (Path.GetExtension(_idCard.PathPortrait).Equals(".tiff"))
                    {
                        printData.PhotoBytes = FileUtility.LoadTiffAsArray(_idCard.PathPortrait);
                    }
                    else
                    {
                        printData.PhotoBytes = await File.ReadAllBytesAsync(_idCard.PathPortrait);
                    }
                }

                List<AgeRule>? ageRules = null;
                if (GlobalSettings.ActiveProfile != null)
                {
                    var rulesEnabled = DatabaseUtility.GetSystemSettings(DatabaseKeyConstants.KEY_AGE_FLAGGING_ENABLED) ?? "False";
                    if (GlobalUtility.StringToBool(rulesEnabled, false))
                    {
                        var json = DatabaseUtility.GetSystemSettings(DatabaseKeyConstants.KEY_AMENDMENT_18_21_RULES) ?? string.Empty;
                        ageRules = BadgePrintService.DeserializeAgeRules(json);
                    }
                }

                var attendeeName = $"{_idCard.FirstName} {_idCard.LastName}".Trim();
                // The preview dialog handles the actual printing, and its reported action decides
                // what happens next.
                var previewResult = await UIUtility.ShowPrintPreview(template, printData, printer.Name, copies, ageRules, attendeeName);
                if (previewResult.Action == PrintPreviewAction.Printed)
                {
                    // The popup closes with true only after a print. Any other action leaves it
                    // open for another try.
                    await CloseAsync(true);
                }
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
                // Every failure, whether loading the photo or printing, gives the user the same
                // generic print-error message.
                await UIUtility.ShowMessage(LanguageResourceManager.MSG_PRINT_ERROR, MessageType.Information);
            }
            finally
            {
                btnReprint.IsEnabled = true;
            }
        }

        private void CmdClose_Clicked(object? sender, EventArgs e)
        {
            // Closes without awaiting and without passing a result, unlike the true passed after a
            // successful print.
            _ = CloseAsync();
        }
    }
}

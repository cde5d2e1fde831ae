/*
 * Backs a printer-settings popup: it reads stored settings and print templates from the database,
 * then asynchronously lists printers and shows whether the chosen one is online. The active print
 * template is the shared state at the centre. Picking a badge type or a variant swaps it, rebuilds
 * the editable field rows from its stored JSON and renders a preview image through the badge print
 * service. Edits to a field row change that JSON in memory only; the save command writes settings
 * and the template to the database and then closes. Further commands duplicate, rename, delete,
 * export, import and test-print templates.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using LanreviaLogHandler;
using WeltaTra.Constants;
using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.Utilities;
using WeltaTra.Views.Popups;
using SelriNo;
using QualaNor;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Newtonsoft.Json;

namespace WeltaTra.ViewModels
{
    /// <summary>
    /// Most public properties raise PropertyChanged on every set, even when the value is unchanged.
    /// SelectedVariantIndex is the exception, and some of its sets also rebuild the field rows and
    /// the preview. Commands and loaders mostly refresh the view by calling helper methods that
    /// then set these properties.
    /// </summary>
    public class EditPrinterSettingsViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Display names indexed by template type 0 to 4, parallel to TemplateTypeDescriptions.
        /// Their length is also the upper bound that import uses to accept a template type.
        /// </summary>
        private static readonly string[] TemplateTypeNames =
        {
            LanguageResourceManager.LBL_VISITOR_BADGE,
            LanguageResourceManager.LBL_ADDRESS_LABEL,
            LanguageResourceManager.LBL_WRISTBAND,
            LanguageResourceManager.LBL_EVENT_BADGE,
            LanguageResourceManager.LBL_CONFERENCE_BADGE
        };

        /// <summary>
        /// Label sizes in inches, indexed by the same template type as TemplateTypeNames. For
        /// example, type 2 gives 0.75×11".
        /// </summary>
        private static readonly string[] TemplateTypeDescriptions =
        {
            "4×2.25\"",
            "4×1\"",
            "0.75×11\"",
            "4×3\"",
            "4×3\""
        };

        private string _printerModelName = "";
        private string _connectionStatus = LanguageResourceManager.LBL_CHECKING;
        private Color _connectionStatusColor = Colors.Gray;
        private ObservableCollection<PickerOption<string, string>> _printerModelSources = new ObservableCollection<PickerOption<string, string>>();
        private string _mediaTypeName = "";
        private string _labelsLoaded = "";
        /// <summary>
        /// The initial tile colors show type 0 as selected, matching the selected and unselected
        /// colors that SelectTemplateByType assigns.
        /// </summary>
        private Color _visitorBadgeBg = Color.FromArgb("#F4EDE0");
        private Color _visitorBadgeStroke = Color.FromArgb("#F69323");
        private Color _addressLabelBg = Colors.White;
        private Color _addressLabelStroke = Color.FromArgb("#C0C0C0");
        private Color _wristbandBg = Colors.White;
        private Color _wristbandStroke = Color.FromArgb("#C0C0C0");
        private Color _eventBadgeBg = Colors.White;
        private Color _eventBadgeStroke = Color.FromArgb("#C0C0C0");
        private Color _conferenceBadgeBg = Colors.White;
        private Color _conferenceBadgeStroke = Color.FromArgb("#C0C0C0");
        private string _fieldMappingTitle = "FIELD MAPPING \u2014 Visitor Badge";
        private string _previewLabel = "Tap a badge to edit its print layout";
        private ObservableCollection<string> _templateVariantNames = new ObservableCollection<string>();
        /// <summary>
        /// Templates of the active badge type, in the order the database returns them.
        /// SelectedVariantIndex indexes into this list and TemplateVariantNames mirrors it.
        /// </summary>
        private List<PrintTemplate> _templateVariants = new List<PrintTemplate>();
        /// <summary>
        /// Stays -1 until the first SelectTemplateByType call sets it to 0 directly.
        /// </summary>
        private int _selectedVariantIndex = -1;
        private ObservableCollection<FieldMappingDisplayItem> _fieldMappings = new ObservableCollection<FieldMappingDisplayItem>();
        private bool _isAgeFlaggingEnabled = true;
        private bool _under21Enabled = true;
        private string _under21Header = "UNDER 21";
        private string _under21Banner = "ASK FOR GUARDIAN";
        private bool _under18Enabled = true;
        private string _under18Header = "UNDER 18";
        private string _under18Banner = "NO ALCOHOL";
        private string _copiesPerScan = "1";
        /// <summary>
        /// 0 is the standard preview, 1 the under-21 preview and 2 the under-18 preview;
        /// RenderPreview and UpdatePreviewBgColors both branch on it.
        /// </summary>
        private int _previewMode = 0;
        private Color _previewStandardBg = Color.FromArgb("#F69323");
        private Color _previewUnder21Bg = Colors.White;
        private Color _previewUnder18Bg = Colors.White;

        /// <summary>Raised when the popup should close.</summary>
        private readonly Action _onClose;
        /// <summary>
        /// The template being edited, previewed, printed and saved. It is replaced on every type or
        /// variant change.
        /// </summary>
        private PrintTemplate? _activeTemplate;
        /// <summary>
        /// The template type whose tile is highlighted; commands that reload the list reuse it.
        /// </summary>
        private int _activeBadgeType = 0;

        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// Settings load first so that PrinterModelName already holds the stored name when
        /// LoadPrinters tries to match it against the printer list.
        /// </summary>
        public EditPrinterSettingsViewModel(Action onClose)
        {
            _onClose = onClose;
            LoadCurrentSettings();
            // Async void: this runs up to its first await inside the constructor, and the printer
            // list fills in later.
            LoadPrinters();
        }

        /// <summary>
        /// Chooses the active template through a fallback chain, then copies each stored setting
        /// into its bound property. Any exception is only logged, so later settings keep their
        /// field defaults.
        /// </summary>
        private void LoadCurrentSettings()
        {
            try
            {
                // The SystemSetting stores the Id as a string — parse and look up by Id.
                string selectedIdStr = DatabaseUtility.GetSystemSettings(DatabaseKeyConstants.KEY_SELECTED_PRINT_TEMPLATE);
                // A missing or non-numeric stored ID skips the lookup and drops through to the
                // default template, then to the first template of any kind.
                if (int.TryParse(selectedIdStr, out int selectedId))
                    _activeTemplate = DatabaseUtility.GetPrintTemplateById(selectedId);

                if (_activeTemplate == null)
                    _activeTemplate = DatabaseUtility.GetDefaultPrintTemplate();

                if (_activeTemplate == null)
                    _activeTemplate = DatabaseUtility.GetPrintTemplates().FirstOrDefault();

                if (_activeTemplate != null)
                {
                    int activeTemplateId = _activeTemplate.TemplateId;
                    _activeBadgeType = _activeTemplate.TemplateType;
                    // This highlights the type's tile and loads its variants with index 0 active.
                    // The stored template may be a later variant, so it is then found by ID and
                    // selected through the setter, which rebuilds the rows and the preview for it.
                    SelectTemplateByType(_activeBadgeType);
                    int variantIdx = _templateVariants.FindIndex(t => t.TemplateId == activeTemplateId);
                    if (variantIdx >= 0 && variantIdx != _selectedVariantIndex)
                        SelectedVariantIndex = variantIdx;
                }

                string printerModelName = DatabaseUtility.GetSystemSettings(DatabaseKeyConstants.KEY_PRINTER_MODEL_NAME);
                PrinterModelName = string.IsNullOrEmpty(printerModelName) ? "" : printerModelName;

                string copiesStr = DatabaseUtility.GetSystemSettings(DatabaseKeyConstants.KEY_BARCODE_COPIES_PER_SCAN);
                // An empty stored value shows as one copy. Other text is kept as is;
                // TestPrintCommand treats unparsable text as 1.
                CopiesPerScan = string.IsNullOrEmpty(copiesStr) ? "1" : copiesStr;

                string ageRulesJson = DatabaseUtility.GetSystemSettings(DatabaseKeyConstants.KEY_AMENDMENT_18_21_RULES);
                if (!string.IsNullOrEmpty(ageRulesJson))
                {
                    var ageRules = BadgePrintService.DeserializeAgeRules(ageRulesJson);
                    // The rules are applied only when at least two deserialize. Each threshold is
                    // then looked up on its own, so a list missing the 21 rule still loads the 18
                    // rule.
                    if (ageRules.Count >= 2)
                    {
                        var r21 = ageRules.FirstOrDefault(r => r.AgeThreshold == 21);
                        var r18 = ageRules.FirstOrDefault(r => r.AgeThreshold == 18);
                        if (r21 != null)
                        {
                            Under21Enabled = r21.Enabled;
                            Under21Header = r21.HeaderText;
                            Under21Banner = r21.BannerText;
                        }
                        if (r18 != null)
                        {
                            Under18Enabled = r18.Enabled;
                            Under18Header = r18.HeaderText;
                            Under18Banner = r18.BannerText;
                        }
                    }
                }

                string ageFlaggingEnabled = DatabaseUtility.GetSystemSettings(DatabaseKeyConstants.KEY_AGE_FLAGGING_ENABLED);
                // Only the exact text "False" turns flagging off; a missing setting or the "1"
                // that SaveCurrentSettings writes both leave it on.
                IsAgeFlaggingEnabled = ageFlaggingEnabled != "False";

                string labelsLoaded = DatabaseUtility.GetSystemSettings(DatabaseKeyConstants.KEY_LABELS_LOADED);
                LabelsLoaded = labelsLoaded ?? "";
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }

        /// <summary>
        /// Rebuilds the printer picker, selects the saved printer or falls back to the first one,
        /// and sets the status text and color. A failure replaces the status with an error message
        /// in red.
        /// </summary>
        private async void LoadPrinters()
        {
            try
            {
                PrinterModelSources.Clear();
                var printers = await BadgePrintService.Instance.GetPrintersAsync();
                foreach (var p in printers)
                {
                    PrinterModelSources.Add(new PickerOption<string, string>
                    {
                        Text = p.Name,
                        Value = p.Name
                    });
                }

                // If the saved name is not among the printers, the first printer is chosen. Its
                // setter then overwrites PrinterModelName, so the status lookup below reports that
                // printer.
                var selected = PrinterModelSources.FirstOrDefault(p => p.Text == PrinterModelName)
                               ?? PrinterModelSources.FirstOrDefault();
                if (selected != null)
                    PrinterModelSelectedItem = selected;

                var selectedPrinter = printers.FirstOrDefault(p => p.Name == PrinterModelName);
                if (selectedPrinter != null)
                {
                    ConnectionStatus = selectedPrinter.IsOnline
                        ? $"\u25CF {LanguageResourceManager.LBL_ONLINE}"
                        : $"\u25CF {LanguageResourceManager.LBL_OFFLINE}";
                    ConnectionStatusColor = selectedPrinter.IsOnline
                        ? Color.FromArgb("#4CAF50")
                        : Colors.Red;
                }

                // With no printers the status becomes a not-found message. This runs after the
                // online check and wins over it.
                if (PrinterModelSources.Count == 0)
                {
                    ConnectionStatus = LanguageResourceManager.MSG_NO_PRINTERS_FOUND;
                    ConnectionStatusColor = Colors.Gray;
                }
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
                ConnectionStatus = LanguageResourceManager.MSG_ERROR_LOADING_PRINTERS;
                ConnectionStatusColor = Colors.Red;
            }
        }

        /// <summary>
        /// Highlights one of the five badge tiles and reloads that type's variants from the
        /// database, making the first one active. It then refreshes the titles, the action flags,
        /// the field rows and the preview. For example, templateType 2 gives the wristband tile the
        /// selected colors, the four other tiles the unselected ones, and the description 0.75×11".
        /// </summary>
        private void SelectTemplateByType(int templateType)
        {
            _activeBadgeType = templateType;

            var selectedBg = Color.FromArgb("#F4EDE0");
            var selectedStroke = Color.FromArgb("#F69323");
            var unselectedBg = Colors.White;
            var unselectedStroke = Color.FromArgb("#C0C0C0");

            VisitorBadgeBg = templateType == 0 ? selectedBg : unselectedBg;
            VisitorBadgeStroke = templateType == 0 ? selectedStroke : unselectedStroke;
            AddressLabelBg = templateType == 1 ? selectedBg : unselectedBg;
            AddressLabelStroke = templateType == 1 ? selectedStroke : unselectedStroke;
            WristbandBg = templateType == 2 ? selectedBg : unselectedBg;
            WristbandStroke = templateType == 2 ? selectedStroke : unselectedStroke;
            EventBadgeBg = templateType == 3 ? selectedBg : unselectedBg;
            EventBadgeStroke = templateType == 3 ? selectedStroke : unselectedStroke;
            ConferenceBadgeBg = templateType == 4 ? selectedBg : unselectedBg;
            ConferenceBadgeStroke = templateType == 4 ? selectedStroke : unselectedStroke;

            // Types at or beyond the array length fall back to entry 0 for the name and
            // description.
            var typeName = templateType < TemplateTypeNames.Length ? TemplateTypeNames[templateType] : TemplateTypeNames[0];
            var typeDesc = templateType < TemplateTypeDescriptions.Length ? TemplateTypeDescriptions[templateType] : TemplateTypeDescriptions[0];

            var allTemplates = DatabaseUtility.GetPrintTemplates();
            _templateVariants = allTemplates.Where(t => t.TemplateType == templateType).ToList();
            TemplateVariantNames.Clear();
            foreach (var t in _templateVariants)
                TemplateVariantNames.Add(t.IsBuiltIn ? t.Name + " (built-in)" : t.Name);
            // The variant picker appears only when there is something to choose between, that is,
            // two or more variants.
            ShowVariantPicker = _templateVariants.Count > 1;
            // With no variant of this type, any template at all becomes active, so the preview
            // still has something to render.
            _activeTemplate = _templateVariants.FirstOrDefault() ?? allTemplates.FirstOrDefault();
            // The backing field is set directly, bypassing the setter, so the rows and preview are
            // not built twice. The change notification is raised by hand so that the picker still
            // moves to the first entry.
            _selectedVariantIndex = 0;
            OnPropertyChanged(nameof(SelectedVariantIndex));

            var templateName = _activeTemplate?.Name ?? typeName;
            FieldMappingTitle = $"{LanguageResourceManager.LBL_FIELD_MAPPING} \u2014 {templateName}";
            PreviewLabel = $"{templateName} — tap a field to edit. {typeDesc}";
            UpdateTemplateActionState();
            BuildFieldMappings();
            RenderPreview();
        }

        /// <summary>
        /// Builds one display row per slot that the template type defines, in slot-definition
        /// order, matching stored mappings by slot name. Slots without a stored mapping get the
        /// slot's defaults with medium font size. Stored mappings whose slot is not defined produce
        /// no row, so they are not carried into the JSON that SaveFieldMappings writes.
        /// </summary>
        private void BuildFieldMappings()
        {
            FieldMappings.Clear();
            if (_activeTemplate == null) return;

            try
            {
                // A null deserialization result becomes an empty list, so every slot then takes
                // its defaults. Malformed JSON throws and is logged, which leaves the row list
                // empty.
                var mappings = JsonConvert.DeserializeObject<List<PrintFieldMapping>>(_activeTemplate.FieldMappingsJson)
                               ?? new List<PrintFieldMapping>();

                var slotDefs = BadgeSlotDefinitions.GetSlotDefs(_activeTemplate.TemplateType);
                foreach (var slotDef in slotDefs)
                {
                    var mapping = mappings.FirstOrDefault(m => m.SlotName == slotDef.SlotName);
                    if (mapping == null)
                    {
                        mapping = new PrintFieldMapping
                        {
                            SlotName = slotDef.SlotName,
                            Source = slotDef.DefaultSource,
                            NameFormat = slotDef.DefaultNameFormat,
                            DateFormat = slotDef.DefaultDateFormat,
                            BarcodeType = slotDef.DefaultBarcodeType,
                            LiteralValue = slotDef.DefaultLiteralValue,
                            FontSizeCategory = "M"
                        };
                    }

                    var item = new FieldMappingDisplayItem
                    {
                        SlotName = slotDef.SlotName,
                        SlotDef = slotDef,
                        Mapping = mapping,
                        IsBold = mapping.IsBold,
                        IsItalic = mapping.IsItalic,
                        LiteralValue = mapping.LiteralValue
                    };

                    var fontSizeIdx = FieldMappingDisplayItem.AllFontSizes.IndexOf(mapping.FontSizeCategory ?? "M");
                    // IndexOf returns -1 for a size that is not in the list; such a size falls
                    // back to position 1.
                    item.SelectedFontSizeIndex = fontSizeIdx >= 0 ? fontSizeIdx : 1;

                    if (slotDef.Kind == SlotKind.Barcode)
                    {
                        item.SelectedBarcodeTypeIndex = BadgeSlotDefinitions.FindMatchingBarcodeTypeIndex(mapping.BarcodeType);
                        item.SelectedBarcodeDataIndex = BadgeSlotDefinitions.FindMatchingOptionIndex(mapping, slotDef.Options);
                        // The custom-value entry appears only when the slot's source is a literal,
                        // for barcode and dropdown slots alike.
                        item.IsCustomValueVisible = mapping.Source == DataSource.Literal;
                    }
                    else if (slotDef.Kind == SlotKind.Dropdown)
                    {
                        item.SelectedOptionIndex = BadgeSlotDefinitions.FindMatchingOptionIndex(mapping, slotDef.Options);
                        item.IsCustomValueVisible = mapping.Source == DataSource.Literal;
                    }

                    // Each row edit serializes all rows back into the active template and
                    // re-renders. This keeps the preview live without touching the database.
                    item.OnMappingChanged = () =>
                    {
                        SaveFieldMappings();
                        RenderPreview();
                    };

                    FieldMappings.Add(item);
                }
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }

        /// <summary>
        /// Writes the rows' mapping objects into the active template's JSON in memory only; saving
        /// to the database happens in SaveCurrentSettings. With no rows it does nothing, so an
        /// empty row list cannot blank out existing mappings.
        /// </summary>
        private void SaveFieldMappings()
        {
            if (_activeTemplate == null || FieldMappings.Count == 0)
                return;

            var mappingsList = FieldMappings.Select(item => item.Mapping).ToList();
            _activeTemplate.FieldMappingsJson = JsonConvert.SerializeObject(mappingsList);
        }

        /// <summary>
        /// Renders a preview badge using the current preview mode (standard, under 21,
        /// under 18) and sample badge data, then displays it in the preview image.
        /// </summary>
        private void RenderPreview()
        {
            try
            {
                if (_activeTemplate == null) return;

                // The sample age is picked so that each age rule fires: 20 for the under-21
                // preview, 16 for the under-18 preview and 30 otherwise. For example, mode 1
                // produces a birth date exactly 20 years before today.
                int age21 = _previewMode switch { 1 => 20, 2 => 16, _ => 30 };
                var dob = DateTime.Today.AddYears(-age21).ToString("MM/dd/yyyy");

                var sampleData = new BadgePrintData
                {
                    FirstName = "\ub3c4\uba64",
                    LastName = "\ud64d",
                    DOB = dob,
                    Sex = "M",
                    Address = "123 Elm Street",
                    City = "San Jose",
                    State = "CA",
                    Zip = "95110",
                    LicenseNumber = "D1234567"
                };

                var rules = BuildAgeRulesFromUI();

                var pngBytes = BadgePrintService.Instance.GetBadgePreview(
                    _activeTemplate, sampleData, rules);

                // A null result leaves the previous preview image on screen.
                if (pngBytes != null)
                    PreviewImageSource = ImageSource.FromStream(() => new MemoryStream(pngBytes));
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }

        /// <summary>
        /// Builds the under-21 and under-18 rules from the UI fields. A rule is enabled only when
        /// both its own switch and the master flagging switch are on, which is the form that
        /// preview and printing use.
        /// </summary>
        private List<AgeRule> BuildAgeRulesFromUI()
        {
            var rules = new List<AgeRule>();
            rules.Add(new AgeRule
            {
                Enabled = Under21Enabled && IsAgeFlaggingEnabled,
                AgeThreshold = 21,
                HeaderText = Under21Header,
                BannerText = Under21Banner
            });
            rules.Add(new AgeRule
            {
                Enabled = Under18Enabled && IsAgeFlaggingEnabled,
                AgeThreshold = 18,
                HeaderText = Under18Header,
                BannerText = Under18Banner
            });
            return rules;
        }

        /// <summary>
        /// Writes every setting and the active template's field mappings to the database, then
        /// closes the popup. Without an active template nothing is saved and the popup stays open.
        /// An exception is logged before the close is reached, which also leaves the popup open.
        /// </summary>
        private void SaveCurrentSettings()
        {
            try
            {
                if (_activeTemplate == null)
                    return;

                DatabaseUtility.SetSystemSettings(DatabaseKeyConstants.KEY_SELECTED_PRINT_TEMPLATE, _activeTemplate.TemplateId.ToString());

                DatabaseUtility.SetSystemSettings(DatabaseKeyConstants.KEY_PRINTER_MODEL_NAME, PrinterModelName ?? "");
                DatabaseUtility.SetSystemSettings(DatabaseKeyConstants.KEY_BARCODE_COPIES_PER_SCAN, CopiesPerScan ?? "1");
                // The rules keep their own switches; the readers apply the flagging switch.
                var savedRules = BuildAgeRulesFromUI();
                // Worked case: with Under21Enabled on and flagging off, the preview rule is
                // disabled but the saved rule keeps Enabled true. Turning flagging back on later
                // restores it.
                savedRules.ForEach(r => r.Enabled = r.AgeThreshold == 21 ? Under21Enabled : Under18Enabled);
                string rulesJson = BadgePrintService.SerializeAgeRules(savedRules);
                DatabaseUtility.SetSystemSettings(DatabaseKeyConstants.KEY_AMENDMENT_18_21_RULES, rulesJson);
                DatabaseUtility.SetSystemSettings(DatabaseKeyConstants.KEY_AGE_FLAGGING_ENABLED, IsAgeFlaggingEnabled ? "1" : "False");
                DatabaseUtility.SetSystemSettings(DatabaseKeyConstants.KEY_LABELS_LOADED, LabelsLoaded ?? "");

                // The total is written only for a positive whole number. For example, "250" stores
                // 250, while "0" or "abc" leave the earlier total in place; the raw text is still
                // stored above.
                if (int.TryParse(LabelsLoaded, out int totalLabels) && totalLabels > 0)
                    DatabaseUtility.SetSystemSettings(DatabaseKeyConstants.KEY_PRINTER_TOTAL_LABELS, totalLabels.ToString());

                if (FieldMappings.Count > 0)
                {
                    // The rows are serialized again here, rather than trusting the last per-row
                    // save, so that the template written to the database matches the rows on
                    // screen.
                    var mappingsList = FieldMappings.Select(item => item.Mapping).ToList();
                    _activeTemplate.FieldMappingsJson = JsonConvert.SerializeObject(mappingsList);
                    DatabaseUtility.UpdatePrintTemplate(_activeTemplate);
                }

                _onClose?.Invoke();
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public string PrinterModelName
        {
            get => _printerModelName;
            set
            {
                _printerModelName = value;
                OnPropertyChanged(nameof(PrinterModelName));
            }
        }

        public string ConnectionStatus
        {
            get => _connectionStatus;
            set
            {
                _connectionStatus = value;
                OnPropertyChanged(nameof(ConnectionStatus));
            }
        }

        public Color ConnectionStatusColor
        {
            get => _connectionStatusColor;
            set
            {
                _connectionStatusColor = value;
                OnPropertyChanged(nameof(ConnectionStatusColor));
            }
        }

        public ObservableCollection<PickerOption<string, string>> PrinterModelSources
        {
            get => _printerModelSources;
            set => _printerModelSources = value;
        }

        /// <summary>
        /// Setting a non-null option also copies its text into PrinterModelName. Null clears only
        /// the selection and keeps the name.
        /// </summary>
        public PickerOption<string, string> PrinterModelSelectedItem
        {
            get => _printerModelSourceItem;
            set
            {
                _printerModelSourceItem = value;
                OnPropertyChanged(nameof(PrinterModelSelectedItem));
                if (value != null)
                    PrinterModelName = value.Text;
            }
        }

        private PickerOption<string, string>? _printerModelSourceItem;

        public string MediaTypeName
        {
            get => _mediaTypeName;
            set
            {
                _mediaTypeName = value;
                OnPropertyChanged(nameof(MediaTypeName));
            }
        }

        public string LabelsLoaded
        {
            get => _labelsLoaded;
            set
            {
                _labelsLoaded = value;
                OnPropertyChanged(nameof(LabelsLoaded));
            }
        }

        public Color VisitorBadgeBg
        {
            get => _visitorBadgeBg;
            set
            {
                _visitorBadgeBg = value;
                OnPropertyChanged(nameof(VisitorBadgeBg));
            }
        }

        public Color VisitorBadgeStroke
        {
            get => _visitorBadgeStroke;
            set
            {
                _visitorBadgeStroke = value;
                OnPropertyChanged(nameof(VisitorBadgeStroke));
            }
        }

        public Color AddressLabelBg
        {
            get => _addressLabelBg;
            set
            {
                _addressLabelBg = value;
                OnPropertyChanged(nameof(AddressLabelBg));
            }
        }

        public Color AddressLabelStroke
        {
            get => _addressLabelStroke;
            set
            {
                _addressLabelStroke = value;
                OnPropertyChanged(nameof(AddressLabelStroke));
            }
        }

        public Color WristbandBg
        {
            get => _wristbandBg;
            set
            {
                _wristbandBg = value;
                OnPropertyChanged(nameof(WristbandBg));
            }
        }

        public Color WristbandStroke
        {
            get => _wristbandStroke;
            set
            {
                _wristbandStroke = value;
                OnPropertyChanged(nameof(WristbandStroke));
            }
        }

        public Color EventBadgeBg
        {
            get => _eventBadgeBg;
            set
            {
                _eventBadgeBg = value;
                OnPropertyChanged(nameof(EventBadgeBg));
            }
        }

        public Color EventBadgeStroke
        {
            get => _eventBadgeStroke;
            set
            {
                _eventBadgeStroke = value;
                OnPropertyChanged(nameof(EventBadgeStroke));
            }
        }

        public Color ConferenceBadgeBg
        {
            get => _conferenceBadgeBg;
            set
            {
                _conferenceBadgeBg = value;
                OnPropertyChanged(nameof(ConferenceBadgeBg));
            }
        }

        public Color ConferenceBadgeStroke
        {
            get => _conferenceBadgeStroke;
            set
            {
                _conferenceBadgeStroke = value;
                OnPropertyChanged(nameof(ConferenceBadgeStroke));
            }
        }

        public string FieldMappingTitle
        {
            get => _fieldMappingTitle;
            set
            {
                _fieldMappingTitle = value;
                OnPropertyChanged(nameof(FieldMappingTitle));
            }
        }

        public string PreviewLabel
        {
            get => _previewLabel;
            set
            {
                _previewLabel = value;
                OnPropertyChanged(nameof(PreviewLabel));
            }
        }

        public ObservableCollection<string> TemplateVariantNames
        {
            get => _templateVariantNames;
            set => _templateVariantNames = value;
        }

        /// <summary>
        /// Equal values return early, which keeps a re-selection from rebuilding the rows. An
        /// out-of-range index such as -1 is stored and announced, but the active template stays as
        /// it is.
        /// </summary>
        public int SelectedVariantIndex
        {
            get => _selectedVariantIndex;
            set
            {
                if (_selectedVariantIndex == value) return;
                _selectedVariantIndex = value;
                OnPropertyChanged(nameof(SelectedVariantIndex));

                if (value >= 0 && value < _templateVariants.Count)
                {
                    _activeTemplate = _templateVariants[value];
                    BuildFieldMappings();
                    RenderPreview();
                    UpdateTemplateActionState();
                }
            }
        }

        public bool ShowVariantPicker
        {
            get => _showVariantPicker;
            set
            {
                _showVariantPicker = value;
                OnPropertyChanged(nameof(ShowVariantPicker));
            }
        }

        public bool CanDeleteTemplate
        {
            get => _canDeleteTemplate;
            set
            {
                _canDeleteTemplate = value;
                OnPropertyChanged(nameof(CanDeleteTemplate));
            }
        }

        public bool CanExportTemplate
        {
            get => _canExportTemplate;
            set
            {
                _canExportTemplate = value;
                OnPropertyChanged(nameof(CanExportTemplate));
            }
        }

        private bool _showVariantPicker;
        private bool _canDeleteTemplate;
        private bool _canExportTemplate;

        /// <summary>
        /// Built-in templates cannot be deleted, though any active template can be exported. The
        /// titles are recomputed here with a generic fallback of "Template" when the badge type is
        /// outside the name array.
        /// </summary>
        private void UpdateTemplateActionState()
        {
            CanDeleteTemplate = _activeTemplate != null && !_activeTemplate.IsBuiltIn;
            CanExportTemplate = _activeTemplate != null;

            var typeName = _activeBadgeType < TemplateTypeNames.Length
                ? TemplateTypeNames[_activeBadgeType] : "Template";
            var typeDesc = _activeBadgeType < TemplateTypeDescriptions.Length
                ? TemplateTypeDescriptions[_activeBadgeType] : "";
            var templateName = _activeTemplate?.Name ?? typeName;
            FieldMappingTitle = $"{LanguageResourceManager.LBL_FIELD_MAPPING} \u2014 {templateName}";
            PreviewLabel = $"{templateName} — tap a field to edit. {typeDesc}";
        }

        public ImageSource? PreviewImageSource
        {
            get => _previewImageSource;
            set
            {
                _previewImageSource = value;
                OnPropertyChanged(nameof(PreviewImageSource));
            }
        }

        private ImageSource? _previewImageSource;

        public ObservableCollection<FieldMappingDisplayItem> FieldMappings
        {
            get => _fieldMappings;
            set => _fieldMappings = value;
        }

        public bool IsAgeFlaggingEnabled
        {
            get => _isAgeFlaggingEnabled;
            set
            {
                _isAgeFlaggingEnabled = value;
                OnPropertyChanged(nameof(IsAgeFlaggingEnabled));
            }
        }

        public bool Under21Enabled
        {
            get => _under21Enabled;
            set
            {
                _under21Enabled = value;
                OnPropertyChanged(nameof(Under21Enabled));
            }
        }

        public string Under21Header
        {
            get => _under21Header;
            set
            {
                _under21Header = value;
                OnPropertyChanged(nameof(Under21Header));
            }
        }

        public string Under21Banner
        {
            get => _under21Banner;
            set
            {
                _under21Banner = value;
                OnPropertyChanged(nameof(Under21Banner));
            }
        }

        public bool Under18Enabled
        {
            get => _under18Enabled;
            set
            {
                _under18Enabled = value;
                OnPropertyChanged(nameof(Under18Enabled));
            }
        }

        public string Under18Header
        {
            get => _under18Header;
            set
            {
                _under18Header = value;
                OnPropertyChanged(nameof(Under18Header));
            }
        }

        public string Under18Banner
        {
            get => _under18Banner;
            set
            {
                _under18Banner = value;
                OnPropertyChanged(nameof(Under18Banner));
            }
        }

        public string CopiesPerScan
        {
            get => _copiesPerScan;
            set
            {
                _copiesPerScan = value;
                OnPropertyChanged(nameof(CopiesPerScan));
            }
        }

        // ===== Preview mode ====================================================
        public int PreviewMode
        {
            get => _previewMode;
            set
            {
                _previewMode = value;
                OnPropertyChanged(nameof(PreviewMode));
                UpdatePreviewBgColors();
                RenderPreview();
            }
        }

        public Color PreviewStandardBg
        {
            get => _previewStandardBg;
            set
            {
                _previewStandardBg = value;
                OnPropertyChanged(nameof(PreviewStandardBg));
            }
        }

        public Color PreviewUnder21Bg
        {
            get => _previewUnder21Bg;
            set
            {
                _previewUnder21Bg = value;
                OnPropertyChanged(nameof(PreviewUnder21Bg));
            }
        }

        public Color PreviewUnder18Bg
        {
            get => _previewUnder18Bg;
            set
            {
                _previewUnder18Bg = value;
                OnPropertyChanged(nameof(PreviewUnder18Bg));
            }
        }

        /// <summary>
        /// Exactly one of the three mode buttons gets the accent color; for example, mode 2
        /// highlights only the under-18 button.
        /// </summary>
        private void UpdatePreviewBgColors()
        {
            var accent = Color.FromArgb("#F69323");
            PreviewStandardBg = _previewMode == 0 ? accent : Colors.White;
            PreviewUnder21Bg = _previewMode == 1 ? accent : Colors.White;
            PreviewUnder18Bg = _previewMode == 2 ? accent : Colors.White;
        }

        public ICommand BtnCloseCommand => new Command(() => _onClose?.Invoke());
        public ICommand BtnSaveCommand => new Command(() => SaveCurrentSettings());
        /// <summary>
        /// Test-prints the active template with fixed sample data, looping until it succeeds or the
        /// user gives up. The offline check and the print failure both offer a retry, another
        /// printer or an exit.
        /// </summary>
        public ICommand TestPrintCommand => new Command(async () =>
        {
            try
            {
                if (string.IsNullOrEmpty(PrinterModelName))
                {
                    await UIUtility.ShowMessage(LanguageResourceManager.MSG_NO_PRINTER_SELECTED, MessageType.Information);
                    return;
                }

                if (_activeTemplate == null)
                {
                    await UIUtility.ShowMessage(LanguageResourceManager.MSG_NO_TEMPLATE_SELECTED, MessageType.Information);
                    return;
                }

                var testData = new BadgePrintData
                {
                    FirstName = "\ub3c4\uba64",
                    LastName = "\ud64d",
                    DOB = "01/01/1990",
                    Sex = "M",
                    Address = "123 Elm Street",
                    City = "San Jose",
                    State = "CA",
                    Zip = "95110",
                    LicenseNumber = "D1234567"
                };

                // Text that does not parse falls back to one copy; any number that parses,
                // including 0, is passed on unchanged.
                var copies = int.TryParse(CopiesPerScan, out var c) ? c : 1;
                var printerName = PrinterModelName;

                // Each pass checks that the current printer is online before printing. A printer
                // chosen from the error dialog applies only to this test and does not change
                // PrinterModelName.
                while (true)
                {
                    var isOnline = await BadgePrintService.Instance.IsPrinterOnlineAsync(printerName);
                    if (!isOnline)
                    {
                        var errorResult = await UIUtility.ShowPrinterError(
                            printerName,
                            LanguageResourceManager.MSG_PRINTER_OFFLINE_CHECK,
                            LanguageResourceManager.LBL_OFFLINE);

                        if (errorResult.Action == PrinterErrorAction.Retry)
                            continue;
                        // Choosing another printer without a name falls through to break, just as
                        // cancelling the dialog does.
                        if (errorResult.Action == PrinterErrorAction.ChooseAnother
                            && !string.IsNullOrEmpty(errorResult.NewPrinterName))
                        {
                            printerName = errorResult.NewPrinterName;
                            continue;
                        }
                        break;
                    }

                    var success = await BadgePrintService.Instance.PrintBadgeAsync(
                        _activeTemplate,
                        testData,
                        printerName,
                        copies,
                        BuildAgeRulesFromUI());

                    if (success)
                    {
                        await UIUtility.ShowMessage(LanguageResourceManager.MSG_TEST_PRINT_SUCCESS, MessageType.Information);
                        break;
                    }

                    var errorResult2 = await UIUtility.ShowPrinterError(
                        printerName,
                        LanguageResourceManager.MSG_PRINT_JOB_FAILED,
                        LanguageResourceManager.LBL_ERROR);

                    if (errorResult2.Action == PrinterErrorAction.Retry)
                        continue;
                    if (errorResult2.Action == PrinterErrorAction.ChooseAnother
                        && !string.IsNullOrEmpty(errorResult2.NewPrinterName))
                    {
                        printerName = errorResult2.NewPrinterName;
                        continue;
                    }
                    break;
                }
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
                await UIUtility.ShowMessage(LanguageResourceManager.MSG_TEST_PRINT_ERROR, MessageType.Information);
            }
        });
        /// <summary>
        /// Opens an external shop page in the system browser. Any failure is ignored without a
        /// message.
        /// </summary>
        public ICommand BuyLabelsCommand => new Command(async () =>
        {
            try
            {
                await Microsoft.Maui.ApplicationModel.Launcher.OpenAsync(new Uri("https://www.label-store.example/rfid-labels/"));
            }
            catch
            {
            }
        });

        /// <summary>
        /// The command parameter is the template type as text. For example, "3" selects the event
        /// badge tile, and non-numeric text is ignored.
        /// </summary>
        public ICommand SelectTemplateCommand => new Command<string>(name =>
        {
            if (int.TryParse(name, out var tid))
                SelectTemplateByType(tid);
        });

        /// <summary>
        /// Copies the active template under a name the user enters, as a user template that is
        /// neither built-in nor default. It then reloads the same type and selects the last variant
        /// in the reloaded list.
        /// </summary>
        public ICommand DuplicateTemplateCommand => new Command(async () =>
        {
            try
            {
                if (_activeTemplate == null)
                    return;

                var sourceName = _activeTemplate.Name;
                var result = await UIUtility.ShowEntryMessage(
                    string.Format(LanguageResourceManager.MSG_ENTER_TEMPLATE_NAME, sourceName), MessageType.PromptFileName, sourceName);
                if (!string.IsNullOrWhiteSpace(result))
                {
                    DatabaseUtility.AddPrintTemplate(new PrintTemplate
                    {
                        Name = result.Trim(),
                        TemplateType = _activeTemplate.TemplateType,
                        WidthInches = _activeTemplate.WidthInches,
                        HeightInches = _activeTemplate.HeightInches,
                        FieldMappingsJson = _activeTemplate.FieldMappingsJson,
                        PrinterModel = _activeTemplate.PrinterModel,
                        IsBuiltIn = false,
                        IsDefault = false,
                        CreatedDate = DateTime.UtcNow
                    });
                    SelectTemplateByType(_activeBadgeType);
                    // With one variant, index 0 is already selected by the reload, so no further
                    // selection is needed.
                    if (_templateVariants.Count > 1)
                        SelectedVariantIndex = _templateVariants.Count - 1;
                }
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        });

        public ICommand DeleteTemplateCommand => new Command(async () =>
        {
            try
            {
                // Built-in templates are never deleted, even if the command is run while the
                // button is disabled.
                if (_activeTemplate != null && !_activeTemplate.IsBuiltIn)
                {
                    var answer = await UIUtility.ShowMessage(string.Format(LanguageResourceManager.MSG_CONFIRM_DELETE_TEMPLATE, _activeTemplate.Name), MessageType.Confirmation);
                    // Only a confirmation result of 1 proceeds with the deletion.
                    if (answer == 1)
                    {
                        DatabaseUtility.DeletePrintTemplate(_activeTemplate.TemplateId);
                        // The reload makes the first remaining variant of this type active. If
                        // none remain, it falls back to the first template of any type.
                        SelectTemplateByType(_activeBadgeType);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        });

        /// <summary>
        /// Renames a user template after a prompt and saves it at once. The reload rebuilds the
        /// display names, and the renamed template is then found again by ID, because its position
        /// in the list may change.
        /// </summary>
        public ICommand RenameTemplateCommand => new Command(async () =>
        {
            try
            {
                if (_activeTemplate != null && !_activeTemplate.IsBuiltIn)
                {
                    var sourceName = _activeTemplate.Name;
                    var result = await UIUtility.ShowEntryMessage(
                        string.Format(LanguageResourceManager.MSG_ENTER_RENAME, sourceName), MessageType.PromptFileName, sourceName);
                    if (!string.IsNullOrWhiteSpace(result))
                    {
                        _activeTemplate.Name = result.Trim();
                        DatabaseUtility.UpdatePrintTemplate(_activeTemplate);
                        var renamedId = _activeTemplate.TemplateId;
                        SelectTemplateByType(_activeBadgeType);
                        var idx = _templateVariants.FindIndex(t => t.TemplateId == renamedId);
                        if (idx >= 0 && idx != _selectedVariantIndex)
                            SelectedVariantIndex = idx;
                    }
                }
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        });

        public ICommand ExportTemplateCommand => new Command(async () =>
        {
            try
            {
                if (_activeTemplate == null)
                    return;

                // The export keeps only the layout data, leaving out the template ID, the built-in
                // and default flags and the creation date; import supplies fresh values for these.
                var json = JsonConvert.SerializeObject(new TemplateExportModel
                {
                    Name = _activeTemplate.Name,
                    TemplateType = _activeTemplate.TemplateType,
                    WidthInches = _activeTemplate.WidthInches,
                    HeightInches = _activeTemplate.HeightInches,
                    FieldMappingsJson = _activeTemplate.FieldMappingsJson,
                    PrinterModel = _activeTemplate.PrinterModel
                }, Formatting.Indented);
                // Spaces become underscores in the file name; for example, "Main Badge" is saved
                // as Main_Badge.ambtpl.
                var fileName = _activeTemplate.Name.Replace(" ", "_") + ".ambtpl";
                var folderPath = GlobalUtility.GetRootFolderPath(string.Empty);
                var bytes = System.Text.Encoding.UTF8.GetBytes(json);
                var saveResult = await CommunityToolkit.Maui.Storage.FileSaver.Default.SaveAsync(folderPath, fileName, new MemoryStream(bytes));

                // A save that reports no success, such as a cancelled dialog, shows nothing; only
                // an exception shows the failure message.
                if (saveResult.IsSuccessful)
                    await UIUtility.ShowMessage(LanguageResourceManager.MSG_TEMPLATE_EXPORTED, MessageType.Information);
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
                await UIUtility.ShowMessage(LanguageResourceManager.MSG_TEMPLATE_EXPORT_FAILED, MessageType.Information);
            }
        });

        public ICommand ImportTemplateCommand => new Command(async () =>
        {
            try
            {
                // Windows accepts only the template extension, while Mac Catalyst also accepts
                // plain json files.
                var file = new Microsoft.Maui.Storage.FilePickerFileType(
                    new Dictionary<Microsoft.Maui.Devices.DevicePlatform, IEnumerable<string>>
                    {
                        { Microsoft.Maui.Devices.DevicePlatform.WinUI, new[] { ".ambtpl" } },
                        { Microsoft.Maui.Devices.DevicePlatform.MacCatalyst, new[] { "ambtpl", "json" } }
                    });

                var result = await Microsoft.Maui.Storage.FilePicker.Default.PickAsync(new Microsoft.Maui.Storage.PickOptions
                {
                    PickerTitle = LanguageResourceManager.MSG_SELECT_TEMPLATE_FILE,
                    FileTypes = file
                });

                if (result != null)
                {
                    var json = await File.ReadAllTextAsync(result.FullPath);
                    var data = JsonConvert.DeserializeObject<TemplateExportModel>(json);

                    // The checks run in order: missing data or a blank name, a template type
                    // outside 0 to 4, and then field mappings that do not parse as a JSON array.
                    // Each failure shows its own message and stops the import.
                    if (data == null || string.IsNullOrWhiteSpace(data.Name))
                    {
                        await UIUtility.ShowMessage(LanguageResourceManager.MSG_TEMPLATE_INVALID, MessageType.Information);
                        return;
                    }

                    if (data.TemplateType < 0 || data.TemplateType >= TemplateTypeNames.Length)
                    {
                        await UIUtility.ShowMessage(LanguageResourceManager.MSG_TEMPLATE_UNSUPPORTED_TYPE, MessageType.Information);
                        return;
                    }

                    var fieldCheckValid = true;
                    try
                    {
                        // Missing field mappings count as an empty array here, and they are stored
                        // the same way below.
                        var fmJson = data.FieldMappingsJson ?? "[]";
                        JsonConvert.DeserializeObject<List<object>>(fmJson);
                    }
                    catch
                    {
                        fieldCheckValid = false;
                    }

                    if (!fieldCheckValid)
                    {
                        await UIUtility.ShowMessage(LanguageResourceManager.MSG_TEMPLATE_INVALID_FIELDS, MessageType.Information);
                        return;
                    }

                    var typeName = data.TemplateType < TemplateTypeNames.Length
                        ? TemplateTypeNames[data.TemplateType]
                        : LanguageResourceManager.LBL_UNKNOWN;
                    // The field count is the number of array elements; for example, JSON holding
                    // two objects reports 2.
                    var fieldsCount = JsonConvert.DeserializeObject<List<object>>(data.FieldMappingsJson ?? "[]")?.Count ?? 0;
                    var printerModel = string.IsNullOrEmpty(data.PrinterModel) ? LanguageResourceManager.LBL_ANY : data.PrinterModel;
                    var confirmMsg = new System.Text.StringBuilder();
                    confirmMsg.AppendLine(LanguageResourceManager.MSG_IMPORT_TEMPLATE_CONFIRM);
                    confirmMsg.AppendLine();
                    confirmMsg.AppendLine($"  {LanguageResourceManager.LBL_NAME}: {data.Name}");
                    confirmMsg.AppendLine($"  {LanguageResourceManager.LBL_TYPE}: {typeName}");
                    confirmMsg.AppendLine($"  {LanguageResourceManager.LBL_SIZE}: {data.WidthInches}\u00D7{data.HeightInches}");
                    confirmMsg.AppendLine($"  {LanguageResourceManager.LBL_FIELDS}: {fieldsCount}");
                    confirmMsg.AppendLine($"  {LanguageResourceManager.LBL_PRINTER}: {printerModel}");

                    var answer = await UIUtility.ShowMessage(confirmMsg.ToString(), MessageType.Confirmation);
                    if (answer != 1)
                        return;

                    // Imported templates are always added as user templates that are neither
                    // built-in nor default, whatever the file contains.
                    var template = new PrintTemplate
                    {
                        Name = data.Name.Trim(),
                        TemplateType = data.TemplateType,
                        WidthInches = data.WidthInches,
                        HeightInches = data.HeightInches,
                        FieldMappingsJson = data.FieldMappingsJson ?? "[]",
                        PrinterModel = data.PrinterModel ?? string.Empty,
                        IsBuiltIn = false,
                        IsDefault = false,
                        CreatedDate = DateTime.UtcNow
                    };

                    DatabaseUtility.AddPrintTemplate(template);
                    // The view switches to the imported template's type. When that type has
                    // several variants, the last one in list order is selected.
                    SelectTemplateByType(template.TemplateType);
                    if (_templateVariants.Count > 1)
                        SelectedVariantIndex = _templateVariants.Count - 1;

                    await UIUtility.ShowMessage(string.Format(LanguageResourceManager.MSG_TEMPLATE_IMPORTED, template.Name), MessageType.Information);
                }
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
                await UIUtility.ShowMessage(LanguageResourceManager.MSG_TEMPLATE_IMPORT_FAILED, MessageType.Information);
            }
        });

        /// <summary>
        /// Items that are not picker options are ignored.
        /// </summary>
        public ICommand PrinterModelSelectCommand => new Command<object>(item =>
        {
            if (item is PickerOption<string, string> option)
                PrinterModelSelectedItem = option;
        });

        /// <summary>
        /// "0", "1" and "2" select the standard, under-21 and under-18 previews; non-numeric text
        /// is ignored.
        /// </summary>
        public ICommand PreviewModeCommand => new Command<string>(value =>
        {
            if (int.TryParse(value, out var v))
                PreviewMode = v;
        });
    }
}

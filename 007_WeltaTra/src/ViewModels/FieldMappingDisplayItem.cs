/*
 * Wraps one PrintFieldMapping so a MAUI form can bind to it, with a picker, a text entry, barcode
 * pickers and bold, italic and font-size controls for a single slot. The SlotDef decides the Kind,
 * which controls are shown and which option list the pickers use. Assigning SlotDef re-announces
 * every property derived from it. Each user-facing setter writes its choice into Mapping and then
 * calls OnMappingChanged so the owner can react. The dropdown and barcode-data pickers share one
 * option list and one custom-text flag.
 */
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using SelriNo;

namespace WeltaTra.ViewModels
{
    public class FieldMappingDisplayItem : INotifyPropertyChanged
    {
        /// <summary>
        /// Picker labels for font size; the selected index maps straight to the string stored in
        /// Mapping.FontSizeCategory, so reordering entries changes what stored indices mean.
        /// </summary>
        public static readonly List<string> AllFontSizes = new()
        {
            "Auto",
            "Small",
            "Medium",
            "Large",
        };

        private string _slotName = "";
        private string _literalValue = "";
        /// <summary>
        /// Starts at 1, which selects "Small".
        /// </summary>
        private int _fontSizeIndex = 1;
        /// <summary>
        /// The Mapping setter swaps this object without raising any notification, so bound views
        /// learn of mapping edits only through the individual setters below.
        /// </summary>
        private PrintFieldMapping _mapping = new();

        public event PropertyChangedEventHandler? PropertyChanged;
        /// <summary>
        /// Called only after a real change is written into Mapping; index setters call it only when
        /// the new index is in range.
        /// </summary>
        public System.Action? OnMappingChanged { get; set; }

        private SlotDef? _slotDef;
        /// <summary>
        /// The derived properties below are computed on read and raise no events of their own, so
        /// changing the definition must announce each of them here.
        /// </summary>
        public SlotDef? SlotDef
        {
            get => _slotDef;
            set
            {
                _slotDef = value;
                OnPropertyChanged(nameof(DisplayName));
                OnPropertyChanged(nameof(Kind));
                OnPropertyChanged(nameof(DropdownOptions));
                OnPropertyChanged(nameof(DropdownOptionLabels));
                OnPropertyChanged(nameof(BarcodeDataOptionLabels));
                OnPropertyChanged(nameof(ShowDropdownPicker));
                OnPropertyChanged(nameof(ShowTextEntry));
                OnPropertyChanged(nameof(ShowBarcodeRow));
                OnPropertyChanged(nameof(ShowFontControls));
            }
        }

        public string SlotName
        {
            get => _slotName;
            set { _slotName = value; OnPropertyChanged(nameof(SlotName)); }
        }

        public string DisplayName => SlotDef?.DisplayName ?? _slotName;
        /// <summary>
        /// With no SlotDef the item falls back to free text, which shows the text entry and font
        /// controls and hides both pickers.
        /// </summary>
        public SlotKind Kind => SlotDef?.Kind ?? SlotKind.FreeText;
        /// <summary>
        /// Returns a new empty list when no SlotDef is set, so the index setters see Count 0 and
        /// write nothing into Mapping.
        /// </summary>
        public List<SlotOption> DropdownOptions => SlotDef?.Options ?? new List<SlotOption>();
        public List<string> DropdownOptionLabels => DropdownOptions.Select(o => o.Label).ToList();
        public List<string> BarcodeTypeOptionLabels => BadgeSlotDefinitions.BarcodeTypeOptions.Select(o => o.Label).ToList();
        /// <summary>
        /// Built from the same list as the dropdown labels, so SelectedBarcodeDataIndex and
        /// SelectedOptionIndex point at the same options.
        /// </summary>
        public List<string> BarcodeDataOptionLabels => DropdownOptions.Select(o => o.Label).ToList();

        public bool ShowDropdownPicker => Kind == SlotKind.Dropdown;
        /// <summary>
        /// Free-text slots always show the entry; other kinds show it only after a literal option
        /// is picked.
        /// </summary>
        public bool ShowTextEntry => Kind == SlotKind.FreeText || _isCustomValueVisible;
        public bool ShowBarcodeRow => Kind == SlotKind.Barcode;
        public bool ShowFontControls => Kind == SlotKind.FreeText;
        public List<string> FontSizeOptions => AllFontSizes;

        private int _selectedOptionIndex;
        public int SelectedOptionIndex
        {
            get => _selectedOptionIndex;
            set
            {
                if (_selectedOptionIndex != value)
                {
                    _selectedOptionIndex = value;
                    OnPropertyChanged(nameof(SelectedOptionIndex));
                    // The index is stored and announced even when out of range, for example -1
                    // when a picker clears, but Mapping is updated only for a valid index.
                    if (value >= 0 && value < DropdownOptions.Count)
                    {
                        var option = DropdownOptions[value];
                        Mapping.Source = option.Source;
                        Mapping.NameFormat = option.NameFormat;
                        Mapping.DateFormat = option.DateFormat;
                        Mapping.PhotoMode = option.PhotoMode;
                        // Picking a literal option reveals the entry whose text goes into
                        // Mapping.LiteralValue; picking a non-literal one hides it but leaves the
                        // earlier literal in Mapping.
                        IsCustomValueVisible = option.IsLiteral;
                        OnMappingChanged?.Invoke();
                    }
                }
            }
        }

        private int _selectedBarcodeTypeIndex;
        public int SelectedBarcodeTypeIndex
        {
            get => _selectedBarcodeTypeIndex;
            set
            {
                if (_selectedBarcodeTypeIndex != value)
                {
                    _selectedBarcodeTypeIndex = value;
                    OnPropertyChanged(nameof(SelectedBarcodeTypeIndex));
                    if (value >= 0 && value < BadgeSlotDefinitions.BarcodeTypeOptions.Count)
                    {
                        Mapping.BarcodeType = BadgeSlotDefinitions.BarcodeTypeOptions[value].BarcodeType;
                        // A barcode type of 5 disables the data picker and any other type enables
                        // it; the current data selection is left as it is.
                        if (Mapping.BarcodeType != 5)
                        {
                            IsBarcodeDataOptionEnable = true;
                        }
                        else
                        {
                            IsBarcodeDataOptionEnable = false;
                        }
                        OnMappingChanged?.Invoke();
                    }
                }
            }
        }
        private bool _isBarcodeDataOptionEnable;
        public bool IsBarcodeDataOptionEnable
        {
            get => _isBarcodeDataOptionEnable;
            set
            {
                _isBarcodeDataOptionEnable = value;
                OnPropertyChanged(nameof(IsBarcodeDataOptionEnable));
            }
        }

        private int _selectedBarcodeDataIndex;
        public int SelectedBarcodeDataIndex
        {
            get => _selectedBarcodeDataIndex;
            set
            {
                if (_selectedBarcodeDataIndex != value)
                {
                    _selectedBarcodeDataIndex = value;
                    OnPropertyChanged(nameof(SelectedBarcodeDataIndex));
                    if (value >= 0 && value < DropdownOptions.Count)
                    {
                        // Only Source and NameFormat are copied here, so Mapping keeps whatever
                        // DateFormat and PhotoMode it already held.
                        var option = DropdownOptions[value];
                        Mapping.Source = option.Source;
                        Mapping.NameFormat = option.NameFormat;
                        IsCustomValueVisible = option.IsLiteral;
                        OnMappingChanged?.Invoke();
                    }
                }
            }
        }

        private bool _isCustomValueVisible;
        public bool IsCustomValueVisible
        {
            get => _isCustomValueVisible;
            set
            {
                if (_isCustomValueVisible != value)
                {
                    _isCustomValueVisible = value;
                    OnPropertyChanged(nameof(IsCustomValueVisible));
                    // ShowTextEntry depends on this flag, so its change must be announced as well.
                    OnPropertyChanged(nameof(ShowTextEntry));
                }
            }
        }

        public string LiteralValue
        {
            get => _literalValue;
            set
            {
                // Text goes straight into Mapping on every change and stays there even while the
                // entry is hidden.
                if (_literalValue != value)
                {
                    _literalValue = value;
                    OnPropertyChanged(nameof(LiteralValue));
                    Mapping.LiteralValue = value;
                    OnMappingChanged?.Invoke();
                }
            }
        }

        private bool _isBold;
        public bool IsBold
        {
            get => _isBold;
            set
            {
                if (_isBold != value)
                {
                    _isBold = value;
                    OnPropertyChanged(nameof(IsBold));
                    // BoldButtonBg is computed from _isBold, so it is re-announced to recolour the
                    // toggle.
                    OnPropertyChanged(nameof(BoldButtonBg));
                    Mapping.IsBold = value;
                    OnMappingChanged?.Invoke();
                }
            }
        }

        private bool _isItalic;
        public bool IsItalic
        {
            get => _isItalic;
            set
            {
                if (_isItalic != value)
                {
                    _isItalic = value;
                    OnPropertyChanged(nameof(IsItalic));
                    OnPropertyChanged(nameof(ItalicButtonBg));
                    Mapping.IsItalic = value;
                    OnMappingChanged?.Invoke();
                }
            }
        }

        /// <summary>
        /// Active toggles get a grey fill; inactive ones stay white.
        /// </summary>
        public Color BoldButtonBg => _isBold ? Color.FromArgb("#d7dce3") : Colors.White;
        public Color ItalicButtonBg => _isItalic ? Color.FromArgb("#d7dce3") : Colors.White;

        public int SelectedFontSizeIndex
        {
            get => _fontSizeIndex;
            set
            {
                if (_fontSizeIndex != value)
                {
                    _fontSizeIndex = value;
                    OnPropertyChanged(nameof(SelectedFontSizeIndex));
                    // An out-of-range index is still stored, but Mapping.FontSizeCategory keeps
                    // its previous value.
                    if (value >= 0 && value < AllFontSizes.Count)
                    {
                        Mapping.FontSizeCategory = AllFontSizes[value];
                        OnMappingChanged?.Invoke();
                    }
                }
            }
        }

        /// <summary>
        /// Each command flips its property through the setter, so Mapping, the button colour and
        /// OnMappingChanged all update together.
        /// </summary>
        public ICommand ToggleBoldCommand => new Command(() => IsBold = !IsBold);
        public ICommand ToggleItalicCommand => new Command(() => IsItalic = !IsItalic);

        public PrintFieldMapping Mapping
        {
            get => _mapping;
            set => _mapping = value;
        }

        private void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}

/*
 * Backs the ID screen's bindings: picker options, sort-icon strings, column-visibility flags,
 * search text, and two observable collections, one for ID cards and one for verification entries.
 * The constructor creates a CsvService, selects the first result option and attaches LoadIdCards
 * to the shared ReloadIDView event, so an outside reload follows the same path as a direct call.
 * LoadIdCards uses GlobalSettings.IsIDDataRetainEnabled to choose which list to fill. The
 * date-range and result pickers rebuild VerificationEntries through RefreshVerificationEntries,
 * which reads SelectedResult, so SelectedResult has to be set before any refresh runs.
 */
using LanreviaLogHandler;
using PelneBex;
using QualaNor;
using ZalteTor;
using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.Services;
using WeltaTra.Utilities;
using WeltaTra.Views;
using WeltaTra.Constants;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using CsvHelper;
using Microsoft.Maui.Graphics;
using System.Collections.ObjectModel;
using System.ComponentModel;
using ClosedXML.Excel;
using DocumentFormat.OpenXml.Packaging;
using WeltaTra.Views.Popups;
using Document = DocumentFormat.OpenXml.Wordprocessing.Document;
using SearchOption = System.IO.SearchOption;
namespace WeltaTra.ViewModels;

public partial class IDViewModel : INotifyPropertyChanged
{
    public CsvService _csvService;
    private int totalIdLists;
    /// <summary>
    /// Set straight to the first resultOptions entry in the constructor. RefreshVerificationEntries
    /// therefore has a value to read even before the picker binds.
    /// </summary>
    private PickerOption<string, IDVerificationStatus> selectedResult;
    private double sliderValue, sliderThumbHeight;
    private bool isCheckedHeader, isPrintSelectedVisible;
    private PickerOption<string, string> filterSelectedItem;
    private int selectFilterItemIndex;
    private ObservableCollection<IDCardModel> idLists = new();
    private readonly ObservableCollection<VerificationEntry> verificationEntries = new();
    /// <summary>
    /// Each option's Text and Value are the same string. "First Name" matches the initial
    /// selectFilterItemText, so the label and the first option agree before any selection is made.
    /// </summary>
    private List<PickerOption<string, string>> idFilterPickerOptions = new()
    {
        new PickerOption<string, string> { Text = "First Name", Value = "First Name" },
        new PickerOption<string, string> { Text = "Last Name", Value = "Last Name" },
        new PickerOption<string, string> { Text = "Address", Value = "Address" },
        new PickerOption<string, string> { Text = "License Number", Value = "License Number" },
        new PickerOption<string, string> { Text = "D.L. Number", Value = "D.L. Number" },
        new PickerOption<string, string> { Text = "Scan Type", Value = "Scan Type" },
        new PickerOption<string, string> { Text = "Status", Value = "Status" }
    };
    /// <summary>
    /// "All" comes first on purpose, because the constructor's FirstOrDefault picks it as the
    /// default. With that default, RefreshVerificationEntries passes no status filter.
    /// </summary>
    private readonly List<PickerOption<string, IDVerificationStatus>> resultOptions = new()
    {
        new PickerOption<string, IDVerificationStatus> { Text = "All", Value = IDVerificationStatus.All },
        new PickerOption<string, IDVerificationStatus> { Text = "Approved", Value = IDVerificationStatus.Approved },
        new PickerOption<string, IDVerificationStatus> { Text = "Expired", Value = IDVerificationStatus.Expired },
        new PickerOption<string, IDVerificationStatus> { Text = "Underage", Value = IDVerificationStatus.UnderAge },
        new PickerOption<string, IDVerificationStatus> { Text = "Timeout", Value = IDVerificationStatus.Timeout },
    };

    /// <summary>
    /// These strings are compared literally elsewhere. RefreshVerificationEntries checks for "Last
    /// 7 Days", and selectedDateRange starts as "All Data", so renaming an option here changes the
    /// filtering.
    /// </summary>
    private readonly List<string> dateRangeOptions = new()
    {
        "All Data", "Last 7 Days"
    };

    private string selectedDateRange = "All Data";
    private string firstNameSortIcon = "", lastNameSortIcon = "", dobSortIcon = "", addressSortIcon = "", citySortIcon = "", stateSortIcon = "", zipSortIcon = "";
    private string licSortIcon = "", expirationSortIcon = "", portraitSortIcon = "", fullIdImageSortIcon = "", sexSortIcon = "", heightSortIcon = "", weightSortIcon = "";
    private string eyesSortIcon = "", classSortIcon = "", classEndSortIcon = "", restSortIcon = "", issSortIcon = "", ddSortIcon = "", lastPrintedSortIcon = "";
    /// <summary>
    /// lastFilterKey is the backing store for StatusSortIcon. Despite its name, it holds that icon
    /// string.
    /// </summary>
    private string lastFilterKey = "", selectFilterItemText = "First Name";
    private string searchText = string.Empty;
    /// <summary>
    /// isLoading is the backing field for IsZipVisible. It starts true, so the zip column is
    /// visible at first.
    /// </summary>
    private bool isStatusVisible = true, isAddressVisible = true, isCityVisible = true, isStateVisible = true, isLoading = true;
    /// <summary>
    /// StringTable is the backing field for IsLICVisible. It starts true like the other column
    /// flags.
    /// </summary>
    private bool StringTable = true, isExpirationVisible = true, isPortraitVisible = true, isFullIdImageVisible = true;
    private bool isSexVisible = true, isHeightVisible = true, isWeightVisible = true, isEyesVisible = true, isClassVisible = true, isClassEndVisible = true, isRestVisible = true;
    /// <summary>
    /// isIdEntriesVisible starts false. LoadIdCards sets it, so which list is shown is only decided
    /// once cards are loaded.
    /// </summary>
    private bool isIssVisible = true, isDdVisible = true, isIdEntriesVisible;
    private bool isDetailPanelVisible;
    private IDCardModel? selectedCard;

    private string detailFullName = "", detailSubtitle = "", detailDob = "", detailLicense = "", detailIssued = "", detailExpires = "", detailAddress = "", detailCityState = "";
    private Color backgroundColor = Colors.Transparent;
    private string detailStatusText = "";
    private Color detailStatusTextColor = Colors.Black;
    private ImageSource? detailPortraitSource;
    public event PropertyChangedEventHandler? PropertyChanged;
    /// <summary>
    /// Neither TotalIDLists nor IDLists raises PropertyChanged when set. Bound views pick up
    /// changes made inside the existing IDLists collection, but not a swap of the collection
    /// itself.
    /// </summary>
    public int TotalIDLists { get => totalIdLists; set => totalIdLists = value; }
    public ObservableCollection<IDCardModel> IDLists { get => idLists; set => idLists = value; }
    /// <summary>
    /// The backing collection is readonly and is refilled in place. Bindings to it stay attached
    /// across every refresh.
    /// </summary>
    public ObservableCollection<VerificationEntry> VerificationEntries { get => verificationEntries; }
    /// <summary>
    /// This is computed on each read, so it has no setter that notifies. RefreshVerificationEntries
    /// raises its change notification after the entries are rebuilt.
    /// </summary>
    public string EntryCountText => $"Total: {VerificationEntries.Count}";
    public List<PickerOption<string, string>> IDFilterPickerOptions { get => idFilterPickerOptions; private set => idFilterPickerOptions = value; }
    public List<PickerOption<string, IDVerificationStatus>> ResultOptions => resultOptions;
    public List<string> DateRangeOptions => dateRangeOptions;
    /// <summary>
    /// Setting this reloads the entries before the change is announced. For example, choosing "Last
    /// 7 Days" makes RefreshVerificationEntries pass a 7-day window.
    /// </summary>
    public string SelectedDateRange { get { return selectedDateRange; } set { selectedDateRange = value; RefreshVerificationEntries(); OnPropertyChanged(nameof(selectedDateRange)); } }
    public PickerOption<string, IDVerificationStatus> SelectedResult
    {
        get { return selectedResult; }
        set
        {
            selectedResult = value;
            // The entries reload synchronously on every assignment. The refresh dereferences the
            // value, so assigning null makes it throw a NullReferenceException.
            RefreshVerificationEntries();
            OnPropertyChanged(nameof(SelectedResult));
        }
    }

    public double SliderValue { get => sliderValue; set { sliderValue = value; OnPropertyChanged(nameof(SliderValue)); } }
    public double SliderThumbHeight { get => sliderThumbHeight; set { sliderThumbHeight = value; OnPropertyChanged(nameof(SliderThumbHeight)); } }
    public bool IsCheckedHeader { get => isCheckedHeader; set { isCheckedHeader = value; OnPropertyChanged(nameof(IsCheckedHeader)); } }
    public bool IsPrintSelectedVisible { get => isPrintSelectedVisible; set { isPrintSelectedVisible = value; OnPropertyChanged(nameof(IsPrintSelectedVisible)); } }
    public string FirstNameSortIcon { get => firstNameSortIcon; set { firstNameSortIcon = value; OnPropertyChanged(nameof(FirstNameSortIcon)); } }
    public string LastNameSortIcon { get => lastNameSortIcon; set { lastNameSortIcon = value; OnPropertyChanged(nameof(LastNameSortIcon)); } }
    public string DOBSortIcon { get => dobSortIcon; set { dobSortIcon = value; OnPropertyChanged(nameof(DOBSortIcon)); } }
    public string AddressSortIcon { get => addressSortIcon; set { addressSortIcon = value; OnPropertyChanged(nameof(AddressSortIcon)); } }
    public string CitySortIcon { get => citySortIcon; set { citySortIcon = value; OnPropertyChanged(nameof(CitySortIcon)); } }
    public string StateSortIcon { get => stateSortIcon; set { stateSortIcon = value; OnPropertyChanged(nameof(StateSortIcon)); } }
    public string ZipSortIcon { get => zipSortIcon; set { zipSortIcon = value; OnPropertyChanged(nameof(ZipSortIcon)); } }
    public string LICSortIcon { get => licSortIcon; set { licSortIcon = value; OnPropertyChanged(nameof(LICSortIcon)); } }
    public string ExpirationSortIcon { get => expirationSortIcon; set { expirationSortIcon = value; OnPropertyChanged(nameof(ExpirationSortIcon)); } }
    public string PortraitSortIcon { get => portraitSortIcon; set { portraitSortIcon = value; OnPropertyChanged(nameof(PortraitSortIcon)); } }
    public string FullIDImageSortIcon { get => fullIdImageSortIcon; set { fullIdImageSortIcon = value; OnPropertyChanged(nameof(FullIDImageSortIcon)); } }
    public string SexSortIcon { get => sexSortIcon; set { sexSortIcon = value; OnPropertyChanged(nameof(SexSortIcon)); } }
    public string HeightSortIcon { get => heightSortIcon; set { heightSortIcon = value; OnPropertyChanged(nameof(HeightSortIcon)); } }
    public string WeightSortIcon { get => weightSortIcon; set { weightSortIcon = value; OnPropertyChanged(nameof(WeightSortIcon)); } }
    public string EyesSortIcon { get => eyesSortIcon; set { eyesSortIcon = value; OnPropertyChanged(nameof(EyesSortIcon)); } }
    public string ClassSortIcon { get => classSortIcon; set { classSortIcon = value; OnPropertyChanged(nameof(ClassSortIcon)); } }
    public string ClassEndSortIcon { get => classEndSortIcon; set { classEndSortIcon = value; OnPropertyChanged(nameof(ClassEndSortIcon)); } }
    public string RestSortIcon { get => restSortIcon; set { restSortIcon = value; OnPropertyChanged(nameof(RestSortIcon)); } }
    public string IssSortIcon { get => issSortIcon; set { issSortIcon = value; OnPropertyChanged(nameof(IssSortIcon)); } }
    public string DDSortIcon { get => ddSortIcon; set { ddSortIcon = value; OnPropertyChanged(nameof(DDSortIcon)); } }
    public string LastPrintedSortIcon { get => lastPrintedSortIcon; set { lastPrintedSortIcon = value; OnPropertyChanged(nameof(LastPrintedSortIcon)); } }
    public string StatusSortIcon { get => lastFilterKey; set { lastFilterKey = value; OnPropertyChanged(nameof(StatusSortIcon)); } }
    public string SelectFilterItemText { get => selectFilterItemText; set { selectFilterItemText = value; OnPropertyChanged(nameof(SelectFilterItemText)); } }
    public PickerOption<string, string> FilterSelectedItem
    {
        get => filterSelectedItem;
        set
        {
            // Reassigning the same option returns early. This skips the index lookup and avoids
            // raising notifications again.
            if (filterSelectedItem == value) return;
            filterSelectedItem = value;
            // The field is assigned first because IndexOf reads the property. List.IndexOf returns
            // -1 when the option is not one of IDFilterPickerOptions.
            SelectFilterItemIndex = IDFilterPickerOptions.IndexOf(FilterSelectedItem);
            // Keeps the displayed label in step with the selection. A null selection throws here,
            // after the field and index have already changed.
            SelectFilterItemText = FilterSelectedItem.Text;
            OnPropertyChanged(nameof(FilterSelectedItem));
        }
    }
    public int SelectFilterItemIndex { get => selectFilterItemIndex; set { selectFilterItemIndex = value; OnPropertyChanged(nameof(SelectFilterItemIndex)); } }
    public string SearchText
    {
        get => searchText;
        set
        {
            // The guard stops a binding that writes back an unchanged value from triggering
            // ApplyFilter a second time.
            if (searchText != value)
            {
                searchText = value;
                if (string.IsNullOrWhiteSpace(searchText))
                {
                    ApplyFilter();
                }
                // Only an empty or whitespace value reloads the cards; a non-empty value just
                // stores the text and waits for a separate search.
                OnPropertyChanged(nameof(SearchText));
            }
        }
    }

    public bool IsStatusVisible { get => isStatusVisible; set { isStatusVisible = value; OnPropertyChanged(nameof(IsStatusVisible)); } }
    public bool IsAddressVisible { get => isAddressVisible; set { isAddressVisible = value; OnPropertyChanged(nameof(IsAddressVisible)); } }
    public bool IsCityVisible { get => isCityVisible; set { isCityVisible = value; OnPropertyChanged(nameof(IsCityVisible)); } }
    public bool IsStateVisible { get => isStateVisible; set { isStateVisible = value; OnPropertyChanged(nameof(IsStateVisible)); } }
    /// <summary>
    /// Gets and sets isLoading, so that field controls the zip column's visibility.
    /// </summary>
    public bool IsZipVisible { get => isLoading; set { isLoading = value; OnPropertyChanged(nameof(IsZipVisible)); } }
    /// <summary>
    /// Gets and sets the StringTable field.
    /// </summary>
    public bool IsLICVisible { get => StringTable; set { StringTable = value; OnPropertyChanged(nameof(IsLICVisible)); } }
    public bool IsExpirationVisible { get => isExpirationVisible; set { isExpirationVisible = value; OnPropertyChanged(nameof(IsExpirationVisible)); } }
    public bool IsPortraitVisible { get => isPortraitVisible; set { isPortraitVisible = value; OnPropertyChanged(nameof(IsPortraitVisible)); } }
    public bool IsFullIDImageVisible { get => isFullIdImageVisible; set { isFullIdImageVisible = value; OnPropertyChanged(nameof(IsFullIDImageVisible)); } }
    public bool IsSexVisible { get => isSexVisible; set { isSexVisible = value; OnPropertyChanged(nameof(IsSexVisible)); } }
    public bool IsHeightVisible { get => isHeightVisible; set { isHeightVisible = value; OnPropertyChanged(nameof(IsHeightVisible)); } }
    public bool IsWeightVisible { get => isWeightVisible; set { isWeightVisible = value; OnPropertyChanged(nameof(IsWeightVisible)); } }
    public bool IsEyesVisible { get => isEyesVisible; set { isEyesVisible = value; OnPropertyChanged(nameof(IsEyesVisible)); } }
    public bool IsClassVisible { get => isClassVisible; set { isClassVisible = value; OnPropertyChanged(nameof(IsClassVisible)); } }
    public bool IsClassEndVisible { get => isClassEndVisible; set { isClassEndVisible = value; OnPropertyChanged(nameof(IsClassEndVisible)); } }
    public bool IsRestVisible { get => isRestVisible; set { isRestVisible = value; OnPropertyChanged(nameof(IsRestVisible)); } }
    public bool IsIssVisible { get => isIssVisible; set { isIssVisible = value; OnPropertyChanged(nameof(IsIssVisible)); } }
    public bool IsDDVisible { get => isDdVisible; set { isDdVisible = value; OnPropertyChanged(nameof(IsDDVisible)); } }
    public bool IsIDEntriesVisible { get => isIdEntriesVisible; set { isIdEntriesVisible = value; OnPropertyChanged(nameof(IsIDEntriesVisible)); } }

    public IDViewModel()
    {
        // Creates the public CsvService instance that other code reads through _csvService.
        _csvService = new CsvService();
        // Assigns the field, not the property. This avoids running RefreshVerificationEntries
        // during construction and sets the default to the "All" option.
        selectedResult = resultOptions.FirstOrDefault();
        // The singleton's event holds a reference to this instance as long as the handler stays
        // attached. Any ReloadIDView raise then calls LoadIdCards on it.
        ActionSingleton.Instance.ReloadIDView += LoadIdCards;
        // Runs after the event is attached and selectedResult is set. Any refresh it triggers then
        // sees a valid result option.
        ApplyDefaultFilter();
    }
    private void RefreshVerificationEntries()
    {
        // Only the exact text "Last 7 Days" narrows to 7 days. Any other range, including "All
        // Data", passes null for no date limit.
        int? days = SelectedDateRange == "Last 7 Days" ? 7 : null;
        // "All" maps to a null filter. Any other status is passed as its enum's integer value in
        // text form, not as its label.
        string? filter = SelectedResult.Value == IDVerificationStatus.All ? null : ((int)SelectedResult.Value).ToString();
        var entries = SearchUtility.GetAllVerificationEntries(SortOption.SortById, days, filter);

        // Clears and re-adds instead of assigning a new collection. VerificationEntries is
        // readonly and bound, so Clear raises one reset and each Add raises its own add
        // notification.
        VerificationEntries.Clear();
        foreach (var entry in entries)
        {
            VerificationEntries.Add(entry);
        }
        // Announces the new count only once, after the loop, so the "Total: n" text reflects the
        // finished list.
        OnPropertyChanged(nameof(EntryCountText));
    }

    public void LoadIdCards()
    {
        try
        {
            // When ID data retention is on, the screen shows verification entries instead of
            // cards. Both collections are emptied so no stale rows from the other mode stay bound.
            if (GlobalSettings.IsIDDataRetainEnabled)
            {
                IsIDEntriesVisible = true;
                IDLists.Clear();
                VerificationEntries.Clear();
                LoadVerificationEntries(SortOption.SortById);
                // Returning here skips LoadPrintSelectedSetting, so IsPrintSelectedVisible keeps
                // whatever value it had before.
                return;
            }

            IsIDEntriesVisible = false;
            // The current SearchText goes to the search, so a reload triggered through
            // ReloadIDView keeps the user's active search.
            List<SearchModelIDCard> idCards = SearchUtility.SearchIDCards(SearchText, SortOption.SortById, -1);
            LoadIDCards(idCards);
            LoadPrintSelectedSetting();
        }
        catch (Exception ex)
        {
            // The exception is logged and swallowed. Collections cleared before the failure stay
            // empty, and callers get no error.
            LogHandler.LogError(ex);
        }
    }

    private void LoadPrintSelectedSetting()
    {
        // Without an active profile the print-selected control is hidden, and the system setting
        // is not read at all.
        if (GlobalSettings.ActiveProfile == null)
        {
            IsPrintSelectedVisible = false;
            return;
        }
        var data = QualaNor.DatabaseUtility.GetSystemSettings("IsIDDeletePurge");
        // A missing setting is treated as "0". The conversion below also receives false as its
        // fallback argument.
        var listSettingValue = data ?? "0";
        IsPrintSelectedVisible = GlobalUtility.StringToBool(listSettingValue, false);
    }
}

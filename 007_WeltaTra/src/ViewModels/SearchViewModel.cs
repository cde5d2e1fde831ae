using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using WeltaTra.BindingConverters;
using WeltaTra.Core;
using WeltaTra.Utilities;
using WeltaTra.Constants;
using WeltaTra.Models;
using WeltaTra.Views.Popups;
using PelneBex;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Platform;
using LanreviaLogHandler;

namespace WeltaTra.ViewModels;
/// <summary>
/// View model for the search page.
/// Handles search, filtering, sorting and opening of scan history items.
/// </summary>
public class SearchViewModel : INotifyPropertyChanged
{
    #region Public Properties

    /// <summary>
    /// Gets or sets the total number of items in the search result list.
    /// </summary>
    private int totalSearchFileList;
    public int TotalSearchFileList
    {
        get
        {
            return totalSearchFileList;
        }
        set
        {
            totalSearchFileList = value;
        }
    }

    #endregion

    #region Private Fields

    
    /// <summary>
    /// Collection holding all scan history items bound to the UI.
    /// </summary>
    private ObservableCollection<ScanHistoryModel> scanHistories = [];

    /// <summary>
    /// The list of filter options for the picker/dropdown.
    /// </summary>
    private List<PickerOption<string, string>> filterOptions =
    [
        new PickerOption<string, string>() { Text = LanguageResourceManager.DAYS_FILTER, Value = LanguageResourceManager.DAYS_FILTER },
        new PickerOption<string, string>() { Text = LanguageResourceManager.TIME_PERIOD_COMPACT_FILTER, Value = LanguageResourceManager.TIME_PERIOD_COMPACT_FILTER },
        new PickerOption<string, string>() { Text = LanguageResourceManager.TIME_PERIOD_FILTER, Value = LanguageResourceManager.TIME_PERIOD_FILTER },
        new PickerOption<string, string>() { Text = LanguageResourceManager.FORMATS_FILTER, Value = LanguageResourceManager.FORMATS_FILTER }
    ];
    /// <summary>
    /// Currently selected filter option.
    /// </summary>
    private string selectFilterItemText = LanguageResourceManager.DAYS_FILTER;
    private double sliderValue;
    private double sliderThumbHeight;

    /// <summary>
    /// Raised when any property value changes.
    /// </summary>
    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// Text in the search input box.
    /// </summary>
    private string searchText = string.Empty;

    /// <summary>
    /// Indicates whether scan files should be selected in the header checkbox.
    /// </summary>
    private bool isScanFilesCheckedHeader;

    /// <summary>
    /// Icons representing sorting state for various columns.
    /// </summary>
    private string nameSortIcon = UIConstants.SortIconDefault;
    private string dateSortIcon = UIConstants.SortIconDefault;
    private string fileSizeSortIcon = UIConstants.SortIconDefault;
    private string destinationSortIcon = UIConstants.SortIconDefault;
    private string pageCountSortIcon = UIConstants.SortIconDefault;

    #endregion

    #region Constructor

    /// <summary>
    /// Initializes the SearchViewModel and registers actions.
    /// </summary>
    public SearchViewModel()
    {

        // The reload action re-runs the search whenever it is raised. The handler is attached for
        // the lifetime of this view model.
        ActionSingleton.Instance.ReloadSearchView += ReloadSearchViewData;
        LoadSearchBarInitialData();

    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Function to Load Initial Data.
    /// </summary>
    private void LoadSearchBarInitialData()
    {
        // Starts on the Days filter, or on the first option if no value matches. Going through the
        // property setter also fills in the filter text and the index.
        FilterSelectedItem = FilterOptions.FirstOrDefault(x => x.Value.Equals(LanguageResourceManager.DAYS_FILTER)) ?? FilterOptions[0];
        SelectFilterItemIndex = FilterSelectedItem is null ? 0 : FilterOptions.IndexOf(FilterSelectedItem);
    }

    /// <summary>
    /// Function to Reload Data when User Navigate from class
    /// </summary>
    private void ReloadSearchViewData()
    {
        // Reload always uses the Date sort and plain text search, whatever filter is selected.
        var contacts = SearchUtility.SearchScanHistory(SearchText, SortOption.Date);
        SetSearchHistoryResultView(contacts);
    }

    /// <summary>
    /// Function to Set Search History Result View
    /// </summary>
    /// <param name="searchResults">List of SearchModelScanHistory</param>
    private void SetSearchHistoryResultView(List<SearchModelScanHistory> searchResults)
    {
        ScanHistories.Clear();

        // Index records each row's position in the collection and is kept in step by the sort and
        // delete paths.
        int index = 0;
        foreach (var item in searchResults)
        {
            string destination = string.Empty;
            // Destination is stored as text holding a numeric type id. A null or non-numeric value
            // becomes 0, and an id that matches no case leaves the display destination empty.
            switch (Convert.ToInt32(int.TryParse((item.Destination)?.ToString(), out int val) ? val : 0))
            {
                case (int)DocumentDestinationType.LocalFile:
                    // For local files the folder is shown instead of a service name.
                    // GetDirectoryName can return null, for example for a root path, which is why
                    // the value is coalesced to empty below.
                    destination = Path.GetDirectoryName(item.FilePath);
                    break;
                case (int)DocumentDestinationType.GoogleDrive:
                    destination = LanguageResourceManager.GOOGLE_DRIVE;
                    break;
                case (int)DocumentDestinationType.OneDrive:
                    destination = LanguageResourceManager.ONE_DRIVE;
                    break;
                case (int)DocumentDestinationType.Dropbox:
                    destination = LanguageResourceManager.DROPBOX;
                    break;
                case (int)DocumentDestinationType.SharePoint:
                    destination = LanguageResourceManager.SHAREPOINT;
                    break;
                case (int)DocumentDestinationType.ICloud:
                    destination = LanguageResourceManager.ICLOUD;
                    break;
                case (int)DocumentDestinationType.Email:
                    destination = LanguageResourceManager.EMAIL;
                    break;
            }

            ScanHistories.Add(new ScanHistoryModel
            {
                Index = index,
                Id = item.Id,
                Name = item.FileName,
                FilePath = item.FilePath,
                Date = item.CreationDate.ToString(),
                FileSize = item.FileSize,
                Destination = destination ?? string.Empty,
                PageCount = item.Pages.ToString(),
                DestinationType = item.Destination ?? string.Empty
            });
            index++;
        }
        // New results arrive in the search's own order, so the slider is refreshed and every
        // column icon is reset to the default.
        TotalSearchFileList = ScanHistories.Count();
        ActionSingleton.Instance.UpdateScanHistoryCollectionViewSliderThumbAction.Invoke(false, true);
        Initialize(null);
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Gets or sets the collection of scan histories.
    /// </summary>
    public ObservableCollection<ScanHistoryModel> ScanHistories
    {
        get { return scanHistories; }
        set
        {
            scanHistories = value;
        }
    }

    /// <summary>
    /// Gets or sets the available filter options for searching.
    /// </summary>
    public List<PickerOption<string, string>> FilterOptions
    {
        get => filterOptions;
        private set => filterOptions = value;
    }

    /// <summary>
    /// Gets or sets the currently selected filter item's display text.
    /// </summary>
    public string SelectFilterItemText
    {
        get => selectFilterItemText;
        set
        {
            selectFilterItemText = value;
            OnPropertyChanged(nameof(SelectFilterItemText));
        }
    }

    /// <summary>
    /// Gets or sets the current value of the scroll slider.
    /// </summary>
    public double SliderValue
    {
        get => sliderValue;
        set
        {
            sliderValue = value;
            OnPropertyChanged(nameof(SliderValue));
        }
    }

    /// <summary>
    /// Gets or sets the height of the slider thumb based on the number or scroll-able items.
    /// </summary>
    public double SliderThumbHeight
    {
        get => sliderThumbHeight;
        set
        {
            sliderThumbHeight = value;
            OnPropertyChanged(nameof(SliderThumbHeight));
        }
    }

    /// <summary>
    /// Gets or sets the index of the currently selected Search filter header.
    /// </summary>
    private int selectFilterItemIndex;
    public int SelectFilterItemIndex
    {
        get => selectFilterItemIndex;
        set
        {
            selectFilterItemIndex = value;
            OnPropertyChanged(nameof(SelectFilterItemIndex));
        }
    }

    /// <summary>
    /// Gets or sets the height of the scan history collection view.
    /// </summary>
    private double collectionViewHeight;
    public double CollectionViewHeight
    {
        get
        {
            return collectionViewHeight;
        }
        set
        {
            collectionViewHeight = value;
            OnPropertyChanged(nameof(CollectionViewHeight));
        }
    }

    private PickerOption<string, string> filterSelectedItem;
    /// <summary>
    /// Gets or sets the currently selected filter item.
    /// </summary>
    public PickerOption<string, string> FilterSelectedItem
    {
        get => filterSelectedItem;
        set
        {
            // The same reference assigned again changes nothing. The text and the index are
            // updated before FilterSelectedItem itself raises its change event.
            if (filterSelectedItem != value)
            {
                filterSelectedItem = value;
                SelectFilterItemText = FilterSelectedItem.Text;
                SelectFilterItemIndex = FilterOptions.IndexOf(FilterSelectedItem);
                OnPropertyChanged(nameof(FilterSelectedItem));
            }
        }
    }

    /// <summary>
    /// Gets or sets the search input text.
    /// </summary>
    public string SearchText
    {
        get => searchText;
        set
        {
            if (searchText != value)
            {
                searchText = value;
                // Clearing the box restores the full history at once. Non-empty text only searches
                // when the search command runs.
                if (string.IsNullOrWhiteSpace(searchText))
                {
                    ReloadSearchViewData();
                }

                OnPropertyChanged(nameof(SearchText));
            }
        }
    }

    /// <summary>
    /// Gets or sets whether to select all scan files (header checkbox).
    /// </summary>
    public bool IsScanFilesCheckedHeader
    {
        get => isScanFilesCheckedHeader;
        set
        {
            isScanFilesCheckedHeader = value;
            OnPropertyChanged(nameof(IsScanFilesCheckedHeader));
        }
    }

    /// <summary>
    /// Gets or sets the sorting icon for the "Name" column.
    /// </summary>
    public string NameSortIcon
    {
        get => nameSortIcon;
        set
        {
            nameSortIcon = value;
            OnPropertyChanged(nameof(NameSortIcon));
        }
    }

    /// <summary>
    /// Gets or sets the sorting icon for the "Date" column.
    /// </summary>
    public string DateSortIcon
    {
        get => dateSortIcon;
        set
        {
            dateSortIcon = value;
            OnPropertyChanged(nameof(DateSortIcon));
        }
    }

    /// <summary>
    /// Gets or sets the sorting icon for the "FileSize" column.
    /// </summary>
    public string FileSizeSortIcon
    {
        get => fileSizeSortIcon;
        set
        {
            fileSizeSortIcon = value;
            OnPropertyChanged(nameof(FileSizeSortIcon));
        }
    }

    /// <summary>
    /// Gets or sets the sorting icon for the "Destination" column.
    /// </summary>
    public string DestinationSortIcon
    {
        get => destinationSortIcon;
        set
        {
            destinationSortIcon = value;
            OnPropertyChanged(nameof(DestinationSortIcon));
        }
    }

    /// <summary>
    /// Gets or sets the sorting icon for the "PageCount" column.
    /// </summary>
    public string PageCountSortIcon
    {
        get => pageCountSortIcon;
        set
        {
            pageCountSortIcon = value;
            OnPropertyChanged(nameof(PageCountSortIcon));
        }
    }

    #endregion

    #region Commands

    /// <summary>
    /// Command to perform search based on text and filter.
    /// </summary>
    public ICommand ScanFilesSearchCommand => new Command(PerformSearch);

    /// <summary>
    /// Command to select a filter item.
    /// </summary>
    public ICommand FilterItemSelectCommand => new Command<object>(OnFilterItemSelect);

    /// <summary>
    /// Command to Double Click Scan.
    /// </summary>
    public ICommand DoubleClickScanCommand => new Command(DoubleClickScan);

    /// <summary>
    /// Command to Open Scan.
    /// </summary>
    public ICommand OpenScanCommand => new Command(OpenScan);

    /// <summary>
    /// Command to Delete Scan.
    /// </summary>
    public ICommand DeleteScanCommand => new Command(async (object? sender) =>
    {
        // The row's BindingContext identifies the clicked entry, so senders that are not views, or
        // rows with no bound entry, are ignored.
        if (sender is View view)
        {
            if (view.BindingContext is not ScanHistoryModel selectedScanHistory)
                return;

            var confirmation = await UIUtility.ShowMessage(LanguageResourceManager.MSG_CONTACT_DELETE, MessageType.Confirmation);
            // Only the value 1 counts as confirmation. Any other answer leaves the list untouched.
            if (confirmation == 1)
            {
                // When any rows are checked, all checked rows are deleted, not only the clicked
                // one. The clicked row is deleted on its own only when nothing is checked.
                List<ScanHistoryModel>? selectedScanHistoryModels = ScanHistories.Where(c => c.IsSelected).ToList();
                if (selectedScanHistoryModels != null && selectedScanHistoryModels.Count > 0)
                {
                    foreach (var scanHistory in selectedScanHistoryModels)
                    {
                        ScanHistories.Remove(scanHistory);
                    }
                    // Rows leave the visible collection first, and then the same set is removed
                    // from the search index.
                    SearchUtility.DeleteScanHistoryFromIndex(selectedScanHistoryModels);
                }
                else
                {
                    selectedScanHistoryModels = [selectedScanHistory];
                    ScanHistories.Remove(selectedScanHistory);
                    SearchUtility.DeleteScanHistoryFromIndex(selectedScanHistoryModels);
                }
                // The header checkbox is cleared because the checked rows it covered are gone.
                IsScanFilesCheckedHeader = false;
                UpdateScanHistoryIndexes();
                ActionSingleton.Instance.UpdateScanHistoryCollectionViewSliderThumbAction.Invoke(false, false);
            }
        }
    });

    /// <summary>
    /// Command to sort the scan history by selected column.
    /// </summary>
    public ICommand SortScanHistoryCommand => new Command<object>(async (object? sender) =>
    {
        if (sender is string sortBy)
        {
            await SortScanHistories(sortBy);
        }
    });

    /// <summary>
    /// Function to Initialize
    /// </summary>
    /// <param name="excludeButton">Button To Exclude</param>
    private void Initialize(string? excludeButton)
    {
        // These header names must be the same ones handled by GetSortIconByHeader and
        // UpdateSortIconByHeader, or a column's icon is never reset.
        var columns = new List<string> { ScanHistoryHeader.Name, ScanHistoryHeader.Date, ScanHistoryHeader.FileSize, ScanHistoryHeader.Destination, ScanHistoryHeader.PageCount };
        if (!string.IsNullOrWhiteSpace(excludeButton))
        {
            foreach (var col in columns)
            {
                if (col != excludeButton)
                    UpdateSortIconByHeader(col, UIConstants.SortIconDefault);
            }
        }
        else
        {
            foreach (var col in columns)
            {
                UpdateSortIconByHeader(col, UIConstants.SortIconDefault);
            }
        }
    }

    /// <summary>
    /// Sorts the scan history based on a column and toggles sort order.
    /// <param name="sortBy">Column name (Name, Date, FileSize, Destination, PageCount).</param>
    /// </summary>
    public async Task SortScanHistories(string sortBy)
    {
        try
        {
            UIUtility.ShowLoader();
            // Awaiting a short delay hands control back to the UI so the loader can appear before
            // the sort below runs on the same thread.
            await Task.Delay(10);

            var propertySelectors = new Dictionary<string, Func<ScanHistoryModel, object>>
            {
                { ScanHistoryHeader.Name, x => x.Name },
                { ScanHistoryHeader.Date, x => DateTime.Parse(x.Date) },
                { ScanHistoryHeader.FileSize, x => ConvertToBytes(x.FileSize) },
                { ScanHistoryHeader.Destination, x => x.Destination },
                { ScanHistoryHeader.PageCount, x => int.Parse(x.PageCount) }
            };

            // An unknown column name leaves the list unchanged. The finally block still hides the
            // loader.
            if (!propertySelectors.TryGetValue(sortBy, out var keySelector) || keySelector == null)
                return;

            var sortHeader = GetSortIconByHeader(sortBy);

            string newSortOrder = UIConstants.SortOrderNone;
            List<ScanHistoryModel> sorted;

            // The next order depends on the column's current icon value: None becomes ascending,
            // ascending becomes descending, and any other value (descending included) goes back to
            // ascending. A column clicked three times therefore shows ascending, then descending,
            // then ascending again.
            if (sortHeader == UIConstants.SortOrderNone)
            {
                newSortOrder = UIConstants.SortOrderAscending;
                sorted = ScanHistories.OrderBy(keySelector).ToList();
            }
            else if (sortHeader == UIConstants.SortOrderAscending)
            {
                newSortOrder = UIConstants.SortOrderDescending;
                sorted = ScanHistories.OrderByDescending(keySelector).ToList();
            }
            else
            {
                newSortOrder = UIConstants.SortOrderAscending;
                sorted = ScanHistories.OrderBy(keySelector).ToList();
            }

            // Resets the icons of every other column so only one column shows a sort direction.
            // The clicked column keeps its old value here and gets its new one on the next line.
            Initialize(sortBy);

            UpdateSortIconByHeader(sortBy, newSortOrder);

            ScanHistories.Clear();

            for (int i = 0; i < sorted.Count; i++)
            {
                // Each sorted item's Index is set to its new position so the indexes match the
                // order of the rebuilt collection.
                sorted[i].Index = i;
                ScanHistories.Add(sorted[i]);
            }

            // This also refreshes the total count and the slider thumb after the rebuild.
            UpdateScanHistoryIndexes();
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }
        finally
        {
            UIUtility.HideLoader();
        }

    }

    /// <summary>
    /// Function to get sort Icon by column Name
    /// </summary>
    /// <param name="sortBy">Column Name</param>
    /// <returns>sortType</returns>
    private string GetSortIconByHeader(string sortBy)
    {
        // An unknown column reads as None, so sorting by it would start at ascending.
        string sortType = UIConstants.SortOrderNone;
        if (sortBy.Equals(ScanHistoryHeader.Name))
        {
            sortType = this.NameSortIcon;
        }
        else if (sortBy.Equals(ScanHistoryHeader.Date))
        {
            sortType = this.DateSortIcon;
        }
        else if (sortBy.Equals(ScanHistoryHeader.FileSize))
        {
            sortType = this.FileSizeSortIcon;
        }
        else if (sortBy.Equals(ScanHistoryHeader.Destination))
        {
            sortType = this.DestinationSortIcon;
        }
        else if (sortBy.Equals(ScanHistoryHeader.PageCount))
        {
            sortType = this.PageCountSortIcon;
        }

        return sortType;
    }

    /// <summary>
    /// Function to update Sort Icon by Column Name
    /// </summary>
    /// <param name="sortBy">Column Name</param>
    /// <param name="sortOrder">Order Type</param>
    private void UpdateSortIconByHeader(string sortBy, string sortOrder)
    {
        if (sortBy.Equals(ScanHistoryHeader.Name))
        {
            this.NameSortIcon = sortOrder;
        }
        else if (sortBy.Equals(ScanHistoryHeader.Date))
        {
            this.DateSortIcon = sortOrder;
        }
        else if (sortBy.Equals(ScanHistoryHeader.FileSize))
        {
            this.FileSizeSortIcon = sortOrder;
        }
        else if (sortBy.Equals(ScanHistoryHeader.Destination))
        {
            this.DestinationSortIcon = sortOrder;
        }
        else if (sortBy.Equals(ScanHistoryHeader.PageCount))
        {
            this.PageCountSortIcon = sortOrder;
        }
    }

    /// <summary>
    /// Converts a human-readable file size string (e.g., "10 MB", "1.2 KB") to total bytes.
    /// </summary>
    /// <param name="fileSize">The file size string with units (B, KB, MB, GB).</param>
    private static long ConvertToBytes(string fileSize)
    {
        if (string.IsNullOrWhiteSpace(fileSize))
            return 0;

        // The text must be exactly a number and a unit separated by whitespace. "10MB", a bare
        // "10" or a three-part string gives 0, and so sorts first in ascending order. The number
        // is parsed with the current culture, so "1,5" only parses as one and a half where the
        // comma is the decimal separator.
        var parts = fileSize.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length != 2 || !double.TryParse(parts[0], out double value))
            return 0;

        // The unit is uppercased before matching, so "kb" and "KB" give the same result. Any unit
        // other than KB, MB or GB is taken as plain bytes, for example "512 B" gives 512. A worked
        // case: "1.2 KB" gives 1.2 × 1024, which truncates to 1228.
        return parts[1].ToUpperInvariant() switch
        {
            FileHelper.SizeKB => (long)(value * 1024),
            FileHelper.SizeMB => (long)(value * 1024 * 1024),
            FileHelper.SizeGB => (long)(value * 1024 * 1024 * 1024),
            _ => (long)value,
        };
    }

    /// <summary>
    /// Function to refresh the item indexes and the total count after the list changes.
    /// </summary>
    private void UpdateScanHistoryIndexes()
    {
        for (int i = 0; i < ScanHistories.Count; i++)
        {
            ScanHistories[i].Index = i;
        }
        TotalSearchFileList = ScanHistories.Count();
        ActionSingleton.Instance.UpdateScanHistoryCollectionViewSliderThumbAction.Invoke(false, false);
    }

    /// <summary>
    /// Function to Open a Local File or show where the scan was sent, Based on Destination Type
    /// </summary>
    /// <param name="destination">Destination shown to the user</param>
    /// <param name="path">Local file path</param>
    /// <param name="contactName">Scan name</param>
    /// <param name="destinationType">Destination type id</param>
    /// <returns>True when the local file was opened</returns>
    private async Task<bool> OpenLocalPathOrHyperlink(string destination, string path, string contactName, string destinationType)
    {
        // Null or non-numeric destination types count as 0.
        if ((int.TryParse(destinationType?.ToString(), out int destinationId) ? destinationId : 0) == (int)DocumentDestinationType.LocalFile)
        {
            // A local entry with an empty path returns false and shows no message.
            if (!string.IsNullOrEmpty(path) && !string.IsNullOrWhiteSpace(path))
            {
                if (File.Exists(path))
                {
                    // Returns whatever the launcher reports about opening the file. A missing file
                    // falls through to the message below and returns false.
                    return await Launcher.OpenAsync(path);
                }

                await UIUtility.ShowMessage(LanguageResourceManager.MSG_FILE_NOT_EXISTS, MessageType.Information);
            }
        }
        else
        {
            // The format receives the scan name, then the destination twice.
            await UIUtility.ShowMessage(string.Format(LanguageResourceManager.MSG_OPEN_SCAN_FILE, contactName, destination, destination), MessageType.Information);
        }
        return false;
    }

    /// <summary>
    /// Open Scan
    /// </summary>
    private async void OpenScan(object? sender)
    {
        View? view = sender as View;
        if (view is null)
        {
            return;
        }
        if (view.BindingContext is not ScanHistoryModel selectedScanHistory)
            return;
        else
        {
            // Same rule as delete: checked rows take priority over the clicked row, and each
            // checked row is opened or reported in turn.
            if (ScanHistories.Any(c => c.IsSelected))
            {
                for (int i = 0; i < ScanHistories.Count; i++)
                {
                    if (ScanHistories[i].IsSelected)
                    {
                        await OpenLocalPathOrHyperlink(ScanHistories[i].Destination, ScanHistories[i].FilePath, ScanHistories[i].Name, ScanHistories[i].DestinationType ?? string.Empty);
                    }
                }
            }
            else
            {
                await OpenLocalPathOrHyperlink(selectedScanHistory.Destination, selectedScanHistory.FilePath, selectedScanHistory.Name, selectedScanHistory.DestinationType ?? string.Empty);
            }
        }
    }

    /// <summary>
    /// Double Click Scan Method
    /// </summary>
    private async void DoubleClickScan(object? sender)
    {
        // A double click passes the bound entry itself, not a view, so the checked rows are not
        // considered here.
        if (sender is not ScanHistoryModel selectedScanHistory)
            return;

        await OpenLocalPathOrHyperlink(selectedScanHistory.Destination, selectedScanHistory.FilePath, selectedScanHistory.Name, selectedScanHistory.DestinationType);
    }

    /// <summary>
    /// Handles filter selection logic.
    /// </summary>
    private async void OnFilterItemSelect(object? parameter)
    {
        if (parameter is not PickerOption<string, string> selectedItem)
            return;

        FilterSelectedItem = selectedItem;
        List<SearchModelScanHistory>? searchResults = null;
        var selectedOption = FilterSelectedItem.Text;
        // Picking any preset clears the saved custom dates, so a later custom search starts over.
        if (selectedOption != LanguageResourceManager.TIME_PERIOD_FILTER)
        {
            // Reset the custom date filter when another option is selected
            CustomSearchPopup.ResetCustomFiltersState();
        }

        if (selectedOption == LanguageResourceManager.DAYS_FILTER)
            searchResults = SearchUtility.SearchScanHistory(SearchText, SortOption.Date);
        else if (selectedOption == LanguageResourceManager.TIME_PERIOD_COMPACT_FILTER)
            searchResults = SearchUtility.SearchScanHistoryByDateRange(SearchText, 30);
        else if (selectedOption == LanguageResourceManager.FORMATS_FILTER)
            searchResults = SearchUtility.SearchScanHistoryByDateRange(SearchText, 90);
        else if (selectedOption == LanguageResourceManager.TIME_PERIOD_FILTER)
        {
            // Results are only filled in from inside the popup callback. If the popup closes
            // without invoking it, searchResults stays null and the current list is kept.
            var popupResult = await UIUtility.ShowCustomSearchFilterForSearchPopup(NavigationMenu.Search, obj =>
            {
                searchResults = SearchUtility.SearchScanHistoryByCustomDate(SearchText, CustomSearchPopup.ContactStartDate, CustomSearchPopup.ContactEndDate);
            });
            // A popup result of 0 closes the popup viewer explicitly.
            if (popupResult == 0)
            {
                MainPage.popupViewer?.HidePopup();
            }
        }
        else
            searchResults = SearchUtility.SearchScanHistory(SearchText, SortOption.Date);

        // A null result means no search ran, so the existing rows stay.
        if (searchResults is not null)
        {
            SetSearchHistoryResultView(searchResults);
        }
    }

    /// <summary>
    /// Performs search based on text and filter selection.
    /// </summary>
    private void PerformSearch(object? parameter)
    {
        // The parameter's content is not used. The query always comes from SearchText, and the
        // parameter only needs to be a string for the search to run.
        if (parameter is string)
        {
            // The usage counter goes up on every search command, before the search itself runs.
            GlobalSettings.ZohoService.UpdateSearchBarUsedCount();
            List<SearchModelScanHistory>? searchResults = null;
            string selectedOption = FilterSelectedItem.Text;

            if (selectedOption == LanguageResourceManager.DAYS_FILTER)
                searchResults = SearchUtility.SearchScanHistory(SearchText, SortOption.Date);
            else if (selectedOption == LanguageResourceManager.TIME_PERIOD_COMPACT_FILTER)
                searchResults = SearchUtility.SearchScanHistoryByDateRange(SearchText, 30);
            else if (selectedOption == LanguageResourceManager.FORMATS_FILTER)
                searchResults = SearchUtility.SearchScanHistoryByDateRange(SearchText, 90);
            else if (selectedOption == LanguageResourceManager.TIME_PERIOD_FILTER)
                searchResults = SearchUtility.SearchScanHistoryByCustomDate(SearchText, CustomSearchPopup.ContactStartDate, CustomSearchPopup.ContactEndDate);
            else
                searchResults = SearchUtility.SearchScanHistory(SearchText, SortOption.Date);

            if (searchResults != null)
            {
                SetSearchHistoryResultView(searchResults);
            }
        }
    }

    /// <summary>
    /// Raises the PropertyChanged event.
    /// </summary>
    /// <param name="propertyName">Changed property name.</param>
    protected virtual void OnPropertyChanged(string? propertyName)
        => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

    #endregion
}

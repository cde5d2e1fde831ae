/*
 * View model for a contacts table. It loads search results into an observable list, then sorts,
 * filters, edits and deletes rows, and exports or sends contacts to Outlook, Salesforce,
 * Microsoft, Google, a CSV file or vCard QR images. Searches go through SearchUtility, and each
 * result set is rebuilt into BizCardContactModel rows by SearchQueryFunctionOnSortASC. That method
 * also resets every column's sort icon. Add, update, delete and reload events from ActionSingleton
 * change the same ContactLists instance in place. After most changes ReUpdateListIndex renumbers
 * Index from 0 and refreshes TotalContactList. Row actions receive the clicked View, take the row
 * contact from its BindingContext, and act on all rows with IsSelected set when there are any,
 * otherwise on that row alone.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using RalbeNor;
using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.Services;
using WeltaTra.Utilities;
using WeltaTra.Views.Popups;
using PelneBex;
using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Extensions;
using static WeltaTra.Constants.ContactSortIcons;
using CommunityToolkit.Maui.Storage;
using Newtonsoft.Json;
using SkiaSharp;

namespace WeltaTra.ViewModels;

public partial class ContactViewModel : INotifyPropertyChanged
{
    /// <summary>
    /// Set whenever the list is rebuilt, added to or renumbered. Unlike the bound properties below
    /// it raises no change notification.
    /// </summary>
    public int TotalContactList { get; set; }
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Every method here changes this one collection with Clear, Add, Insert or Remove and never
    /// assigns a new one. The bound view therefore sees the changes through the collection's own
    /// events.
    /// </summary>
    public ObservableCollection<BizCardContactModel> ContactLists
    {
        get => _ContactLists;
        set => _ContactLists = value;
    }

    public List<PickerOption<string, string>> FilterOptions
    {
        get => _FilterOptions;
        private set => _FilterOptions = value;
    }

    /// <summary>
    /// Created in the constructor and used only by the CSV export to write the chosen rows to the
    /// saved file.
    /// </summary>
    public CsvService _csvService;

    public string SelectFilterItemText
    {
        get =>
            _SelectFilterItemText;
        set
        {
            _SelectFilterItemText = value;
            OnPropertyChanged(propertyName: nameof(SelectFilterItemText));
        }
    }

    public double SliderValue
    {
        get =>
            _SliderValue;
        set
        {
            _SliderValue = value;
            OnPropertyChanged(propertyName: nameof(SliderValue));
        }
    }

    public double SliderThumbHeight
    {
        get =>
            _SliderThumbHeight;
        set
        {
            _SliderThumbHeight = value;
            OnPropertyChanged(propertyName: nameof(SliderThumbHeight));
        }
    }

    public int SelectFilterItemIndex
    {
        get =>
            _SelectFilterItemIndex;
        set
        {
            _SelectFilterItemIndex = value;
            OnPropertyChanged(propertyName: nameof(SelectFilterItemIndex));
        }
    }

    public double CollectionViewHeight
    {
        get =>
            _CollectionViewHeight;
        set
        {
            _CollectionViewHeight = value;
            OnPropertyChanged(propertyName: nameof(CollectionViewHeight));
        }
    }

    /// <summary>
    /// Changing the item also sets SelectFilterItemText and SelectFilterItemIndex so the picker's
    /// text and index follow it. A null value that differs from the current one would throw on
    /// .Text.
    /// </summary>
    public PickerOption<string, string> FilterSelectedItem
    {
        get => _FilterSelectedItem;

        set
        {
            if (_FilterSelectedItem != value)
            {
                _FilterSelectedItem = value;
                SelectFilterItemText = FilterSelectedItem.Text;
                SelectFilterItemIndex = FilterOptions.IndexOf(FilterSelectedItem);
                OnPropertyChanged(nameof(FilterSelectedItem));
            }
        }
    }

    /// <summary>
    /// Only clearing the text (empty or whitespace) triggers a search, which reloads the list at
    /// once. Typed text waits for ContactsSearchCommand.
    /// </summary>
    public string SearchText
    {
        get => _SearchText;

        set
        {
            if (_SearchText != value)
            {
                _SearchText = value;
                if (string.IsNullOrWhiteSpace(_SearchText))
                    CallSearchFunction();
                OnPropertyChanged(nameof(SearchText));
            }
        }
    }
    public bool IsVisibleAddContactPoupUp
    {
        get =>
            _IsVisibleAddContactPoupUp;
        set
        {
            _IsVisibleAddContactPoupUp = value;
            OnPropertyChanged(propertyName: nameof(IsVisibleAddContactPoupUp));
        }
    }

    public bool IsCheckedHeader
    {
        get =>
            _IsCheckedHeader;
        set
        {
            _IsCheckedHeader = value;
            OnPropertyChanged(propertyName: nameof(IsCheckedHeader));
        }
    }

    public string FirstNameSortIcon
    {
        get =>
            _FirstNameSortIcon;
        set
        {
            _FirstNameSortIcon = value;
            OnPropertyChanged(propertyName: nameof(FirstNameSortIcon));
        }
    }

    public string LastNameSortIcon
    {
        get =>
            _LastNameSortIcon;
        set
        {
            _LastNameSortIcon = value;
            OnPropertyChanged(propertyName: nameof(LastNameSortIcon));
        }
    }

    public string TitleSortIcon
    {
        get =>
            _TitleSortIcon;
        set
        {
            _TitleSortIcon = value;
            OnPropertyChanged(propertyName: nameof(TitleSortIcon));
        }
    }

    public string CompanySortIcon
    {
        get =>
            _CompanySortIcon;
        set
        {
            _CompanySortIcon = value;
            OnPropertyChanged(propertyName: nameof(CompanySortIcon));
        }
    }

    public string EmailSortIcon
    {
        get =>
            _EmailSortIcon;
        set
        {
            _EmailSortIcon = value;
            OnPropertyChanged(propertyName: nameof(EmailSortIcon));
        }
    }

    public string AddressSortIcon
    {
        get =>
            _AddressSortIcon;
        set
        {
            _AddressSortIcon = value;
            OnPropertyChanged(propertyName: nameof(AddressSortIcon));
        }
    }

    public string OfficePhoneSortIcon
    {
        get =>
            _OfficePhoneSortIcon;
        set
        {
            _OfficePhoneSortIcon = value;
            OnPropertyChanged(propertyName: nameof(OfficePhoneSortIcon));
        }
    }

    public string MobilePhoneSortIcon
    {
        get =>
            _MobilePhoneSortIcon;
        set
        {
            _MobilePhoneSortIcon = value;
            OnPropertyChanged(propertyName: nameof(MobilePhoneSortIcon));
        }
    }

    public string FaxSortIcon
    {
        get =>
            _FaxSortIcon;
        set
        {
            _FaxSortIcon = value;
            OnPropertyChanged(propertyName: nameof(FaxSortIcon));
        }
    }

    public string WebsiteSortIcon
    {
        get =>
            _WebsiteSortIcon;
        set
        {
            _WebsiteSortIcon = value;
            OnPropertyChanged(propertyName: nameof(WebsiteSortIcon));
        }
    }

    public string NotesSortIcon
    {
        get =>
            _NotesSortIcon;
        set
        {
            _NotesSortIcon = value;
            OnPropertyChanged(propertyName: nameof(NotesSortIcon));
        }
    }

    public string DateTimeSortIcon
    {
        get =>
            _DateTimeSortIcon;
        set
        {
            _DateTimeSortIcon = value;
            OnPropertyChanged(propertyName: nameof(DateTimeSortIcon));
        }
    }

    /// <summary>
    /// Re-entry guard for OnAddContectTabClicked, so a second click while the file picker or popup
    /// is still open is ignored.
    /// </summary>
    private bool _IsPickingBusinessCard;
    private double _SliderValue;
    private double _SliderThumbHeight;
    private int _SelectFilterItemIndex;
    private double _CollectionViewHeight;
    private PickerOption<string, string> _FilterSelectedItem;
    private bool _IsVisibleAddContactPoupUp;
    private bool _IsCheckedHeader;
    private ObservableCollection<BizCardContactModel> _ContactLists = [];
    /// <summary>
    /// Four options whose Text and Value are the same. FilterItemSelectFunction and OnContactSearch
    /// dispatch on Text by comparing it with these literals, so changing the Text breaks the
    /// matching branch and the search falls to the default branch.
    /// </summary>
    private List<PickerOption<string, string>> _FilterOptions =
    [
        new PickerOption<string, string> { Text = "All Fields", Value = "All Fields" },
        new PickerOption<string, string> { Text = "Last 30 Days", Value = "Last 30 Days" },
        new PickerOption<string, string> { Text = "Last 90 Days", Value = "Last 90 Days" },
        new PickerOption<string, string> { Text = "Custom Filter", Value = "Custom Filter" }
    ];
    private string _SearchText = string.Empty;
    private string _SelectFilterItemText = "All Fields";
    /// <summary>
    /// Every column icon starts as EllipsisIcon, which SortContacts reads as "unsorted": the first
    /// click on that column sorts ascending.
    /// </summary>
    private string _FirstNameSortIcon = EllipsisIcon;
    private string _LastNameSortIcon = EllipsisIcon;
    private string _TitleSortIcon = EllipsisIcon;
    private string _CompanySortIcon = EllipsisIcon;
    private string _EmailSortIcon = EllipsisIcon;
    private string _AddressSortIcon = EllipsisIcon;
    private string _OfficePhoneSortIcon = EllipsisIcon;
    private string _MobilePhoneSortIcon = EllipsisIcon;
    private string _FaxSortIcon = EllipsisIcon;
    private string _WebsiteSortIcon = EllipsisIcon;
    private string _NotesSortIcon = EllipsisIcon;
    private string _DateTimeSortIcon = EllipsisIcon;

    /// <summary>
    /// Maps each of the eleven sortable header keys to the contact property it orders by. A key
    /// missing from this map makes SortContacts return without sorting. The values are boxed as
    /// object, so ordering uses the default comparer for each runtime type.
    /// </summary>
    private static readonly Dictionary<string, Func<BizCardContactModel, object>> SortKeySelectors = new()
    {
        { ContactsHeader.FirstName, contact => contact.FirstName },
        { ContactsHeader.LastName, contact => contact.LastName },
        { ContactsHeader.Company, contact => contact.Company },
        { ContactsHeader.Title, contact => contact.Title },
        { ContactsHeader.Email, contact => contact.Email },
        { ContactsHeader.Address, contact => contact.Address },
        { ContactsHeader.OfficePhone, contact => contact.OfficePhone },
        { ContactsHeader.MobilePhone, contact => contact.MobilePhone },
        { ContactsHeader.Fax, contact => contact.Fax },
        { ContactsHeader.Website, contact => contact.Website },
        { ContactsHeader.Notes, contact => contact.Notes }
    };

    #region Contructor

    /// <summary>
    /// Subscribes to the shared ActionSingleton events before choosing the default filter, so
    /// added, updated, deleted or reloaded contacts from elsewhere reach this list. Field
    /// initializers have already filled FilterOptions, which SelectDefaultFilter needs.
    /// </summary>
    public ContactViewModel()
    {
        _csvService = new();
        ActionSingleton.Instance.AddContactAction += OnAddContactClicked;
        ActionSingleton.Instance.UpdateContactAction += OnContactUpdateClicked;
        ActionSingleton.Instance.DeleteContactAction += OnContactDeleteClicked;
        ActionSingleton.Instance.ReloadContactsView += CallSearchFunction;
        SelectDefaultFilter();
    }

    #endregion

    #region Commands

    /// <summary>
    /// Each command property builds a new Command every time it is read. Commands taking object
    /// expect either the picker option, the search string, the sort key, the row contact or the
    /// row's View, depending on the handler.
    /// </summary>
    public ICommand FilterItemSelectCommand => new Command<object>(obj => FilterItemSelectFunction(obj));

    public ICommand ContactsSearchCommand => new Command(execute: obj => OnContactSearch(obj));

    public ICommand AddContactCommand => new Command(execute: () => OnAddContactClicked());

    public ICommand DoubleClickContactCommand => new Command(execute: obj => OnDoubleClickContactClicked(obj));

    public ICommand SendToOutlookCommand => new Command(execute: obj => OnSendToOutlookClicked(obj));

    /// <summary>
    /// Copies the contact's fields into the search model used for Outlook. CreatedDate is stamped
    /// with the current local time in the format shown, not copied from the contact. A null contact
    /// yields null, which callers skip.
    /// </summary>
    public static SearchModelBizCardContact ConvertToSearchModel(BizCardContactModel contact)
    {
        if (contact == null)
            return null;
        return new SearchModelBizCardContact
        {
            Id = contact.Id,
            FirstName = contact.FirstName,
            LastName = contact.LastName,
            Title = contact.Title,
            Company = contact.Company,
            Address = contact.Address,
            Email = contact.Email,
            OfficePhone = contact.OfficePhone,
            MobilePhone = contact.MobilePhone,
            Fax = contact.Fax,
            Website = contact.Website,
            Notes = contact.Notes,
            PathFront = contact.PathFront,
            PathBack = contact.PathBack,
            CreatedDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")
        };
    }

    public ICommand ExportToCsvExcelCommand => new Command(execute: obj => OnContactCsvExportixlxClicked(obj));

    public ICommand SendToSalesforceCommand => new Command(execute: obj => OnSendToSalesforceClicked(obj));

    public ICommand SendToMicrosoftCommand => new Command(execute: obj => OnSendToMicrosoftClicked(obj));

    public ICommand SendToGoogleCommand => new Command(execute: (obj) => OnSendToGoogleClicked(obj));

    public ICommand DeleteContactCommand => new Command(execute: obj => OnDeleteContactClicked(obj));

    public ICommand CreateVCardQRCodeCommand => new Command(execute: obj => OnCreateVCardQRCodeClicked(obj));

    public ICommand EditContactCommand => new Command(execute: obj => OnEditContactClicked(obj));

    #endregion

    #region ClickEvents

    /// <summary>
    /// Loads front and back images for each contact and opens the update popup with all of them.
    /// One contact opens it in Manual mode and several in AutoScan mode. Blank paths leave the
    /// image null, and SKBitmap.Decode also returns null for a file it cannot read.
    /// </summary>
    private async Task ShowContactEditor(List<BizCardContactModel> contacts)
    {
        var PopupModelList = new List<BizCardPopupModel>();
        foreach (var ContactModels in contacts)
        {
            SKBitmap frontImage = null;
            SKBitmap backImage = null;

            if (!string.IsNullOrWhiteSpace(ContactModels.PathFront))
            {
                // Compared with the default case-sensitive Equals, unlike the case-insensitive
                // check in OnAddContectTabClicked.
                if (Path.GetExtension(ContactModels.PathFront).Equals(Constants.FileConstants.FileExtensionTiff))
                    frontImage = FileUtility.LoadTiffAsSkBitmap(ContactModels.PathFront);
                else
                    frontImage = SKBitmap.Decode(ContactModels.PathFront);
            }

            if (!string.IsNullOrWhiteSpace(ContactModels.PathBack))
            {
                if (Path.GetExtension(ContactModels.PathBack).Equals(Constants.FileConstants.FileExtensionTiff))
                    backImage = FileUtility.LoadTiffAsSkBitmap(ContactModels.PathBack);
                else
                    backImage = SKBitmap.Decode(ContactModels.PathBack);
            }

            PopupModelList.Add(new BizCardPopupModel
            {
                FrontImage = frontImage,
                BackImage = backImage,
                BizCardContactModel = ContactModels
            });
        }
        AddContactPopup popup = new(PopupModelList, CRUDType.Update, PopupModelList.Count == 1 ? BizCardOperationType.Manual : BizCardOperationType.AutoScan);
        await App.MainPage.ShowPopupAsync(popup, new PopupOptions { Shape = null });
    }

    /// <summary>
    /// Lets the user pick an image, reads contact data from it and opens the create popup
    /// pre-filled with the image and the data. Cancelling the picker instead opens an empty create
    /// popup after a 500 ms wait. The guard flag is cleared after the try/catch, so a logged
    /// exception does not leave the add action blocked.
    /// </summary>
    private async void OnAddContectTabClicked()
    {
        if (_IsPickingBusinessCard)
            return;
        _IsPickingBusinessCard = true;

        try
        {
            // File types come from the ImageFileFormat enum names in lower case. Windows gets them
            // with a leading dot and Mac Catalyst without, as each platform's picker expects. For
            // example, a name Png becomes ".png" on Windows and "png" on Mac.
            var imageFileFormats = Enum.GetNames(typeof(ImageFileFormat)).ToList().Select(format => format.ToLower());
            PickOptions pickOptions = new()
            {
                FileTypes = new(new Dictionary<DevicePlatform, IEnumerable<string>>
            {{DevicePlatform.WinUI, imageFileFormats.Select(v => string.Format(".{0}", v))},
            {DevicePlatform.MacCatalyst, imageFileFormats},
            })
            };

            FileResult fileResult = await FilePicker.Default.PickAsync(pickOptions);
            if (fileResult != null)
            {
                await Task.Delay(100);

                SKBitmap skBitmap;
                if (Path.GetExtension(fileResult.FullPath).Equals(Constants.FileConstants.FileExtensionTiff, StringComparison.OrdinalIgnoreCase))
                {
                    skBitmap = FileUtility.LoadTiffAsSkBitmap(fileResult.FullPath);
                }
                else
                {
                    skBitmap = SKBitmap.Decode(fileResult.FullPath);
                }

                // The bitmap goes to ReadBizCardData as a one-item list, and the contact model it
                // returns fills the popup, with this bitmap shown as the front image.
                var contactModel = await GlobalUtility.ReadBizCardData(new List<SKBitmap> { skBitmap });

                var popupModelList = new List<BizCardPopupModel>
                {
                    new BizCardPopupModel
                    {
                        FrontImage = skBitmap,
                        BackImage = null,
                        BizCardContactModel = contactModel
                    }
                };
                AddContactPopup popup = new(popupModelList, CRUDType.Create, BizCardOperationType.Manual);

                await App.MainPage.ShowPopupAsync(popup, new PopupOptions { Shape = null });

                skBitmap = null;
            }
            else
            {
                await Task.Delay(500);
                AddContactPopup popup = new(new List<BizCardPopupModel>
                { new BizCardPopupModel{ FrontImage = null,  BackImage = null,  BizCardContactModel = new BizCardContactModel() } }, CRUDType.Create, BizCardOperationType.Manual);
                await App.MainPage.ShowPopupAsync(popup, new PopupOptions { Shape = null });
            }
            fileResult = null;
        }
        catch (Exception ex)
        {
            LanreviaLogHandler.LogHandler.LogError(ex);
        }
        _IsPickingBusinessCard = false;
    }

    /// <summary>
    /// Chooses the "All Fields" option, or the first option if none has that value. Going through
    /// the FilterSelectedItem setter also updates the picker text.
    /// </summary>
    private void SelectDefaultFilter()
    {
        FilterSelectedItem = FilterOptions.Where(option => option.Value.Equals("All Fields")).FirstOrDefault() ?? FilterOptions[0];
        SelectFilterItemIndex = FilterOptions.IndexOf(FilterSelectedItem);
    }

    /// <summary>
    /// Replaces the whole list with rows built from the search results, numbering Index 0..n-1 in
    /// result order. For example, three results become rows with Index 0, 1 and 2. Each result's
    /// CreatedDate must be a tick count in string form: it is parsed with Convert.ToInt64 into a
    /// DateTime, and a non-numeric value throws here. All sort icons are reset because the new list
    /// is in search order, not column order.
    /// </summary>
    private void SearchQueryFunctionOnSortASC(List<SearchModelBizCardContact> searchResult)
    {
        ContactLists.Clear();
        for (var i = 0; i < searchResult.Count; i++)
        {
            var createDateTime = GlobalUtility.GetDateTimeFromTimeStamp(new DateTime(Convert.ToInt64(
                searchResult[i].CreatedDate)));
            ContactLists.Add(
            new BizCardContactModel
            {
                Index = i,
                FirstName = searchResult[i].FirstName,
                LastName = searchResult[i].LastName,
                Company = searchResult[i].Company,
                Title = searchResult[i].Title,
                Address = searchResult[i].Address,
                Email = searchResult[i].Email,
                OfficePhone = searchResult[i].OfficePhone,
                MobilePhone = searchResult[i].MobilePhone,
                Fax = searchResult[i].Fax,
                Website = searchResult[i].Website,
                Id = searchResult[i].Id,
                PathFront = searchResult[i].PathFront,
                PathBack = searchResult[i].PathBack,
                CreatedTimeStamp = createDateTime,
                Notes = searchResult[i].Notes
            }
            );
        }
        TotalContactList = ContactLists.Count();
        ActionSingleton.Instance.UpdateContactCollectionViewSliderThumbAction(false, true);
        UpdateTableHeaderSortIcon(null);
    }

    /// <summary>
    /// Handles a contact added elsewhere: puts it at the top and renumbers. Index is first set to
    /// the old count, then ReUpdateListIndex makes it 0. For example, with 5 rows the new contact
    /// gets Index 5, is inserted at position 0, is renumbered to 0, and the old rows become 1..5.
    /// </summary>
    private void OnAddContactClicked(BizCardContactModel ContactModel)
    {
        ContactModel.Index = ContactLists.Count();
        ContactLists.Insert(0, ContactModel);
        TotalContactList = ContactLists.Count();
        ReUpdateListIndex();
        ActionSingleton.Instance.UpdateContactCollectionViewSliderThumbAction(false, true);
    }

    public ICommand SortContactCommand => new Command<object>(execute: (obj) => OnSortContactClicked(obj));

    /// <summary>
    /// Sorts the current rows by one column and cycles that column's icon. EllipsisIcon goes to
    /// ascending with UpIcon, UpIcon goes to descending with DownIcon, and any other icon goes back
    /// to ascending. Every other column is reset to EllipsisIcon, and Index is renumbered to match
    /// the new order. The loader is hidden in finally, so the early return for an unknown key and
    /// any logged exception still remove it.
    /// </summary>
    public async Task SortContacts(string sortKey)
    {
        try
        {
            UIUtility.ShowLoader();
            // Waits 100 ms after showing the loader before the sort work starts.
            await Task.Delay(100);

            IEnumerable<BizCardContactModel> contacts = ContactLists;
            if (!SortKeySelectors.TryGetValue(sortKey, out var keySelector) || keySelector == null)
                return;

            // Read before UpdateTableHeaderSortIcon resets the others. That reset skips this key
            // anyway, so its current icon decides the direction.
            var currentIcon = GetTableHeaderSortIcon(sortKey);
            string newIcon;
            List<BizCardContactModel> sortedContacts;
            if (currentIcon == EllipsisIcon)
            {
                newIcon = UpIcon;
                // LINQ OrderBy is stable, so contacts with equal keys keep their current relative
                // order. Null keys sort before non-null ones.
                sortedContacts = contacts.OrderBy(keySelector).ToList();
            }
            else if (currentIcon == UpIcon)
            {
                newIcon = DownIcon;
                sortedContacts = contacts.OrderByDescending(keySelector).ToList();
            }
            else
            {
                newIcon = UpIcon;
                sortedContacts = contacts.OrderBy(keySelector).ToList();
            }

            UpdateTableHeaderSortIcon(sortKey);
            UpdateHeaderIcon(sortKey, newIcon);
            // The sorted copy is built first with ToList, because clearing ContactLists before
            // that would leave the lazy query with nothing to enumerate.
            ContactLists.Clear();
            foreach (var contact in sortedContacts)
            {
                ContactLists.Add(contact);
            }
            ReUpdateListIndex();
        }
        catch (Exception ex)
        {
            LanreviaLogHandler.LogHandler.LogError(ex);
        }
        finally
        {
            UIUtility.HideLoader();
        }
    }

    /// <summary>
    /// With a key, sets every other sortable column's icon to EllipsisIcon. With null or
    /// whitespace, resets all eleven. DateTimeSortIcon is not among these keys and is never changed
    /// here.
    /// </summary>
    private void UpdateTableHeaderSortIcon(string key)
    {
        List<string> AllSortKeys = [ContactsHeader.FirstName, ContactsHeader.LastName, ContactsHeader.Company, ContactsHeader.Title, ContactsHeader.Email, ContactsHeader.Address, ContactsHeader.OfficePhone, ContactsHeader.MobilePhone, ContactsHeader.Fax, ContactsHeader.Website, ContactsHeader.Notes];

        if (!string.IsNullOrWhiteSpace(key))
        {
            foreach (var keyItem in AllSortKeys)
            {
                if (keyItem != key)
                    UpdateHeaderIcon(keyItem, EllipsisIcon);
            }
        }
        else
        {
            foreach (var keyItem in AllSortKeys)
            {
                UpdateHeaderIcon(keyItem, EllipsisIcon);
            }
        }
    }

    /// <summary>
    /// Returns the bound icon for a header key, or "..." when the key matches none of the eleven
    /// headers. SortContacts never reaches that case, because unknown keys return there first.
    /// </summary>
    private string GetTableHeaderSortIcon(string key)
    {
        var icon = "...";
        if (key.Equals(ContactsHeader.FirstName))
        {
            icon = FirstNameSortIcon;
        }

        else if (key.Equals(ContactsHeader.LastName))
        {
            icon = LastNameSortIcon;
        }
        else if (key.Equals(ContactsHeader.Company))
        {
            icon = CompanySortIcon;
        }
        else if (key.Equals(ContactsHeader.Title))
        {
            icon = TitleSortIcon;
        }
        else if (key.Equals(ContactsHeader.Email))
        {
            icon = EmailSortIcon;
        }
        else if (key.Equals(ContactsHeader.Address))
        {
            icon = AddressSortIcon;
        }
        else if (key.Equals(ContactsHeader.OfficePhone))
        {
            icon = OfficePhoneSortIcon;
        }
        else if (key.Equals(ContactsHeader.MobilePhone))
        {
            icon = MobilePhoneSortIcon;
        }
        else if (key.Equals(ContactsHeader.Fax))
        {
            icon = FaxSortIcon;
        }
        else if (key.Equals(ContactsHeader.Website))
        {
            icon = WebsiteSortIcon;
        }
        else if (key.Equals(ContactsHeader.Notes))
        {
            icon = NotesSortIcon;
        }

        return icon;
    }

    /// <summary>
    /// Sets the bound icon property for a header key, which raises PropertyChanged for that header.
    /// An unknown key changes nothing.
    /// </summary>
    private void UpdateHeaderIcon(string key, string UpdateValue)
    {
        if (key.Equals(ContactsHeader.FirstName))
        {
            FirstNameSortIcon = UpdateValue;
        }
        else if (key.Equals(ContactsHeader.LastName))
        {
            LastNameSortIcon = UpdateValue;
        }
        else if (key.Equals(ContactsHeader.Company))
        {
            CompanySortIcon = UpdateValue;
        }
        else if (key.Equals(ContactsHeader.Title))
        {
            TitleSortIcon = UpdateValue;
        }
        else if (key.Equals(ContactsHeader.Email))
        {
            EmailSortIcon = UpdateValue;
        }
        else if (key.Equals(ContactsHeader.Address))
        {
            AddressSortIcon = UpdateValue;
        }
        else if (key.Equals(ContactsHeader.OfficePhone))
        {
            OfficePhoneSortIcon = UpdateValue;
        }
        else if (key.Equals(ContactsHeader.MobilePhone))
        {
            MobilePhoneSortIcon = UpdateValue;
        }
        else if (key.Equals(ContactsHeader.Fax))
        {
            FaxSortIcon = UpdateValue;
        }
        else if (key.Equals(ContactsHeader.Website))
        {
            WebsiteSortIcon = UpdateValue;
        }
        else if (key.Equals(ContactsHeader.Notes))
        {
            NotesSortIcon = UpdateValue;
        }
    }

    /// <summary>
    /// Finds the row with the same Id and copies the edited fields onto that existing instance. Its
    /// position, Index, CreatedTimeStamp and selection stay as they were. A contact with a null Id,
    /// or one not in the list, is ignored.
    /// </summary>
    private void OnContactUpdateClicked(BizCardContactModel ContactModel)
    {
        if (ContactModel.Id == null)
            return;
        var item = ContactLists.Where(contact => contact.Id.Equals(ContactModel.Id)).FirstOrDefault();
        if (item != null)
        {
            var index = ContactLists.IndexOf(item);
            if (index < ContactLists.Count && index >= 0)
            {
                ContactLists[index].PathFront = ContactModel.PathFront;
                ContactLists[index].FirstName = ContactModel.FirstName;
                ContactLists[index].LastName = ContactModel.LastName;
                ContactLists[index].Company = ContactModel.Company;
                ContactLists[index].Title = ContactModel.Title;
                ContactLists[index].Email = ContactModel.Email;
                ContactLists[index].OfficePhone = ContactModel.OfficePhone;
                ContactLists[index].MobilePhone = ContactModel.MobilePhone;
                ContactLists[index].Fax = ContactModel.Fax;
                ContactLists[index].Address = ContactModel.Address;
                ContactLists[index].Website = ContactModel.Website;
                ContactLists[index].Notes = ContactModel.Notes;
                ContactLists[index].PathBack = ContactModel.PathBack;
            }
        }
    }

    /// <summary>
    /// Handles a delete raised elsewhere. Every row with the same Id is removed, then the same rows
    /// are deleted through SearchUtility, and the list is renumbered. If no row matches, nothing is
    /// deleted from the store either.
    /// </summary>
    private void OnContactDeleteClicked(BizCardContactModel ContactModel)
    {
        var _ContactModel = ContactLists.Where(contact => contact.Id.Equals(ContactModel.Id)).ToList();

        if (_ContactModel != null && _ContactModel.Count > 0)
        {
            foreach (var BizCardContact in _ContactModel)
            {
                ContactLists.Remove(BizCardContact);
            }
            SearchUtility.DeleteBusinessCardContact(_ContactModel);
            ReUpdateListIndex();
            ActionSingleton.Instance.UpdateContactCollectionViewSliderThumbAction(false, false);
        }

    }
    /// <summary>
    /// Makes Index equal each row's position again after inserts, removals or sorts, and refreshes
    /// TotalContactList.
    /// </summary>
    private void ReUpdateListIndex()
    {
        for (var i = 0; i < ContactLists.Count; i++)
        {
            ContactLists[i].Index = i;
        }
        TotalContactList = ContactLists.Count();
        ActionSingleton.Instance.UpdateContactCollectionViewSliderThumbAction(false, false);
    }

    #endregion

    #region OtherFunctions

    /// <summary>
    /// Reloads the full list for the current SearchText in most-recent order. It uses whichever
    /// BizCardSearchFields were last set and does not apply the date filters. Runs on the
    /// ReloadContactsView event and when the search text is cleared.
    /// </summary>
    private void CallSearchFunction()
    {
        var searchResult = SearchUtility.SearchBizCardContacts(SearchText, SortOption.MostRecent);
        SearchQueryFunctionOnSortASC(searchResult);
    }

    /// <summary>
    /// Applies a picker choice. Every option except "Custom Filter" resets the search fields to the
    /// default set and searches by text, or by the last 30 or 90 days. "Custom Filter" opens a
    /// popup whose callback installs the popup's chosen fields and runs the search. The list is
    /// rebuilt only when a result was produced, so a non-picker argument or a custom popup that
    /// never calls back leaves the rows as they were.
    /// </summary>
    private async void FilterItemSelectFunction(object obj)
    {
        List<SearchModelBizCardContact>? searchResult = null;
        if (obj is not PickerOption<string, string> selectedOption)
            return;

        FilterSelectedItem = selectedOption;
        string DateRange = FilterSelectedItem.Text;
        if (DateRange != "Custom Filter")
        {
            SearchUtility.BizCardSearchFields = new List<string>
                {
                    "Id",
                    "FirstName",
                    "LastName",
                    "Title",
                    "Company",
                    "Address",
                    "Email",
                    "OfficePhone",
                    "MobilePhone",
                    "Fax",
                    "Website",
                    "Notes",
                    "Website",
                    "SearchField14",
                    "SearchField15"
                };
        }

        if (DateRange == "All Fields")
        {
            searchResult = SearchUtility.SearchBizCardContacts(SearchText, SortOption.MostRecent);
        }
        else if (DateRange == "Last 30 Days")
        {
            searchResult = SearchUtility.SearchBizCardContactsByDateRange(SearchText, 30);
        }
        else if (DateRange == "Last 90 Days")
        {
            searchResult = SearchUtility.SearchBizCardContactsByDateRange(SearchText, 90);
        }
        else if (DateRange == "Custom Filter")
        {
            // searchResult is captured by this callback, so the list below is rebuilt only if the
            // callback has run by the time the popup task completes.
            var pageResult = await UIUtility.ShowCustomSearchFilterForContactsPopup(new Action<object>((x) =>
            {
                SearchUtility.BizCardSearchFields = CustomFilterPopup.SearchFilterOptions;
                searchResult = SearchUtility.SearchBizCardContacts(SearchText, SortOption.MostRecent);
            }));

            // A result of 0 also hides MainPage's popup viewer if one exists.
            if (pageResult == 0)
            {
                if (MainPage.popupViewer is not null)
                {
                    MainPage.popupViewer.HidePopup();
                }
            }
        }
        else
        {
            searchResult = SearchUtility.SearchBizCardContacts(SearchText, SortOption.MostRecent);
        }

        if (searchResult != null)
        {
            SearchQueryFunctionOnSortASC(searchResult);
        }
    }

    /// <summary>
    /// Creates Outlook contacts in the folder stored in the settings. When rows are selected, each
    /// is sent in turn: the first failure shows a message and stops the rest, and a full success
    /// shows nothing. Otherwise only the clicked row is sent, with a success or failure message. A
    /// missing business license shows a message; no Outlook instance returns silently.
    /// </summary>
    private async void OnSendToOutlookClicked(object obj)
    {
        try
        {
            if (obj is not View view || view.BindingContext is not BizCardContactModel ContactModel)
                return;

            if (!GlobalSettings.IsBizLicenseValid)
            {
                await UIUtility.ShowMessage(LanguageResourceManager.MSG_LICENSE_REQ_BUSINESS, MessageType.Information);
                return;
            }

            var outlookPath = QualaNor.DatabaseUtility.GetSystemSettings(SettingKey.OutlookContactFolder);
            OutlookClassicService outlookService = new();
            if (outlookService.CheckForOutlookInstance() is null)
                return;

            var bizCardContactModels = ContactLists.Where(model => model.IsSelected).ToList();

            if (bizCardContactModels is not null && bizCardContactModels.Count > 0)
            {
                foreach (var model in bizCardContactModels)
                {
                    var outlookContact = ConvertToSearchModel(model);
                    if (outlookContact is null)
                        continue;

                    var result = await outlookService.CreateOutlookContact(outlookContact, outlookPath);
                    if (!result)
                    {
                        await UIUtility.ShowMessage(String.Format(LanguageResourceManager.MSG_OUTLOOK_CONTACT_FAILED, model.FirstName, model.LastName), MessageType.Information);
                        return;
                    }
                }
            }
            else
            {
                var outlookContact = ConvertToSearchModel(ContactModel);
                if (outlookContact is null)
                    return;

                var result = await outlookService.CreateOutlookContact(outlookContact, outlookPath);
                if (result)
                    await UIUtility.ShowMessage(String.Format(LanguageResourceManager.MSG_OUTLOOK_CONTACT_SUCCESS, ContactModel.FirstName, ContactModel.LastName), MessageType.Information);
                else
                    await UIUtility.ShowMessage(String.Format(LanguageResourceManager.MSG_OUTLOOK_CONTACT_FAILED, ContactModel.FirstName, ContactModel.LastName), MessageType.Information);
            }
        }
        catch (Exception ex)
        {
            LanreviaLogHandler.LogHandler.LogError(ex);
        }
    }

    /// <summary>
    /// Asks the user where to save a CSV named from the clicked row's names and a timestamp, in the
    /// form Contacts_First_Last_yyyyMMddHHmmss.csv. It then writes the selected rows, or the
    /// clicked row alone, to the chosen path. The license is checked before the row is read, so an
    /// unlicensed user sees the message whatever the binding.
    /// </summary>
    private async void OnContactCsvExportixlxClicked(object obj)
    {
        try
        {
            if (obj is not View view)
                return;

            if (!GlobalSettings.IsBizLicenseValid)
            {
                await UIUtility.ShowMessage(LanguageResourceManager.MSG_LICENSE_REQ_BUSINESS, MessageType.Information);
                return;
            }

            if (view.BindingContext is not BizCardContactModel ContactModel)
                return;

            var fileName = $"Contacts_{ContactModel.FirstName}_{ContactModel.LastName}_{DateTime.Now:yyyyMMddHHmmss}.csv";
            var rootFolderPath = GlobalUtility.GetRootFolderPath(string.Empty);
            // The empty MemoryStream only creates the file at the user's chosen location. The CSV
            // content is written afterwards by CreateNewContactCsv to saveResult.FilePath.
            var saveResult = await FileSaver.Default.SaveAsync(rootFolderPath, fileName, new MemoryStream());

            if (saveResult.IsSuccessful && !string.IsNullOrEmpty(saveResult.FilePath))
            {
                var bizCardContactModels = ContactLists.Where(model => model.IsSelected).ToList();
                bool isCreated = false;
                if (bizCardContactModels is not null && bizCardContactModels.Count > 0)
                    isCreated = _csvService.CreateNewContactCsv(saveResult.FilePath, bizCardContactModels);
                else
                    isCreated = _csvService.CreateNewContactCsv(saveResult.FilePath, new List<BizCardContactModel> { ContactModel });

                if (isCreated)
                    LanreviaLogHandler.LogHandler.LogInfo("Contacts exported to CSV");
            }
            else if (saveResult.Exception != null)
            {
                LanreviaLogHandler.LogHandler.LogError(saveResult.Exception);
            }
        }
        catch (Exception ex)
        {
            LanreviaLogHandler.LogHandler.LogError(ex);
        }
    }

    /// <summary>
    /// Sends contacts to Salesforce with the tenant stored in the settings. An empty tenant shows a
    /// "not connected" message. Selected rows are sent one by one, otherwise the clicked row.
    /// Successes are logged, and a false result is neither logged nor shown.
    /// </summary>
    private async void OnSendToSalesforceClicked(object obj)
    {
        try
        {
            if (obj is not View view || view.BindingContext is not BizCardContactModel ContactModel)
                return;

            if (!GlobalSettings.IsBizLicenseValid)
            {
                await UIUtility.ShowMessage(LanguageResourceManager.MSG_LICENSE_REQ_BUSINESS, MessageType.Information);
                return;
            }

            var tenantId = QualaNor.DatabaseUtility.GetSystemSettings(SettingFieldData.SalesforceTenant);
            if (string.IsNullOrWhiteSpace(tenantId))
            {
                await UIUtility.ShowMessage("Salesforce account is not connected. " + LanguageResourceManager.MSG_SESSION_INVALID, MessageType.Information);
                return;
            }
            var bizCardContactModels = ContactLists.Where(model => model.IsSelected).ToList();

            if (bizCardContactModels is not null && bizCardContactModels.Count > 0)
            {
                foreach (var model in bizCardContactModels)
                {
                    var salesContact = ConvertToSearchModel(model);
                    var result = await SalesforceService.Instance.AddContactAsync(tenantId, model);
                    if (result)
                    {
                        LanreviaLogHandler.LogHandler.LogInfo("Contact added to Salesforce");
                    }
                }
            }
            else
            {
                var result = await SalesforceService.Instance.AddContactAsync(tenantId, ContactModel);
                if (result)
                {
                    LanreviaLogHandler.LogHandler.LogInfo("Contact added to Salesforce");
                }
            }
        }
        catch (Exception ex)
        {
            LanreviaLogHandler.LogHandler.LogError(ex);
        }
    }

    /// <summary>
    /// Sends contacts to Microsoft with the stored tenant. The stored category is passed as a
    /// one-item array when set, otherwise null. Selected rows go one by one, otherwise the clicked
    /// row, and successes are logged.
    /// </summary>
    private async void OnSendToMicrosoftClicked(object obj)
    {
        try
        {
            if (obj is not View view || view.BindingContext is not BizCardContactModel ContactModel)
                return;

            if (!GlobalSettings.IsBizLicenseValid)
            {
                await UIUtility.ShowMessage(LanguageResourceManager.MSG_LICENSE_REQ_BUSINESS, MessageType.Information);
                return;
            }

            var tenantId = QualaNor.DatabaseUtility.GetSystemSettings(SettingFieldData.AzureTenant);

            if (string.IsNullOrWhiteSpace(tenantId))
            {
                await UIUtility.ShowMessage("Microsoft account is not connected. " + LanguageResourceManager.MSG_SESSION_INVALID, MessageType.Information);
                return;
            }

            var categoryName = QualaNor.DatabaseUtility.GetSystemSettings(SettingFieldData.AzureCategory);

            var bizCardContactModels = ContactLists.Where(model => model.IsSelected).ToList();

            if (bizCardContactModels is not null && bizCardContactModels.Count > 0)
            {
                foreach (var model in bizCardContactModels)
                {
                    var searchContact = ConvertToSearchModel(model);
                    var result = await MicrosoftService.Instance.AddContactAsync(tenantId, model, !string.IsNullOrWhiteSpace(categoryName) ? [categoryName] : null);
                    if (result)
                    {
                        LanreviaLogHandler.LogHandler.LogInfo("Contact added to Microsoft");
                    }
                }
            }
            else
            {
                var result = await MicrosoftService.Instance.AddContactAsync(tenantId, ContactModel, !string.IsNullOrWhiteSpace(categoryName) ? [categoryName] : null);
                if (result)
                {
                    LanreviaLogHandler.LogHandler.LogInfo("Contact added to Microsoft");
                }
            }
        }
        catch (Exception ex)
        {
            LanreviaLogHandler.LogHandler.LogError(ex);
        }
    }

    /// <summary>
    /// Sends contacts to Google. It needs stored credentials JSON that deserializes to a
    /// GDCredential, an access token that passes ValidateAccessToken, and a stored label id. Only
    /// missing credentials show a message. A failed token check or empty label id returns silently.
    /// </summary>
    private async void OnSendToGoogleClicked(object obj)
    {
        try
        {
            if (obj is not View view || view.BindingContext is not BizCardContactModel ContactModel)
                return;

            if (!GlobalSettings.IsBizLicenseValid)
            {
                await UIUtility.ShowMessage(LanguageResourceManager.MSG_LICENSE_REQ_BUSINESS, MessageType.Information);
                return;
            }

            var credentialsString = QualaNor.DatabaseUtility.GetSystemSettings(Website.SGDriveCredentials);
            if (!string.IsNullOrWhiteSpace(credentialsString))
            {
                var credential = JsonConvert.DeserializeObject<GDCredential>(credentialsString);
                if (credential == null)
                    return;
                var validAccessToken = GoogleContactsService.Instance.ValidateAccessToken(credential);
                if (validAccessToken)
                {
                    var labelId = QualaNor.DatabaseUtility.GetSystemSettings(SettingFieldData.GDCategory);
                    if (!string.IsNullOrWhiteSpace(labelId))
                    {
                        var bizCardContactModels = ContactLists.Where(model => model.IsSelected).ToList();

                        if (bizCardContactModels is not null && bizCardContactModels.Count > 0)
                        {
                            foreach (var model in bizCardContactModels)
                            {
                                var googleContact = ContactMapper.ConvertToGoogleContact(model);
                                // Each contact is added with the stored credentials string. The
                                // returned resource name is then used to attach it to the label
                                // with the credential's access token. An empty resource name skips
                                // that contact in the batch and ends the single-contact case.
                                var resourceName = await GoogleContactsService.Instance.AddContactAsync(credentialsString, googleContact);
                                if (string.IsNullOrEmpty(resourceName))
                                    continue;
                                var result = await GoogleContactsService.AddContactToLabelAsync(credential.AccessToken, labelId, resourceName);
                                if (result)
                                {
                                    LanreviaLogHandler.LogHandler.LogInfo("Failed to add contact to label");
                                }
                            }
                        }
                        else
                        {
                            var googleContact = ContactMapper.ConvertToGoogleContact(ContactModel);
                            var resourceName = await GoogleContactsService.Instance.AddContactAsync(credentialsString, googleContact);
                            if (string.IsNullOrEmpty(resourceName))
                                return;

                            var result = await GoogleContactsService.AddContactToLabelAsync(credential.AccessToken, labelId, resourceName);
                            if (result)
                            {
                                LanreviaLogHandler.LogHandler.LogInfo("Failed to add contact to label");
                            }
                        }
                    }
                }
            }
            else
            {
                await UIUtility.ShowMessage(LanguageResourceManager.MSG_GDRIVE_AUTH_FAIL + LanguageResourceManager.MSG_SESSION_INVALID, MessageType.Information);
            }
        }
        catch (Exception ex)
        {
            LanreviaLogHandler.LogHandler.LogError(ex);
        }
    }

    /// <summary>
    /// Only a string parameter is treated as a header sort key. Anything else is ignored.
    /// </summary>
    private async void OnSortContactClicked(object obj)
    {
        if (obj is string sortKey)
            await SortContacts(sortKey);
    }

    /// <summary>
    /// The string parameter only gates the search: the query itself is always SearchText. It counts
    /// one search-bar use in the GlobalSettings service, resets the search fields to the default
    /// set, then runs the search for the selected filter. The custom filter reuses the fields from
    /// the last CustomFilterPopup choice without opening the popup.
    /// </summary>
    private void OnContactSearch(object obj)
    {
        if (obj is string)
        {
            GlobalSettings.ZohoService.UpdateSearchBarUsedCount();

            List<SearchModelBizCardContact>? searchResult = null;
            SearchUtility.BizCardSearchFields = new List<string>
                {
                    "Id",
                    "FirstName",
                    "LastName",
                    "Title",
                    "Company",
                    "Address",
                    "Email",
                    "OfficePhone",
                    "MobilePhone",
                    "Fax",
                    "Website",
                    "Notes",
                    "Website",
                    "SearchField14",
                    "SearchField15"
                };
            string DateRange = FilterSelectedItem.Text;
            if (DateRange == "All Fields")
            {
                searchResult = SearchUtility.SearchBizCardContacts(SearchText, SortOption.MostRecent);
            }

            else if (DateRange == "Last 30 Days")
            {
                searchResult = SearchUtility.SearchBizCardContactsByDateRange(SearchText, 30);
            }
            else if (DateRange == "Last 90 Days")
            {
                searchResult = SearchUtility.SearchBizCardContactsByDateRange(SearchText, 90);
            }
            else if (DateRange == "Custom Filter")
            {
                SearchUtility.BizCardSearchFields = CustomFilterPopup.SearchFilterOptions;
                searchResult = SearchUtility.SearchBizCardContacts(SearchText, SortOption.MostRecent);
            }
            else
            {
                searchResult = SearchUtility.SearchBizCardContacts(SearchText, SortOption.MostRecent);
            }

            if (searchResult != null)
            {
                SearchQueryFunctionOnSortASC(searchResult);
            }
        }
    }
    /// <summary>
    /// The add command's handler. The overload taking a model is the AddContactAction event
    /// handler.
    /// </summary>
    private void OnAddContactClicked()
    {
        OnAddContectTabClicked();
    }

    /// <summary>
    /// Opens the update popup for the double-clicked contact alone, ignoring any other selection.
    /// </summary>
    private async void OnDoubleClickContactClicked(object obj)
    {
        try
        {
            if (obj is BizCardContactModel ContactModel)
                await ShowContactEditor([ContactModel]);
        }
        catch (Exception ex)
        {
            LanreviaLogHandler.LogHandler.LogError(ex);
        }
    }


    #endregion

    /// <summary>
    /// Builds vCard 2.1 text for the QR code. N, FN and the BEGIN/VERSION/END lines are always
    /// written, and each other line only when its field is not blank. Lines are joined with "\n".
    /// For example, FirstName X and LastName Y with only a mobile number M give: BEGIN:VCARD,
    /// VERSION:2.1, N:Y;X;;;, FN:X Y, TEL;CELL:M, END:VCARD.
    /// </summary>
    private string GetContactInfo(BizCardContactModel contact)
    {
        var data = new List<string>
        {
            $"BEGIN:VCARD",
            $"VERSION:2.1",
            $"N:{contact.LastName};{contact.FirstName};;;"
        };

        data.Add($"FN:{contact.FirstName} {contact.LastName}");
        if (!string.IsNullOrWhiteSpace(contact.MobilePhone))
            data.Add($"TEL;CELL:{contact.MobilePhone}");

        if (!string.IsNullOrWhiteSpace(contact.OfficePhone))
            data.Add($"TEL;WORK:{contact.OfficePhone}");

        if (!string.IsNullOrWhiteSpace(contact.Fax))
            data.Add($"TEL;FAX:{contact.Fax}");

        if (!string.IsNullOrWhiteSpace(contact.Email))
            data.Add($"EMAIL:{contact.Email}");

        if (!string.IsNullOrWhiteSpace(contact.Company))
            data.Add($"ORG:{contact.Company}");

        if (!string.IsNullOrWhiteSpace(contact.Title))
            data.Add($"TITLE:{contact.Title}");

        // The whole address goes into the street slot of ADR, leaving the other six parts empty.
        if (!string.IsNullOrWhiteSpace(contact.Address))
            data.Add($"ADR:;;{contact.Address};;;;");

        if (!string.IsNullOrWhiteSpace(contact.Website))
            data.Add($"URL:{contact.Website}");

        if (!string.IsNullOrWhiteSpace(contact.Notes))
            data.Add($"NOTE:{contact.Notes}");

        data.Add("END:VCARD");
        return string.Join("\n", data);
    }

    /// <summary>
    /// After the user confirms (result 1), deletes the selected rows, or the clicked row alone when
    /// none are selected. Rows are removed from the list first, then deleted through SearchUtility.
    /// The header checkbox is then cleared, since no selected rows remain, and the list is
    /// renumbered.
    /// </summary>
    private async void OnDeleteContactClicked(object obj)
    {
        try
        {
            if (obj is View view && view.BindingContext is BizCardContactModel ContactModel)
            {
                if (ContactModel is null)
                    return;

                var pageResult = await UIUtility.ShowMessage(LanguageResourceManager.MSG_CONTACT_DELETE, MessageType.Confirmation);
                if (pageResult == 1)
                {
                    var _ContactModel = ContactLists.Where(contact => contact.IsSelected).ToList();
                    if (_ContactModel != null && _ContactModel.Count > 0)
                    {
                        foreach (var BizCardContact in _ContactModel)
                        {
                            ContactLists.Remove(BizCardContact);
                        }
                    }
                    else
                    {
                        _ContactModel = [ContactModel];
                        ContactLists.Remove(ContactModel);
                    }

                    SearchUtility.DeleteBusinessCardContact(_ContactModel);
                    IsCheckedHeader = false;
                    ReUpdateListIndex();
                    ActionSingleton.Instance.UpdateContactCollectionViewSliderThumbAction(false, false);
                }
            }
        }
        catch (Exception ex)
        {
            LanreviaLogHandler.LogHandler.LogError(ex);
        }
    }

    /// <summary>
    /// Writes one vCard QR code JPG per selected contact, or for the clicked row alone, into the
    /// Downloads folder under the user profile. Each file is named First_Last_timestamp.jpg and
    /// opened with the default app once it exists. The QR usage counter goes up by 1 per click,
    /// however many images were made.
    /// </summary>
    private async void OnCreateVCardQRCodeClicked(object obj)
    {
        try
        {
            if (obj is View view && view.BindingContext is BizCardContactModel ContactModel)
            {
                var bizcardContacts = ContactLists?.Where(model => model.IsSelected).ToList();
                if (bizcardContacts == null || bizcardContacts.Count <= 0)
                    bizcardContacts = [ContactModel];

                string path = Path.Combine(
                           Environment.GetFolderPath(Environment.SpecialFolder.UserProfile),
                           "Downloads");
                // BusinessCardReader comes from the app's service container and produces the QR
                // image from the vCard text.
                var read = App.GetService<BusinessCardReader>();

                foreach (var item in bizcardContacts)
                {
                    var contactInfo = GetContactInfo(item);

                    // save bitmap to disk
                    var outputPath = Path.Combine(path,
                    $"{item.FirstName}_{item.LastName}_{DateTime.Now.ToString("yyyyMMddhhmmss")}" + ".jpg");

                    await FileUtility.SaveImage(read.GeneratevCardQRCode(contactInfo), FileType.JPG, 1, outputPath, false, null);

                    if (File.Exists(outputPath))
                    {
                        await Launcher.OpenAsync(new Uri(outputPath));
                    }
                }
                GlobalSettings.ZohoService.UpdateVCardQRCode(1);

            }
        }
        catch (Exception ex)
        {
            LanreviaLogHandler.LogHandler.LogError(ex);
        }
    }

    /// <summary>
    /// Opens the update popup for all selected rows, or for the clicked row alone when none are
    /// selected.
    /// </summary>
    private async void OnEditContactClicked(object obj)
    {
        try
        {
            if (obj is View view && view.BindingContext is BizCardContactModel ContactModel)
            {
                if (ContactModel == null) return;

                var selectedContacts = ContactLists.Where(contact => contact.IsSelected).ToList();
                if (selectedContacts != null && selectedContacts.Count > 0)
                    await ShowContactEditor(selectedContacts);
                else
                    await ShowContactEditor([ContactModel]);
            }
        }
        catch (Exception ex)
        {
            LanreviaLogHandler.LogHandler.LogError(ex);
        }
    }

    /// <summary>
    /// Raises PropertyChanged for the given name, and does nothing when nobody is subscribed.
    /// </summary>
    protected virtual void OnPropertyChanged(string propertyName)
    {
        if (PropertyChanged == null)
            return;
        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
    }

}

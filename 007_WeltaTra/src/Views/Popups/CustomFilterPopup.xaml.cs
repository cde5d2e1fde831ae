/*
 * A popup that lets the user tick contact fields to search on, returning 1 when the filter is
 * applied and 0 when it is closed. When the popup opens, each checkbox model is set from the
 * static PersistCustomFiltersMap, so selections carry over from one popup instance to the next;
 * ResetCustomFiltersState clears them. Applying rebuilds the static SearchFilterOptions list with
 * English field names looked up from the localized labels, writes each selection back to the
 * persisted map, calls the optional callback and then closes. Each localized label is a key in all
 * three collections, so the labels must match exactly.
 */
using System.Collections.ObjectModel;
using WeltaTra.Core;
using WeltaTra.Models;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Graphics;
namespace WeltaTra.Views.Popups;

public partial class CustomFilterPopup : CommunityToolkit.Maui.Views.Popup<int>
{
    private readonly Action<object>? processCallbackAction;
    /// <summary>
    /// Each popup instance builds its own list, and this order is the display order. It is not the
    /// order used by the dictionaries below.
    /// </summary>
    private ObservableCollection<CustomFilterModel> Filters = new()
        {
            new CustomFilterModel() { Filter = LanguageResourceManager.LBL_FIRST_NAME, IsSelected = false },
            new CustomFilterModel() { Filter = LanguageResourceManager.LBL_EMAIL, IsSelected = false },
            new CustomFilterModel() { Filter = LanguageResourceManager.LBL_LAST_NAME, IsSelected = false },
            new CustomFilterModel() { Filter = LanguageResourceManager.LBL_OFFICE_PHONE, IsSelected = false },
            new CustomFilterModel() { Filter = LanguageResourceManager.LBL_TITLE, IsSelected = false },
            new CustomFilterModel() { Filter = LanguageResourceManager.LBL_MOBILE_PHONE, IsSelected = false },
            new CustomFilterModel() { Filter = LanguageResourceManager.LBL_COMPANY, IsSelected = false },
            new CustomFilterModel() { Filter = LanguageResourceManager.LBL_FAX, IsSelected = false },
            new CustomFilterModel() { Filter = LanguageResourceManager.LBL_ADDRESS, IsSelected = false },
            new CustomFilterModel() { Filter = LanguageResourceManager.LBL_WEBSITE, IsSelected = false }
        };
    /// <summary>
    /// This list is static and shared. It holds the English names of the fields chosen at the last
    /// apply and is cleared and rebuilt on every apply.
    /// </summary>
    public static List<string> SearchFilterOptions = new List<string>();
    /// <summary>
    /// Maps each localized label to the English field name that goes into SearchFilterOptions. A
    /// label missing from this map throws KeyNotFoundException when the filter is applied.
    /// </summary>
    private static readonly Dictionary<string, string> translationStringEnglishMap = new Dictionary<string, string>()
    {
        { LanguageResourceManager.LBL_FIRST_NAME, "FirstName"},
        { LanguageResourceManager.LBL_LAST_NAME, "LastName"},
        { LanguageResourceManager.LBL_TITLE, "Title"},
        { LanguageResourceManager.LBL_COMPANY, "Company"},
        { LanguageResourceManager.LBL_ADDRESS, "Address"},
        { LanguageResourceManager.LBL_EMAIL, "Email"},
        { LanguageResourceManager.LBL_OFFICE_PHONE, "OfficePhone"},
        { LanguageResourceManager.LBL_MOBILE_PHONE, "MobilePhone"},
        { LanguageResourceManager.LBL_FAX, "Fax"},
        { LanguageResourceManager.LBL_WEBSITE, "Website"}
    };
    public ObservableCollection<CustomFilterModel> CustomFilters
    {
        get => Filters;
        private set => Filters = value;
    }
    /// <summary>
    /// Static selection state that outlives any one popup. Every entry starts as false.
    /// </summary>
    public static Dictionary<string, bool> PersistCustomFiltersMap { get; private set; } = new Dictionary<string, bool>()
    {
        {LanguageResourceManager.LBL_FIRST_NAME, false },
        {LanguageResourceManager.LBL_LAST_NAME, false },
        {LanguageResourceManager.LBL_TITLE, false },
        {LanguageResourceManager.LBL_COMPANY, false },
        {LanguageResourceManager.LBL_ADDRESS, false },
        {LanguageResourceManager.LBL_EMAIL, false },
        {LanguageResourceManager.LBL_OFFICE_PHONE, false },
        {LanguageResourceManager.LBL_MOBILE_PHONE, false },
        {LanguageResourceManager.LBL_FAX, false },
        {LanguageResourceManager.LBL_WEBSITE, false },
    };
    /// <summary>
    /// InitializeComponent must run first so the named controls exist before SetPopupUIText writes
    /// their text.
    /// </summary>
    public CustomFilterPopup(Action<object>? processCallbackAction = null)
    {
        this.processCallbackAction = processCallbackAction;
        this.InitializeComponent();
        // The popup is its own binding context, so the XAML binds to CustomFilters.
        this.BindingContext = this;
        SetPopupUIText();
    }
    private void SetPopupUIText()
    {
        lblPopupTitle.Text = LanguageResourceManager.LBL_CUTSOM_FILTER;
        lblPopupSubTitle.Text = LanguageResourceManager.LBL_FILTER_TEXT_BELOW + " for:";
        btnApplyFilter.Text = LanguageResourceManager.LBL_APPLY;
        SetCustomFiltersState();
    }
    private void SetCustomFiltersState()
    {
        foreach (var item in CustomFilters)
        {
            if (item != null)
            {
                // The dictionary indexer throws KeyNotFoundException for any label that is not a
                // key in PersistCustomFiltersMap.
                item.IsSelected = PersistCustomFiltersMap[item.Filter ?? string.Empty];
            }
        }
    }
    public static void ResetCustomFiltersState()
    {
        foreach (var persitFilterKey in PersistCustomFiltersMap.Keys)
        {
            PersistCustomFiltersMap[persitFilterKey] = false;
        }
    }
    private void ImgClose_Click(object sender, EventArgs e)
    {
        // The caller awaiting the popup receives 0, which means it was dismissed without applying.
        CloseAsync(0);
    }

    private void Filter_CheckedChanged(object sender, CheckedChangedEventArgs e)
    {

    }

    private void ApplyFilter_Click(object sender, EventArgs e)
    {
        SearchFilterOptions.Clear();
        foreach (var item in CustomFilters)
        {
            if (item != null)
            {
                if (item.IsSelected)
                {
                    SearchFilterOptions.Add(translationStringEnglishMap[item.Filter ?? string.Empty]);
                }
                // Every item is saved here, selected or not, so unticking a field clears its
                // persisted state.
                PersistCustomFiltersMap[item.Filter ?? string.Empty] = item.IsSelected;
            }
        }
        // The callback runs with an empty string before the popup closes. The result 1 then
        // signals that the filter was applied.
        processCallbackAction?.Invoke(string.Empty);
        CloseAsync(1);
    }
}

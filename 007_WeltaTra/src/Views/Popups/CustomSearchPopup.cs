/*
 * Shows a date-range popup with start and end pickers and reports the choice back to its caller.
 * The range lives in static fields, one pair for the ID menu and one for the Search menu, so it
 * outlives each popup and is restored the next time one opens. The constructor records the menu,
 * then PopulateData seeds the pickers from that menu's pair. Each picker change is written
 * straight back to the pair, even if the popup is later closed without searching. Search runs the
 * callback and closes with result 1, while Close returns 0.
 */
using WeltaTra.Constants;
using WeltaTra.Core;
using WeltaTra.Models;
using CommunityToolkit.Maui.Views;
namespace WeltaTra.Views.Popups
{
    public partial class CustomSearchPopup : Popup<int>
    {
        static CustomSearchPopup? instance;
        private Action<object>? searchCallbackAction;
        /// <summary>
        /// Static, so ResetCustomFiltersState, which has no instance, clears the pair for whichever
        /// menu the most recently constructed popup was given.
        /// </summary>
        private static NavigationMenu navMenu;

        public CustomSearchPopup(NavigationMenu navigationMenu, Action<object>? processCallbackAction = null)
        {
            InitializeComponent();
            searchCallbackAction = processCallbackAction;
            instance = this;
            BindingContext = this;
            // This must be set before PopulateData, which reads it to choose the date pair, and
            // InitializeComponent must run first so the labels and pickers exist.
            navMenu = navigationMenu;
            PopulateData();
        }

        DateTime setStartDate = DateTime.Now;
        DateTime setEndDate = DateTime.Now;

        public static DateTime ContactStartDate = DateTime.Now; 
        public static DateTime ContactEndDate = DateTime.Now;

        public static DateTime IDStartDate = DateTime.Now;
        public static DateTime IDEndDate = DateTime.Now;
        public DateTime SelectedStartDate
        {
            get => setStartDate;
            set
            {
                setStartDate = value;
                OnPropertyChanged(nameof(SelectedStartDate));
            }
        }

        public DateTime SelectedEndDate
        {
            get => setEndDate;
            set
            {
                setEndDate = value;
                OnPropertyChanged(nameof(SelectedEndDate));
            }
        }

        void PopulateData() {
            
            lblPopupTitle.Text = LanguageResourceManager.LBL_DATE;
            lblStartDate.Text = LanguageResourceManager.LBL_START_DATE;
            lblEndDate.Text = LanguageResourceManager.LBL_END_DATE;

            // For any menu other than ID or Search, neither branch runs and the pickers keep their
            // default dates.
            if(navMenu == NavigationMenu.ID)
            {
                startDatePicker.Date = IDStartDate;
                endDatePicker.Date = IDEndDate;
            }
            else if (navMenu == NavigationMenu.Search)
            {
                startDatePicker.Date = ContactStartDate;
                endDatePicker.Date = ContactEndDate;
            }
            btnSearch.Text = LanguageResourceManager.LBL_SEARCH;
        }

        public static void ResetCustomFiltersState()
        {
            if (navMenu == NavigationMenu.ID)
            {
                IDStartDate = DateTime.Now;
                IDEndDate = DateTime.Now;
            }
            else if (navMenu == NavigationMenu.Search)
            {
                ContactStartDate = DateTime.Now;
                ContactEndDate = DateTime.Now;
            }
        }

        private void OnCloseButtonClicked(object? sender, EventArgs e)
        {
            CloseAsync(0);
        }
        private void OnSearchButtonClicked(object? sender, EventArgs e)
        {
            // The callback gets only an empty string, so the dates reach the caller through the
            // static fields rather than this argument.
            searchCallbackAction?.Invoke(string.Empty);

            CloseAsync(1);
        }

        private void StartDatePicker_DateSelected(object sender, DateChangedEventArgs e)
        {
            // A missing new date is ignored, which leaves the stored start date unchanged.
            if (e == null || !e.NewDate.HasValue)
                return;
            
            if (navMenu == NavigationMenu.ID)
            {
                IDStartDate = e.NewDate.Value;
            }
            else if(navMenu == NavigationMenu.Search){
                ContactStartDate = e.NewDate.Value;
            }
        }

        private void EndDatePicker_DateSelected(object sender, DateChangedEventArgs e)
        {
            if (e == null || !e.NewDate.HasValue)
                return;
            
            if (navMenu == NavigationMenu.ID)
            {
                IDEndDate = e.NewDate.Value;
            }
            else if(navMenu == NavigationMenu.Search){
                ContactEndDate = e.NewDate.Value;
            }
        }
    }
}

using WeltaTra.Constants;
using WeltaTra.Utilities;
using WeltaTra.Views.Popups;
using PelneBex;
using QualaNor;
using WeltaTra.Models;
using WeltaTra.Core;
using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Extensions;
using LanreviaLogHandler;

namespace WeltaTra.ViewModels
{
    /// <summary>
    /// ViewModel for the list of saved ID cards.
    /// </summary>
    public partial class IDViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Applies the currently selected ID filter and refreshes the ID list.
        /// </summary>
        public async void ApplyFilter()
        {
            // Without a selected filter entry the list is left unchanged rather than reloaded with
            // a default search.
            if (FilterSelectedItem == null)
                return;

            // Stays null when no branch assigns it, so the reload at the end is skipped.
            List<SearchModelIDCard> results = null!;

            switch (FilterSelectedItem.Text)
            {
                case "Single Search":
                    results = SearchUtility.SearchIDCards(SearchText, PelneBex.SortOption.Ascending, -1);
                    break;
                
                case "AscToday":
                    results = SearchUtility.SearchIDCards(SearchText, PelneBex.SortOption.Ascending, 0);
                    break;

                case "AscYesterday":
                    results = SearchUtility.SearchIDCards(SearchText, PelneBex.SortOption.Ascending, 1);
                    break;
                    
                case "AscTwoDaysAgo":
                    results = SearchUtility.SearchIDCards(SearchText, PelneBex.SortOption.Ascending, 2);
                    break;
                    
                case "30 Days (A-Z)":
                    results = SearchUtility.SearchIDCardsByDateRange(SearchText, 30);
                    break;

                case "90 Days (A-Z)":
                    results = SearchUtility.SearchIDCardsByDateRange(SearchText, 90);
                    break;

                case "Custom Range":
                    // Show custom search filter popup.
                    var result = await UIUtility.ShowCustomSearchFilterForSearchPopup(NavigationMenu.ID,
                        obj => results = SearchUtility.SearchIDCardsCustomDate(SearchText, CustomSearchPopup.IDStartDate, CustomSearchPopup.IDEndDate));

                    // A zero result closes the main page's popup viewer, if one is present.
                    if (result == 0 && MainPage.popupViewer is { } popup)
                        popup.HidePopup();

                    break;

                // An unrecognised filter text falls back to the same search as "Single Search".
                default:
                    results = SearchUtility.SearchIDCards(SearchText, PelneBex.SortOption.Ascending, -1);
                    break;
            }

            // Reloads only when a search ran, so an unconfirmed custom range leaves the current
            // list as it is.
            if (results != null)
                LoadIDCards(results);
        }

        private async Task EditIDCard(IDCardModel idCardModel)
        {
            try
            {
                var popup = new AddIDPopup(idCardModel, CRUDType.Update);
                popup.EnableEditMode(true);
                await App.MainPage.ShowPopupAsync(popup, new PopupOptions { Shape = null });
                LoadIdCards();
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }

        private async Task EditIDCards(List<IDCardModel> idCardModels)
        {
            try
            {
                // Popups are awaited one at a time, so each card opens only after the previous
                // popup has closed.
                foreach (var idCardModel in idCardModels)
                {
                    var popup = new AddIDPopup(idCardModel, CRUDType.Update);
                    popup.EnableEditMode(true);
                    await App.MainPage.ShowPopupAsync(popup, new PopupOptions { Shape = null });
                }

                // The list is reloaded once after every card has been handled; an exception
                // partway through skips the reload.
                LoadIdCards();
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }

        private async void ReprintBadge(object? arg)
        {
            try
            {
                if (arg is not View view)
                    return;

                if (view.BindingContext is not IDCardModel idCardModel)
                    return;

                // Reprint badge popup.
                var isPrintEnabled = DatabaseUtility.GetSystemSettings(LanreviaStrings.VisualCameraBadgeDisable);

                // A missing setting is treated as "False", so reprinting stays off by default.
                if (isPrintEnabled == null)
                    isPrintEnabled = "False";

                if (GlobalUtility.StringToBool(isPrintEnabled, false))
                {
                    await App.MainPage.ShowPopupAsync(new ReprintBadgePopup(idCardModel), new PopupOptions { Shape = null });
                }
                else
                {
                    // Shown instead of the reprint popup when the setting does not convert to
                    // true.
                    await UIUtility.ShowMessage(LanguageResourceManager.MSG_PRINT_NOT_ENABLED, Models.MessageType.Information);
                }
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }
    }
}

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
        public void ApplyFilter()
        {
            // Without a selected filter entry the list is left unchanged rather than reloaded with
            // a default search.
            if (FilterSelectedItem == null)
                return;

            List<SearchModelIDCard> results;

            // The picker's option names the card field the search text is looked for in.
            switch (FilterSelectedItem.Text)
            {
                case "First Name":
                    results = SearchField(card => card.FirstName);
                    break;

                case "Last Name":
                    results = SearchField(card => card.LastName);
                    break;

                case "Address":
                    results = SearchField(card => card.Address);
                    break;

                case "License Number":
                    results = SearchField(card => card.LIC);
                    break;

                case "D.L. Number":
                    results = SearchField(card => card.DD);
                    break;

                case "Status":
                    // The search text names a status (OK, Accepted, WatchList, Banned); any other
                    // text is searched in every field.
                    results = Enum.TryParse(SearchText, true, out IDStatus status) && Enum.IsDefined(status)
                        ? SearchUtility.SearchIDCards(string.Empty, PelneBex.SortOption.Ascending, (int)status)
                        : SearchUtility.SearchIDCards(SearchText, PelneBex.SortOption.Ascending, -1);
                    break;

                // "Scan Type" (a card stores none) and any other text search every field.
                default:
                    results = SearchUtility.SearchIDCards(SearchText, PelneBex.SortOption.Ascending, -1);
                    break;
            }

            LoadIDCards(results);
        }

        /// <summary>
        /// The cards whose field holds the search text, in any case; every card when there is no
        /// search text.
        /// </summary>
        private List<SearchModelIDCard> SearchField(Func<SearchModelIDCard, string> field) =>
            SearchUtility.SearchIDCards(string.Empty, PelneBex.SortOption.Ascending, -1)
                .Where(card => string.IsNullOrWhiteSpace(SearchText) || (field(card) ?? string.Empty).Contains(SearchText.Trim(), StringComparison.OrdinalIgnoreCase))
                .ToList();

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

                // Reprint badge popup, while the profile editor's print switch is on.
                var isPrintEnabled = DatabaseUtility.GetSystemSettings(ASSettings.KeyPrintEnabled);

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

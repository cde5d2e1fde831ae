using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Maui.Views;

namespace WeltaTra.Core
{
    /// <summary>
    /// Shows a popup on the main page and hands back the value it closes with.
    /// </summary>
    public class PageNavigationService
    {
        public async Task<T> ShowPopupAsync<T>(Popup<T> popup)
        {
            var result = await App.MainPage.ShowPopupAsync<T>(popup);
            return result.Result;
        }
    }
}

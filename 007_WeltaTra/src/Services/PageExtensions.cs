using WeltaTra.Core;

namespace WeltaTra.Services
{
    public static class PageExtensions
    {
        /// <summary>
        /// An alert with a single OK button.
        /// </summary>
        public static Task DisplayEnhancedAlert(this Page page, string title, string msg)
        {
            return page.DisplayAlertAsync(title, msg, LanguageResourceManager.SC_OK);
        }
    }
}

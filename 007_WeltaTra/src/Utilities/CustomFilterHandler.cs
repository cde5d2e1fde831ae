using WeltaTra.Views.Popups;

namespace WeltaTra.Utilities
{
    /// <summary>
    /// Puts the custom search filters back to their defaults (after a settings reset); each method
    /// returns a line for the log.
    /// </summary>
    public static class CustomFilterHandler
    {
        /// <summary>
        /// The custom date ranges of the contact and ID searches go back to today, as at start.
        /// </summary>
        public static string UpdateDefaultSortOptionsForCustomFilters()
        {
            CustomSearchPopup.ContactStartDate = CustomSearchPopup.ContactEndDate = DateTime.Now;
            CustomSearchPopup.IDStartDate = CustomSearchPopup.IDEndDate = DateTime.Now;
            return "Custom search date ranges reset to today.";
        }

        /// <summary>
        /// No custom field filter is chosen any more, so business-card searches use all fields again.
        /// </summary>
        public static string UpdateDefaultFilterOptionsForCustomFilters()
        {
            CustomFilterPopup.ResetCustomFiltersState();
            CustomFilterPopup.SearchFilterOptions.Clear();
            SearchUtility.BizCardSearchFields = [.. SearchUtility.ContactSearchFields];
            return "Custom field filters reset to all fields.";
        }
    }
}

/*
 * Builds and maintains the ID card table for the view model. LoadIDCards turns search results into
 * IDCardModel rows in IDLists, then resets every sort arrow, applies column visibility from
 * GlobalSettings and notifies the slider thumb through ActionSingleton. SortIDs sets every
 * column's arrow except the chosen one back to neutral and renumbers the rows so each Index
 * matches its position. Sort arrows live in one property per column, written by SetSortIcon and
 * read by GetSortIcon, both keyed by an IDHeader string. Most methods catch exceptions and log
 * them through LogHandler instead of letting them reach the caller.
 */
using PelneBex;
using LanreviaLogHandler;
using WeltaTra.Constants;
using WeltaTra.BindingConverters;
using WeltaTra.Models;
using WeltaTra.Core;
using Microsoft.Maui.Controls;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace WeltaTra.ViewModels
{
    public partial class IDViewModel : INotifyPropertyChanged
    {
        #region Filter Item Selection

        /// <summary>
        /// Selects the filter option whose Text is exactly "Default", or the first option if none
        /// matches, stores its position and then loads the print setting. The steps must run in
        /// this order because the index is taken from the item already chosen.
        /// </summary>
        private void ApplyDefaultFilter()
        {
            // An empty IDFilterPickerOptions makes the [0] fallback throw, so the catch below logs
            // it and no index or print setting is applied.
            try
            {
                // Selecting Default Item
                FilterSelectedItem = IDFilterPickerOptions.Where(option => option.Text == "Default").FirstOrDefault() ?? IDFilterPickerOptions[0];

                // IndexOf finds the item that was just picked from the same list, so the index
                // always agrees with FilterSelectedItem.
                SelectFilterItemIndex = IDFilterPickerOptions.IndexOf(FilterSelectedItem);

                // Runs only after both FilterSelectedItem and SelectFilterItemIndex are set.
                LoadPrintSelectedSetting();
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }

        #endregion

        #region Filter IDs

        /// <summary>
        /// Replaces the contents of IDLists with one IDCardModel per search result, keeping the
        /// input order. It then updates the total, resets the sort arrows, applies column
        /// visibility and signals the slider thumb.
        /// </summary>
        private void LoadIDCards(List<SearchModelIDCard> data)
        {
            try
            {
                // The list is cleared before anything can fail, so an exception during the loop
                // leaves only the rows added so far. A null data argument throws at the foreach
                // and leaves the list empty, with TotalIDLists unchanged.
                IDLists.Clear();

                // Gives each row its position as Index, starting at 0, so a 3-item input yields
                // indexes 0, 1 and 2.
                int index = 0;

                foreach (var item in data)
                {
                    // Status and BanDuration arrive as text. For example, "2" becomes (IDStatus)2,
                    // while null or non-numeric text becomes 0. A number with no named enum member
                    // is still cast without any check.
                    var model = new IDCardModel
                    {
                        Index = index,
                        FirstName = item.FirstName,
                        LastName = item.LastName,
                        Status = int.TryParse(item.Status, out int parsedStatusValue) ? (IDStatus)parsedStatusValue : 0,
                        DOB = item.DOB,
                        Address = item.Address,
                        State = item.State,
                        Zip = item.Zip,
                        LIC = item.LIC,
                        Expiration = item.Expiration,
                        PathFront = item.FullIDImageFrontPath,
                        PathBack = item.FullIDImageBackPath,
                        PathPortrait = item.PortraitImagePath,
                        Height = item.Height,
                        Weight = item.Weight,
                        Eyes = item.Eyes,
                       
                        Class = item.Class,
                        ClassEnd = item.ClassEnd,
                        Rest = item.Rest,
                        Iss = item.Iss,
                        City = item.City,
                        DD = item.DD,
                        Scans = item.Scans,
                        Incidents = item.Incidents,
                        

                        ReasonForBan = item.ReasonForBan,

                        BanDuration = int.TryParse(item.BanDuration, out int banDurationValue)
                                        ? (BanDuration)banDurationValue
                                        : 0,

                        LastVisit = item.LastVisit,
                        CreatedDate = item.CreatedDate,
                        AdditionalNotes = item.AdditionalNotes,
                        CustomAlertMessage = item.CustomAlertMessage
                    };

                    // Sex is assigned after the initializer: a Gender number (CSV import) or name (a
                    // scanned card, any case) is read, and unparsable input gives (Gender)0.
                    model.Sex = Enum.TryParse(item.Sex, true, out Gender sexValue) ? sexValue : (Gender)0;

                    IDLists.Add(model);
                    // Index is incremented only after Add, so each row's Index equals its position
                    // in IDLists.
                    index++;
                }

                // TotalIDLists is recomputed only here and in RefreshIDIndexes. If the loop
                // throws, it keeps its earlier value.
                TotalIDLists = IDLists.Count();

                // Passing null takes the branch that sets all 21 column arrows to neutral, because
                // freshly loaded data has no active sort.
                ResetSortIconsExcept(null);

                // Column visibility is reapplied on every load, so a changed GlobalSettings value
                // takes effect on the next load.
                ApplyHeaderVisibility();

                // The second argument is true here and false in RefreshIDIndexes. This lets the
                // slider handler tell a full reload apart from a renumbering.
                ActionSingleton.Instance.UpdateIDCollectionViewSliderThumbAction.Invoke(false, true);
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }

        #endregion

        #region IDHeaderVisibilityHandled

        /// <summary>
        /// Copies the fifteen column flags from GlobalSettings.IDHeaderVisibilitySettings into the
        /// matching Is…Visible properties. FirstName, LastName, DOB, Status and the image columns
        /// have no flag here.
        /// </summary>
        private void ApplyHeaderVisibility()
        {
            try
            {
                var IDHeaderVisibilitySettings = GlobalSettings.IDHeaderVisibilitySettings;

                // When no settings object exists, every visibility property keeps its current
                // value instead of being reset.
                if (IDHeaderVisibilitySettings != null)
                {
                    IsAddressVisible = IDHeaderVisibilitySettings.Address;
                    IsHeightVisible = IDHeaderVisibilitySettings.Height;
                    IsStateVisible = IDHeaderVisibilitySettings.State;
                    IsZipVisible = IDHeaderVisibilitySettings.Zip;
                    IsWeightVisible = IDHeaderVisibilitySettings.Weight;
                    IsEyesVisible = IDHeaderVisibilitySettings.Eyes;
                    IsExpirationVisible = IDHeaderVisibilitySettings.Expiration;
                    IsClassVisible = IDHeaderVisibilitySettings.Class;
                    IsSexVisible = IDHeaderVisibilitySettings.Sex;
                    IsDDVisible = IDHeaderVisibilitySettings.DD;
                    IsClassEndVisible = IDHeaderVisibilitySettings.ClassEnd;
                    IsRestVisible = IDHeaderVisibilitySettings.Rest;
                    IsCityVisible = IDHeaderVisibilitySettings.City;
                    IsLICVisible = IDHeaderVisibilitySettings.LIC;
                    IsIssVisible = IDHeaderVisibilitySettings.Iss;
                }

            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }

        #endregion

        #region Icon Arrow for Sorting

        /// <summary>
        /// Sets every known column's arrow to neutral except the one named by currentHeader. That
        /// arrow is left exactly as it was.
        /// </summary>
        private void ResetSortIconsExcept(string currentHeader)
        {
            // This list decides which columns can be reset. A column missing from it keeps its
            // arrow through every reset.
            List<string> Headers = new List<string>()
            {
                IDHeader.FirstName,
                IDHeader.LastName,
                IDHeader.DOB,
                IDHeader.Status,
                IDHeader.Address,
                IDHeader.City,
                IDHeader.State,
                IDHeader.Zip,
                IDHeader.LIC,
                IDHeader.Expiration,
                IDHeader.Portrait,
                IDHeader.FullIDImage,
                IDHeader.Sex,
                IDHeader.Height,
                IDHeader.Weight,
                IDHeader.Eyes,
                IDHeader.Class,
                IDHeader.ClassEnd,
                IDHeader.Rest,
                IDHeader.Iss,
                IDHeader.DD
            };

            // A null, empty or whitespace header resets all 21 columns. A header not in the list
            // also resets all 21, because no entry equals it.
            if (!string.IsNullOrWhiteSpace(currentHeader))
            {
                foreach (var header in Headers)
                {
                    // The comparison is an ordinal, case-sensitive string comparison. For example,
                    // passing IDHeader.LastName leaves LastNameSortIcon untouched and sets the
                    // other 20 to neutral.
                    if (header != currentHeader)
                    {
                        SetSortIcon(header, IDUIConstants.Sort_Neutral_Icon);
                    }
                }
            }
            else
            {
                foreach (var header in Headers)
                {
                    SetSortIcon(header, IDUIConstants.Sort_Neutral_Icon);
                }
            }
        }

        /// <summary>
        /// Routes an icon to the property for the given header string, and the first matching check
        /// wins. An unknown header changes nothing, and a null header throws on Equals.
        /// </summary>
        private void SetSortIcon(string currentHeader, string icon)
        {
            if (currentHeader.Equals(IDHeader.FirstName))
            {
                FirstNameSortIcon = icon;
                return;
            }

            if (currentHeader.Equals(IDHeader.LastName))
            {
                LastNameSortIcon = icon;
                return;
            }

            if (currentHeader.Equals(IDHeader.DOB))
            {
                DOBSortIcon = icon;
                return;
            }

            if (currentHeader.Equals(IDHeader.Status))
            {
                StatusSortIcon = icon;
                return;
            }

            if (currentHeader.Equals(IDHeader.Address))
            {
                AddressSortIcon = icon;
                return;
            }

            if (currentHeader.Equals(IDHeader.City))
            {
                CitySortIcon = icon;
                return;
            }

            if (currentHeader.Equals(IDHeader.State))
            {
                StateSortIcon = icon;
                return;
            }

            if (currentHeader.Equals(IDHeader.Zip))
            {
                ZipSortIcon = icon;
                return;
            }

            if (currentHeader.Equals(IDHeader.LIC))
            {
                LICSortIcon = icon;
                return;
            }

            if (currentHeader.Equals(IDHeader.Expiration))
            {
                ExpirationSortIcon = icon;
                return;
            }

            if (currentHeader.Equals(IDHeader.Portrait))
            {
                PortraitSortIcon = icon;
                return;
            }

            if (currentHeader.Equals(IDHeader.FullIDImage))
            {
                FullIDImageSortIcon = icon;
                return;
            }

            if (currentHeader.Equals(IDHeader.Sex))
            {
                SexSortIcon = icon;
                return;
            }

            if (currentHeader.Equals(IDHeader.Height))
            {
                HeightSortIcon = icon;
                return;
            }

            if (currentHeader.Equals(IDHeader.Weight))
            {
                WeightSortIcon = icon;
                return;
            }

            if (currentHeader.Equals(IDHeader.Eyes))
            {
                EyesSortIcon = icon;
                return;
            }

            if (currentHeader.Equals(IDHeader.Class))
            {
                ClassSortIcon = icon;
                return;
            }

            if (currentHeader.Equals(IDHeader.ClassEnd))
            {
                ClassEndSortIcon = icon;
                return;
            }

            if (currentHeader.Equals(IDHeader.Rest))
            {
                RestSortIcon = icon;
                return;
            }

            if (currentHeader.Equals(IDHeader.Iss))
            {
                IssSortIcon = icon;
                return;
            }

            if (currentHeader.Equals(IDHeader.DD))
            {
                DDSortIcon = icon;
                return;
            }

        }

        #endregion

        #region Assign Index for IDs

        /// <summary>
        /// Rewrites each row's Index to its current position. For example, after rows are reordered
        /// to B, A, C they get indexes 0, 1 and 2 in that order.
        /// </summary>
        private void RefreshIDIndexes()
        {
            int IDIndex = 0;
            // Count is read on each pass, so the loop always covers the whole current list.
            while (IDIndex < IDLists.Count)
            {
                IDLists[IDIndex].Index = IDIndex;
                IDIndex++;
            }

            // Send action for if any change happened, update the slider thumb. 
            ActionSingleton.Instance.UpdateIDCollectionViewSliderThumbAction.Invoke(false, false);


            // The total is set after renumbering, so it matches the list the slider was just told
            // about.
            TotalIDLists = IDLists.Count();

        }

        #endregion

        #region SortIDs

        /// <summary>
        /// Runs synchronously and returns an already completed task. The shown body does not
        /// reorder IDLists; it resets the arrows of the other columns and then renumbers the rows.
        /// Exceptions are logged rather than placed in the returned task.
        /// </summary>
        public Task SortIDs(string sortKey)
        {
            try
            {
                // Assign Icons
                ResetSortIconsExcept(sortKey);

                // Assign Index for Sorting
                RefreshIDIndexes();
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }

            return Task.CompletedTask;
        }

        #endregion

        #region Get Sort Icon

        /// <summary>
        /// Returns the current arrow for a header, using the same header-to-property mapping as
        /// SetSortIcon. A header that matches no column returns Sort_UP_Arrow, and a null header
        /// throws on Equals.
        /// </summary>
        private string GetSortIcon(string currentHeader)
        {
            // This default is returned only when none of the checks below match.
            string iconName = IDUIConstants.Sort_UP_Arrow;

            if (currentHeader.Equals(IDHeader.FirstName))
            {
                iconName = FirstNameSortIcon;
                return iconName;
            }

            if (currentHeader.Equals(IDHeader.LastName))
            {
                iconName = LastNameSortIcon;
                return iconName;
            }

            if (currentHeader.Equals(IDHeader.Status))
            {
                iconName = StatusSortIcon;
                return iconName;
            }

            if (currentHeader.Equals(IDHeader.DOB))
            {
                iconName = DOBSortIcon;
                return iconName;
            }

            if (currentHeader.Equals(IDHeader.Address))
            {
                iconName = AddressSortIcon;
                return iconName;
            }

            if (currentHeader.Equals(IDHeader.City))
            {
                iconName = CitySortIcon;
                return iconName;
            }

            if (currentHeader.Equals(IDHeader.State))
            {
                iconName = StateSortIcon;
                return iconName;
            }

            if (currentHeader.Equals(IDHeader.Zip))
            {
                iconName = ZipSortIcon;
                return iconName;
            }

            if (currentHeader.Equals(IDHeader.LIC))
            {
                iconName = LICSortIcon;
                return iconName;
            }

            if (currentHeader.Equals(IDHeader.Expiration))
            {
                iconName = ExpirationSortIcon;
                return iconName;
            }

            if (currentHeader.Equals(IDHeader.Portrait))
            {
                iconName = PortraitSortIcon;
                return iconName;
            }

            if (currentHeader.Equals(IDHeader.FullIDImage))
            {
                iconName = FullIDImageSortIcon;
                return iconName;
            }

            if (currentHeader.Equals(IDHeader.Sex))
            {
                iconName = SexSortIcon;
                return iconName;
            }

            if (currentHeader.Equals(IDHeader.Height))
            {
                iconName = HeightSortIcon;
                return iconName;
            }

            if (currentHeader.Equals(IDHeader.Weight))
            {
                iconName = WeightSortIcon;
                return iconName;
            }

            if (currentHeader.Equals(IDHeader.Eyes))
            {
                iconName = EyesSortIcon;
                return iconName;
            }

            if (currentHeader.Equals(IDHeader.Class))
            {
                iconName = ClassSortIcon;
                return iconName;
            }

            if (currentHeader.Equals(IDHeader.ClassEnd))
            {
                iconName = ClassEndSortIcon;
                return iconName;
            }

            if (currentHeader.Equals(IDHeader.Rest))
            {
                iconName = RestSortIcon;
                return iconName;
            }

            if (currentHeader.Equals(IDHeader.Iss))
            {
                iconName = IssSortIcon;
                return iconName;
            }

            if (currentHeader.Equals(IDHeader.DD))
            {
                iconName = DDSortIcon;
                return iconName;
            }

            return iconName;
        }

        #endregion

        #region Commands

        // Export IDs
        public ICommand ExportIDsCommand
        {
            get
            {
                // Each read of the property builds a new Command instance, as do the commands
                // below.
                return new Command(ExportCsvAsync);
            }
        }

        // Export ID Log
        public ICommand ExportIdLogCommand
        {
            get
            {
                return new Command(OpenFolder);
            }
        }

        // Import IDs
        public ICommand ImportIDsCommand
        {
            get
            {
                // Passes this view model as the sender and EventArgs.Empty, so the click-style
                // handler can be reached from a binding.
                return new Command(() => ImportCsv_Clicked(this, EventArgs.Empty));
            }
        }

        // ID Search Command
        public ICommand IDsSearchCommand => new Command(SearchCards);

        // ID Filter Item Select Command
        public ICommand FilterItemSelectCommand => new Command<object>(ReloadOnSearch);

        // Sort IDs Command
        public ICommand SortIDCommand => new Command<object>(async sortKey => await HandleSortGroup(sortKey as string));

        // Export To CSV from Pop-up
        public ICommand ExportToCSVCommand => new Command<object>(sender => OpenFolder_Clicked(sender, EventArgs.Empty));

        // History
        public ICommand EditIdCommand => new Command<object>(RemoveSelectedCardsAsync);
        /// <summary>
        /// The command parameter is passed on as the sender, with EventArgs.Empty as the event
        /// arguments.
        /// </summary>
        public ICommand UpdateIdStatusCommand => new Command<object>(sender => OpenExportFolder_Clicked(sender, EventArgs.Empty));

        #endregion


    }
}

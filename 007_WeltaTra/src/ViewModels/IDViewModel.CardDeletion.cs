/*
 * Handles the card actions of the ID view model: deleting cards after confirmation, passing cards
 * to the edit flow, exporting the list to CSV, reloading cards on the main thread and hiding the
 * detail panel. The delete and edit handlers read the card bound to the tapped view, but they act
 * on every checked card in IDLists when any is checked and fall back to the tapped card otherwise.
 * Deletion removes the cards from IDLists, maps them to SearchModelIDCard records for
 * SearchUtility, then resets the header checkbox, indexes and slider thumb. The delete and edit
 * handlers catch and log errors, since async void methods cannot pass them to a caller.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using WeltaTra.BindingConverters;
using WeltaTra.Constants;
using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.Utilities;
using WeltaTra.Views.Popups;
using PelneBex;
using LanreviaLogHandler;
using CommunityToolkit.Maui.Storage;

namespace WeltaTra.ViewModels
{
    /// <summary>
    /// Represents the ID view model.
    /// </summary>
    public partial class IDViewModel : INotifyPropertyChanged
    {
        #region Private methods

        /// <summary>
        /// Loads the ID cards.
        /// </summary>
        private async void LoadIDCardsAsync()
        {
            // LoadIdCards runs through MainThread so that IDLists, which the view binds to, is
            // changed on the UI thread; being async void, callers cannot await the reload.
            await MainThread.InvokeOnMainThreadAsync(LoadIdCards);
        }

        /// <summary>
        /// Asks for confirmation and deletes the checked ID cards, or the card of the sender when none is checked.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        private async void ConfirmAndDeleteAsync(object sender)
        {
            try
            {
                // The action starts only for a View whose BindingContext is an IDCardModel; any
                // other sender does nothing.
                if (sender is View sendersButton && sendersButton.BindingContext is IDCardModel model)
                {
                    // Deletion goes ahead only when the confirmation returns 1; any other answer
                    // leaves the list untouched.
                    if (model is not null && await UIUtility.ShowMessage
                        (LanguageResourceManager.MSG_CONTACT_DELETE, MessageType.Confirmation) is 1)
                    {
                        // Checked cards win over the tapped card: with three cards checked and a
                        // fourth tapped, only the three checked ones are deleted. ToList copies
                        // the selection first, so removing items from IDLists in the loop does not
                        // alter the sequence being enumerated.
                        List<IDCardModel>? idCards = IDLists.Where(x => x.IsSelected).ToList();
                        if (idCards is not null && idCards.Count > 0)
                        {
                            foreach (var item in idCards)
                            {
                                IDLists.Remove(item);
                            }
                        }
                        else
                        {
                            // With nothing checked, the tapped card becomes a one-item list, so
                            // the mapping below treats both cases the same way.
                            idCards = [model];
                            IDLists.Remove(model);
                        }
                        // Status and BanDuration are stored as their integer value in text, so an
                        // enum member with value 2 becomes "2".
                        List<SearchModelIDCard> scanDatas = [];
                        foreach (var model1 in idCards)
                        {
                            scanDatas.Add(new()
                            {
                                FirstName = model1.FirstName,
                                LastName = model1.LastName,
                                Status = ((int)model1.Status).ToString(),
                                DOB = model1.DOB,
                                Address = model1.Address,
                                State = model1.State,
                                Zip = model1.Zip,
                                LIC = model1.LIC,
                                Expiration = model1.Expiration,
                                FullIDImageFrontPath = model1.PathFront,
                                FullIDImageBackPath = model1.PathBack,
                                PortraitImagePath = model1.PathPortrait,
                                Height = model1.Height,
                                Weight = model1.Weight,
                                Eyes = model1.Eyes,
                                Class = model1.Class,
                                ClassEnd = model1.ClassEnd,
                                Rest = model1.Rest,
                                Iss = model1.Iss,
                                City = model1.City,
                                DD = model1.DD,
                                Scans = model1.Scans,
                                Incidents = model1.Incidents,
                                ReasonForBan = model1.ReasonForBan,
                                BanDuration = ((int)model1.BanDuration).ToString(),
                                LastVisit = model1.LastVisit,
                                CreatedDate = model1.CreatedDate,
                            });
                        }
                        // The cards are already gone from IDLists at this point; if this call
                        // throws, they stay removed from the view and the error is only logged.
                        SearchUtility.DeleteIDCards(scanDatas);
                        // Clearing the header checkbox, renumbering the remaining cards and
                        // updating the slider thumb bring the view in line with the shorter list.
                        IsCheckedHeader = false;
                        RefreshIDIndexes();
                        ActionSingleton.Instance.UpdateIDCollectionViewSliderThumbAction.Invoke(false, false);
                    }
                }
            }
            catch(Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }

        /// <summary>
        /// Saves the checked ID cards, or the card of the sender when none is checked.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        private async void RemoveSelectedCardsAsync(object sender)
        {
            try
            {
                if (sender is View sendersButton && sendersButton.BindingContext is IDCardModel model)
                {
                    if (model is not null)
                    {
                        // The selection rule matches deletion: the checked cards, or else the
                        // tapped card alone, go to EditIDCards, and nothing is removed here.
                        List<IDCardModel>? idCards = IDLists.Where(x => x.IsSelected).ToList();
                        if (idCards is not null && idCards.Count > 0)
                        {
                            await EditIDCards(idCards);
                        }
                        else
                        {
                            await EditIDCards([model]);
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }

        /// <summary>
        /// Exports the ID list to a csv file.
        /// </summary>
        private async void ExportCsvAsync()
        {
            // An empty list shows no save dialog and exports nothing.
            if (IDLists.Any())
            {
                // The date is formatted month-day-year without leading zeros.
                string fileName = $"IDScanList [{DateTime.Now:M-d-yyyy}].csv";
                string data = GlobalUtility.GetRootFolderPath(string.Empty);
                // The dialog saves an empty stream, which creates the file at the chosen path;
                // _csvService then writes the CSV content to that path.
                var result = await FileSaver.Default.SaveAsync(data, fileName, new MemoryStream());
                if(result.IsSuccessful)
                {
                    if(string.IsNullOrEmpty(result.FilePath) is false)
                    {
                        if (_csvService.CreateNewIDCsv(result.FilePath, [.. IDLists]) is true)
                        {
                            LogHandler.LogInfo("Exporting IDCards was successful.");
                        }
                        // A successful save with a path returns here whether or not the CSV write
                        // succeeded, so the exception check below runs only for a cancelled or
                        // failed save.
                        return;
                    }
                }
                if(result.Exception is not null)
                {
                    LogHandler.LogError(result.Exception);
                }
            }
        }

        /// <summary>
        /// Hides the detail panel.
        /// </summary>
        private void HideDetailPanel()
        {
            IsDetailPanelVisible = false;
        }

        #endregion
    }
}

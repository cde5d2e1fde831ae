/*
 * Event handlers for a popup that steps through the Cards list one record at a time. Back and Next
 * validate the form, may ask a duplicate question, write the form back into the current card, then
 * move CurrentIndex within ContactCount and reload that card. Save turns the form into vCard text,
 * renders it as a QR bitmap, writes a JPEG under the user profile folder and opens it. All
 * handlers share CurrentIndex, Cards and OperationType, and log exceptions instead of letting them
 * escape.
 */
using LanreviaLogHandler;
using RalbeNor;
using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.Utilities;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.ApplicationModel;

namespace WeltaTra.Views.Popups;

public partial class AddContactPopup : Popup
{
    #region Commands
    async void OnBtnBackClicked(object sender, EventArgs e)
    {
        try
        {
            // Old highlights are cleared first, so after validation only the fields that are still
            // invalid stay marked.
            ResetFieldBorders();

            // A disabled button or an invalid form stops here, so the current card is neither
            // written back nor left.
            if (!btnBack.IsEnabled || !IsFormValid())
            {
                HighlightInvalidFields();
                return;
            }

            var model = Cards[CurrentIndex];
            if (model == null)
                return;

            // With a default OperationType, the duplicate question is asked only while the card's
            // CardOperationType is None, so a card is asked about at most once.
            if (OperationType == default)
            {
                if (model.CardOperationType == CardOperationType.None)
                {
                    var operation = await ShowDuplicateDialogAsync();
                    // Cancel re-runs InitializeAsync and returns, so no index change happens.
                    if (operation == CardOperationType.Cancel)
                    {
                        await InitializeAsync();
                        return;
                    }
                    model.CardOperationType = operation;
                }
                // This branch passes empty strings for both paths, the id and the timestamp.
                model.BizCardContactModel = BuildContactModel(string.Empty, string.Empty, "", "");
            }
            else
            {
                // This branch carries over the stored paths, id and timestamp so that rebuilding
                // from the form does not drop them; a null model gives empty values.
                model.BizCardContactModel = BuildContactModel(
                    model.BizCardContactModel?.PathFront ?? string.Empty,
                    model.BizCardContactModel?.PathBack ?? string.Empty,
                    model.BizCardContactModel?.Id ?? string.Empty,
                    model.BizCardContactModel?.CreatedTimeStamp ?? string.Empty);
            }

            // At CurrentIndex 0 the target is -1, so the card is saved but the view stays where it
            // is.
            if (CurrentIndex - 1 >= 0 && CurrentIndex - 1 < ContactCount)
            {
                CurrentIndex = CurrentIndex - 1;

                ProcessingIndicator.IsRunning = true;
                ProcessingIndicator.IsVisible = true;

                // The one-millisecond delay yields so that the indicator can appear before the
                // load starts.
                await Task.Delay(1);
                await LoadContactAsync(CurrentIndex);

                ProcessingIndicator.IsVisible = false;
                ProcessingIndicator.IsRunning = false;
            }
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }
    }

    async void OnBtnNextClicked(object sender, EventArgs e)
    {
        try
        {
            ResetFieldBorders();

            if (!btnNext.IsEnabled || !IsFormValid())
            {
                HighlightInvalidFields();
                return;
            }

            var model = Cards[CurrentIndex];
            if (model == null)
                return;

            if (OperationType == default)
            {
                if (model.CardOperationType == CardOperationType.None)
                {
                    var operation = await ShowDuplicateDialogAsync();
                    if (operation == CardOperationType.Cancel)
                    {
                        await InitializeAsync();
                        return;
                    }
                    model.CardOperationType = operation;
                }
                model.BizCardContactModel = BuildContactModel(string.Empty, string.Empty, "", "");
            }
            else
            {
                model.BizCardContactModel = BuildContactModel(
                    model.BizCardContactModel?.PathFront ?? string.Empty,
                    model.BizCardContactModel?.PathBack ?? string.Empty,
                    model.BizCardContactModel?.Id ?? string.Empty,
                    model.BizCardContactModel?.CreatedTimeStamp ?? string.Empty);
            }

            // With ContactCount 3 and CurrentIndex 2, the target 3 fails the check, so the last
            // card is saved but not left.
            if (CurrentIndex + 1 >= 0 && CurrentIndex + 1 < ContactCount)
            {
                CurrentIndex = CurrentIndex + 1;

                ProcessingIndicator.IsRunning = true;
                ProcessingIndicator.IsVisible = true;
                // This label is shown only during the load and is cleared right after it.
                lbl_file_process.Text = LanguageResourceManager.LBL_IMAGE_PROCESS;

                await Task.Delay(1);
                await LoadContactAsync(CurrentIndex);

                lbl_file_process.Text = string.Empty;
                ProcessingIndicator.IsVisible = false;
                ProcessingIndicator.IsRunning = false;
            }
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }
    }

    async void OnAutoScanClicked(object sender, EventArgs e)
    {
        await InitializeAsync();
    }

    async void OnBtnSaveClicked(object sender, EventArgs e)
    {
        try
        {
            // The share button's enabled state also gates saving.
            if (!ShareButton.IsEnabled)
                return;

            string strFileName;
            string strTargetLocation;
            DateTime dateTime;

            strTargetLocation = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), StringResources.Lookup(8354));

            dateTime = DateTime.UtcNow;
            var strDate = dateTime.ToString(StringResources.Lookup(8371));
            // The name is built from the first name, a separator, the last name, a separator, the
            // UTC date and a suffix.
            strFileName = $"{FirstNameEntry.Text}{StringResources.Lookup(8380)}{LastNameEntry.Text}{StringResources.Lookup(8380)}{strDate}{StringResources.Lookup(8382)}";
            var strFileFullPath = Path.Combine(strTargetLocation, strFileName);

            var vCardText = BuildVCardText();
            var bitmap = App.GetService<BusinessCardReader>().GeneratevCardQRCode(vCardText);
            // This call comes before the image is written, so it has already run even if the save
            // then fails.
            GlobalSettings.ZohoService.UpdateVCardQRCode(1);
            await FileUtility.SaveImage(bitmap, FileType.JPEG, 1, strFileFullPath, false, null);

            // The file is opened only if it exists, so a save that wrote nothing launches nothing.
            if (File.Exists(strFileFullPath))
            {
                await Launcher.Default.OpenAsync(new Uri(strFileFullPath));
            }
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }
    }
    #endregion
}

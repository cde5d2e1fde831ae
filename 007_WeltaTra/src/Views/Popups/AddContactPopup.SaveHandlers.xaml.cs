/*
 * Saves, pages through and discards scanned business-card contacts in a popup. A save click is
 * blocked while IsSaving is set, validates the form when there is an active profile, and then
 * either applies a new card or adds to an existing contact in update mode. A new card may first
 * prompt for a duplicate decision, which the shared DuplicateDecision task delivers. Discarding
 * removes the current card from Cards, moves CurrentIndex and reloads a neighbouring card, closing
 * the popup when only one card is left.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;
using LanreviaLogHandler;
using WeltaTra.BindingConverters;
using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.Utilities;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Primitives;
using SkiaSharp;
using SkiaSharp.Views.Maui;
using ZalteTor;
using static WeltaTra.Core.GlobalSettings;
using static WeltaTra.Constants.RegexConstants;
using WeltaTra.Constants;

namespace WeltaTra.Views.Popups;

public partial class AddContactPopup : Popup, INotifyPropertyChanged
{
    #region Event Handlers

    private async void SaveContactMenuBarItem_Clicked(object sender, EventArgs e)
    {
        // IsSaving stops a second click while a save is still being awaited; it is reset after the
        // catch, so an exception does not leave saving blocked.
        if (IsSaving) return;
        IsSaving = true;

        try
        {
            // Borders are cleared first so that only the fields failing this attempt end up
            // highlighted.
            ResetFieldBorders();
            var profile = GlobalSettings.ActiveProfile;

            // With no active profile, nothing is saved and no message is shown.
            if (profile != null)
            {
                if (IsFormValid())
                {
                    btnSaveContact.IsEnabled = false;
                    await SaveProfileAsync(profile);
                }
                else
                {
                    HighlightInvalidFields();
                }
            }
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }

        IsSaving = false;
    }

    #endregion

    #region Private Methods
    private async Task SaveProfileAsync(QualaNor.Profile ActiveProfile)
    {
        if (OperationType == CRUDType.Create)
        {
            var bizCard = Cards[CurrentIndex];

            // Only a card with no decision yet is prompted, so revisiting a card keeps its earlier
            // choice.
            if (bizCard.CardOperationType == CardOperationType.None)
            {
                bizCard.CardOperationType = await ShowDuplicateDialogAsync();
            }

            ApplyProfileAsync(ActiveProfile);
        }
        else if (OperationType == CRUDType.Update)
        {
            AddToContactClicked(ActiveProfile.ProfileId);
        }
    }

    private async Task<CardOperationType> ShowDuplicateDialogAsync()
    {
        try
        {
            // A fresh source on each call keeps an earlier decision from being reused; the
            // awaiting save resumes only once a result is set.
            DuplicateDecision = new TaskCompletionSource<CardOperationType>();

            if (OperationType == CRUDType.Create)
            {
                // Duplicates are checked only by the email text in AddressEntry; when one is
                // found, the task stays pending after the duplicate popup is made visible.
                if (SearchUtility.IsBizCardDuplicateByEmail(AddressEntry.Text))
                {
                    lblDuplicateMessage.Text = string.Format(LanguageResourceManager.MSG_CONTACT_DUPLICATE, AddressEntry.Text);
                    IsDuplicatePopupVisible = true;
                }
                else
                {
                    DuplicateDecision.SetResult(CardOperationType.None);
                }
            }
            else
            {
                DuplicateDecision.SetResult(CardOperationType.None);
            }
        }
        catch (Exception ex)
        {
            // Setting None on error keeps the awaiting save from waiting forever.
            DuplicateDecision.SetResult(CardOperationType.None);
            LogHandler.LogError(ex);
        }

        return await DuplicateDecision.Task;
    }

    private async Task LoadContactAsync(int index)
    {
        try
        {
            // An index at or past ContactCount loads nothing, but the button states below are
            // still updated.
            if (index < ContactCount)
            {
                var bizCard = Cards[index];
                SKBitmap? firstImage = bizCard.FrontImage != null ? bizCard.FrontImage : null;
                SKBitmap? secondImage = bizCard.BackImage != null ? bizCard.BackImage : null;
                // Shown 1-based: with index 0 of 3 cards, the values passed are 1 and 3.
                lblPaginateCount.Text = string.Format(LanguageResourceManager.GetString("BusinessCardPagination"), index + 1, ContactCount);
                if (bizCard != null)
                {
                    List<SKBitmap> images = new List<SKBitmap>();
                    if (firstImage != null) images.Add(firstImage);
                    if (secondImage != null) images.Add(secondImage);

                    // Card data is read from the images once and cached on the card for later
                    // visits.
                    if (bizCard.BizCardContactModel == null)
                    {
                        bizCard.BizCardContactModel = await GlobalUtility.ReadBizCardData(images);
                    }
                }

                RefreshBusinessCardContactForm(firstImage, secondImage, bizCard?.BizCardContactModel);
            }

            // Save is enabled for a single card or on the last card; the other branches leave it
            // unchanged.
            if (ContactCount == 1)
            {
                btnNext.IsEnabled = false;
                btnPrevious.IsEnabled = false;
                btnSaveContact.IsEnabled = true;
            }
            else if (index <= 0)
            {
                ((Microsoft.Maui.Controls.VisualElement)btnPrevious).IsEnabled = false;
                ((Microsoft.Maui.Controls.VisualElement)btnNext).IsEnabled = true;
            }
            else if (index >= ContactCount - 1)
            {
                ((Microsoft.Maui.Controls.VisualElement)btnNext).IsEnabled = false;
                ((Microsoft.Maui.Controls.VisualElement)btnPrevious).IsEnabled = true;
                btnSaveContact.IsEnabled = true;
            }
            else
            {
                ((Microsoft.Maui.Controls.VisualElement)btnPrevious).IsEnabled = true;
                ((Microsoft.Maui.Controls.VisualElement)btnNext).IsEnabled = true;
            }
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }
    }

    private async Task DiscardChanges()
    {
        try
        {
            if (ContactCount == 1)
            {
                if (OperationType == CRUDType.Create)
                {
                    bool settingEnabled;
                    // The discard action runs when the setting is missing, unparsable or true;
                    // only an explicit false skips it.
                    if (!bool.TryParse(QualaNor.DatabaseUtility.GetSystemSettings(SaveImageWithContact), out settingEnabled) || settingEnabled)
                    {
                        var discardAction = ActionSingleton.Instance.DiscardContactAction;
                        if (discardAction != null)
                        {
                            discardAction();
                        }
                    }
                }

                await CloseAsync();
                return;
            }

            // With 3 cards and index 2, the count becomes 2, card 2 is removed, the index equals
            // the count, and it steps back to 1.
            ContactCount--;

            imgLoadingIndicator.IsVisible = true;
            imgLoadingIndicator.IsRunning = true;
            // The short delay yields so the indicator can appear before the reload.
            await Task.Delay(1);

            Cards.RemoveAt(CurrentIndex);

            if (CurrentIndex == ContactCount)
                CurrentIndex--;

            // Keeps LoadContactAsync from running with a negative index.
            if (CurrentIndex >= 0)
            {
                await LoadContactAsync(CurrentIndex);
            }

            imgLoadingIndicator.IsVisible = false;
            imgLoadingIndicator.IsRunning = false;
        }
        catch
        {
            // The exception is not logged here; only the indicator is hidden.
            imgLoadingIndicator.IsVisible = false;
            imgLoadingIndicator.IsRunning = false;
        }
    }

    #endregion
}

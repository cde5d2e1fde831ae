/*
 * Holds a list of scanned business cards and shows the one at CurrentIndex as a card image beside
 * an editable contact form. The constructor starts InitializeAsync, and
 * RefreshBusinessCardContactForm fills the form. BuildContactModel reads the form back using the
 * same pairing of controls to properties. A front/back radio choice re-renders the stored bitmaps.
 * Validation and border helpers check and mark the required fields. Three duplicate buttons hide
 * the overlay bound to IsDuplicatePopupVisible and settle one shared TaskCompletionSource.
 */
using LanreviaLogHandler;
using WeltaTra.Models;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using SkiaSharp;
using System;
using System.Text.RegularExpressions;
using WeltaTra.Utilities;

namespace WeltaTra.Views.Popups;

public partial class AddContactPopup : CommunityToolkit.Maui.Views.Popup
{
    private List<BizCardPopupModel> Cards;
    private int CurrentIndex;
    /// <summary>
    /// Taken once from the caller's list in the constructor.
    /// </summary>
    private int ContactCount;
    private CRUDType OperationType;
    private BizCardOperationType BizCardOperationType;
    private bool IsSaving;
    /// <summary>
    /// A TaskCompletionSource completes only once, and TrySetResult returns false after that. So
    /// only the first duplicate button pressed on this instance decides the result that awaiting
    /// code receives.
    /// </summary>
    private TaskCompletionSource<CardOperationType> DuplicateDecision = new TaskCompletionSource<CardOperationType>();
    /// <summary>
    /// Kept so the front/back radio can re-encode either side without reloading the card.
    /// </summary>
    private SKBitmap? FrontBitmap;
    private SKBitmap? BackBitmap;
    // No ID images belong to a business card, so the scan options get none.
    private SKBitmap? skID1;
    private SKBitmap? skID2;
    // The same setting as the discard check on close (OnCloseClicked).
    private static string SaveImageWithContact => UserPreferences.DeleteScannedContact.GetKey();
    // Pieces name the back button and the busy indicator two ways; each pair is one control.
    private Button btnPrevious => btnBack;
    private ActivityIndicator imgLoadingIndicator => ProcessingIndicator;

    private bool isDuplicatePopupVisible;
    /// <summary>
    /// Raises PropertyChanged on every set, even when the value is unchanged, so markup bound to it
    /// shows or hides the duplicate overlay.
    /// </summary>
    public bool IsDuplicatePopupVisible
    {
        get => isDuplicatePopupVisible;
        set
        {
            isDuplicatePopupVisible = value;
            OnPropertyChanged(nameof(IsDuplicatePopupVisible));
        }
    }

    public AddContactPopup(List<BizCardPopupModel> cards, CRUDType operationType, BizCardOperationType bizCardOperationType)
    {
        InitializeComponent();
        Cards = cards;
        ContactCount = cards.Count;
        OperationType = operationType;
        BizCardOperationType = bizCardOperationType;
        // Making the popup its own binding context lets the markup bind to
        // IsDuplicatePopupVisible.
        BindingContext = this;
        // The load task is discarded, so the constructor returns before the form is filled.
        // CurrentIndex is still 0 here, so the first card is the one loaded.
        _ = InitializeAsync();
    }

    /// <summary>
    /// Loads the current card into the form again; a card already read keeps its stored model.
    /// </summary>
    private async Task InitializeAsync()
    {
        // The indicator runs only around the awaited load.
        ProcessingIndicator.IsRunning = true;
        ProcessingIndicator.IsVisible = true;
        await LoadContactAsync(CurrentIndex);
        ProcessingIndicator.IsVisible = false;
        ProcessingIndicator.IsRunning = false;
    }

    /// <summary>
    /// Shows the card's front image and fills the fields the way BuildContactModel reads them back.
    /// </summary>
    private void RefreshBusinessCardContactForm(SKBitmap? frontImage, SKBitmap? backImage, BizCardContactModel? contact)
    {
        FrontBitmap = frontImage;
        BackBitmap = backImage;
        CardImage.Source = frontImage != null ? GlobalUtility.ConvertToImageSource(frontImage) : null;
        // Fields are cleared before the null check, so a null contact leaves an empty form while
        // the image still shows.
        ClearFields();
        if (contact == null)
            return;
        // Controls and properties are paired exactly as in BuildContactModel; for example,
        // AddressEntry shows Email and NotesEditor shows Address. Changing a pairing here but not
        // there would move values between properties when the form is read back.
        FirstNameEntry.Text = contact.FirstName;
        LastNameEntry.Text = contact.LastName;
        NotesEditor.Text = contact.Address;
        PhoneEntry.Text = contact.MobilePhone;
        EmailEntry.Text = contact.OfficePhone;
        CompanyEntry.Text = contact.Company;
        AddressEntry.Text = contact.Email;
        MobileEntry.Text = contact.Fax;
        SocialEditor.Text = contact.Notes;
        WebsiteEntry.Text = contact.Website;
        TitleEntry.Text = contact.Title;
    }

    private void ApplyCardImage(bool isFront, byte[] imageBytes)
    {
        // The factory makes a new MemoryStream over the same bytes each time the source is read.
        CardImage.Source = ImageSource.FromStream(() => new MemoryStream(imageBytes));
    }

    private void OnRadioCheckedChanged(object sender, CheckedChangedEventArgs e)
    {
        // CheckedChanged also fires for the button being unchecked; only the newly checked one is
        // handled.
        if (!e.Value) return;

        if (sender is RadioButton radio)
        {
            // The value "vcfWebpage" selects the front bitmap, and any other value selects the
            // back.
            bool isFront = radio.Value.Equals("vcfWebpage");
            using var skImage = SKImage.FromBitmap(isFront ? FrontBitmap : BackBitmap);
            using var skData = skImage.Encode(SKEncodedImageFormat.Png, 100);
            byte[] imageBytes = skData.ToArray();
            // Encoding runs inside the handler; only the image source update is posted to the main
            // thread.
            MainThread.BeginInvokeOnMainThread(() => ApplyCardImage(isFront, imageBytes));
        }
    }

    private void OnFilteredTextChanged(object sender, Microsoft.Maui.Controls.TextChangedEventArgs e)
    {
        try
        {
            var entry = (Entry)sender;
            if (entry == null || entry.Text == null)
                return;

            // Spaces are removed, and the remaining text must be 0 to 30 digits. For example, "12
            // 34" becomes "1234", while "12a" brings back the previous text.
            string cleanedText = entry.Text.Replace(" ", "");

            if (!Regex.IsMatch(cleanedText, @"^\d{0,30}$"))
            {
                // Assigning Text raises this handler again. On that second pass the text already
                // matches and is unchanged, so nothing more is written.
                entry.Text = e.OldTextValue;
                return;
            }

            if (entry.Text != cleanedText)
            {
                entry.Text = cleanedText;
            }
        }
        catch (Exception ex)
        {
            // Errors, including a sender that is not an Entry, are logged instead of thrown.
            LogHandler.LogError(ex);
        }
    }

    private void ShowHiddenPanel(object sender, EventArgs e)
    {
        OverlayBorder.IsVisible = true;
    }

    private void ClearFields()
    {
        FirstNameEntry.Text = string.Empty;
        LastNameEntry.Text = string.Empty;
        CompanyEntry.Text = string.Empty;
        TitleEntry.Text = string.Empty;
        NotesEditor.Text = string.Empty;
        AddressEntry.Text = string.Empty;
        EmailEntry.Text = string.Empty;
        PhoneEntry.Text = string.Empty;
        MobileEntry.Text = string.Empty;
        WebsiteEntry.Text = string.Empty;
        SocialEditor.Text = string.Empty;
    }

    private bool IsFormValid()
    {
        // The required fields are first name, last name and AddressEntry, which holds the email
        // value under the form's pairing.
        if (string.IsNullOrWhiteSpace(FirstNameEntry.Text)
            || string.IsNullOrWhiteSpace(LastNameEntry.Text)
            || string.IsNullOrWhiteSpace(AddressEntry.Text))
        {
            return false;
        }

        // The validation behaviors are checked only after all three required fields hold text.
        if (FirstNameValidation.IsNotValid || LastNameValidation.IsNotValid)
        {
            return false;
        }

        if (!string.IsNullOrWhiteSpace(AddressEntry.Text) && AddressValidation.IsNotValid)
        {
            return false;
        }

        return true;
    }

    private void HighlightInvalidFields()
    {
        // Only the first blank field is marked, checked in the order first name, last name,
        // address. The address border also turns red when its validation fails.
        if (string.IsNullOrWhiteSpace(FirstNameEntry.Text))
        {
            FirstNameBorder.Stroke = Colors.Red;
            return;
        }

        if (string.IsNullOrWhiteSpace(LastNameEntry.Text))
        {
            LastNameBorder.Stroke = Colors.Red;
            return;
        }

        if (string.IsNullOrWhiteSpace(AddressEntry.Text) || AddressValidation.IsNotValid)
        {
            AddressBorder.Stroke = Colors.Red;
        }
    }

    private void ResetFieldBorders()
    {
        // Sets nine borders back to gray.
        FirstNameBorder.Stroke = Colors.Gray;
        LastNameBorder.Stroke = Colors.Gray;
        TitleBorder.Stroke = Colors.Gray;
        CompanyBorder.Stroke = Colors.Gray;
        NotesBorder.Stroke = Colors.Gray;
        AddressBorder.Stroke = Colors.Gray;
        EmailBorder.Stroke = Colors.Gray;
        PhoneBorder.Stroke = Colors.Gray;
        MobileBorder.Stroke = Colors.Gray;
    }

    private void OnFirstNameFocused(object sender, FocusEventArgs e)
    {
        FirstNameBorder.Stroke = Colors.Gray;
    }

    private void OnLastNameFocused(object sender, FocusEventArgs e)
    {
        LastNameBorder.Stroke = Colors.Gray;
    }

    private void OnEmailFocused(object sender, FocusEventArgs e)
    {
        // Resets AddressBorder, the border of the control that holds the email value.
        AddressBorder.Stroke = Colors.Gray;
    }

    /// <summary>
    /// Reads every form field into a new model; id and createdTimeStamp are copied exactly as
    /// passed.
    /// </summary>
    private BizCardContactModel BuildContactModel(string pathFront, string pathBack, string id = "", string createdTimeStamp = "")
    {
        return new BizCardContactModel
        {
            PathFront = pathFront,
            PathBack = pathBack,
            FirstName = FirstNameEntry.Text,
            LastName = LastNameEntry.Text,
            Address = NotesEditor.Text,
            MobilePhone = PhoneEntry.Text,
            OfficePhone = EmailEntry.Text,
            Company = CompanyEntry.Text,
            Email = AddressEntry.Text,
            Fax = MobileEntry.Text,
            Notes = SocialEditor.Text,
            Website = WebsiteEntry.Text,
            Title = TitleEntry.Text,
            CreatedTimeStamp = createdTimeStamp,
            Id = id
        };
    }

    private void OnCreateNewClicked(object sender, EventArgs e)
    {
        // Each duplicate button hides the overlay first, then tries to complete DuplicateDecision
        // with its own choice: New, Cancel or Update.
        IsDuplicatePopupVisible = false;
        DuplicateDecision.TrySetResult(CardOperationType.New);
    }

    private void OnCancelDuplicateClicked(object sender, EventArgs e)
    {
        IsDuplicatePopupVisible = false;
        DuplicateDecision.TrySetResult(CardOperationType.Cancel);
    }

    private void OnUpdateClicked(object sender, EventArgs e)
    {
        IsDuplicatePopupVisible = false;
        DuplicateDecision.TrySetResult(CardOperationType.Update);
    }
}

/*
 * Handles the popup's contact actions: saving the typed fields as a card, closing (optionally
 * discarding a scanned contact), and showing the form as a vCard 3.0 QR code. Handlers read the
 * entry controls directly and pass results to shared ActionSingleton callbacks.
 */
using LanreviaLogHandler;
using QualaNor;
using RalbeNor;
using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.Utilities;
using CommunityToolkit.Maui.Views;

namespace WeltaTra.Views.Popups;

public partial class AddContactPopup : Popup
{
    private void SaveContact()
    {
        var validItem = new BusinessCardQueue()
        {
            Name = $"{FirstNameEntry.Text?.Trim()} {LastNameEntry.Text}",
            Title = TitleEntry.Text,
            Company = CompanyEntry.Text
        };
        // The null-conditional invoke means nothing happens if no handler is registered.
        ActionSingleton.Instance.MoveCardToConfirmedListAction?.Invoke(validItem);
    }

    private void OnOverlayTapped(object? sender, EventArgs e)
    {
        OverlayBorder.IsVisible = false;
    }

    private void OnCloseClicked(object? sender, EventArgs e)
    {
        if (OperationType == CRUDType.Create)
        {
            // Discards when the setting is missing, unparsable or true; only a value that parses
            // to false, such as "False", keeps the scanned contact.
            if (!bool.TryParse(DatabaseUtility.GetSystemSettings(UserPreferences.DeleteScannedContact.GetKey()), out var result) || result)
            {
                ActionSingleton.Instance.DiscardContactAction?.Invoke();
            }
        }

        this.CloseAsync();
    }

    private void GenerateVCardQrCode(object? sender, EventArgs e)
    {
        // A failure anywhere below is logged and swallowed, so the share button and QR border stay
        // unchanged if it happens before they are set.
        try
        {
            var vCard = BuildVCardText();
            var qrCode = App.GetService<BusinessCardReader>().GeneratevCardQRCode(vCard);
            QrCodeImage.Source = GlobalUtility.ConvertToImageSource(qrCode);
            ShareButton.IsEnabled = true;
            ShareButton.Opacity = 1;
            QrCodeBorder.IsVisible = true;
            GlobalSettings.ZohoService.UpdateVCardQRCode(1);
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }
    }

    private string BuildVCardText()
    {
        // N holds last and first name with the remaining name components left empty; FN gets a
        // leading space when the first name is empty.
        List<string> vCardFields = new()
        {
            "BEGIN:VCARD",
            "VERSION:3.0",
            $"N:{LastNameEntry.Text};{FirstNameEntry.Text};;;",
            $"FN:{FirstNameEntry.Text} {LastNameEntry.Text}"
        };

        // Each optional line is added only when its text is non-blank, in this order.
        if (!string.IsNullOrWhiteSpace(EmailEntry.Text)) vCardFields.Add($"TEL;TYPE=work,voice:{EmailEntry.Text}");
        if (!string.IsNullOrWhiteSpace(AddressEntry.Text)) vCardFields.Add($"EMAIL;TYPE=work:{AddressEntry.Text}");
        if (!string.IsNullOrWhiteSpace(PhoneEntry.Text)) vCardFields.Add($"TEL;TYPE=cell:{PhoneEntry.Text}");
        if (!string.IsNullOrWhiteSpace(NotesEditor.Text)) vCardFields.Add($"ADR;TYPE=work:;;{NotesEditor.Text}");
        if (!string.IsNullOrWhiteSpace(CompanyEntry.Text)) vCardFields.Add($"ORG:{CompanyEntry.Text}");
        if (!string.IsNullOrWhiteSpace(TitleEntry.Text)) vCardFields.Add($"TITLE:{TitleEntry.Text}");
        if (!string.IsNullOrWhiteSpace(SocialEditor.Text)) vCardFields.Add($"NOTE:{SocialEditor.Text}");
        if (!string.IsNullOrWhiteSpace(WebsiteEntry.Text)) vCardFields.Add($"URL:{WebsiteEntry.Text}");

        vCardFields.Add("END:VCARD");

        // CRLF separates the lines, with none after END:VCARD.
        return string.Join("\r\n", vCardFields);
    }
}

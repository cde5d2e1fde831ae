using CommunityToolkit.Maui.Views;
using LanreviaLogHandler;
using SkiaSharp;
using SkiaSharp.Views.Maui.Controls;
using WeltaTra.Models;
using WeltaTra.Utilities;

namespace WeltaTra.Views.Popups;

/// <summary>
/// Shows one ID card's data (and, for a new scan, its images) for review. The fields edit the
/// IDCardModel directly; in Update mode Save writes the edits back to the stored card (keyed by
/// DD) in the search index.
/// </summary>
public partial class AddIDPopup : Popup
{
    private readonly IDCardModel idCard;
    private readonly CRUDType crudType;

    public AddIDPopup(IDCardModel idCard, CRUDType crudType, SKBitmap? frontImage = null, SKBitmap? backImage = null, SKBitmap? portraitImage = null)
    {
        InitializeComponent();
        this.idCard = idCard;
        this.crudType = crudType;
        BindingContext = idCard;

        pickerStatus.ItemsSource = Enum.GetNames<IDStatus>();
        pickerStatus.SelectedIndex = (int)idCard.Status;
        pickerBanDuration.ItemsSource = Enum.GetNames<BanDuration>();
        pickerBanDuration.SelectedIndex = (int)idCard.BanDuration;

        if (frontImage != null)
            imgFront.Source = (SKBitmapImageSource)frontImage;
        if (backImage != null)
            imgBack.Source = (SKBitmapImageSource)backImage;
        if (portraitImage != null)
            imgPortrait.Source = (SKBitmapImageSource)portraitImage;
    }

    /// <summary>
    /// Shows the status section (status, ban duration, reason for ban).
    /// </summary>
    public void OpenIDStatusChangePopup()
    {
        statusPanel.IsVisible = true;
    }

    /// <summary>
    /// Makes the data fields editable (true) or read-only (false).
    /// </summary>
    public void EnableEditMode(bool isEnabled)
    {
        foreach (var entry in new InputView[] { txtFirstName, txtLastName, txtDOB, txtAddress, txtCity, txtState, txtZip, txtLIC, txtExpiration, txtReasonForBan, txtAdditionalNotes })
            entry.IsReadOnly = !isEnabled;
    }

    private async void OnSaveClicked(object? sender, EventArgs e)
    {
        try
        {
            if (pickerStatus.SelectedIndex >= 0)
                idCard.Status = (IDStatus)pickerStatus.SelectedIndex;
            if (pickerBanDuration.SelectedIndex >= 0)
                idCard.BanDuration = (BanDuration)pickerBanDuration.SelectedIndex;

            if (crudType == CRUDType.Update)
            {
                var stored = SearchUtility.GetIDCardContactById(idCard.DD);
                if (stored != null)
                {
                    stored.FirstName = idCard.FirstName;
                    stored.LastName = idCard.LastName;
                    stored.DOB = idCard.DOB;
                    stored.Address = idCard.Address;
                    stored.City = idCard.City;
                    stored.State = idCard.State;
                    stored.Zip = idCard.Zip;
                    stored.LIC = idCard.LIC;
                    stored.Expiration = idCard.Expiration;
                    stored.Status = ((int)idCard.Status).ToString();
                    stored.ReasonForBan = idCard.ReasonForBan;
                    stored.BanDuration = ((int)idCard.BanDuration).ToString();
                    stored.AdditionalNotes = idCard.AdditionalNotes;
                    SearchUtility.UpdateIDCardIndexFile(stored);
                }
            }
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }
        await CloseAsync();
    }

    private async void OnCancelClicked(object? sender, EventArgs e)
    {
        await CloseAsync();
    }
}

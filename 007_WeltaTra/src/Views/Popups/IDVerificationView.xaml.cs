using System.Collections.ObjectModel;
using System.Globalization;
using CommunityToolkit.Maui.Views;
using PelneBex;
using SkiaSharp;
using SkiaSharp.Views.Maui.Controls;
using WeltaTra.BindingConverters;
using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.Utilities;

namespace WeltaTra.Views.Popups;

/// <summary>
/// Verifies the scanned ID cards while ID data retention is on (one shared instance, registered as a singleton): each
/// card's barcode is read, the holder's age is checked against the age requirement and the card's expiry against
/// today, the result (Approved, UnderAge or Expired) is shown and written to the verification log.
/// </summary>
public partial class IDVerificationView : Popup
{
    private readonly ObservableCollection<ImageSource> scannedImages = new();

    public IDVerificationView()
    {
        InitializeComponent();
        imagesCollectionView.ItemsSource = scannedImages;
        BindableLayout.SetItemsSource(resultsLayout, Entries);
    }

    /// <summary>
    /// True while the popup is shown as part of onboarding rather than after a scan.
    /// </summary>
    public bool IsOnboardingMode { get; set; }

    /// <summary>
    /// The verification results of the last scan, one a card read.
    /// </summary>
    public ObservableCollection<VerificationEntry> Entries { get; } = new();

    /// <summary>
    /// Shows the pages of a scan in place of the last scan's, verifies each card read from them and logs it.
    /// </summary>
    public async Task AddImages(List<SKBitmap> images)
    {
        var entries = await Task.Run(() => VerifyCards(images));
        await Dispatcher.DispatchAsync(() =>
        {
            scannedImages.Clear();
            Entries.Clear();
            foreach (var image in images)
                scannedImages.Add((SKBitmapImageSource)image);
            foreach (var entry in entries)
                Entries.Add(entry);
        });
    }

    /// <summary>
    /// One entry a card: a page whose barcode can't be read is skipped, and the back of a card already read (same DD)
    /// is not counted twice.
    /// </summary>
    private static List<VerificationEntry> VerifyCards(List<SKBitmap> images)
    {
        var entries = new List<VerificationEntry>();
        var cardsRead = new HashSet<string>();
        foreach (var image in images)
        {
            var card = GlobalUtility.ReadIDCardBarcodeData(new List<SKBitmap> { image });
            if (card == null || !cardsRead.Add(card.DD))
                continue;

            var status = GetVerificationStatus(card, DateTime.Today);
            var logEntry = new SearchModelLogEntry
            {
                Entry = $"{card.FirstName} {card.LastName}".Trim(),
                Station = GlobalSettings.IDDataRetainStationName,
                Operator = GlobalSettings.IDDataRetainOperator,
                Check = AgeRequirementToLocalizedStringConverter.Convert(GlobalSettings.IDDataRetainAgeRequirement),
                IDVerificationStatus = ((int)status).ToString(),
                // No ID match is checked here: the log reads an empty status as not checked.
                IDMatchStatus = string.Empty,
                Input = card.LIC,
            };
            SearchUtility.AddLogEntry(logEntry);
            entries.Add(new VerificationEntry
            {
                Entry = logEntry.Entry,
                DateTime = DateTime.Now.ToString("g"),
                Station = logEntry.Station,
                Operator = logEntry.Operator,
                Check = logEntry.Check,
                IDVerificationStatus = status,
                Input = logEntry.Input,
            });
        }
        return entries;
    }

    /// <summary>
    /// Expired when the card's expiry date is before today; UnderAge when the holder has not reached the age the
    /// requirement sets (or the birth date can't be read); Approved otherwise. Dates are MM/dd/yyyy, as the barcode
    /// reader writes them.
    /// </summary>
    private static IDVerificationStatus GetVerificationStatus(SearchModelIDCard card, DateTime today)
    {
        if (DateTime.TryParseExact(card.Expiration, "MM/dd/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var expires) && expires < today)
            return IDVerificationStatus.Expired;

        int minimumAge = GlobalSettings.IDDataRetainAgeRequirement == AgeRequirement.EighteenOrOlder ? 18 : 21;
        if (!DateTime.TryParseExact(card.DOB, "MM/dd/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var born) || born.AddYears(minimumAge) > today)
            return IDVerificationStatus.UnderAge;

        return IDVerificationStatus.Approved;
    }

    private async void OnCloseClicked(object? sender, EventArgs e)
    {
        await CloseAsync();
    }
}

using System.Collections.ObjectModel;
using CommunityToolkit.Maui.Views;
using SkiaSharp;
using SkiaSharp.Views.Maui.Controls;

namespace WeltaTra.Views.Popups;

/// <summary>
/// Shows the scanned ID images for verification (one shared instance, registered as a singleton).
/// </summary>
public partial class IDVerificationView : Popup
{
    private readonly ObservableCollection<ImageSource> scannedImages = new();

    public IDVerificationView()
    {
        InitializeComponent();
        imagesCollectionView.ItemsSource = scannedImages;
    }

    /// <summary>
    /// True while the popup is shown as part of onboarding rather than after a scan.
    /// </summary>
    public bool IsOnboardingMode { get; set; }

    /// <summary>
    /// Adds the scanned pages to the ones shown, on the UI thread.
    /// </summary>
    public Task AddImages(List<SKBitmap> images)
    {
        return Dispatcher.DispatchAsync(() =>
        {
            foreach (var image in images)
                scannedImages.Add((SKBitmapImageSource)image);
        });
    }

    private async void OnCloseClicked(object? sender, EventArgs e)
    {
        await CloseAsync();
    }
}

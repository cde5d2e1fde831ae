/*
 * Shows an optional scanned card image beside entry fields for card details, and closes with a
 * ManualEntryResult naming the button that was pressed. Save buttons fill the result with the
 * field text, while cancel and rescan return only the Cancel action. The rescan button shows only
 * when a callback is given, and the save-and-print button only when printing is enabled.
 */
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Controls.Shapes;
using SkiaSharp;

namespace WeltaTra.Views.Popups
{
    public partial class ManualEntryPopup : Popup<object>
    {
        private readonly SKBitmap? frontBitmap;
        private readonly Action? rescanCallback;

        public ManualEntryPopup(SKBitmap? frontBitmap = null, Action? rescanCallback = null, bool printEnabled = true)
        {
            this.InitializeComponent();
            this.frontBitmap = frontBitmap;
            this.rescanCallback = rescanCallback;
            this.btnSaveAndPrint.IsVisible = printEnabled;
            if (frontBitmap != null)
            {
                try
                {
                    using var image = SKImage.FromBitmap(frontBitmap);
                    // The bitmap is encoded as JPEG at quality 80 and copied into a byte array, so
                    // the stream factory can build a new MemoryStream on each read after the
                    // SKData is disposed.
                    using var data = image.Encode(SKEncodedImageFormat.Jpeg, 80);
                    var imageBytes = data.ToArray();
                    this.imgScannedCard.Source = ImageSource.FromStream(() =>
                        new MemoryStream(imageBytes));
                }
                catch (Exception ex)
                {
                    // If encoding fails, the error is logged and the popup still opens, just
                    // without an image.
                    LanreviaLogHandler.LogHandler.LogError(ex);
                }
            }
            if (rescanCallback == null)
                this.btnRescan.IsVisible = false;
        }

        private void OnCancelClicked(object? sender, EventArgs e)
        {
            _ = CloseAsync(new ManualEntryResult { Action = ManualEntryAction.Cancel });
        }

        private void OnSaveOnlyClicked(object? sender, EventArgs e)
        {
            _ = CloseAsync(this.BuildResult(ManualEntryAction.SaveOnly));
        }

        private void OnSaveAndPrintClicked(object? sender, EventArgs e)
        {
            _ = CloseAsync(this.BuildResult(ManualEntryAction.SaveAndPrint));
        }

        private void OnRescanClicked(object? sender, EventArgs e)
        {
            // The callback runs before closing, and the caller still gets Cancel, so it can tell a
            // rescan apart from a save.
            this.rescanCallback?.Invoke();
            _ = CloseAsync(new ManualEntryResult { Action = ManualEntryAction.Cancel });
        }

        private ManualEntryResult BuildResult(ManualEntryAction action)
        {
            var result = new ManualEntryResult { Action = action };
            // Text is trimmed, and null text becomes an empty string, so no field in the result is
            // ever null.
            result.FirstName = (this.entryFirstName.Text?.Trim() ?? string.Empty);
            result.LastName = (this.entryLastName.Text?.Trim() ?? string.Empty);
            result.DOB = (this.entryDOB.Text?.Trim() ?? string.Empty);
            result.LicenseNumber = (this.entryLicense.Text?.Trim() ?? string.Empty);
            result.State = (this.entryState.Text?.Trim() ?? string.Empty);
            result.Expiration = (this.entryExpires.Text?.Trim() ?? string.Empty);
            return result;
        }
    }
}

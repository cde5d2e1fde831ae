using LanreviaLogHandler;
using WeltaTra.Views.Popups;
using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Extensions;

namespace WeltaTra.ViewModels
{
    /// <summary>
    /// Opens the scanner calibration popup, the way OpenCleanScanPopup opens the cleaning one.
    /// </summary>
    public static class CalibrateScannerHelper
    {
        public static async void CalibrateYourScanner()
        {
            try
            {
                var popup = new CalibrateScanPopup();
                await App.MainPage.ShowPopupAsync(popup, new PopupOptions
                {
                    Shape = null
                });
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }
    }
}

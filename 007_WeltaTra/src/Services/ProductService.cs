/*
 * Shows a non-dismissable popup that hosts a PSBrowser on the product status URL, with a close
 * button above it, and listens for the browser's responses. When a reported URI contains the
 * success text, it saves the product status setting as true, waits two seconds and closes the
 * popup. RegisterProduct and the handler share the _psBrowser and popup fields, so the handler
 * relies on RegisterProduct having set them first.
 */
using LanreviaLogHandler;
using WeltaTra.Constants;
using WeltaTra.Views;
using WeltaTra.Views.Popups;
using QualaNor;
using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Controls.Shapes;

namespace WeltaTra.Services
{
    public class ProductService
    {
        PSBrowser _psBrowser;
        Popup popup;

        public async Task RegisterProduct()
        {
            try
            {
                _psBrowser = new(TextConstants.ProductStatusUrl);
                
                var button = new Button
                {
                    ImageSource = ImageConstants.CloseRegularIcon,
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Start,
                    TextColor = Colors.Black,
                    Background = Colors.Transparent,
                    BorderColor = Colors.Transparent,
                };

                // The lambda reads the popup field when the button is pressed, not when the
                // handler is attached, so it closes whichever popup the field holds at that
                // moment.
                button.Pressed += (sender, e) => { popup.CloseAsync(); };

                var verticalStackLayout = new StackLayout();
                verticalStackLayout.Children.Add(button);

                var border = new Border
                {
                    Stroke = Colors.Black,
                    StrokeThickness = 1,
                    Background = Colors.White,
                    StrokeShape = new RoundRectangle
                    {
                        CornerRadius = 0.0
                    },
                    Content = verticalStackLayout,
                    Padding = 0
                };

                _psBrowser.WidthRequest = 700;
                _psBrowser.HeightRequest = 600;

                // Each call creates a fresh browser and subscribes the handler to it.
                _psBrowser.ResponseReceived += RegisterProductReceived;
                popup = new Popup
                {
                    Content = border,
                    BackgroundColor = Colors.Transparent,
                    WidthRequest = 700,
                    HeightRequest = 600,
                    CanBeDismissedByTappingOutsideOfPopup = false,
                    Padding = 0,
                };

                verticalStackLayout.Children.Add(_psBrowser);

                await App.MainPage.ShowPopupAsync(popup, new PopupOptions() { Shape = null });
            }
            catch (Exception ex)
            {
                // Failures while building or showing the popup are logged and not rethrown, so the
                // caller's task still completes normally.
                LogHandler.LogError(ex);
            }
        }

        public async void RegisterProductReceived(object sender, EventArgs e)
        {
            // Only events whose sender is a Uri are checked, and any other sender is ignored.
            if (sender is not Uri url)
                return;
            if (url.ToString().Contains(TextConstants.UrlSuccessText))
            {
                // bool.ToString() stores the setting as the string "True".
                DatabaseUtility.SetSystemSettings(SettingConstants.ProductStatusUpdateKey, true.ToString());
                // The two-second wait keeps the success page visible before the popup closes.
                await Task.Delay(2000);
                if (_psBrowser is not null)
                {
                    popup?.CloseAsync();
                }
                return;
            }
        }


    }
}

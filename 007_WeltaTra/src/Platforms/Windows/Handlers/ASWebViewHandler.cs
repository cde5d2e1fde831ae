/*
 * Swaps in a WebView2 environment whose user data lives under the local application data folder,
 * reloads the current page on it, and forwards each finished navigation to a PSBrowser view. Each
 * setup step runs before base.ConnectHandler, and any exception silently skips whatever steps
 * remain, including the base call.
 */
using Microsoft.Maui.Handlers;
using Microsoft.UI.Composition.SystemBackdrops;
using Microsoft.UI.Xaml.Controls;
using WinWebView2 = Microsoft.UI.Xaml.Controls.WebView2;
using Microsoft.Web.WebView2.Core;

namespace WeltaTra.Platforms.Windows.Handlers
{
    public class ASWebViewHandler : WebViewHandler
    {
        async protected override void ConnectHandler(WinWebView2 platformView)
        {
            try
            {
                var userDataFolder = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    "WeltaTra",
                    "WebView2UserDataFolder");
                Directory.CreateDirectory(userDataFolder);
                // Null browser folder and options select the installed runtime with default
                // settings.
                var env = await CoreWebView2Environment.CreateWithOptionsAsync(null, userDataFolder, null);
                await platformView.EnsureCoreWebView2Async(env);
                // Reassigning the same Source after initialization requests the page again on the
                // new environment.
                platformView.Source = platformView.Source;
                platformView.NavigationCompleted += (sender, args) =>
                {
                    if (VirtualView is WeltaTra.Views.Popups.PSBrowser bw)
                    {
                        // An empty string stands in for a null Source, and IsSuccess picks Success
                        // or Failure.
                        bw.WebBrowserNavigating(platformView, new Microsoft.Maui.Controls.WebNavigatedEventArgs(WebNavigationEvent.NewPage,bw.Source,platformView.Source != null ? platformView.Source.ToString() : "", args.IsSuccess ? WebNavigationResult.Success : WebNavigationResult.Failure));
                    }
                };
                base.ConnectHandler(platformView);
            }
            catch
            {

            }
        }      
    }
}

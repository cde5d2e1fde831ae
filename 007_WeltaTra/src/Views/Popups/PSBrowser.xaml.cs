/*
 * A WebView that loads an optional start address and, on each navigation passed to its handler,
 * notifies subscribers with the address, compares it to a looked-up text and passes it on, logging
 * any error.
 */
using System;
using System.Linq;
using Microsoft.Maui.Controls;
using LanreviaLogHandler;

namespace WeltaTra.Views.Popups;

public partial class PSBrowser : WebView
{
    #region Property

    public event EventHandler? ResponseReceived;
    #endregion

    #region Constructor
    public PSBrowser(string url)
    {
        InitializeComponent();
        // Blank addresses leave Source unset.
        if (!string.IsNullOrWhiteSpace(url))
            Source = new Uri(url);
    }
    #endregion

    #region Method

    #region Events
    /// <summary>
    /// This method handles the event of web-browser navigating through any site link.
    /// </summary>
    public void WebBrowserNavigating(object sender, WebNavigatedEventArgs e)
    {
        try {
            // A malformed address throws here, so subscribers get nothing and the error is only
            // logged.
            Uri uri = new Uri(e.Url);
            ResponseReceived?.Invoke(uri, new EventArgs());
            if (uri.ToString().Contains(StringResources.Lookup(43327)))
            {
                StopBrowser();
            }
            HandleApiResponse(e.Url);
        } catch (Exception ex) {
            LogHandler.LogError(ex);
        }
    }
    #endregion

    private void HandleApiResponse(string url) {
    }

    public void StopBrowser() {
    }
    #endregion
}

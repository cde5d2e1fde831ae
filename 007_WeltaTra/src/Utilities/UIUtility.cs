/*
 * Static helpers that show modal popups through CommunityToolkit.Maui and turn the user's choice
 * into an int, string or result object. Most Show methods build a popup, find the first window
 * that has a page, add the popup to a shared static list while it is awaited and remove it
 * afterwards. When no page is found or an exception is logged, they return a fallback value. The
 * loader is also tracked in its own static field so HideLoader can close it, and CloseAllOpenPopup
 * closes everything in the shared list, newest first, then empties it. SetBorderVisualState
 * attaches Normal and Selected looks to a Border.
 */
using LanreviaLogHandler;
using SelriNo;
using WeltaTra.Constants;
using WeltaTra.Models;
using WeltaTra.Views.Popups;
using QualaNor;
using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Maui.Views;

namespace WeltaTra.Utilities;

public class UIUtility
{
    /// <summary>
    /// Popups currently being awaited, shared by every caller. An entry is added just before a
    /// popup is shown and removed once its await returns. The entry, print preview and printer
    /// error popups are never added, so CloseAllOpenPopup does not reach them.
    /// </summary>
    private static IList<Popup> popupStack = new List<Popup>();
    /// <summary>
    /// The most recently created loader, so that HideLoader or the next ShowLoader call can close
    /// it.
    /// </summary>
    private static Popup? loaderPopup;

    /// <summary>
    /// Sets the visual state of the Border to be either selected or unselected
    /// </summary>
    public static void SetBorderVisualState(Border border)
    {
        // VisualStateManager switches states by name, so the group name CommonStates and the state
        // names Normal and Selected must stay as written for state changes to apply these setters.
        try
        {
            VisualStateManager.SetVisualStateGroups(border, new()
            {
                new VisualStateGroup
                {
                    Name = "CommonStates",
                    States =
                    {
                        new VisualState
                        {
                            Name = "Normal",
                            Setters = // Set the Border's color to Transparent and its thickness to 0
                            {
                                new Setter { Property = Border.StrokeProperty, Value = Colors.Transparent },
                                new Setter { Property = Border.StrokeThicknessProperty, Value = 0 },
                            },
                        },

                        new VisualState
                        {
                            Name = "Selected",
                            Setters = // Set the Border's color to PrimaryColor and its thickness to 2
                            {
                                new Setter { Property = Border.StrokeProperty, Value = Color.FromRgb(48, 100, 248) },
                                new Setter { Property = Border.StrokeThicknessProperty, Value = 2 },
                            },
                        }
                    }
                }
            });
        }
        catch (Exception ex)
        {
            // The error is logged and swallowed, so the Border keeps whatever visual states it had
            // before.
            LogHandler.LogError(ex);
        }
    }

    /// <summary>
    /// Displays the loader and has the user wait until it is hidden again.
    /// </summary>
    public async static void ShowLoader()
    {
        // The method is async void, so callers cannot await it; control returns to them at the
        // first await, while the loader is on screen, and the rest runs only when the loader
        // closes.
        try
        {
            // An earlier loader is closed without waiting. Its own ShowLoader call then resumes
            // and removes its own entry, so only one loader is tracked at a time.
            if (loaderPopup is not null)
                _ = loaderPopup?.CloseAsync();

            var image = new ActivityIndicator();

            loaderPopup = new Popup()
            {
                CanBeDismissedByTappingOutsideOfPopup = false
            };
            // This call's instance is captured because loaderPopup may be replaced by a later
            // ShowLoader before the await below returns; removing loaderPopup there would remove
            // the wrong popup.
            var shownLoader = loaderPopup;

            loaderPopup.BackgroundColor = Colors.Transparent;
            image.IsRunning = true;
            image.WidthRequest = 50;
            image.HeightRequest = 50;
            image.Color = Color.FromArgb("#FF6A21");
            // The spinner is the whole content of a transparent popup, so only the 50 by 50
            // indicator is visible.
            loaderPopup.Content = image;

            popupStack.Add(shownLoader);
            // The await completes only when the popup is closed. Tapping outside is disabled, so
            // closing comes from HideLoader, CloseAllOpenPopup or a later ShowLoader. Shape is
            // null so the toolkit draws no shape around the content.
            await App.MainPage.ShowPopupAsync(loaderPopup, new PopupOptions { Shape = null });
            popupStack.Remove(shownLoader);
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }
    }

    /// <summary>
    /// Closes the current activity indicator with no parameters.
    /// </summary>
    public static void HideLoader()
    {
        // The close is not awaited. If no loader was ever shown, the null-conditional makes this a
        // no-op.
        _ = loaderPopup?.CloseAsync();
    }
     

    /// <summary>
    /// Shows a MessagePopup titled Result and returns its result when that result is an int. For
    /// example, a popup closed with 1 returns 1, and one closed with a string or with nothing
    /// returns 0. It also returns 0 when no page exists or an error is logged.
    /// </summary>
    public static async Task<int> ShowMessage(string msgText, MessageType msgType)
    {
        try
        {
            var popup = new MessagePopup("Result", msgText, msgType);
            // The host page is the first window that has a page. If no window has one, the popup
            // is never shown and the method returns 0.
            var page = Application.Current?.Windows.FirstOrDefault(static window => window.Page is not null)?.Page;
            if (page is not null)
            {
                popupStack.Add(popup);
                var popupResult = await page.ShowPopupAsync<object>(popup, new PopupOptions { Shape = null });
                popupStack.Remove(popup);
                return popupResult.Result is int retVal ? retVal : 0;
            }

            return 0;
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }

        return 0;
    }

    /// <summary>
    /// Same flow as ShowMessage, but the caller supplies the title.
    /// </summary>
    public static async Task<int> ShowNotificationMessage(string titleText, string msgText, MessageType msgType)
    {
        try
        {
            var popup = new MessagePopup(titleText, msgText, msgType);
            var page = Application.Current?.Windows.FirstOrDefault(static window => window.Page is not null)?.Page;
            if (page is not null)
            {
                popupStack.Add(popup);
                var popupResult = await page.ShowPopupAsync<object>(popup, new PopupOptions { Shape = null });
                popupStack.Remove(popup);
                return popupResult.Result is int retVal ? retVal : 0;
            }
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }

        return 0;
    }

    /// <summary>
    /// The following method will allow the user to be able to pass in a message text accordingly
    /// </summary>
    public static async Task<int> ShowSaveChangeMessage(string msgText, MessageType messageType, Action<object>? processCallbackAction = null)
    {
        // The optional callback is handed to SaveChangePopup; the result is mapped as in
        // ShowMessage, with 0 as the fallback.
        try
        {
            var popup = new SaveChangePopup(msgText, messageType, processCallbackAction);
            var page = Application.Current?.Windows.FirstOrDefault(static window => window.Page is not null)?.Page;
            if (page is not null)
            {
                popupStack.Add(popup);
                var popupResult = await page.ShowPopupAsync<object>(popup, new PopupOptions { Shape = null });
                popupStack.Remove(popup);
                return popupResult.Result is int retVal ? retVal : 0;
            }
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }

        return 0;
    }

    public static async Task<int> ShowCustomSearchFilterForContactsPopup(Action<object>? processCallbackAction = null)
    {
        try
        {
            var popup = new CustomFilterPopup(processCallbackAction);
            var page = Application.Current?.Windows.FirstOrDefault(static window => window.Page is not null)?.Page;
            if (page is not null)
            {
                popupStack.Add(popup);
                // The result is requested as int and returned directly, without the pattern match
                // the other methods use.
                var popupResult = await page.ShowPopupAsync<int>(popup, new PopupOptions { Shape = null });
                popupStack.Remove(popup);
                return popupResult.Result;
            }
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }

        return 0;
    }

    public static async Task<int> ShowCustomSearchFilterForSearchPopup(NavigationMenu navigationMenu, Action<object>? processCallbackAction = null)
    {
        try
        {
            // The navigation menu and callback go to CustomSearchPopup; a non-int result maps to
            // 0.
            var popup = new CustomSearchPopup(navigationMenu, processCallbackAction);
            var page = Application.Current?.Windows.FirstOrDefault(static window => window.Page is not null)?.Page;
            if (page is not null)
            {
                popupStack.Add(popup);
                var popupResult = await page.ShowPopupAsync<object>(popup, new PopupOptions { Shape = null });
                popupStack.Remove(popup);
                return popupResult.Result is int retVal ? retVal : 0;
            }
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }

        return 0;
    }

    /// <summary>
    /// The following method will allow the user to be able to pass in a message text accordingly
    /// </summary>
    public static async Task<int> ShowMessageUpdate(string msgText, Action<object>? processCallbackAction = null)
    {
        try
        {
            // Passes an empty string before the callback in the MessagePopup constructor, as the
            // download and PDF variants also do.
            var popup = new MessagePopup("Update", msgText, MessageType.AppUpdate, string.Empty, processCallbackAction);
            var page = Application.Current?.Windows.FirstOrDefault(static window => window.Page is not null)?.Page;
            if (page is not null)
            {
                popupStack.Add(popup);
                var popupResult = await page.ShowPopupAsync<object>(popup, new PopupOptions { Shape = null });
                popupStack.Remove(popup);
                return popupResult.Result is int retVal ? retVal : 0;
            }
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }

        // When no page is found or an exception is logged, this method and the next two return
        // MessageRespConstants.Failure, while a shown popup whose result is not an int still
        // yields 0.
        return MessageRespConstants.Failure;
    }

    /// <summary>
    /// The following method will allow the user to be able to pass in a message text accordingly
    /// </summary>
    public static async Task<int> ShowMessageDownload(string msgText, Action<object>? processCallbackAction = null)
    {
        try
        {
            var popup = new MessagePopup("Download", msgText, MessageType.FileDownload, string.Empty, processCallbackAction);
            var page = Application.Current?.Windows.FirstOrDefault(static window => window.Page is not null)?.Page;
            if (page is not null)
            {
                popupStack.Add(popup);
                var popupResult = await page.ShowPopupAsync<object>(popup, new PopupOptions { Shape = null });
                popupStack.Remove(popup);
                return popupResult.Result is int retVal ? retVal : 0;
            }
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }

        return MessageRespConstants.Failure;
    }

    /// <summary>
    /// The following method will allow the user to be able to pass in a message text accordingly
    /// </summary>
    public static async Task<int> ShowMessageForAddPDFFilesToSearch(string msgText, Action<object>? processCallbackAction = null)
    {
        try
        {
            var popup = new MessagePopup("AddPDFFiles", msgText, MessageType.AddPDFFilesToSeach, string.Empty, processCallbackAction);
            var page = Application.Current?.Windows.FirstOrDefault(static window => window.Page is not null)?.Page;
            if (page is not null)
            {
                popupStack.Add(popup);
                var popupResult = await page.ShowPopupAsync<object>(popup, new PopupOptions { Shape = null });
                popupStack.Remove(popup);
                return popupResult.Result is int retVal ? retVal : 0;
            }
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }

        return MessageRespConstants.Failure;
    }

    /// <summary>
    /// The following method will allow the user to be able to pass in a message text accordingly
    /// </summary>
    public static async Task<string> ShowEntryMessage(string msgText, MessageType messageType, string filepath = "")
    {
        try
        {
            // The popup is shown on App.MainPage directly and is not added to popupStack. A result
            // that is not a string, or a null result, becomes an empty string.
            var popupResult = await App.MainPage.ShowPopupAsync<object>(new MessagePopup("Entry", msgText, messageType, filepath: filepath), new PopupOptions { Shape = null });
            return popupResult?.Result as string ?? string.Empty;
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }

        return string.Empty;
    }

    /// <summary>
    /// The following method will allow the user to be able to pass in a message text accordingly
    /// </summary>
    public static async Task<string> ShowEntryPopupForGetSharePointSiteId(string msgText, MessageType messageType, Action<object> callback)
    {
        try
        {
            // Same as ShowEntryMessage, but the callback is passed to MessagePopup and no file
            // path is given.
            var popupResult = await App.MainPage.ShowPopupAsync<object>(new MessagePopup("Entry", msgText, messageType, string.Empty, callback), new PopupOptions { Shape = null });
            return popupResult?.Result as string ?? string.Empty;
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }

        return string.Empty;
    }

    public static void CloseAllOpenPopup()
    {
        try
        {
            // Enumerable.Reverse buffers the list before yielding it, so closing runs newest
            // first. Remove calls made by resumed Show methods do not disturb this loop.
            foreach (Popup popup in popupStack.Reverse())
            {
                if (popup is null)
                    continue;

                // Closes are started without waiting, so every popup gets its close request in
                // this pass.
                _ = popup.CloseAsync();
            }

            // The list is emptied right away. The later Remove calls from the awaiting Show
            // methods then find nothing to remove, and List.Remove simply returns false.
            popupStack.Clear();
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }
    }


    /// <summary>
    /// Shows the badge preview and returns the popup's PrintPreviewResult. Any other result, a
    /// missing page or a logged exception produces a result with Action set to Cancel, so callers
    /// never receive null.
    /// </summary>
    public static async Task<PrintPreviewResult> ShowPrintPreview(PrintTemplate template, BadgePrintData badgeData, string printerName, int copies, List<AgeRule> ageRules, string? personName = null)
    {
        try
        {
            var popup = new PrintPreviewPopup(template, badgeData, printerName, copies, ageRules, personName);
            var page = Application.Current?.Windows.FirstOrDefault(static window => window.Page is not null)?.Page;
            if (page is not null)
            {
                var popupResult = await page.ShowPopupAsync<object>(popup, new PopupOptions { Shape = null });
                if (popupResult.Result is PrintPreviewResult result)
                    return result;
            }
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }

        return new PrintPreviewResult { Action = PrintPreviewAction.Cancel };
    }

    /// <summary>
    /// Shows the printer failure details, with statusText defaulting to Offline. It returns the
    /// popup's PrinterErrorResult, or a result with Action set to Cancel when the popup gives
    /// anything else, no page exists or an error is logged.
    /// </summary>
    public static async Task<PrinterErrorResult> ShowPrinterError(string printerName, string errorMessage, string statusText = "Offline", string? personName = null, bool dataSaved = false, string? likelyCause = null)
    {
        try
        {
            var popup = new PrinterErrorPopup(printerName, errorMessage, statusText, personName, dataSaved, likelyCause);
            var page = Application.Current?.Windows.FirstOrDefault(static window => window.Page is not null)?.Page;
            if (page is not null)
            {
                var popupResult = await page.ShowPopupAsync<object>(popup, new PopupOptions { Shape = null });
                if (popupResult.Result is PrinterErrorResult result)
                    return result;
            }
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }

        return new PrinterErrorResult { Action = PrinterErrorAction.Cancel };
    }

}

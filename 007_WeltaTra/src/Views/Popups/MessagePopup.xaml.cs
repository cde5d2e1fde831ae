/*
 * Shows a popup whose labels, entry box, buttons and progress bar are set up from a MessageType,
 * and returns the user's choice through CloseAsync. The constructor stores its arguments, then
 * SetUI picks texts and visible controls; the same _msgType then drives both button handlers and
 * the entry filter. The result varies by type: the typed name or an empty string for the filename
 * prompts, a bool for CardUnreadable, and 1, 2 or 3 otherwise. For the progress types, the
 * caller's process callback gets ProgressIndication as a delegate and reports double fractions;
 * reaching 1.0 closes the popup with 1.
 */
using LanreviaLogHandler;
using WeltaTra.Core;
using WeltaTra.Models;
using CommunityToolkit.Maui.Views;

namespace WeltaTra.Views.Popups;

public partial class MessagePopup : Popup<object>
{
    #region Local Variables

    /// <summary>
    /// _filePath is rewritten by btn1 into the candidate path, so a second Save after a name clash
    /// builds on the already rewritten path.
    /// </summary>
    string _filePath = string.Empty, _titleText, _msgText;
    MessageType _msgType;
    /// <summary>
    /// _processCallbackAction comes from the caller and receives either the typed text
    /// (SharePointSite) or _callbackAction (progress types); _callbackAction is set only for
    /// AppUpdate, FileDownload and AddPDFFilesToSeach, always to ProgressIndication.
    /// </summary>
    Action<object?>? _processCallbackAction, _callbackAction;


    #endregion


    #region Constructor

    /// <summary>
    /// InitializeComponent must run before SetUI, because SetUI writes to the XAML-generated
    /// controls.
    /// </summary>
    public MessagePopup(string titleText, string msgText, MessageType msgType, string filepath = "", Action<object?>? processCallbackAction = null)
    {
        InitializeComponent();
        _titleText = titleText;
        _msgText = msgText;
        _msgType = msgType;
        _filePath = filepath;
        _processCallbackAction = processCallbackAction;
        SetUI();
    }

    /// <summary>
    /// Any exception is logged and swallowed, so the popup is still built but may be only partly
    /// configured.
    /// </summary>
    void SetUI()
    {
        try
        {
            lblTitle.Text = _titleText;
            lblMessage.Text = _msgText;
            switch (_msgType)
            {
                case MessageType.PromptFileOverWrite:
                    // Prefills the name without its folder or extension, e.g. "C:\docs\scan.pdf"
                    // gives "scan".
                    txtEntry.Text = Path.GetFileNameWithoutExtension(_filePath);
                    lblSubTitle.Text = LanguageResourceManager.LBL_PLEASE_ENTER_FILENAME;
                    txtEntry.MaxLength = 30;
                    lblSubTitle.IsVisible = true;
                    bordrEntry.IsVisible = true;
                    btn1.IsVisible = true;
                    btn2.IsVisible = true;
                    btn1.Text = LanguageResourceManager.LBL_SAVE;
                    btn2.Text = LanguageResourceManager.LBL_CANCEL;
                    break;

                case MessageType.PromptFileName:
                    txtEntry.Text = Path.GetFileNameWithoutExtension(_filePath);
                    lblMessage.Text = _msgText;
                    lblSubTitle.Text = LanguageResourceManager.LBL_PLEASE_ENTER_FILENAME;
                    lblSubTitle.IsVisible = true;
                    txtEntry.MaxLength = 30;
                    bordrEntry.IsVisible = true;
                    btn1.IsVisible = true;
                    btn2.IsVisible = true;
                    btn1.Text = LanguageResourceManager.LBL_SAVE;
                    btn2.Text = LanguageResourceManager.LBL_CANCEL;
                    break;

                case MessageType.Confirmation:
                    btn1.Text = LanguageResourceManager.LBL_OK;
                    btn2.Text = LanguageResourceManager.LBL_CANCEL;
                    btn1.IsVisible = true;
                    btn2.IsVisible = true;
                    break;

                case MessageType.ConfirmationYesOrNo:
                    btn1.Text = LanguageResourceManager.LBL_YES;
                    btn2.Text = LanguageResourceManager.LBL_CANCEL;
                    btn1.IsVisible = true;
                    btn2.IsVisible = true;
                    break;

                case MessageType.ConfirmationAndRestart:
                    btn1.Text = LanguageResourceManager.LBL_RESTART;
                    btn2.Text = LanguageResourceManager.LBL_CANCEL;
                    btn1.IsVisible = true;
                    btn2.IsVisible = true;
                    break;

                case MessageType.SharePointSite:
                    btn1.Text = LanguageResourceManager.LBL_SAVE;
                    btn2.Text = LanguageResourceManager.LBL_CANCEL;
                    lblSubTitle.Text = LanguageResourceManager.LBL_SHAREPOINT_EXAMPLE;
                    btn1.IsVisible = true;
                    btn2.IsVisible = true;
                    lblSubTitle.IsVisible = true;
                    bordrEntry.IsVisible = true;
                    break;

                case MessageType.AppUpdate:
                    lblUpdateNotes.Text = LanguageResourceManager.LBL_UPDATE_NOTES;
                    btn1.Text = LanguageResourceManager.LBL_OK;
                    btn2.Text = LanguageResourceManager.LBL_CANCEL;
                    lblUpdateNotes.IsVisible = true;
                    btn1.IsVisible = true;
                    btn2.IsVisible = true;
                    // The callback is only stored here; it is handed to the caller when btn1 is
                    // clicked, so progress starts after the user confirms.
                    _callbackAction = ProgressIndication;
                    break;

                case MessageType.FileDownload:
                    btn1.Text = LanguageResourceManager.LBL_OK;
                    btn2.Text = LanguageResourceManager.LBL_CANCEL;
                    btn1.IsVisible = true;
                    btn2.IsVisible = true;
                    _callbackAction = ProgressIndication;
                    break;

                case MessageType.LanguageUpdate:
                    btn1.IsVisible = true;
                    btn2.IsVisible = true;
                    btn1.Text = LanguageResourceManager.LBL_RESTART;
                    btn2.Text = LanguageResourceManager.LBL_CANCEL;
                    break;

                case MessageType.CardUnreadable:
                    btn1.IsVisible = true;
                    btn2.IsVisible = true;
                    btn1.Text = LanguageResourceManager.LBL_TRY_AGAIN;
                    btn2.Text = LanguageResourceManager.LBL_OK;
                    break;

                case MessageType.BizLicenseActivation:
                    btn1.Text = LanguageResourceManager.LBL_GET_STARTED;
                    lblMessage.HorizontalTextAlignment = TextAlignment.Start;
                    btn1.IsVisible = true;
                    // The license types show only btn1 and enlarge the layout to fit a longer,
                    // left-aligned message.
                    mainAbsoluteLayout.HeightRequest = 350;
                    btn1.HeightRequest = 55;
                    lblMessage.Margin = new Thickness(20, 20, 20, 0);
                    break;

                case MessageType.IDLicenseActivation:
                    btn1.Text = LanguageResourceManager.LBL_GET_STARTED;
                    lblMessage.HorizontalTextAlignment = TextAlignment.Start;
                    btn1.IsVisible = true;
                    mainAbsoluteLayout.HeightRequest = 280;
                    btn1.HeightRequest = 50;
                    lblMessage.Margin = new Thickness(20, 20, 20, 0);
                    break;

                case MessageType.AddPDFFilesToSeach:
                    btn1.Text = LanguageResourceManager.LBL_OK;
                    btn2.Text = LanguageResourceManager.LBL_CANCEL;
                    // Unlike AppUpdate, this type starts at once: buttons stay hidden and the
                    // process callback runs inside the constructor, before the popup is shown.
                    btn1.IsVisible = false;
                    btn2.IsVisible = false;
                    _callbackAction = ProgressIndication;
                    gridProgressBarUpdate.IsVisible = true;
                    _processCallbackAction?.Invoke(_callbackAction);
                    break;

                default:
                    btn1.Text = LanguageResourceManager.LBL_OK;
                    btn1.IsVisible = true;
                    break;
            }


        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }
    }

    #endregion


    #region Event handler

    /// <summary>
    /// The first button's meaning depends on _msgType; some cases close the popup, others keep it
    /// open.
    /// </summary>
    private void btn1_Clicked(object sender, EventArgs e)
    {
        string fileName = string.Empty, ext = string.Empty;
        switch (_msgType)
        {
            case MessageType.PromptFileOverWrite:
                // A blank or whitespace-only name ignores the click and leaves the popup open.
                if (!string.IsNullOrWhiteSpace(txtEntry.Text))
                {
                    // Example: _filePath "C:\docs\scan.pdf" and entry "report" give fileName
                    // "scan.pdf", ext ".pdf" and the new path "C:\docs\report.pdf".
                    fileName = Path.GetFileName(_filePath);
                    ext = Path.GetExtension(_filePath);
                    _filePath = _filePath.Replace(fileName, txtEntry.Text + ext);
                    // If that file exists, the popup stays open and the message turns red;
                    // Entry_TextChanged resets the colour on the next edit.
                    if (File.Exists(_filePath))
                    {
                        lblMessage.TextColor = Colors.Red;
                        return;
                    }
                    GlobalSettings.ZohoService.UpdateFileNameChangesCount();
                    // Returns the typed name without extension; CloseAsync is not awaited.
                    _ = CloseAsync(txtEntry.Text);
                }
                break;
            case MessageType.PromptFileName:
                if (!string.IsNullOrWhiteSpace(this.txtEntry.Text))
                {
                    fileName = Path.GetFileName(_filePath);
                    ext = Path.GetExtension(_filePath);
                    _filePath = _filePath.Replace(fileName, txtEntry.Text + ext);
                    if (File.Exists(_filePath))
                    {
                        // Replaces the message with the "exists" text; Entry_TextChanged clears it
                        // again on the next edit.
                        lblMessage.Text = LanguageResourceManager.MSG_FILE_NAME_EXISTS;
                        lblMessage.TextColor = Colors.Red;
                        return;
                    }
                    GlobalSettings.ZohoService.UpdateFileNameChangesCount();
                    _ = CloseAsync(txtEntry.Text);
                }
                break;
            case MessageType.SharePointSite:
                if (!string.IsNullOrWhiteSpace(this.txtEntry.Text))
                {
                    // The typed text goes to the caller's callback before the popup closes with 1.
                    _processCallbackAction?.Invoke(txtEntry.Text);
                    _ = CloseAsync(1);
                }
                break;

            case MessageType.AppUpdate:
            case MessageType.FileDownload:
                // Hiding both buttons stops a second start; the popup stays open until
                // ProgressIndication receives 1.0.
                btn1.IsVisible = false;
                btn2.IsVisible = false;
                gridProgressBarUpdate.IsVisible = true;
                _processCallbackAction?.Invoke(_callbackAction);
                break;

            case MessageType.AddPDFFilesToSeach:
                _ = CloseAsync(1);
                break;

            case MessageType.CardUnreadable:
                // For CardUnreadable, btn1 ("Try again") returns false and btn2 ("OK") returns
                // true.
                _ = CloseAsync(false);
                break;
                    

            default:
                _ = CloseAsync(1);
                break;
        }
    }

    /// <summary>
    /// The filename prompts return an empty string as cancel; other types return 2, including
    /// CardUnreadable's own case, which returns true.
    /// </summary>
    private void btn2_Clicked(object sender, EventArgs e)
    {
        switch (_msgType)
        {
            case MessageType.PromptFileOverWrite:
                _ = CloseAsync(string.Empty);
                break;
            case MessageType.PromptFileName:
                _ = CloseAsync(string.Empty);
                break;

            case MessageType.CardUnreadable:
                _ = CloseAsync(true);
                break;
            default:
                _ = CloseAsync(2);
                break;
        }
    }

    /// <summary>
    /// Always closes with 3; SetUI never configures a third button.
    /// </summary>
    private void btn3_Clicked(object sender, EventArgs e)
    {
        _ = CloseAsync(3);
    }

    /// <summary>
    /// Progress updates may come from any thread, so the work is marshalled to the main thread.
    /// Non-double arguments are ignored, and only the three progress types react. Example: 0.5
    /// shows a half-filled bar, and exactly 1.0 also closes the popup with 1.
    /// </summary>
    void ProgressIndication(object? args)
    {
        MainThread.BeginInvokeOnMainThread(() => 
        {
            if (args is double value)
            {
                if (_msgType != MessageType.AppUpdate && _msgType != MessageType.FileDownload
                    && this._msgType != MessageType.AddPDFFilesToSeach)
                    return;
                if (!progressBarUpdate.IsVisible)
                    progressBarUpdate.IsVisible = true;
                progressBarUpdate.Progress = value;
                if (value is 1.0)
                    _ = CloseAsync(1);
            }
        });
    }

    /// <summary>
    /// async void, so exceptions are caught here rather than reaching the caller.
    /// AppManager.UpdateNotes is opened as a URI only when it is non-empty; the inner catch logs an
    /// invalid URI or a launcher failure.
    /// </summary>
    private async void TapGestureRecognizer_Tapped(object? sender, TappedEventArgs e)
    {
        try
        {
            if (!string.IsNullOrEmpty(AppManager.UpdateNotes))
            {
                try
                {
                    await Launcher.OpenAsync(new Uri(AppManager.UpdateNotes));
                }
                catch (Exception ex)
                {
                    LogHandler.LogError(ex);
                }
            }
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }
    }

    /// <summary>
    /// Forwards to the async handler with a null argument, which that handler never reads.
    /// </summary>
    private void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
    {
        TapGestureRecognizer_Tapped(sender, null!);
    }

    /// <summary>
    /// Only the two filename prompts filter input; other types pass through unchanged. Asterisks
    /// are stripped, and text that fails the Website.PreventWriting pattern is reverted to the old
    /// value. Assigning Text raises this event again, but the second pass finds nothing to strip
    /// and stops; e.g. "rep*ort" becomes "report".
    /// </summary>
    private void Entry_TextChanged(object? sender, TextChangedEventArgs e)
    {
        switch (_msgType)
        {
            case MessageType.PromptFileOverWrite:
                lblMessage.TextColor = Colors.Black;
                Entry? entry = sender as Entry;
                if (entry is null || entry.Text is null)
                    return;
                string filterText = entry.Text.Replace("*", String.Empty);
                if (!System.Text.RegularExpressions.Regex.IsMatch(filterText, Website.PreventWriting))
                {
                    entry.Text = e.OldTextValue;
                    return;
                }
                if (entry.Text != filterText)
                    entry.Text = filterText;
                break;
            case MessageType.PromptFileName:
                // Clearing the message on every edit removes the "file exists" warning; the
                // overwrite prompt keeps its message and only resets the colour.
                lblMessage.Text = String.Empty;
                lblMessage.TextColor = Colors.Black;
                Entry? entry1 = sender as Entry;
                if (entry1 is null || entry1.Text is null)
                    return;
                string filterText1 = entry1.Text.Replace("*", String.Empty);
                if (!System.Text.RegularExpressions.Regex.IsMatch(filterText1, Website.PreventWriting))
                {
                    entry1.Text = e.OldTextValue;
                    return;
                }
                if (entry1.Text != filterText1)
                    entry1.Text = filterText1;
                break;
        }
    }

    #endregion
}

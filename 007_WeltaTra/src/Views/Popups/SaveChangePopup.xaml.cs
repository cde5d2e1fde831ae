/*
 * Shows a confirm-or-cancel popup whose result is 1 when the user confirms and 0 when they cancel.
 * The constructor stores the message, type and optional callback, then fills every label once.
 * Confirming runs the callback before closing.
 */
using WeltaTra.Core;
using WeltaTra.Models;
using CommunityToolkit.Maui.Views;

namespace WeltaTra.Views.Popups;

public partial class SaveChangePopup : Popup<int>
{
    #region Variables

    private string _txtMsg = string.Empty;

    private MessageType _messageType;

    private Action<object>? _processCallbackAction;

    #endregion

    #region Constructor

    public SaveChangePopup(string txtMsg, MessageType messageType, Action<object>? processCallbackAction = null)
    {
        InitializeComponent();

        _txtMsg = txtMsg;

        _messageType = messageType;

        _processCallbackAction = processCallbackAction;

        SetUIText();
    }

    #endregion

    #region User Defined Methods

    private void SetUIText()
    {
        lblSubtitle.Text = _txtMsg;

        // Only ResetCredential gets reset wording; every other message type falls through to the
        // save wording.
        if (_messageType is MessageType.ResetCredential)
        {
            lblTitle.Text = LanguageResourceManager.LBL_RESET_CLOUD;

            btnSave.Text = LanguageResourceManager.LBL_RESET;
        }
        else
        {
            lblTitle.Text = LanguageResourceManager.LBL_SAVE_CHANGES;

            btnSave.Text = LanguageResourceManager.LBL_SAVE;
        }

        btnCancel.Text = LanguageResourceManager.LBL_CANCEL;
    }

    #endregion

    #region Event Handlers

    private void BtnSave_Clicked(object sender, EventArgs e)
    {
        // The callback always receives an empty string, and it runs before the popup closes.
        _processCallbackAction?.Invoke(string.Empty);

        CloseAsync(1);
    }

    private void BtnCancel_Clicked(object sender, EventArgs e)
    {
        // Cancel closes with 0 and never invokes the callback.
        CloseAsync(0);
    }

    #endregion
}

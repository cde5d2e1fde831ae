/*
 * Popup view for adding a notification rule. The constructor makes a view model the binding
 * context, then fills the labels, placeholder and picker sources from language resources and that
 * view model. Each button handler closes the popup through the shared action singleton. The name
 * entry strips spaces on every change and restores the previous text when the result fails the
 * allowed-character pattern or equals either of two resource strings.
 */
using LanreviaLogHandler;
using WeltaTra.BindingConverters;
using WeltaTra.Constants;
using WeltaTra.Core;
using WeltaTra.CustomViews;
using WeltaTra.Models;
using WeltaTra.ViewModels;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text.RegularExpressions;
namespace WeltaTra.Views.Popups;

public partial class AddNotificationRulePopup : ContentView
{
    /// <summary>
    /// Set once in the constructor. SetLanguageText reads its picker option lists.
    /// </summary>
    AddNotificationRuleViewModel _viewModel;

    public AddNotificationRulePopup()
	{
		InitializeComponent();
        // Must follow InitializeComponent, and must precede SetLanguageText, which touches named
        // controls and reads this view model.
        BindingContext = _viewModel = new AddNotificationRuleViewModel();
        SetLanguageText();
    }

    #region Private Method

    void SetLanguageText()
    {
        lblCustomTitle.Text = LanguageResourceManager.LBL_CUSTOM;
        customPickerPopup.ItemsSource = _viewModel.CustomNotificationPickerOptions;
        entryName.Placeholder = LanguageResourceManager.LBL_ENTER_DETAILS;
        btnCancel.Text = LanguageResourceManager.LBL_DELETE;
        agePickerPopup.ItemsSource = _viewModel.AgeTypePickerOptions;
        lblTitle.Text = LanguageResourceManager.LBL_NOTIFICATION_TITLE +RegexConstants.COLON;
        lblCustomSubTitle.Text = LanguageResourceManager.MSG_NOTIF_HEADER_CUSTOM;
        btnSave.Text = LanguageResourceManager.LBL_SAVE;
    }

    #endregion

    #region Event Listeners

    private void BtnCancelClicked(object? sender, EventArgs e)
    {
        ActionSingleton.Instance.CloseSubNotificationPopupAction();
    }

    private void BtnCloseTapped(object? sender, EventArgs e)
    {
        ActionSingleton.Instance.CloseSubNotificationPopupAction();
    }

    private void BtnSaveClicked(object? sender, EventArgs e)
    {
        ActionSingleton.Instance.CloseSubNotificationPopupAction();
    }

    private void EntryName_TextChanged(object? sender, TextChangedEventArgs e)
    {
        try
        {
            var entry = (Entry?)sender;
            if (entry == null || entry.Text == null) return;

            // Spaces are removed before matching, so "ab c" becomes "abc". That stripped text is
            // what the entry finally keeps.
            string newText = entry.Text.Replace(RegexConstants.SPACE_STRING, "");
            var splCharAllowedPattern = RegexConstants.ALPHA_NUM_WITH_BRACKETS;

            bool containsString = Regex.IsMatch(newText, splCharAllowedPattern);

            if (!containsString)
            {
                // Rejects the whole edit by restoring the prior value rather than dropping only
                // the offending character.
                entry.Text = e.OldTextValue;
                return;
            }
            // Text equal to either of two looked-up resource strings is refused the same way.
            if (newText == StringResources.Lookup(10406) || newText == StringResources.Lookup(10425))
            {
                entry.Text = e.OldTextValue;
                return;
            }

            //Final Text Value Assined
            if (entry.Text != newText)
                entry.Text = newText;
        }
        catch (Exception ex)
        {
            // Errors are logged and swallowed, so a failed check leaves the entry text as it was
            // typed.
            LogHandler.LogError(ex);
        }
    }

    #endregion
}

/*
 * Drives the notification settings panel, whose nested border shows either a new add-rule form or
 * an edit form for one rule. The view model's visibility flag controls that nested area: the add
 * and load paths show it, and the OK and close paths hide it. Load and close requests arrive
 * through actions on the shared singleton, subscribed once in the constructor.
 */
using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.ViewModels;

namespace WeltaTra.Views.Popups;

public partial class NotificationPopup : ContentView
{
    private NotificationViewModel _viewModel;

    public NotificationPopup()
    {
        InitializeComponent();
        _viewModel = new NotificationViewModel();
        SetBinding();
        BindingContext = _viewModel;

        ActionSingleton.Instance.CloseSubNotificationPopupAction += CloseSubNotificationPopupAction;
        ActionSingleton.Instance.LoadSubNotificationAction += LoadSubNotification;
    }

    private void SetBinding()
    {
        lblSettingMenu.Text = LanguageResourceManager.LBL_NOTIFICATION;
        lblSubTitle.Text = LanguageResourceManager.MSG_CARD_CAPTURE;
        btnAddRule.Text = LanguageResourceManager.LBL_ADD_RULE;
        btnOK.Text = LanguageResourceManager.LBL_OK;
        btnSave.Text = LanguageResourceManager.LBL_SAVE;
    }

    private void OnCloseTapped(object sender, EventArgs e)
    {
        ActionSingleton.Instance!.CloseDestinationSettingsPopupAction.Invoke();
    }

    private void OnAddRuleTapped(object? sender, EventArgs e)
    {
        _viewModel.IsVisibleSubNotificationPoupUp = true;
        var popup = new AddNotificationRulePopup();
        // Replacing Content discards any sub-popup shown before, so only one add or edit form is
        // hosted at a time.
        borderSubNotificationPopup.Content = popup;
    }

    private void OnOkTapped(object? sender, EventArgs e)
    {
        // This only hides the area; the form stays as Content until the next add or load replaces
        // it.
        _viewModel.IsVisibleSubNotificationPoupUp = false;
    }

    private void LoadSubNotification(RuleItem rule)
    {
        _viewModel.IsVisibleSubNotificationPoupUp = true;
        var popup = new EditNotificationRulePopup(rule);
        borderSubNotificationPopup.Content = popup;
    }

    private void CloseSubNotificationPopupAction()
    {
        _viewModel.IsVisibleSubNotificationPoupUp = false;
    }
}

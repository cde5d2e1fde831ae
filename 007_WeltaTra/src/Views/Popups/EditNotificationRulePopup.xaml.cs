/*
 * Shows an edit popup for one notification rule. The constructor wraps the given RuleItem in an
 * EditNotificationRuleViewModel and makes it the binding context. It then fills labels, picker
 * sources and the frame height from the rule and view model. Three text-changed handlers filter
 * Entry input in place: whenever the new text fails their checks they put back the previous text,
 * and they log exceptions rather than throw them. Closing is handed to a shared action on
 * ActionSingleton.
 */
using System.Text.RegularExpressions;
using LanreviaLogHandler;
using WeltaTra.Core;
using WeltaTra.CustomViews;
using WeltaTra.Models;
using WeltaTra.ViewModels;

namespace WeltaTra.Views.Popups;

public partial class EditNotificationRulePopup : ContentView
{
    /// <summary>
    /// Kept so SetText can pick the frame height from the rule's CustomNotificationType.
    /// </summary>
    private RuleItem _ruleItem;
    /// <summary>
    /// Built from the rule in the constructor; SetText reads its picker option lists.
    /// </summary>
    private EditNotificationRuleViewModel _viewModel;

    #region Default Constructor

    /// <summary>
    /// EditNotificationRulePopup constructor.
    /// </summary>
    /// <param name="ruleItem"></param>
    public EditNotificationRulePopup(RuleItem ruleItem)
    {
        // Must run first, because SetText writes to the named controls this creates.
        InitializeComponent();
        _ruleItem = ruleItem;
        // The view model has to exist before SetText, which reads its option lists.
        _viewModel = new EditNotificationRuleViewModel(_ruleItem);
        BindingContext = _viewModel;
        SetText();
    }

    #endregion

    #region Setup Data

    /// <summary>
    /// To set text
    /// </summary>
    private void SetText()
    {
        lblNotification.Text = Core.LanguageResourceManager.LBL_NOTIFICATION;

        // The frame height depends on the rule type. A type not listed here leaves HeightRequest
        // at whatever it already was.
        switch (_ruleItem.CustomNotificationType)
        {
            case CustomNotificationType.DOB:
                gContextBorder.HeightRequest = 430;
                break;
            case CustomNotificationType.Licenses:
            case CustomNotificationType.AntiPass:
                gContextBorder.HeightRequest = 420;
                break;
            case CustomNotificationType.State:
            case CustomNotificationType.Zip:
                gContextBorder.HeightRequest = 380;
                break;
            case CustomNotificationType.TimeRestriction:
                gContextBorder.HeightRequest = 480;
                break;
        }

        pkrAntiPassFrame.ItemsSource = _viewModel.AntiPassFramePickerOptions;
        lblFrame.Text = Core.LanguageResourceManager.LBL_TIME_FRAME + StringResources.Lookup(63223);

        lblCustomTimeTitle.Text = StringResources.Lookup(63092);
        lblMondayFilter.Text = Constants.FilterColumnsConstants.DETAILS_MONDAY;
        lblTuesdayFilter.Text = Constants.FilterColumnsConstants.DETAILS_TUESDAY;
        lblWednesdayFilter.Text = Constants.FilterColumnsConstants.DETAILS_WEDNESDAY;
        lblThursdayFilter.Text = Constants.FilterColumnsConstants.DETAILS_THURSDAY;
        lblFridayFilter.Text = Constants.FilterColumnsConstants.DETAILS_FRIDAY;
        lblSaturdayFilter.Text = Constants.FilterColumnsConstants.DETAILS_SATURDAY;
        lblSundayFilter.Text = Constants.FilterColumnsConstants.DETAILS_SUNDAY;

        // Both the From and To pickers are given the same TimeRestrictionFromPickerOptions list.
        pkrFromRestriction.ItemsSource = _viewModel.TimeRestrictionFromPickerOptions;
        pkrToRestriction.ItemsSource = _viewModel.TimeRestrictionFromPickerOptions;
        pkrTimeLimit.ItemsSource = _viewModel.TimeRestrictionLimitPickerOptions;
        btnSave.Text = LanguageResourceManager.LBL_SAVE;
        entNotificationMessage.Placeholder = Core.LanguageResourceManager.LBL_ENTER_DETAILS;
        btnSaveCustomTime.Text = LanguageResourceManager.LBL_SAVE;
        btnDelete.Text = LanguageResourceManager.LBL_DELETE;
    }

    /// <summary>
    /// To close notification popup.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void CloseSubNotificationPopupAction(object sender, EventArgs e)
    {
        // If no close action has been registered, the null-conditional call does nothing.
        ActionSingleton.Instance.CloseSubNotificationPopupAction?.Invoke();
    }

    #endregion

    #region Entry Properties Data

    /// <summary>
    /// To filter Entry Text Changed
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void EntryStateTextChanged(object sender, TextChangedEventArgs e)
    {
        try
        {
            // A cleared or non-Entry sender is ignored, so empty text is never filtered.
            if (sender is not Entry entry || entry.Text == null)
                return;

            // Plus signs are removed before the digit pattern is checked, so a typed "+" is
            // dropped rather than rejected.
            string text = entry.Text.Replace("+", "");
            // Any text failing the number pattern puts back the previous value, so the bad
            // keystroke is undone.
            if (!Regex.IsMatch(text, Constants.RegexConstants.ONLY_NUMBER_PATTERN))
            {
                entry.Text = e.OldTextValue;
                return;
            }
            else if (text == Constants.StringConstants.TWO || text == Constants.StringConstants.THREE)
            {
                entry.Text = e.OldTextValue;
                return;
            }
            else if (entry.Text != text)
            {
                entry.Text = text;
            }
        }
        catch (Exception ex)
        {
            LogHandler.LogError(exception: ex);
        }
    }

    /// <summary>
    /// To filter Entry Text Changed
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void EntryZipTextChanged(object sender, TextChangedEventArgs e)
    {
        try
        {
            if (sender is not Entry entry || entry.Text == null)
                return;

            // Every occurrence of the ZERO constant is removed before the value is parsed.
            string newText = entry.Text.Replace(Constants.StringConstants.ZERO, string.Empty);

            if (!string.IsNullOrEmpty(newText))
            {
                if (int.TryParse(newText, out int number))
                {
                    // Only whole numbers from 0 to 60 are kept. For example, if what remains
                    // parses to 75, it exceeds 60 and the entry reverts.
                    if (number < 0)
                    {
                        entry.Text = e.OldTextValue;
                        return;
                    }
                    else if (number > 60)
                    {
                        entry.Text = e.OldTextValue;
                        return;
                    }
                }
                else
                {
                    entry.Text = e.OldTextValue;
                    return;
                }
            }

            // An empty result skips the range checks and is written back as-is, which lets the
            // field be cleared.
            if (entry.Text != newText)
            {
                entry.Text = newText;
            }
        }
        catch (Exception ex)
        {
            LogHandler.LogError(exception: ex);
        }
    }

    /// <summary>
    /// To filter Entry Text Changed
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void EntrySecondTextChanged(object sender, TextChangedEventArgs e)
    {
        try
        {
            if (sender is not Entry entry || entry.Text == null)
                return;

            string newText = entry.Text.Replace(Constants.StringConstants.ZERO, string.Empty);

            if (!string.IsNullOrEmpty(newText))
            {
                if (int.TryParse(newText, out int number))
                {
                    // Same filter as the zip handler, but the accepted range is 1 to 12. A
                    // remaining value of 13, or one that parses below 1, reverts to the old text.
                    if (number < 1)
                    {
                        entry.Text = e.OldTextValue;
                        return;
                    }
                    else if (number > 12)
                    {
                        entry.Text = e.OldTextValue;
                        return;
                    }
                }
                else
                {
                    entry.Text = e.OldTextValue;
                    return;
                }
            }

            // The text is written only when it changed, which keeps the re-raised TextChanged from
            // repeating.
            if (entry.Text != newText)
            {
                entry.Text = newText;
            }
        }
        catch (Exception ex)
        {
            LogHandler.LogError(exception: ex);
        }
    }

    #endregion
}

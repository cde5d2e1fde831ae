/*
 * Keeps the list of notification rules for a MAUI page, loading it from the CUSTOM_RULE_ITEMS
 * system setting and writing it back there as indented JSON on save. When that setting is blank, a
 * default rule set is built, stored and shown instead. TrigerSelection keeps the selection state:
 * one item's IsSelected and SelectedItemColor are set, and TitleText and MessageText copy that
 * rule. Add, edit and delete come in through ActionSingleton's UpdateNotificationListItemAction,
 * subscribed in the constructor. Loading uses System.Text.Json and saving uses Newtonsoft.Json, so
 * RuleItem has to round-trip under both serializers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using LanreviaLogHandler;
using WeltaTra.Core;
using WeltaTra.Models;
using QualaNor;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Newtonsoft.Json;

namespace WeltaTra.ViewModels;
public class NotificationViewModel : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// The setter raises no PropertyChanged, so a replacement made after a view binds would not be
    /// announced; here it is replaced only from the constructor path.
    /// </summary>
    public ObservableCollection<RuleItem> Rules { get; set; } = new();

    private bool isVisibleSubNotificationPoupUp;
    public bool IsVisibleSubNotificationPoupUp
    {
        get
        {
            return isVisibleSubNotificationPoupUp;
        }
        set
        {
            if (isVisibleSubNotificationPoupUp != value)
            {
                isVisibleSubNotificationPoupUp = value;
                OnPropertyChanged(nameof(IsVisibleSubNotificationPoupUp));
            }
        }
    }

    /// <summary>
    /// Shown until TrigerSelection copies a selected rule's Title in.
    /// </summary>
    private string titleText = "Expires on";
    public string TitleText
    {
        get
        {
            return titleText;
        }
        set
        {
            if (titleText != value)
            {
                titleText = value;
                OnPropertyChanged(nameof(TitleText));
            }
        }
    }

    private string messageText = "Card expires Older than 30 Days";
    public string MessageText
    {
        get
        {
            return messageText;
        }
        set
        {
            if (messageText != value)
            {
                messageText = value;
                OnPropertyChanged(nameof(MessageText));
            }
        }
    }

    /// <summary>
    /// Each read of this property builds a new Command instance.
    /// </summary>
    public ICommand SelectRuleItemCommand => new Command(_SelectRuleItemCommand);

    private void _SelectRuleItemCommand(object obj)
    {
        try
        {
            if (obj is RuleItem item)
            {
                // IndexOf gives -1 for an item not in the list; TrigerSelection(-1) then marks
                // every item unselected and leaves TitleText and MessageText as they were.
                var index = Rules.IndexOf(item);
                TrigerSelection(index);
            }
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }
    }

    public ICommand RuleItemEditCommand => new Command((a) =>
    {
        if (a is RuleItem item)
        {
            LogHandler.LogInfo(item.Age);
            // The rule object itself, not a copy, is passed to the singleton's action.
            ActionSingleton.Instance.LoadSubNotificationAction(item);
        }
    });

    public ICommand SaveCommand => new Command(_SaveCommand);

    private void _SaveCommand(object obj)
    {
        SaveChange();
    }

    public NotificationViewModel()
    {
        InitilizeRuleItems();
        // The singleton keeps a reference to this instance through this handler for as long as it
        // stays subscribed.
        ActionSingleton.Instance.UpdateNotificationListItemAction += UpdateNotificationListItemAction;
    }

    private void UpdateNotificationListItemAction(RuleItem item, NotificationAction action)
    {
        try
        {
            if (action == NotificationAction.Add)
            {
                Rules.Add(item);
                // FindIndex returns the first match by RuleId, so with the defaults an added item
                // whose RuleId is ITEM_MIN_AGE selects the age-18 rule at index 0, not the new
                // last item.
                var index = Rules.ToList().FindIndex(a => a.RuleId == item.RuleId);
                TrigerSelection(index);
            }
            else if (action == NotificationAction.Edit)
            {
                // The instance is looked up first and RuleId is the fallback; if neither matches,
                // index stays -1 and the indexer throws ArgumentOutOfRangeException, which is
                // caught and logged with nothing changed.
                var index = Rules.IndexOf(item);
                if (index < 0)
                    index = Rules.ToList().FindIndex(a => a.RuleId == item.RuleId);
                Rules[index] = item;
                TrigerSelection(index);
            }
            else if (action == NotificationAction.Delete)
            {
                var index = Rules.IndexOf(item);
                if (index < 0)
                    index = Rules.ToList().FindIndex(a => a.RuleId == item.RuleId);
                // The same -1 case throws here. After a removal, selection always moves back to
                // the first remaining rule.
                Rules.RemoveAt(index);
                if (Rules.Count > 0)
                {
                    TrigerSelection(0);
                }
                else
                {
                    // Placeholder text for an empty list, since there is no rule left to copy
                    // from.
                    TitleText = "Empty Rule";
                    MessageText = "click to add new rules";
                }
            }
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }
    }

    private void InitilizeRuleItems()
    {
        {
            try
            {
                // Same settings key that SaveChange and ResetRules write.
                var ruleItems = DatabaseUtility.GetSystemSettings("CUSTOM_RULE_ITEMS");
                var items = new List<RuleItem>();
                if (!string.IsNullOrWhiteSpace(ruleItems))
                {
                    // A stored literal "null" deserializes to null and becomes an empty list, so
                    // no rule is selected and no defaults are seeded, because the string was not
                    // blank.
                    items = System.Text.Json.JsonSerializer.Deserialize<List<RuleItem>>(ruleItems);
                    if (items == null)
                        items = new List<RuleItem>();

                    Rules = new ObservableCollection<RuleItem>(items);
                    if (Rules.Count > 0)
                    {
                        TrigerSelection(0);
                    }
                }
                else
                {
                    ResetRules();
                }
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }
    }

    private void TrigerSelection(int index)
    {
        try
        {
            if (Rules.Count > 0)
            {
                // Exactly one index is selected per pass; any index outside 0..Count-1 leaves
                // every item unselected.
                for (int i = 0; i < Rules.Count; i++)
                {
                    if (i == index)
                    {
                        TitleText = Rules[index].Title;
                        MessageText = Rules[index].Message;
                        // A missing resource leaves the color unchanged but still sets IsSelected.
                        // A resource that is not a Color throws InvalidCastException, which is
                        // caught, and the items after it are left unprocessed.
                        Application.Current.Resources.TryGetValue("SelectionRuleColor", out object value);
                        if (value != null)
                        {
                            Rules[index].SelectedItemColor = (Color)value;
                        }
                        Rules[index].IsSelected = true;
                    }
                    else
                    {
                        Application.Current.Resources.TryGetValue("White", out object color);
                        if (color != null)
                        {
                            Rules[i].SelectedItemColor = (Color)color;
                        }
                        Rules[i].IsSelected = false;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }
    }

    private void SaveChange()
    {
        try
        {
            // An empty list is neither saved nor followed by closing the popup, so deleting every
            // rule is not persisted by this method.
            if (Rules.Count > 0)
            {
                var rules = JsonConvert.SerializeObject(Rules, Formatting.Indented);
                DatabaseUtility.SetSystemSettings("CUSTOM_RULE_ITEMS", rules);
                // Runs only after the setting has been written. If the action has no subscriber,
                // Invoke throws NullReferenceException, which is caught and logged, and the saved
                // data remains.
                ActionSingleton.Instance.CloseDestinationSettingsPopupAction.Invoke();
            }
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }
    }

    private void ResetRules()
    {
        DatabaseUtility.GetSystemSettings("CUSTOM_RULE_ITEMS");

        #region rule items
        List<RuleItem> rules = new List<RuleItem>()
        {
            new RuleItem()
            {
                // The first two rules share RuleId ITEM_MIN_AGE and differ only in Age (18 and
                // 21), so every RuleId lookup in this class finds the age-18 one.
                CustomNotificationType = CustomNotificationType.DOB,
                RuleId = "ITEM_MIN_AGE",
                Title = LanguageResourceManager.LBL_FORBIDDEN_BY_AGE,
                Message = LanguageResourceManager.MSG_NOTIF_MIN_AGE,
                AgeTypeis = AgeType.Less,
                Age = "18"
            },
            new RuleItem()
            {
                CustomNotificationType = CustomNotificationType.DOB,
                RuleId = "ITEM_MIN_AGE",
                Title = LanguageResourceManager.LBL_FORBIDDEN_BY_AGE,
                Message = LanguageResourceManager.MSG_NOTIF_MIN_AGE,
                AgeTypeis = AgeType.Less,
                Age = "21"
            },
            new RuleItem()
            {
                CustomNotificationType = CustomNotificationType.Licenses,
                RuleId = "ITEM_EXPIRED_CARD",
                Title = LanguageResourceManager.LBL_EXPIRED_CARD,
                Message = LanguageResourceManager.MSG_NOTIF_LICENSE_EXPIRED
            },
            new RuleItem()
            {
                CustomNotificationType = CustomNotificationType.AntiPass,
                RuleId = "ITEM_ANTI_PASS",
                Title = LanguageResourceManager.LBL_ANTI_PASS,
                Message = LanguageResourceManager.MSG_NOTIF_RECENTLY_SCANNED,
                AntiPassTimeFrameDuration = AntiPassTimeFrameType.Minute,
                AntiTimeFrame = "0"
            },
            new RuleItem()
            {
                CustomNotificationType = CustomNotificationType.TimeRestriction,
                RuleId = "ITEM_TIME_RESTRICTED",
                Title = LanguageResourceManager.LBL_TIME_RESTRICTED,
                Message = LanguageResourceManager.MSG_NOTIF_OUTSIDE_HOURS,
                TimeLimitInTimeInterval = TimeLimitFormatType.Daily,
                CustomDaysFromTimeRestriction = "1,1,1,1,1,1,1",
                FromHrTimeRestriction = "12",
                FromMinTimeRestriction = "00",
                FromMeridiemTimeRestriction = TimeFormatType.AM,
                ToHrTimeRestriction = "12",
                ToMinTimeRestriction = "00",
                ToMeridiemTimeRestriction = TimeFormatType.PM
            }
        };
        #endregion

        // The defaults are stored at once, so the next load reads them instead of building them
        // again.
        var ruleJson = JsonConvert.SerializeObject(rules, Formatting.Indented);
        DatabaseUtility.SetSystemSettings("CUSTOM_RULE_ITEMS", ruleJson);

        Rules = new ObservableCollection<RuleItem>(rules);
        if (Rules.Count > 0)
        {
            TrigerSelection(0);
        }
    }

    protected virtual void OnPropertyChanged(string propertyName)
    {
        // With no subscriber nothing is raised.
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}

/*
 * Backs a page that edits or deletes one notification rule, and the rule's kind decides which
 * input sections are shown. The constructor copies the given rule into bindable text, checkbox and
 * picker properties, and picks visibility flags and picker selections for that kind. Picker
 * commands and the day-preset logic then change this state as the user works, and the custom-days
 * popup edits the seven weekday flags in place. Save and delete share one routine that loads the
 * stored rule list from system settings, finds the matching entry, updates or removes it, writes
 * the list back and signals the rest of the app through ActionSingleton.
 */
using System.ComponentModel;
using System.Text.Json;
using System.Windows.Input;
using LanreviaLogHandler;
using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.Views.Popups;
using Microsoft.Maui.Controls;
using Newtonsoft.Json;


namespace WeltaTra.ViewModels;

public class EditNotificationRuleViewModel : INotifyPropertyChanged
{
    /// <summary>
    /// Shows the custom weekday popup. It opens when Custom is picked as the time limit and closes
    /// through the popup's save command.
    /// </summary>
    private bool _isVisibleCustomTimeRestrictionPoupUp;
    /// <summary>
    /// The seven weekday flags start as true, so every day counts as checked until a Custom rule's
    /// stored day string or a limit preset changes them.
    /// </summary>
    private bool _isCheckForMonday = true;
    private bool _isCheckForTuesday = true;
    private bool _isCheckForWednesday = true;
    private bool _isCheckForThursday = true;
    private bool _isCheckForFriday = true;
    private bool _isCheckForSaturday = true;
    private bool _isCheckForSunday = true;
    /// <summary>
    /// The rule being edited. SaveData copies saved edits back onto this same object and hands it
    /// to the list-update action, and IsItemExist uses its RuleId and Age to find the stored copy.
    /// </summary>
    private RuleItem _ruleItem;
    /// <summary>
    /// Starting header text. Each rule kind handled in LoadViewModelData replaces it with its own
    /// header.
    /// </summary>
    private string _subTitleText = LanguageResourceManager.MSG_NOTIF_HEADER_AGE;
    /// <summary>
    /// Age comparison labels. LoadViewModelData resets both and switches the first to "&lt; = " for
    /// rules whose age type is More.
    /// </summary>
    private string _ageFirstText = "> = ";
    private string _ageSecondText = "> = ";
    private string _titleText = "";
    /// <summary>
    /// Starting anti-pass text. For AntiPass rules LoadViewModelData replaces it with the rule's
    /// stored time frame.
    /// </summary>
    private string _antiPassText = "1. 1 Minute";
    private string _notificationMessageText = "";
    private string _ageText = "";
    /// <summary>
    /// The hour and minute texts for the restriction window start empty and are filled only for
    /// TimeRestriction rules.
    /// </summary>
    private string _timeRestrictionFromHrText = string.Empty;
    private string _timeRestrictionFromMinText = string.Empty;
    private string _timeRestrictionToHrText = string.Empty;
    private string _timeRestrictionToMinText = string.Empty;
    /// <summary>
    /// Section visibility flags. Each rule kind handled in LoadViewModelData sets all five, so
    /// these starting values matter only for kinds it does not handle.
    /// </summary>
    private bool _isAgeNotificationStackVisible = true;
    private bool _isLicenseVisible;
    private bool _isAntiPassStackVisible;
    private bool _isTimeRestrictionStackVisible;
    private bool _isBtnDeleteVisible = true;
    /// <summary>
    /// Fixed option lists behind the pickers. The selected-item setters look up the chosen option's
    /// index in these lists, so a choice must be one of these instances to get an index other than
    /// -1.
    /// </summary>
    private List<PickerOption<string, AntiPassTimeFrameType>> _antiPassFramePickerOptions = new List<PickerOption<string, AntiPassTimeFrameType>>()
    {
        new PickerOption<string, AntiPassTimeFrameType> { Text = "1. 1 Minute", Value = AntiPassTimeFrameType.Minute },
        new PickerOption<string, AntiPassTimeFrameType> { Text = "2. Hours", Value = AntiPassTimeFrameType.Hour }
    };
    /// <summary>
    /// AM/PM options, used by both the From picker and the To picker.
    /// </summary>
    private List<PickerOption<string, TimeFormatType>> _timeRestrictionFromPickerOptions = new List<PickerOption<string, TimeFormatType>>()
    {
        new PickerOption<string, TimeFormatType> { Text = "AM", Value = TimeFormatType.AM },
        new PickerOption<string, TimeFormatType> { Text = "PM", Value = TimeFormatType.PM }
    };
    private List<PickerOption<string, TimeLimitFormatType>> _timeRestrictionLimitPickerOptions = new List<PickerOption<string, TimeLimitFormatType>>()
    {
        new PickerOption<string, TimeLimitFormatType> { Text = "Daily", Value = TimeLimitFormatType.Daily },
        new PickerOption<string, TimeLimitFormatType> { Text = "Weekdays", Value = TimeLimitFormatType.WeekDays },
        new PickerOption<string, TimeLimitFormatType> { Text = "Weekends", Value = TimeLimitFormatType.Weekends },
        new PickerOption<string, TimeLimitFormatType> { Text = "Custom", Value = TimeLimitFormatType.Custom }
    };
    /// <summary>
    /// Each picker keeps three linked values: the selected option, its index in the option list and
    /// its display text. Setting the option property updates the other two.
    /// </summary>
    private string _antiPassFrameSelectedItemText = "1. 1 Minute";
    private int _antiPassFrameSelectedItemIndex;
    private PickerOption<string, AntiPassTimeFrameType> _antiPassFrameSelectedItem;
    private string _timeRestrictionFromSelectedItemText = "AM";
    private int _timeRestrictionFromSelectedItemIndex;
    private PickerOption<string, TimeFormatType> _timeRestrictionFromSelectedItem;
    private string _timeRestrictionLimitSelectedItemText = "Daily";
    private int _timeRestrictionLimitSelectedItemIndex;
    private PickerOption<string, TimeLimitFormatType> _timeRestrictionLimitSelectedItem;
    private string _timeRestrictionToSelectedItemText = "PM";
    private int _timeRestrictionToSelectedItemIndex;
    private PickerOption<string, TimeFormatType> _timeRestrictionToSelectedItem;
    public event PropertyChangedEventHandler PropertyChanged;

    public bool IsVisibleCustomTimeRestrictionPoupUp
    {
        get { return _isVisibleCustomTimeRestrictionPoupUp; }
        set { _isVisibleCustomTimeRestrictionPoupUp = value; OnPropertyChanged(nameof(IsVisibleCustomTimeRestrictionPoupUp)); }
    }
    public bool IsCheckForMonday
    {
        get { return _isCheckForMonday; }
        set { _isCheckForMonday = value; OnPropertyChanged(nameof(IsCheckForMonday)); }
    }
    public bool IsCheckForTuesday
    {
        get { return _isCheckForTuesday; }
        set { _isCheckForTuesday = value; OnPropertyChanged(nameof(IsCheckForTuesday)); }
    }
    public bool IsCheckForWednesday
    {
        get { return _isCheckForWednesday; }
        set { _isCheckForWednesday = value; OnPropertyChanged(nameof(IsCheckForWednesday)); }
    }
    public bool IsCheckForThursday
    {
        get { return _isCheckForThursday; }
        set { _isCheckForThursday = value; OnPropertyChanged(nameof(IsCheckForThursday)); }
    }
    public bool IsCheckForFriday
    {
        get { return _isCheckForFriday; }
        set { _isCheckForFriday = value; OnPropertyChanged(nameof(IsCheckForFriday)); }
    }
    public bool IsCheckForSaturday
    {
        get { return _isCheckForSaturday; }
        set { _isCheckForSaturday = value; OnPropertyChanged(nameof(IsCheckForSaturday)); }
    }
    public bool IsCheckForSunday
    {
        get { return _isCheckForSunday; }
        set { _isCheckForSunday = value; OnPropertyChanged(nameof(IsCheckForSunday)); }
    }
    public string SubTitleText
    {
        get { return _subTitleText; }
        set { _subTitleText = value; OnPropertyChanged(nameof(SubTitleText)); }
    }
    public string AgeFirstText
    {
        get { return _ageFirstText; }
        set { _ageFirstText = value; OnPropertyChanged(nameof(AgeFirstText)); }
    }
    public string AgeSecondText
    {
        get { return _ageSecondText; }
        set { _ageSecondText = value; OnPropertyChanged(nameof(AgeSecondText)); }
    }
    public string TitleText
    {
        get { return _titleText; }
        set { _titleText = value; OnPropertyChanged(nameof(TitleText)); }
    }
    public string AntiPassText
    {
        get { return _antiPassText; }
        set { _antiPassText = value; OnPropertyChanged(nameof(AntiPassText)); }
    }
    public string NotificationMessageText
    {
        get { return _notificationMessageText; }
        set { _notificationMessageText = value; OnPropertyChanged(nameof(NotificationMessageText)); }
    }
    public string AgeText
    {
        get { return _ageText; }
        set { _ageText = value; OnPropertyChanged(nameof(AgeText)); }
    }
    public string TimeRestrictionFromHrText
    {
        get { return _timeRestrictionFromHrText; }
        set
        {
            // Only a changed value raises PropertyChanged, so writing the same text again sends no
            // notification.
            if (_timeRestrictionFromHrText != value)
            {
                _timeRestrictionFromHrText = value;
                OnPropertyChanged(nameof(TimeRestrictionFromHrText));
            }
        }
    }
    public string TimeRestrictionFromMinText
    {
        get { return _timeRestrictionFromMinText; }
        set
        {
            if (_timeRestrictionFromMinText != value)
            {
                _timeRestrictionFromMinText = value;
                OnPropertyChanged(nameof(TimeRestrictionFromMinText));
            }
        }
    }
    public string TimeRestrictionToHrText
    {
        get { return _timeRestrictionToHrText; }
        set
        {
            if (_timeRestrictionToHrText != value)
            {
                _timeRestrictionToHrText = value;
                OnPropertyChanged(nameof(TimeRestrictionToHrText));
            }
        }
    }
    public string TimeRestrictionToMinText
    {
        get { return _timeRestrictionToMinText; }
        set
        {
            if (_timeRestrictionToMinText != value)
            {
                _timeRestrictionToMinText = value;
                OnPropertyChanged(nameof(TimeRestrictionToMinText));
            }
        }
    }
    public bool IsAgeNotificationStackVisible
    {
        get { return _isAgeNotificationStackVisible; }
        set { _isAgeNotificationStackVisible = value; OnPropertyChanged(nameof(IsAgeNotificationStackVisible)); }
    }
    public bool IsLicenseVisible
    {
        get { return _isLicenseVisible; }
        set { _isLicenseVisible = value; OnPropertyChanged(nameof(IsLicenseVisible)); }
    }
    public bool IsAntiPassStackVisible
    {
        get { return _isAntiPassStackVisible; }
        set { _isAntiPassStackVisible = value; OnPropertyChanged(nameof(IsAntiPassStackVisible)); }
    }
    public bool IsTimeRestrictionStackVisible
    {
        get { return _isTimeRestrictionStackVisible; }
        set { _isTimeRestrictionStackVisible = value; OnPropertyChanged(nameof(IsTimeRestrictionStackVisible)); }
    }
    public bool IsBtnDeleteVisible
    {
        get { return _isBtnDeleteVisible; }
        set { _isBtnDeleteVisible = value; OnPropertyChanged(nameof(IsBtnDeleteVisible)); }
    }
    /// <summary>
    /// The option lists are exposed for binding. The setters are private and nothing in this class
    /// replaces the lists.
    /// </summary>
    public List<PickerOption<string, AntiPassTimeFrameType>> AntiPassFramePickerOptions
    {
        get => _antiPassFramePickerOptions;
        private set => _antiPassFramePickerOptions = value;
    }
    public List<PickerOption<string, TimeFormatType>> TimeRestrictionFromPickerOptions
    {
        get => _timeRestrictionFromPickerOptions;
        private set => _timeRestrictionFromPickerOptions = value;
    }
    public List<PickerOption<string, TimeLimitFormatType>> TimeRestrictionLimitPickerOptions
    {
        get => _timeRestrictionLimitPickerOptions;
        private set => _timeRestrictionLimitPickerOptions = value;
    }
    public string AntiPassFrameSelectedItemText
    {
        get { return _antiPassFrameSelectedItemText; }
        set { _antiPassFrameSelectedItemText = value; OnPropertyChanged(nameof(AntiPassFrameSelectedItemText)); }
    }
    public int AntiPassFrameSelectedItemIndex
    {
        get { return _antiPassFrameSelectedItemIndex; }
        set { _antiPassFrameSelectedItemIndex = value; OnPropertyChanged(nameof(AntiPassFrameSelectedItemIndex)); }
    }
    public PickerOption<string, AntiPassTimeFrameType> AntiPassFrameSelectedItem
    {
        get { return _antiPassFrameSelectedItem; }
        set
        {
            if (_antiPassFrameSelectedItem != value)
            {
                // For a different option, the index comes from AntiPassFramePickerOptions and the
                // text from the option itself. Both are set before PropertyChanged fires for the
                // option, so the bound index and text already match it.
                _antiPassFrameSelectedItem = value; AntiPassFrameSelectedItemIndex = AntiPassFramePickerOptions.IndexOf(_antiPassFrameSelectedItem); AntiPassFrameSelectedItemText = _antiPassFrameSelectedItem.Text; OnPropertyChanged(nameof(AntiPassFrameSelectedItem));
            }
        }
    }
    public string TimeRestrictionFromSelectedItemText
    {
        get { return _timeRestrictionFromSelectedItemText; }
        set { _timeRestrictionFromSelectedItemText = value; OnPropertyChanged(nameof(TimeRestrictionFromSelectedItemText)); }
    }
    public int TimeRestrictionFromSelectedItemIndex
    {
        get { return _timeRestrictionFromSelectedItemIndex; }
        set { _timeRestrictionFromSelectedItemIndex = value; OnPropertyChanged(nameof(TimeRestrictionFromSelectedItemIndex)); }
    }
    public PickerOption<string, TimeFormatType> TimeRestrictionFromSelectedItem
    {
        get { return _timeRestrictionFromSelectedItem; }
        set
        {
            if (_timeRestrictionFromSelectedItem != value)
            {
                // Same linking as the anti-pass picker: the index comes from the AM/PM list and
                // the text from the option, both set before the option's own notification.
                _timeRestrictionFromSelectedItem = value; TimeRestrictionFromSelectedItemIndex = TimeRestrictionFromPickerOptions.IndexOf(_timeRestrictionFromSelectedItem); TimeRestrictionFromSelectedItemText = _timeRestrictionFromSelectedItem.Text; OnPropertyChanged(nameof(TimeRestrictionFromSelectedItem));
            }
        }
    }
    public string TimeRestrictionLimitSelectedItemText
    {
        get { return _timeRestrictionLimitSelectedItemText; }
        set { _timeRestrictionLimitSelectedItemText = value; OnPropertyChanged(nameof(TimeRestrictionLimitSelectedItemText)); }
    }
    public int TimeRestrictionLimitSelectedItemIndex
    {
        get { return _timeRestrictionLimitSelectedItemIndex; }
        set { _timeRestrictionLimitSelectedItemIndex = value; OnPropertyChanged(nameof(TimeRestrictionLimitSelectedItemIndex)); }
    }
    public PickerOption<string, TimeLimitFormatType> TimeRestrictionLimitSelectedItem
    {
        get { return _timeRestrictionLimitSelectedItem; }
        set
        {
            if (_timeRestrictionLimitSelectedItem != value)
            {
                // Index and text follow the chosen limit option. Handlers that need the matching
                // weekday flags call TimeLimitSelectSetDays after this setter runs.
                _timeRestrictionLimitSelectedItem = value; TimeRestrictionLimitSelectedItemIndex = TimeRestrictionLimitPickerOptions.IndexOf(_timeRestrictionLimitSelectedItem); TimeRestrictionLimitSelectedItemText = _timeRestrictionLimitSelectedItem.Text; OnPropertyChanged(nameof(TimeRestrictionLimitSelectedItem));
            }
        }
    }
    public string TimeRestrictionToSelectedItemText
    {
        get { return _timeRestrictionToSelectedItemText; }
        set { _timeRestrictionToSelectedItemText = value; OnPropertyChanged(nameof(TimeRestrictionToSelectedItemText)); }
    }
    public int TimeRestrictionToSelectedItemIndex
    {
        get { return _timeRestrictionToSelectedItemIndex; }
        set { _timeRestrictionToSelectedItemIndex = value; OnPropertyChanged(nameof(TimeRestrictionToSelectedItemIndex)); }
    }
    public PickerOption<string, TimeFormatType> TimeRestrictionToSelectedItem
    {
        get { return _timeRestrictionToSelectedItem; }
        set
        {
            if (_timeRestrictionToSelectedItem != value)
            {
                // The To option's index is looked up in TimeRestrictionFromPickerOptions, the
                // AM/PM list it shares with the From picker.
                _timeRestrictionToSelectedItem = value; TimeRestrictionToSelectedItemIndex = TimeRestrictionFromPickerOptions.IndexOf(_timeRestrictionToSelectedItem); TimeRestrictionToSelectedItemText = _timeRestrictionToSelectedItem.Text; OnPropertyChanged(nameof(TimeRestrictionToSelectedItem));
            }
        }
    }

    /// <summary>
    /// Loads the view state at once, so every bound property holds the rule's values as soon as the
    /// instance exists.
    /// </summary>
    public EditNotificationRuleViewModel(RuleItem ruleItem)
    {
        _ruleItem = ruleItem;
        LoadViewModelData();
    }

    /// <summary>
    /// Fills the bindable state from _ruleItem by rule kind. Age/DOB, State/Zip, Licenses, AntiPass
    /// and TimeRestriction each set the title, the message and all visibility flags, and any other
    /// kind keeps the field defaults. Only the Age/DOB branch bases delete visibility on RuleId:
    /// State and Zip always show delete, and the other three kinds always hide it.
    /// </summary>
    private void LoadViewModelData()
    {
        PickerOption<string, TimeFormatType> timeRestrictionFrom;
        if (_ruleItem.CustomNotificationType is CustomNotificationType.Age or CustomNotificationType.DOB)
        {
            TitleText = _ruleItem.Title;
            NotificationMessageText = _ruleItem.Message;
            AgeText = _ruleItem.Age;
            AgeFirstText = "> = ";
            if (_ruleItem.AgeTypeis == AgeType.More)
                AgeFirstText = "< = ";
            AgeSecondText = "> = ";
            SubTitleText = LanguageResourceManager.MSG_NOTIF_HEADER_AGE;
            IsAgeNotificationStackVisible = true;
            IsLicenseVisible = false;
            IsAntiPassStackVisible = false;
            IsTimeRestrictionStackVisible = false;
            // Rules with RuleId "1" or "2" show no delete button here. Any other age or DOB rule
            // does.
            if (_ruleItem.RuleId == "1" || _ruleItem.RuleId == "2")
                IsBtnDeleteVisible = false;
            else
                IsBtnDeleteVisible = true;
        }
        else if (_ruleItem.CustomNotificationType == CustomNotificationType.State ||
            _ruleItem.CustomNotificationType == CustomNotificationType.Zip)
        {
            // State and Zip share one branch: title, message and header only, with no extra input
            // section.
            SubTitleText = LanguageResourceManager.MSG_NOTIF_HEADER;
            TitleText = _ruleItem.Title;
            NotificationMessageText = _ruleItem.Message;
            IsAgeNotificationStackVisible = false;
            IsLicenseVisible = false;
            IsAntiPassStackVisible = false;
            IsTimeRestrictionStackVisible = false;
            IsBtnDeleteVisible = true;
        }
        else if (_ruleItem.CustomNotificationType == CustomNotificationType.Licenses)
        {
            SubTitleText = LanguageResourceManager.MSG_NOTIF_HEADER;
            TitleText = _ruleItem.Title;
            NotificationMessageText = _ruleItem.Message;
            IsAgeNotificationStackVisible = false;
            IsLicenseVisible = true;
            IsAntiPassStackVisible = false;
            IsTimeRestrictionStackVisible = false;
            IsBtnDeleteVisible = false;
        }
        else if (_ruleItem.CustomNotificationType == CustomNotificationType.AntiPass)
        {
            // AntiPass rules get the rescan header and the anti-pass section, and their stored
            // frame text goes into AntiPassText.
            SubTitleText = LanguageResourceManager.MSG_NOTIF_HEADER_RESCAN;
            TitleText = _ruleItem.Title;
            NotificationMessageText = _ruleItem.Message;
            IsAgeNotificationStackVisible = false;
            IsLicenseVisible = false;
            IsAntiPassStackVisible = true;
            IsTimeRestrictionStackVisible = false;
            IsBtnDeleteVisible = false;
            AntiPassText = _ruleItem.AntiTimeFrame;
            // Selects the option whose Value matches the stored duration. With no match, the first
            // option (Minute) is used, so the picker always has a selection and SaveData can read
            // its Value.
            var result = AntiPassFramePickerOptions.Where(x => x.Value == _ruleItem.AntiPassTimeFrameDuration).FirstOrDefault();
            if (result != null)
                AntiPassFrameSelectedItem = result;
            else
                AntiPassFrameSelectedItem = AntiPassFramePickerOptions[0];
        }
        else if (_ruleItem.CustomNotificationType == CustomNotificationType.TimeRestriction)
        {
            IsLicenseVisible = false;
            NotificationMessageText = _ruleItem.Message;
            IsAntiPassStackVisible = false;
            // The stored meridiem is converted by name. Its ToString result must be a
            // TimeFormatType name, or Enum.Parse throws, and nothing on the constructor path
            // catches the exception.
            var timeRestrictionFromMeridiem = Enum.Parse<TimeFormatType>(_ruleItem.FromMeridiemTimeRestriction.ToString());
            IsTimeRestrictionStackVisible = true;
            IsAgeNotificationStackVisible = false;
            TitleText = _ruleItem.Title;
            SubTitleText = LanguageResourceManager.MSG_NOTIF_HEADER_TIME;
            IsBtnDeleteVisible = false;
            // Falls back to the first option, AM, when no option matches the stored From meridiem.
            timeRestrictionFrom = TimeRestrictionFromPickerOptions.Where(x => x.Value == timeRestrictionFromMeridiem).FirstOrDefault();
            if (timeRestrictionFrom != null)
                TimeRestrictionFromSelectedItem = timeRestrictionFrom;
            else
                TimeRestrictionFromSelectedItem = TimeRestrictionFromPickerOptions[0];

            // These run after the meridiem is set. The setters notify only when the text differs
            // from the current value.
            TimeRestrictionFromMinText = _ruleItem.FromMinTimeRestriction;
            TimeRestrictionFromHrText = _ruleItem.FromHrTimeRestriction;

            TimeRestrictionToMinText = _ruleItem.ToMinTimeRestriction;
            TimeRestrictionToHrText = _ruleItem.ToHrTimeRestriction;
            // The To meridiem uses the same by-name conversion. With no match it falls back to
            // index 1, PM, so an unmatched window still reads AM to PM.
            var timeRestrictionToMeridiem = Enum.Parse<TimeFormatType>(_ruleItem.ToMeridiemTimeRestriction.ToString());
            var timeRestrictionTo = TimeRestrictionFromPickerOptions.Where(x => x.Value == timeRestrictionToMeridiem).FirstOrDefault();
            if (timeRestrictionTo != null)
                TimeRestrictionToSelectedItem = timeRestrictionTo;
            else
                TimeRestrictionToSelectedItem = TimeRestrictionFromPickerOptions[1];

            // The limit is converted by name to TimeLimitFormatType and defaults to Daily. For
            // Daily, WeekDays or Weekends the weekday flags are not set here and keep their
            // starting true values.
            var timeLimitInTimeInterval = Enum.Parse<TimeLimitFormatType>(_ruleItem.TimeLimitInTimeInterval.ToString());
            var timeRestrictionLimit = TimeRestrictionLimitPickerOptions.Where(x => x.Value == timeLimitInTimeInterval).FirstOrDefault();
            if (timeRestrictionLimit != null)
                TimeRestrictionLimitSelectedItem = timeRestrictionLimit;
            else
                TimeRestrictionLimitSelectedItem = TimeRestrictionLimitPickerOptions[0];

            // Stored days are read at load time only when the loaded limit is Custom.
            if (TimeRestrictionLimitSelectedItem.Value == TimeLimitFormatType.Custom)
            {
                // The stored day string holds seven comma-separated entries, Monday first, as
                // the save writes them: "1" checks that day, "0" leaves it unchecked.
                var daysToDisable = _ruleItem.CustomDaysFromTimeRestriction.ToString().Split(",");
                // The string needs at least seven entries, or this indexing throws. For example,
                // "1,1,1,1,1,0,0" checks Monday to Friday and clears Saturday and Sunday.
                IsCheckForMonday = daysToDisable[0] == "1";
                IsCheckForTuesday = daysToDisable[1] == "1";
                IsCheckForWednesday = daysToDisable[2] == "1";
                IsCheckForThursday = daysToDisable[3] == "1";
                IsCheckForFriday = daysToDisable[4] == "1";
                IsCheckForSaturday = daysToDisable[5] == "1";
                IsCheckForSunday = daysToDisable[6] == "1";
            }
        }
        return;
    }

    #region Command
    /// <summary>
    /// These are expression-bodied properties, so each read builds a new Command around the
    /// handler. The behaviour lives in the handler, not in any one Command instance.
    /// </summary>
    public ICommand AntiPassFrameItemSelectCommand => new Command<object>(OnAntiPassFrameItemSelectCommand);
    public ICommand TimeRestrictionFromItemSelectCommand => new Command<object>(OnTimeRestrictionFromItemSelectCommand);
    public ICommand TimeRestrictionToItemSelectCommand => new Command<object>(OnTimeRestrictionToItemSelectCommand);
    public ICommand TimeRestrictionLimitItemSelectCommand => new Command<object>(OnTimeRestrictionLimitItemSelectCommand);
    /// <summary>
    /// Closes the custom-days popup. The day flags themselves are saved only through
    /// BtnSaveCommand.
    /// </summary>
    public ICommand BtnSaveCustomTimeCommand => new Command<object>(OnBtnSaveCustomTimeCommand);

    /// <summary>
    /// Save validates first and then calls SaveData(true). Delete calls SaveData(false) directly.
    /// </summary>
    public ICommand BtnSaveCommand => new Command<object>(OnBtnSaveCommand);
    public ICommand BtnDeleteCommand => new Command<object>(OnBtnDeleteCommand);

    /// <summary>
    /// Sets the seven weekday flags from the chosen time-limit preset. Daily checks every day,
    /// WeekDays checks Monday to Friday, and Weekends checks only Saturday and Sunday. Custom
    /// reloads the days stored on _ruleItem, not the ones currently shown, and opens the popup. It
    /// reads TimeRestrictionLimitSelectedItem, so that must be set before this runs.
    /// </summary>
    void TimeLimitSelectSetDays()
    {
        if (TimeRestrictionLimitSelectedItem.Value == TimeLimitFormatType.Daily)
        {
            IsCheckForMonday = true;
            IsCheckForTuesday = true;
            IsCheckForWednesday = true;
            IsCheckForThursday = true;
            IsCheckForFriday = true;
            IsCheckForSaturday = true;
            IsCheckForSunday = true;
        }
        else if (TimeRestrictionLimitSelectedItem.Value == TimeLimitFormatType.WeekDays)
        {
            IsCheckForMonday = true;
            IsCheckForTuesday = true;
            IsCheckForWednesday = true;
            IsCheckForThursday = true;
            IsCheckForFriday = true;
            IsCheckForSaturday = false;
            IsCheckForSunday = false;
        }
        else if (TimeRestrictionLimitSelectedItem.Value == TimeLimitFormatType.Weekends)
        {
            IsCheckForMonday = false;
            IsCheckForTuesday = false;
            IsCheckForWednesday = false;
            IsCheckForThursday = false;
            IsCheckForFriday = false;
            IsCheckForSaturday = true;
            IsCheckForSunday = true;
        }
        else if (TimeRestrictionLimitSelectedItem.Value == TimeLimitFormatType.Custom)
        {
            // Same day parsing as on load: an entry of "1" checks that day. Choosing Custom
            // also opens the day picker popup.
            var daysToDisable = _ruleItem.CustomDaysFromTimeRestriction.ToString().Split(",");
            // A stored string shorter than seven entries throws here. The calling command catches
            // and logs the exception, but by then the limit selection has already changed.
            IsCheckForMonday = daysToDisable[0] == "1";
            IsCheckForTuesday = daysToDisable[1] == "1";
            IsCheckForWednesday = daysToDisable[2] == "1";
            IsCheckForThursday = daysToDisable[3] == "1";
            IsCheckForFriday = daysToDisable[4] == "1";
            IsCheckForSaturday = daysToDisable[5] == "1";
            IsCheckForSunday = daysToDisable[6] == "1";
            IsVisibleCustomTimeRestrictionPoupUp = true;
        }
    }

    /// <summary>
    /// Shared by save (isSave true) and delete (false). It reads the stored rule list as JSON from
    /// system settings and finds the entry matching _ruleItem through IsItemExist. It then either
    /// copies the edited fields into that entry and into _ruleItem, or removes the entry. The list
    /// is written back, the app is told to update its list with Edit or Delete, and the
    /// sub-notification popup closes. Any exception is logged, and if it happens before the write,
    /// the stored setting keeps its old value.
    /// </summary>
    void SaveData(bool isSave)
    {
        try
        {
            var remote = QualaNor.DatabaseUtility.GetSystemSettings(Constants.StringConstants.NOTIFICATION_RULE_REMOTE);
            List<RuleItem> notificationList = new List<RuleItem>();
            // With a blank setting nothing is written, no action fires and the popup stays open.
            if (!string.IsNullOrWhiteSpace(remote))
            {
                // Reads with System.Text.Json, but the list is written back below with
                // Newtonsoft.Json. A null result becomes an empty list.
                var deserializedData = System.Text.Json.JsonSerializer.Deserialize<List<RuleItem>>(remote);
                if (deserializedData == null)
                    deserializedData = new List<RuleItem>();
                notificationList = deserializedData;
                // With an empty list no entry is changed, yet the empty list is still written back
                // and the Edit or Delete action still fires.
                if (notificationList.Count > 0)
                {
                    // Stored rules are matched to the edited rule by RuleId and age, through
                    // IsItemExist, as the two default age rules share one RuleId.
                    int index = notificationList.ToList().FindIndex(IsItemExist);
                    // The index is found before _ruleItem.Age is replaced below, so the lookup
                    // uses the age the rule had when loaded. Updating Age first would make the
                    // lookup match on the new age instead.
                    if (isSave)
                    {
                        // The message is saved for every kind, and SelectedItemColor is cleared on
                        // the stored entry here and on _ruleItem further down.
                        notificationList[index].Message = NotificationMessageText;
                        notificationList[index].SelectedItemColor = null;
                        if (_ruleItem.CustomNotificationType is CustomNotificationType.Age or CustomNotificationType.DOB)
                        {
                            notificationList[index].Age = AgeText;
                            _ruleItem.Age = AgeText;
                        }
                        else if (_ruleItem.CustomNotificationType != CustomNotificationType.State &&
                            _ruleItem.CustomNotificationType != CustomNotificationType.Zip &&
                            _ruleItem.CustomNotificationType != CustomNotificationType.Licenses)
                        {
                            if (_ruleItem.CustomNotificationType == CustomNotificationType.AntiPass)
                            {
                                notificationList[index].AntiTimeFrame = AntiPassText;
                                notificationList[index].AntiPassTimeFrameDuration = AntiPassFrameSelectedItem.Value;
                                _ruleItem.AntiTimeFrame = AntiPassText;
                                _ruleItem.AntiPassTimeFrameDuration = AntiPassFrameSelectedItem.Value;
                            }
                            else if (_ruleItem.CustomNotificationType == CustomNotificationType.TimeRestriction)
                            {
                                notificationList[index].FromHrTimeRestriction = TimeRestrictionFromHrText;
                                notificationList[index].FromMinTimeRestriction = TimeRestrictionFromMinText;
                                notificationList[index].FromMeridiemTimeRestriction = TimeRestrictionFromSelectedItem.Value;
                                notificationList[index].ToMinTimeRestriction = TimeRestrictionToMinText;
                                notificationList[index].ToHrTimeRestriction = TimeRestrictionToHrText;
                                notificationList[index].ToMeridiemTimeRestriction = TimeRestrictionToSelectedItem.Value;
                                notificationList[index].TimeLimitInTimeInterval = TimeRestrictionLimitSelectedItem.Value;

                                _ruleItem.FromHrTimeRestriction = TimeRestrictionFromHrText;
                                _ruleItem.FromMinTimeRestriction = TimeRestrictionFromMinText;
                                _ruleItem.FromMeridiemTimeRestriction = TimeRestrictionFromSelectedItem.Value;
                                _ruleItem.ToMinTimeRestriction = TimeRestrictionToMinText;
                                _ruleItem.ToHrTimeRestriction = TimeRestrictionToHrText;
                                _ruleItem.ToMeridiemTimeRestriction = TimeRestrictionToSelectedItem.Value;
                                _ruleItem.TimeLimitInTimeInterval = TimeRestrictionLimitSelectedItem.Value;

                                // Convert.ToInt32 turns each flag into 1 or 0, and the seven
                                // values are joined Monday first, the format that
                                // LoadViewModelData and TimeLimitSelectSetDays read back. For
                                // example, the WeekDays preset gives "1,1,1,1,1,0,0". Days are
                                // stored for every limit, not only Custom.
                                string daysToDrop = $"{Convert.ToInt32(IsCheckForMonday)}," +
                                                    $"{Convert.ToInt32(IsCheckForTuesday)}," +
                                                    $"{Convert.ToInt32(IsCheckForWednesday)}," +
                                                    $"{Convert.ToInt32(IsCheckForThursday)}," +
                                                    $"{Convert.ToInt32(IsCheckForFriday)}," +
                                                    $"{Convert.ToInt32(IsCheckForSaturday)}," +
                                                    $"{Convert.ToInt32(IsCheckForSunday)}";

                                notificationList[index].CustomDaysFromTimeRestriction = daysToDrop;
                                _ruleItem.CustomDaysFromTimeRestriction = daysToDrop;
                            }
                        }
                        // _ruleItem gets the same message, so the object passed to the Edit action
                        // matches what was stored.
                        _ruleItem.Message = NotificationMessageText;
                        _ruleItem.SelectedItemColor = null;
                    }
                    else
                    {
                        // Delete removes only the first entry that matches on RuleId and Age.
                        notificationList.RemoveAt(index);
                    }
                }
                // The whole list is rewritten as indented JSON under the same settings key,
                // replacing the previous value.
                string serializeReminderSettings = JsonConvert.SerializeObject(notificationList, Formatting.Indented);
                QualaNor.DatabaseUtility.SetSystemSettings(Constants.StringConstants.NOTIFICATION_RULE_REMOTE,
                    serializeReminderSettings);
                // Listeners receive _ruleItem itself with Edit or with Delete, and then the popup
                // close action runs.
                if (isSave)
                    ActionSingleton.Instance.UpdateNotificationListItemAction(_ruleItem, NotificationAction.Edit);
                else
                    ActionSingleton.Instance.UpdateNotificationListItemAction(_ruleItem, NotificationAction.Delete);
                ActionSingleton.Instance.CloseSubNotificationPopupAction();
            }
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }
    }
    #endregion

    #region Custom Methods
    /// <summary>
    /// Raises PropertyChanged for the named property. Every bindable setter above calls this
    /// method.
    /// </summary>
    protected virtual void OnPropertyChanged(string propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// Handles an anti-pass picker choice. It ignores arguments of another type and choices whose
    /// Value equals the current one; otherwise it sets the selected option, which also updates the
    /// index and text.
    /// </summary>
    void OnAntiPassFrameItemSelectCommand(object obj)
    {
        try
        {
            if (obj is not PickerOption<string, AntiPassTimeFrameType> selectedOption) return;

            // Compares by Value rather than by instance, so a different option object carrying the
            // same enum value is ignored.
            if (AntiPassFrameSelectedItem != null && AntiPassFrameSelectedItem.Value.Equals(selectedOption.Value)) return;

            AntiPassFrameSelectedItem = selectedOption;
            AntiPassFrameSelectedItemText = selectedOption.Text;
        }
        catch (Exception ex)
        {
            LanreviaLogHandler.LogHandler.LogError(ex);
        }
    }

    /// <summary>
    /// Same pattern as the anti-pass handler, for the From meridiem. A wrong type or the same Value
    /// returns early; otherwise the option setter updates the index and text.
    /// </summary>
    void OnTimeRestrictionFromItemSelectCommand(object obj)
    {
        try
        {
            if (obj is not PickerOption<string, TimeFormatType> selectedOption) return;

            if (TimeRestrictionFromSelectedItem != null && TimeRestrictionFromSelectedItem.Value.Equals(selectedOption.Value)) return;

            TimeRestrictionFromSelectedItem = selectedOption;
            TimeRestrictionFromSelectedItemText = selectedOption.Text;
        }
        catch (Exception ex)
        {
            LanreviaLogHandler.LogHandler.LogError(ex);
        }
    }

    /// <summary>
    /// Handler for the To meridiem. Its setter takes the index from the shared AM/PM list.
    /// </summary>
    void OnTimeRestrictionToItemSelectCommand(object obj)
    {
        try
        {
            if (obj is not PickerOption<string, TimeFormatType> selectedOption) return;

            if (TimeRestrictionToSelectedItem != null && TimeRestrictionToSelectedItem.Value.Equals(selectedOption.Value)) return;

            TimeRestrictionToSelectedItem = selectedOption;
            TimeRestrictionToSelectedItemText = selectedOption.Text;
        }
        catch (Exception ex)
        {
            LanreviaLogHandler.LogHandler.LogError(ex);
        }
    }
    /// <summary>
    /// Handles a time-limit choice. It acts only when a limit is already selected, which
    /// LoadViewModelData does for TimeRestriction rules, so other rule kinds ignore it. There is no
    /// same-value check here: passing the current Custom option again leaves the setter unchanged
    /// but still runs TimeLimitSelectSetDays, which reloads the stored days and reopens the popup.
    /// </summary>
    void OnTimeRestrictionLimitItemSelectCommand(object obj)
    {
        try
        {
            if (obj is not PickerOption<string, TimeLimitFormatType> selectedOption) return;

            if (TimeRestrictionLimitSelectedItem != null)
            {
                // The text is set first, and the option setter then writes it again along with the
                // index.
                TimeRestrictionLimitSelectedItemText = selectedOption.Text;
                TimeRestrictionLimitSelectedItem = selectedOption;
                // Runs after the selection is stored, because it reads
                // TimeRestrictionLimitSelectedItem to choose the preset.
                TimeLimitSelectSetDays();
            }
        }
        catch (Exception ex)
        {
            LanreviaLogHandler.LogHandler.LogError(ex);
        }
    }

    /// <summary>
    /// Logs the seven flags and then closes the custom-days popup. The checkboxes are bound to the
    /// flags directly, so the choices stay in memory and reach storage only when BtnSaveCommand
    /// runs SaveData.
    /// </summary>
    void OnBtnSaveCustomTimeCommand(object obj)
    {
        try
        {
            LanreviaLogHandler.LogHandler.LogInfo(IsCheckForMonday.ToString());
            LanreviaLogHandler.LogHandler.LogInfo(IsCheckForTuesday.ToString());
            LanreviaLogHandler.LogHandler.LogInfo(IsCheckForWednesday.ToString());
            LanreviaLogHandler.LogHandler.LogInfo(IsCheckForThursday.ToString());
            LanreviaLogHandler.LogHandler.LogInfo(IsCheckForFriday.ToString());
            LanreviaLogHandler.LogHandler.LogInfo(IsCheckForSaturday.ToString());
            LanreviaLogHandler.LogHandler.LogInfo(IsCheckForSunday.ToString());
            IsVisibleCustomTimeRestrictionPoupUp = false;
        }
        catch (Exception ex)
        {
            LanreviaLogHandler.LogHandler.LogError(ex);
        }
    }

    /// <summary>
    /// Saves only when the message is not blank, and for Age and DOB rules the age must also be
    /// non-blank. If either check fails, the method returns without saving, without feedback and
    /// without closing the popup.
    /// </summary>
    void OnBtnSaveCommand(object obj)
    {
        try
        {
            if (!String.IsNullOrWhiteSpace(NotificationMessageText))
            {
                if (_ruleItem.CustomNotificationType is CustomNotificationType.Age or CustomNotificationType.DOB)
                {
                    if (!String.IsNullOrWhiteSpace(AgeText))
                        SaveData(true);
                }
                else
                    SaveData(true);
            }
        }
        catch (Exception ex)
        {
            LanreviaLogHandler.LogHandler.LogError(ex);
        }
    }

    /// <summary>
    /// Deletes by calling SaveData(false), which removes the matching stored entry. No confirmation
    /// or field check happens here.
    /// </summary>
    void OnBtnDeleteCommand(object obj)
    {
        try
        {
            SaveData(false);
        }
        catch (Exception ex)
        {
            LanreviaLogHandler.LogHandler.LogError(ex);
        }
    }

    /// <summary>
    /// Match predicate for FindIndex: an entry matches when both its RuleId and its Age equal those
    /// of _ruleItem, so two entries with the same RuleId but different ages stay distinct. It reads
    /// the current _ruleItem.Age, which SaveData changes only after the lookup.
    /// </summary>
    bool IsItemExist(RuleItem a) => a.RuleId == _ruleItem.RuleId && a.Age == _ruleItem.Age;
    #endregion
}

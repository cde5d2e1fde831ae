/*
 * View model behind a popup form that builds one custom notification rule of kind DOB, State or
 * Zip. The picker commands set the selected-item properties, whose setters also update the
 * matching display text and index. Choosing a kind switches which input group is visible and
 * relabels the State/Zip entry, which both kinds share. Save checks that the fields for the chosen
 * kind are filled in. It then reads the stored rule list from system settings, appends the new
 * rule, writes the list back, tells listeners a rule was added and closes the popup.
 */
using LanreviaLogHandler;
using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.Views;
using WeltaTra.Views.Popups;
using QualaNor;
using Microsoft.Maui.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace WeltaTra.ViewModels
{
    /// <summary>
    /// Raises PropertyChanged so that bound controls refresh when the picker selections, entry
    /// texts or visibility flags change.
    /// </summary>
    public class AddNotificationRuleViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Going through the setter instead of the field also sets the selected text to the first
        /// option's text and the index to 0. AgeTypeSelectedItem stays null until the user picks an
        /// age option, and the save path handles that case.
        /// </summary>
        public AddNotificationRuleViewModel()
        {
            CustomNotificationSelectedItem = CustomNotificationPickerOptions[0];
        }

        /// <summary>
        /// These are expression-bodied properties, so every read of a command property builds a new
        /// Command instance rather than returning a cached one.
        /// </summary>
        public ICommand AgeTypeItemSelectCommand => new Command<object>(OnAgeTypeItemSelect);
        public ICommand CustomNotificationItemSelectCommand => new Command<object>(OnCustomNotificationItemSelect);
        public ICommand SaveButtonCommand => new Command(OnSaveButtonCommand);
        /// <summary>
        /// Delete only closes the popup through the shared action singleton and removes nothing
        /// from storage. Exceptions are logged and not rethrown.
        /// </summary>
        public ICommand DeleteButtonCommand => new Command(() =>
        {
            try
            {
                ActionSingleton.Instance.CloseSubNotificationPopupAction();
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        });

        #region Notification View Bindings

        /// <summary>
        /// The order of this list matters: the constructor selects index 0 (the DOB option), and
        /// the selected-item setter stores the position found by IndexOf in this list.
        /// </summary>
        private List<PickerOption<string, CustomNotificationType>> _customNotificationPickerOptions = new List<PickerOption<string, CustomNotificationType>>
        {
            new PickerOption<string, CustomNotificationType>{
                    Text = "A/O",
                    Value = CustomNotificationType.DOB, }, new PickerOption<string, CustomNotificationType>
                    {
                        Text = "State",
                        Value = CustomNotificationType.State,
        },
         new PickerOption<string, CustomNotificationType>
        {
            Text = "Zip",
            Value = CustomNotificationType.Zip,
        },
        };

        public List<PickerOption<string, CustomNotificationType>> CustomNotificationPickerOptions
        {
            get => _customNotificationPickerOptions;
            private set => _customNotificationPickerOptions = value;
        }

        /// <summary>
        /// Index 0 (Less) is the value saved for a DOB rule when the user never picks an age
        /// option.
        /// </summary>
        private List<PickerOption<string, AgeType>> _ageTypePickerOptions = new List<PickerOption<string, AgeType>>()
        {
           new PickerOption<string, AgeType>
           {
               Text = "<",   Value = AgeType.Less
           },new PickerOption<string, AgeType>
           {
               Text = ">",  Value = AgeType.More
           }
        };

        public List<PickerOption<string, AgeType>> AgeTypePickerOptions
        {
            get => _ageTypePickerOptions;
            private set => _ageTypePickerOptions = value;
        }

        /// <summary>
        /// These start values match the labels that selecting State applies, so the State/Zip group
        /// is already labelled for State before the user ever switches kinds.
        /// </summary>
        private string stateTitleText = "State";
        private string stateSubTitleText = "Notification will display upon entry";

        private string stateOrZipEntryPlaceholderText = "CA";
        /// <summary>
        /// One text field serves both State and Zip rules. Switching between those kinds does not
        /// clear it, so text typed for one kind carries over to the other.
        /// </summary>
        private string _stateOrZipEntryText = string.Empty;

        /// <summary>
        /// The age starts at "30", so a DOB rule passes the age check without user input. It stays
        /// a string and is saved as typed, without being parsed.
        /// </summary>
        private string _ageEntryText = "30";
        private string _notificationTitleEntryText = string.Empty;
        private string _notificationMessageEntryText = string.Empty;

        /// <summary>
        /// Each string and bool property below raises PropertyChanged only when the new value
        /// differs from the old one.
        /// </summary>
        public string StateTitleText
        {
            get => stateTitleText;
            set
            {
                if (stateTitleText != value)
                {
                    stateTitleText = value;
                    OnPropertyChanged(nameof(StateTitleText));
                }
            }
        }

        public string StateSubTitleText
        {
            get => stateSubTitleText;
            set
            {
                if (stateSubTitleText != value)
                {
                    stateSubTitleText = value;
                    OnPropertyChanged(nameof(StateSubTitleText));
                }
            }
        }

        public string StateOrZipEntryPlaceHolderText
        {
            get => stateOrZipEntryPlaceholderText;
            set
            {
                if (stateOrZipEntryPlaceholderText != value)
                {
                    stateOrZipEntryPlaceholderText = value;
                    OnPropertyChanged(nameof(StateOrZipEntryPlaceHolderText));
                }
            }
        }

        public string StateOrZipEntryText
        {
            get => _stateOrZipEntryText;
            set
            {
                if (_stateOrZipEntryText != value)
                {
                    _stateOrZipEntryText = value;
                    OnPropertyChanged(nameof(StateOrZipEntryText));
                }
            }
        }

        public string AgeEntryText
        {
            get => _ageEntryText;
            set
            {
                if (_ageEntryText != value)
                {
                    _ageEntryText = value;
                    OnPropertyChanged(nameof(AgeEntryText));
                }
            }
        }

        public string NotificationTitleEntryText
        {
            get => _notificationTitleEntryText;
            set
            {
                if (_notificationTitleEntryText != value)
                {
                    _notificationTitleEntryText = value;
                    OnPropertyChanged(nameof(NotificationTitleEntryText));
                }
            }
        }

        public string NotificationMessageEntryText
        {
            get => _notificationMessageEntryText;
            set
            {
                if (_notificationMessageEntryText != value)
                {
                    _notificationMessageEntryText = value;
                    OnPropertyChanged(nameof(NotificationMessageEntryText));
                }
            }
        }

        /// <summary>
        /// Selecting DOB makes the DOB group visible and hides the State group. State and Zip do
        /// the reverse, and any other kind hides both.
        /// </summary>
        private bool _isVisibleDOB = true;
        public bool IsVisibleDOB
        {
            get => _isVisibleDOB;
            set
            {
                if (_isVisibleDOB != value)
                {
                    _isVisibleDOB = value;
                    OnPropertyChanged(nameof(IsVisibleDOB));
                }
            }
        }

        private bool _isVisibleState = false;
        public bool IsVisibleState
        {
            get => _isVisibleState;
            set
            {
                if (_isVisibleState != value)
                {
                    _isVisibleState = value;
                    OnPropertyChanged(nameof(IsVisibleState));
                }
            }
        }

        /// <summary>
        /// Unlike the properties above, this setter and the two index/text setters below raise
        /// PropertyChanged on every assignment, even when the value is unchanged.
        /// </summary>
        private string _customNotificationSelectedItemText = "A/O";
        public string CustomNotificationSelectedItemText
        {
            get => _customNotificationSelectedItemText;
            set
            {
                _customNotificationSelectedItemText = value;
                OnPropertyChanged(nameof(CustomNotificationSelectedItemText));
            }
        }

        private int _customNotificationSelectedItemIndex;
        public int CustomNotificationSelectedItemIndex
        {
            get => _customNotificationSelectedItemIndex;
            set
            {
                _customNotificationSelectedItemIndex = value;
                OnPropertyChanged(nameof(CustomNotificationSelectedItemIndex));
            }
        }

        private PickerOption<string, CustomNotificationType> _customNotificationSelectedItem;
        /// <summary>
        /// The value must not be null, because the setter reads its Text. The change check compares
        /// references. An option not found in CustomNotificationPickerOptions gives an index of -1.
        /// </summary>
        public PickerOption<string, CustomNotificationType> CustomNotificationSelectedItem
        {
            get => _customNotificationSelectedItem;
            set
            {
                if (_customNotificationSelectedItem != value)
                {
                    _customNotificationSelectedItem = value;
                    CustomNotificationSelectedItemText = _customNotificationSelectedItem.Text;
                    CustomNotificationSelectedItemIndex = CustomNotificationPickerOptions.IndexOf(_customNotificationSelectedItem);
                    OnPropertyChanged(nameof(CustomNotificationSelectedItem));
                }
            }
        }

        private string _ageTypeSelectedItemText = "<";
        public string AgeTypeSelectedItemText
        {
            get => _ageTypeSelectedItemText;
            set
            {
                _ageTypeSelectedItemText = value;
                OnPropertyChanged(nameof(AgeTypeSelectedItemText));
            }
        }

        private int _ageTypeSelectedItemIndex;
        public int AgeTypeSelectedItemIndex
        {
            get => _ageTypeSelectedItemIndex;
            set
            {
                _ageTypeSelectedItemIndex = value;
                OnPropertyChanged(nameof(AgeTypeSelectedItemIndex));
            }
        }

        private PickerOption<string, AgeType> _ageTypeSelectedItem;
        /// <summary>
        /// This follows the same pattern as the custom notification selection: on a change it
        /// updates the text and the index looked up in AgeTypePickerOptions, and it likewise needs
        /// a non-null value.
        /// </summary>
        public PickerOption<string, AgeType> AgeTypeSelectedItem
        {
            get => _ageTypeSelectedItem;
            set
            {
                if (_ageTypeSelectedItem != value)
                {
                    _ageTypeSelectedItem = value;
                    AgeTypeSelectedItemText = _ageTypeSelectedItem.Text;
                    AgeTypeSelectedItemIndex = AgeTypePickerOptions.IndexOf(_ageTypeSelectedItem);
                    OnPropertyChanged(nameof(AgeTypeSelectedItem));
                }
            }
        }
        #endregion

        /// <summary>
        /// Title and message are always required, plus one field for the chosen kind: AgeEntryText
        /// for DOB, StateOrZipEntryText for State or Zip. For example, with Zip selected, title
        /// "Hi", message "x" and a zip of " ", the flag stays false and the method returns without
        /// any message to the user. A kind that is none of the three also leaves it false.
        /// </summary>
        private void OnSaveButtonCommand(object o)
        {
            try
            {
                var isAllFieldsFilled = false;
                if (CustomNotificationSelectedItem.Value == CustomNotificationType.DOB)
                {
                    if (!string.IsNullOrWhiteSpace(NotificationTitleEntryText) && !string.IsNullOrWhiteSpace(NotificationMessageEntryText) && !string.IsNullOrWhiteSpace(AgeEntryText))
                    {
                        isAllFieldsFilled = true;
                    }
                }
                else
                {
                    if (CustomNotificationSelectedItem.Value == CustomNotificationType.State)
                    {
                        if (!string.IsNullOrWhiteSpace(NotificationTitleEntryText) && !string.IsNullOrWhiteSpace(NotificationMessageEntryText) && !string.IsNullOrWhiteSpace(StateOrZipEntryText))
                        {
                            isAllFieldsFilled = true;
                        }
                    }
                    else if (CustomNotificationSelectedItem.Value == CustomNotificationType.Zip)
                    {
                        if (!string.IsNullOrWhiteSpace(NotificationTitleEntryText) && !string.IsNullOrWhiteSpace(NotificationMessageEntryText) && !string.IsNullOrWhiteSpace(StateOrZipEntryText))
                        {
                            isAllFieldsFilled = true;
                        }
                    }
                }

                if (!isAllFieldsFilled)
                {
                    return;
                }
                // This is reached only after the check above, so SetDataInSettings always starts
                // with the required fields non-blank.
                SetDataInSettings();
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }
        /// <summary>
        /// Exceptions here, such as malformed stored JSON, are logged. In that case nothing is
        /// written, no listener is told and the popup stays open.
        /// </summary>
        private void SetDataInSettings()
        {
            try
            {
                // Each saved rule is appended to the list stored under this one settings key, so
                // the stored value holds every rule added so far.
                var fromSettings = DatabaseUtility.GetSystemSettings(Constants.StringConstants.NOTIFICATION_RULE_REMOTE);
                var workingList = new List<RuleItem>();

                // A missing or blank setting starts a new empty list. Stored JSON that is the
                // literal null deserializes to null and is replaced by an empty list.
                if (!string.IsNullOrWhiteSpace(fromSettings))
                {
                    var deserializedList = System.Text.Json.JsonSerializer.Deserialize<List<RuleItem>>(fromSettings);
                    if (deserializedList == null)
                        deserializedList = new List<RuleItem>();

                    workingList = deserializedList;
                }


                RuleItem customNotificationItem = new RuleItem();
                if (CustomNotificationSelectedItem.Value == CustomNotificationType.DOB)
                {
                    // This guard returns only when all three fields are blank (&&), which makes it
                    // looser than the check in OnSaveButtonCommand. Partly filled input is caught
                    // by that earlier check.
                    if (string.IsNullOrWhiteSpace(NotificationTitleEntryText) && string.IsNullOrWhiteSpace(NotificationMessageEntryText) && string.IsNullOrWhiteSpace(AgeEntryText))
                    {
                        return;
                    }
                    customNotificationItem.CustomNotificationType = CustomNotificationType.DOB;
                    customNotificationItem.Age = AgeEntryText;
                    // The user may never have touched the age picker, so the first age option is
                    // used in that case.
                    if (AgeTypeSelectedItem != null)
                    {
                        customNotificationItem.AgeTypeis = AgeTypeSelectedItem.Value;
                    }
                    else
                    {
                        customNotificationItem.AgeTypeis = AgeTypePickerOptions[0].Value;
                    }

                    customNotificationItem.Title = NotificationTitleEntryText;
                    customNotificationItem.Message = NotificationMessageEntryText;

                    // Adding a rule never removes or replaces an existing one. Saving the same
                    // input twice stores two identical rules.
                    workingList.Add(customNotificationItem);
                }
                else
                {
                    if (CustomNotificationSelectedItem.Value == CustomNotificationType.State)
                    {
                        // This guard mirrors the DOB one, with StateOrZipEntryText in place of the
                        // age field.
                        if (string.IsNullOrWhiteSpace(NotificationTitleEntryText) && string.IsNullOrWhiteSpace(NotificationMessageEntryText) && string.IsNullOrWhiteSpace(StateOrZipEntryText))
                        {
                            return;
                        }
                        customNotificationItem.CustomNotificationType = CustomNotificationType.State;
                        customNotificationItem.State = StateOrZipEntryText;
                        customNotificationItem.Title = NotificationTitleEntryText;
                        customNotificationItem.Message = NotificationMessageEntryText;
                        workingList.Add(customNotificationItem);
                    }
                    else if (CustomNotificationSelectedItem.Value == CustomNotificationType.Zip)
                    {
                        if (string.IsNullOrWhiteSpace(NotificationTitleEntryText) && string.IsNullOrWhiteSpace(NotificationMessageEntryText) && string.IsNullOrWhiteSpace(StateOrZipEntryText))
                        {
                            return;
                        }
                        customNotificationItem.CustomNotificationType = CustomNotificationType.Zip;
                        // Zip rules store the shared entry text in ZipCode, while State rules
                        // store it in State. The same text field feeds different RuleItem
                        // properties depending on the kind.
                        customNotificationItem.ZipCode = StateOrZipEntryText;
                        customNotificationItem.Title = NotificationTitleEntryText;
                        customNotificationItem.Message = NotificationMessageEntryText;
                        workingList.Add(customNotificationItem);
                    }
                }

                // The list is read with System.Text.Json but written with Newtonsoft.Json, so
                // RuleItem's property names must map the same way under both for later reads to
                // succeed.
                var json = Newtonsoft.Json.JsonConvert.SerializeObject(workingList, Newtonsoft.Json.Formatting.Indented);
                DatabaseUtility.SetSystemSettings(Constants.StringConstants.NOTIFICATION_RULE_REMOTE, json);
                // Storage is written first, so listeners hear about the new rule and the popup
                // closes only after the write returns without throwing.
                ActionSingleton.Instance.UpdateNotificationListItemAction(customNotificationItem, NotificationAction.Add);
                ActionSingleton.Instance.CloseSubNotificationPopupAction();
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }
        /// <summary>
        /// With no subscribers, nothing is raised.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged == null)
                return;
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// The parameter is expected to be an age PickerOption. Anything else is ignored.
        /// </summary>
        private void OnAgeTypeItemSelect(object a)
        {
            try
            {
                if (a is not PickerOption<string, AgeType> item)
                {
                    return;
                }

                // Picking the option already selected does nothing. The check compares Value
                // rather than the instance, so an equal option from another list instance also
                // counts as the same.
                if (AgeTypeSelectedItem != null)
                {
                    if (AgeTypeSelectedItem.Value.Equals(item.Value))
                    {
                        return;
                    }
                }
                AgeTypeSelectedItem = item;
                // The setter above has already set this text on a change. Setting it again raises
                // one more PropertyChanged with the same value.
                AgeTypeSelectedItemText = item.Text;
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }
        /// <summary>
        /// Unlike the age handler, this one has no same-value check, so picking the current kind
        /// again re-applies its visibility and labels.
        /// </summary>
        private void OnCustomNotificationItemSelect(object a)
        {
            try
            {
                if (a is not PickerOption<string, CustomNotificationType> item)
                {
                    return;
                }

                // Setting the property also updates the selected text and index through the
                // setter. The next line sets the text again.
                CustomNotificationSelectedItem = item;
                CustomNotificationSelectedItemText = item.Text;

                if (item.Value == CustomNotificationType.DOB)
                {
                    IsVisibleDOB = true;
                    IsVisibleState = false;
                }
                else if (item.Value == CustomNotificationType.State)
                {
                    IsVisibleDOB = false;
                    IsVisibleState = true;
                    // The State labels are set again here, because a previous Zip selection may
                    // have replaced them with "Zip" and "90064".
                    StateSubTitleText = "Notification will display upon entry";
                    StateOrZipEntryPlaceHolderText = "CA";
                    StateTitleText = "State";
                }
                else if (item.Value == CustomNotificationType.Zip)
                {
                    // Zip reuses the State input group, changing only its title and placeholder.
                    // What the user types still goes into StateOrZipEntryText.
                    IsVisibleDOB = false;
                    IsVisibleState = true;
                    StateSubTitleText = "Notification will display upon entry";
                    StateOrZipEntryPlaceHolderText = "90064";
                    StateTitleText = "Zip";
                }
                else
                {
                    IsVisibleDOB = false;
                    IsVisibleState = false;
                }
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }
    }
}

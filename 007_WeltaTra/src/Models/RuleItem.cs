/*
 * Represents one rule as a bindable object: every property setter stores its value and raises
 * PropertyChanged through OnPropertyChanged, so a bound view refreshes. Most setters compare first
 * and stay silent when the value is unchanged, but Title and Message always raise. StatusText and
 * StatusColor have no storage and are derived from IsEnabled on each read, which is why the
 * IsEnabled setter also announces both names. Restriction values such as age, state, zip code,
 * times and custom days are kept as raw strings or enums with no parsing or checks.
 * SelectedItemColor is left out of System.Text.Json serialization.
 */
using System;
using System.ComponentModel;
using System.Text.Json.Serialization;
using WeltaTra.Core;
using Microsoft.Maui.Graphics;

namespace WeltaTra.Models
{
    public class RuleItem : INotifyPropertyChanged
    {
        private string _title = string.Empty;
        private string _message = string.Empty;
        /// <summary>
        /// Each new instance gets its own id: a fresh Guid formatted with "N" is 32 hex digits
        /// without hyphens. Deserialization or the setter can replace it, so uniqueness only holds
        /// for ids that were never overwritten.
        /// </summary>
        private string _ruleId = Guid.NewGuid().ToString("N");
        private bool _isEnabled;
        private bool _isSelected;
        /// <summary>
        /// Starts as gray, and because SelectedItemColor is ignored by JSON, a deserialized rule
        /// also comes back with this gray value.
        /// </summary>
        private Color _selectedItemColor = Colors.Gray;
        private CustomNotificationType _customNotificationType;
        private AgeType _age_enum;
        private string _age_Custom = string.Empty;
        private string _state = string.Empty;
        private string _zipCode = string.Empty;
        private string _antiTimeFrame = string.Empty;
        private AntiPassTimeFrameType _antiPassTimeFrame;
        private string _fromHrTimeRestriction = string.Empty;
        private string _fromMinTimeRestriction = string.Empty;
        private TimeFormatType _fromMeridiemTimeRestriction;
        private string _toHrTimeRestriction = string.Empty;
        private string _toMinTimeRestriction = string.Empty;
        private TimeFormatType _toMeridiemTimeRestriction;
        private TimeLimitFormatType _timeLimitInTimeInterval_enum;
        private string _timeLimitInTimeInterval_Custom = string.Empty;

        public event PropertyChangedEventHandler? PropertyChanged;

        public string Title
        {
            get => _title;
            // There is no equality check here, so assigning the same title still raises
            // PropertyChanged.
            set { _title = value; OnPropertyChanged(nameof(Title)); }
        }

        public string Message
        {
            get => _message;
            set { _message = value; OnPropertyChanged(nameof(Message)); }
        }

        public string RuleId
        {
            get => _ruleId;
            // String != compares by value, so assigning an equal id string raises no event.
            set { if (_ruleId != value) { _ruleId = value; OnPropertyChanged(nameof(RuleId)); }; }
        }

        /// <summary>
        /// Computed on every read from the LBL_ON and LBL_OFF labels of LanguageResourceManager. It
        /// has no setter of its own, so views learn of a change only because the IsEnabled setter
        /// raises this name too.
        /// </summary>
        public string StatusText => IsEnabled ? LanguageResourceManager.LBL_ON : LanguageResourceManager.LBL_OFF;

        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                // For example, switching false to true raises IsEnabled, then StatusText, then
                // StatusColor, after which the text reads LBL_ON and the color is Green; assigning
                // true again raises nothing.
                if (_isEnabled != value)
                {
                    _isEnabled = value;
                    OnPropertyChanged(nameof(IsEnabled));
                    OnPropertyChanged(nameof(StatusText));
                    OnPropertyChanged(nameof(StatusColor));
                }
            }
        }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    OnPropertyChanged(nameof(IsSelected));
                }
            }
        }

        public Color StatusColor
        {
            get => IsEnabled ? Colors.Green : Colors.Red;
        }

        /// <summary>
        /// JsonIgnore keeps this display-only color out of both serialization and deserialization
        /// with System.Text.Json.
        /// </summary>
        [JsonIgnore]
        public Color SelectedItemColor
        {
            get => _selectedItemColor;
            set
            {
                if (_selectedItemColor != value)
                {
                    _selectedItemColor = value;
                    OnPropertyChanged(nameof(SelectedItemColor));
                }
            }
        }

        public CustomNotificationType CustomNotificationType
        {
            get => _customNotificationType;
            set
            {
                if (_customNotificationType != value)
                {
                    _customNotificationType = value;
                    OnPropertyChanged(nameof(CustomNotificationType));
                }
            }
        }

        // Age Restrictions
        public AgeType AgeTypeis
        {
            // AgeTypeis is the public name for the _age_enum field, and bindings and JSON use the
            // property name, not the field name.
            get => _age_enum;
            set
            {
                if (_age_enum != value)
                {
                    _age_enum = value;
                    OnPropertyChanged(nameof(AgeTypeis));
                }
            }
        }
        /// <summary>
        /// Age holds the _age_Custom text alongside the enum, and the two are stored independently
        /// with nothing here keeping them consistent.
        /// </summary>
        public string Age
        {
            get => _age_Custom;
            set
            {
                if (_age_Custom != value)
                {
                    _age_Custom = value;
                    OnPropertyChanged(nameof(Age));
                }
            }
        }
        public string State
        {
            get => _state;
            set
            {
                if (_state != value)
                {
                    _state = value;
                    OnPropertyChanged(nameof(State));
                }
            }
        }
        /// <summary>
        /// ZipCode and State are free text, so any string, including an empty one, is accepted.
        /// </summary>
        public string ZipCode
        {
            get => _zipCode;
            set
            {
                if (_zipCode != value)
                {
                    _zipCode = value;
                    OnPropertyChanged(nameof(ZipCode));
                }
            }
        }


        // Anti Pass Back Restrictions        
        public string AntiTimeFrame
        {
            // The AntiTimeFrame text and the AntiPassTimeFrameDuration enum are separate values,
            // each with its own change notification.
            get => _antiTimeFrame;
            set
            {
                if (_antiTimeFrame != value)
                {
                    _antiTimeFrame = value;
                    OnPropertyChanged(nameof(AntiTimeFrame));
                }
            }
        }
        public AntiPassTimeFrameType AntiPassTimeFrameDuration
        {
            get => _antiPassTimeFrame;
            set
            {
                if (_antiPassTimeFrame != value)
                {
                    _antiPassTimeFrame = value;
                    OnPropertyChanged(nameof(AntiPassTimeFrameDuration));
                }
            }
        }


        // Date or Specific Time Range Restrictions
        public string FromHrTimeRestriction
        {
            // Hours and minutes are kept as strings with no range or format check, so a value like
            // 25 or an empty string is stored as given; the meridiem comes from TimeFormatType.
            get => _fromHrTimeRestriction;
            set
            {
                if (_fromHrTimeRestriction != value)
                {
                    _fromHrTimeRestriction = value;
                    OnPropertyChanged(nameof(FromHrTimeRestriction));
                }
            }
        }
        public string FromMinTimeRestriction
        {
            get => _fromMinTimeRestriction;
            set
            {
                if (_fromMinTimeRestriction != value)
                {
                    _fromMinTimeRestriction = value;
                    OnPropertyChanged(nameof(FromMinTimeRestriction));
                }
            }
        }
        public TimeFormatType FromMeridiemTimeRestriction
        {
            get => _fromMeridiemTimeRestriction;
            set
            {
                if (_fromMeridiemTimeRestriction != value)
                {
                    _fromMeridiemTimeRestriction = value;
                    OnPropertyChanged(nameof(FromMeridiemTimeRestriction));
                }
            }
        }

        public string ToHrTimeRestriction
        {
            get => _toHrTimeRestriction;
            set
            {
                if (_toHrTimeRestriction != value)
                {
                    _toHrTimeRestriction = value;
                    OnPropertyChanged(nameof(ToHrTimeRestriction));
                }
            }
        }
        public string ToMinTimeRestriction
        {
            get => _toMinTimeRestriction;
            set
            {
                if (_toMinTimeRestriction != value)
                {
                    _toMinTimeRestriction = value;
                    OnPropertyChanged(nameof(ToMinTimeRestriction));
                }
            }
        }
        public TimeFormatType ToMeridiemTimeRestriction
        {
            get => _toMeridiemTimeRestriction;
            set
            {
                if (_toMeridiemTimeRestriction != value)
                {
                    _toMeridiemTimeRestriction = value;
                    OnPropertyChanged(nameof(ToMeridiemTimeRestriction));
                }
            }
        }
        


        // Time Limit in Time Interval Restrictions        
        public TimeLimitFormatType TimeLimitInTimeInterval
        {
            // TimeLimitInTimeInterval wraps the _enum field and CustomDaysFromTimeRestriction
            // wraps the matching _Custom field, so bindings must use these property names.
            get => _timeLimitInTimeInterval_enum;
            set
            { 
                if (_timeLimitInTimeInterval_enum != value)
                {
                    _timeLimitInTimeInterval_enum = value;
                    OnPropertyChanged(nameof(TimeLimitInTimeInterval));
                }
            }
        }
        public string CustomDaysFromTimeRestriction
        {
            get => _timeLimitInTimeInterval_Custom;
            set
            {
                if (_timeLimitInTimeInterval_Custom != value)
                {
                    _timeLimitInTimeInterval_Custom = value;
                    OnPropertyChanged(nameof(CustomDaysFromTimeRestriction));
                }
            }
        }




        /// <summary>
        /// The null-conditional invoke makes this a no-op when no handler is attached. Names come
        /// from nameof so they follow renames, and protected access lets derived classes raise
        /// their own notifications.
        /// </summary>
        protected void OnPropertyChanged(string name) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }    
}

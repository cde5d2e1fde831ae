/*
 * Holds one ID activity record as string fields plus an ActivityType and a nullable DD value, each
 * exposed through a property. Only the note setter raises PropertyChanged; every other setter just
 * stores its value, so a bound view is not told when those values change.
 */
using System.ComponentModel;

namespace WeltaTra.Models
{
    public class IDActivityModel : INotifyPropertyChanged
    {
        private string _activityIdValue;
        private string _ActivityCreationDateValue;
        private string _ActivityTitleValue;

        public event PropertyChangedEventHandler? PropertyChanged;
        /// <summary>
        /// Starts as an empty string, unlike the other string fields here, which stay null until a
        /// caller assigns them.
        /// </summary>
        string _ActivityNote = string.Empty;
        string _ActivityExpiryDate;
        ActivityType _ActivityType;
        string? _dd;


        public string ActivityId
        {
            get { return _activityIdValue; }
            set { _activityIdValue = value; }
        }

        public string IDActivityCreationDate
        {
            get { return _ActivityCreationDateValue; }
            set { _ActivityCreationDateValue = value; }
        }

        public string IDActivityTitle 
        {
            get { return _ActivityTitleValue; } 
            set { _ActivityTitleValue = value; } 
        }
        public string IDActivityNote
        {
            get { return _ActivityNote; }
            set { _ActivityNote = value; OnPropertyChanged("ActivityNote"); }
        }

        public string IDActivityExpiryDate
        {
            get { return _ActivityExpiryDate; }
            set { _ActivityExpiryDate = value; }
        }
        public ActivityType ActivityType
        {
            get { return _ActivityType; }
            set { _ActivityType = value; }
        }

        public string? DD
        {
            get => _dd;
            set { _dd = value; }
        }

        protected virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string? propertyName = null)
        {
            // With no subscribers it returns before building event args; when a caller passes no
            // name, CallerMemberName supplies the calling member's name.
            if (PropertyChanged == null)
                return;
            PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

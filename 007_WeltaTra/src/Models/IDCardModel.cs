/*
 * Holds one scanned ID card's data for a bindable list: selection state and Index, identity and
 * description fields, and a Details block of file paths, visit data and ban settings. The
 * properties from Index through DD raise PropertyChanged on every assignment, and most of their
 * string setters ignore null. The Details properties store values without notifying. Backing
 * fields are grouped in their own region, and many are public, so code that writes those fields
 * directly changes the card without any notification. A new card starts with a WatchList status,
 * Male sex, a TwentyDays ban and an Index of -1.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace WeltaTra.Models
{
    public class IDCardModel : INotifyPropertyChanged
    {
        #region Properties
        public event PropertyChangedEventHandler? PropertyChanged;
        /// <summary>
        /// Starts at -1 until a caller assigns one; the event fires on every set, even when the
        /// value is unchanged.
        /// </summary>
        public int Index
        {
            get => _ndex;
            set
            {
                _ndex = value;
                OnPropertyChanged("Index");
            }
        }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        public string FirstName
        {
            get => _firstName;
            // The equality check only skips the store; OnPropertyChanged sits outside it, so
            // assigning the same name again still raises the event. Null is not filtered here,
            // unlike DOB and the later string properties, so a null name is stored.
            set
            {
                if (value != _firstName)
                    _firstName = value;
                OnPropertyChanged("FirstName");
            }
        }

        public string LastName
        {
            get { return _lastName; }

            set
            {
                if (value != _lastName)
                    _lastName = value;
                OnPropertyChanged("LastName");
            }
        }
        #endregion

        #region Getter and setter

        /// <summary>
        /// Like the other setters, it notifies even when the status is unchanged; a new card starts
        /// as WatchList.
        /// </summary>
        public IDStatus Status
        {
            get { return _status; }
            set
            {
                if (value != _status)
                    _status = value;
                OnPropertyChanged("Status");
            }
        }

        public string DOB
        {
            get { return _dob; }
            set
            {
                // A null assignment is ignored and the previous value kept, yet the event still
                // fires. For example, setting DOB to null while it holds a date leaves the date in
                // place and still notifies listeners. The same pattern holds for the other
                // nullable-filtered strings below.
                if (value != null && value != _dob)
                    _dob = value;
                OnPropertyChanged("DOB");
            }
        }
        public string Address
        {
            get { return _address; }
            set
            {
                if (value != null && value != _address)
                    _address = value;
                OnPropertyChanged("Address");
            }
        }
        public string State
        {
            get { return _state; }
            set
            {
                if (value != null && value != _state)
                    _state = value;
                OnPropertyChanged("State");
            }
        }
        public string Zip
        {
            get { return _zip; }
            set
            {
                if (value != null && value != _zip)
                    _zip = value;
                OnPropertyChanged("Zip");
            }
        }
        public string LIC
        {
            get { return _lic; }
            set
            {
                if (value != null && value != _lic)
                    _lic = value;
                OnPropertyChanged("LIC");
            }
        }
        public string Expiration
        {
            get { return _expiration; }
            set
            {
                if (value != null && value != _expiration)
                    _expiration = value;
                OnPropertyChanged("Expiration");
            }
        }
        /// <summary>
        /// Bool flags cannot be null, so only the equality check guards the store; notification
        /// happens on every set.
        /// </summary>
        public bool Portrait
        {
            get { return _portrait; }

            set
            {
                if (value != _portrait)
                    _portrait = value;
                OnPropertyChanged("Portrait");
            }
        }
        public bool FullIDImage
        {
            get { return _fullIDImage; }

            set
            {
                if (value != _fullIDImage)
                    _fullIDImage = value;
                OnPropertyChanged("FullIDImage");
            }
        }

        /// <summary>
        /// Defaults to Gender.Male through _sex, so a card never left unset reports Male.
        /// </summary>
        public Gender Sex
        {
            get { return _sex; }
            set
            {
                if (value != _sex)
                    _sex = value;
                OnPropertyChanged("Sex");
            }
        }
        public string Height
        {
            get => _height;
            set
            {
                if (value != null && value != _height)
                    _height = value;
                OnPropertyChanged("Height");
            }
        }
        public string Weight
        {
            get => _weight;
            set
            {
                if (value != null && value != _weight)
                    _weight = value;
                OnPropertyChanged("Weight");
            }
        }
        public string Eyes
        {
            get { return _eyes; }
            set
            {
                if (value != null && value != _eyes)
                    _eyes = value;
                OnPropertyChanged("Eyes");
            }
        }
        public string Class
        {
            get { return _class; }
            set
            {
                if (value != null && value != _class)
                    _class = value;
                OnPropertyChanged("Class");
            }
        }
        public string ClassEnd
        {
            get { return _classEnd; }
            set
            {
                if (value != null && value != _classEnd)
                    _classEnd = value;
                OnPropertyChanged("ClassEnd");
            }
        }
        public string Rest
        {
            get { return _rest; }
            set
            {
                if (value != null && value != _rest)
                    _rest = value;
                OnPropertyChanged("Rest");
            }
        }
        public string Iss
        {
            get { return _iss; }
            set
            {
                if (value != null && value != _iss)
                    _iss = value;
                OnPropertyChanged("Iss");
            }
        }
        public string City
        {
            get { return _city; }
            set
            {
                if (value != null && value != _city)
                    _city = value;
                OnPropertyChanged("City");
            }
        }
        /// <summary>
        /// Unlike the DD on IDActivityModel, this one rejects null and raises PropertyChanged.
        /// </summary>
        public string DD
        {
            get => _dd;
            set
            {
                if (value != null && value != _dd)
                    _dd = value;
                OnPropertyChanged("DD");
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Returns early when nothing has subscribed. The setters above pass their names
        /// explicitly, so CallerMemberName only supplies a name when a caller omits the argument.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        {
            if (PropertyChanged == null)
                return;
            PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region Fields
        /// <summary>
        /// -1 is the starting value until Index is assigned.
        /// </summary>
        private int _ndex = -1;
        private bool _isSelected = false;
        private string _firstName = string.Empty;
        /// <summary>
        /// From here the backing fields are public; writing one directly skips its property's null
        /// filter and PropertyChanged, so bound views are not told of the change.
        /// </summary>
        public string _lastName = string.Empty;
        public IDStatus _status = IDStatus.WatchList;
        public string _dob = string.Empty;
        public string _address = string.Empty;
        public string _state = string.Empty;
        public string _zip = string.Empty;
        public string _lic = string.Empty;
        public string _expiration = string.Empty;
        public bool _portrait = false;
        public bool _fullIDImage = false;
        public Gender _sex = Gender.Male;
        public string _height = string.Empty;
        public string _weight = string.Empty;
        public string _eyes = string.Empty;
        public string _class = string.Empty;
        public string _classEnd = string.Empty;
        public string _rest = string.Empty;
        public string _iss = string.Empty;
        public string _city = string.Empty;
        public string _dd = string.Empty;
        /// <summary>
        /// These fields have no initialiser, so they are null until set, unlike the empty-string
        /// fields above; code reading them before assignment gets null.
        /// </summary>
        string _pathFront;
        string _pathBack;
        string _pathPortrait;
        string _scans;
        string _incidents;
        string _lastVisit;
        /// <summary>
        /// Every new card starts with this reason and a TwentyDays ban until a caller replaces
        /// them.
        /// </summary>
        string _reasonForBan = "Randomly Selected";
        BanDuration _banDuration = BanDuration.TwentyDays;
        string _createdDate;
        string _additionalNotes = string.Empty;
        string _customAlertMessage = string.Empty;

        #endregion

        #region Details

        /// <summary>
        /// The Details properties are plain pass-throughs with no null filter and no change
        /// notification, so a bound view is not told when they change.
        /// </summary>
        public string PathFront
        {
            get { return _pathFront; }
            set { _pathFront = value; }
        }

        public string PathBack
        {
            get { return _pathBack; }
            set { _pathBack = value; }
        }
        public string PathPortrait
        {
            get { return _pathPortrait; }
            set { _pathPortrait = value; }
        }

        public string Scans
        {
            get { return _scans; }
            set { _scans = value; }
        }

        public string Incidents
        {
            get { return _incidents; }
            set { _incidents = value; }
        }

        public string LastVisit
        {
            get { return _lastVisit; }
            set { _lastVisit = value; }
        }

        public string ReasonForBan
        {
            get { return _reasonForBan; }
            set { _reasonForBan = value; }
        }

        public BanDuration BanDuration
        {
            get { return _banDuration; }
            set { _banDuration = value; }
        }

        public string CreatedDate
        {
            get { return _createdDate; }
            set { _createdDate = value; }
        }

        public string AdditionalNotes
        {
            get { return _additionalNotes; }
            set { _additionalNotes = value; }
        }

        public string CustomAlertMessage
        {
            get { return _customAlertMessage; }
            set { _customAlertMessage = value; }
        }

        #endregion
    }
}

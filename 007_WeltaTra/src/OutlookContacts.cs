    /// <summary>
    /// Plain data classes that give a second contact JSON shape a typed form. A MicrosoftContact
    /// holds flat name and company strings, a list of EmailAddressEntry objects, plain string lists
    /// for business phones, home phones and categories, and one BusinessAddress object. No
    /// attributes rename anything, so the lowercase property names must match the JSON keys
    /// themselves. The classes hold no logic and share no state. Every field starts null, so an
    /// absent key leaves a null list or object for callers to check.
    /// </summary>
    public class MicrosoftContact {
        private string _givenName;
        private string _surname;
        private System.Collections.Generic.List<EmailAddressEntry> _emailAddresses;
        /// <summary>
        /// Phones arrive as bare strings split into business and home lists, not as objects with a
        /// value key like PhoneNumber. A caller wanting one list must merge both, and either may be
        /// null.
        /// </summary>
        private System.Collections.Generic.List<string> _businessPhones;
        private System.Collections.Generic.List<string> _homePhones;
        private string _companyName;
        /// <summary>
        /// A single object rather than a list, so each contact holds at most one business address.
        /// </summary>
        private BusinessAddress _businessAddress;
        private System.Collections.Generic.List<string> _categories;
        public string givenName {
            get {
                return this._givenName;
            }
            set {
                this._givenName = value;
            }
        }
        public string surname {
            get {
                return this._surname;
            }
            set {
                this._surname = value;
            }
        }
        public System.Collections.Generic.List<EmailAddressEntry> emailAddresses {
            get {
                return this._emailAddresses;
            }
            set {
                this._emailAddresses = value;
            }
        }
        public System.Collections.Generic.List<string> businessPhones {
            get {
                return this._businessPhones;
            }
            set {
                this._businessPhones = value;
            }
        }
        public System.Collections.Generic.List<string> homePhones {
            get {
                return this._homePhones;
            }
            set {
                this._homePhones = value;
            }
        }
        public string companyName {
            get {
                return this._companyName;
            }
            set {
                this._companyName = value;
            }
        }
        public BusinessAddress businessAddress {
            get {
                return this._businessAddress;
            }
            set {
                this._businessAddress = value;
            }
        }
        public System.Collections.Generic.List<string> categories {
            get {
                return this._categories;
            }
            set {
                this._categories = value;
            }
        }
    }
    public class EmailAddressEntry {
        private string _address;
        private string _name;
        public string address {
            get {
                return this._address;
            }
            set {
                this._address = value;
            }
        }
        public string name {
            get {
                return this._name;
            }
            set {
                this._name = value;
            }
        }
    }
    /// <summary>
    /// Uses street and state where Address uses streetAddress and region, so code mapping between
    /// the two shapes must pair the fields by meaning, not by name.
    /// </summary>
    public class BusinessAddress {
        private string _street;
        private string _city;
        private string _state;
        private string _postalCode;
        public string street {
            get {
                return this._street;
            }
            set {
                this._street = value;
            }
        }
        public string city {
            get {
                return this._city;
            }
            set {
                this._city = value;
            }
        }
        public string state {
            get {
                return this._state;
            }
            set {
                this._state = value;
            }
        }
        public string postalCode {
            get {
                return this._postalCode;
            }
            set {
                this._postalCode = value;
            }
        }
    }

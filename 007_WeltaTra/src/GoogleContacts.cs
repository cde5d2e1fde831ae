/*
 * Plain data classes that give JSON contact records and file listings a typed shape. A
 * GoogleContact holds lists of names, emails, phones, organizations, addresses, websites and
 * biographies, and each element is a small class of string properties. DriveFile and DriveFileList
 * carry an id, name, kind and MIME type for each entry. The types hold no logic and share no
 * state: a serializer fills them through their public setters and reads them back through the
 * getters. The attributed properties bind to camelCase JSON keys. Any key absent from the input
 * leaves its field at the default, which is null for every list and string except
 * Biography.ContentType.
 */
using System.Text.Json.Serialization;
    /// <summary>
    /// Every collection starts null, not empty, so code that walks Names, EmailAddresses or the
    /// others must check for null when the matching key is missing from the JSON. An empty JSON
    /// array instead yields an empty list.
    /// </summary>
    public class GoogleContact {
        private System.Collections.Generic.List<Name> names;
        private System.Collections.Generic.List<EmailAddress> emailAddresses;
        private System.Collections.Generic.List<PhoneNumber> phoneNumbers;
        private System.Collections.Generic.List<Organization> organizations;
        private System.Collections.Generic.List<Address> addresses;
        private System.Collections.Generic.List<GoogleWebsite> websites;
        private System.Collections.Generic.List<Biography> biographies;
        /// <summary>
        /// The attribute fixes the JSON key regardless of the serializer's naming policy, so
        /// renaming a C# property here does not change the wire format.
        /// </summary>
        [System.Text.Json.Serialization.JsonPropertyName("names")]
        public System.Collections.Generic.List<Name> Names {
                get {
                    return this.names;
                }
                set {
                    this.names = value;
                }
            }
        [System.Text.Json.Serialization.JsonPropertyName("emailAddresses")]
        public System.Collections.Generic.List<EmailAddress> EmailAddresses {
                get {
                    return this.emailAddresses;
                }
                set {
                    this.emailAddresses = value;
                }
            }
        [System.Text.Json.Serialization.JsonPropertyName("phoneNumbers")]
        public System.Collections.Generic.List<PhoneNumber> PhoneNumbers {
                get {
                    return this.phoneNumbers;
                }
                set {
                    this.phoneNumbers = value;
                }
            }
        [System.Text.Json.Serialization.JsonPropertyName("organizations")]
        public System.Collections.Generic.List<Organization> Organizations {
                get {
                    return this.organizations;
                }
                set {
                    this.organizations = value;
                }
            }
        [System.Text.Json.Serialization.JsonPropertyName("addresses")]
        public System.Collections.Generic.List<Address> Addresses {
                get {
                    return this.addresses;
                }
                set {
                    this.addresses = value;
                }
            }
        /// <summary>
        /// The JSON key is "urls" even though the property is Websites. Each array element is read
        /// as a GoogleWebsite, so an object with value and type keys fills one entry.
        /// </summary>
        [System.Text.Json.Serialization.JsonPropertyName("urls")]
        public System.Collections.Generic.List<GoogleWebsite> Websites {
                get {
                    return this.websites;
                }
                set {
                    this.websites = value;
                }
            }
        [System.Text.Json.Serialization.JsonPropertyName("biographies")]
        public System.Collections.Generic.List<Biography> Biographies {
                get {
                    return this.biographies;
                }
                set {
                    this.biographies = value;
                }
            }
    }
    /// <summary>
    /// Holds only given and family name; System.Text.Json skips unknown properties by default, so
    /// any other keys in a names entry are dropped on reading.
    /// </summary>
    public class Name {
        private string givenName;
        private string familyName;
        [System.Text.Json.Serialization.JsonPropertyName("givenName")]
        public string GivenName {
                get {
                    return this.givenName;
                }
                set {
                    this.givenName = value;
                }
            }
        [System.Text.Json.Serialization.JsonPropertyName("familyName")]
        public string FamilyName {
                get {
                    return this.familyName;
                }
                set {
                    this.familyName = value;
                }
            }
    }
    /// <summary>
    /// Wraps one address string in an object so that it matches the shape of each emailAddresses
    /// entry, which nests the text under a value key.
    /// </summary>
    public class EmailAddress {
        private string value;
        [System.Text.Json.Serialization.JsonPropertyName("value")]
        public string Value {
                get {
                    return this.value;
                }
                set {
                    // The this. prefix is required because the backing field shares the name value
                    // with the setter's implicit parameter. A bare value = value would assign the
                    // parameter to itself and leave the field unchanged.
                    this.value = value;
                }
            }
    }
    public class PhoneNumber {
        /// <summary>
        /// Same pairing of a value field with the value parameter as in EmailAddress, so the setter
        /// below depends on this. in the same way.
        /// </summary>
        private string value;
        [System.Text.Json.Serialization.JsonPropertyName("value")]
        public string Value {
                get {
                    return this.value;
                }
                set {
                    this.value = value;
                }
            }
    }
    /// <summary>
    /// One employer entry; name and title are independent and either may be null when the JSON
    /// omits it.
    /// </summary>
    public class Organization {
        private string name;
        private string title;
        [System.Text.Json.Serialization.JsonPropertyName("name")]
        public string Name {
                get {
                    return this.name;
                }
                set {
                    this.name = value;
                }
            }
        [System.Text.Json.Serialization.JsonPropertyName("title")]
        public string Title {
                get {
                    return this.title;
                }
                set {
                    this.title = value;
                }
            }
    }
    /// <summary>
    /// Keeps four separate string parts and no combined line. A caller wanting one address string
    /// must join them itself and allow for any part being null.
    /// </summary>
    public class Address {
        private string streetAddress;
        private string city;
        private string region;
        private string postalCode;
        [System.Text.Json.Serialization.JsonPropertyName("streetAddress")]
        public string StreetAddress {
                get {
                    return this.streetAddress;
                }
                set {
                    this.streetAddress = value;
                }
            }
        [System.Text.Json.Serialization.JsonPropertyName("city")]
        public string City {
                get {
                    return this.city;
                }
                set {
                    this.city = value;
                }
            }
        [System.Text.Json.Serialization.JsonPropertyName("region")]
        public string Region {
                get {
                    return this.region;
                }
                set {
                    this.region = value;
                }
            }
        [System.Text.Json.Serialization.JsonPropertyName("postalCode")]
        public string PostalCode {
                get {
                    return this.postalCode;
                }
                set {
                    this.postalCode = value;
                }
            }
    }
    /// <summary>
    /// Type is a free string, so nothing limits it to a set of known labels.
    /// </summary>
    public class GoogleWebsite {
        private string value;
        private string type;
        [System.Text.Json.Serialization.JsonPropertyName("value")]
        public string Value {
                get {
                    return this.value;
                }
                set {
                    this.value = value;
                }
            }
        [System.Text.Json.Serialization.JsonPropertyName("type")]
        public string Type {
                get {
                    return this.type;
                }
                set {
                    this.type = value;
                }
            }
    }
    public class Biography {
        private string value;
        /// <summary>
        /// Starts as text/plain, so a Biography built in code, or read from JSON with no
        /// contentType key, still reports a content type. A contentType key present in the JSON
        /// replaces it.
        /// </summary>
        private string contentType = "text/plain";
        [System.Text.Json.Serialization.JsonPropertyName("value")]
        public string Value {
                get {
                    return this.value;
                }
                set {
                    this.value = value;
                }
            }
        [System.Text.Json.Serialization.JsonPropertyName("contentType")]
        public string ContentType {
                get {
                    return this.contentType;
                }
                set {
                    this.contentType = value;
                }
            }
    }
    /// <summary>
    /// Unlike the classes above, DriveFile has no JsonPropertyName attributes. Under
    /// System.Text.Json's default case-sensitive matching, its lowercase property names are
    /// themselves what bind to the kind, mimeType, id and name keys.
    /// </summary>
    public class DriveFile {
        private string _kind;
        private string _mimeType;
        private string _id;
        private string _name;
        public string kind {
            get {
                return this._kind;
            }
            set {
                this._kind = value;
            }
        }
        public string mimeType {
            get {
                return this._mimeType;
            }
            set {
                this._mimeType = value;
            }
        }
        public string id {
            get {
                return this._id;
            }
            set {
                this._id = value;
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
    /// Wraps a files array and reads each element as a DriveFile; files stays null when the key is
    /// absent.
    /// </summary>
    public class DriveFileList {
        private System.Collections.Generic.List<DriveFile> _files;
        public System.Collections.Generic.List<DriveFile> files {
            get {
                return this._files;
            }
            set {
                this._files = value;
            }
        }
    }

using QualaNor;
using System;
using System.Resources;
using System.Threading;
using System.Text;
using System.Reflection;
using System.Globalization;
using LanreviaLogHandler;
using WeltaTra.Models;
using WeltaTra.Constants;

namespace WeltaTra.Core
{
    /// <summary>
    /// This class is created for the app localization
    /// </summary>
    public class LanguageResourceManager
    {
        #region Support Methods

        /// <summary>
        /// One shared ResourceManager serves every lookup. The base name must match the embedded
        /// resource's namespace-qualified name in this assembly. If it does not, each lookup throws
        /// MissingManifestResourceException, which GetString catches, so every text comes back
        /// empty.
        /// </summary>
        private static ResourceManager _resourceManager = new ResourceManager("WeltaTra.AppResources.AppResource", Assembly.GetExecutingAssembly());

        /// <summary>
        /// This method to set user interface language we have currently supported  
        /// </summary>
        public static void SetCurrentUICulture()
        {
            // Any failure while reading the setting or applying the culture is logged and
            // swallowed. The thread then keeps whatever UI culture it already had.
            try
            {
                // A missing, empty or non-numeric stored value fails TryParse and falls back to
                // English. A numeric value is cast straight to Language, so a number outside the
                // defined members passes this line and is handled by the default branch below.
                Language lang = int.TryParse(DatabaseUtility.GetSystemSettings(SystemSettingNames.PreferredLanguage), out int value) ? (Language)value : Language.English;

                // Only the calling thread's CurrentUICulture is changed here. Lookups made on
                // other threads use those threads' own UI culture.
                switch (lang)
                {
                    case Language.English:
                        // English maps to the en-US culture, which the default branch also uses
                        // for unknown values.
                        Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("en-US");
                        break;
                    case Language.Spanish:
                        // If a string is missing from the es-ES resources, ResourceManager falls
                        // back to the neutral resources before GetString sees a result.
                        Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("es-ES");
                        break;
                    case Language.French:
                        // fr-FR follows the same fallback to neutral resources for any string it
                        // lacks.
                        Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("fr-FR");
                        break;
                    case Language.Italian:
                        // it-IT follows the same fallback to neutral resources for any string it
                        // lacks.
                        Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("it-IT");
                        break;
                    case Language.German:
                        // de-DE follows the same fallback to neutral resources for any string it
                        // lacks.
                        Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("de-DE");
                        break;
                    default:
                        // This catches values cast from out-of-range numbers, for example a stored
                        // "9" when only five languages are handled, and shows them as English.
                        Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("en-US");
                        break;
                }
                // Log the action
                LogHandler.LogInfo("Language set to " + lang.ToString());
            }
            catch (Exception ex)
            {
                // The exception is only logged. Callers get no signal that the language was not
                // applied.
                LogHandler.LogError(ex);
            }
        }

        /// <summary>
        /// Get's the locale string that was passed in
        /// </summary>
        /// <returns>The string.</returns>
        /// <param name="data">Data.</param>
        public static string GetString(string data)
        {
            // This never throws and never returns null. Every failure path ends in an empty
            // string, so bound labels show blank text rather than crash.
            try
            {
                // The lookup uses the current thread's CurrentUICulture at the moment of the call.
                // The same key can return different text before and after SetCurrentUICulture
                // runs.
                var localizedString = _resourceManager.GetString(data);

                // A key absent from every resource set comes back null from ResourceManager. It is
                // turned into an empty string so callers can use the result without a null check.
                if (localizedString == null)
                    localizedString = string.Empty;

                // The returned text is the raw resource value. Any format placeholders it contains
                // are left for the caller to fill.
                return localizedString;
            }
            catch (Exception ex)
            {
                // A null key or a missing resource assembly throws ArgumentNullException or
                // MissingManifestResourceException. Either one is logged here.
                LogHandler.LogError(ex);
                // Returning empty here matches the missing-key case, so callers cannot tell a
                // lookup error from an absent entry.
                return string.Empty;
            }
        }
        #endregion

        #region >>> Page Title <<<

        /// <summary>
        /// Gets the LBL_SCAN.
        /// </summary>
        /// <value>The LBL_SCAN.</value>
        public static string LBL_SCAN
        {
            // Each property reads the resource on every get and is never cached. After the culture
            // changes, re-reading the property returns the new language.
            get
            {
                // The key string must match the resource entry name exactly, including case. A
                // mismatch silently yields an empty label rather than a compile or runtime error.
                return LanguageResourceManager.GetString("LBL_SCAN");
            }
        }

        /// <summary>
        /// Gets the LBL_SEARCH.
        /// </summary>
        /// <value>The LBL_SEARCH.</value>
        public static string LBL_SEARCH
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_SEARCH");
            }
        }

        /// <summary>
        /// Gets the LBL_SETTINGS.
        /// </summary>
        /// <value>The LBL_SETTINGS.</value>
        public static string LBL_SETTINGS
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_SETTINGS");
            }
        }

        /// <summary>
        /// Gets the LBL_CONTACTS.
        /// </summary>
        /// <value>The LBL_CONTACTS.</value>
        public static string LBL_CONTACTS
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_CONTACTS");
            }
        }

        /// <summary>
        /// Gets the LBL_ADD_CONTACT.
        /// </summary>
        /// <value>The LBL_ADD_CONTACT.</value>
        public static string LBL_ADD_CONTACT
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_ADD_CONTACT");
            }
        }

        /// <summary>
        /// Gets the LBL_HELP.
        /// </summary>
        /// <value>The LBL_HELP.</value>
        public static string LBL_HELP
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_HELP");
            }
        }

        /// <summary>
        /// Gets the LBL_SYSTEM_SETTINGS.
        /// </summary>
        /// <value>The LBL_SYSTEM_SETTINGS.</value>
        public static string LBL_SYSTEM_SETTINGS
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_SYSTEM_SETTINGS");
            }
        }

        /// <summary>
        /// Gets the LBL_PROFILE_SETTINGS.
        /// </summary>
        /// <value>The LBL_PROFILE_SETTINGS.</value>
        public static string LBL_PROFILE_SETTINGS
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_PROFILE_SETTINGS");
            }
        }

        /// <summary>
        /// Gets the LBL_OPEN.
        /// </summary>
        /// <value>The LBL_OPEN.</value>
        public static string LBL_OPEN
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_OPEN");
            }
        }

        /// <summary>
        /// Gets the LBL_PRIDALIO_VERSION.
        /// </summary>
        /// <value>The LBL_PRIDALIO_VERSION.</value>
        public static string LBL_PRIDALIO_VERSION
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_PRIDALIO_VERSION");
            }
        }

        /// <summary>
        /// Gets the LBL_VERSION_NUMBER.
        /// </summary>
        /// <value>The LBL_VERSION_NUMBER.</value>
        public static string LBL_VERSION_NUMBER
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_VERSION_NUMBER");
            }
        }

        /// <summary>
        /// Gets the LBL_CHECK_VERSION.
        /// </summary>
        /// <value>The LBL_CHECK_VERSION.</value>
        public static string LBL_CHECK_VERSION
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_CHECK_VERSION");
            }
        }

        /// <summary>
        /// Gets the LBL_BSC_LICENSE_KEY.
        /// </summary>
        /// <value>The LBL_BSC_LICENSE_KEY.</value>
        public static string LBL_BSC_LICENSE_KEY
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_BSC_LICENSE_KEY");
            }
        }

        /// <summary>
        /// Gets the LBL_ACTIVE.
        /// </summary>
        /// <value>The LBL_ACTIVE.</value>
        public static string LBL_ACTIVE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_ACTIVE");
            }
        }

        /// <summary>
        /// Gets the LBL_INACTIVE.
        /// </summary>
        /// <value>The LBL_INACTIVE.</value>
        public static string LBL_INACTIVE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_INACTIVE");
            }
        }

        /// <summary>
        /// Gets the LBL_ACTIVATE.
        /// </summary>
        /// <value>The LBL_ACTIVATE.</value>
        public static string LBL_ACTIVATE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_ACTIVATE");
            }
        }

        /// <summary>
        /// Gets the LBL_DEACTIVATE.
        /// </summary>
        /// <value>The LBL_DEACTIVATE.</value>
        public static string LBL_DEACTIVATE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_DEACTIVATE");
            }
        }

        /// <summary>
        /// Gets the LBL_ACTIVATE_BUSINESS.
        /// </summary>
        /// <value>The LBL_ACTIVATE_BUSINESS.</value>
        public static string LBL_ACTIVATE_BUSINESS
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_ACTIVATE_BUSINESS");
            }
        }

        /// <summary>
        /// Gets the LBL_ACTIVATE_DRIVER.
        /// </summary>
        /// <value>The LBL_ACTIVATE_DRIVER.</value>
        public static string LBL_ACTIVATE_DRIVER
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_ACTIVATE_DRIVER");
            }
        }

        /// <summary>
        /// Gets the LBL_REGISTRATION.
        /// </summary>
        /// <value>The LBL_REGISTRATION.</value>
        public static string LBL_REGISTRATION
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_REGISTRATION");
            }
        }

        /// <summary>
        /// Gets the LBL_REGISTER.
        /// </summary>
        /// <value>The LBL_REGISTER.</value>
        public static string LBL_REGISTER
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_REGISTER");
            }
        }

        /// <summary>
        /// Gets the LBL_ENTER_LICENSE_KEY.
        /// </summary>
        /// <value>The LBL_ENTER_LICENSE_KEY.</value>
        public static string LBL_ENTER_LICENSE_KEY
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_ENTER_LICENSE_KEY");
            }
        }

        /// <summary>
        /// Gets the LBL_REGISTRATION_NUMBER.
        /// </summary>
        /// <value>The LBL_REGISTRATION_NUMBER.</value>
        public static string LBL_REGISTRATION_NUMBER
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_REGISTRATION_NUMBER");
            }
        }

        /// <summary>
        /// Gets the LBL_CONFIGURATION_NUMBER.
        /// </summary>
        /// <value>The LBL_CONFIGURATION_NUMBER.</value>
        public static string LBL_CONFIGURATION_NUMBER
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_CONFIGURATION_NUMBER");
            }
        }

        /// <summary>
        /// Gets the LBL_SELECT_YOUR_SCANNER.
        /// </summary>
        /// <value>The LBL_SELECT_YOUR_SCANNER.</value>
        public static string LBL_SELECT_YOUR_SCANNER
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_SELECT_YOUR_SCANNER");
            }
        }

        /// <summary>
        /// Gets the LBL_LANGUAGE.
        /// </summary>
        /// <value>The LBL_LANGUAGE.</value>
        public static string LBL_LANGUAGE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_LANGUAGE");
            }
        }

        /// <summary>
        /// Gets the LBL_ENGLISH.
        /// </summary>
        /// <value>The LBL_ENGLISH.</value>
        public static string LBL_ENGLISH
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_ENGLISH");
            }
        }

        /// <summary>
        /// Gets the LBL_SPANISH.
        /// </summary>
        /// <value>The LBL_SPANISH.</value>
        public static string LBL_SPANISH
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_SPANISH");
            }
        }

        /// <summary>
        /// Gets the LBL_FRENCH.
        /// </summary>
        /// <value>The LBL_FRENCH.</value>
        public static string LBL_FRENCH
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_FRENCH");
            }
        }

        /// <summary>
        /// Gets the LBL_ITALIAN.
        /// </summary>
        /// <value>The LBL_ITALIAN.</value>
        public static string LBL_ITALIAN
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_ITALIAN");
            }
        }

        /// <summary>
        /// Gets the LBL_GERMAN.
        /// </summary>
        /// <value>The LBL_GERMAN.</value>
        public static string LBL_GERMAN
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_GERMAN");
            }
        }

        /// <summary>
        /// Gets the LBL_CALIBRATE_YOUR_SCANNER.
        /// </summary>
        /// <value>The LBL_CALIBRATE_YOUR_SCANNER.</value>
        public static string LBL_CALIBRATE_YOUR_SCANNER
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_CALIBRATE_YOUR_SCANNER");
            }
        }

        /// <summary>
        /// Gets the LBL_CLEAN.
        /// </summary>
        /// <value>The LBL_CLEAN.</value>
        public static string LBL_CLEAN
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_CLEAN");
            }
        }

        /// <summary>
        /// Gets the LBL_CALIBRATE_SCANNER.
        /// </summary>
        /// <value>The LBL_CALIBRATE_SCANNER.</value>
        public static string LBL_CALIBRATE_SCANNER
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_CALIBRATE_SCANNER");
            }
        }

        /// <summary>
        /// Gets the LBL_CLEAN_SCANNER.
        /// </summary>
        /// <value>The LBL_CLEAN_SCANNER.</value>
        public static string LBL_CLEAN_SCANNER
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_CLEAN_SCANNER");
            }
        }

        /// <summary>
        /// Gets the LBL_RESET_ALL_CLOUD.
        /// </summary>
        /// <value>The LBL_RESET_ALL_CLOUD.</value>
        public static string LBL_RESET_ALL_CLOUD
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_RESET_ALL_CLOUD");
            }
        }

        /// <summary>
        /// Gets the LBL_RESET_CLOUD.
        /// </summary>
        /// <value>The LBL_RESET_CLOUD.</value>
        public static string LBL_RESET_CLOUD
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_RESET_CLOUD");
            }
        }

        /// <summary>
        /// Gets the LBL_EXPORT_SCAN_PROFILES.
        /// </summary>
        /// <value>The LBL_EXPORT_SCAN_PROFILES.</value>
        public static string LBL_EXPORT_SCAN_PROFILES
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_EXPORT_SCAN_PROFILES");
            }
        }

        /// <summary>
        /// Gets the LBL_IMPORT_SCAN_PROFILES.
        /// </summary>
        /// <value>The LBL_IMPORT_SCAN_PROFILES.</value>
        public static string LBL_IMPORT_SCAN_PROFILES
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_IMPORT_SCAN_PROFILES");
            }
        }
        /// <summary>
        /// Gets the LBL_ABOUT_US.
        /// </summary>
        /// <value>The LBL_ABOUT_US.</value>
        public static string LBL_ABOUT_US
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_ABOUT_US");
            }
        }

        /// <summary>
        /// Gets the LBL_CALIBRATE.
        /// </summary>
        /// <value>The LBL_CALIBRATE.</value>
        public static string LBL_CALIBRATE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_CALIBRATE");
            }
        }

        /// <summary>
        /// Gets the LBL_RESET.
        /// </summary>
        /// <value>The LBL_RESET.</value>
        public static string LBL_RESET
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_RESET");
            }
        }

        /// <summary>
        /// Gets the LBL_EXPORT.
        /// </summary>
        /// <value>The LBL_EXPORT.</value>
        public static string LBL_EXPORT
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_EXPORT");
            }
        }

        /// <summary>
        /// Gets the LBL_IMPORT.
        /// </summary>
        /// <value>The LBL_IMPORT.</value>
        public static string LBL_IMPORT
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_IMPORT");
            }
        }

        /// <summary>
        /// Gets the LBL_LEARN_MORE.
        /// </summary>
        /// <value>The LBL_LEARN_MORE.</value>
        public static string LBL_LEARN_MORE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_LEARN_MORE");
            }
        }

        /// <summary>
        /// Gets the LBL_VISIT.
        /// </summary>
        /// <value>The LBL_VISIT.</value>
        public static string LBL_VISIT
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_VISIT");
            }
        }

        /// <summary>
        /// Gets the LBL_PRIDALIO_SETUP.
        /// </summary>
        /// <value>The LBL_PRIDALIO_SETUP.</value>
        public static string LBL_PRIDALIO_SETUP
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_PRIDALIO_SETUP");
            }
        }

        /// <summary>
        /// Gets the LBL_USER_GUIDE.
        /// </summary>
        /// <value>The LBL_USER_GUIDE.</value>
        public static string LBL_USER_GUIDE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_USER_GUIDE");
            }
        }

        /// <summary>
        /// Gets the LBL_ON.
        /// </summary>
        /// <value>The LBL_ON.</value>
        public static string LBL_ON
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_ON");
            }
        }

        /// <summary>
        /// Gets the LBL_OFF.
        /// </summary>
        /// <value>The LBL_OFF.</value>
        public static string LBL_OFF
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_OFF");
            }
        }

        /// <summary>
        /// Gets the LBL_CONNECTED.
        /// </summary>
        /// <value>The LBL_CONNECTED.</value>
        public static string LBL_CONNECTED
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_CONNECTED");
            }
        }

        /// <summary>
        /// Gets the LBL_NOT_CONNECTED.
        /// </summary>
        /// <value>The LBL_NOT_CONNECTED.</value>
        public static string LBL_NOT_CONNECTED
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_NOT_CONNECTED");
            }
        }

        /// <summary>
        /// Gets the LBL_PROFILE.
        /// </summary>
        /// <value>The LBL_PROFILE.</value>
        public static string LBL_PROFILE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_PROFILE");
            }
        }

        /// <summary>
        /// Gets the LBL_EDIT.
        /// </summary>
        /// <value>The LBL_EDIT.</value>
        public static string LBL_EDIT
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_EDIT");
            }
        }

        /// <summary>
        /// Gets the LBL_ADD_PROFILE.
        /// </summary>
        /// <value>The LBL_ADD_PROFILE.</value>
        public static string LBL_ADD_PROFILE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_ADD_PROFILE");
            }
        }

        /// <summary>
        /// Gets the LBL_DELETE_PROFILE.
        /// </summary>
        /// <value>The LBL_DELETE_PROFILE.</value>
        public static string LBL_DELETE_PROFILE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_DELETE_PROFILE");
            }
        }

        /// <summary>
        /// Gets the LBL_DOCUMENT_SCAN.
        /// </summary>
        /// <value>The LBL_DOCUMENT_SCAN.</value>
        public static string LBL_DOCUMENT_SCAN
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_DOCUMENT_SCAN");
            }
        }

        /// <summary>
        /// Gets the LBL_BUSINESS_CARD_SCAN.
        /// </summary>
        /// <value>The LBL_BUSINESS_CARD_SCAN.</value>
        public static string LBL_BUSINESS_CARD_SCAN
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_BUSINESS_CARD_SCAN");
            }
        }

        /// <summary>
        /// Gets the LBL_ID_CARD_SCAN.
        /// </summary>
        /// <value>The LBL_ID_CARD_SCAN.</value>
        public static string LBL_ID_CARD_SCAN
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_ID_CARD_SCAN");
            }
        }

        /// <summary>
        /// Gets the LBL_SCAN_TO.
        /// </summary>
        /// <value>The LBL_SCAN_TO.</value>
        public static string LBL_SCAN_TO
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_SCAN_TO");
            }
        }

        /// <summary>
        /// Gets the LBL_MANAGE_LINKED.
        /// </summary>
        /// <value>The LBL_MANAGE_LINKED.</value>
        public static string LBL_MANAGE_LINKED
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_MANAGE_LINKED");
            }
        }

        /// <summary>
        /// Gets the LBL_COLOR.
        /// </summary>
        /// <value>The LBL_COLOR.</value>
        public static string LBL_COLOR
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_COLOR");
            }
        }

        /// <summary>
        /// Gets the LBL_DESTINATION.
        /// </summary>
        /// <value>The LBL_DESTINATION.</value>
        public static string LBL_DESTINATION
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_DESTINATION");
            }
        }

        /// <summary>
        /// Gets the LBL_MANUAL_PAGE_SIZE.
        /// </summary>
        /// <value>The LBL_MANUAL_PAGE_SIZE.</value>
        public static string LBL_MANUAL_PAGE_SIZE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_MANUAL_PAGE_SIZE");
            }
        }

        /// <summary>
        /// Gets the LBL_DPI.
        /// </summary>
        /// <value>The LBL_DPI.</value>
        public static string LBL_DPI
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_DPI");
            }
        }

        /// <summary>
        /// Gets the LBL_SHOW_TWAIN_INTERFACE.
        /// </summary>
        /// <value>The LBL_SHOW_TWAIN_INTERFACE.</value>
        public static string LBL_SHOW_TWAIN_INTERFACE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_SHOW_TWAIN_INTERFACE");
            }
        }

        /// <summary>
        /// Gets the LBL_SCAN_BOTH_SIDES.
        /// </summary>
        /// <value>The LBL_SCAN_BOTH_SIDES.</value>
        public static string LBL_SCAN_BOTH_SIDES
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_SCAN_BOTH_SIDES");
            }
        }

        /// <summary>
        /// Gets the LBL_AUTO_CROP.
        /// </summary>
        /// <value>The LBL_AUTO_CROP.</value>
        public static string LBL_AUTO_CROP
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_AUTO_CROP");
            }
        }

        /// <summary>
        /// Gets the LBL_AUTO_DESKEW.
        /// </summary>
        /// <value>The LBL_AUTO_DESKEW.</value>
        public static string LBL_AUTO_DESKEW
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_AUTO_DESKEW");
            }
        }

        /// <summary>
        /// Gets the LBL_AUTO_CROP_DESKEW.
        /// </summary>
        /// <value>The LBL_AUTO_CROP_DESKEW.</value>
        public static string LBL_AUTO_CROP_DESKEW
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_AUTO_CROP_DESKEW");
            }
        }

        /// <summary>
        /// Gets the LBL_AUTO_ROTATE.
        /// </summary>
        /// <value>The LBL_AUTO_ROTATE.</value>
        public static string LBL_AUTO_ROTATE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_AUTO_ROTATE");
            }
        }

        /// <summary>
        /// Gets the LBL_AUTO_SCAN.
        /// </summary>
        /// <value>The LBL_AUTO_SCAN.</value>
        public static string LBL_AUTO_SCAN
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_AUTO_SCAN");
            }
        }

        /// <summary>
        /// Gets the LBL_MERGE_DUPLEX_IMAGES.
        /// </summary>
        /// <value>The LBL_MERGE_DUPLEX_IMAGES.</value>
        public static string LBL_MERGE_DUPLEX_IMAGES
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_MERGE_DUPLEX_IMAGES");
            }
        }

        /// <summary>
        /// Gets the LBL_BLANK_PAGE_REMOVAL.
        /// </summary>
        /// <value>The LBL_BLANK_PAGE_REMOVAL.</value>
        public static string LBL_BLANK_PAGE_REMOVAL
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_BLANK_PAGE_REMOVAL");
            }
        }

        /// <summary>
        /// Gets the LBL_FILE_TYPE_NAME_SETTINGS.
        /// </summary>
        /// <value>The LBL_FILE_TYPE_NAME_SETTINGS.</value>
        public static string LBL_FILE_TYPE_NAME_SETTINGS
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_FILE_TYPE_NAME_SETTINGS");
            }
        }

        /// <summary>
        /// Gets the LBL_DATE_FORMAT.
        /// </summary>
        /// <value>The LBL_DATE_FORMAT.</value>
        public static string LBL_DATE_FORMAT
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_DATE_FORMAT");
            }
        }

        /// <summary>
        /// Gets the LBL_FILE_TYPE.
        /// </summary>
        /// <value>The LBL_FILE_TYPE.</value>
        public static string LBL_FILE_TYPE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_FILE_TYPE");
            }
        }

        /// <summary>
        /// Gets the LBL_ENABLE_STAMP.
        /// </summary>
        /// <value>The LBL_ENABLE_STAMP.</value>
        public static string LBL_ENABLE_STAMP
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_ENABLE_STAMP");
            }
        }

        /// <summary>
        /// Gets the LBL_NUMBERIC.
        /// </summary>
        /// <value>The LBL_NUMBERIC.</value>
        public static string LBL_NUMBERIC
        {
            get
            {
                // The key is spelled as it stands. Renaming the property without matching the
                // resource entry makes the label empty.
                return LanguageResourceManager.GetString("LBL_NUMBERIC");
            }
        }

        /// <summary>
        /// Gets the LBL_NONE.
        /// </summary>
        /// <value>The LBL_NONE.</value>
        public static string LBL_NONE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_NONE");
            }
        }

        /// <summary>
        /// Gets the LBL_SINGLE_PAGE.
        /// </summary>
        /// <value>The LBL_SINGLE_PAGE.</value>
        public static string LBL_SINGLE_PAGE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_SINGLE_PAGE");
            }
        }

        /// <summary>
        /// Gets the LBL_MULTI_PAGE.
        /// </summary>
        /// <value>The LBL_MULTI_PAGE.</value>
        public static string LBL_MULTI_PAGE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_MULTI_PAGE");
            }
        }

        /// <summary>
        /// Gets the LBL_ENABLE_TAGGING.
        /// </summary>
        /// <value>The LBL_ENABLE_TAGGING.</value>
        public static string LBL_ENABLE_TAGGING
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_ENABLE_TAGGING");
            }
        }

        /// <summary>
        /// Gets the LBL_PROMPT_OVERWRITE.
        /// </summary>
        /// <value>The LBL_PROMPT_OVERWRITE.</value>
        public static string LBL_PROMPT_OVERWRITE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_PROMPT_OVERWRITE");
            }
        }

        /// <summary>
        /// Gets the LBL_PROMPT_FILE_NAME.
        /// </summary>
        /// <value>The LBL_PROMPT_FILE_NAME.</value>
        public static string LBL_PROMPT_FILE_NAME
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_PROMPT_FILE_NAME");
            }
        }

        /// <summary>
        /// Gets the LBL_PROFILE_NAME_EDIT.
        /// </summary>
        /// <value>The LBL_PROFILE_NAME_EDIT.</value>
        public static string LBL_PROFILE_NAME_EDIT
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_PROFILE_NAME_EDIT");
            }
        }

        /// <summary>
        /// Gets the LBL_PROFILE_NAME.
        /// </summary>
        /// <value>The LBL_PROFILE_NAME.</value>
        public static string LBL_PROFILE_NAME
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_PROFILE_NAME");
            }
        }

        /// <summary>
        /// Gets the LBL_OK.
        /// </summary>
        /// <value>The LBL_OK.</value>
        public static string LBL_OK
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_OK");
            }
        }

        /// <summary>
        /// Gets the LBL_CANCEL.
        /// </summary>
        /// <value>The LBL_CANCEL.</value>
        public static string LBL_CANCEL
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_CANCEL");
            }
        }

        /// <summary>
        /// Gets the LBL_SAVE.
        /// </summary>
        /// <value>The LBL_SAVE.</value>
        public static string LBL_SAVE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_SAVE");
            }
        }

        /// <summary>
        /// Gets the LBL_RETRY.
        /// </summary>
        /// <value>The LBL_RETRY.</value>
        public static string LBL_RETRY
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_RETRY");
            }
        }

        /// <summary>
        /// Gets the LBL_MANUAL.
        /// </summary>
        /// <value>The LBL_MANUAL.</value>
        public static string LBL_MANUAL
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_MANUAL");
            }
        }

        /// <summary>
        /// Gets the LBL_DONE.
        /// </summary>
        /// <value>The LBL_DONE.</value>
        public static string LBL_DONE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_DONE");
            }
        }

        /// <summary>
        /// Gets the LBL_FILE_NAME.
        /// </summary>
        /// <value>The LBL_FILE_NAME.</value>
        public static string LBL_FILE_NAME
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_FILE_NAME");
            }
        }

        /// <summary>
        /// Gets the LBL_SCAN_PROFILE.
        /// </summary>
        /// <value>The LBL_SCAN_PROFILE.</value>
        public static string LBL_SCAN_PROFILE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_SCAN_PROFILE");
            }
        }

        /// <summary>
        /// Gets the LBL_FIRST_NAME.
        /// </summary>
        /// <value>The LBL_FIRST_NAME.</value>
        public static string LBL_FIRST_NAME
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_FIRST_NAME");
            }
        }

        /// <summary>
        /// Gets the LBL_LAST_NAME.
        /// </summary>
        /// <value>The LBL_LAST_NAME.</value>
        public static string LBL_LAST_NAME
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_LAST_NAME");
            }
        }

        /// <summary>
        /// Gets the LBL_TITLE.
        /// </summary>
        /// <value>The LBL_TITLE.</value>
        public static string LBL_TITLE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_TITLE");
            }
        }

        /// <summary>
        /// Gets the LBL_COMPANY.
        /// </summary>
        /// <value>The LBL_COMPANY.</value>
        public static string LBL_COMPANY
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_COMPANY");
            }
        }

        /// <summary>
        /// Gets the LBL_ADDRESS.
        /// </summary>
        /// <value>The LBL_ADDRESS.</value>
        public static string LBL_ADDRESS
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_ADDRESS");
            }
        }

        /// <summary>
        /// Gets the LBL_EMAIL.
        /// </summary>
        /// <value>The LBL_EMAIL.</value>
        public static string LBL_EMAIL
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_EMAIL");
            }
        }

        /// <summary>
        /// Gets the LBL_OFFICE_PHONE.
        /// </summary>
        /// <value>The LBL_OFFICE_PHONE.</value>
        public static string LBL_OFFICE_PHONE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_OFFICE_PHONE");
            }
        }

        /// <summary>
        /// Gets the LBL_MOBILE_PHONE.
        /// </summary>
        /// <value>The LBL_MOBILE_PHONE.</value>
        public static string LBL_MOBILE_PHONE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_MOBILE_PHONE");
            }
        }

        /// <summary>
        /// Gets the LBL_FAX.
        /// </summary>
        /// <value>The LBL_FAX.</value>
        public static string LBL_FAX
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_FAX");
            }
        }

        /// <summary>
        /// Gets the LBL_WEBSITE.
        /// </summary>
        /// <value>The LBL_WEBSITE.</value>
        public static string LBL_WEBSITE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_WEBSITE");
            }
        }

        /// <summary>
        /// Gets the LBL_NOTES.
        /// </summary>
        /// <value>The LBL_NOTES.</value>
        public static string LBL_NOTES
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_NOTES");
            }
        }

        /// <summary>
        /// Gets the LBL_FRONT_CARD.
        /// </summary>
        /// <value>The LBL_FRONT_CARD.</value>
        public static string LBL_FRONT_CARD
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_FRONT_CARD");
            }
        }

        /// <summary>
        /// Gets the LBL_BACK_CARD.
        /// </summary>
        /// <value>The LBL_BACK_CARD.</value>
        public static string LBL_BACK_CARD
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_BACK_CARD");
            }
        }

        /// <summary>
        /// Gets the LBL_CUTSOM_FILTER.
        /// </summary>
        /// <value>The LBL_CUTSOM_FILTER.</value>
        public static string LBL_CUTSOM_FILTER
        {
            get
            {
                // The key is spelled as it stands. The resource entry must use the same spelling
                // or the label comes back empty.
                return LanguageResourceManager.GetString("LBL_CUTSOM_FILTER");
            }
        }

        /// <summary>
        /// Gets the LBL_FILTER_TEXT_BELOW.
        /// </summary>
        /// <value>The LBL_FILTER_TEXT_BELOW.</value>
        public static string LBL_FILTER_TEXT_BELOW
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_FILTER_TEXT_BELOW");
            }
        }

        /// <summary>
        /// Gets the LBL_APPLY.
        /// </summary>
        /// <value>The LBL_APPLY.</value>
        public static string LBL_APPLY
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_APPLY");
            }
        }

        /// <summary>
        /// Gets the LBL_DATE.
        /// </summary>
        /// <value>The LBL_DATE.</value>
        public static string LBL_DATE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_DATE");
            }
        }

        /// <summary>
        /// Gets the LBL_START_DATE.
        /// </summary>
        /// <value>The LBL_START_DATE.</value>
        public static string LBL_START_DATE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_START_DATE");
            }
        }

        /// <summary>
        /// Gets the LBL_END_DATE.
        /// </summary>
        /// <value>The LBL_END_DATE.</value>
        public static string LBL_END_DATE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_END_DATE");
            }
        }

        /// <summary>
        /// Gets the LBL_SUPPORT.
        /// </summary>
        /// <value>The LBL_SUPPORT.</value>
        public static string LBL_SUPPORT
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_SUPPORT");
            }
        }

        /// <summary>
        /// Gets the LBL_SUPPORT_HOME.
        /// </summary>
        /// <value>The LBL_SUPPORT_HOME.</value>
        public static string LBL_SUPPORT_HOME
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_SUPPORT_HOME");
            }
        }

        /// <summary>
        /// Gets the LBL_IDEA_TITLE.
        /// </summary>
        /// <value>The LBL_IDEA_TITLE.</value>
        public static string LBL_IDEA_TITLE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_IDEA_TITLE");
            }
        }

        /// <summary>
        /// Gets the LBL_SUBMIT.
        /// </summary>
        /// <value>The LBL_SUBMIT.</value>
        public static string LBL_SUBMIT
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_SUBMIT");
            }
        }

        /// <summary>
        /// Gets the LBL_RESTART.
        /// </summary>
        /// <value>The LBL_RESTART.</value>
        public static string LBL_RESTART
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_RESTART");
            }
        }

        /// <summary>
        /// Gets the LBL_SET_CREDENTIALS.
        /// </summary>
        /// <value>The LBL_SET_CREDENTIALS.</value>
        public static string LBL_SET_CREDENTIALS
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_SET_CREDENTIALS");
            }
        }

        /// <summary>
        /// Gets the LBL_RESET_CREDENTIALS.
        /// </summary>
        /// <value>The LBL_RESET_CREDENTIALS.</value>
        public static string LBL_RESET_CREDENTIALS
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_RESET_CREDENTIALS");
            }
        }

        /// <summary>
        /// Gets the LBL_SELECT_SAVE_PATH.
        /// </summary>
        /// <value>The LBL_SELECT_SAVE_PATH.</value>
        public static string LBL_SELECT_SAVE_PATH
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_SELECT_SAVE_PATH");
            }
        }

        /// <summary>
        /// Gets the LBL_SELECT_IMAGE_PATH.
        /// </summary>
        /// <value>The LBL_SELECT_IMAGE_PATH.</value>
        public static string LBL_SELECT_IMAGE_PATH
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_SELECT_IMAGE_PATH");
            }
        }

        /// <summary>
        /// Gets the LBL_OPEN_FILE_AFTER_SCANNING.
        /// </summary>
        /// <value>The LBL_OPEN_FILE_AFTER_SCANNING.</value>
        public static string LBL_OPEN_FILE_AFTER_SCANNING
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_OPEN_FILE_AFTER_SCANNING");
            }
        }

        /// <summary>
        /// Gets the LBL_OPEN_DESTINATION_FOLDER.
        /// </summary>
        /// <value>The LBL_OPEN_DESTINATION_FOLDER.</value>
        public static string LBL_OPEN_DESTINATION_FOLDER
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_OPEN_DESTINATION_FOLDER");
            }
        }

        /// <summary>
        /// Gets the LBL_SAVE_LOCAL_FILE.
        /// </summary>
        /// <value>The LBL_SAVE_LOCAL_FILE.</value>
        public static string LBL_SAVE_LOCAL_FILE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_SAVE_LOCAL_FILE");
            }
        }

        /// <summary>
        /// Gets the LBL_FOLDERS.
        /// </summary>
        /// <value>The LBL_FOLDERS.</value>
        public static string LBL_FOLDERS
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_FOLDERS");
            }
        }

        /// <summary>
        /// Gets the LBL_SELECT_FOLDER.
        /// </summary>
        /// <value>The LBL_SELECT_FOLDER.</value>
        public static string LBL_SELECT_FOLDER
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_SELECT_FOLDER");
            }
        }

        /// <summary>
        /// Gets the LBL_SELECT_LABEL.
        /// </summary>
        /// <value>The LBL_SELECT_LABEL.</value>
        public static string LBL_SELECT_LABEL
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_SELECT_LABEL");
            }
        }

        /// <summary>
        /// Gets the LBL_SELECT_CATEGORY.
        /// </summary>
        /// <value>The LBL_SELECT_CATEGORY.</value>
        public static string LBL_SELECT_CATEGORY
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_SELECT_CATEGORY");
            }
        }

        /// <summary>
        /// Gets the LBL_SELECT_GOOGLE_DRIVE_FOLDER.
        /// </summary>
        /// <value>The LBL_SELECT_GOOGLE_DRIVE_FOLDER.</value>
        public static string LBL_SELECT_GOOGLE_DRIVE_FOLDER
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_SELECT_GOOGLE_DRIVE_FOLDER");
            }
        }

        /// <summary>
        /// Gets the LBL_SELECT_ONEDRIVE_FOLDER.
        /// </summary>
        /// <value>The LBL_SELECT_ONEDRIVE_FOLDER.</value>
        public static string LBL_SELECT_ONEDRIVE_FOLDER
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_SELECT_ONEDRIVE_FOLDER");
            }
        }

        /// <summary>
        /// Gets the LBL_SELECT_DROPBOX_FOLDER.
        /// </summary>
        /// <value>The LBL_SELECT_DROPBOX_FOLDER.</value>
        public static string LBL_SELECT_DROPBOX_FOLDER
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_SELECT_DROPBOX_FOLDER");
            }
        }

        /// <summary>
        /// Gets the LBL_SELECT_SHAREPOINT_FOLDER.
        /// </summary>
        /// <value>The LBL_SELECT_SHAREPOINT_FOLDER.</value>
        public static string LBL_SELECT_SHAREPOINT_FOLDER
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_SELECT_SHAREPOINT_FOLDER");
            }
        }

        /// <summary>
        /// Gets the LBL_SELECT_OUTLOOK_FOLDER.
        /// </summary>
        /// <value>The LBL_SELECT_OUTLOOK_FOLDER.</value>
        public static string LBL_SELECT_OUTLOOK_FOLDER
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_SELECT_OUTLOOK_FOLDER");
            }
        }

        /// <summary>
        /// Gets the LBL_SHAREPOINT_EXAMPLE.
        /// </summary>
        /// <value>The LBL_SHAREPOINT_EXAMPLE.</value>
        public static string LBL_SHAREPOINT_EXAMPLE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_SHAREPOINT_EXAMPLE");
            }
        }

        /// <summary>
        /// Gets the LBL_SHAREPOINT_ADDRESS.
        /// </summary>
        /// <value>The LBL_SHAREPOINT_ADDRESS.</value>
        public static string LBL_SHAREPOINT_ADDRESS
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_SHAREPOINT_ADDRESS");
            }
        }

        /// <summary>
        /// Gets the LBL_UPDATE_NOTES.
        /// </summary>
        /// <value>The LBL_UPDATE_NOTES.</value>
        public static string LBL_UPDATE_NOTES
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_UPDATE_NOTES");
            }
        }

        /// <summary>
        /// Gets the LBL_PLEASE_ENTER_FILENAME.
        /// </summary>
        /// <value>The LBL_PLEASE_ENTER_FILENAME.</value>
        public static string LBL_PLEASE_ENTER_FILENAME
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_PLEASE_ENTER_FILENAME");
            }
        }

        /// <summary>
        /// Gets the LBL_SEND_TO_OUTLOOK_CLASSIC.
        /// </summary>
        /// <value>The LBL_SEND_TO_OUTLOOK_CLASSIC.</value>
        public static string LBL_SEND_TO_OUTLOOK_CLASSIC
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_SEND_TO_OUTLOOK_CLASSIC");
            }
        }

        /// <summary>
        /// Gets the LBL_SEND_TO_SALESFORCE.
        /// </summary>
        /// <value>The LBL_SEND_TO_SALESFORCE.</value>
        public static string LBL_SEND_TO_SALESFORCE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_SEND_TO_SALESFORCE");
            }
        }

        /// <summary>
        /// Gets the LBL_SEND_TO_MICROSOFT.
        /// </summary>
        /// <value>The LBL_SEND_TO_MICROSOFT.</value>
        public static string LBL_SEND_TO_MICROSOFT
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_SEND_TO_MICROSOFT");
            }
        }

        /// <summary>
        /// Gets the LBL_SEND_TO_GOOGLE.
        /// </summary>
        /// <value>The LBL_SEND_TO_GOOGLE.</value>
        public static string LBL_SEND_TO_GOOGLE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_SEND_TO_GOOGLE");
            }
        }

        /// <summary>
        /// Gets the LBL_EXPORT_TO_CSV.
        /// </summary>
        /// <value>The LBL_EXPORT_TO_CSV.</value>
        public static string LBL_EXPORT_TO_CSV
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_EXPORT_TO_CSV");
            }
        }

        /// <summary>
        /// Gets the LBL_DELETE.
        /// </summary>
        /// <value>The LBL_DELETE.</value>
        public static string LBL_DELETE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_DELETE");
            }
        }

        /// <summary>
        /// Gets the LBL_NAME.
        /// </summary>
        /// <value>The LBL_NAME.</value>
        public static string LBL_NAME
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_NAME");
            }
        }

        /// <summary>
        /// Gets the LBL_FILE_SIZE.
        /// </summary>
        /// <value>The LBL_FILE_SIZE.</value>
        public static string LBL_FILE_SIZE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_FILE_SIZE");
            }
        }

        /// <summary>
        /// Gets the LBL_PAGE_COUNT.
        /// </summary>
        /// <value>The LBL_PAGE_COUNT.</value>
        public static string LBL_PAGE_COUNT
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_PAGE_COUNT");
            }
        }

        /// <summary>
        /// Gets the LBL_UPDATE.
        /// </summary>
        /// <value>The LBL_UPDATE.</value>
        public static string LBL_UPDATE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_UPDATE");
            }
        }

        /// <summary>
        /// Gets the LBL_CREATE.
        /// </summary>
        /// <value>The LBL_CREATE.</value>
        public static string LBL_CREATE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_CREATE");
            }
        }

        /// <summary>
        /// Gets the LBL_DUPLICATE_EMAIL.
        /// </summary>
        /// <value>The LBL_DUPLICATE_EMAIL.</value>
        public static string LBL_DUPLICATE_EMAIL
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_DUPLICATE_EMAIL");
            }
        }

        /// <summary>
        /// Gets the LBL_AUTO_FINISH.
        /// </summary>
        /// <value>The LBL_AUTO_FINISH.</value>
        public static string LBL_AUTO_FINISH
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_AUTO_FINISH");
            }
        }

        /// <summary>
        /// Gets the LBL_IMAGE_SETTINGS.
        /// </summary>
        /// <value>The LBL_IMAGE_SETTINGS.</value>
        public static string LBL_IMAGE_SETTINGS
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_IMAGE_SETTINGS");
            }
        }

        /// <summary>
        /// Gets the LBL_FILE_TYPE_SETTINGS.
        /// </summary>
        /// <value>The LBL_FILE_TYPE_SETTINGS.</value>
        public static string LBL_FILE_TYPE_SETTINGS
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_FILE_TYPE_SETTINGS");
            }
        }

        /// <summary>
        /// Gets the LBL_SCAN_SETTINGS.
        /// </summary>
        /// <value>The LBL_SCAN_SETTINGS.</value>
        public static string LBL_SCAN_SETTINGS
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_SCAN_SETTINGS");
            }
        }

        /// <summary>
        /// Gets the LBL_PROMPT_SETTINGS.
        /// </summary>
        /// <value>The LBL_PROMPT_SETTINGS.</value>
        public static string LBL_PROMPT_SETTINGS
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_PROMPT_SETTINGS");
            }
        }

        /// <summary>
        /// Gets the LBL_CLICK_HERE.
        /// </summary>
        /// <value>The LBL_CLICK_HERE.</value>
        public static string LBL_CLICK_HERE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_CLICK_HERE");
            }
        }

        /// <summary>
        /// Gets the LBL_BACK.
        /// </summary>
        /// <value>The LBL_BACK.</value>
        public static string LBL_BACK
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_BACK");
            }
        }

        /// <summary>
        /// Gets the LBL_IMAGE_PROCESS.
        /// </summary>
        /// <value>The LBL_IMAGE_PROCESS.</value>
        public static string LBL_IMAGE_PROCESS
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_IMAGE_PROCESS");
            }
        }

        /// <summary>
        /// Gets the LBL_SAVE_CHANGES.
        /// </summary>
        /// <value>The LBL_SAVE_CHANGES.</value>
        public static string LBL_SAVE_CHANGES
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_SAVE_CHANGES");
            }
        }

        /// <summary>
        /// Gets the LBL_SKIP.
        /// </summary>
        /// <value>The LBL_SKIP.</value>
        public static string LBL_SKIP
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_SKIP");
            }
        }

        /// <summary>
        /// Gets the LBL_COPY.
        /// </summary>
        /// <value>The LBL_COPY.</value>
        public static string LBL_COPY
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_COPY");
            }
        }

        /// <summary>
        /// Gets the LBL_NOTICE.
        /// </summary>
        /// <value>The LBL_NOTICE.</value>
        public static string LBL_NOTICE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_NOTICE");
            }
        }

        /// <summary>
        /// Gets the LBL_VIEW_LICENSES.
        /// </summary>
        /// <value>The LBL_VIEW_LICENSES.</value>
        public static string LBL_VIEW_LICENSES
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_VIEW_LICENSES");
            }
        }

        /// <summary>
        /// Gets the LBL_DISPLAY_ID_DATA.
        /// </summary>
        /// <value>The LBL_DISPLAY_ID_DATA.</value>
        public static string LBL_DISPLAY_ID_DATA
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_DISPLAY_ID_DATA");
            }
        }

        /// <summary>
        /// Gets the LBL_ID_DATA.
        /// </summary>
        /// <value>The LBL_ID_DATA.</value>
        public static string LBL_ID_DATA
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_ID_DATA");
            }
        }

        /// <summary>
        /// Gets the LBL_NAME_FORMAT.
        /// </summary>
        /// <value>The LBL_NAME_FORMAT.</value>
        public static string LBL_NAME_FORMAT
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_NAME_FORMAT");
            }
        }

        /// <summary>
        /// Gets the LBL_NAMING_CONVENTION.
        /// </summary>
        /// <value>The LBL_NAMING_CONVENTION.</value>
        public static string LBL_NAMING_CONVENTION
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_NAMING_CONVENTION");
            }
        }

        /// <summary>
        /// Gets the LBL_NOTICE_SETTINGS.
        /// </summary>
        /// <value>The LBL_NOTICE_SETTINGS.</value>
        public static string LBL_NOTICE_SETTINGS
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_NOTICE_SETTINGS");
            }
        }

        /// <summary>
        /// Gets the LBL_STATUS.
        /// </summary>
        /// <value>The LBL_STATUS.</value>
        public static string LBL_STATUS
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_STATUS");
            }
        }

        /// <summary>
        /// Gets the LBL_VIEW.
        /// </summary>
        /// <value>The LBL_VIEW.</value>
        public static string LBL_VIEW
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_VIEW");
            }
        }

        /// <summary>
        /// Gets the LBL_CLOSE.
        /// </summary>
        /// <value>The LBL_CLOSE.</value>
        public static string LBL_CLOSE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_CLOSE");
            }
        }

        /// <summary>
        /// Gets the LBL_SCANS.
        /// </summary>
        /// <value>The LBL_SCANS.</value>
        public static string LBL_SCANS
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_SCANS");
            }
        }

        /// <summary>
        /// Gets the LBL_INCIDENTS.
        /// </summary>
        /// <value>The LBL_INCIDENTS.</value>
        public static string LBL_INCIDENTS
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_INCIDENTS");
            }
        }

        /// <summary>
        /// Gets the LBL_FIRST_VISIT.
        /// </summary>
        /// <value>The LBL_FIRST_VISIT.</value>
        public static string LBL_FIRST_VISIT
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_FIRST_VISIT");
            }
        }

        /// <summary>
        /// Gets the LBL_DAYS_SINCE_VISIT.
        /// </summary>
        /// <value>The LBL_DAYS_SINCE_VISIT.</value>
        public static string LBL_DAYS_SINCE_VISIT
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_DAYS_SINCE_VISIT");
            }
        }

        /// <summary>
        /// Gets the LBL_REASON_FOR_BAN.
        /// </summary>
        /// <value>The LBL_REASON_FOR_BAN.</value>
        public static string LBL_REASON_FOR_BAN
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_REASON_FOR_BAN");
            }
        }

        /// <summary>
        /// Gets the LBL_BAN_DURATION.
        /// </summary>
        /// <value>The LBL_BAN_DURATION.</value>
        public static string LBL_BAN_DURATION
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_BAN_DURATION");
            }
        }

        /// <summary>
        /// Gets the LBL_ADDITIONAL_NOTES.
        /// </summary>
        /// <value>The LBL_ADDITIONAL_NOTES.</value>
        public static string LBL_ADDITIONAL_NOTES
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_ADDITIONAL_NOTES");
            }
        }

        /// <summary>
        /// Gets the LBL_CUSTOM_ALERT_MESSAGE.
        /// </summary>
        /// <value>The LBL_CUSTOM_ALERT_MESSAGE.</value>
        public static string LBL_CUSTOM_ALERT_MESSAGE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_CUSTOM_ALERT_MESSAGE");
            }
        }

        /// <summary>
        /// Gets the LBL_CARD_UNREADABLE.
        /// </summary>
        /// <value>The LBL_CARD_UNREADABLE.</value>
        public static string LBL_CARD_UNREADABLE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_CARD_UNREADABLE");
            }
        }

        /// <summary>
        /// Gets the LBL_LOGIN.
        /// </summary>
        /// <value>The LBL_LOGIN.</value>
        public static string LBL_LOGIN
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_LOGIN");
            }
        }

        /// <summary>
        /// Gets the LBL_PASSWORD.
        /// </summary>
        /// <value>The LBL_PASSWORD.</value>
        public static string LBL_PASSWORD
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_PASSWORD");
            }
        }

        /// <summary>
        /// Gets the LBL_ENTER_PASSWORD.
        /// </summary>
        /// <value>The LBL_ENTER_PASSWORD.</value>
        public static string LBL_ENTER_PASSWORD
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_ENTER_PASSWORD");
            }
        }

        /// <summary>
        /// Gets the LBL_REENTER_PASSWORD.
        /// </summary>
        /// <value>The LBL_REENTER_PASSWORD.</value>
        public static string LBL_REENTER_PASSWORD
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_REENTER_PASSWORD");
            }
        }

        /// <summary>
        /// Gets the LBL_FORGOT_PASSWORD.
        /// </summary>
        /// <value>The LBL_FORGOT_PASSWORD.</value>
        public static string LBL_FORGOT_PASSWORD
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_FORGOT_PASSWORD");
            }
        }

        /// <summary>
        /// Gets the LBL_PASSWORD_DELETE.
        /// </summary>
        /// <value>The LBL_PASSWORD_DELETE.</value>
        public static string LBL_PASSWORD_DELETE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_PASSWORD_DELETE");
            }
        }

        /// <summary>
        /// Gets the LBL_PASSWORD_CREATED.
        /// </summary>
        /// <value>The LBL_PASSWORD_CREATED.</value>
        public static string LBL_PASSWORD_CREATED
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_PASSWORD_CREATED");
            }
        }

        /// <summary>
        /// Gets the LBL_DISABLE.
        /// </summary>
        /// <value>The LBL_DISABLE.</value>
        public static string LBL_DISABLE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_DISABLE");
            }
        }

        /// <summary>
        /// Gets the LBL_LICENSE_KEY.
        /// </summary>
        /// <value>The LBL_LICENSE_KEY.</value>
        public static string LBL_LICENSE_KEY
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_LICENSE_KEY");
            }
        }

        /// <summary>
        /// Gets the LBL_LOST_KEY.
        /// </summary>
        /// <value>The LBL_LOST_KEY.</value>
        public static string LBL_LOST_KEY
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_LOST_KEY");
            }
        }

        /// <summary>
        /// Gets the LBL_ID.
        /// </summary>
        /// <value>The LBL_ID.</value>
        public static string LBL_ID
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_ID");
            }
        }

        /// <summary>
        /// Gets the LBL_DOB.
        /// </summary>
        /// <value>The LBL_DOB.</value>
        public static string LBL_DOB
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_DOB");
            }
        }

        /// <summary>
        /// Gets the LBL_CITY.
        /// </summary>
        /// <value>The LBL_CITY.</value>
        public static string LBL_CITY
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_CITY");
            }
        }

        /// <summary>
        /// Gets the LBL_STATE.
        /// </summary>
        /// <value>The LBL_STATE.</value>
        public static string LBL_STATE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_STATE");
            }
        }

        /// <summary>
        /// Gets the LBL_ZIP.
        /// </summary>
        /// <value>The LBL_ZIP.</value>
        public static string LBL_ZIP
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_ZIP");
            }
        }

        /// <summary>
        /// Gets the LBL_LIC.
        /// </summary>
        /// <value>The LBL_LIC.</value>
        public static string LBL_LIC
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_LIC");
            }
        }

        /// <summary>
        /// Gets the LBL_EXPIRATION.
        /// </summary>
        /// <value>The LBL_EXPIRATION.</value>
        public static string LBL_EXPIRATION
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_EXPIRATION");
            }
        }

        /// <summary>
        /// Gets the LBL_SEX.
        /// </summary>
        /// <value>The LBL_SEX.</value>
        public static string LBL_SEX
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_SEX");
            }
        }

        /// <summary>
        /// Gets the LBL_HEIGHT.
        /// </summary>
        /// <value>The LBL_HEIGHT.</value>
        public static string LBL_HEIGHT
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_HEIGHT");
            }
        }

        /// <summary>
        /// Gets the LBL_WEIGHT.
        /// </summary>
        /// <value>The LBL_WEIGHT.</value>
        public static string LBL_WEIGHT
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_WEIGHT");
            }
        }

        /// <summary>
        /// Gets the LBL_EYES.
        /// </summary>
        /// <value>The LBL_EYES.</value>
        public static string LBL_EYES
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_EYES");
            }
        }

        /// <summary>
        /// Gets the LBL_CLASS.
        /// </summary>
        /// <value>The LBL_CLASS.</value>
        public static string LBL_CLASS
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_CLASS");
            }
        }

        /// <summary>
        /// Gets the LBL_CLASS_END.
        /// </summary>
        /// <value>The LBL_CLASS_END.</value>
        public static string LBL_CLASS_END
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_CLASS_END");
            }
        }

        /// <summary>
        /// Gets the LBL_REST.
        /// </summary>
        /// <value>The LBL_REST.</value>
        public static string LBL_REST
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_REST");
            }
        }

        /// <summary>
        /// Gets the LBL_ISS.
        /// </summary>
        /// <value>The LBL_ISS.</value>
        public static string LBL_ISS
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_ISS");
            }
        }

        /// <summary>
        /// Gets the LBL_DD.
        /// </summary>
        /// <value>The LBL_DD.</value>
        public static string LBL_DD
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_DD");
            }
        }

        /// <summary>
        /// Gets the LBL_PORTRAIT.
        /// </summary>
        /// <value>The LBL_PORTRAIT.</value>
        public static string LBL_PORTRAIT
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_PORTRAIT");
            }
        }

        /// <summary>
        /// Gets the LBL_FULL_ID_IMAGE.
        /// </summary>
        /// <value>The LBL_FULL_ID_IMAGE.</value>
        public static string LBL_FULL_ID_IMAGE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_FULL_ID_IMAGE");
            }
        }

        /// <summary>
        /// Gets the LBL_SEARCH_ID.
        /// </summary>
        /// <value>The LBL_SEARCH_ID.</value>
        public static string LBL_SEARCH_ID
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_SEARCH_ID");
            }
        }

        /// <summary>
        /// Gets the LBL_OTHER_TITLE_CATEGORY.
        /// </summary>
        /// <value>The LBL_OTHER_TITLE_CATEGORY.</value>
        public static string LBL_OTHER_TITLE_CATEGORY
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_OTHER_TITLE_CATEGORY");
            }
        }

        /// <summary>
        /// Gets the LBL_STAFF_TITLE.
        /// </summary>
        /// <value>The LBL_STAFF_TITLE.</value>
        public static string LBL_STAFF_TITLE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_STAFF_TITLE");
            }
        }

        /// <summary>
        /// Gets the LBL_STAFF_SUBTITLE.
        /// </summary>
        /// <value>The LBL_STAFF_SUBTITLE.</value>
        public static string LBL_STAFF_SUBTITLE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_STAFF_SUBTITLE");
            }
        }

        /// <summary>
        /// Gets the LBL_DESCRIBE_NOTE.
        /// </summary>
        /// <value>The LBL_DESCRIBE_NOTE.</value>
        public static string LBL_DESCRIBE_NOTE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_DESCRIBE_NOTE");
            }
        }

        /// <summary>
        /// Gets the LBL_DISRUPTIVE_BEHAVIOR.
        /// </summary>
        /// <value>The LBL_DISRUPTIVE_BEHAVIOR.</value>
        public static string LBL_DISRUPTIVE_BEHAVIOR
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_DISRUPTIVE_BEHAVIOR");
            }
        }

        /// <summary>
        /// Gets the LBL_FAKE_ID_ATTEMPT.
        /// </summary>
        /// <value>The LBL_FAKE_ID_ATTEMPT.</value>
        public static string LBL_FAKE_ID_ATTEMPT
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_FAKE_ID_ATTEMPT");
            }
        }

        /// <summary>
        /// Gets the LBL_UNDERAGE_VIOLATION.
        /// </summary>
        /// <value>The LBL_UNDERAGE_VIOLATION.</value>
        public static string LBL_UNDERAGE_VIOLATION
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_UNDERAGE_VIOLATION");
            }
        }

        /// <summary>
        /// Gets the LBL_AGGRESSIVE_BEHAVIOR.
        /// </summary>
        /// <value>The LBL_AGGRESSIVE_BEHAVIOR.</value>
        public static string LBL_AGGRESSIVE_BEHAVIOR
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_AGGRESSIVE_BEHAVIOR");
            }
        }

        /// <summary>
        /// Gets the LBL_OTHER.
        /// </summary>
        /// <value>The LBL_OTHER.</value>
        public static string LBL_OTHER
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_OTHER");
            }
        }

        /// <summary>
        /// Gets the LBL_ADD_TO_BANNED.
        /// </summary>
        /// <value>The LBL_ADD_TO_BANNED.</value>
        public static string LBL_ADD_TO_BANNED
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_ADD_TO_BANNED");
            }
        }

        /// <summary>
        /// Gets the LBL_ADD_TO_WATCH_LIST.
        /// </summary>
        /// <value>The LBL_ADD_TO_WATCH_LIST.</value>
        public static string LBL_ADD_TO_WATCH_LIST
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_ADD_TO_WATCH_LIST");
            }
        }

        /// <summary>
        /// Gets the LBL_ADD_TO_ACEEPTED.
        /// </summary>
        /// <value>The LBL_ADD_TO_ACEEPTED.</value>
        public static string LBL_ADD_TO_ACEEPTED
        {
            get
            {
                // The key is spelled as it stands. The resource entry must use the same spelling
                // or the label comes back empty.
                return LanguageResourceManager.GetString("LBL_ADD_TO_ACEEPTED");
            }
        }

        /// <summary>
        /// Gets the LBL_ADD_NOTE.
        /// </summary>
        /// <value>The LBL_ADD_NOTE.</value>
        public static string LBL_ADD_NOTE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_ADD_NOTE");
            }
        }

        /// <summary>
        /// Gets the LBL_FILTER.
        /// </summary>
        /// <value>The LBL_FILTER.</value>
        public static string LBL_FILTER
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_FILTER");
            }
        }

        /// <summary>
        /// Gets the LBL_MALE.
        /// </summary>
        /// <value>The LBL_MALE.</value>
        public static string LBL_MALE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_MALE");
            }
        }

        /// <summary>
        /// Gets the LBL_FEMALE.
        /// </summary>
        /// <value>The LBL_FEMALE.</value>
        public static string LBL_FEMALE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_FEMALE");
            }
        }

        /// <summary>
        /// Gets the LBL_ACTIVITY_LOG.
        /// </summary>
        /// <value>The LBL_ACTIVITY_LOG.</value>
        public static string LBL_ACTIVITY_LOG
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_ACTIVITY_LOG");
            }
        }

        /// <summary>
        /// Gets the LBL_CARD_INFO.
        /// </summary>
        /// <value>The LBL_CARD_INFO.</value>
        public static string LBL_CARD_INFO
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_CARD_INFO");
            }
        }

        /// <summary>
        /// Gets the LBL_DRIVER_LICENSE_KEY.
        /// </summary>
        /// <value>The LBL_DRIVER_LICENSE_KEY.</value>
        public static string LBL_DRIVER_LICENSE_KEY
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_DRIVER_LICENSE_KEY");
            }
        }

        /// <summary>
        /// Gets the LBL_EDIT_NOTE.
        /// </summary>
        /// <value>The LBL_EDIT_NOTE.</value>
        public static string LBL_EDIT_NOTE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_EDIT_NOTE");
            }
        }

        /// <summary>
        /// Gets the LBL_NOTIFICATION.
        /// </summary>
        /// <value>The LBL_NOTIFICATION.</value>
        public static string LBL_NOTIFICATION
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_NOTIFICATION");
            }
        }

        /// <summary>
        /// Gets the LBL_NOTIFICATIONS.
        /// </summary>
        /// <value>The LBL_NOTIFICATIONS.</value>
        public static string LBL_NOTIFICATIONS
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_NOTIFICATIONS");
            }
        }

        /// <summary>
        /// Gets the LBL_TRY_AGAIN.
        /// </summary>
        /// <value>The LBL_TRY_AGAIN.</value>
        public static string LBL_TRY_AGAIN
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_TRY_AGAIN");
            }
        }

        /// <summary>
        /// Gets the LBL_CHANGE_STATUS.
        /// </summary>
        /// <value>The LBL_CHANGE_STATUS.</value>
        public static string LBL_CHANGE_STATUS
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_CHANGE_STATUS");
            }
        }

        /// <summary>
        /// Gets the LBL_ID_SCAN.
        /// </summary>
        /// <value>The LBL_ID_SCAN.</value>
        public static string LBL_ID_SCAN
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_ID_SCAN");
            }
        }

        /// <summary>
        /// Gets the LBL_ID_SCANNED.
        /// </summary>
        /// <value>The LBL_ID_SCANNED.</value>
        public static string LBL_ID_SCANNED
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_ID_SCANNED");
            }
        }

        /// <summary>
        /// Gets the LBL_DATA_PRIVACY.
        /// </summary>
        /// <value>The LBL_DATA_PRIVACY.</value>
        public static string LBL_DATA_PRIVACY
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_DATA_PRIVACY");
            }
        }

        /// <summary>
        /// Gets the LBL_SHOW_DOCUMENT_PREVIEW.
        /// </summary>
        /// <value>The LBL_SHOW_DOCUMENT_PREVIEW.</value>
        public static string LBL_SHOW_DOCUMENT_PREVIEW
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_SHOW_DOCUMENT_PREVIEW");
            }
        }

        /// <summary>
        /// Gets the LBL_DATA_EXTRACTION_SETTINGS.
        /// </summary>
        /// <value>The LBL_DATA_EXTRACTION_SETTINGS.</value>
        public static string LBL_DATA_EXTRACTION_SETTINGS
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_DATA_EXTRACTION_SETTINGS");
            }
        }

        /// <summary>
        /// Gets the LBL_AI_POWERED_CARD_READING.
        /// </summary>
        /// <value>The LBL_AI_POWERED_CARD_READING.</value>
        public static string LBL_AI_POWERED_CARD_READING
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_AI_POWERED_CARD_READING");
            }
        }

        /// <summary>
        /// Gets the LBL_ENABLE_GPU_AI.
        /// </summary>
        /// <value>The LBL_ENABLE_GPU_AI.</value>
        public static string LBL_ENABLE_GPU_AI
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_ENABLE_GPU_AI");
            }
        }

        /// <summary>
        /// Gets the LBL_DATE_TIME.
        /// </summary>
        /// <value>The LBL_DATE_TIME.</value>
        public static string LBL_DATE_TIME
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_DATE_TIME");
            }
        }

        /// <summary>
        /// Gets the LBL_AI_BUSINESS_CARD_PROCESS.
        /// </summary>
        /// <value>The LBL_AI_BUSINESS_CARD_PROCESS.</value>
        public static string LBL_AI_BUSINESS_CARD_PROCESS
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_AI_BUSINESS_CARD_PROCESS");
            }
        }

        /// <summary>
        /// Gets the LBL_AI_PROCESS_BACKGROUND.
        /// </summary>
        /// <value>The LBL_AI_PROCESS_BACKGROUND.</value>
        public static string LBL_AI_PROCESS_BACKGROUND
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_AI_PROCESS_BACKGROUND");
            }
        }

        /// <summary>
        /// Gets the LBL_SCANNED.
        /// </summary>
        /// <value>The LBL_SCANNED.</value>
        public static string LBL_SCANNED
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_SCANNED");
            }
        }

        /// <summary>
        /// Gets the LBL_PROCESSING.
        /// </summary>
        /// <value>The LBL_PROCESSING.</value>
        public static string LBL_PROCESSING
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_PROCESSING");
            }
        }

        /// <summary>
        /// Gets the LBL_CONFIRMED.
        /// </summary>
        /// <value>The LBL_CONFIRMED.</value>
        public static string LBL_CONFIRMED
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_CONFIRMED");
            }
        }

        /// <summary>
        /// Gets the LBL_INSERT_MORE_CARDS.
        /// </summary>
        /// <value>The LBL_INSERT_MORE_CARDS.</value>
        public static string LBL_INSERT_MORE_CARDS
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_INSERT_MORE_CARDS");
            }
        }

        /// <summary>
        /// Gets the LBL_SCAN_MORE.
        /// </summary>
        /// <value>The LBL_SCAN_MORE.</value>
        public static string LBL_SCAN_MORE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_SCAN_MORE");
            }
        }

        /// <summary>
        /// Gets the LBL_ALL_DONE.
        /// </summary>
        /// <value>The LBL_ALL_DONE.</value>
        public static string LBL_ALL_DONE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_ALL_DONE");
            }
        }

        /// <summary>
        /// Gets the LBL_EXTRACTING_CONTACT.
        /// </summary>
        /// <value>The LBL_EXTRACTING_CONTACT.</value>
        public static string LBL_EXTRACTING_CONTACT
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_EXTRACTING_CONTACT");
            }
        }

        /// <summary>
        /// Gets the LBL_ANALYZING_TEXT.
        /// </summary>
        /// <value>The LBL_ANALYZING_TEXT.</value>
        public static string LBL_ANALYZING_TEXT
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_ANALYZING_TEXT");
            }
        }

        /// <summary>
        /// Gets the LBL_RECOG_COMPANY.
        /// </summary>
        /// <value>The LBL_RECOG_COMPANY.</value>
        public static string LBL_RECOG_COMPANY
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_RECOG_COMPANY");
            }
        }

        /// <summary>
        /// Gets the LBL_VALIDATING_INFORMATION.
        /// </summary>
        /// <value>The LBL_VALIDATING_INFORMATION.</value>
        public static string LBL_VALIDATING_INFORMATION
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_VALIDATING_INFORMATION");
            }
        }

        /// <summary>
        /// Gets the LBL_FINALIZING_CONTACT.
        /// </summary>
        /// <value>The LBL_FINALIZING_CONTACT.</value>
        public static string LBL_FINALIZING_CONTACT
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_FINALIZING_CONTACT");
            }
        }

        /// <summary>
        /// Gets the LBL_PROCESSING_COMPLETE.
        /// </summary>
        /// <value>The LBL_PROCESSING_COMPLETE.</value>
        public static string LBL_PROCESSING_COMPLETE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_PROCESSING_COMPLETE");
            }
        }

        /// <summary>
        /// Gets the LBL_GET_STARTED.
        /// </summary>
        /// <value>The LBL_GET_STARTED.</value>
        public static string LBL_GET_STARTED
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_GET_STARTED");
            }
        }

        /// <summary>
        /// Gets the LBL_VCARD_QR_CODE.
        /// </summary>
        /// <value>The LBL_VCARD_QR_CODE.</value>
        public static string LBL_VCARD_QR_CODE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_VCARD_QR_CODE");
            }
        }

        /// <summary>
        /// Gets the LBL_VCARD_DESCRIPTION.
        /// </summary>
        /// <value>The LBL_VCARD_DESCRIPTION.</value>
        public static string LBL_VCARD_DESCRIPTION
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_VCARD_DESCRIPTION");
            }
        }

        /// <summary>
        /// Gets the LBL_GENERATED.
        /// </summary>
        /// <value>The LBL_GENERATED.</value>
        public static string LBL_GENERATED
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_GENERATED");
            }
        }

        /// <summary>
        /// Gets the LBL_REFRESH_QR.
        /// </summary>
        /// <value>The LBL_REFRESH_QR.</value>
        public static string LBL_REFRESH_QR
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_REFRESH_QR");
            }
        }

        /// <summary>
        /// Gets the LBL_DOWNLOAD.
        /// </summary>
        /// <value>The LBL_DOWNLOAD.</value>
        public static string LBL_DOWNLOAD
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_DOWNLOAD");
            }
        }

        /// <summary>
        /// Gets the LBL_ZAPIER_INTEGRATION.
        /// </summary>
        /// <value>The LBL_ZAPIER_INTEGRATION.</value>
        public static string LBL_ZAPIER_INTEGRATION
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_ZAPIER_INTEGRATION");
            }
        }

        /// <summary>
        /// Gets the LBL_WEBHOOK_URL.
        /// </summary>
        /// <value>The LBL_WEBHOOK_URL.</value>
        public static string LBL_WEBHOOK_URL
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_WEBHOOK_URL");
            }
        }

        /// <summary>
        /// Gets the LBL_TEST_CONNECTION.
        /// </summary>
        /// <value>The LBL_TEST_CONNECTION.</value>
        public static string LBL_TEST_CONNECTION
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_TEST_CONNECTION");
            }
        }

        /// <summary>
        /// Gets the LBL_DISCONNECT.
        /// </summary>
        /// <value>The LBL_DISCONNECT.</value>
        public static string LBL_DISCONNECT
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_DISCONNECT");
            }
        }

        /// <summary>
        /// Gets the LBL_CONNECT_ZAPIER.
        /// </summary>
        /// <value>The LBL_CONNECT_ZAPIER.</value>
        public static string LBL_CONNECT_ZAPIER
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_CONNECT_ZAPIER");
            }
        }

        /// <summary>
        /// Gets the LBL_PASTE_ZAPIER_URL.
        /// </summary>
        /// <value>The LBL_PASTE_ZAPIER_URL.</value>
        public static string LBL_PASTE_ZAPIER_URL
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_PASTE_ZAPIER_URL");
            }
        }

        /// <summary>
        /// Gets the LBL_HOW_ZAPIER_URL.
        /// </summary>
        /// <value>The LBL_HOW_ZAPIER_URL.</value>
        public static string LBL_HOW_ZAPIER_URL
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_HOW_ZAPIER_URL");
            }
        }

        /// <summary>
        /// Gets the LBL_SEARCH_CONTACT.
        /// </summary>
        /// <value>The LBL_SEARCH_CONTACT.</value>
        public static string LBL_SEARCH_CONTACT
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_SEARCH_CONTACT");
            }
        }

        /// <summary>
        /// Gets the LBL_CARD_DATA.
        /// </summary>
        /// <value>The LBL_CARD_DATA.</value>
        public static string LBL_CARD_DATA
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_CARD_DATA");
            }
        }

        /// <summary>
        /// Gets the LBL_ADD_RULE.
        /// </summary>
        /// <value>The LBL_ADD_RULE.</value>
        public static string LBL_ADD_RULE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_ADD_RULE");
            }
        }

        /// <summary>
        /// Gets the LBL_NOTIFICATION_TITLE.
        /// </summary>
        /// <value>The LBL_NOTIFICATION_TITLE.</value>
        public static string LBL_NOTIFICATION_TITLE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_NOTIFICATION_TITLE");
            }
        }

        /// <summary>
        /// Gets the LBL_TIME_FRAME.
        /// </summary>
        /// <value>The LBL_TIME_FRAME.</value>
        public static string LBL_TIME_FRAME
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_TIME_FRAME");
            }
        }

        /// <summary>
        /// Gets the LBL_ENTER_DETAILS.
        /// </summary>
        /// <value>The LBL_ENTER_DETAILS.</value>
        public static string LBL_ENTER_DETAILS
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_ENTER_DETAILS");
            }
        }

        /// <summary>
        /// Gets the LBL_SEARCH_SCANS.
        /// </summary>
        /// <value>The LBL_SEARCH_SCANS.</value>
        public static string LBL_SEARCH_SCANS
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_SEARCH_SCANS");
            }
        }

        /// <summary>
        /// Gets the LBL_REMOVE.
        /// </summary>
        /// <value>The LBL_REMOVE.</value>
        public static string LBL_REMOVE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_REMOVE");
            }
        }

        /// <summary>
        /// Gets the LBL_CREATE_QR.
        /// </summary>
        /// <value>The LBL_CREATE_QR.</value>
        public static string LBL_CREATE_QR
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_CREATE_QR");
            }
        }

        /// <summary>
        /// Gets the LBL_CUSTOM.
        /// </summary>
        /// <value>The LBL_CUSTOM.</value>
        public static string LBL_CUSTOM
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_CUSTOM");
            }
        }

        /// <summary>
        /// Gets the LBL_EXPIRED_CARD.
        /// </summary>
        /// <value>The LBL_EXPIRED_CARD.</value>
        public static string LBL_EXPIRED_CARD
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_EXPIRED_CARD");
            }
        }

        /// <summary>
        /// Gets the LBL_ANTI_PASS.
        /// </summary>
        /// <value>The LBL_ANTI_PASS.</value>
        public static string LBL_ANTI_PASS
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_ANTI_PASS");
            }
        }

        /// <summary>
        /// Gets the LBL_TIME_RESTRICTED.
        /// </summary>
        /// <value>The LBL_TIME_RESTRICTED.</value>
        public static string LBL_TIME_RESTRICTED
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_TIME_RESTRICTED");
            }
        }
        #endregion

        #region >>> Alert Titles <<<
        /// <summary>
        /// Gets the MSG_LANGUAGE_UPDATE.
        /// </summary>
        /// <value>The MSG_LANGUAGE_UPDATE.</value>
        public static string MSG_LANGUAGE_UPDATE
        {
            get
            {
                // Text read before the culture is changed keeps the old language, so anything
                // already displayed has to be read again to pick up the new one.
                return LanguageResourceManager.GetString("MSG_LANGUAGE_UPDATE");
            }
        }

        /// <summary>
        /// Gets the MSG_CALIBRATE_INSERT_PAPER.
        /// </summary>
        /// <value>The MSG_CALIBRATE_INSERT_PAPER.</value>
        public static string MSG_CALIBRATE_INSERT_PAPER
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_CALIBRATE_INSERT_PAPER");
            }
        }

        /// <summary>
        /// Gets the MSG_CALIBRATE_NO_PAPER.
        /// </summary>
        /// <value>The MSG_CALIBRATE_NO_PAPER.</value>
        public static string MSG_CALIBRATE_NO_PAPER
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_CALIBRATE_NO_PAPER");
            }
        }

        /// <summary>
        /// Gets the MSG_CALIBRATE_PROGRESS.
        /// </summary>
        /// <value>The MSG_CALIBRATE_PROGRESS.</value>
        public static string MSG_CALIBRATE_PROGRESS
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_CALIBRATE_PROGRESS");
            }
        }

        /// <summary>
        /// Gets the MSG_CALIBRATE_SUCCESS.
        /// </summary>
        /// <value>The MSG_CALIBRATE_SUCCESS.</value>
        public static string MSG_CALIBRATE_SUCCESS
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_CALIBRATE_SUCCESS");
            }
        }

        /// <summary>
        /// Gets the MSG_CALIBRATE_FAILED.
        /// </summary>
        /// <value>The MSG_CALIBRATE_FAILED.</value>
        public static string MSG_CALIBRATE_FAILED
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_CALIBRATE_FAILED");
            }
        }

        /// <summary>
        /// Gets the MSG_CLEAN_INSERT_PAPER.
        /// </summary>
        /// <value>The MSG_CLEAN_INSERT_PAPER.</value>
        public static string MSG_CLEAN_INSERT_PAPER
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_CLEAN_INSERT_PAPER");
            }
        }

        /// <summary>
        /// Gets the MSG_CLEAN_NO_PAPER.
        /// </summary>
        /// <value>The MSG_CLEAN_NO_PAPER.</value>
        public static string MSG_CLEAN_NO_PAPER
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_CLEAN_NO_PAPER");
            }
        }

        /// <summary>
        /// Gets the MSG_CLEAN_PROGRESS.
        /// </summary>
        /// <value>The MSG_CLEAN_PROGRESS.</value>
        public static string MSG_CLEAN_PROGRESS
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_CLEAN_PROGRESS");
            }
        }

        /// <summary>
        /// Gets the MSG_CLEAN_SUCCESS.
        /// </summary>
        /// <value>The MSG_CLEAN_SUCCESS.</value>
        public static string MSG_CLEAN_SUCCESS
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_CLEAN_SUCCESS");
            }
        }

        /// <summary>
        /// Gets the MSG_CLEAN_FAILED.
        /// </summary>
        /// <value>The MSG_CLEAN_FAILED.</value>
        public static string MSG_CLEAN_FAILED
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_CLEAN_FAILED");
            }
        }

        /// <summary>
        /// Gets the MSG_ACTIVATE_SUCCESS.
        /// </summary>
        /// <value>The MSG_ACTIVATE_SUCCESS.</value>
        public static string MSG_ACTIVATE_SUCCESS
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_ACTIVATE_SUCCESS");
            }
        }

        /// <summary>
        /// Gets the MSG_SUPPORT.
        /// </summary>
        /// <value>The MSG_SUPPORT.</value>
        public static string MSG_SUPPORT
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_SUPPORT");
            }
        }

        /// <summary>
        /// Gets the MSG_ABOUT_US.
        /// </summary>
        /// <value>The MSG_ABOUT_US.</value>
        public static string MSG_ABOUT_US
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_ABOUT_US");
            }
        }

        /// <summary>
        /// Gets the MSG_IDEA_FEEDBACK.
        /// </summary>
        /// <value>The MSG_IDEA_FEEDBACK.</value>
        public static string MSG_IDEA_FEEDBACK
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_IDEA_FEEDBACK");
            }
        }

        /// <summary>
        /// Gets the MSG_PROFILE_DELETE.
        /// </summary>
        /// <value>The MSG_PROFILE_DELETE.</value>
        public static string MSG_PROFILE_DELETE
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_PROFILE_DELETE");
            }
        }

        /// <summary>
        /// Gets the MSG_PROFILE_DELETE_INFO.
        /// </summary>
        /// <value>The MSG_PROFILE_DELETE_INFO.</value>
        public static string MSG_PROFILE_DELETE_INFO
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_PROFILE_DELETE_INFO");
            }
        }

        /// <summary>
        /// Gets the MSG_PROFILE_NAME_EXISTS.
        /// </summary>
        /// <value>The MSG_PROFILE_NAME_EXISTS.</value>
        public static string MSG_PROFILE_NAME_EXISTS
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_PROFILE_NAME_EXISTS");
            }
        }

        /// <summary>
        /// Gets the MSG_NO_FOLDER_FOUND.
        /// </summary>
        /// <value>The MSG_NO_FOLDER_FOUND.</value>
        public static string MSG_NO_FOLDER_FOUND
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_NO_FOLDER_FOUND");
            }
        }

        /// <summary>
        /// Gets the MSG_CSV_ERROR.
        /// </summary>
        /// <value>The MSG_CSV_ERROR.</value>
        public static string MSG_CSV_ERROR
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_CSV_ERROR");
            }
        }

        /// <summary>
        /// Gets the MSG_INVALID_SITE.
        /// </summary>
        /// <value>The MSG_INVALID_SITE.</value>
        public static string MSG_INVALID_SITE
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_INVALID_SITE");
            }
        }

        /// <summary>
        /// Gets the MSG_OUTLOOK_CONTACT_SUCCESS.
        /// </summary>
        /// <value>The MSG_OUTLOOK_CONTACT_SUCCESS.</value>
        public static string MSG_OUTLOOK_CONTACT_SUCCESS
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_OUTLOOK_CONTACT_SUCCESS");
            }
        }

        /// <summary>
        /// Gets the MSG_OUTLOOK_CONTACT_FAILED.
        /// </summary>
        /// <value>The MSG_OUTLOOK_CONTACT_FAILED.</value>
        public static string MSG_OUTLOOK_CONTACT_FAILED
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_OUTLOOK_CONTACT_FAILED");
            }
        }

        /// <summary>
        /// Gets the MSG_OUTLOOK_FOLDER.
        /// </summary>
        /// <value>The MSG_OUTLOOK_FOLDER.</value>
        public static string MSG_OUTLOOK_FOLDER
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_OUTLOOK_FOLDER");
            }
        }

        /// <summary>
        /// Gets the MSG_OUTLOOK_FOLDER_SUCCESS.
        /// </summary>
        /// <value>The MSG_OUTLOOK_FOLDER_SUCCESS.</value>
        public static string MSG_OUTLOOK_FOLDER_SUCCESS
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_OUTLOOK_FOLDER_SUCCESS");
            }
        }

        /// <summary>
        /// Gets the MSG_OUTLOOK_NOT_RUNNING.
        /// </summary>
        /// <value>The MSG_OUTLOOK_NOT_RUNNING.</value>
        public static string MSG_OUTLOOK_NOT_RUNNING
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_OUTLOOK_NOT_RUNNING");
            }
        }

        /// <summary>
        /// Gets the MSG_OUTLOOK_NOT_INSTALLED.
        /// </summary>
        /// <value>The MSG_OUTLOOK_NOT_INSTALLED.</value>
        public static string MSG_OUTLOOK_NOT_INSTALLED
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_OUTLOOK_NOT_INSTALLED");
            }
        }

        /// <summary>
        /// Gets the MSG_OUTLOOK_INSTANCE_ERROR.
        /// </summary>
        /// <value>The MSG_OUTLOOK_INSTANCE_ERROR.</value>
        public static string MSG_OUTLOOK_INSTANCE_ERROR
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_OUTLOOK_INSTANCE_ERROR");
            }
        }

        /// <summary>
        /// Gets the MSG_OUTLOOK_ACCESS_ERROR.
        /// </summary>
        /// <value>The MSG_OUTLOOK_ACCESS_ERROR.</value>
        public static string MSG_OUTLOOK_ACCESS_ERROR
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_OUTLOOK_ACCESS_ERROR");
            }
        }

        /// <summary>
        /// Gets the MSG_OUTLOOK_DUPLICATE.
        /// </summary>
        /// <value>The MSG_OUTLOOK_DUPLICATE.</value>
        public static string MSG_OUTLOOK_DUPLICATE
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_OUTLOOK_DUPLICATE");
            }
        }

        /// <summary>
        /// Gets the MSG_CONTACT_EXISTS.
        /// </summary>
        /// <value>The MSG_CONTACT_EXISTS.</value>
        public static string MSG_CONTACT_EXISTS
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_CONTACT_EXISTS");
            }
        }

        /// <summary>
        /// Gets the MSG_SAVE_PROFILE.
        /// </summary>
        /// <value>The MSG_SAVE_PROFILE.</value>
        public static string MSG_SAVE_PROFILE
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_SAVE_PROFILE");
            }
        }

        /// <summary>
        /// Gets the MSG_SAVE_CHANGES.
        /// </summary>
        /// <value>The MSG_SAVE_CHANGES.</value>
        public static string MSG_SAVE_CHANGES
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_SAVE_CHANGES");
            }
        }

        /// <summary>
        /// Gets the MSG_SESSION_INVALID.
        /// </summary>
        /// <value>The MSG_SESSION_INVALID.</value>
        public static string MSG_SESSION_INVALID
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_SESSION_INVALID");
            }
        }

        /// <summary>
        /// Gets the MSG_FILE_NAME_EXISTS.
        /// </summary>
        /// <value>The MSG_FILE_NAME_EXISTS.</value>
        public static string MSG_FILE_NAME_EXISTS
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_FILE_NAME_EXISTS");
            }
        }

        /// <summary>
        /// Gets the MSG_FILE_NOT_EXISTS.
        /// </summary>
        /// <value>The MSG_FILE_NOT_EXISTS.</value>
        public static string MSG_FILE_NOT_EXISTS
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_FILE_NOT_EXISTS");
            }
        }

        /// <summary>
        /// Gets the MSG_DOC_SCAN_MANUAL.
        /// </summary>
        /// <value>The MSG_DOC_SCAN_MANUAL.</value>
        public static string MSG_DOC_SCAN_MANUAL
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_DOC_SCAN_MANUAL");
            }
        }

        /// <summary>
        /// Gets the MSG_DOC_SCAN_AUTO.
        /// </summary>
        /// <value>The MSG_DOC_SCAN_AUTO.</value>
        public static string MSG_DOC_SCAN_AUTO
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_DOC_SCAN_AUTO");
            }
        }

        /// <summary>
        /// Gets the MSG_BIZ_SCAN_MANUAL.
        /// </summary>
        /// <value>The MSG_BIZ_SCAN_MANUAL.</value>
        public static string MSG_BIZ_SCAN_MANUAL
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_BIZ_SCAN_MANUAL");
            }
        }

        /// <summary>
        /// Gets the MSG_BIZ_SCAN_AUTO.
        /// </summary>
        /// <value>The MSG_BIZ_SCAN_AUTO.</value>
        public static string MSG_BIZ_SCAN_AUTO
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_BIZ_SCAN_AUTO");
            }
        }

        /// <summary>
        /// Gets the MSG_BIZ_SCAN_MANUAL_DUPLEX.
        /// </summary>
        /// <value>The MSG_BIZ_SCAN_MANUAL_DUPLEX.</value>
        public static string MSG_BIZ_SCAN_MANUAL_DUPLEX
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_BIZ_SCAN_MANUAL_DUPLEX");
            }
        }

        /// <summary>
        /// Gets the MSG_BIZ_SCAN_CANCEL.
        /// </summary>
        /// <value>The MSG_BIZ_SCAN_CANCEL.</value>
        public static string MSG_BIZ_SCAN_CANCEL
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_BIZ_SCAN_CANCEL");
            }
        }

        /// <summary>
        /// Gets the MSG_CONTACT_DELETE.
        /// </summary>
        /// <value>The MSG_CONTACT_DELETE.</value>
        public static string MSG_CONTACT_DELETE
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_CONTACT_DELETE");
            }
        }

        /// <summary>
        /// Gets the MSG_CONTACT_DUPLICATE.
        /// </summary>
        /// <value>The MSG_CONTACT_DUPLICATE.</value>
        public static string MSG_CONTACT_DUPLICATE
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_CONTACT_DUPLICATE");
            }
        }

        /// <summary>
        /// Gets the MSG_APP_UPDATE.
        /// </summary>
        /// <value>The MSG_APP_UPDATE.</value>
        public static string MSG_APP_UPDATE
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_APP_UPDATE");
            }
        }

        /// <summary>
        /// Gets the MSG_APP_UPDATE_SUCCESS.
        /// </summary>
        /// <value>The MSG_APP_UPDATE_SUCCESS.</value>
        public static string MSG_APP_UPDATE_SUCCESS
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_APP_UPDATE_SUCCESS");
            }
        }

        /// <summary>
        /// Gets the MSG_DOWNLOAD_FAILED.
        /// </summary>
        /// <value>The MSG_DOWNLOAD_FAILED.</value>
        public static string MSG_DOWNLOAD_FAILED
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_DOWNLOAD_FAILED");
            }
        }

        /// <summary>
        /// Gets the MSG_BUSINESS_CARD_SCAN.
        /// </summary>
        /// <value>The MSG_BUSINESS_CARD_SCAN.</value>
        public static string MSG_BUSINESS_CARD_SCAN
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_BUSINESS_CARD_SCAN");
            }
        }

        /// <summary>
        /// Gets the MSG_REGISTRATION.
        /// </summary>
        /// <value>The MSG_REGISTRATION.</value>
        public static string MSG_REGISTRATION
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_REGISTRATION");
            }
        }

        /// <summary>
        /// Gets the MSG_REGISTER_MANUAL.
        /// </summary>
        /// <value>The MSG_REGISTER_MANUAL.</value>
        public static string MSG_REGISTER_MANUAL
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_REGISTER_MANUAL");
            }
        }

        /// <summary>
        /// Gets the MSG_LICENSE_BUSINESS.
        /// </summary>
        /// <value>The MSG_LICENSE_BUSINESS.</value>
        public static string MSG_LICENSE_BUSINESS
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_LICENSE_BUSINESS");
            }
        }

        /// <summary>
        /// Gets the MSG_LICENSE_DRIVER.
        /// </summary>
        /// <value>The MSG_LICENSE_DRIVER.</value>
        public static string MSG_LICENSE_DRIVER
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_LICENSE_DRIVER");
            }
        }

        /// <summary>
        /// Gets the MSG_LICENSE_IMPORTANT.
        /// </summary>
        /// <value>The MSG_LICENSE_IMPORTANT.</value>
        public static string MSG_LICENSE_IMPORTANT
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_LICENSE_IMPORTANT");
            }
        }

        /// <summary>
        /// Gets the MSG_LICENSE_INFO1.
        /// </summary>
        /// <value>The MSG_LICENSE_INFO1.</value>
        public static string MSG_LICENSE_INFO1
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_LICENSE_INFO1");
            }
        }

        /// <summary>
        /// Gets the MSG_LICENSE_INFO2.
        /// </summary>
        /// <value>The MSG_LICENSE_INFO2.</value>
        public static string MSG_LICENSE_INFO2
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_LICENSE_INFO2");
            }
        }

        /// <summary>
        /// Gets the MSG_DEACTIVE_BUSINESS.
        /// </summary>
        /// <value>The MSG_DEACTIVE_BUSINESS.</value>
        public static string MSG_DEACTIVE_BUSINESS
        {
            get
            {
                // The key is spelled as it stands. The resource entry must use the same spelling
                // or the message comes back empty.
                return LanguageResourceManager.GetString("MSG_DEACTIVE_BUSINESS");
            }
        }

        /// <summary>
        /// Gets the MSG_DEACTIVE_DRIVER.
        /// </summary>
        /// <value>The MSG_DEACTIVE_DRIVER.</value>
        public static string MSG_DEACTIVE_DRIVER
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_DEACTIVE_DRIVER");
            }
        }

        /// <summary>
        /// Gets the MSG_LICENSE_REQ_BUSINESS.
        /// </summary>
        /// <value>The MSG_LICENSE_REQ_BUSINESS.</value>
        public static string MSG_LICENSE_REQ_BUSINESS
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_LICENSE_REQ_BUSINESS");
            }
        }

        /// <summary>
        /// Gets the MSG_LICENSE_REQ_DRIVER.
        /// </summary>
        /// <value>The MSG_LICENSE_REQ_DRIVER.</value>
        public static string MSG_LICENSE_REQ_DRIVER
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_LICENSE_REQ_DRIVER");
            }
        }

        /// <summary>
        /// Gets the MSG_LICENSE_PURCHASE.
        /// </summary>
        /// <value>The MSG_LICENSE_PURCHASE.</value>
        public static string MSG_LICENSE_PURCHASE
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_LICENSE_PURCHASE");
            }
        }

        /// <summary>
        /// Gets the MSG_OPEN_SCAN_FILE.
        /// </summary>
        /// <value>The MSG_OPEN_SCAN_FILE.</value>
        public static string MSG_OPEN_SCAN_FILE
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_OPEN_SCAN_FILE");
            }
        }

        /// <summary>
        /// Gets the MSG_INTERNET_CONNECTION.
        /// </summary>
        /// <value>The MSG_INTERNET_CONNECTION.</value>
        public static string MSG_INTERNET_CONNECTION
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_INTERNET_CONNECTION");
            }
        }

        /// <summary>
        /// Gets the MSG_ICLOUD_CONFIGURE.
        /// </summary>
        /// <value>The MSG_ICLOUD_CONFIGURE.</value>
        public static string MSG_ICLOUD_CONFIGURE
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_ICLOUD_CONFIGURE");
            }
        }

        /// <summary>
        /// Gets the MSG_EMAIL_CONFIGURE.
        /// </summary>
        /// <value>The MSG_EMAIL_CONFIGURE.</value>
        public static string MSG_EMAIL_CONFIGURE
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_EMAIL_CONFIGURE");
            }
        }

        /// <summary>
        /// Gets the MSG_RESET_CREDENTIALS.
        /// </summary>
        /// <value>The MSG_RESET_CREDENTIALS.</value>
        public static string MSG_RESET_CREDENTIALS
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_RESET_CREDENTIALS");
            }
        }

        /// <summary>
        /// Gets the MSG_NOTICE.
        /// </summary>
        /// <value>The MSG_NOTICE.</value>
        public static string MSG_NOTICE
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_NOTICE");
            }
        }

        /// <summary>
        /// Gets the MSG_CARD_UNREADABLE.
        /// </summary>
        /// <value>The MSG_CARD_UNREADABLE.</value>
        public static string MSG_CARD_UNREADABLE
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_CARD_UNREADABLE");
            }
        }

        /// <summary>
        /// Gets the MSG_DATA_PRIVACY.
        /// </summary>
        /// <value>The MSG_DATA_PRIVACY.</value>
        public static string MSG_DATA_PRIVACY
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_DATA_PRIVACY");
            }
        }

        /// <summary>
        /// Gets the MSG_CARD_EDIT.
        /// </summary>
        /// <value>The MSG_CARD_EDIT.</value>
        public static string MSG_CARD_EDIT
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_CARD_EDIT");
            }
        }

        /// <summary>
        /// Gets the MSG_PASSWORD_ACCESS.
        /// </summary>
        /// <value>The MSG_PASSWORD_ACCESS.</value>
        public static string MSG_PASSWORD_ACCESS
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_PASSWORD_ACCESS");
            }
        }

        /// <summary>
        /// Gets the MSG_PASSWORD_CREATE.
        /// </summary>
        /// <value>The MSG_PASSWORD_CREATE.</value>
        public static string MSG_PASSWORD_CREATE
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_PASSWORD_CREATE");
            }
        }

        /// <summary>
        /// Gets the MSG_PASSWORD_SUCCESS.
        /// </summary>
        /// <value>The MSG_PASSWORD_SUCCESS.</value>
        public static string MSG_PASSWORD_SUCCESS
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_PASSWORD_SUCCESS");
            }
        }

        /// <summary>
        /// Gets the MSG_PASSWORD_RECOVER.
        /// </summary>
        /// <value>The MSG_PASSWORD_RECOVER.</value>
        public static string MSG_PASSWORD_RECOVER
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_PASSWORD_RECOVER");
            }
        }

        /// <summary>
        /// Gets the MSG_PASSWORD_DELETE.
        /// </summary>
        /// <value>The MSG_PASSWORD_DELETE.</value>
        public static string MSG_PASSWORD_DELETE
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_PASSWORD_DELETE");
            }
        }

        /// <summary>
        /// Gets the MSG_PASSWORD_EDIT.
        /// </summary>
        /// <value>The MSG_PASSWORD_EDIT.</value>
        public static string MSG_PASSWORD_EDIT
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_PASSWORD_EDIT");
            }
        }

        /// <summary>
        /// Gets the MSG_PASSWORD_DISABLE.
        /// </summary>
        /// <value>The MSG_PASSWORD_DISABLE.</value>
        public static string MSG_PASSWORD_DISABLE
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_PASSWORD_DISABLE");
            }
        }

        /// <summary>
        /// Gets the MSG_DOWNLOAD_BCS.
        /// </summary>
        /// <value>The MSG_DOWNLOAD_BCS.</value>
        public static string MSG_DOWNLOAD_BCS
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_DOWNLOAD_BCS");
            }
        }

        /// <summary>
        /// Gets the MSG_DOWNLOAD_GPU.
        /// </summary>
        /// <value>The MSG_DOWNLOAD_GPU.</value>
        public static string MSG_DOWNLOAD_GPU
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_DOWNLOAD_GPU");
            }
        }

        /// <summary>
        /// Gets the MSG_AI_GPU_ON.
        /// </summary>
        /// <value>The MSG_AI_GPU_ON.</value>
        public static string MSG_AI_GPU_ON
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_AI_GPU_ON");
            }
        }

        /// <summary>
        /// Gets the MSG_AI_GPU_RESTART.
        /// </summary>
        /// <value>The MSG_AI_GPU_RESTART.</value>
        public static string MSG_AI_GPU_RESTART
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_AI_GPU_RESTART");
            }
        }

        /// <summary>
        /// Gets the MSG_ACTIVATION_SUCCESS.
        /// </summary>
        /// <value>The MSG_ACTIVATION_SUCCESS.</value>
        public static string MSG_ACTIVATION_SUCCESS
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_ACTIVATION_SUCCESS");
            }
        }

        /// <summary>
        /// Gets the MSG_ACTIVATION_SUCCESS_BIZ.
        /// </summary>
        /// <value>The MSG_ACTIVATION_SUCCESS_BIZ.</value>
        public static string MSG_ACTIVATION_SUCCESS_BIZ
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_ACTIVATION_SUCCESS_BIZ");
            }
        }

        /// <summary>
        /// Gets the MSG_ACTIVATION_SUCCESS_ID.
        /// </summary>
        /// <value>The MSG_ACTIVATION_SUCCESS_ID.</value>
        public static string MSG_ACTIVATION_SUCCESS_ID
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_ACTIVATION_SUCCESS_ID");
            }
        }

        /// <summary>
        /// Gets the MSG_TEST_SUCCESS.
        /// </summary>
        /// <value>The MSG_TEST_SUCCESS.</value>
        public static string MSG_TEST_SUCCESS
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_TEST_SUCCESS");
            }
        }

        /// <summary>
        /// Gets the MSG_ZAPIER_DOC.
        /// </summary>
        /// <value>The MSG_ZAPIER_DOC.</value>
        public static string MSG_ZAPIER_DOC
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_ZAPIER_DOC");
            }
        }

        /// <summary>
        /// Gets the MSG_ZAPIER_BIZ.
        /// </summary>
        /// <value>The MSG_ZAPIER_BIZ.</value>
        public static string MSG_ZAPIER_BIZ
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_ZAPIER_BIZ");
            }
        }

        /// <summary>
        /// Gets the MSG_ZAPIER_ID.
        /// </summary>
        /// <value>The MSG_ZAPIER_ID.</value>
        public static string MSG_ZAPIER_ID
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_ZAPIER_ID");
            }
        }

        /// <summary>
        /// Gets the MSG_ZAPIER_CONNECTED_DOC.
        /// </summary>
        /// <value>The MSG_ZAPIER_CONNECTED_DOC.</value>
        public static string MSG_ZAPIER_CONNECTED_DOC
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_ZAPIER_CONNECTED_DOC");
            }
        }

        /// <summary>
        /// Gets the MSG_ZAPIER_CONNECTED_BIZ.
        /// </summary>
        /// <value>The MSG_ZAPIER_CONNECTED_BIZ.</value>
        public static string MSG_ZAPIER_CONNECTED_BIZ
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_ZAPIER_CONNECTED_BIZ");
            }
        }

        /// <summary>
        /// Gets the MSG_ZAPIER_CONNECTED_ID.
        /// </summary>
        /// <value>The MSG_ZAPIER_CONNECTED_ID.</value>
        public static string MSG_ZAPIER_CONNECTED_ID
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_ZAPIER_CONNECTED_ID");
            }
        }

        /// <summary>
        /// Gets the MSG_ZAPIER_RECEIVE_DOC.
        /// </summary>
        /// <value>The MSG_ZAPIER_RECEIVE_DOC.</value>
        public static string MSG_ZAPIER_RECEIVE_DOC
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_ZAPIER_RECEIVE_DOC");
            }
        }

        /// <summary>
        /// Gets the MSG_ZAPIER_RECEIVE_BIZ.
        /// </summary>
        /// <value>The MSG_ZAPIER_RECEIVE_BIZ.</value>
        public static string MSG_ZAPIER_RECEIVE_BIZ
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_ZAPIER_RECEIVE_BIZ");
            }
        }

        /// <summary>
        /// Gets the MSG_ZAPIER_RECEIVE_ID.
        /// </summary>
        /// <value>The MSG_ZAPIER_RECEIVE_ID.</value>
        public static string MSG_ZAPIER_RECEIVE_ID
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_ZAPIER_RECEIVE_ID");
            }
        }

        /// <summary>
        /// Gets the MSG_CARD_CAPTURE.
        /// </summary>
        /// <value>The MSG_CARD_CAPTURE.</value>
        public static string MSG_CARD_CAPTURE
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_CARD_CAPTURE");
            }
        }

        /// <summary>
        /// Gets the MSG_NOTIF_HEADER.
        /// </summary>
        /// <value>The MSG_NOTIF_HEADER.</value>
        public static string MSG_NOTIF_HEADER
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_NOTIF_HEADER");
            }
        }

        /// <summary>
        /// Gets the MSG_NOTIF_HEADER_CUSTOM.
        /// </summary>
        /// <value>The MSG_NOTIF_HEADER_CUSTOM.</value>
        public static string MSG_NOTIF_HEADER_CUSTOM
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_NOTIF_HEADER_CUSTOM");
            }
        }

        /// <summary>
        /// Gets the MSG_NOTIF_HEADER_AGE.
        /// </summary>
        /// <value>The MSG_NOTIF_HEADER_AGE.</value>
        public static string MSG_NOTIF_HEADER_AGE
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_NOTIF_HEADER_AGE");
            }
        }

        /// <summary>
        /// Gets the MSG_NOTIF_HEADER_TIME.
        /// </summary>
        /// <value>The MSG_NOTIF_HEADER_TIME.</value>
        public static string MSG_NOTIF_HEADER_TIME
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_NOTIF_HEADER_TIME");
            }
        }

        /// <summary>
        /// Gets the MSG_NOTIF_HEADER_RESCAN.
        /// </summary>
        /// <value>The MSG_NOTIF_HEADER_RESCAN.</value>
        public static string MSG_NOTIF_HEADER_RESCAN
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_NOTIF_HEADER_RESCAN");
            }
        }

        /// <summary>
        /// Gets the MSG_NOTIF_MIN_AGE.
        /// </summary>
        /// <value>The MSG_NOTIF_MIN_AGE.</value>
        public static string MSG_NOTIF_MIN_AGE
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_NOTIF_MIN_AGE");
            }
        }

        /// <summary>
        /// Gets the MSG_NOTIF_LICENSE_EXPIRED.
        /// </summary>
        /// <value>The MSG_NOTIF_LICENSE_EXPIRED.</value>
        public static string MSG_NOTIF_LICENSE_EXPIRED
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_NOTIF_LICENSE_EXPIRED");
            }
        }

        /// <summary>
        /// Gets the MSG_NOTIF_RECENTLY_SCANNED.
        /// </summary>
        /// <value>The MSG_NOTIF_RECENTLY_SCANNED.</value>
        public static string MSG_NOTIF_RECENTLY_SCANNED
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_NOTIF_RECENTLY_SCANNED");
            }
        }

        /// <summary>
        /// Gets the MSG_NOTIF_OUTSIDE_HOURS.
        /// </summary>
        /// <value>The MSG_NOTIF_OUTSIDE_HOURS.</value>
        public static string MSG_NOTIF_OUTSIDE_HOURS
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_NOTIF_OUTSIDE_HOURS");
            }
        }

        /// <summary>
        /// Gets the LBL_PRINT_SELECTED.
        /// </summary>
        /// <value>The LBL_PRINT_SELECTED.</value>
        public static string LBL_PRINT_SELECTED
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_PRINT_SELECTED");
            }
        }

        /// <summary>
        /// Gets the LBL_PRINT_BADGE.
        /// </summary>
        /// <value>The LBL_PRINT_BADGE.</value>
        public static string LBL_PRINT_BADGE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_PRINT_BADGE");
            }
        }

        /// <summary>
        /// Gets the LBL_REPRINT_BADGE.
        /// </summary>
        /// <value>The LBL_REPRINT_BADGE.</value>
        public static string LBL_REPRINT_BADGE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_REPRINT_BADGE");
            }
        }

        /// <summary>
        /// Gets the LBL_PRINT_HISTORY.
        /// </summary>
        /// <value>The LBL_PRINT_HISTORY.</value>
        public static string LBL_PRINT_HISTORY
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_PRINT_HISTORY");
            }
        }

        /// <summary>
        /// Gets the LBL_CLEAR_HISTORY.
        /// </summary>
        /// <value>The LBL_CLEAR_HISTORY.</value>
        public static string LBL_CLEAR_HISTORY
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_CLEAR_HISTORY");
            }
        }

        /// <summary>
        /// Gets the LBL_EXPORT_CSV.
        /// </summary>
        /// <value>The LBL_EXPORT_CSV.</value>
        public static string LBL_EXPORT_CSV
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_EXPORT_CSV");
            }
        }

        /// <summary>
        /// Gets the LBL_PRINT_STATISTICS.
        /// </summary>
        /// <value>The LBL_PRINT_STATISTICS.</value>
        public static string LBL_PRINT_STATISTICS
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_PRINT_STATISTICS");
            }
        }

        /// <summary>
        /// Gets the LBL_PRINTS.
        /// </summary>
        /// <value>The LBL_PRINTS.</value>
        public static string LBL_PRINTS
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_PRINTS");
            }
        }

        /// <summary>
        /// Gets the LBL_EXPORT_ALL.
        /// </summary>
        /// <value>The LBL_EXPORT_ALL.</value>
        public static string LBL_EXPORT_ALL
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_EXPORT_ALL");
            }
        }

        /// <summary>
        /// Gets the LBL_PRINT_SETTINGS.
        /// </summary>
        /// <value>The LBL_PRINT_SETTINGS.</value>
        public static string LBL_PRINT_SETTINGS
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_PRINT_SETTINGS");
            }
        }

        /// <summary>
        /// Gets the LBL_PRINTER.
        /// </summary>
        /// <value>The LBL_PRINTER.</value>
        public static string LBL_PRINTER
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_PRINTER");
            }
        }

        /// <summary>
        /// Gets the LBL_TEMPLATE.
        /// </summary>
        /// <value>The LBL_TEMPLATE.</value>
        public static string LBL_TEMPLATE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_TEMPLATE");
            }
        }

        /// <summary>
        /// Gets the LBL_AFTER_SCAN.
        /// </summary>
        /// <value>The LBL_AFTER_SCAN.</value>
        public static string LBL_AFTER_SCAN
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_AFTER_SCAN");
            }
        }

        /// <summary>
        /// Gets the LBL_EDIT_PRINTER_SETTINGS.
        /// </summary>
        /// <value>The LBL_EDIT_PRINTER_SETTINGS.</value>
        public static string LBL_EDIT_PRINTER_SETTINGS
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_EDIT_PRINTER_SETTINGS");
            }
        }

        /// <summary>
        /// Gets the LBL_PRINTER_MODEL.
        /// </summary>
        /// <value>The LBL_PRINTER_MODEL.</value>
        public static string LBL_PRINTER_MODEL
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_PRINTER_MODEL");
            }
        }

        /// <summary>
        /// Gets the LBL_CONNECTION.
        /// </summary>
        /// <value>The LBL_CONNECTION.</value>
        public static string LBL_CONNECTION
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_CONNECTION");
            }
        }

        /// <summary>
        /// Gets the LBL_TEST_PRINT.
        /// </summary>
        /// <value>The LBL_TEST_PRINT.</value>
        public static string LBL_TEST_PRINT
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_TEST_PRINT");
            }
        }

        /// <summary>
        /// Gets the LBL_BUY_LABELS.
        /// </summary>
        /// <value>The LBL_BUY_LABELS.</value>
        public static string LBL_BUY_LABELS
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_BUY_LABELS");
            }
        }

        /// <summary>
        /// Gets the LBL_LIVE_PREVIEW.
        /// </summary>
        /// <value>The LBL_LIVE_PREVIEW.</value>
        public static string LBL_LIVE_PREVIEW
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_LIVE_PREVIEW");
            }
        }

        /// <summary>
        /// Gets the LBL_COPIES_PER_SCAN.
        /// </summary>
        /// <value>The LBL_COPIES_PER_SCAN.</value>
        public static string LBL_COPIES_PER_SCAN
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_COPIES_PER_SCAN");
            }
        }

        /// <summary>
        /// Gets the LBL_BADGE_TEMPLATE.
        /// </summary>
        /// <value>The LBL_BADGE_TEMPLATE.</value>
        public static string LBL_BADGE_TEMPLATE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_BADGE_TEMPLATE");
            }
        }

        /// <summary>
        /// Gets the LBL_DUPLICATE.
        /// </summary>
        /// <value>The LBL_DUPLICATE.</value>
        public static string LBL_DUPLICATE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_DUPLICATE");
            }
        }

        /// <summary>
        /// Gets the LBL_RENAME.
        /// </summary>
        /// <value>The LBL_RENAME.</value>
        public static string LBL_RENAME
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_RENAME");
            }
        }

        /// <summary>
        /// Gets the LBL_COPIES.
        /// </summary>
        /// <value>The LBL_COPIES.</value>
        public static string LBL_COPIES
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_COPIES");
            }
        }

        /// <summary>
        /// Gets the LBL_AGE_BASED_FLAGGING.
        /// </summary>
        /// <value>The LBL_AGE_BASED_FLAGGING.</value>
        public static string LBL_AGE_BASED_FLAGGING
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_AGE_BASED_FLAGGING");
            }
        }

        /// <summary>
        /// Gets the LBL_HEADER_TEXT.
        /// </summary>
        /// <value>The LBL_HEADER_TEXT.</value>
        public static string LBL_HEADER_TEXT
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_HEADER_TEXT");
            }
        }

        /// <summary>
        /// Gets the LBL_BANNER_TEXT.
        /// </summary>
        /// <value>The LBL_BANNER_TEXT.</value>
        public static string LBL_BANNER_TEXT
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_BANNER_TEXT");
            }
        }

        /// <summary>
        /// Gets the LBL_SAVE_PRINTER_SETTINGS.
        /// </summary>
        /// <value>The LBL_SAVE_PRINTER_SETTINGS.</value>
        public static string LBL_SAVE_PRINTER_SETTINGS
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_SAVE_PRINTER_SETTINGS");
            }
        }

        /// <summary>
        /// Gets the LBL_RETRY_PRINT.
        /// </summary>
        /// <value>The LBL_RETRY_PRINT.</value>
        public static string LBL_RETRY_PRINT
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_RETRY_PRINT");
            }
        }

        /// <summary>
        /// Gets the LBL_CHOOSE_ANOTHER_PRINTER.
        /// </summary>
        /// <value>The LBL_CHOOSE_ANOTHER_PRINTER.</value>
        public static string LBL_CHOOSE_ANOTHER_PRINTER
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_CHOOSE_ANOTHER_PRINTER");
            }
        }

        /// <summary>
        /// Gets the LBL_SELECT_TEMPLATE.
        /// </summary>
        /// <value>The LBL_SELECT_TEMPLATE.</value>
        public static string LBL_SELECT_TEMPLATE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_SELECT_TEMPLATE");
            }
        }

        /// <summary>
        /// Gets the LBL_SELECT_PRINTER.
        /// </summary>
        /// <value>The LBL_SELECT_PRINTER.</value>
        public static string LBL_SELECT_PRINTER
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_SELECT_PRINTER");
            }
        }

        /// <summary>
        /// Gets the MSG_PRINTER_ERROR_TITLE.
        /// </summary>
        /// <value>The MSG_PRINTER_ERROR_TITLE.</value>
        public static string MSG_PRINTER_ERROR_TITLE
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_PRINTER_ERROR_TITLE");
            }
        }

        /// <summary>
        /// Gets the MSG_DATA_SAVED.
        /// </summary>
        /// <value>The MSG_DATA_SAVED.</value>
        public static string MSG_DATA_SAVED
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_DATA_SAVED");
            }
        }

        /// <summary>
        /// Gets the LBL_TOTAL_PRINTS.
        /// </summary>
        /// <value>The LBL_TOTAL_PRINTS.</value>
        public static string LBL_TOTAL_PRINTS
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_TOTAL_PRINTS");
            }
        }

        /// <summary>
        /// Gets the LBL_TOTAL_COPIES.
        /// </summary>
        /// <value>The LBL_TOTAL_COPIES.</value>
        public static string LBL_TOTAL_COPIES
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_TOTAL_COPIES");
            }
        }

        /// <summary>
        /// Gets the LBL_TOP_TEMPLATE.
        /// </summary>
        /// <value>The LBL_TOP_TEMPLATE.</value>
        public static string LBL_TOP_TEMPLATE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_TOP_TEMPLATE");
            }
        }

        /// <summary>
        /// Gets the LBL_TOP_PRINTER.
        /// </summary>
        /// <value>The LBL_TOP_PRINTER.</value>
        public static string LBL_TOP_PRINTER
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_TOP_PRINTER");
            }
        }

        /// <summary>
        /// Gets the LBL_DATE_RANGE.
        /// </summary>
        /// <value>The LBL_DATE_RANGE.</value>
        public static string LBL_DATE_RANGE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_DATE_RANGE");
            }
        }

        /// <summary>
        /// Gets the LBL_OFFLINE.
        /// </summary>
        /// <value>The LBL_OFFLINE.</value>
        public static string LBL_OFFLINE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_OFFLINE");
            }
        }

        /// <summary>
        /// Gets the LBL_ERROR.
        /// </summary>
        /// <value>The LBL_ERROR.</value>
        public static string LBL_ERROR
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_ERROR");
            }
        }

        /// <summary>
        /// Gets the MSG_PRINTER_OFFLINE.
        /// </summary>
        /// <value>The MSG_PRINTER_OFFLINE.</value>
        public static string MSG_PRINTER_OFFLINE
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_PRINTER_OFFLINE");
            }
        }

        /// <summary>
        /// Gets the MSG_PRINTER_OFFLINE_CHECK.
        /// </summary>
        /// <value>The MSG_PRINTER_OFFLINE_CHECK.</value>
        public static string MSG_PRINTER_OFFLINE_CHECK
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_PRINTER_OFFLINE_CHECK");
            }
        }

        /// <summary>
        /// Gets the MSG_PRINT_JOB_FAILED.
        /// </summary>
        /// <value>The MSG_PRINT_JOB_FAILED.</value>
        public static string MSG_PRINT_JOB_FAILED
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_PRINT_JOB_FAILED");
            }
        }

        /// <summary>
        /// Gets the MSG_PRINT_ERROR.
        /// </summary>
        /// <value>The MSG_PRINT_ERROR.</value>
        public static string MSG_PRINT_ERROR
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_PRINT_ERROR");
            }
        }

        /// <summary>
        /// Gets the MSG_BATCH_PRINT_ERROR.
        /// </summary>
        /// <value>The MSG_BATCH_PRINT_ERROR.</value>
        public static string MSG_BATCH_PRINT_ERROR
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_BATCH_PRINT_ERROR");
            }
        }

        /// <summary>
        /// Gets the MSG_NO_OTHER_PRINTERS.
        /// </summary>
        /// <value>The MSG_NO_OTHER_PRINTERS.</value>
        public static string MSG_NO_OTHER_PRINTERS
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_NO_OTHER_PRINTERS");
            }
        }

        /// <summary>
        /// Gets the LBL_CHOOSE_A_PRINTER.
        /// </summary>
        /// <value>The LBL_CHOOSE_A_PRINTER.</value>
        public static string LBL_CHOOSE_A_PRINTER
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_CHOOSE_A_PRINTER");
            }
        }

        /// <summary>
        /// Gets the MSG_SELECT_A_TEMPLATE.
        /// </summary>
        /// <value>The MSG_SELECT_A_TEMPLATE.</value>
        public static string MSG_SELECT_A_TEMPLATE
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_SELECT_A_TEMPLATE");
            }
        }

        /// <summary>
        /// Gets the MSG_SELECT_A_PRINTER.
        /// </summary>
        /// <value>The MSG_SELECT_A_PRINTER.</value>
        public static string MSG_SELECT_A_PRINTER
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_SELECT_A_PRINTER");
            }
        }

        /// <summary>
        /// Gets the MSG_NO_PRINTER_OR_TEMPLATE.
        /// </summary>
        /// <value>The MSG_NO_PRINTER_OR_TEMPLATE.</value>
        public static string MSG_NO_PRINTER_OR_TEMPLATE
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_NO_PRINTER_OR_TEMPLATE");
            }
        }

        /// <summary>
        /// Gets the MSG_PRINT_NOT_ENABLED.
        /// </summary>
        /// <value>The MSG_PRINT_NOT_ENABLED.</value>
        public static string MSG_PRINT_NOT_ENABLED
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_PRINT_NOT_ENABLED");
            }
        }

        /// <summary>
        /// Gets the MSG_NO_PRINTER_CONFIGURED.
        /// </summary>
        /// <value>The MSG_NO_PRINTER_CONFIGURED.</value>
        public static string MSG_NO_PRINTER_CONFIGURED
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_NO_PRINTER_CONFIGURED");
            }
        }

        /// <summary>
        /// Gets the MSG_NO_TEMPLATE_CONFIGURED.
        /// </summary>
        /// <value>The MSG_NO_TEMPLATE_CONFIGURED.</value>
        public static string MSG_NO_TEMPLATE_CONFIGURED
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_NO_TEMPLATE_CONFIGURED");
            }
        }

        /// <summary>
        /// Gets the MSG_SELECT_IDS_TO_PRINT.
        /// </summary>
        /// <value>The MSG_SELECT_IDS_TO_PRINT.</value>
        public static string MSG_SELECT_IDS_TO_PRINT
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_SELECT_IDS_TO_PRINT");
            }
        }

        /// <summary>
        /// Gets the MSG_BATCH_PRINT_COMPLETE.
        /// </summary>
        /// <value>The MSG_BATCH_PRINT_COMPLETE.</value>
        public static string MSG_BATCH_PRINT_COMPLETE
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_BATCH_PRINT_COMPLETE");
            }
        }

        /// <summary>
        /// Gets the MSG_ENTER_TEMPLATE_NAME.
        /// </summary>
        /// <value>The MSG_ENTER_TEMPLATE_NAME.</value>
        public static string MSG_ENTER_TEMPLATE_NAME
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_ENTER_TEMPLATE_NAME");
            }
        }

        /// <summary>
        /// Gets the MSG_CONFIRM_DELETE_TEMPLATE.
        /// </summary>
        /// <value>The MSG_CONFIRM_DELETE_TEMPLATE.</value>
        public static string MSG_CONFIRM_DELETE_TEMPLATE
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_CONFIRM_DELETE_TEMPLATE");
            }
        }

        /// <summary>
        /// Gets the MSG_ENTER_RENAME.
        /// </summary>
        /// <value>The MSG_ENTER_RENAME.</value>
        public static string MSG_ENTER_RENAME
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_ENTER_RENAME");
            }
        }

        /// <summary>
        /// Gets the MSG_TEMPLATE_EXPORTED.
        /// </summary>
        /// <value>The MSG_TEMPLATE_EXPORTED.</value>
        public static string MSG_TEMPLATE_EXPORTED
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_TEMPLATE_EXPORTED");
            }
        }

        /// <summary>
        /// Gets the MSG_TEMPLATE_EXPORT_FAILED.
        /// </summary>
        /// <value>The MSG_TEMPLATE_EXPORT_FAILED.</value>
        public static string MSG_TEMPLATE_EXPORT_FAILED
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_TEMPLATE_EXPORT_FAILED");
            }
        }

        /// <summary>
        /// Gets the MSG_TEMPLATE_INVALID.
        /// </summary>
        /// <value>The MSG_TEMPLATE_INVALID.</value>
        public static string MSG_TEMPLATE_INVALID
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_TEMPLATE_INVALID");
            }
        }

        /// <summary>
        /// Gets the MSG_TEMPLATE_UNSUPPORTED_TYPE.
        /// </summary>
        /// <value>The MSG_TEMPLATE_UNSUPPORTED_TYPE.</value>
        public static string MSG_TEMPLATE_UNSUPPORTED_TYPE
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_TEMPLATE_UNSUPPORTED_TYPE");
            }
        }

        /// <summary>
        /// Gets the MSG_TEMPLATE_INVALID_FIELDS.
        /// </summary>
        /// <value>The MSG_TEMPLATE_INVALID_FIELDS.</value>
        public static string MSG_TEMPLATE_INVALID_FIELDS
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_TEMPLATE_INVALID_FIELDS");
            }
        }

        /// <summary>
        /// Gets the MSG_TEMPLATE_IMPORTED.
        /// </summary>
        /// <value>The MSG_TEMPLATE_IMPORTED.</value>
        public static string MSG_TEMPLATE_IMPORTED
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_TEMPLATE_IMPORTED");
            }
        }

        /// <summary>
        /// Gets the MSG_TEMPLATE_IMPORT_FAILED.
        /// </summary>
        /// <value>The MSG_TEMPLATE_IMPORT_FAILED.</value>
        public static string MSG_TEMPLATE_IMPORT_FAILED
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_TEMPLATE_IMPORT_FAILED");
            }
        }

        /// <summary>
        /// Gets the MSG_SELECT_TEMPLATE_FILE.
        /// </summary>
        /// <value>The MSG_SELECT_TEMPLATE_FILE.</value>
        public static string MSG_SELECT_TEMPLATE_FILE
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_SELECT_TEMPLATE_FILE");
            }
        }

        /// <summary>
        /// Gets the MSG_NO_PRINTER_SELECTED.
        /// </summary>
        /// <value>The MSG_NO_PRINTER_SELECTED.</value>
        public static string MSG_NO_PRINTER_SELECTED
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_NO_PRINTER_SELECTED");
            }
        }

        /// <summary>
        /// Gets the MSG_NO_TEMPLATE_SELECTED.
        /// </summary>
        /// <value>The MSG_NO_TEMPLATE_SELECTED.</value>
        public static string MSG_NO_TEMPLATE_SELECTED
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_NO_TEMPLATE_SELECTED");
            }
        }

        /// <summary>
        /// Gets the MSG_TEST_PRINT_SUCCESS.
        /// </summary>
        /// <value>The MSG_TEST_PRINT_SUCCESS.</value>
        public static string MSG_TEST_PRINT_SUCCESS
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_TEST_PRINT_SUCCESS");
            }
        }

        /// <summary>
        /// Gets the MSG_TEST_PRINT_ERROR.
        /// </summary>
        /// <value>The MSG_TEST_PRINT_ERROR.</value>
        public static string MSG_TEST_PRINT_ERROR
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_TEST_PRINT_ERROR");
            }
        }

        /// <summary>
        /// Gets the LBL_VISITOR_BADGE.
        /// </summary>
        /// <value>The LBL_VISITOR_BADGE.</value>
        public static string LBL_VISITOR_BADGE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_VISITOR_BADGE");
            }
        }

        /// <summary>
        /// Gets the LBL_ADDRESS_LABEL.
        /// </summary>
        /// <value>The LBL_ADDRESS_LABEL.</value>
        public static string LBL_ADDRESS_LABEL
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_ADDRESS_LABEL");
            }
        }

        /// <summary>
        /// Gets the LBL_WRISTBAND.
        /// </summary>
        /// <value>The LBL_WRISTBAND.</value>
        public static string LBL_WRISTBAND
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_WRISTBAND");
            }
        }

        /// <summary>
        /// Gets the LBL_EVENT_BADGE.
        /// </summary>
        /// <value>The LBL_EVENT_BADGE.</value>
        public static string LBL_EVENT_BADGE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_EVENT_BADGE");
            }
        }

        /// <summary>
        /// Gets the LBL_CONFERENCE_BADGE.
        /// </summary>
        /// <value>The LBL_CONFERENCE_BADGE.</value>
        public static string LBL_CONFERENCE_BADGE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_CONFERENCE_BADGE");
            }
        }

        /// <summary>
        /// Gets the LBL_STANDARD.
        /// </summary>
        /// <value>The LBL_STANDARD.</value>
        public static string LBL_STANDARD
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_STANDARD");
            }
        }

        /// <summary>
        /// Gets the LBL_UNDER_21.
        /// </summary>
        /// <value>The LBL_UNDER_21.</value>
        public static string LBL_UNDER_21
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_UNDER_21");
            }
        }

        /// <summary>
        /// Gets the LBL_UNDER_18.
        /// </summary>
        /// <value>The LBL_UNDER_18.</value>
        public static string LBL_UNDER_18
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_UNDER_18");
            }
        }

        /// <summary>
        /// Gets the LBL_TIP.
        /// </summary>
        /// <value>The LBL_TIP.</value>
        public static string LBL_TIP
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_TIP");
            }
        }

        /// <summary>
        /// Gets the MSG_TIP_AFTER_SCAN.
        /// </summary>
        /// <value>The MSG_TIP_AFTER_SCAN.</value>
        public static string MSG_TIP_AFTER_SCAN
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_TIP_AFTER_SCAN");
            }
        }

        /// <summary>
        /// Gets the MSG_PREVIEW_UPDATES.
        /// </summary>
        /// <value>The MSG_PREVIEW_UPDATES.</value>
        public static string MSG_PREVIEW_UPDATES
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_PREVIEW_UPDATES");
            }
        }

        /// <summary>
        /// Gets the MSG_AGE_AUTO_COMPUTED.
        /// </summary>
        /// <value>The MSG_AGE_AUTO_COMPUTED.</value>
        public static string MSG_AGE_AUTO_COMPUTED
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_AGE_AUTO_COMPUTED");
            }
        }

        /// <summary>
        /// Gets the MSG_AGE_RULES_ORDER.
        /// </summary>
        /// <value>The MSG_AGE_RULES_ORDER.</value>
        public static string MSG_AGE_RULES_ORDER
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_AGE_RULES_ORDER");
            }
        }

        /// <summary>
        /// Gets the LBL_CHECKING.
        /// </summary>
        /// <value>The LBL_CHECKING.</value>
        public static string LBL_CHECKING
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_CHECKING");
            }
        }

        /// <summary>
        /// Gets the LBL_ONLINE.
        /// </summary>
        /// <value>The LBL_ONLINE.</value>
        public static string LBL_ONLINE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_ONLINE");
            }
        }

        /// <summary>
        /// Gets the MSG_NO_PRINTERS_FOUND.
        /// </summary>
        /// <value>The MSG_NO_PRINTERS_FOUND.</value>
        public static string MSG_NO_PRINTERS_FOUND
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_NO_PRINTERS_FOUND");
            }
        }

        /// <summary>
        /// Gets the MSG_ERROR_LOADING_PRINTERS.
        /// </summary>
        /// <value>The MSG_ERROR_LOADING_PRINTERS.</value>
        public static string MSG_ERROR_LOADING_PRINTERS
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_ERROR_LOADING_PRINTERS");
            }
        }

        /// <summary>
        /// Gets the LBL_FIELD_MAPPING.
        /// </summary>
        /// <value>The LBL_FIELD_MAPPING.</value>
        public static string LBL_FIELD_MAPPING
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_FIELD_MAPPING");
            }
        }

        /// <summary>
        /// Gets the LBL_UNKNOWN.
        /// </summary>
        /// <value>The LBL_UNKNOWN.</value>
        public static string LBL_UNKNOWN
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_UNKNOWN");
            }
        }

        /// <summary>
        /// Gets the LBL_ANY.
        /// </summary>
        /// <value>The LBL_ANY.</value>
        public static string LBL_ANY
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_ANY");
            }
        }

        /// <summary>
        /// Gets the MSG_IMPORT_TEMPLATE_CONFIRM.
        /// </summary>
        /// <value>The MSG_IMPORT_TEMPLATE_CONFIRM.</value>
        public static string MSG_IMPORT_TEMPLATE_CONFIRM
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_IMPORT_TEMPLATE_CONFIRM");
            }
        }

        /// <summary>
        /// Gets the LBL_TYPE.
        /// </summary>
        /// <value>The LBL_TYPE.</value>
        public static string LBL_TYPE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_TYPE");
            }
        }

        /// <summary>
        /// Gets the LBL_SIZE.
        /// </summary>
        /// <value>The LBL_SIZE.</value>
        public static string LBL_SIZE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_SIZE");
            }
        }

        /// <summary>
        /// Gets the LBL_FIELDS.
        /// </summary>
        /// <value>The LBL_FIELDS.</value>
        public static string LBL_FIELDS
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_FIELDS");
            }
        }

        /// <summary>
        /// Gets the MSG_SEARCH_TEMPLATE_PRINTER.
        /// </summary>
        /// <value>The MSG_SEARCH_TEMPLATE_PRINTER.</value>
        public static string MSG_SEARCH_TEMPLATE_PRINTER
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_SEARCH_TEMPLATE_PRINTER");
            }
        }

        /// <summary>
        /// Gets the LBL_TEMPLATES_USED.
        /// </summary>
        /// <value>The LBL_TEMPLATES_USED.</value>
        public static string LBL_TEMPLATES_USED
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_TEMPLATES_USED");
            }
        }

        /// <summary>
        /// Gets the MSG_NO_PRINT_HISTORY.
        /// </summary>
        /// <value>The MSG_NO_PRINT_HISTORY.</value>
        public static string MSG_NO_PRINT_HISTORY
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_NO_PRINT_HISTORY");
            }
        }

        /// <summary>
        /// Gets the MSG_RECORD_COUNT.
        /// </summary>
        /// <value>The MSG_RECORD_COUNT.</value>
        public static string MSG_RECORD_COUNT
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_RECORD_COUNT");
            }
        }

        /// <summary>
        /// Gets the MSG_HISTORY_EXPORTED.
        /// </summary>
        /// <value>The MSG_HISTORY_EXPORTED.</value>
        public static string MSG_HISTORY_EXPORTED
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_HISTORY_EXPORTED");
            }
        }

        /// <summary>
        /// Gets the MSG_HISTORY_EXPORT_FAILED.
        /// </summary>
        /// <value>The MSG_HISTORY_EXPORT_FAILED.</value>
        public static string MSG_HISTORY_EXPORT_FAILED
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_HISTORY_EXPORT_FAILED");
            }
        }

        /// <summary>
        /// Gets the MSG_CONFIRM_CLEAR_HISTORY.
        /// </summary>
        /// <value>The MSG_CONFIRM_CLEAR_HISTORY.</value>
        public static string MSG_CONFIRM_CLEAR_HISTORY
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_CONFIRM_CLEAR_HISTORY");
            }
        }

        /// <summary>
        /// Gets the MSG_NO_HISTORY_TO_EXPORT.
        /// </summary>
        /// <value>The MSG_NO_HISTORY_TO_EXPORT.</value>
        public static string MSG_NO_HISTORY_TO_EXPORT
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_NO_HISTORY_TO_EXPORT");
            }
        }

        /// <summary>
        /// Gets the MSG_NO_PRINTS_RECORDED.
        /// </summary>
        /// <value>The MSG_NO_PRINTS_RECORDED.</value>
        public static string MSG_NO_PRINTS_RECORDED
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_NO_PRINTS_RECORDED");
            }
        }

        /// <summary>
        /// Gets the LBL_PRINT_PREVIEW.
        /// </summary>
        /// <value>The LBL_PRINT_PREVIEW.</value>
        public static string LBL_PRINT_PREVIEW
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_PRINT_PREVIEW");
            }
        }

        /// <summary>
        /// Gets the LBL_PRINT.
        /// </summary>
        /// <value>The LBL_PRINT.</value>
        public static string LBL_PRINT
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_PRINT");
            }
        }

        /// <summary>
        /// Gets the MSG_SENDING_TO_PRINTER.
        /// </summary>
        /// <value>The MSG_SENDING_TO_PRINTER.</value>
        public static string MSG_SENDING_TO_PRINTER
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_SENDING_TO_PRINTER");
            }
        }

        /// <summary>
        /// Gets the LBL_LABELS_REMAINING.
        /// </summary>
        /// <value>The LBL_LABELS_REMAINING.</value>
        public static string LBL_LABELS_REMAINING
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_LABELS_REMAINING");
            }
        }

        /// <summary>
        /// Gets the LBL_MEDIA_TYPE.
        /// </summary>
        /// <value>The LBL_MEDIA_TYPE.</value>
        public static string LBL_MEDIA_TYPE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_MEDIA_TYPE");
            }
        }

        /// <summary>
        /// Gets the LBL_SET_LABELS_LOADED.
        /// </summary>
        /// <value>The LBL_SET_LABELS_LOADED.</value>
        public static string LBL_SET_LABELS_LOADED
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_SET_LABELS_LOADED");
            }
        }

        /// <summary>
        /// Gets the LBL_LABELS_LOW.
        /// </summary>
        /// <value>The LBL_LABELS_LOW.</value>
        public static string LBL_LABELS_LOW
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_LABELS_LOW");
            }
        }

        /// <summary>
        /// Gets the MSG_LABELS_LOW_WARNING.
        /// </summary>
        /// <value>The MSG_LABELS_LOW_WARNING.</value>
        public static string MSG_LABELS_LOW_WARNING
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_LABELS_LOW_WARNING");
            }
        }

        /// <summary>
        /// Gets the LBL_CARD_NOT_READABLE.
        /// </summary>
        /// <value>The LBL_CARD_NOT_READABLE.</value>
        public static string LBL_CARD_NOT_READABLE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_CARD_NOT_READABLE");
            }
        }

        /// <summary>
        /// Gets the MSG_CARD_BARCODE_FAILED.
        /// </summary>
        /// <value>The MSG_CARD_BARCODE_FAILED.</value>
        public static string MSG_CARD_BARCODE_FAILED
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_CARD_BARCODE_FAILED");
            }
        }

        /// <summary>
        /// Gets the LBL_FRONT_OF_CARD.
        /// </summary>
        /// <value>The LBL_FRONT_OF_CARD.</value>
        public static string LBL_FRONT_OF_CARD
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_FRONT_OF_CARD");
            }
        }

        /// <summary>
        /// Gets the LBL_RESCAN.
        /// </summary>
        /// <value>The LBL_RESCAN.</value>
        public static string LBL_RESCAN
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_RESCAN");
            }
        }

        /// <summary>
        /// Gets the LBL_SAVE_WITHOUT_PRINTING.
        /// </summary>
        /// <value>The LBL_SAVE_WITHOUT_PRINTING.</value>
        public static string LBL_SAVE_WITHOUT_PRINTING
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_SAVE_WITHOUT_PRINTING");
            }
        }

        /// <summary>
        /// Gets the LBL_SAVE_AND_PRINT.
        /// </summary>
        /// <value>The LBL_SAVE_AND_PRINT.</value>
        public static string LBL_SAVE_AND_PRINT
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_SAVE_AND_PRINT");
            }
        }

        /// <summary>
        /// Gets the LBL_CANCEL_SCAN.
        /// </summary>
        /// <value>The LBL_CANCEL_SCAN.</value>
        public static string LBL_CANCEL_SCAN
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_CANCEL_SCAN");
            }
        }

        /// <summary>
        /// Gets the MSG_AFTER_SAVE_NOTE.
        /// </summary>
        /// <value>The MSG_AFTER_SAVE_NOTE.</value>
        public static string MSG_AFTER_SAVE_NOTE
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_AFTER_SAVE_NOTE");
            }
        }

        /// <summary>
        /// Gets the LBL_MANUAL_ENTRY.
        /// </summary>
        /// <value>The LBL_MANUAL_ENTRY.</value>
        public static string LBL_MANUAL_ENTRY
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_MANUAL_ENTRY");
            }
        }

        /// <summary>
        /// Gets the LBL_REPRINT_WITH.
        /// </summary>
        /// <value>The LBL_REPRINT_WITH.</value>
        public static string LBL_REPRINT_WITH
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_REPRINT_WITH");
            }
        }

        /// <summary>
        /// Gets the LBL_NOT_PRINTED.
        /// </summary>
        /// <value>The LBL_NOT_PRINTED.</value>
        public static string LBL_NOT_PRINTED
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_NOT_PRINTED");
            }
        }

        /// <summary>
        /// Gets the LBL_SCANNED_IDS.
        /// </summary>
        /// <value>The LBL_SCANNED_IDS.</value>
        public static string LBL_SCANNED_IDS
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_SCANNED_IDS");
            }
        }

        /// <summary>
        /// Gets the LBL_RECORDS.
        /// </summary>
        /// <value>The LBL_RECORDS.</value>
        public static string LBL_RECORDS
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_RECORDS");
            }
        }

        /// <summary>
        /// Gets the LBL_DETAIL.
        /// </summary>
        /// <value>The LBL_DETAIL.</value>
        public static string LBL_DETAIL
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_DETAIL");
            }
        }

        /// <summary>
        /// Gets the LBL_LAST_PRINTED.
        /// </summary>
        /// <value>The LBL_LAST_PRINTED.</value>
        public static string LBL_LAST_PRINTED
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_LAST_PRINTED");
            }
        }

        /// <summary>
        /// Gets the LBL_LIKELY_CAUSE.
        /// </summary>
        /// <value>The LBL_LIKELY_CAUSE.</value>
        public static string LBL_LIKELY_CAUSE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_LIKELY_CAUSE");
            }
        }

        /// <summary>
        /// Gets the MSG_LIKELY_CAUSE_OFFLINE.
        /// </summary>
        /// <value>The MSG_LIKELY_CAUSE_OFFLINE.</value>
        public static string MSG_LIKELY_CAUSE_OFFLINE
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_LIKELY_CAUSE_OFFLINE");
            }
        }

        /// <summary>
        /// Gets the LBL_AUTO_PRINTING_IN.
        /// </summary>
        /// <value>The LBL_AUTO_PRINTING_IN.</value>
        public static string LBL_AUTO_PRINTING_IN
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_AUTO_PRINTING_IN");
            }
        }

        /// <summary>
        /// Gets the LBL_CANCEL_AUTO_PRINT.
        /// </summary>
        /// <value>The LBL_CANCEL_AUTO_PRINT.</value>
        public static string LBL_CANCEL_AUTO_PRINT
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_CANCEL_AUTO_PRINT");
            }
        }

        /// <summary>
        /// Gets the LBL_CHANGE_TEMPLATE.
        /// </summary>
        /// <value>The LBL_CHANGE_TEMPLATE.</value>
        public static string LBL_CHANGE_TEMPLATE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_CHANGE_TEMPLATE");
            }
        }

        /// <summary>
        /// Gets the LBL_WHAT_HAPPENS_ON_SAVE.
        /// </summary>
        /// <value>The LBL_WHAT_HAPPENS_ON_SAVE.</value>
        public static string LBL_WHAT_HAPPENS_ON_SAVE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_WHAT_HAPPENS_ON_SAVE");
            }
        }

        /// <summary>
        /// Gets the MSG_SAVE_SUMMARY.
        /// </summary>
        /// <value>The MSG_SAVE_SUMMARY.</value>
        public static string MSG_SAVE_SUMMARY
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_SAVE_SUMMARY");
            }
        }

        /// <summary>
        /// Gets the MSG_BADGE_WILL_PRINT.
        /// </summary>
        /// <value>The MSG_BADGE_WILL_PRINT.</value>
        public static string MSG_BADGE_WILL_PRINT
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_BADGE_WILL_PRINT");
            }
        }

        /// <summary>
        /// Gets the LBL_ID_CREATION_FROM_BARCODE_SCANNER.
        /// </summary>
        /// <value>The LBL_ID_CREATION_FROM_BARCODE_SCANNER.</value>
        public static string LBL_ID_CREATION_FROM_BARCODE_SCANNER
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_ID_CREATION_FROM_BARCODE_SCANNER");
            }
        }

        /// <summary>
        /// Gets the LBL_START_SCAN_TITLE.
        /// </summary>
        /// <value>The LBL_START_SCAN_TITLE.</value>
        public static string LBL_START_SCAN_TITLE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_START_SCAN_TITLE");
            }
        }

        /// <summary>
        /// Gets the LBL_START_SCAN_TITLE_READY.
        /// </summary>
        /// <value>The LBL_START_SCAN_TITLE_READY.</value>
        public static string LBL_START_SCAN_TITLE_READY
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_START_SCAN_TITLE_READY");
            }
        }

        /// <summary>
        /// Gets the LBL_START_SCAN_CLICK.
        /// </summary>
        /// <value>The LBL_START_SCAN_CLICK.</value>
        public static string LBL_START_SCAN_CLICK
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_START_SCAN_CLICK");
            }
        }

        /// <summary>
        /// Gets the LBL_START_SCAN_LISTENING.
        /// </summary>
        /// <value>The LBL_START_SCAN_LISTENING.</value>
        public static string LBL_START_SCAN_LISTENING
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_START_SCAN_LISTENING");
            }
        }

        /// <summary>
        /// Gets the LBL_START_SCAN_STOP.
        /// </summary>
        /// <value>The LBL_START_SCAN_STOP.</value>
        public static string LBL_START_SCAN_STOP
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_START_SCAN_STOP");
            }
        }

        /// <summary>
        /// Gets the LBL_START_SCAN_SUBTITLE.
        /// </summary>
        /// <value>The LBL_START_SCAN_SUBTITLE.</value>
        public static string LBL_START_SCAN_SUBTITLE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_START_SCAN_SUBTITLE");
            }
        }

        /// <summary>
        /// Gets the LBL_START_SCAN_SUBTITLE_ON.
        /// </summary>
        /// <value>The LBL_START_SCAN_SUBTITLE_ON.</value>
        public static string LBL_START_SCAN_SUBTITLE_ON
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_START_SCAN_SUBTITLE_ON");
            }
        }

        /// <summary>
        /// Gets the LBL_ADD_PDF_FILE.
        /// </summary>
        /// <value>The LBL_ADD_PDF_FILE.</value>
        public static string LBL_ADD_PDF_FILE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_ADD_PDF_FILE");
            }
        }

        /// <summary>
        /// Gets the LBL_ADDING_PDF_FILE.
        /// </summary>
        /// <value>The LBL_ADDING_PDF_FILE.</value>
        public static string LBL_ADDING_PDF_FILE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_ADDING_PDF_FILE");
            }
        }

        /// <summary>
        /// Gets the LBL_NO_PDF_FILES.
        /// </summary>
        /// <value>The LBL_NO_PDF_FILES.</value>
        public static string LBL_NO_PDF_FILES
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_NO_PDF_FILES");
            }
        }

        /// <summary>
        /// Gets the MSG_GPU_ACCELERATION_UNAVAILABLE_HW.
        /// </summary>
        /// <value>The MSG_GPU_ACCELERATION_UNAVAILABLE_HW.</value>
        public static string MSG_GPU_ACCELERATION_UNAVAILABLE_HW
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_GPU_ACCELERATION_UNAVAILABLE_HW");
            }
        }

        /// <summary>
        /// Gets the MSG_GPU_ACCELERATION_UNAVAILABLE_SW.
        /// </summary>
        /// <value>The MSG_GPU_ACCELERATION_UNAVAILABLE_SW.</value>
        public static string MSG_GPU_ACCELERATION_UNAVAILABLE_SW
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_GPU_ACCELERATION_UNAVAILABLE_SW");
            }
        }

        /// <summary>
        /// Gets the LBL_YES.
        /// </summary>
        /// <value>The LBL_YES.</value>
        public static string LBL_YES
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_YES");
            }
        }

        /// <summary>
        /// Gets the MSG_VERIFICATION_LOG_RETENTION_WARNING.
        /// </summary>
        /// <value>The MSG_VERIFICATION_LOG_RETENTION_WARNING.</value>
        public static string MSG_VERIFICATION_LOG_RETENTION_WARNING
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_VERIFICATION_LOG_RETENTION_WARNING");
            }
        }

        /// <summary>
        /// Gets the ID_ENTRY_LOG_NOT_SAVED.
        /// </summary>
        /// <value>The ID_ENTRY_LOG_NOT_SAVED.</value>
        public static string ID_ENTRY_LOG_NOT_SAVED
        {
            get
            {
                return LanguageResourceManager.GetString("ID_ENTRY_LOG_NOT_SAVED");
            }
        }

        /// <summary>
        /// Gets the ID_CLEARS_IN_DEFAULT.
        /// </summary>
        /// <value>The ID_CLEARS_IN_DEFAULT.</value>
        public static string ID_CLEARS_IN_DEFAULT
        {
            get
            {
                return LanguageResourceManager.GetString("ID_CLEARS_IN_DEFAULT");
            }
        }

        /// <summary>
        /// Gets the ID_BTN_TYPE_IT_INSTEAD.
        /// </summary>
        /// <value>The ID_BTN_TYPE_IT_INSTEAD.</value>
        public static string ID_BTN_TYPE_IT_INSTEAD
        {
            get
            {
                return LanguageResourceManager.GetString("ID_BTN_TYPE_IT_INSTEAD");
            }
        }

        /// <summary>
        /// Gets the ID_TITLE_TYPE_CARD_DETAILS.
        /// </summary>
        /// <value>The ID_TITLE_TYPE_CARD_DETAILS.</value>
        public static string ID_TITLE_TYPE_CARD_DETAILS
        {
            get
            {
                return LanguageResourceManager.GetString("ID_TITLE_TYPE_CARD_DETAILS");
            }
        }

        /// <summary>
        /// Gets the ID_CARD_VALID.
        /// </summary>
        /// <value>The ID_CARD_VALID.</value>
        public static string ID_CARD_VALID
        {
            get
            {
                return LanguageResourceManager.GetString("ID_CARD_VALID");
            }
        }

        /// <summary>
        /// Gets the ID_MANUAL_ENTRY_NOT_VERIFIED.
        /// </summary>
        /// <value>The ID_MANUAL_ENTRY_NOT_VERIFIED.</value>
        public static string ID_MANUAL_ENTRY_NOT_VERIFIED
        {
            get
            {
                return LanguageResourceManager.GetString("ID_MANUAL_ENTRY_NOT_VERIFIED");
            }
        }

        /// <summary>
        /// Gets the ID_AGE_OR_OLDER.
        /// </summary>
        /// <value>The ID_AGE_OR_OLDER.</value>
        public static string ID_AGE_OR_OLDER
        {
            get
            {
                return LanguageResourceManager.GetString("ID_AGE_OR_OLDER");
            }
        }

        /// <summary>
        /// Gets the ID_UNDER_AGE.
        /// </summary>
        /// <value>The ID_UNDER_AGE.</value>
        public static string ID_UNDER_AGE
        {
            get
            {
                return LanguageResourceManager.GetString("ID_UNDER_AGE");
            }
        }

        /// <summary>
        /// Gets the ID_EXPIRED_DATE.
        /// </summary>
        /// <value>The ID_EXPIRED_DATE.</value>
        public static string ID_EXPIRED_DATE
        {
            get
            {
                return LanguageResourceManager.GetString("ID_EXPIRED_DATE");
            }
        }

        /// <summary>
        /// Gets the ID_VALID_THRU_DATE.
        /// </summary>
        /// <value>The ID_VALID_THRU_DATE.</value>
        public static string ID_VALID_THRU_DATE
        {
            get
            {
                return LanguageResourceManager.GetString("ID_VALID_THRU_DATE");
            }
        }

        /// <summary>
        /// Gets the ID_TITLE_EXPIRED_CARD.
        /// </summary>
        /// <value>The ID_TITLE_EXPIRED_CARD.</value>
        public static string ID_TITLE_EXPIRED_CARD
        {
            get
            {
                return LanguageResourceManager.GetString("ID_TITLE_EXPIRED_CARD");
            }
        }

        /// <summary>
        /// Gets the ID_BARCODE_DID_NOT_PARSE.
        /// </summary>
        /// <value>The ID_BARCODE_DID_NOT_PARSE.</value>
        public static string ID_BARCODE_DID_NOT_PARSE
        {
            get
            {
                return LanguageResourceManager.GetString("ID_BARCODE_DID_NOT_PARSE");
            }
        }

        /// <summary>
        /// Gets the ID_FORMAT_NOT_SUPPORTED.
        /// </summary>
        /// <value>The ID_FORMAT_NOT_SUPPORTED.</value>
        public static string ID_FORMAT_NOT_SUPPORTED
        {
            get
            {
                return LanguageResourceManager.GetString("ID_FORMAT_NOT_SUPPORTED");
            }
        }

        /// <summary>
        /// Gets the ID_ENTRY_LOG_SCAN.
        /// </summary>
        /// <value>The ID_ENTRY_LOG_SCAN.</value>
        public static string ID_ENTRY_LOG_SCAN
        {
            get
            {
                return LanguageResourceManager.GetString("ID_ENTRY_LOG_SCAN");
            }
        }

        /// <summary>
        /// Gets the ID_ENTRY_LOG_SCANNED.
        /// </summary>
        /// <value>The ID_ENTRY_LOG_SCANNED.</value>
        public static string ID_ENTRY_LOG_SCANNED
        {
            get
            {
                return LanguageResourceManager.GetString("ID_ENTRY_LOG_SCANNED");
            }
        }

        /// <summary>
        /// Gets the ID_INPUT_MANUAL.
        /// </summary>
        /// <value>The ID_INPUT_MANUAL.</value>
        public static string ID_INPUT_MANUAL
        {
            get
            {
                return LanguageResourceManager.GetString("ID_INPUT_MANUAL");
            }
        }

        /// <summary>
        /// Gets the ID_INPUT_BARCODE.
        /// </summary>
        /// <value>The ID_INPUT_BARCODE.</value>
        public static string ID_INPUT_BARCODE
        {
            get
            {
                return LanguageResourceManager.GetString("ID_INPUT_BARCODE");
            }
        }

        /// <summary>
        /// Gets the ID_MANUAL_ENTRY_BADGE.
        /// </summary>
        /// <value>The ID_MANUAL_ENTRY_BADGE.</value>
        public static string ID_MANUAL_ENTRY_BADGE
        {
            get
            {
                return LanguageResourceManager.GetString("ID_MANUAL_ENTRY_BADGE");
            }
        }

        /// <summary>
        /// Gets the ID_COMPARE_TO_PERSON.
        /// </summary>
        /// <value>The ID_COMPARE_TO_PERSON.</value>
        public static string ID_COMPARE_TO_PERSON
        {
            get
            {
                return LanguageResourceManager.GetString("ID_COMPARE_TO_PERSON");
            }
        }

        /// <summary>
        /// Gets the ID_NOT_SAVED_INFO.
        /// </summary>
        /// <value>The ID_NOT_SAVED_INFO.</value>
        public static string ID_NOT_SAVED_INFO
        {
            get
            {
                return LanguageResourceManager.GetString("ID_NOT_SAVED_INFO");
            }
        }

        /// <summary>
        /// Gets the ID_BTN_PHOTO_MATCH_PERSON.
        /// </summary>
        /// <value>The ID_BTN_PHOTO_MATCH_PERSON.</value>
        public static string ID_BTN_PHOTO_MATCH_PERSON
        {
            get
            {
                return LanguageResourceManager.GetString("ID_BTN_PHOTO_MATCH_PERSON");
            }
        }

        /// <summary>
        /// Gets the ID_BTN_PHOTO_NOT_MATCH_PERSON.
        /// </summary>
        /// <value>The ID_BTN_PHOTO_NOT_MATCH_PERSON.</value>
        public static string ID_BTN_PHOTO_NOT_MATCH_PERSON
        {
            get
            {
                return LanguageResourceManager.GetString("ID_BTN_PHOTO_NOT_MATCH_PERSON");
            }
        }

        /// <summary>
        /// Gets the ID_PHOTO_MATCH_PERSON_INFO.
        /// </summary>
        /// <value>The ID_PHOTO_MATCH_PERSON_INFO.</value>
        public static string ID_PHOTO_MATCH_PERSON_INFO
        {
            get
            {
                return LanguageResourceManager.GetString("ID_PHOTO_MATCH_PERSON_INFO");
            }
        }

        /// <summary>
        /// Gets the ID_MANUAL_ENTRY_INFO.
        /// </summary>
        /// <value>The ID_MANUAL_ENTRY_INFO.</value>
        public static string ID_MANUAL_ENTRY_INFO
        {
            get
            {
                return LanguageResourceManager.GetString("ID_MANUAL_ENTRY_INFO");
            }
        }

        /// <summary>
        /// Gets the ID_DATE_OF_BIRTH.
        /// </summary>
        /// <value>The ID_DATE_OF_BIRTH.</value>
        public static string ID_DATE_OF_BIRTH
        {
            get
            {
                return LanguageResourceManager.GetString("ID_DATE_OF_BIRTH");
            }
        }

        /// <summary>
        /// Gets the ID_DATE_PLACEHOLDER.
        /// </summary>
        /// <value>The ID_DATE_PLACEHOLDER.</value>
        public static string ID_DATE_PLACEHOLDER
        {
            get
            {
                return LanguageResourceManager.GetString("ID_DATE_PLACEHOLDER");
            }
        }

        /// <summary>
        /// Gets the ID_INVALID_DOB.
        /// </summary>
        /// <value>The ID_INVALID_DOB.</value>
        public static string ID_INVALID_DOB
        {
            get
            {
                return LanguageResourceManager.GetString("ID_INVALID_DOB");
            }
        }

        /// <summary>
        /// Gets the ID_EXPIRATION_DATE.
        /// </summary>
        /// <value>The ID_EXPIRATION_DATE.</value>
        public static string ID_EXPIRATION_DATE
        {
            get
            {
                return LanguageResourceManager.GetString("ID_EXPIRATION_DATE");
            }
        }

        /// <summary>
        /// Gets the ID_INVALID_EXPIRATION_DATE.
        /// </summary>
        /// <value>The ID_INVALID_EXPIRATION_DATE.</value>
        public static string ID_INVALID_EXPIRATION_DATE
        {
            get
            {
                return LanguageResourceManager.GetString("ID_INVALID_EXPIRATION_DATE");
            }
        }

        /// <summary>
        /// Gets the ID_BTN_RESCAN_CARD.
        /// </summary>
        /// <value>The ID_BTN_RESCAN_CARD.</value>
        public static string ID_BTN_RESCAN_CARD
        {
            get
            {
                return LanguageResourceManager.GetString("ID_BTN_RESCAN_CARD");
            }
        }

        /// <summary>
        /// Gets the ID_BTN_CHECK.
        /// </summary>
        /// <value>The ID_BTN_CHECK.</value>
        public static string ID_BTN_CHECK
        {
            get
            {
                return LanguageResourceManager.GetString("ID_BTN_CHECK");
            }
        }

        /// <summary>
        /// Gets the ID_LICENSE_ACTIVATED.
        /// </summary>
        /// <value>The ID_LICENSE_ACTIVATED.</value>
        public static string ID_LICENSE_ACTIVATED
        {
            get
            {
                return LanguageResourceManager.GetString("ID_LICENSE_ACTIVATED");
            }
        }

        /// <summary>
        /// Gets the ID_ONBOARDING_TITLE.
        /// </summary>
        /// <value>The ID_ONBOARDING_TITLE.</value>
        public static string ID_ONBOARDING_TITLE
        {
            get
            {
                return LanguageResourceManager.GetString("ID_ONBOARDING_TITLE");
            }
        }

        /// <summary>
        /// Gets the ID_ONBOARDING_INFO.
        /// </summary>
        /// <value>The ID_ONBOARDING_INFO.</value>
        public static string ID_ONBOARDING_INFO
        {
            get
            {
                return LanguageResourceManager.GetString("ID_ONBOARDING_INFO");
            }
        }

        /// <summary>
        /// Gets the ID_KEEP_SCANNED_RECORDS.
        /// </summary>
        /// <value>The ID_KEEP_SCANNED_RECORDS.</value>
        public static string ID_KEEP_SCANNED_RECORDS
        {
            get
            {
                return LanguageResourceManager.GetString("ID_KEEP_SCANNED_RECORDS");
            }
        }

        /// <summary>
        /// Gets the ID_KEEP_SCANNED_RECORDS_INFO.
        /// </summary>
        /// <value>The ID_KEEP_SCANNED_RECORDS_INFO.</value>
        public static string ID_KEEP_SCANNED_RECORDS_INFO
        {
            get
            {
                return LanguageResourceManager.GetString("ID_KEEP_SCANNED_RECORDS_INFO");
            }
        }

        /// <summary>
        /// Gets the ID_AGE_VERIFICATION_ONLY.
        /// </summary>
        /// <value>The ID_AGE_VERIFICATION_ONLY.</value>
        public static string ID_AGE_VERIFICATION_ONLY
        {
            get
            {
                return LanguageResourceManager.GetString("ID_AGE_VERIFICATION_ONLY");
            }
        }

        /// <summary>
        /// Gets the ID_AGE_VERIFICATION_ONLY_INFO.
        /// </summary>
        /// <value>The ID_AGE_VERIFICATION_ONLY_INFO.</value>
        public static string ID_AGE_VERIFICATION_ONLY_INFO
        {
            get
            {
                return LanguageResourceManager.GetString("ID_AGE_VERIFICATION_ONLY_INFO");
            }
        }

        /// <summary>
        /// Gets the ID_DO_NOT_RETAIN_INFO.
        /// </summary>
        /// <value>The ID_DO_NOT_RETAIN_INFO.</value>
        public static string ID_DO_NOT_RETAIN_INFO
        {
            get
            {
                return LanguageResourceManager.GetString("ID_DO_NOT_RETAIN_INFO");
            }
        }

        /// <summary>
        /// Gets the ID_BTN_CONTINUE.
        /// </summary>
        /// <value>The ID_BTN_CONTINUE.</value>
        public static string ID_BTN_CONTINUE
        {
            get
            {
                return LanguageResourceManager.GetString("ID_BTN_CONTINUE");
            }
        }

        /// <summary>
        /// Gets the ID_SIDE1_SCANNED.
        /// </summary>
        /// <value>The ID_SIDE1_SCANNED.</value>
        public static string ID_SIDE1_SCANNED
        {
            get
            {
                return LanguageResourceManager.GetString("ID_SIDE1_SCANNED");
            }
        }

        /// <summary>
        /// Gets the ID_WAITING_SECOND_SIDE.
        /// </summary>
        /// <value>The ID_WAITING_SECOND_SIDE.</value>
        public static string ID_WAITING_SECOND_SIDE
        {
            get
            {
                return LanguageResourceManager.GetString("ID_WAITING_SECOND_SIDE");
            }
        }

        /// <summary>
        /// Gets the ID_FLIP_CARD_INFO.
        /// </summary>
        /// <value>The ID_FLIP_CARD_INFO.</value>
        public static string ID_FLIP_CARD_INFO
        {
            get
            {
                return LanguageResourceManager.GetString("ID_FLIP_CARD_INFO");
            }
        }

        /// <summary>
        /// Gets the ID_SIDE1_SCANNED_BADGE.
        /// </summary>
        /// <value>The ID_SIDE1_SCANNED_BADGE.</value>
        public static string ID_SIDE1_SCANNED_BADGE
        {
            get
            {
                return LanguageResourceManager.GetString("ID_SIDE1_SCANNED_BADGE");
            }
        }

        /// <summary>
        /// Gets the ID_SIDE2.
        /// </summary>
        /// <value>The ID_SIDE2.</value>
        public static string ID_SIDE2
        {
            get
            {
                return LanguageResourceManager.GetString("ID_SIDE2");
            }
        }

        /// <summary>
        /// Gets the ID_WAITING_FOR_CARD.
        /// </summary>
        /// <value>The ID_WAITING_FOR_CARD.</value>
        public static string ID_WAITING_FOR_CARD
        {
            get
            {
                return LanguageResourceManager.GetString("ID_WAITING_FOR_CARD");
            }
        }

        /// <summary>
        /// Gets the ID_INSERT_CARD_SCAN.
        /// </summary>
        /// <value>The ID_INSERT_CARD_SCAN.</value>
        public static string ID_INSERT_CARD_SCAN
        {
            get
            {
                return LanguageResourceManager.GetString("ID_INSERT_CARD_SCAN");
            }
        }

        /// <summary>
        /// Gets the ID_BTN_SCAN.
        /// </summary>
        /// <value>The ID_BTN_SCAN.</value>
        public static string ID_BTN_SCAN
        {
            get
            {
                return LanguageResourceManager.GetString("ID_BTN_SCAN");
            }
        }

        /// <summary>
        /// Gets the ID_BTN_CANCEL.
        /// </summary>
        /// <value>The ID_BTN_CANCEL.</value>
        public static string ID_BTN_CANCEL
        {
            get
            {
                return LanguageResourceManager.GetString("ID_BTN_CANCEL");
            }
        }

        /// <summary>
        /// Gets the ID_CANCEL_SCAN_INFO.
        /// </summary>
        /// <value>The ID_CANCEL_SCAN_INFO.</value>
        public static string ID_CANCEL_SCAN_INFO
        {
            get
            {
                return LanguageResourceManager.GetString("ID_CANCEL_SCAN_INFO");
            }
        }

        /// <summary>
        /// Gets the ID_BTN_DONE.
        /// </summary>
        /// <value>The ID_BTN_DONE.</value>
        public static string ID_BTN_DONE
        {
            get
            {
                return LanguageResourceManager.GetString("ID_BTN_DONE");
            }
        }

        /// <summary>
        /// Gets the LBL_ID_MATCH_STATUS_MATCH.
        /// </summary>
        /// <value>The LBL_ID_MATCH_STATUS_MATCH.</value>
        public static string LBL_ID_MATCH_STATUS_MATCH
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_ID_MATCH_STATUS_MATCH");
            }
        }

        /// <summary>
        /// Gets the LBL_ID_MATCH_STATUS_NOT_MATCH.
        /// </summary>
        /// <value>The LBL_ID_MATCH_STATUS_NOT_MATCH.</value>
        public static string LBL_ID_MATCH_STATUS_NOT_MATCH
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_ID_MATCH_STATUS_NOT_MATCH");
            }
        }

        /// <summary>
        /// Gets the LBL_ID_SETTINGS_DO_NOT_RETAIN_DATA.
        /// </summary>
        /// <value>The LBL_ID_SETTINGS_DO_NOT_RETAIN_DATA.</value>
        public static string LBL_ID_SETTINGS_DO_NOT_RETAIN_DATA
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_ID_SETTINGS_DO_NOT_RETAIN_DATA");
            }
        }

        /// <summary>
        /// Gets the LBL_ID_SETTINGS_AGE_CHECK.
        /// </summary>
        /// <value>The LBL_ID_SETTINGS_AGE_CHECK.</value>
        public static string LBL_ID_SETTINGS_AGE_CHECK
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_ID_SETTINGS_AGE_CHECK");
            }
        }

        /// <summary>
        /// Gets the LBL_ID_SETTINGS_REQUIRE_ID_MATCH.
        /// </summary>
        /// <value>The LBL_ID_SETTINGS_REQUIRE_ID_MATCH.</value>
        public static string LBL_ID_SETTINGS_REQUIRE_ID_MATCH
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_ID_SETTINGS_REQUIRE_ID_MATCH");
            }
        }

        /// <summary>
        /// Gets the LBL_ID_SETTINGS_KEEP_VERIFICATION_LOG.
        /// </summary>
        /// <value>The LBL_ID_SETTINGS_KEEP_VERIFICATION_LOG.</value>
        public static string LBL_ID_SETTINGS_KEEP_VERIFICATION_LOG
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_ID_SETTINGS_KEEP_VERIFICATION_LOG");
            }
        }

        /// <summary>
        /// Gets the LBL_ID_SETTINGS_STATION_NAME.
        /// </summary>
        /// <value>The LBL_ID_SETTINGS_STATION_NAME.</value>
        public static string LBL_ID_SETTINGS_STATION_NAME
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_ID_SETTINGS_STATION_NAME");
            }
        }

        /// <summary>
        /// Gets the LBL_ID_SETTINGS_OPERATOR.
        /// </summary>
        /// <value>The LBL_ID_SETTINGS_OPERATOR.</value>
        public static string LBL_ID_SETTINGS_OPERATOR
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_ID_SETTINGS_OPERATOR");
            }
        }

        /// <summary>
        /// Gets the LBL_ID_SETTINGS_AGE_NOTE.
        /// </summary>
        /// <value>The LBL_ID_SETTINGS_AGE_NOTE.</value>
        public static string LBL_ID_SETTINGS_AGE_NOTE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_ID_SETTINGS_AGE_NOTE");
            }
        }

        /// <summary>
        /// Gets the ID_APPROVED.
        /// </summary>
        /// <value>The ID_APPROVED.</value>
        public static string ID_APPROVED
        {
            get
            {
                return LanguageResourceManager.GetString("ID_APPROVED");
            }
        }

        /// <summary>
        /// Gets the ID_EXPIRED.
        /// </summary>
        /// <value>The ID_EXPIRED.</value>
        public static string ID_EXPIRED
        {
            get
            {
                return LanguageResourceManager.GetString("ID_EXPIRED");
            }
        }

        /// <summary>
        /// Gets the LBL_ID_UNDER_AGE.
        /// </summary>
        /// <value>The LBL_ID_UNDER_AGE.</value>
        public static string LBL_ID_UNDER_AGE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_ID_UNDER_AGE");
            }
        }

        /// <summary>
        /// Gets the ID_TIMEOUT.
        /// </summary>
        /// <value>The ID_TIMEOUT.</value>
        public static string ID_TIMEOUT
        {
            get
            {
                return LanguageResourceManager.GetString("ID_TIMEOUT");
            }
        }

        /// <summary>
        /// Gets the LBL_ID_CHROME_CANT_READ.
        /// </summary>
        /// <value>The LBL_ID_CHROME_CANT_READ.</value>
        public static string LBL_ID_CHROME_CANT_READ
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_ID_CHROME_CANT_READ");
            }
        }

        /// <summary>
        /// Gets the LBL_ID_FAIL_BARCODE_NOT_PARSED.
        /// </summary>
        /// <value>The LBL_ID_FAIL_BARCODE_NOT_PARSED.</value>
        public static string LBL_ID_FAIL_BARCODE_NOT_PARSED
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_ID_FAIL_BARCODE_NOT_PARSED");
            }
        }

        /// <summary>
        /// Gets the LBL_ID_CHROME_UNRECOGNIZED.
        /// </summary>
        /// <value>The LBL_ID_CHROME_UNRECOGNIZED.</value>
        public static string LBL_ID_CHROME_UNRECOGNIZED
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_ID_CHROME_UNRECOGNIZED");
            }
        }

        /// <summary>
        /// Gets the LBL_ID_FAIL_UNSUPPORTED_FORMAT.
        /// </summary>
        /// <value>The LBL_ID_FAIL_UNSUPPORTED_FORMAT.</value>
        public static string LBL_ID_FAIL_UNSUPPORTED_FORMAT
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_ID_FAIL_UNSUPPORTED_FORMAT");
            }
        }

        /// <summary>
        /// Gets the LBL_ID_LOG_SCANNED_DEFAULT.
        /// </summary>
        /// <value>The LBL_ID_LOG_SCANNED_DEFAULT.</value>
        public static string LBL_ID_LOG_SCANNED_DEFAULT
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_ID_LOG_SCANNED_DEFAULT");
            }
        }

        /// <summary>
        /// Gets the LBL_ID_LOG_SCAN_DEFAULT.
        /// </summary>
        /// <value>The LBL_ID_LOG_SCAN_DEFAULT.</value>
        public static string LBL_ID_LOG_SCAN_DEFAULT
        {
            get
            {
                // The keys for this property and the one above differ only by "SCAN" versus
                // "SCANNED". Swapping them returns the other text with no error.
                return LanguageResourceManager.GetString("LBL_ID_LOG_SCAN_DEFAULT");
            }
        }
        #endregion

        #region >>> Keys named by callers <<<

        /// <summary>
        /// Gets the DAYS_FILTER.
        /// </summary>
        /// <value>The DAYS_FILTER.</value>
        public static string DAYS_FILTER
        {
            get
            {
                return LanguageResourceManager.GetString("DAYS_FILTER");
            }
        }

        /// <summary>
        /// Gets the DROPBOX.
        /// </summary>
        /// <value>The DROPBOX.</value>
        public static string DROPBOX
        {
            get
            {
                return LanguageResourceManager.GetString("DROPBOX");
            }
        }

        /// <summary>
        /// Gets the EMAIL.
        /// </summary>
        /// <value>The EMAIL.</value>
        public static string EMAIL
        {
            get
            {
                return LanguageResourceManager.GetString("EMAIL");
            }
        }

        /// <summary>
        /// Gets the FORMATS_FILTER.
        /// </summary>
        /// <value>The FORMATS_FILTER.</value>
        public static string FORMATS_FILTER
        {
            get
            {
                return LanguageResourceManager.GetString("FORMATS_FILTER");
            }
        }

        /// <summary>
        /// Gets the GOOGLE_DRIVE.
        /// </summary>
        /// <value>The GOOGLE_DRIVE.</value>
        public static string GOOGLE_DRIVE
        {
            get
            {
                return LanguageResourceManager.GetString("GOOGLE_DRIVE");
            }
        }

        /// <summary>
        /// Gets the ICLOUD.
        /// </summary>
        /// <value>The ICLOUD.</value>
        public static string ICLOUD
        {
            get
            {
                return LanguageResourceManager.GetString("ICLOUD");
            }
        }

        /// <summary>
        /// Gets the KEY_AUTO_SCAN_SELECTED_PROFILE.
        /// </summary>
        /// <value>The KEY_AUTO_SCAN_SELECTED_PROFILE.</value>
        public static string KEY_AUTO_SCAN_SELECTED_PROFILE
        {
            get
            {
                return LanguageResourceManager.GetString("KEY_AUTO_SCAN_SELECTED_PROFILE");
            }
        }

        /// <summary>
        /// Gets the LBL_AUTO_PRINT_SOLO.
        /// </summary>
        /// <value>The LBL_AUTO_PRINT_SOLO.</value>
        public static string LBL_AUTO_PRINT_SOLO
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_AUTO_PRINT_SOLO");
            }
        }

        /// <summary>
        /// Gets the LBL_BACK_CAP.
        /// </summary>
        /// <value>The LBL_BACK_CAP.</value>
        public static string LBL_BACK_CAP
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_BACK_CAP");
            }
        }

        /// <summary>
        /// Gets the LBL_BASE.
        /// </summary>
        /// <value>The LBL_BASE.</value>
        public static string LBL_BASE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_BASE");
            }
        }

        /// <summary>
        /// Gets the LBL_CONNECT_SCANIREFOLDER.
        /// </summary>
        /// <value>The LBL_CONNECT_SCANIREFOLDER.</value>
        public static string LBL_CONNECT_SCANIREFOLDER
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_CONNECT_SCANIREFOLDER");
            }
        }

        /// <summary>
        /// Gets the LBL_DROPBOX.
        /// </summary>
        /// <value>The LBL_DROPBOX.</value>
        public static string LBL_DROPBOX
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_DROPBOX");
            }
        }

        /// <summary>
        /// Gets the LBL_FORBIDDEN_BY_AGE.
        /// </summary>
        /// <value>The LBL_FORBIDDEN_BY_AGE.</value>
        public static string LBL_FORBIDDEN_BY_AGE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_FORBIDDEN_BY_AGE");
            }
        }

        /// <summary>
        /// Gets the LBL_GENERATING_X_SCAN.
        /// </summary>
        /// <value>The LBL_GENERATING_X_SCAN.</value>
        public static string LBL_GENERATING_X_SCAN
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_GENERATING_X_SCAN");
            }
        }

        /// <summary>
        /// Gets the LBL_GOOGLE_DRIVE.
        /// </summary>
        /// <value>The LBL_GOOGLE_DRIVE.</value>
        public static string LBL_GOOGLE_DRIVE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_GOOGLE_DRIVE");
            }
        }

        /// <summary>
        /// Gets the LBL_HEADER_VISIBLE.
        /// </summary>
        /// <value>The LBL_HEADER_VISIBLE.</value>
        public static string LBL_HEADER_VISIBLE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_HEADER_VISIBLE");
            }
        }

        /// <summary>
        /// Gets the LBL_ICLOUD.
        /// </summary>
        /// <value>The LBL_ICLOUD.</value>
        public static string LBL_ICLOUD
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_ICLOUD");
            }
        }

        /// <summary>
        /// Gets the LBL_LOCAL_FILE.
        /// </summary>
        /// <value>The LBL_LOCAL_FILE.</value>
        public static string LBL_LOCAL_FILE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_LOCAL_FILE");
            }
        }

        /// <summary>
        /// Gets the LBL_NO.
        /// </summary>
        /// <value>The LBL_NO.</value>
        public static string LBL_NO
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_NO");
            }
        }

        /// <summary>
        /// Gets the LBL_ONE_DRIVE.
        /// </summary>
        /// <value>The LBL_ONE_DRIVE.</value>
        public static string LBL_ONE_DRIVE
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_ONE_DRIVE");
            }
        }

        /// <summary>
        /// Gets the LBL_SHAREPOINT.
        /// </summary>
        /// <value>The LBL_SHAREPOINT.</value>
        public static string LBL_SHAREPOINT
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_SHAREPOINT");
            }
        }

        /// <summary>
        /// Gets the LBL_URL_POSTFIX.
        /// </summary>
        /// <value>The LBL_URL_POSTFIX.</value>
        public static string LBL_URL_POSTFIX
        {
            get
            {
                return LanguageResourceManager.GetString("LBL_URL_POSTFIX");
            }
        }

        /// <summary>
        /// Gets the MSG_ACTIVE_APPLICATION_NOT_FOUND.
        /// </summary>
        /// <value>The MSG_ACTIVE_APPLICATION_NOT_FOUND.</value>
        public static string MSG_ACTIVE_APPLICATION_NOT_FOUND
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_ACTIVE_APPLICATION_NOT_FOUND");
            }
        }

        /// <summary>
        /// Gets the MSG_BUSINESS_LICENSE.
        /// </summary>
        /// <value>The MSG_BUSINESS_LICENSE.</value>
        public static string MSG_BUSINESS_LICENSE
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_BUSINESS_LICENSE");
            }
        }

        /// <summary>
        /// Gets the MSG_BUSINESS_LICENSE_SUCCESSFULLY_DEACTIVATED.
        /// </summary>
        /// <value>The MSG_BUSINESS_LICENSE_SUCCESSFULLY_DEACTIVATED.</value>
        public static string MSG_BUSINESS_LICENSE_SUCCESSFULLY_DEACTIVATED
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_BUSINESS_LICENSE_SUCCESSFULLY_DEACTIVATED");
            }
        }

        /// <summary>
        /// Gets the MSG_CSV_EXCEL.
        /// </summary>
        /// <value>The MSG_CSV_EXCEL.</value>
        public static string MSG_CSV_EXCEL
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_CSV_EXCEL");
            }
        }

        /// <summary>
        /// Gets the MSG_DOC_HISTORY_SKIP_NON_SEARCHABLE.
        /// </summary>
        /// <value>The MSG_DOC_HISTORY_SKIP_NON_SEARCHABLE.</value>
        public static string MSG_DOC_HISTORY_SKIP_NON_SEARCHABLE
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_DOC_HISTORY_SKIP_NON_SEARCHABLE");
            }
        }

        /// <summary>
        /// Gets the MSG_DRIVER_LICENSE.
        /// </summary>
        /// <value>The MSG_DRIVER_LICENSE.</value>
        public static string MSG_DRIVER_LICENSE
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_DRIVER_LICENSE");
            }
        }

        /// <summary>
        /// Gets the MSG_DRIVER_LICENSE_SUCCESSFULLY_DEACTIVATED.
        /// </summary>
        /// <value>The MSG_DRIVER_LICENSE_SUCCESSFULLY_DEACTIVATED.</value>
        public static string MSG_DRIVER_LICENSE_SUCCESSFULLY_DEACTIVATED
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_DRIVER_LICENSE_SUCCESSFULLY_DEACTIVATED");
            }
        }

        /// <summary>
        /// Gets the MSG_GDRIVE_AUTH_FAIL.
        /// </summary>
        /// <value>The MSG_GDRIVE_AUTH_FAIL.</value>
        public static string MSG_GDRIVE_AUTH_FAIL
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_GDRIVE_AUTH_FAIL");
            }
        }

        /// <summary>
        /// Gets the MSG_LOADING.
        /// </summary>
        /// <value>The MSG_LOADING.</value>
        public static string MSG_LOADING
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_LOADING");
            }
        }

        /// <summary>
        /// Gets the MSG_OP_FAILURE.
        /// </summary>
        /// <value>The MSG_OP_FAILURE.</value>
        public static string MSG_OP_FAILURE
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_OP_FAILURE");
            }
        }

        /// <summary>
        /// Gets the MSG_PLEASE_WAIT.
        /// </summary>
        /// <value>The MSG_PLEASE_WAIT.</value>
        public static string MSG_PLEASE_WAIT
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_PLEASE_WAIT");
            }
        }

        /// <summary>
        /// Gets the MSG_REALLY_WANNA_DEACTIVATE_BUSINESS_LICENSE.
        /// </summary>
        /// <value>The MSG_REALLY_WANNA_DEACTIVATE_BUSINESS_LICENSE.</value>
        public static string MSG_REALLY_WANNA_DEACTIVATE_BUSINESS_LICENSE
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_REALLY_WANNA_DEACTIVATE_BUSINESS_LICENSE");
            }
        }

        /// <summary>
        /// Gets the MSG_REALLY_WANNA_DEACTIVATE_DRIVER_LICENSE.
        /// </summary>
        /// <value>The MSG_REALLY_WANNA_DEACTIVATE_DRIVER_LICENSE.</value>
        public static string MSG_REALLY_WANNA_DEACTIVATE_DRIVER_LICENSE
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_REALLY_WANNA_DEACTIVATE_DRIVER_LICENSE");
            }
        }

        /// <summary>
        /// Gets the MSG_RESET_SETTINGS.
        /// </summary>
        /// <value>The MSG_RESET_SETTINGS.</value>
        public static string MSG_RESET_SETTINGS
        {
            get
            {
                return LanguageResourceManager.GetString("MSG_RESET_SETTINGS");
            }
        }

        /// <summary>
        /// Gets the ONE_DRIVE.
        /// </summary>
        /// <value>The ONE_DRIVE.</value>
        public static string ONE_DRIVE
        {
            get
            {
                return LanguageResourceManager.GetString("ONE_DRIVE");
            }
        }

        /// <summary>
        /// Gets the RES_NO_LINKED_SCANIREFOLDER_CONFIRM_MESSAGE.
        /// </summary>
        /// <value>The RES_NO_LINKED_SCANIREFOLDER_CONFIRM_MESSAGE.</value>
        public static string RES_NO_LINKED_SCANIREFOLDER_CONFIRM_MESSAGE
        {
            get
            {
                return LanguageResourceManager.GetString("RES_NO_LINKED_SCANIREFOLDER_CONFIRM_MESSAGE");
            }
        }

        /// <summary>
        /// Gets the SC_ALERT.
        /// </summary>
        /// <value>The SC_ALERT.</value>
        public static string SC_ALERT
        {
            get
            {
                return LanguageResourceManager.GetString("SC_ALERT");
            }
        }

        /// <summary>
        /// Gets the SC_OK.
        /// </summary>
        /// <value>The SC_OK.</value>
        public static string SC_OK
        {
            get
            {
                return LanguageResourceManager.GetString("SC_OK");
            }
        }

        /// <summary>
        /// Gets the SHAREPOINT.
        /// </summary>
        /// <value>The SHAREPOINT.</value>
        public static string SHAREPOINT
        {
            get
            {
                return LanguageResourceManager.GetString("SHAREPOINT");
            }
        }

        /// <summary>
        /// Gets the TIME_PERIOD_COMPACT_FILTER.
        /// </summary>
        /// <value>The TIME_PERIOD_COMPACT_FILTER.</value>
        public static string TIME_PERIOD_COMPACT_FILTER
        {
            get
            {
                return LanguageResourceManager.GetString("TIME_PERIOD_COMPACT_FILTER");
            }
        }

        /// <summary>
        /// Gets the TIME_PERIOD_FILTER.
        /// </summary>
        /// <value>The TIME_PERIOD_FILTER.</value>
        public static string TIME_PERIOD_FILTER
        {
            get
            {
                return LanguageResourceManager.GetString("TIME_PERIOD_FILTER");
            }
        }
        #endregion
    }
}

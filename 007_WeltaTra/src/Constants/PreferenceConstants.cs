/*
 * Key strings for stored settings, grouped by area: general app state, document destinations,
 * business card destinations, AI options, ID card handling, printing and age flags, retention,
 * notification rules, ID protection and the admin console. Every value starts with pref_, and code
 * that reads a setting must use the same constant as the code that writes it, since the string
 * itself is the lookup key. Several destination groups repeat one set of suffixes (email, data,
 * folder, file save path, ofas, odf, slf, zapier url), each with its own area infix so
 * destinations keep separate entries.
 */
using System;

namespace WeltaTra.Constants
{
    public class PreferenceConstants
    {
        //Base UI
        public const String PREF_CHECK_VERSION_STATUS = "pref_check_version_status";
        /// <summary>
        /// Changing any of these strings changes which stored entry is used, so values saved under
        /// the old string would no longer be read.
        /// </summary>
        public const String PREF_AUTO_SCAN_STATUS = "pref_auto_scan_status";
        public const String PREF_TOOL_TIPS_STATUS = "pref_tool_tips_status";
        public const String PREF_SELECTED_SCANNER = "pref_selected_scanner";
        public const String PREF_LANGUAGE = "pref_language";
        public const String PREF_IS_PRODUCT_REGISTERED = "pref_is_product_registered";
        public const String PREF_UPDATED_VERSION_PATH = "pref_updated_version_path";
        public const String PREF_AUTO_FINISH = "pref_auto_finish";
        public const String PREF_BIZ_INITIAL_LAUNCH = "pref_biz_initial_launch";
        public const String PREF_DESKTOP_SHORTCUT = "pref_desktop_shortcut";
        public const String PREF_LICENSE_KEY = "pref_license_key";

        //Documents for Microsoft(OneDrive / SharePoint) and Google(Drive)
        public const String PREF_PROFILE_ID = "pref_profile_id";
        /// <summary>
        /// Because the OneDrive, SharePoint and Drive destinations share this key and
        /// PREF_PROFILE_ID, a value written while setting up one of them is the value the others
        /// read.
        /// </summary>
        public const String PREF_FILE_NAME = "pref_file_name";

        //Documents for Local
        public const String PREF_DOC_LOCAL_FILE_SAVE_PATH = "pref_doc_local_file_save_path";
        /// <summary>
        /// Local documents have only the save path, ofas and odf keys, with no account, folder or
        /// slf entry.
        /// </summary>
        public const String PREF_DOC_LOCAL_FILE_OFAS = "pref_doc_local_file_ofas";
        public const String PREF_DOC_LOCAL_FILE_ODF = "pref_doc_local_file_odf";

        //Documents for Google(Drive)
        public const String PREF_DOC_GOOGLE_EMAIL = "pref_doc_google_email";
        /// <summary>
        /// The Google Drive group sets the full pattern that OneDrive, Dropbox and SharePoint
        /// repeat: account email, data, folder, save path, three flags and a zapier url.
        /// </summary>
        public const String PREF_DOC_GOOGLE_DATA = "pref_doc_google_data";
        public const String PREF_DOC_GOOGLE_FOLDER = "pref_doc_google_folder";
        public const String PREF_DOC_GOOGLE_FILE_SAVE_PATH = "pref_doc_google_file_save_path";
        public const String PREF_DOC_GOOGLE_OFAS = "pref_doc_google_ofas";
        public const String PREF_DOC_GOOGLE_ODF = "pref_doc_google_ods";
        public const String PREF_DOC_GOOGLE_SLF = "pref_doc_google_slf";
        /// <summary>
        /// Each cloud group has its own zapier url key, separate from PREF_BIZ_ZAPIER_URL and
        /// PREF_ID_ZAPIER_URL, so each destination can hold a different value.
        /// </summary>
        public const String PREF_DOC_GOOGLE_ZAPIER_URL = "pref_doc_google_zapier_url";

        //Documents for OneDrive
        public const String PREF_DOC_ONEDRIVE_EMAIL = "pref_doc_onedrive_email";
        public const String PREF_DOC_ONEDRIVE_DATA = "pref_doc_onedrive_data";
        public const String PREF_DOC_ONEDRIVE_FOLDER = "pref_doc_onedrive_folder";
        public const String PREF_DOC_ONEDRIVE_FILE_SAVE_PATH = "pref_doc_onedrive_file_save_path";
        public const String PREF_DOC_ONEDRIVE_OFAS = "pref_doc_onedrive_ofas";
        public const String PREF_DOC_ONEDRIVE_ODF = "pref_doc_onedrive_ods";
        public const String PREF_DOC_ONEDRIVE_SLF = "pref_doc_onedrive_slf";
        public const String PREF_DOC_ONEDRIVE_ZAPIER_URL = "pref_doc_onedrive_zapier_url";

        //Documents for Dropbox
        public const String PREF_DOC_DROPBOX_EMAIL = "pref_doc_dropbox_email";
        public const String PREF_DOC_DROPBOX_DATA = "pref_doc_dropbox_data";
        public const String PREF_DOC_DROPBOX_FOLDER = "pref_doc_dropbox_folder";
        public const String PREF_DOC_DROPBOX_FILE_SAVE_PATH = "pref_doc_dropbox_file_save_path";
        public const String PREF_DOC_DROPBOX_OFAS = "pref_doc_dropbox_ofas";
        public const String PREF_DOC_DROPBOX_ODF = "pref_doc_dropbox_ods";
        public const String PREF_DOC_DROPBOX_SLF = "pref_doc_dropbox_slf";
        public const String PREF_DOC_DROPBOX_ZAPIER_URL = "pref_doc_dropbox_zapier_url";

        //Documents for SharePoint
        public const String PREF_DOC_SHAREPOINT_EMAIL = "pref_doc_sharepoint_email";
        public const String PREF_DOC_SHAREPOINT_DATA = "pref_doc_sharepoint_data";
        /// <summary>
        /// Among the document groups, only SharePoint has a site id key, matching the sites/
        /// segment that SharePointConstants puts before a drive path.
        /// </summary>
        public const String PREF_DOC_SHAREPOINT_SITE_ID = "pref_doc_sharepoint_site_id";
        public const String PREF_DOC_SHAREPOINT_FOLDER = "pref_doc_sharepoint_folder";
        public const String PREF_DOC_SHAREPOINT_FILE_SAVE_PATH = "pref_doc_sharepoint_file_save_path";
        public const String PREF_DOC_SHAREPOINT_OFAS = "pref_doc_sharepoint_ofas";
        public const String PREF_DOC_SHAREPOINT_ODF = "pref_doc_sharepoint_ods";
        public const String PREF_DOC_SHAREPOINT_SLF = "pref_doc_sharepoint_slf";
        public const String PREF_DOC_SHAREPOINT_ZAPIER_URL = "pref_doc_sharepoint_zapier_url";

        //Documents for iCloud Drive
        public const String PREF_DOC_ICLOUD_EMAIL = "pref_doc_icloud_email";
        /// <summary>
        /// iCloud keeps email, data, save path and the three flags, with no folder or zapier url
        /// key.
        /// </summary>
        public const String PREF_DOC_ICLOUD_DATA = "pref_doc_icloud_data";
        public const String PREF_DOC_ICLOUD_FILE_SAVE_PATH = "pref_doc_icloud_file_save_path";
        public const String PREF_DOC_ICLOUD_OFAS = "pref_doc_icloud_ofas";
        public const String PREF_DOC_ICLOUD_ODF = "pref_doc_icloud_ods";
        public const String PREF_DOC_ICLOUD_SLF = "pref_doc_icloud_slf";

        //Documents for Email
        public const String PREF_DOC_EMAIL_FILE_SAVE_PATH = "pref_doc_email_file_save_path";
        /// <summary>
        /// Email documents keep a save path and two flags only.
        /// </summary>
        public const String PREF_DOC_EMAIL_OFAS = "pref_doc_email_ofas";
        public const String PREF_DOC_EMAIL_ODF = "pref_doc_email_ods";

        //Documents for Preview
        public const String PREF_SHOW_DOCUMENT_PREVIEW = "pref_show_document_preview";

        //Business Cards for Contacts
        public const String PREF_BIZ_CONTACTS_SAVE_PATH = "pref_biz_contacts_save_path";
        /// <summary>
        /// Contacts has no account keys, only a save path and the three flags.
        /// </summary>
        public const String PREF_BIZ_CONTACTS_OFAS = "pref_biz_contacts_ofas";
        public const String PREF_BIZ_CONTACTS_ODF = "pref_biz_contacts_odf";
        public const String PREF_BIZ_CONTACTS_SLF = "pref_biz_contacts_slf";

        //Business Cards for Outlook
        public const String PREF_BIZ_OUTLOOK_EMAIL = "pref_biz_outlook_email";
        /// <summary>
        /// Outlook and the Microsoft (Outlook.com) group further down use different infixes, so
        /// their account, folder and flag entries are stored apart.
        /// </summary>
        public const String PREF_BIZ_OUTLOOK_DATA = "pref_biz_outlook_data";
        public const String PREF_BIZ_OUTLOOK_FOLDER = "pref_biz_outlook_folder";
        public const String PREF_BIZ_OUTLOOK_FILE_SAVE_PATH = "pref_biz_outlook_file_save_path";
        public const String PREF_BIZ_OUTLOOK_OFAS = "pref_biz_outlook_ofas";
        public const String PREF_BIZ_OUTLOOK_ODF = "pref_biz_outlook_ods";
        public const String PREF_BIZ_OUTLOOK_SLF = "pref_biz_outlook_slf";

        //Business Cards for CSV
        public const String PREF_BIZ_CSV_FILE_SAVE_PATH = "pref_biz_csv_file_save_path";
        /// <summary>
        /// CSV output keeps a second path for card images beside the file path; the ID card CSV
        /// keys below use the same pair.
        /// </summary>
        public const String PREF_BIZ_CSV_FILE_IMAGE_PATH = "pref_biz_csv_file_image_path";
        public const String PREF_BIZ_CSV_OFAS = "pref_biz_csv_ofas";
        public const String PREF_BIZ_CSV_ODF = "pref_biz_csv_ods";
        public const String PREF_BIZ_CSV_SLF = "pref_biz_csv_slf";

        //Business Cards for Salesforce
        public const String PREF_BIZ_SALESFORCE_EMAIL = "pref_biz_salesforce_email";
        /// <summary>
        /// The Salesforce, Microsoft and Google business card groups follow the Outlook layout:
        /// email, data, folder, save path and three flags, without a zapier url.
        /// </summary>
        public const String PREF_BIZ_SALESFORCE_DATA = "pref_biz_salesforce_data";
        public const String PREF_BIZ_SALESFORCE_FOLDER = "pref_biz_salesforce_folder";
        public const String PREF_BIZ_SALESFORCE_FILE_SAVE_PATH = "pref_biz_salesforce_file_save_path";
        public const String PREF_BIZ_SALESFORCE_OFAS = "pref_biz_salesforce_ofas";
        public const String PREF_BIZ_SALESFORCE_ODF = "pref_biz_salesforce_ods";
        public const String PREF_BIZ_SALESFORCE_SLF = "pref_biz_salesforce_slf";

        //Business Cards for Microsoft(Outlook.com)
        public const String PREF_BIZ_MICROSOFT_EMAIL = "pref_biz_microsoft_email";
        public const String PREF_BIZ_MICROSOFT_DATA = "pref_biz_microsoft_data";
        public const String PREF_BIZ_MICROSOFT_FOLDER = "pref_biz_microsoft_folder";
        public const String PREF_BIZ_MICROSOFT_FILE_SAVE_PATH = "pref_biz_microsoft_file_save_path";
        public const String PREF_BIZ_MICROSOFT_OFAS = "pref_biz_microsoft_ofas";
        public const String PREF_BIZ_MICROSOFT_ODF = "pref_biz_microsoft_ods";
        public const String PREF_BIZ_MICROSOFT_SLF = "pref_biz_microsoft_slf";

        //Business Cards for Google
        public const String PREF_BIZ_GOOGLE_EMAIL = "pref_biz_google_email";
        public const String PREF_BIZ_GOOGLE_DATA = "pref_biz_google_data";
        public const String PREF_BIZ_GOOGLE_FOLDER = "pref_biz_google_folder";
        public const String PREF_BIZ_GOOGLE_FILE_SAVE_PATH = "pref_biz_google_file_save_path";
        public const String PREF_BIZ_GOOGLE_OFAS = "pref_biz_google_ofas";
        public const String PREF_BIZ_GOOGLE_ODF = "pref_biz_google_ods";
        public const String PREF_BIZ_GOOGLE_SLF = "pref_biz_google_slf";

        //Business Cards for Zapier
        public const String PREF_BIZ_ZAPIER_SAVE_PATH = "pref_biz_zapier_save_path";
        public const String PREF_BIZ_ZAPIER_OFAS = "pref_biz_zapier_ofas";
        public const String PREF_BIZ_ZAPIER_ODF = "pref_biz_zapier_odf";
        public const String PREF_BIZ_ZAPIER_SLF = "pref_biz_zapier_slf";
        /// <summary>
        /// Zapier url for business cards; the document groups and ID cards each have their own url
        /// key.
        /// </summary>
        public const String PREF_BIZ_ZAPIER_URL = "pref_biz_zapier_url";

        //AI
        public const String PREF_AI_POWERED_CARD_READING_ENABLED = "pref_ai_powered_card_reading_enabled";
        public const String PREF_AI_GPU_ACCELERATION_ENABLED = "pref_ai_gpu_acceleration_enabled";
        /// <summary>
        /// GPU acceleration on or off and the acceleration type are separate keys, so each is read
        /// and written on its own.
        /// </summary>
        public const String PREF_AI_GPU_ACCELERATION_TYPE = "pref_ai_gpu_acceleration_type";
        /// <summary>
        /// Two folder keys, one for the BCS model and one for the LLM GPU files.
        /// </summary>
        public const String PREF_BCS_MODEL_FOLDER = "pref_bcs_model_folder";
        public const String PREF_LLM_GPU_FOLDER = "pref_llm_gpu_folder";

        //ID Card
        public const String PREF_ID_NAME_FORMAT = "pref_id_name_format";
        public const String PREF_ID_DISPLAY_AFTER_SCAN = "pref_id_display_after_scan";
        public const String PREF_ID_CARD_DATA = "pref_id_card_data";
        public const String PREF_ID_CREATION_FROM_BARCODE_SCANNER = "pref_id_creation_from_barcode_scanner";
        public const String PREF_ID_DO_NOT_RETAIL_DATA = "pref_id_do_not_retail_data";
        public const String PREF_ID_REQUIRE_ID_MATCH = "pref_id_require_id_match";
        public const String PREF_ID_LOCAL_SAVE_PATH = "pref_id_local_save_path";
        public const String PREF_ID_CSV_FILE_SAVE_PATH = "pref_id_csv_file_save_path";
        public const String PREF_ID_CSV_FILE_IMAGE_PATH = "pref_id_csv_file_image_path";
        public const String PREF_ID_ZAPIER_SAVE_PATH = "pref_id_zapier_save_path";
        /// <summary>
        /// The ID card Zapier keys mirror the business card ones, a save path and a url, but
        /// without the flag keys.
        /// </summary>
        public const String PREF_ID_ZAPIER_URL = "pref_id_zapier_url";

        // ID Card Print
        public const String PREF_ID_PRINT_ENABLED = "pref_id_print_enabled";
        public const String PREF_ID_PRINT_PRINTER_NAME = "pref_id_print_printer_name";
        public const String PREF_ID_PRINT_TEMPLATE_ID = "pref_id_print_template_id";
        public const String PREF_ID_PRINT_COPIES = "pref_id_print_copies";
        public const String PREF_ID_PRINT_AFTER_SCAN_BEHAVIOR = "pref_id_print_after_scan_behavior";
        public const String PREF_ID_PRINT_MEDIA_TYPE = "pref_id_print_media_type";
        // Age flagging for ID card print
        public const String PREF_ID_PRINT_AGE_FLAG_ENABLED = "pref_id_print_age_flag_enabled";
        /// <summary>
        /// The key name marks its value as JSON text, so the whole age rule set is read and written
        /// as one entry, while PREF_ID_PRINT_AGE_FLAG_ENABLED is a separate switch.
        /// </summary>
        public const String PREF_ID_PRINT_AGE_RULES_JSON = "pref_id_print_age_rules_json";
        // Label counts
        public const String PREF_ID_PRINT_LABELS_LOADED = "pref_id_print_labels_loaded";
        /// <summary>
        /// Labels loaded and labels remaining are separate entries, so a count kept in both must be
        /// updated in both.
        /// </summary>
        public const String PREF_ID_PRINT_LABELS_REMAINING = "pref_id_print_labels_remaining";

        //Data Retention Period - General
        public const String PREF_DATA_RETENTION_PERIOD = "pref_data_retention_period";

        //Age Requirement - General
        public const String PREF_AGE_REQUIREMENT = "pref_age_requirement";

        //Data Retention Period-ID Card
        public const String PREF_ID_DATA_RETENTION_OPERATOR = "pref_id_data_retention_operator";
        /// <summary>
        /// Operator and station name sit under their own keys, apart from the general retention
        /// period key above.
        /// </summary>
        public const String PREF_ID_DATA_RETENTION_STATION_NAME = "pref_id_data_retention_station_name";

        //Notification Rules
        public const String PREF_NOTIFICATION_RULES = "pref_Notification_rules";

        // ID Protection Password
        public const String PREF_IDPROTECTION_PASSWORD = "pref_idprotection_password";
        /// <summary>
        /// The password and its enabled flag are separate entries; clearing one does not touch the
        /// other.
        /// </summary>
        public const String PREF_IDPROTECTION_PASSWORD_ENABLED = "pref_idprotection_password_enabled";

        //Admin Console
        public const String PREF_ZOHO_TOKEN_INFO = "pref_zoho_token_info";
        /// <summary>
        /// Admin console keys for token info, analytics data, the analytics date and an enable
        /// flag, each its own entry.
        /// </summary>
        public const String PREF_ZOHO_ANALYTICS_DATA = "pref_zoho_analytics_data";
        public const String PREF_ZOHO_ANALYTICS_DATE = "pref_zoho_analytics_date";
        public const String PREF_ZOHO_ANALYTICS_ENABLE = "pref_zoho_analytics_enable";
    }
}

/*
 * Builds a settings popup for one business destination and one profile. The constructor hides a
 * few panels, stores the destination type and profile id, and calls ConfigureDestinationUi once.
 * That method sets localized texts and shows a default layout, then branches on the destination
 * type. Each branch hides unused sections and fills the path labels and two checkboxes from
 * per-profile settings, and for some types fills the account label from a system-wide setting.
 * ManageCredentialsLabelState then picks the credentials button text from the account label.
 * SaveWebhookSetting writes the webhook entry back to the profile, and only for one destination
 * type.
 */
using ZalteTor;
using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.Utilities;
using WeltaTra.Handlers;
using QualaNor;
using CommunityToolkit.Maui.Storage;
using System.Linq;

namespace WeltaTra.Views.Popups
{
    public partial class BusinessDestinationPopup : ContentView
    {
        #region Declarations and Constructor
        /// <summary>
        /// Resolved from the app's service container in the constructor, so every popup instance
        /// gets whatever that container returns for IFolderPicker.
        /// </summary>
        IFolderPicker folderPicker;
        /// <summary>
        /// Fixed at construction; it chooses the branch in ConfigureDestinationUi and decides
        /// whether SaveWebhookSetting writes anything.
        /// </summary>
        BusinessDestinationType destinationType;
        /// <summary>
        /// Passed to every GetProfileSettings and SetProfileSettings call, so paths and flags read
        /// or written here belong to this profile only; GetSystemSettings reads are not keyed by
        /// it.
        /// </summary>
        int profileId = 0;

        /// <summary>
        /// Stores its arguments before ConfigureDestinationUi runs, because that method reads both
        /// fields; the popup is fully populated once construction returns.
        /// </summary>
        public BusinessDestinationPopup(BusinessDestinationType businessDestinationType, int profileId)
        {
            // Must run before any named control is touched, because it creates the XAML elements
            // the rest of the constructor uses.
            InitializeComponent();

            // These three stay hidden for every destination type, since no branch of
            // ConfigureDestinationUi shows them again.
            optionThreeCheckBox.IsVisible = false;
            extraLabel.IsVisible = false;
            actionStack.IsVisible = false;

            destinationType = businessDestinationType;
            this.profileId = profileId;
            folderPicker = App.GetService<IFolderPicker>();

            // Reads destinationType and profileId, so it has to come after the two assignments
            // above.
            ConfigureDestinationUi();
            // Added with +=, so UpdateStatusDisplay runs each time the shared action is raised,
            // next to any other subscribers of that singleton.
            ActionSingleton.Instance.UpdateCloudInformatonAction += UpdateStatusDisplay;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Fills the popup in two passes: common texts and a default visible layout first, then
        /// per-type overrides, then the credentials caption. A type with no case keeps the defaults
        /// and the XAML values of labels and checkboxes.
        /// </summary>
        void ConfigureDestinationUi()
        {
            settingsTitleLabel.Text = LanguageResourceManager.LBL_SETTINGS;
            // Each of these path and email captions is the localized label followed by the same
            // looked-up string.
            emailLabel.Text = LanguageResourceManager.LBL_EMAIL + StringResources.Lookup(50172);
            credentialsButton.Text = LanguageResourceManager.LBL_SET_CREDENTIALS;
            savePathLabel.Text = LanguageResourceManager.LBL_SELECT_SAVE_PATH + StringResources.Lookup(50172);
            browseFoldersButton.Text = LanguageResourceManager.LBL_FOLDERS;
            openAfterScanLabel.Text = LanguageResourceManager.LBL_OPEN_FILE_AFTER_SCANNING;
            openDestinationLabel.Text = LanguageResourceManager.LBL_OPEN_DESTINATION_FOLDER;
            imagePathLabel.Text = LanguageResourceManager.LBL_SELECT_IMAGE_PATH + StringResources.Lookup(50172);
            folderListButton.Text = LanguageResourceManager.LBL_FOLDERS;
            saveButton.Text = LanguageResourceManager.LBL_SAVE;

            // Default layout shown before the switch; branches only hide what they don't use. For
            // example, the local-device branch hides all three, while the category-selection
            // branches keep them visible.
            exportOptionsStack.IsVisible = true;
            configureButton.IsVisible = true;
            folderBorder.IsVisible = true;

            // Taps on the how-to label go to the shared link handler, which receives the tapped
            // view and event args.
            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += OpenLinkHandler.Instance.HandleTapped;
            howToUrlLabel.GestureRecognizers.Add(tapGestureRecognizer);

            // Hidden for every type here, because none of the branches below set them visible
            // again.
            linkBorder.IsVisible = false;
            secondaryStack.IsVisible = false;
            connectedPanel.IsVisible = false;

            switch (destinationType)
            {
                case BusinessDestinationType.MyContactsOnly:
                    scanToLabel.Text = string.Format(LanguageResourceManager.LBL_SCAN_TO, "local device");
                    exportOptionsStack.IsVisible = false;
                    configureButton.IsVisible = false;
                    folderBorder.IsVisible = false;
                    accountStack.IsVisible = false;
                    // Path fallback used in every branch: a null, empty or whitespace-only setting
                    // shows GlobalUtility.GetRootFolderPath(string.Empty) instead. A stored path
                    // of "   " therefore shows the root path.
                    string? profileFolderPath = DatabaseUtility.GetProfileSettings(SettingsKey.OutputFolderPath, profileId);
                    folderPathLabel.Text = string.IsNullOrWhiteSpace(profileFolderPath) ? GlobalUtility.GetRootFolderPath(string.Empty) : profileFolderPath;
                    // A missing flag is replaced by "False" before conversion, so a profile with
                    // no saved flag starts unchecked.
                    firstOptionCheckBox.IsChecked = GlobalUtility.StringToBool(DatabaseUtility.GetProfileSettings(SettingsKey.AutoOpenFileFlag, profileId) ?? "False", false);
                    secondOptionCheckBox.IsChecked = GlobalUtility.StringToBool(DatabaseUtility.GetProfileSettings(SettingsKey.AutoOpenFolderFlag, profileId) ?? "False", false);
                    break;
                case BusinessDestinationType.Outlook:
                    scanToLabel.Text = string.Format(LanguageResourceManager.LBL_SCAN_TO, "Outlook");
                    manageLinkedLabel.Text = string.Format(LanguageResourceManager.LBL_MANAGE_LINKED, "Outlook");
                    configureButton.Text = LanguageResourceManager.LBL_SELECT_OUTLOOK_FOLDER;
                    outlookStack.IsVisible = false;
                    linkGrid.IsVisible = false;
                    credentialsButton.IsVisible = false;
                    folderBorder.IsVisible = false;
                    accountStack.IsVisible = false;
                    configureButton.IsEnabled = true;
                    // The account label comes from a system-wide setting, so it is shared by all
                    // profiles. A null setting becomes "", which later makes the credentials
                    // button read as the set action.
                    accountLabel.Text = DatabaseUtility.GetSystemSettings(SettingsKey.Outlook_SelectedFolder) ?? "";
                    // Reads the same profile key twice, once to test it and once to show it. Both
                    // reads must use the same key or the label may show a different setting than
                    // the one tested.
                    folderPathLabel.Text = string.IsNullOrWhiteSpace(DatabaseUtility.GetProfileSettings(SettingsKey.AppCreatedImageFolderPath, profileId)) ? GlobalUtility.GetRootFolderPath(string.Empty) : DatabaseUtility.GetProfileSettings(SettingsKey.AppCreatedImageFolderPath, profileId);
                    firstOptionCheckBox.IsChecked = GlobalUtility.StringToBool(DatabaseUtility.GetProfileSettings(SettingsKey.AppCreatedImageFileFlag, profileId) ?? "False", false);
                    secondOptionCheckBox.IsChecked = GlobalUtility.StringToBool(DatabaseUtility.GetProfileSettings(SettingsKey.AppCreatedImageFolderFlag, profileId) ?? "False", false);
                    break;
                case BusinessDestinationType.CSVExcel:
                    scanToLabel.Text = string.Format(LanguageResourceManager.LBL_SCAN_TO, "CSV/Excel");
                    exportOptionsStack.IsVisible = false;
                    configureButton.IsVisible = false;
                    folderBorder.IsVisible = false;
                    // Two outputs, two paths: the CSV folder goes to the main path label and the
                    // Excel folder to the secondary label. Each falls back to the root path on its
                    // own.
                    folderPathLabel.Text = string.IsNullOrWhiteSpace(DatabaseUtility.GetProfileSettings(SettingsKey.CSVSelectedFolderPath, profileId)) ? GlobalUtility.GetRootFolderPath(string.Empty) : DatabaseUtility.GetProfileSettings(SettingsKey.CSVSelectedFolderPath, profileId);
                    secondaryPathLabel.Text = string.IsNullOrWhiteSpace(DatabaseUtility.GetProfileSettings(SettingsKey.ExcelSelectedFolderPath, profileId)) ? GlobalUtility.GetRootFolderPath(string.Empty) : DatabaseUtility.GetProfileSettings(SettingsKey.ExcelSelectedFolderPath, profileId);
                    firstOptionCheckBox.IsChecked = GlobalUtility.StringToBool(DatabaseUtility.GetProfileSettings(SettingsKey.CSVExcelAutoOpenFileFlag, profileId) ?? "False", false);
                    secondOptionCheckBox.IsChecked = GlobalUtility.StringToBool(DatabaseUtility.GetProfileSettings(SettingsKey.CSVExcelAutoOpenFolderFlag, profileId) ?? "False", false);
                    break;
                case BusinessDestinationType.Salesforce:
                    scanToLabel.Text = string.Format(LanguageResourceManager.LBL_SCAN_TO, "Salesforce");
                    manageLinkedLabel.Text = string.Format(LanguageResourceManager.LBL_MANAGE_LINKED, "Salesforce");
                    configureButton.IsVisible = false;
                    accountStack.IsVisible = false;
                    // Only the account label is filled from system settings here; the path and
                    // flags still come from this profile.
                    accountLabel.Text = DatabaseUtility.GetSystemSettings(SettingsKey.Salesforce_InstanceUrl) ?? "";
                    folderPathLabel.Text = string.IsNullOrWhiteSpace(DatabaseUtility.GetProfileSettings(SettingsKey.SF_SelectedFolderPath, profileId)) ? GlobalUtility.GetRootFolderPath(string.Empty) : DatabaseUtility.GetProfileSettings(SettingsKey.SF_SelectedFolderPath, profileId);
                    firstOptionCheckBox.IsChecked = GlobalUtility.StringToBool(DatabaseUtility.GetProfileSettings(SettingsKey.SF_AutoOpenFileFlag, profileId) ?? "False", false);
                    secondOptionCheckBox.IsChecked = GlobalUtility.StringToBool(DatabaseUtility.GetProfileSettings(SettingsKey.SF_AutoOpenFolderFlag, profileId) ?? "False", false);
                    break;
                case BusinessDestinationType.Microsoft:
                    scanToLabel.Text = string.Format(LanguageResourceManager.LBL_SCAN_TO, "Microsoft");
                    manageLinkedLabel.Text = string.Format(LanguageResourceManager.LBL_MANAGE_LINKED, "Microsoft");
                    configureButton.Text = LanguageResourceManager.LBL_SELECT_CATEGORY;
                    accountStack.IsVisible = false;

                    // The configure button is enabled only when the stored categories are not
                    // blank. Otherwise it keeps its XAML state, unlike the branch above that
                    // enables it unconditionally.
                    string? microsoftEnabledCategories = DatabaseUtility.GetSystemSettings(SettingsKey.Microsoft_EnabledCategories);
                    accountLabel.Text = microsoftEnabledCategories ?? "";
                    if (!string.IsNullOrWhiteSpace(microsoftEnabledCategories))
                        configureButton.IsEnabled = true;

                    folderPathLabel.Text = string.IsNullOrWhiteSpace(DatabaseUtility.GetProfileSettings(SettingsKey.Microsoft_EnabledOptions_OutputFolderPath, profileId)) ? GlobalUtility.GetRootFolderPath(string.Empty) : DatabaseUtility.GetProfileSettings(SettingsKey.Microsoft_EnabledOptions_OutputFolderPath, profileId);
                    firstOptionCheckBox.IsChecked = GlobalUtility.StringToBool(DatabaseUtility.GetProfileSettings(SettingsKey.Microsoft_EnabledOptions_AutoOpenFileFlag, profileId) ?? "False", false);
                    secondOptionCheckBox.IsChecked = GlobalUtility.StringToBool(DatabaseUtility.GetProfileSettings(SettingsKey.Microsoft_EnabledOptions_AutoOpenFolderFlag, profileId) ?? "False", false);
                    break;
                case BusinessDestinationType.Google:
                    scanToLabel.Text = string.Format(LanguageResourceManager.LBL_SCAN_TO, "Google");
                    manageLinkedLabel.Text = string.Format(LanguageResourceManager.LBL_MANAGE_LINKED, "Google");
                    configureButton.Text = LanguageResourceManager.LBL_SELECT_LABEL;
                    accountStack.IsVisible = false;

                    // Same rule as the other category branch: blank categories leave the configure
                    // button as designed, and non-blank ones enable it and also make the
                    // credentials caption read as reset.
                    string? googleEnabledCategories = DatabaseUtility.GetSystemSettings(SettingsKey.Google_EnabledCategories);
                    accountLabel.Text = googleEnabledCategories ?? "";
                    if (!string.IsNullOrWhiteSpace(googleEnabledCategories))
                        configureButton.IsEnabled = true;

                    folderPathLabel.Text = string.IsNullOrWhiteSpace(DatabaseUtility.GetProfileSettings(SettingsKey.Google_EnabledOptions_FolderPath, profileId)) ? GlobalUtility.GetRootFolderPath(string.Empty) : DatabaseUtility.GetProfileSettings(SettingsKey.Google_EnabledOptions_FolderPath, profileId);
                    firstOptionCheckBox.IsChecked = GlobalUtility.StringToBool(DatabaseUtility.GetProfileSettings(SettingsKey.Google_EnabledOptions_AutoOpenFileFlag, profileId) ?? "False", false);
                    secondOptionCheckBox.IsChecked = GlobalUtility.StringToBool(DatabaseUtility.GetProfileSettings(SettingsKey.Google_EnabledOptions_AutoOpenFolderFlag, profileId) ?? "False", false);
                    break;
                case BusinessDestinationType.Zapier:
                    scanToLabel.Text = string.Format(LanguageResourceManager.LBL_SCAN_TO, "Zapier");
                    exportOptionsStack.IsVisible = false;
                    configureButton.IsVisible = false;
                    folderBorder.IsVisible = false;
                    accountStack.IsVisible = false;

                    folderPathLabel.Text = string.IsNullOrWhiteSpace(DatabaseUtility.GetProfileSettings(SettingsKey.Zapier_SelectedFolderPath, profileId)) ? GlobalUtility.GetRootFolderPath(string.Empty) : DatabaseUtility.GetProfileSettings(SettingsKey.Zapier_SelectedFolderPath, profileId);
                    firstOptionCheckBox.IsChecked = GlobalUtility.StringToBool(DatabaseUtility.GetProfileSettings(SettingsKey.Zapier_AutoOpenFileFlag, profileId) ?? "False", false);
                    secondOptionCheckBox.IsChecked = GlobalUtility.StringToBool(DatabaseUtility.GetProfileSettings(SettingsKey.Zapier_AutoOpenFolderFlag, profileId) ?? "False", false);

                    // The profile's webhook URL is passed to RefreshLabels as read, with no
                    // fallback value applied first.
                    string webHookUrl = DatabaseUtility.GetProfileSettings(SettingsKey.Zapier_WebHookURL, profileId);
                    RefreshLabels(webHookUrl);
                    break;
            }

            // Runs after the switch so it sees the account label text set by the chosen branch;
            // branches that never set it leave the XAML text in place.
            ManageCredentialsLabelState();
        }
        /// <summary>
        /// Shows the set-credentials caption when the account label is null or empty, and the reset
        /// caption otherwise. Because this check is not whitespace-based, a label of only spaces
        /// counts as present and shows reset.
        /// </summary>
        void ManageCredentialsLabelState()
        {
            if (string.IsNullOrEmpty(accountLabel.Text))
                credentialsButton.Text = LanguageResourceManager.LBL_SET_CREDENTIALS;
            else
                credentialsButton.Text = LanguageResourceManager.LBL_RESET_CREDENTIALS;
        }
        #endregion

        #region Integrations
        /// <summary>
        /// Does nothing unless the popup was built for the webhook destination. When enabled it
        /// stores the entry's current text for this profile; when disabled it stores an empty
        /// string, which RefreshLabels receives the next time the popup is configured.
        /// </summary>
        private void SaveWebhookSetting(bool enabled)
        {
            if (destinationType == BusinessDestinationType.Zapier)
            {
                if (enabled)
                    DatabaseUtility.SetProfileSettings(SettingsKey.Zapier_WebHookURL, destinationEntry.Text, profileId);
                else
                    DatabaseUtility.SetProfileSettings(SettingsKey.Zapier_WebHookURL, string.Empty, profileId);
            }
        }
        #endregion
    }
}

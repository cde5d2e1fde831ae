/*
 * Decides whether the destination popup's controls still match the settings saved for the current
 * profile, and applies credential strings that come back from a sign-in step. AreSettingsUnchanged
 * reads stored values with DatabaseUtility.GetProfileSettings for the selected destinationType and
 * profileId, turns flags into booleans and compares them with nameLabel and the primary, secondary
 * and tertiary check boxes. UpdateView writes a credential string into the shared popup controls
 * and persists it with DatabaseUtility.SetSystemSettings. Both methods depend on destinationType,
 * profileId and the named controls already being set before they are called.
 */
using WeltaTra.Constants;
using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.Utilities;
using QualaNor;

namespace WeltaTra.Views.Popups
{
    public partial class DocumentDestinationPopup : ContentView
    {
        #region Validators

        /// <summary>
        /// Returns true only when every control compared for the current destination equals its
        /// stored setting. Any destinationType value without a case below returns false.
        /// </summary>
        private bool AreSettingsUnchanged()
        {
            // Starts as false so that any path that does not reach a matching branch reports a
            // change.
            var canContinue = false;

            switch(destinationType)
            {
                case DocumentDestinationType.LocalFile:
                    {
                        // The stored local path is read for this profile only, keyed by profileId.
                        var localFilePath = DatabaseUtility.GetProfileSettings(
                            ConfigurationConstants.KEY_LOCALFILE_PROFILE_PATH, profileId);

                        // A null, empty or whitespace path is replaced by
                        // GlobalUtility.GetRootFolderPath(string.Empty). An untouched profile
                        // therefore counts as unchanged only if nameLabel shows that same root
                        // value.
                        var validatedLocalFilePath = string.IsNullOrWhiteSpace(localFilePath) ?
                            GlobalUtility.GetRootFolderPath(string.Empty) : localFilePath;

                        // The "0" fallback covers only a null result. An empty stored string is
                        // passed on to StringToBool as it is.
                        var overrideLocalFileString = DatabaseUtility.GetProfileSettings(
                                ConfigurationConstants.KEY_LOCALFILE_PROFILE_OVERRIDE_CURRENT_FILE, profileId) ?? "0";
                        var overrideLocalFile = GlobalUtility.StringToBool(overrideLocalFileString, false);

                        var idSubfolderString = DatabaseUtility.GetProfileSettings(
                                ConfigurationConstants.KEY_LOCALFILE_PROFILE_CREATE_SUBFOLDER_WITH_ID, profileId) ?? "0";
                        var idSubfolder = GlobalUtility.StringToBool(idSubfolderString, false);

                        // For a local file, the secondary box maps to the ID subfolder flag and
                        // the primary box to the override flag. The tertiary box is not compared.
                        // nameLabel.Text must be non-null because Equals is called on it.
                        // string.Equals is ordinal and case-sensitive, so "C:\Docs" against
                        // "C:\docs\" counts as a change.
                        if (secondaryCheckBox.IsChecked.Equals(idSubfolder) &&
                            nameLabel.Text.Equals(validatedLocalFilePath) &&
                            primaryCheckBox.IsChecked.Equals(overrideLocalFile))
                        {
                            canContinue = true;
                        }
                    }
                    break;
                // The cloud cases share one layout. The folder ID goes to nameLabel, the profile
                // naming flag to the primary box, the upload-filename flag to the secondary box
                // and a second naming key to the tertiary box.
                case DocumentDestinationType.GoogleDrive:
                    {
                        var googleDriveFolderId = DatabaseUtility.GetProfileSettings(
                            ConfigurationConstants.KEY_SETTINGS_GOOGLEDRIVE_PROFILE_FOLDERID, profileId);

                        // A blank folder ID falls back to the same root value used for local
                        // files, so the label must show that value when no folder was chosen.
                        var validatedGoogleDriveFolderId = string.IsNullOrWhiteSpace(googleDriveFolderId) ?
                            GlobalUtility.GetRootFolderPath(string.Empty) : googleDriveFolderId;

                        var googleDriveEnableDocNamingSettingString = DatabaseUtility.GetProfileSettings(
                            ConfigurationConstants.KEY_SETTINGS_GOOGLEDRIVE_PROFILE_ENABLE_NAMING, profileId) ?? "0";
                        var googleDriveEnableDocNamingSettings = 
                            GlobalUtility.StringToBool(googleDriveEnableDocNamingSettingString, false);

                        var uploadFilenameString = DatabaseUtility.GetProfileSettings(
                            ConfigurationConstants.KEY_SETTINGS_GOOGLEDRIVE_UPLOADFILENAME, profileId) ?? "0";
                        var uploadFilename = GlobalUtility.StringToBool(uploadFilenameString, false);

                        // This key differs from the profile naming key read above, and it feeds
                        // the tertiary box rather than the primary one.
                        var enableNaming = DatabaseUtility.GetProfileSettings(
                            ConfigurationConstants.KEY_SETTINGS_GOOGLEDRIVE_ENABLE_NAMING, profileId) ?? "0";
                        var enableNamingBool = GlobalUtility.StringToBool(enableNaming, false);

                        // All four comparisons must hold. One differing box, or a folder ID that
                        // differs in case, leaves canContinue false.
                        if (secondaryCheckBox.IsChecked.Equals(uploadFilename) &&
                            nameLabel.Text.Equals(validatedGoogleDriveFolderId) &&
                            primaryCheckBox.IsChecked.Equals(googleDriveEnableDocNamingSettings) &&
                            tertiaryCheckBox.IsChecked.Equals(enableNamingBool))
                        {
                            canContinue = true;
                        }
                    }
                    break;
                // This follows the Google Drive pattern but reads the ONEDRIVE keys. Its folder
                // value comes from the PROFILE_ID key rather than a FOLDERID key.
                case DocumentDestinationType.OneDrive:
                    {
                        var oneDriveFolderId = DatabaseUtility.GetProfileSettings(
                            ConfigurationConstants.KEY_SETTINGS_ONEDRIVE_PROFILE_ID, profileId);

                        var validatedOneDriveFolderId = string.IsNullOrWhiteSpace(oneDriveFolderId) ?
                            GlobalUtility.GetRootFolderPath(string.Empty) : oneDriveFolderId;

                        var oneDriveEnableDocNamingSettingString = DatabaseUtility.GetProfileSettings(
                                    ConfigurationConstants.KEY_SETTINGS_ONEDRIVE_PROFILE_ENABLE_NAMING, profileId) ?? "0";
                        var oneDriveEnableDocNamingSettings = GlobalUtility.StringToBool(oneDriveEnableDocNamingSettingString, false);

                        var uploadFilenameString = DatabaseUtility.GetProfileSettings(
                            ConfigurationConstants.KEY_SETTINGS_ONEDRIVE_UPLOADFILENAME, profileId) ?? "0";
                        var uploadFilename = GlobalUtility.StringToBool(uploadFilenameString, false);

                        var enableNaming = DatabaseUtility.GetProfileSettings(
                            ConfigurationConstants.KEY_SETTINGS_ONEDRIVE_ENABLE_NAMING, profileId) ?? "0";
                        var enableNamingBool = GlobalUtility.StringToBool(enableNaming, false);

                        if (secondaryCheckBox.IsChecked.Equals(uploadFilename) &&
                            nameLabel.Text.Equals(validatedOneDriveFolderId) &&
                            primaryCheckBox.IsChecked.Equals(oneDriveEnableDocNamingSettings) &&
                            tertiaryCheckBox.IsChecked.Equals(enableNamingBool))
                        {
                            canContinue = true;
                        }
                    }
                    break;
                // This follows the same four-control comparison, using the DROPBOX keys and its
                // FOLDERID key.
                case DocumentDestinationType.Dropbox:
                    {
                        var dropboxFolderId = DatabaseUtility.GetProfileSettings(
                            ConfigurationConstants.KEY_SETTINGS_DROPBOX_PROFILE_FOLDERID, profileId);

                        var validatedDropboxFolderId = string.IsNullOrWhiteSpace(dropboxFolderId) ?
                            GlobalUtility.GetRootFolderPath(string.Empty) : dropboxFolderId;

                        var dropboxEnableDocNamingSettingString = DatabaseUtility.GetProfileSettings(
                                    ConfigurationConstants.KEY_SETTINGS_DROPBOX_PROFILE_ENABLE_NAMING, profileId) ?? "0";
                        var dropboxEnableDocNamingSettings = GlobalUtility.StringToBool(dropboxEnableDocNamingSettingString, false);

                        var uploadFilenameString = DatabaseUtility.GetProfileSettings(
                            ConfigurationConstants.KEY_SETTINGS_DROPBOX_UPLOADFILENAME, profileId) ?? "0";
                        var uploadFilename = GlobalUtility.StringToBool(uploadFilenameString, false);

                        var enableNaming = DatabaseUtility.GetProfileSettings(
                            ConfigurationConstants.KEY_SETTINGS_DROPBOX_ENABLE_NAMING, profileId) ?? "0";
                        var enableNamingBool = GlobalUtility.StringToBool(enableNaming, false);

                        if (secondaryCheckBox.IsChecked.Equals(uploadFilename) &&
                            nameLabel.Text.Equals(validatedDropboxFolderId) &&
                            primaryCheckBox.IsChecked.Equals(dropboxEnableDocNamingSettings) &&
                            tertiaryCheckBox.IsChecked.Equals(enableNamingBool))
                        {
                            canContinue = true;
                        }
                    }
                    break;
                // SharePoint reads its folder value from the PROFILE_ID key, as OneDrive does.
                case DocumentDestinationType.SharePoint:
                    {
                        var sharePointFolderId = DatabaseUtility.GetProfileSettings(
                            ConfigurationConstants.KEY_SETTINGS_SHAREPOINT_PROFILE_ID, profileId);

                        var validatedSharePointFolderId = string.IsNullOrWhiteSpace(sharePointFolderId) ?
                            GlobalUtility.GetRootFolderPath(string.Empty) : sharePointFolderId;

                        var sharePointEnableDocNamingSettingString = DatabaseUtility.GetProfileSettings(
                                    ConfigurationConstants.KEY_SETTINGS_SHAREPOINT_PROFILE_ENABLE_NAMING, profileId) ?? "0";
                        var sharePointEnableDocNamingSettings = GlobalUtility.StringToBool(sharePointEnableDocNamingSettingString, false);

                        var uploadFilenameString = DatabaseUtility.GetProfileSettings(
                            ConfigurationConstants.KEY_SETTINGS_SHAREPOINT_UPLOADFILENAME, profileId) ?? "0";
                        var uploadFilename = GlobalUtility.StringToBool(uploadFilenameString, false);

                        var enableNaming = DatabaseUtility.GetProfileSettings(
                            ConfigurationConstants.KEY_SETTINGS_SHAREPOINT_ENABLE_NAMING, profileId) ?? "0";
                        var enableNamingBool = GlobalUtility.StringToBool(enableNaming, false);

                        if (secondaryCheckBox.IsChecked.Equals(uploadFilename) &&
                            nameLabel.Text.Equals(validatedSharePointFolderId) &&
                            primaryCheckBox.IsChecked.Equals(sharePointEnableDocNamingSettings) &&
                            tertiaryCheckBox.IsChecked.Equals(enableNamingBool))
                        {
                            canContinue = true;
                        }
                    }
                    break;
                // iCloud also reads its folder value from a PROFILE_ID key and compares the same
                // four controls.
                case DocumentDestinationType.ICloud:
                    {
                        var icloudFolderId = DatabaseUtility.GetProfileSettings(
                            ConfigurationConstants.KEY_SETTINGS_ICLOUD_PROFILE_ID, profileId);

                        var validatedIcloudFolderId = string.IsNullOrWhiteSpace(icloudFolderId) ?
                            GlobalUtility.GetRootFolderPath(string.Empty) : icloudFolderId;

                        var icloudEnableDocNamingSettingString = DatabaseUtility.GetProfileSettings(
                                    ConfigurationConstants.KEY_SETTINGS_ICLOUD_PROFILE_ENABLE_NAMING, profileId) ?? "0";
                        var icloudEnableDocNamingSettings = GlobalUtility.StringToBool(icloudEnableDocNamingSettingString, false);

                        var uploadFilenameString = DatabaseUtility.GetProfileSettings(
                            ConfigurationConstants.KEY_SETTINGS_ICLOUD_UPLOADFILENAME, profileId) ?? "0";
                        var uploadFilename = GlobalUtility.StringToBool(uploadFilenameString, false);

                        var enableNaming = DatabaseUtility.GetProfileSettings(
                            ConfigurationConstants.KEY_SETTINGS_ICLOUD_ENABLE_NAMING, profileId) ?? "0";
                        var enableNamingBool = GlobalUtility.StringToBool(enableNaming, false);

                        if (secondaryCheckBox.IsChecked.Equals(uploadFilename) &&
                            nameLabel.Text.Equals(validatedIcloudFolderId) &&
                            primaryCheckBox.IsChecked.Equals(icloudEnableDocNamingSettings) &&
                            tertiaryCheckBox.IsChecked.Equals(enableNamingBool))
                        {
                            canContinue = true;
                        }
                    }
                    break;
                // Email compares three controls like the local file case, and the tertiary box is
                // ignored. The secondary box here reflects the SMTP flag instead of an
                // upload-filename flag.
                case DocumentDestinationType.Email:
                    {
                        var emailConfigurationFolderId = DatabaseUtility.GetProfileSettings(
                            ConfigurationConstants.KEY_SETTINGS_EMAIL_CONFIGURATION_FOLDERID, profileId);

                        // A blank email folder ID falls back to the root value, the same as the
                        // other destinations.
                        var validatedEmailConfigurationFolderId = string.IsNullOrWhiteSpace(emailConfigurationFolderId) ?
                            GlobalUtility.GetRootFolderPath(string.Empty) : emailConfigurationFolderId;

                        var emailEnableDocNamingSettingString = DatabaseUtility.GetProfileSettings(
                                    ConfigurationConstants.KEY_SETTINGS_EMAIL_CONFIGURATION_ENABLE_NAMING, profileId) ?? "0";
                        var emailEnableDocNamingSettings = GlobalUtility.StringToBool(emailEnableDocNamingSettingString, false);

                        var useSMTPString = DatabaseUtility.GetProfileSettings(
                            ConfigurationConstants.KEY_SETTINGS_EMAIL_USESMTP, profileId) ?? "0";
                        var useSMTP = GlobalUtility.StringToBool(useSMTPString, false);

                        // If the SMTP flag is stored as "1" but the secondary box is unchecked,
                        // the first test fails and the method returns false.
                        if (secondaryCheckBox.IsChecked.Equals(useSMTP) &&
                            nameLabel.Text.Equals(validatedEmailConfigurationFolderId) &&
                            primaryCheckBox.IsChecked.Equals(emailEnableDocNamingSettings))
                        {
                            canContinue = true;
                        }
                    }
                    break;
            }

            // Because the result comes from a single variable, each case only has to set it to
            // true. No case ever sets it back to false.
            return canContinue;
        }

        #endregion

        #region Toggle/Reset Authentication

        /// <summary>
        /// Applies a credential string for the integer destination code in type. Codes 2 to 5 are
        /// handled, and any other code does nothing. In each handled case, a null, empty or
        /// whitespace string leaves the controls and the stored settings untouched.
        /// </summary>
        private void UpdateView(int type, string credentials)
        {
            switch(type)
            {
                // Code 2 stores the string under the Google Drive credentials key.
                case 2:
                    if (!string.IsNullOrWhiteSpace(credentials))
                    {
                        // The description label shows the raw credentials string as it was
                        // received.
                        destinationDescriptionLabel.Text = credentials;
                        // Cancel is enabled only after a non-blank credential has been applied.
                        cancelButton.IsEnabled = true;
                        // The button text switches to the reset label, so the same button now
                        // offers to reset the credentials.
                        credentialsButton.Text = LanguageResourceManager.LBL_RESET_CREDENTIALS;
                        // The string is written with SetSystemSettings, which takes no profileId,
                        // unlike the profile reads above. The controls are updated first, so if
                        // this write throws, the popup already shows credentials that were not
                        // saved.
                        DatabaseUtility.SetSystemSettings(ConfigurationConstants.KEY_SETTINGS_GOOGLEDRIVE_CREDENTIALS, credentials);
                    }                    
                    break;
                // Code 3 repeats the same steps for the OneDrive credentials key.
                case 3:
                    if (!string.IsNullOrWhiteSpace(credentials))
                    {
                        destinationDescriptionLabel.Text = credentials;
                        cancelButton.IsEnabled = true;
                        credentialsButton.Text = LanguageResourceManager.LBL_RESET_CREDENTIALS;
                        DatabaseUtility.SetSystemSettings(ConfigurationConstants.KEY_SETTINGS_ONEDRIVE_CREDENTIALS, credentials);
                    }                    
                    break;
                // Code 4 repeats the same steps for the Dropbox credentials key.
                case 4:
                    if (!string.IsNullOrWhiteSpace(credentials))
                    {
                        destinationDescriptionLabel.Text = credentials;
                        cancelButton.IsEnabled = true;
                        credentialsButton.Text = LanguageResourceManager.LBL_RESET_CREDENTIALS;
                        DatabaseUtility.SetSystemSettings(ConfigurationConstants.KEY_SETTINGS_DROPBOX_CREDENTIALS, credentials);
                    }                   
                    break;
                // Code 5 follows the same steps but stores the string under the email Outlook
                // status key rather than a credentials key.
                case 5:
                    if (!string.IsNullOrWhiteSpace(credentials))
                    {
                        destinationDescriptionLabel.Text = credentials;
                        cancelButton.IsEnabled = true;
                        credentialsButton.Text = LanguageResourceManager.LBL_RESET_CREDENTIALS;
                        // The value is saved as given, with no trimming, so surrounding whitespace
                        // in a non-blank string is kept.
                        DatabaseUtility.SetSystemSettings(
                        ConfigurationConstants.KEY_SETTINGS_EMAIL_OUTLOOK_STATUS, credentials);
                    }
                    // No default case exists, so an unexpected code falls out of the switch with
                    // no visible change and nothing stored.
                    break;
            }
        }

        #endregion
    }
}

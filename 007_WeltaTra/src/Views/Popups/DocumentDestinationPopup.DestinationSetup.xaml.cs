/*
 * Lays out the shared destination settings popup for one destination type and fills it from stored
 * settings. ApplyDestinationLayout reads the instance's destinationType and profileId fields. It
 * sets common texts, then picks per-type captions, hides controls, and loads folder paths and
 * checkbox states through DatabaseUtility. Cloud types also show the linked account email from
 * system settings. Their footer is then handed to ApplyZapierState, which switches between a
 * connected view and a connect form depending on whether a webhook URL is stored. The credentials
 * button caption is chosen last, from whatever text the description label ends up with.
 */
using WeltaTra.Constants;
using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.Utilities;
using WeltaTra.ViewModels;
using QualaNor;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Extensions;
using WeltaTra.Services;
using System.Linq;
using static WeltaTra.App;
using WeltaTra.BindingConverters;

namespace WeltaTra.Views.Popups;

/// <summary>
/// Document Destination popup to handle cloud storage navigation and destination browsing by using it's own workflow.
/// </summary>
public partial class DocumentDestinationPopup : ContentView
{
    #region UI functions

    /// <summary>
    /// Update the popup based on destination type.
    /// </summary>
    private void ApplyDestinationLayout()
    {
        //Hide busy indicator
        this.busyOverlay.IsVisible = false;
        // The indicator is both stopped and hidden, along with its overlay, so no part of the busy
        // state is left on screen once the layout is applied.
        this.busyIndicator.IsRunning = false;
        this.busyIndicator.IsVisible = false;

        //Set common texts
        this.titleLabel.Text = LanguageResourceManager.LBL_SETTINGS;
        // Placeholder description shared by all types; only the cloud branches overwrite it.
        // LocalFile, ICloud, Email and the default case keep this non-empty text, so the check at
        // the end of the method gives them the reset caption.
        this.destinationHintLabel.Text = LanguageResourceManager.LBL_EMAIL + StringResources.Lookup(58043);
        this.destinationDescriptionLabel.Text = LanguageResourceManager.LBL_EMAIL;
        this.credentialsButton.Text = LanguageResourceManager.LBL_SET_CREDENTIALS;
        this.optionsTitleLabel.Text = LanguageResourceManager.LBL_SELECT_SAVE_PATH + StringResources.Lookup(58043);
        this.connectButton.Text = LanguageResourceManager.LBL_FOLDERS;
        this.defaultLabel.Text = LanguageResourceManager.LBL_OPEN_FILE_AFTER_SCANNING;
        this.rememberLabel.Text = LanguageResourceManager.LBL_OPEN_DESTINATION_FOLDER;
        this.autoUploadLabel.Text = LanguageResourceManager.LBL_SAVE_LOCAL_FILE;
        // These common texts are set before the switch so any branch can still overwrite a caption
        // for its own type.
        this.retryButton.Text = LanguageResourceManager.LBL_SAVE;

        // Every tap on the account label is routed through OpenWebLink.
        TapGestureRecognizer tapAction = new TapGestureRecognizer();
        tapAction.Tapped += OpenWebLink;
        // The recognizer is added to accountLabel on each call; ApplyZapierState later puts the
        // help-link caption on that same label.
        this.accountLabel.GestureRecognizers.Add(tapAction);

        //Check destination type
        switch (this.destinationType)
        {
            // LocalFile hides the header, the browse button, the options area and the third
            // checkbox row, and shows only the folder path plus two checkboxes.
            case DocumentDestinationType.LocalFile:
                this.subtitleLabel.Text = string.Format(LanguageResourceManager.LBL_SCAN_TO, LanguageResourceManager.LBL_LOCAL_FILE);
                this.headerStack.IsVisible = false;
                this.cancelButton.IsVisible = false;
                this.optionsBorder.IsVisible = false;
                this.checkBoxRow.IsVisible = false;

                //Get profile settings
                string vendorOption = DatabaseUtility.GetProfileSettings(DocumentDestinationConstants.LOCAL_FILE_DESTINATION_FOLDER_PATH_PROFILE_KEY, this.profileId);

                //Show last selected value in view
                this.nameLabel.Text = string.IsNullOrWhiteSpace(vendorOption) ? GlobalUtility.GetRootFolderPath(string.Empty) : vendorOption;
                // A null setting, meaning nothing stored for this profile, is replaced by a
                // looked-up default string before conversion. An empty stored string is not
                // replaced, because ?? only catches null. The same pattern is used for every
                // checkbox in the method.
                this.primaryCheckBox.IsChecked = GlobalUtility.StringToBool(DatabaseUtility.GetProfileSettings(ProfileSettingsConstants.LOCAL_FILE_SHOW_SETTINGS_AFTER_SAVE_PROFILE_KEY, this.profileId) ?? StringResources.Lookup(58111), false);
                this.secondaryCheckBox.IsChecked = GlobalUtility.StringToBool(DatabaseUtility.GetProfileSettings(ProfileSettingsConstants.LOCAL_FILE_OPEN_FILE_AFTER_SCANNING_PROFILE_KEY, this.profileId) ?? StringResources.Lookup(58111), false);

                //Hide footer options
                this.footerBorder.IsVisible = false;
                // Non-cloud types hide all three footer containers directly, without
                // ApplyZapierState, so no webhook section appears for them.
                this.accountStack.IsVisible = false;
                this.footerStack.IsVisible = false;
                break;
            // Google Drive is the only cloud branch that hides the browse button and the options
            // area.
            case DocumentDestinationType.GoogleDrive:
                //Show popup title and set up values
                this.subtitleLabel.Text = string.Format(LanguageResourceManager.LBL_SCAN_TO, LanguageResourceManager.LBL_GOOGLE_DRIVE);
                this.destinationNameLabel.Text = string.Format(LanguageResourceManager.LBL_MANAGE_LINKED, LanguageResourceManager.LBL_GOOGLE_DRIVE);
                this.cancelButton.Text = LanguageResourceManager.LBL_SELECT_GOOGLE_DRIVE_FOLDER;

                //Hide browse button and options
                cancelButton.IsVisible = false;
                optionsBorder.IsVisible = false;

                //Get the last selected cloud storage information
                string googleDriveObjectUserEmail = DatabaseUtility.GetSystemSettings(DestinationPopupConstants.GOOGLE_DRIVE_OBJECT_USER_EMAIL_SYSTEM_KEY) ?? "";
                this.destinationDescriptionLabel.Text = googleDriveObjectUserEmail;
                // The browse button is only ever enabled here, never disabled. With no stored
                // email it keeps whatever IsEnabled state it already had, and on Google Drive it
                // stays hidden either way.
                if(!string.IsNullOrWhiteSpace(googleDriveObjectUserEmail))
                    cancelButton.IsEnabled = true;

                //Get profile settings
                string googleDriveFolderPath = DatabaseUtility.GetProfileSettings(DocumentDestinationConstants.GOOGLE_DRIVE_FOLDER_PATH_PROFILE_KEY, this.profileId);

                //Show last selected value in view
                this.nameLabel.Text = string.IsNullOrWhiteSpace(googleDriveFolderPath) ? GlobalUtility.GetRootFolderPath(string.Empty) : googleDriveFolderPath;
                // The key for this first checkbox comes from a resource lookup, while the other
                // two checkbox keys are named constants; each cloud branch follows the same split.
                this.primaryCheckBox.IsChecked = GlobalUtility.StringToBool(DatabaseUtility.GetProfileSettings(StringResources.Lookup(57824), this.profileId) ?? StringResources.Lookup(58111), false);
                this.secondaryCheckBox.IsChecked = GlobalUtility.StringToBool(DatabaseUtility.GetProfileSettings(DocumentDestinationConstants.GOOGLE_DRIVE_PREVENT_FILE_OVERRIDING_PROFILE_KEY, this.profileId) ?? StringResources.Lookup(58111), false);
                this.tertiaryCheckBox.IsChecked = GlobalUtility.StringToBool(DatabaseUtility.GetProfileSettings(DocumentDestinationConstants.GOOGLE_DRIVE_OPEN_FILE_AFTER_SCANNING_PROFILE_KEY, this.profileId) ?? StringResources.Lookup(58111), false);

                //Get Email Recipients after scanning profile value
                string emailOption = DatabaseUtility.GetProfileSettings(DocumentDestinationConstants.GOOGLE_DRIVE_EMAIL_RECIPIENTS_PROFILE_KEY, this.profileId);
                // Whether the footer shows the connected view or the connect form depends on this
                // per-destination webhook setting. A null, empty or whitespace value leads to the
                // connect form.
                this.ApplyZapierState(emailOption);
                break;
            // OneDrive follows the Google Drive pattern, except that the browse button and the
            // options area stay visible.
            case DocumentDestinationType.OneDrive:
                //Show popup title and set up values
                this.subtitleLabel.Text = string.Format(LanguageResourceManager.LBL_SCAN_TO, LanguageResourceManager.LBL_ONE_DRIVE);
                this.destinationNameLabel.Text = string.Format(LanguageResourceManager.LBL_MANAGE_LINKED, LanguageResourceManager.LBL_ONE_DRIVE);
                this.cancelButton.Text = LanguageResourceManager.LBL_SELECT_ONEDRIVE_FOLDER;

                //Get the last selected cloud storage information
                string oneDriveObjectUserEmail = DatabaseUtility.GetSystemSettings(DestinationPopupConstants.ONEDRIVE_OBJECT_USER_EMAIL_SYSTEM_KEY) ?? "";
                // The stored email becomes the description text, so an empty value here makes the
                // closing check pick the set-credentials caption.
                this.destinationDescriptionLabel.Text = oneDriveObjectUserEmail;
                if (!string.IsNullOrWhiteSpace(oneDriveObjectUserEmail))
                    cancelButton.IsEnabled = true;

                //Get profile settings
                string oneDriveFolderPath = DatabaseUtility.GetProfileSettings(DocumentDestinationConstants.ONEDRIVE_FOLDER_PATH_PROFILE_KEY, this.profileId);

                //Show last selected value in view
                this.nameLabel.Text = string.IsNullOrWhiteSpace(oneDriveFolderPath) ? GlobalUtility.GetRootFolderPath(string.Empty) : oneDriveFolderPath;
                this.primaryCheckBox.IsChecked = GlobalUtility.StringToBool(DatabaseUtility.GetProfileSettings(StringResources.Lookup(57598), this.profileId) ?? StringResources.Lookup(58111), false);
                this.secondaryCheckBox.IsChecked = GlobalUtility.StringToBool(DatabaseUtility.GetProfileSettings(DocumentDestinationConstants.ONEDRIVE_PREVENT_FILE_OVERRIDING_PROFILE_KEY, this.profileId) ?? StringResources.Lookup(58111), false);
                this.tertiaryCheckBox.IsChecked = GlobalUtility.StringToBool(DatabaseUtility.GetProfileSettings(DocumentDestinationConstants.ONEDRIVE_OPEN_FILE_AFTER_SCANNING_PROFILE_KEY, this.profileId) ?? StringResources.Lookup(58111), false);

                //Get Email Recipients after scanning profile value
                string emailOption2 = DatabaseUtility.GetProfileSettings(DocumentDestinationConstants.ONEDRIVE_EMAIL_RECIPIENTS_PROFILE_KEY, this.profileId);
                // Each cloud type keeps its own email-recipients key, so the webhook state is
                // tracked per destination.
                this.ApplyZapierState(emailOption2);
                break;
            // Dropbox uses the same structure as OneDrive, with its own system and profile keys.
            case DocumentDestinationType.Dropbox:
                //Show popup title and set up values
                this.subtitleLabel.Text = string.Format(LanguageResourceManager.LBL_SCAN_TO, LanguageResourceManager.LBL_DROPBOX);
                this.destinationNameLabel.Text = string.Format(LanguageResourceManager.LBL_MANAGE_LINKED, LanguageResourceManager.LBL_DROPBOX);
                this.cancelButton.Text = LanguageResourceManager.LBL_SELECT_DROPBOX_FOLDER;

                //Get the last selected cloud storage information
                string dropBoxObjectUserEmail = DatabaseUtility.GetSystemSettings(DestinationPopupConstants.DROPBOX_OBJECT_USER_EMAIL_SYSTEM_KEY) ?? "";
                this.destinationDescriptionLabel.Text = dropBoxObjectUserEmail;
                // Only non-whitespace emails count as a linked account for enabling the browse
                // button.
                if (!string.IsNullOrWhiteSpace(dropBoxObjectUserEmail))
                    cancelButton.IsEnabled = true;

                //Get profile settings
                string dropboxFolderPath = DatabaseUtility.GetProfileSettings(DocumentDestinationConstants.DROPBOX_FOLDER_PATH_PROFILE_KEY, this.profileId);

                //Show last selected value in view
                this.nameLabel.Text = string.IsNullOrWhiteSpace(dropboxFolderPath) ? GlobalUtility.GetRootFolderPath(string.Empty) : dropboxFolderPath;
                this.primaryCheckBox.IsChecked = GlobalUtility.StringToBool(DatabaseUtility.GetProfileSettings(StringResources.Lookup(58892), this.profileId) ?? StringResources.Lookup(58111), false);
                this.secondaryCheckBox.IsChecked = GlobalUtility.StringToBool(DatabaseUtility.GetProfileSettings(DocumentDestinationConstants.DROPBOX_PREVENT_FILE_OVERRIDING_PROFILE_KEY, this.profileId) ?? StringResources.Lookup(58111), false);
                this.tertiaryCheckBox.IsChecked = GlobalUtility.StringToBool(DatabaseUtility.GetProfileSettings(DocumentDestinationConstants.DROPBOX_OPEN_FILE_AFTER_SCANNING_PROFILE_KEY, this.profileId) ?? StringResources.Lookup(58111), false);

                //Get Email Recipients after scanning profile value
                string emailOption3 = DatabaseUtility.GetProfileSettings(DocumentDestinationConstants.DROPBOX_EMAIL_RECIPIENTS_PROFILE_KEY, this.profileId);
                this.ApplyZapierState(emailOption3);
                break;
            // SharePoint also mirrors OneDrive, reading the email and settings under its own keys.
            case DocumentDestinationType.SharePoint:
                //Show popup title and set up values
                this.subtitleLabel.Text = string.Format(LanguageResourceManager.LBL_SCAN_TO, LanguageResourceManager.LBL_SHAREPOINT);
                this.destinationNameLabel.Text = string.Format(LanguageResourceManager.LBL_MANAGE_LINKED, LanguageResourceManager.LBL_SHAREPOINT);
                this.cancelButton.Text = LanguageResourceManager.LBL_SELECT_SHAREPOINT_FOLDER;

                //Get the last selected cloud storage information
                string sharepointObjectUserEmail = DatabaseUtility.GetSystemSettings(DestinationPopupConstants.SP_OBJECT_USER_EMAIL_SYSTEM_KEY) ?? "";
                this.destinationDescriptionLabel.Text = sharepointObjectUserEmail;
                if (!string.IsNullOrWhiteSpace(sharepointObjectUserEmail))
                    cancelButton.IsEnabled = true;

                //Get profile settings
                string sharepointFolderPath = DatabaseUtility.GetProfileSettings(DocumentDestinationConstants.SP_FOLDER_PATH_PROFILE_KEY, this.profileId);

                //Show last selected value in view
                this.nameLabel.Text = string.IsNullOrWhiteSpace(sharepointFolderPath) ? GlobalUtility.GetRootFolderPath(string.Empty) : sharepointFolderPath;
                // If nothing is stored, the checkbox falls back to the lookup default, just like
                // in the other branches.
                this.primaryCheckBox.IsChecked = GlobalUtility.StringToBool(DatabaseUtility.GetProfileSettings(StringResources.Lookup(59089), this.profileId) ?? StringResources.Lookup(58111), false);
                this.secondaryCheckBox.IsChecked = GlobalUtility.StringToBool(DatabaseUtility.GetProfileSettings(DocumentDestinationConstants.SP_PREVENT_FILE_OVERRIDING_PROFILE_KEY, this.profileId) ?? StringResources.Lookup(58111), false);
                this.tertiaryCheckBox.IsChecked = GlobalUtility.StringToBool(DatabaseUtility.GetProfileSettings(DocumentDestinationConstants.SP_OPEN_FILE_AFTER_SCANNING_PROFILE_KEY, this.profileId) ?? StringResources.Lookup(58111), false);

                //Get Email Recipients after scanning profile value
                string emailOption4 = DatabaseUtility.GetProfileSettings(DocumentDestinationConstants.SP_EMAIL_RECIPIENTS_PROFILE_KEY, this.profileId);
                // Called last in the branch so the footer visibility it sets is the final state
                // for SharePoint.
                this.ApplyZapierState(emailOption4);
                break;
            // iCloud hides the header, the browse button and the options area like LocalFile does.
            // Unlike LocalFile it keeps the checkbox row and fills all three checkboxes.
            case DocumentDestinationType.ICloud:
                //Show popup title and set up values
                subtitleLabel.Text = string.Format(LanguageResourceManager.LBL_SCAN_TO, LanguageResourceManager.LBL_ICLOUD);
                headerStack.IsVisible = false;
                cancelButton.IsVisible = false;
                optionsBorder.IsVisible = false;

                //Get profile settings
                string icloudFolderPath = DatabaseUtility.GetProfileSettings(DocumentDestinationConstants.ICLOUD_FOLDER_PATH_PROFILE_KEY, this.profileId);

                //Show last selected value in view
                this.nameLabel.Text = string.IsNullOrWhiteSpace(icloudFolderPath) ? GlobalUtility.GetRootFolderPath(string.Empty) : icloudFolderPath;
                this.primaryCheckBox.IsChecked = GlobalUtility.StringToBool(DatabaseUtility.GetProfileSettings(StringResources.Lookup(58842), this.profileId) ?? StringResources.Lookup(58111), false);
                this.secondaryCheckBox.IsChecked = GlobalUtility.StringToBool(DatabaseUtility.GetProfileSettings(DocumentDestinationConstants.ICLOUD_PREVENT_FILE_OVERRIDING_PROFILE_KEY, this.profileId) ?? StringResources.Lookup(58111), false);
                this.tertiaryCheckBox.IsChecked = GlobalUtility.StringToBool(DatabaseUtility.GetProfileSettings(DocumentDestinationConstants.ICLOUD_OPEN_FILE_AFTER_SCANNING_PROFILE_KEY, this.profileId) ?? StringResources.Lookup(58111), false);

                //Hide footer options
                this.footerBorder.IsVisible = false;
                // iCloud has no account email, so the footer is hidden instead of going through
                // ApplyZapierState.
                this.accountStack.IsVisible = false;
                this.footerStack.IsVisible = false;
                break;
            // Email uses the LocalFile layout: header, browse button, options and third checkbox
            // row are hidden.
            case DocumentDestinationType.Email:
                this.subtitleLabel.Text = string.Format(LanguageResourceManager.LBL_SCAN_TO, LanguageResourceManager.LBL_EMAIL);
                this.headerStack.IsVisible = false;
                this.cancelButton.IsVisible = false;
                this.optionsBorder.IsVisible = false;
                this.checkBoxRow.IsVisible = false;

                //Get profile settings
                string emailFolderPath = DatabaseUtility.GetProfileSettings(DocumentDestinationConstants.EMAIL_FOLDER_PATH_PROFILE_KEY, this.profileId);

                //Show last selected value in view
                this.nameLabel.Text = string.IsNullOrWhiteSpace(emailFolderPath) ? GlobalUtility.GetRootFolderPath(string.Empty) : emailFolderPath;
                this.primaryCheckBox.IsChecked = GlobalUtility.StringToBool(DatabaseUtility.GetProfileSettings(DocumentDestinationConstants.EMAIL_SHOW_SETTINGS_AFTER_SAVE_PROFILE_KEY, this.profileId) ?? StringResources.Lookup(58111), false);
                // Only two checkboxes are loaded for Email; the third is left untouched because
                // its row is hidden.
                this.secondaryCheckBox.IsChecked = GlobalUtility.StringToBool(DatabaseUtility.GetProfileSettings(DocumentDestinationConstants.EMAIL_HIGH_RESOLUTION_IMAGES_PROFILE_KEY, this.profileId) ?? StringResources.Lookup(58111), false);

                //Hide footer options
                this.footerBorder.IsVisible = false;
                this.accountStack.IsVisible = false;
                this.footerStack.IsVisible = false;
                break;
            // An unmatched type changes nothing beyond the common texts, so the description label
            // keeps its placeholder text.
            default:
                break;
        }

        //Set credentials button text
        if (string.IsNullOrEmpty(this.destinationDescriptionLabel.Text))
        {
            // Reached only for cloud types whose stored email is empty, since every other path
            // leaves the description non-empty.
            this.credentialsButton.Text = LanguageResourceManager.LBL_SET_CREDENTIALS;
            // The early return takes the place of an else branch, so the reset caption below is
            // never applied on top of this one.
            return;
        }

        // Example: OneDrive with a stored email puts that email in the description, so this reset
        // caption is shown.
        this.credentialsButton.Text = LanguageResourceManager.LBL_RESET_CREDENTIALS;
    }

    /// <summary>
    /// Show the webhook integration state.
    /// </summary>
    /// <param name="webhookUrl">Webhook URL profile settings value</param>
    private void ApplyZapierState(string webhookUrl)
    {
        // Whitespace-only URLs are treated as not connected, the same way as null or empty values.
        if (!string.IsNullOrWhiteSpace(webhookUrl))
        {
            //Show connected state
            this.footerBorder.IsVisible = true;
            // In the connected view the account stack replaces the connect form; the two are never
            // visible at the same time here.
            this.accountStack.IsVisible = true;
            this.footerStack.IsVisible = false;
            this.accountNameLabel.Text = LanguageResourceManager.LBL_ZAPIER_INTEGRATION;
            // The looked-up prefix comes before the connected caption.
            this.accountEmailLabel.Text = StringResources.Lookup(59565) + LanguageResourceManager.LBL_CONNECTED;
            this.quotaLabel.Text = LanguageResourceManager.MSG_ZAPIER_CONNECTED_DOC;
            this.quotaValueLabel.Text = LanguageResourceManager.LBL_WEBHOOK_URL + StringResources.Lookup(60800);
            // The stored URL is shown in pathEntry so it can be tested or disconnected from the
            // connected view.
            this.pathEntry.Text = webhookUrl;
            this.signInButton.Text = LanguageResourceManager.LBL_TEST_CONNECTION;
            this.signOutButton.Text = LanguageResourceManager.LBL_DISCONNECT;

            // errorLabel gets the receive message followed by the service name, written as a
            // literal in each case.
            switch (this.destinationType)
            {
                case DocumentDestinationType.GoogleDrive:
                    errorLabel.Text = $"{LanguageResourceManager.MSG_ZAPIER_RECEIVE_DOC} Google Drive";
                    break;
                case DocumentDestinationType.OneDrive:
                    errorLabel.Text = $"{LanguageResourceManager.MSG_ZAPIER_RECEIVE_DOC} OneDrive";
                    break;
                case DocumentDestinationType.Dropbox:
                    errorLabel.Text = $"{LanguageResourceManager.MSG_ZAPIER_RECEIVE_DOC} Dropbox";
                    break;
                case DocumentDestinationType.SharePoint:
                    errorLabel.Text = $"{LanguageResourceManager.MSG_ZAPIER_RECEIVE_DOC} SharePoint";
                    break;
                // LocalFile, ICloud and Email fall through without touching errorLabel; in this
                // method's callers only the four cloud types reach this switch.
                default:
                    break;
            }

            // The success text is set in advance but kept hidden, ready to be shown later without
            // setting the text again.
            statusMessageLabel.Text = LanguageResourceManager.MSG_TEST_SUCCESS;
            statusMessageLabel.IsVisible = false;
        }
        else
        {
            //Show connect state
            this.footerBorder.IsVisible = true;
            // The connect form is the reverse of the connected view: footerStack is shown and
            // accountStack is hidden.
            this.accountStack.IsVisible = false;
            this.footerStack.IsVisible = true;
            // Clearing the entry stops a URL typed earlier from staying in the field when the
            // connect form is shown again.
            this.folderNameEntry.Text = string.Empty;
            this.folderLabel.Text = LanguageResourceManager.LBL_ZAPIER_INTEGRATION;
            this.folderValueLabel.Text = LanguageResourceManager.MSG_ZAPIER_DOC;
            this.folderHintLabel.Text = LanguageResourceManager.LBL_WEBHOOK_URL + StringResources.Lookup(60800);
            // The placeholder appears only while the entry is empty, which the clear above makes
            // sure of.
            this.folderNameEntry.Placeholder = LanguageResourceManager.LBL_PASTE_ZAPIER_URL;
            // This label is the one wired to the link tap handler, so tapping it goes through
            // OpenWebLink.
            this.accountLabel.Text = LanguageResourceManager.LBL_HOW_ZAPIER_URL;
            this.browseButton.Text = LanguageResourceManager.LBL_CONNECT_ZAPIER;
            // The status message is hidden in both branches, so a new layout never shows an
            // earlier test result.
            this.statusMessageLabel.IsVisible = false;
        }
    }

    #endregion UI functions
}

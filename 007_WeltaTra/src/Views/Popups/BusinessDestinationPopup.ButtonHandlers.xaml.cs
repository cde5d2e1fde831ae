/*
 * Handles the buttons and labels of a popup that sets up where business data is sent, based on the
 * current destinationType. RefreshLabels switches the webhook area between a connected view filled
 * from a given URL and an empty setup view. ResetPopup uses it after storing the webhook setting
 * as false. OnSaveAndClose writes the control values for the selected type to profile or system
 * settings, then asks ActionSingleton to close the popup. OnSyncRequested routes a sync click to a
 * sign-in or setup step, and PromptSalesforceSetup either starts Salesforce configuration or
 * clears stored Salesforce values.
 */
using System;
using Microsoft.Maui.Controls;
using WeltaTra.Models;
using WeltaTra.Services;
using WeltaTra.Core;
using WeltaTra.Constants;
using Microsoft.Win32;
using Dropbox.Api;
using static WeltaTra.Constants.RegexConstants;
using Microsoft.Maui.Graphics;
using LanreviaLogHandler;

namespace WeltaTra.Views.Popups
{
    public partial class BusinessDestinationPopup : ContentView
    {
        #region UI HELPERS

        /// <summary>
        /// Picks one of two layouts from str. A non-blank value shows the connected view:
        /// secondaryStack is shown, connectedPanel is hidden, inputEntry displays str, and the two
        /// buttons are relabelled for testing and disconnecting. A blank value shows the setup view
        /// instead. In both views captionLabel ends up hidden.
        /// </summary>
        private void RefreshLabels(string str)
        {
            // A null, empty or whitespace-only str such as "   " counts as no URL and takes the
            // setup branch below.
            if (!string.IsNullOrWhiteSpace(str))
            {
                linkBorder.IsVisible = true;
                secondaryStack.IsVisible = true;
                connectedPanel.IsVisible = false;
                infoLabel.Text = LanguageResourceManager.LBL_ZAPIER_INTEGRATION;
                connectedStatusLabel.Text = $"{LanguageResourceManager.LBL_BASE}URL {LanguageResourceManager.LBL_CONNECTED}";
                connectedBizLabel.Text = LanguageResourceManager.MSG_ZAPIER_CONNECTED_BIZ;
                footerLabel.Text = LanguageResourceManager.LBL_WEBHOOK_URL + LanguageResourceManager.LBL_URL_POSTFIX;
                inputEntry.Text = str;
                cancelButton.Text = LanguageResourceManager.LBL_TEST_CONNECTION;
                StringLookup.Text = LanguageResourceManager.LBL_DISCONNECT;
                noteLabel.Text = LanguageResourceManager.MSG_ZAPIER_RECEIVE_BIZ;
                // The caption gets the test-success text here but stays hidden, so it only appears
                // if other code sets IsVisible.
                captionLabel.Text = LanguageResourceManager.MSG_TEST_SUCCESS;
                captionLabel.IsVisible = false;
                // Returning here stops the setup-view assignments below from overwriting the
                // connected view.
                return;
            }

            linkBorder.IsVisible = true;
            secondaryStack.IsVisible = false;
            connectedPanel.IsVisible = true;
            // The entry is cleared so a URL from an earlier connected state does not stay in the
            // setup field.
            destinationEntry.Text = string.Empty;
            descriptionLabel.Text = LanguageResourceManager.LBL_ZAPIER_INTEGRATION;
            bizLabel.Text = LanguageResourceManager.MSG_ZAPIER_BIZ;
            statusLabel.Text = LanguageResourceManager.LBL_WEBHOOK_URL + LanguageResourceManager.LBL_URL_POSTFIX;
            destinationEntry.Placeholder = LanguageResourceManager.LBL_PASTE_ZAPIER_URL;
            howToUrlLabel.Text = LanguageResourceManager.LBL_HOW_ZAPIER_URL;
            actionButton.Text = LanguageResourceManager.LBL_CONNECT_ZAPIER;
            captionLabel.IsVisible = false;
        }
        #endregion

        #region Buttons

        /// <summary>
        /// The order matters. The webhook setting is stored as false first, and then an empty
        /// string is passed so that RefreshLabels draws the setup view.
        /// </summary>
        private void ResetPopup(object o, EventArgs e)
        {
            SaveWebhookSetting(false);
            RefreshLabels(string.Empty);
        }

        private void OnSaveAndClose(object o, EventArgs e)
        {
            // The values are read from the popup's controls and saved before the close action
            // runs.
            SaveSettings();
            ActionSingleton.Instance.CloseDestinationSettingsPopupAction.Invoke();
        }

        private void OnPlaceholderClicked(object o, EventArgs e)
        {
        }

        /// <summary>
        /// Each case writes folderPathLabel.Text and both check boxes' IsChecked, as "True" or
        /// "False", to per-profile settings under profileId. Outlook, Salesforce, Microsoft and
        /// Google also store accountLabel.Text as a system setting, and CSVExcel also stores
        /// secondaryPathLabel.Text. Any other type writes nothing.
        /// </summary>
        private void SaveSettings()
        {
            switch (destinationType)
            {
                case BusinessDestinationType.MyContactsOnly:
                    QualaNor.DatabaseUtility.SetProfileSettings(StringResources.Lookup(51618), folderPathLabel.Text, profileId);
                    QualaNor.DatabaseUtility.SetProfileSettings(StringResources.Lookup(51675), firstOptionCheckBox.IsChecked.ToString(), profileId);
                    QualaNor.DatabaseUtility.SetProfileSettings(StringResources.Lookup(51700), secondOptionCheckBox.IsChecked.ToString(), profileId);
                    break;
                case BusinessDestinationType.Outlook:
                    // SetSystemSettings takes no profileId, unlike the profile settings written on
                    // the next lines.
                    QualaNor.DatabaseUtility.SetSystemSettings(StringResources.Lookup(52762), accountLabel.Text);
                    QualaNor.DatabaseUtility.SetProfileSettings(StringResources.Lookup(52769), folderPathLabel.Text, profileId);
                    QualaNor.DatabaseUtility.SetProfileSettings(StringResources.Lookup(52801), firstOptionCheckBox.IsChecked.ToString(), profileId);
                    QualaNor.DatabaseUtility.SetProfileSettings(StringResources.Lookup(52823), secondOptionCheckBox.IsChecked.ToString(), profileId);
                    break;
                case BusinessDestinationType.CSVExcel:
                    QualaNor.DatabaseUtility.SetProfileSettings(StringResources.Lookup(52853), folderPathLabel.Text, profileId);
                    // CSVExcel is the only case that also stores a second path.
                    QualaNor.DatabaseUtility.SetProfileSettings(StringResources.Lookup(52881), secondaryPathLabel.Text, profileId);
                    QualaNor.DatabaseUtility.SetProfileSettings(StringResources.Lookup(52943), firstOptionCheckBox.IsChecked.ToString(), profileId);
                    QualaNor.DatabaseUtility.SetProfileSettings(StringResources.Lookup(52926), secondOptionCheckBox.IsChecked.ToString(), profileId);
                    break;
                case BusinessDestinationType.Salesforce:
                    QualaNor.DatabaseUtility.SetSystemSettings(StringResources.Lookup(52945), accountLabel.Text);
                    QualaNor.DatabaseUtility.SetProfileSettings(StringResources.Lookup(52483), folderPathLabel.Text, profileId);
                    QualaNor.DatabaseUtility.SetProfileSettings(StringResources.Lookup(52518), firstOptionCheckBox.IsChecked.ToString(), profileId);
                    QualaNor.DatabaseUtility.SetProfileSettings(StringResources.Lookup(52987), secondOptionCheckBox.IsChecked.ToString(), profileId);
                    break;
                case BusinessDestinationType.Microsoft:
                    QualaNor.DatabaseUtility.SetSystemSettings(StringResources.Lookup(52559), accountLabel.Text);
                    QualaNor.DatabaseUtility.SetProfileSettings(StringResources.Lookup(52603), folderPathLabel.Text, profileId);
                    QualaNor.DatabaseUtility.SetProfileSettings(StringResources.Lookup(52637), firstOptionCheckBox.IsChecked.ToString(), profileId);
                    QualaNor.DatabaseUtility.SetProfileSettings(StringResources.Lookup(52645), secondOptionCheckBox.IsChecked.ToString(), profileId);
                    break;
                case BusinessDestinationType.Google:
                    QualaNor.DatabaseUtility.SetSystemSettings(StringResources.Lookup(52684), accountLabel.Text);
                    QualaNor.DatabaseUtility.SetProfileSettings(StringResources.Lookup(52720), folderPathLabel.Text, profileId);
                    QualaNor.DatabaseUtility.SetProfileSettings(StringResources.Lookup(52256), firstOptionCheckBox.IsChecked.ToString(), profileId);
                    QualaNor.DatabaseUtility.SetProfileSettings(StringResources.Lookup(52291), secondOptionCheckBox.IsChecked.ToString(), profileId);
                    break;
                // Zapier stores no account value, only the folder path and the two options.
                case BusinessDestinationType.Zapier:
                    QualaNor.DatabaseUtility.SetProfileSettings(StringResources.Lookup(52311), folderPathLabel.Text, profileId);
                    QualaNor.DatabaseUtility.SetProfileSettings(StringResources.Lookup(52337), firstOptionCheckBox.IsChecked.ToString(), profileId);
                    QualaNor.DatabaseUtility.SetProfileSettings(StringResources.Lookup(52358), secondOptionCheckBox.IsChecked.ToString(), profileId);
                    break;
                // A type without a case leaves stored settings unchanged.
                default:
                    break;
            }
        }

        /// <summary>
        /// Only Microsoft, Salesforce and Google do any work. MyContactsOnly, Outlook and CSVExcel
        /// break out immediately, and a type with no case, such as Zapier, also does nothing.
        /// Exceptions raised synchronously are logged and not rethrown.
        /// </summary>
        private void OnSyncRequested(object o, EventArgs e)
        {
            try
            {
                switch (destinationType)
                {
                    case BusinessDestinationType.Microsoft:
                        // WBtnMicrosoftSignIn and WBtnGoogleContactsSignIn are called without being awaited.
                        // An exception thrown after their first await does not reach this catch
                        // block.
                        WBtnMicrosoftSignIn(o, e);
                        break;
                    case BusinessDestinationType.Salesforce:
                        // This call runs synchronously and has its own try/catch, so its errors
                        // are logged there rather than in this method.
                        PromptSalesforceSetup();
                        break;
                    case BusinessDestinationType.Google:
                        WBtnGoogleContactsSignIn(o, e);
                        break;
                    case BusinessDestinationType.MyContactsOnly:
                        break;
                    case BusinessDestinationType.Outlook:
                        break;
                    case BusinessDestinationType.CSVExcel:
                        break;
                }
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }

        /// <summary>
        /// Acts as a toggle keyed on the system setting at Lookup(52415). If that setting is blank,
        /// Salesforce configuration is started. Otherwise the UI is reset to the set-credentials
        /// state and three system settings, including that same one, are cleared, so the next call
        /// takes the configure branch.
        /// </summary>
        private void PromptSalesforceSetup()
        {
            try
            {
                if (string.IsNullOrWhiteSpace(QualaNor.DatabaseUtility.GetSystemSettings(StringResources.Lookup(52415))))
                {
                    SalesforceService.Instance.ConfigureSalesforce();
                }
                else
                {
                    // The button text, account label and disabled configure button are changed
                    // together so the UI shows no connected account.
                    credentialsButton.Text = LanguageResourceManager.LBL_SET_CREDENTIALS;
                    accountLabel.Text = string.Empty;
                    configureButton.IsEnabled = false;
                    QualaNor.DatabaseUtility.SetSystemSettings(StringResources.Lookup(52462), string.Empty);
                    QualaNor.DatabaseUtility.SetSystemSettings(StringResources.Lookup(54024), string.Empty);
                    // This key is cleared last. If an earlier SetSystemSettings call throws, it
                    // stays set, and the next click clears again instead of configuring.
                    QualaNor.DatabaseUtility.SetSystemSettings(StringResources.Lookup(52415), string.Empty);
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged. Any UI changes made before the failure remain in place.
                LogHandler.LogError(ex);
            }
        }

        #endregion
    }

}

/*
 * Decides whether the popup's on-screen choices still match what is stored for the current
 * profile, and updates the account display after a value arrives for one of three numeric types.
 * AreSettingsUnchanged uses the current destinationType to pick which stored settings to read. It
 * reads a folder path and two flags from DatabaseUtility.GetProfileSettings by profileId, then
 * compares them with folderPathLabel, the two option checkboxes and, for CSVExcel only,
 * secondaryPathLabel. UpdateStatusDisplay writes a non-blank value into accountLabel, switches
 * credentialsButton to the reset-credentials caption and persists the value through
 * DatabaseUtility.SetSystemSettings.
 */
using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.Utilities;
using QualaNor;
using Microsoft.Maui.Controls;

namespace WeltaTra.Views.Popups;

public partial class BusinessDestinationPopup : ContentView
{
    /// <summary>
    /// Returns true only when every compared control matches its stored value for the active
    /// destination type. Stored settings are read from the database again on each call rather than
    /// cached, so the answer reflects whatever was last saved.
    /// </summary>
    private bool AreSettingsUnchanged()
    {
        BusinessDestinationType destination = destinationType;
        // Starts false so that a single mismatch, or a destination type with no case below, yields
        // "changed".
        bool result = false;

        switch (destination)
        {
            // Personal Contacts
            case BusinessDestinationType.MyContactsOnly:
                {
                    // A stored folder that is null, empty or whitespace falls back to
                    // GlobalUtility.GetRootFolderPath(string.Empty), so a profile that never saved
                    // a folder is compared against that default root.
                    var rootRootMyContactOnly = DatabaseUtility.GetProfileSettings(StringResources.Lookup(54146), profileId);

                    var MyContactsRoot = string.IsNullOrWhiteSpace(rootRootMyContactOnly)
                        ? GlobalUtility.GetRootFolderPath(string.Empty)
                        : rootRootMyContactOnly;

                    // An absent flag setting is replaced by the same default string before
                    // StringToBool parses it, with false passed as the fallback, so an unsaved
                    // flag compares as whatever that default string parses to.
                    var chkChkVcfMyContactOnly = GlobalUtility.StringToBool(DatabaseUtility.GetProfileSettings(StringResources.Lookup(54190), profileId) ?? StringResources.Lookup(54233), false);

                    var chkAttachVcfOnlyMyContactOnly = GlobalUtility.StringToBool(DatabaseUtility.GetProfileSettings(StringResources.Lookup(53785), profileId) ?? StringResources.Lookup(54233), false);

                    // string.Equals is ordinal and case-sensitive, so a stored path "C:\Data"
                    // against a label showing "c:\data" counts as changed. Each IsChecked value is
                    // compared with the parsed bool through Equals.
                    if (folderPathLabel.Text.Equals(MyContactsRoot) == true &&
                       firstOptionCheckBox.IsChecked.Equals(chkChkVcfMyContactOnly) == true &&
                       secondOptionCheckBox.IsChecked.Equals(chkAttachVcfOnlyMyContactOnly) == true)
                    {
                        result = true;
                    }
                }

                break;

            // Outlook
            case BusinessDestinationType.Outlook:
                {
                    // Uses the same pattern as the first case with its own setting keys: a
                    // fallback path, two parsed flags, then a three-way match.
                    var rootOutlook = DatabaseUtility.GetProfileSettings(StringResources.Lookup(53810), profileId);

                    var outlookRoot = string.IsNullOrWhiteSpace(rootOutlook)
                        ? GlobalUtility.GetRootFolderPath(string.Empty)
                        : rootOutlook;

                    var chkChkVcfOulook = GlobalUtility.StringToBool(DatabaseUtility.GetProfileSettings(StringResources.Lookup(53842), profileId) ?? StringResources.Lookup(54233), false);

                    var chkAttachVcfOutlook = GlobalUtility.StringToBool(DatabaseUtility.GetProfileSettings(StringResources.Lookup(53880), profileId) ?? StringResources.Lookup(54233), false);

                    if (folderPathLabel.Text.Equals(outlookRoot) == true &&
                        firstOptionCheckBox.IsChecked.Equals(chkChkVcfOulook) &&
                        secondOptionCheckBox.IsChecked.Equals(chkAttachVcfOutlook) == true)
                    {
                        result = true;
                    }
                }

                break;

            // CSVExcel
            case BusinessDestinationType.CSVExcel:
                {
                    // This case is the only one that reads two paths.
                    var rootCsv = DatabaseUtility.GetProfileSettings(StringResources.Lookup(53907), profileId);

                    var csvRoot = string.IsNullOrWhiteSpace(rootCsv)
                        ? GlobalUtility.GetRootFolderPath(string.Empty)
                        : rootCsv;

                    // A blank backup path also falls back to the root folder, and it is later
                    // compared with secondaryPathLabel.
                    var rootCsvBackup = DatabaseUtility.GetProfileSettings(StringResources.Lookup(53951), profileId);

                    var csvBackupRoot = string.IsNullOrWhiteSpace(rootCsvBackup)
                        ? GlobalUtility.GetRootFolderPath(string.Empty)
                        : rootCsvBackup;

                    var chkColumExcel = GlobalUtility.StringToBool(DatabaseUtility.GetProfileSettings(StringResources.Lookup(53987), profileId) ?? StringResources.Lookup(54233), false);

                    var chkBackUpExcel = GlobalUtility.StringToBool(DatabaseUtility.GetProfileSettings(StringResources.Lookup(54005), profileId) ?? StringResources.Lookup(54233), false);

                    // All four conditions must hold. For example, matching main path and both
                    // flags but a different backup folder still returns false.
                    if (folderPathLabel.Text.Equals(csvRoot) == true
                        && secondaryPathLabel.Text.Equals(csvBackupRoot) == true
                        && firstOptionCheckBox.IsChecked.Equals(chkColumExcel) == true
                        && secondOptionCheckBox.IsChecked.Equals(chkBackUpExcel) == true)
                    {
                        result = true;
                    }
                }

                break;

            // Salesforce
            case BusinessDestinationType.Salesforce:
                {
                    // Each remaining case repeats the three-value check with destination-specific
                    // keys, so changing the fallback path rule or the default flag string means
                    // editing every case.
                    var rootProfileSalesforce = DatabaseUtility.GetProfileSettings(StringResources.Lookup(53527), profileId);

                    var rootSalesforce = string.IsNullOrWhiteSpace(rootProfileSalesforce)
                        ? GlobalUtility.GetRootFolderPath(string.Empty)
                        : rootProfileSalesforce;

                    var chkChkSalesforce = GlobalUtility.StringToBool(DatabaseUtility.GetProfileSettings(StringResources.Lookup(53578), profileId) ?? StringResources.Lookup(54233), false);

                    var chkBackUpSalesforce = GlobalUtility.StringToBool(DatabaseUtility.GetProfileSettings(StringResources.Lookup(53629), profileId) ?? StringResources.Lookup(54233), false);

                    if (folderPathLabel.Text.Equals(rootSalesforce) == true &&
                       firstOptionCheckBox.IsChecked.Equals(chkChkSalesforce) == true &&
                       secondOptionCheckBox.IsChecked.Equals(chkBackUpSalesforce) == true)
                    {
                        result = true;
                    }
                }

                break;

            // Microsoft
            case BusinessDestinationType.Microsoft:
                {
                    var rootProfileMicrosoft = DatabaseUtility.GetProfileSettings(StringResources.Lookup(53649), profileId);

                    var rootMicrosoft = string.IsNullOrWhiteSpace(rootProfileMicrosoft)
                        ? GlobalUtility.GetRootFolderPath(string.Empty)
                        : rootProfileMicrosoft;

                    var chkChkMicrosoft = GlobalUtility.StringToBool(DatabaseUtility.GetProfileSettings(StringResources.Lookup(53708), profileId) ?? StringResources.Lookup(54233), false);

                    var chkBackUpMicrosoft = GlobalUtility.StringToBool(DatabaseUtility.GetProfileSettings(StringResources.Lookup(53716), profileId) ?? StringResources.Lookup(54233), false);

                    if (folderPathLabel.Text.Equals(rootMicrosoft) == true &&
                       firstOptionCheckBox.IsChecked.Equals(chkChkMicrosoft) == true &&
                       secondOptionCheckBox.IsChecked.Equals(chkBackUpMicrosoft) == true)
                    {
                        result = true;
                    }
                }

                break;

            // Google
            case BusinessDestinationType.Google:
                {
                    var rootProfileGoogle = DatabaseUtility.GetProfileSettings(StringResources.Lookup(53747), profileId);

                    var rootGoogle = string.IsNullOrWhiteSpace(rootProfileGoogle)
                        ? GlobalUtility.GetRootFolderPath(string.Empty)
                        : rootProfileGoogle;

                    var chkChkGoogle = GlobalUtility.StringToBool(DatabaseUtility.GetProfileSettings(StringResources.Lookup(53266), profileId) ?? StringResources.Lookup(54233), false);

                    var chkBackUpGoogle = GlobalUtility.StringToBool(DatabaseUtility.GetProfileSettings(StringResources.Lookup(53287), profileId) ?? StringResources.Lookup(54233), false);

                    if (folderPathLabel.Text.Equals(rootGoogle) == true &&
                        firstOptionCheckBox.IsChecked.Equals(chkChkGoogle) == true &&
                        secondOptionCheckBox.IsChecked.Equals(chkBackUpGoogle) == true)
                    {
                        result = true;
                    }
                }

                break;

            // Zapier
            case BusinessDestinationType.Zapier:
                {
                    var rootProfileZapier = DatabaseUtility.GetProfileSettings(StringResources.Lookup(53323), profileId);

                    var rootZapier = string.IsNullOrWhiteSpace(rootProfileZapier)
                        ? GlobalUtility.GetRootFolderPath(string.Empty)
                        : rootProfileZapier;

                    var chkChkZapier = GlobalUtility.StringToBool(DatabaseUtility.GetProfileSettings(StringResources.Lookup(53333), profileId) ?? StringResources.Lookup(54233), false);

                    var chkBackUpZapier = GlobalUtility.StringToBool(DatabaseUtility.GetProfileSettings(StringResources.Lookup(53370), profileId) ?? StringResources.Lookup(54233), false);

                    // As in the other cases, result flips to true only when the path and both
                    // checkboxes agree with storage.
                    if (folderPathLabel.Text.Equals(rootZapier) &&
                       firstOptionCheckBox.IsChecked.Equals(chkChkZapier) == true &&
                       secondOptionCheckBox.IsChecked.Equals(chkBackUpZapier) == true)
                    {
                        result = true;
                    }
                }

                break;
        }

        // A false result means at least one control differs from storage or the type has no case
        // in the switch.
        return result;
    }

    /// <summary>
    /// Applies a returned account value to the UI for type 4, 5 or 6 and stores it in system
    /// settings, not in the per-profile settings that AreSettingsUnchanged reads. Any other type,
    /// or a null, empty or whitespace path, changes nothing: no label update, no button change and
    /// no write.
    /// </summary>
    private void UpdateStatusDisplay(int type, string? path)
    {
        switch (type)
        {
            // Type 4 updates the label and the credentials caption but, unlike types 5 and 6, does
            // not enable configureButton.
            case 4:
                if (!string.IsNullOrWhiteSpace(path))
                {
                    accountLabel.Text = path;

                    credentialsButton.Text = LanguageResourceManager.LBL_RESET_CREDENTIALS;

                    // Written only after the UI update. The key differs per type, so each type
                    // keeps its own stored value.
                    DatabaseUtility.SetSystemSettings(StringResources.Lookup(56317), path);

                    // The break inside the if and the one after it both leave the switch. The
                    // blank-path branch simply exits without side effects.
                    break;
                }

                break;

            // Type 5 also enables configureButton, so configuration becomes available only once a
            // non-blank value has arrived.
            case 5:
                if (!string.IsNullOrWhiteSpace(path))
                {
                    accountLabel.Text = path;

                    configureButton.IsEnabled = true;

                    credentialsButton.Text = LanguageResourceManager.LBL_RESET_CREDENTIALS;

                    DatabaseUtility.SetSystemSettings(StringResources.Lookup(55815), path);

                    break;
                }

                break;

            // Type 6 mirrors type 5 but persists under a different system-settings key.
            case 6:
                if (!string.IsNullOrWhiteSpace(path))
                {
                    accountLabel.Text = path;

                    configureButton.IsEnabled = true;

                    credentialsButton.Text = LanguageResourceManager.LBL_RESET_CREDENTIALS;

                    DatabaseUtility.SetSystemSettings(StringResources.Lookup(55871), path);

                    break;
                }

                break;
        }
    }
}

/*
 * Saves the destination popup's field values to settings and connects or disconnects cloud
 * accounts. SaveDestinationSettings and SaveEntryText read the popup's labels, checkboxes and
 * folder entry and write them through QualaNor.DatabaseUtility, choosing the keys from the current
 * destinationType. Per-profile values are stored under profileId, while the description label goes
 * to system-wide settings. Each Toggle method reads one system setting to choose its direction: if
 * the setting is blank it starts account setup; otherwise it signs out, resets the credentials
 * button, description and cancel button, and blanks the stored values. Errors in the toggles are
 * logged and not rethrown.
 */
using Microsoft.Maui.Controls;

namespace WeltaTra.Views.Popups;

public partial class DocumentDestinationPopup
  : ContentView
{
/// <summary>
/// Writes the popup's current name, checkbox and description values for the selected destination
/// type, with a separate set of keys for each type.
/// </summary>
private void SaveDestinationSettings()
{
// Any type not listed below reaches default and returns without writing anything.
WeltaTra.Models.DocumentDestinationType be = destinationType;
switch (be) {
        default:
    return;
case WeltaTra.Models.DocumentDestinationType.LocalFile:
        QualaNor.DatabaseUtility.SetProfileSettings(StringResources.Lookup(60423), nameLabel.Text, profileId);
        // IsChecked is a bool, so each checkbox is stored as the text "True" or "False" rather
        // than as a boolean column.
        QualaNor.DatabaseUtility.SetProfileSettings(StringResources.Lookup(60453), primaryCheckBox.IsChecked.ToString(), profileId);
        QualaNor.DatabaseUtility.SetProfileSettings(StringResources.Lookup(60485), secondaryCheckBox.IsChecked.ToString(), profileId);
        return;
case WeltaTra.Models.DocumentDestinationType.GoogleDrive:
        // The description is written with SetSystemSettings, not per profile, so every profile
        // shares it. Only the four cloud types in this switch store it.
        QualaNor.DatabaseUtility.SetSystemSettings(StringResources.Lookup(60597), destinationDescriptionLabel.Text);
        QualaNor.DatabaseUtility.SetProfileSettings(StringResources.Lookup(62291), nameLabel.Text, profileId);
        QualaNor.DatabaseUtility.SetProfileSettings(StringResources.Lookup(60635), primaryCheckBox.IsChecked.ToString(), profileId);
        QualaNor.DatabaseUtility.SetProfileSettings(StringResources.Lookup(60665), secondaryCheckBox.IsChecked.ToString(), profileId);
        QualaNor.DatabaseUtility.SetProfileSettings(StringResources.Lookup(62281), tertiaryCheckBox.IsChecked.ToString(), profileId);
        return;
case WeltaTra.Models.DocumentDestinationType.OneDrive:
        QualaNor.DatabaseUtility.SetSystemSettings(StringResources.Lookup(62396), destinationDescriptionLabel.Text);
        QualaNor.DatabaseUtility.SetProfileSettings(StringResources.Lookup(61985), nameLabel.Text, profileId);
        QualaNor.DatabaseUtility.SetProfileSettings(StringResources.Lookup(62404), primaryCheckBox.IsChecked.ToString(), profileId);
        QualaNor.DatabaseUtility.SetProfileSettings(StringResources.Lookup(62443), secondaryCheckBox.IsChecked.ToString(), profileId);
        QualaNor.DatabaseUtility.SetProfileSettings(StringResources.Lookup(62018), tertiaryCheckBox.IsChecked.ToString(), profileId);
        return;
case WeltaTra.Models.DocumentDestinationType.Dropbox:
        QualaNor.DatabaseUtility.SetSystemSettings(StringResources.Lookup(62056), destinationDescriptionLabel.Text);
        QualaNor.DatabaseUtility.SetProfileSettings(StringResources.Lookup(62122), nameLabel.Text, profileId);
        QualaNor.DatabaseUtility.SetProfileSettings(StringResources.Lookup(62079), primaryCheckBox.IsChecked.ToString(), profileId);
        QualaNor.DatabaseUtility.SetProfileSettings(StringResources.Lookup(62186), secondaryCheckBox.IsChecked.ToString(), profileId);
        QualaNor.DatabaseUtility.SetProfileSettings(StringResources.Lookup(62085), tertiaryCheckBox.IsChecked.ToString(), profileId);
        return;
case WeltaTra.Models.DocumentDestinationType.SharePoint:
        QualaNor.DatabaseUtility.SetSystemSettings(StringResources.Lookup(62207), destinationDescriptionLabel.Text);
        QualaNor.DatabaseUtility.SetProfileSettings(StringResources.Lookup(61721), nameLabel.Text, profileId);
        QualaNor.DatabaseUtility.SetProfileSettings(StringResources.Lookup(61756), primaryCheckBox.IsChecked.ToString(), profileId);
        QualaNor.DatabaseUtility.SetProfileSettings(StringResources.Lookup(61765), secondaryCheckBox.IsChecked.ToString(), profileId);
        QualaNor.DatabaseUtility.SetProfileSettings(StringResources.Lookup(61805), tertiaryCheckBox.IsChecked.ToString(), profileId);
        return;
case WeltaTra.Models.DocumentDestinationType.ICloud:
        // ICloud stores the name and three checkboxes but no description.
        QualaNor.DatabaseUtility.SetProfileSettings(StringResources.Lookup(61813), nameLabel.Text, profileId);
        QualaNor.DatabaseUtility.SetProfileSettings(StringResources.Lookup(61844), primaryCheckBox.IsChecked.ToString(), profileId);
        QualaNor.DatabaseUtility.SetProfileSettings(StringResources.Lookup(61881), secondaryCheckBox.IsChecked.ToString(), profileId);
        QualaNor.DatabaseUtility.SetProfileSettings(StringResources.Lookup(61938), tertiaryCheckBox.IsChecked.ToString(), profileId);
        return;
case WeltaTra.Models.DocumentDestinationType.Email:
        // Email, like LocalFile, stores only the name and two checkboxes. The tertiary checkbox is
        // ignored for these two types.
        QualaNor.DatabaseUtility.SetProfileSettings(StringResources.Lookup(61446), nameLabel.Text, profileId);
        QualaNor.DatabaseUtility.SetProfileSettings(StringResources.Lookup(61476), primaryCheckBox.IsChecked.ToString(), profileId);
        QualaNor.DatabaseUtility.SetProfileSettings(StringResources.Lookup(61512), secondaryCheckBox.IsChecked.ToString(), profileId);
        return;
    }
}
/// <summary>
/// Stores the folder entry for the four cloud types and does nothing for the others. When
/// useEntryText is false the key is overwritten with an empty string, so the folder is cleared, not
/// left at its old value. For example, with Dropbox and false, the Dropbox folder key becomes "".
/// </summary>
private void SaveEntryText(bool useEntryText)
{
switch (destinationType) {
        default:
    return;
case WeltaTra.Models.DocumentDestinationType.GoogleDrive:
        QualaNor.DatabaseUtility.SetProfileSettings(StringResources.Lookup(61531), useEntryText ? folderNameEntry.Text : string.Empty, profileId);
        return;
case WeltaTra.Models.DocumentDestinationType.OneDrive:
        QualaNor.DatabaseUtility.SetProfileSettings(StringResources.Lookup(61542), useEntryText ? folderNameEntry.Text : string.Empty, profileId);
        return;
case WeltaTra.Models.DocumentDestinationType.Dropbox:
        QualaNor.DatabaseUtility.SetProfileSettings(StringResources.Lookup(61571), useEntryText ? folderNameEntry.Text : string.Empty, profileId);
        return;
case WeltaTra.Models.DocumentDestinationType.SharePoint:
        QualaNor.DatabaseUtility.SetProfileSettings(StringResources.Lookup(61615), useEntryText ? folderNameEntry.Text : string.Empty, profileId);
        return;
    }
}
private void ToggleDropboxConnection()
{
try {
    // The ?0:1 == 0 test is true exactly when the stored value is null, empty or whitespace. That
    // case counts as not connected and runs setup; any other value runs the sign-out branch.
    if ((string.IsNullOrWhiteSpace(QualaNor.DatabaseUtility.GetSystemSettings(StringResources.Lookup(61646)))?0:1) == 0) {
        // The auth service is given the Dropbox service instance before ConfigureDropboxAsync is
        // called, so the configure call works against that service.
        WeltaTra.Services.WebAuthService.Instance.InitializeService(WeltaTra.Services.DropboxService.Instance, StringResources.Lookup(61652));
        WeltaTra.Services.WebAuthService.Instance.ConfigureDropboxAsync();
    } else {
        // The button, description and cancel button are reset before the settings are cleared, so
        // the popup shows the disconnected state even if a later write fails.
        credentialsButton.Text = WeltaTra.Core.LanguageResourceManager.LBL_SET_CREDENTIALS;
        destinationDescriptionLabel.Text = string.Empty;
        cancelButton.IsEnabled = false;
        QualaNor.DatabaseUtility.SetSystemSettings(StringResources.Lookup(61684), string.Empty);
        QualaNor.DatabaseUtility.SetSystemSettings(StringResources.Lookup(61676), string.Empty);
        // The key tested above is cleared last. If an earlier write throws, this key stays set,
        // and the next toggle takes the sign-out branch again.
        QualaNor.DatabaseUtility.SetSystemSettings(StringResources.Lookup(61646), string.Empty);
    }
}
catch (global::System.Exception ex) {
    // Exceptions are logged and swallowed, so the caller cannot tell whether the toggle completed.
    LanreviaLogHandler.LogHandler.LogError(ex);
}
}
private void ToggleOneDriveConnection()
{
try{
if ((string.IsNullOrWhiteSpace(QualaNor.DatabaseUtility.GetSystemSettings(StringResources.Lookup(63259)))?0:1) == 0) {
    WeltaTra.Services.OneDriveService instance = WeltaTra.Services.OneDriveService.Instance;
    // If Instance is null, setup is skipped without an error, and the popup and settings are left
    // unchanged.
    if ((instance!=null ? 1 : 0) != 0)
        instance.ConfigureOneDrive();}
else {
    WeltaTra.Services.OneDriveService instance = WeltaTra.Services.OneDriveService.Instance;
    // A null instance skips only the service logout. The popup is still reset and the stored
    // OneDrive values are still blanked.
    if ((instance!=null?1:0) != 0)
        instance.LogoutOneDrive();
    credentialsButton.Text = WeltaTra.Core.LanguageResourceManager.LBL_SET_CREDENTIALS;
    destinationDescriptionLabel.Text = string.Empty;
    cancelButton.IsEnabled = false;
    QualaNor.DatabaseUtility.SetSystemSettings(StringResources.Lookup(63266), string.Empty);
    QualaNor.DatabaseUtility.SetSystemSettings(StringResources.Lookup(63306), string.Empty);
    QualaNor.DatabaseUtility.SetSystemSettings(StringResources.Lookup(63259), string.Empty);
}
}
catch (global::System.Exception ex) {
    LanreviaLogHandler.LogHandler.LogError(ex);
  }
}
private void ToggleSharePointConnection()
{
try{
// Same pattern as OneDrive: a blank value starts SharePoint setup, and a non-blank value logs out
// and clears the stored values.
if ((string.IsNullOrWhiteSpace(QualaNor.DatabaseUtility.GetSystemSettings(StringResources.Lookup(63315)))?0:1) == 0) {
    WeltaTra.Services.SharePointService instance = WeltaTra.Services.SharePointService.Instance;
    if ((instance!=null?1:0) != 0)
        instance.ConfigureSharePoints();}
else {
    WeltaTra.Services.SharePointService instance = WeltaTra.Services.SharePointService.Instance;
    if ((instance!=null?1:0) != 0)
        instance.LogoutSharePoint();
    credentialsButton.Text = WeltaTra.Core.LanguageResourceManager.LBL_SET_CREDENTIALS;
    destinationDescriptionLabel.Text = string.Empty;
    cancelButton.IsEnabled = false;
    QualaNor.DatabaseUtility.SetSystemSettings(StringResources.Lookup(63366), string.Empty);
    QualaNor.DatabaseUtility.SetSystemSettings(StringResources.Lookup(63356), string.Empty);
    QualaNor.DatabaseUtility.SetSystemSettings(StringResources.Lookup(63394), string.Empty);
    // SharePoint blanks four system keys instead of three, and ends with the key tested above.
    QualaNor.DatabaseUtility.SetSystemSettings(StringResources.Lookup(63315), string.Empty);
}
}
catch (global::System.Exception ex) {
    // As in the other toggles, a failure after the popup reset leaves the popup showing the
    // disconnected state while some keys may still hold values.
    LanreviaLogHandler.LogHandler.LogError(ex);
  }
}
}

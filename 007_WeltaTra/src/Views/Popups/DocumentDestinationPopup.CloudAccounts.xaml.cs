/*
 * Runs the popup's cloud-account actions: signing out of or setting up Google Drive depending on a
 * stored setting, and resolving a SharePoint site ID from a stored setting and a URL. Both methods
 * read and write system settings through DatabaseUtility and log exceptions rather than rethrowing
 * them.
 */
using LanreviaLogHandler;
using QualaNor;
using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.Services;
using WeltaTra.Utilities;

namespace WeltaTra.Views.Popups;

public partial class DocumentDestinationPopup : ContentView
    {
        private async Task LogoutGDriveFromDB()
    {
        try
        {
            // A non-blank value here selects the sign-out branch, which blanks this same setting
            // last, so the next call starts configuration instead.
            if (!string.IsNullOrWhiteSpace(DatabaseUtility.GetSystemSettings(StringResources.Lookup(58429))))
            {
                GoogleDriveService.Instance?.LogoutGoogleDrive();
                credentialsButton.Text = LanguageResourceManager.LBL_SET_CREDENTIALS;
                destinationDescriptionLabel.Text = string.Empty;
                cancelButton.IsEnabled = false;
                DatabaseUtility.SetSystemSettings(StringResources.Lookup(60296), string.Empty);
                DatabaseUtility.SetSystemSettings(StringResources.Lookup(60318), string.Empty);
                DatabaseUtility.SetSystemSettings(StringResources.Lookup(58429), string.Empty);
            }
            else
            {
                GoogleDriveService.Instance?.ConfigureGoogleDrive();
            }
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }
    }

    /// <summary>
    /// Being async void, callers cannot await it; a non-string siteUrl makes the cast throw, which
    /// is caught and logged, and a blank stored setting does nothing.
    /// </summary>
    private async void GetSharePointSiteDetail(object siteUrl)
    {
        try
        {
            var currentSiteDetail = DatabaseUtility.GetSystemSettings(StringResources.Lookup(60325));

            if (!string.IsNullOrWhiteSpace(currentSiteDetail))
            {
                var siteId = await SharePointService.Instance.GetSharePointSiteIdAsync(currentSiteDetail, (string)siteUrl);

                if (!string.IsNullOrWhiteSpace(siteId))
                {
                    // A blank result shows a message and keeps any previously stored ID.
                    DatabaseUtility.SetSystemSettings(StringResources.Lookup(60366), siteId);
                }
                else
                {
                    await UIUtility.ShowMessage(LanguageResourceManager.MSG_INVALID_SITE, MessageType.Information);
                }
            }
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }
    }
    }

/*
 * Shows and saves per-profile destination settings for ID card scans. The constructor builds the
 * view, then sets labels and shows or hides sections for the chosen destination type, reading
 * saved paths and a Zapier token from profile settings. ApplyZapierState switches the Zapier area
 * between a connected view showing the stored URL and an entry form for a new one. Closing writes
 * the current label values back through SaveDestinationSettings, then asks the shared action
 * singleton to close the popup. Disconnecting clears the stored token and redraws the form.
 */
using QualaNor;
using WeltaTra.Models;
using WeltaTra.ViewModels;
using WeltaTra.BindingConverters;
using WeltaTra.Core;
using WeltaTra.Utilities;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Storage;
using CommunityToolkit.Maui.Extensions;
using Button = Microsoft.Maui.Controls.Button;

namespace WeltaTra.Views.Popups;

public partial class IDCardDestinationPopup : ContentView
{
    /// <summary>
    /// Resolved from the app's service container at the end of construction.
    /// </summary>
    IFolderPicker? folderPicker;
    private IDDestinationType destinationType;
    /// <summary>
    /// Profile whose settings every read and write in this popup targets; set once in the
    /// constructor.
    /// </summary>
    private int profileId = 0;
    public IDCardDestinationPopup(IDDestinationType idCardDestinationType, int profileId)
	{
		// BuildLayout runs first so the named controls exist. The type and profile id are stored
		// next, because the switch and settings lookups in ApplyDestinationLayout depend on both.
		BuildLayout();
		destinationType = idCardDestinationType;
        this.profileId=profileId;
        ApplyDestinationLayout();
        folderPicker = App.GetService<IFolderPicker>();
    }
    private void ApplyDestinationLayout()
    {
        settingsLabel.Text = LanguageResourceManager.LBL_SETTINGS;
        foldersButton.Text = LanguageResourceManager.LBL_FOLDERS;
        savePathLabel.Text = LanguageResourceManager.LBL_SELECT_SAVE_PATH + " :";
        imagePathLabel.Text = LanguageResourceManager.LBL_SELECT_IMAGE_PATH + " :";
        saveButton.Text = LanguageResourceManager.LBL_SAVE;
        changeFolderButton.Text = LanguageResourceManager.LBL_FOLDERS;
        // Path sections start visible and the Zapier parts hidden. Each destination case below
        // then hides what it does not use, so the switch must run after these defaults.
        localPathSection.IsVisible = true;
        savePathBorder.IsVisible = true;
        // Each call adds a new recognizer, so calling this method twice would attach the handler
        // twice.
        TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
        tapGestureRecognizer.Tapped += Destination_Button_Clicked;
        howToZapierLabel.GestureRecognizers.Add(tapGestureRecognizer);
        zapierBorder.IsVisible = false;
        zapierConnectedSection.IsVisible = false;
        zapierDetailsSection.IsVisible = false;

        switch (destinationType)
        {
            case IDDestinationType.LocalFile:
                scanTargetLabel.Text = string.Format(LanguageResourceManager.LBL_SCAN_TO, LanguageResourceManager.LBL_FOLDERS);
                localPathSection.IsVisible = false;
                savePathBorder.IsVisible = false;
                csvSection.IsVisible = false;
                // A missing or whitespace stored path falls back to the result of
                // GlobalUtility.GetRootFolderPath.
                var settingsSavePath = DatabaseUtility.GetProfileSettings(DatabaseKeys.SaveSettings, profileId);
                pathLabel.Text = (string.IsNullOrWhiteSpace(settingsSavePath) ? GlobalUtility.GetRootFolderPath(string.Empty) : settingsSavePath);
                break;
            // CSV keeps csvSection visible and loads both the save folder and the Excel file path,
            // each with the same root-folder fallback.
            case IDDestinationType.CSVExcel:
                scanTargetLabel.Text = string.Format(LanguageResourceManager.LBL_SCAN_TO, LanguageResourceManager.MSG_CSV_EXCEL);
                localPathSection.IsVisible = false;
                savePathBorder.IsVisible = false;
                var settingsSavePathtmp = DatabaseUtility.GetProfileSettings(DatabaseKeys.SaveSettings, profileId);
                pathLabel.Text = (string.IsNullOrWhiteSpace(settingsSavePathtmp) ? GlobalUtility.GetRootFolderPath(string.Empty) : settingsSavePathtmp);
                var settingsExcelPathTmp = DatabaseUtility.GetProfileSettings(DatabaseKeys.ExcelFilePath, profileId);
                excelPathLabel.Text = (string.IsNullOrWhiteSpace(settingsExcelPathTmp) ? GlobalUtility.GetRootFolderPath(string.Empty) : settingsExcelPathTmp);
                break;
            case IDDestinationType.Zapier:
                scanTargetLabel.Text = string.Format(LanguageResourceManager.LBL_SCAN_TO, LanguageResourceManager.LBL_ZAPIER_INTEGRATION);
                localPathSection.IsVisible = false;
                savePathBorder.IsVisible = false;
                csvSection.IsVisible = false;
                var settingsSavePathtmpz = DatabaseUtility.GetProfileSettings(DatabaseKeys.SaveSettings, profileId);
                pathLabel.Text = (string.IsNullOrWhiteSpace(settingsSavePathtmpz) ? GlobalUtility.GetRootFolderPath(string.Empty) : settingsSavePathtmpz);
                // An empty or whitespace token selects the connect form in ApplyZapierState; any
                // other value shows the connected view.
                var zapierToken = DatabaseUtility.GetProfileSettings(DatabaseKeys.ZapierToken, profileId);
                ApplyZapierState(zapierToken);
                break;
        }
    }


    private void OnZapierDisconnectClicked(object sender, EventArgs e)
	{
        // The stored token is cleared first, then an empty string is passed, so storage and layout
        // both end in the not-connected state.
        SaveZapierUrl(false);
        ApplyZapierState(string.Empty);
    }
    private void OnCloseClicked(object sender, EventArgs e)
	{
		// Settings are written before the close action runs, so closing also saves the values
		// currently shown in the labels.
		this.SaveDestinationSettings();
		ActionSingleton.Instance.CloseDestinationSettingsPopupAction();
	}
    private void ApplyZapierState(string tokenValue)
    {
        // In the connected state the token is shown in webhookUrlEntry, the entry form is hidden,
        // and the success label stays hidden.
        if (!string.IsNullOrWhiteSpace(tokenValue))
        {
            zapierBorder.IsVisible = true;
            zapierIntegrationLabel.Text = LanguageResourceManager.LBL_ZAPIER_INTEGRATION;
            zapierConnectedSection.IsVisible = true;
            zapierReceiveIdLabel.Text=LanguageResourceManager.MSG_ZAPIER_RECEIVE_ID;
            zapierConnectedStatusLabel.Text = "  " + LanguageResourceManager.LBL_CONNECTED;
            zapierIdValueLabel.Text = LanguageResourceManager.MSG_ZAPIER_CONNECTED_ID;
            testSuccessLabel.Text = LanguageResourceManager.MSG_TEST_SUCCESS;
            webhookUrlEntry.Text = tokenValue;
            zapierDetailsSection.IsVisible = false;
            disconnectButton.Text = LanguageResourceManager.LBL_DISCONNECT;
            testConnectionButton.Text = LanguageResourceManager.LBL_TEST_CONNECTION;
            webhookUrlLabel.Text = LanguageResourceManager.LBL_WEBHOOK_URL + " :";
            testSuccessLabel.IsVisible=false;
        }
        else
        {
            // In the not-connected state the entry is reset to empty, so an earlier URL is not
            // shown again, and the connected section is hidden.
            zapierBorder.IsVisible = true;
            zapierIntegrationTitle.Text = LanguageResourceManager.LBL_ZAPIER_INTEGRATION;
            zapierDetailsSection.IsVisible = true;
            zapierIdTitle.Text=LanguageResourceManager.MSG_ZAPIER_ID;
            webhookUrlTitle.Text = LanguageResourceManager.LBL_WEBHOOK_URL + " :";
            zapierUrlEntry.Placeholder = LanguageResourceManager.LBL_PASTE_ZAPIER_URL;
            zapierUrlEntry.Text = string.Empty;
            connectZapierButton.Text = LanguageResourceManager.LBL_CONNECT_ZAPIER;
            zapierConnectedSection.IsVisible = false;
            testSuccessLabel.IsVisible = false;
            howToZapierLabel.Text = LanguageResourceManager.LBL_HOW_ZAPIER_URL;
        }
    }
    /// <summary>
    /// Stores the entered Zapier URL for the profile, or clears it.
    /// </summary>
    /// <param name="isSaveToken"></param>
    private void SaveZapierUrl(bool isSaveToken)
    {
        // Only the Zapier destination touches the token; for other types this call does nothing.
        // With isSaveToken true the entry text is stored as it is, otherwise an empty string is
        // stored.
        if (destinationType == IDDestinationType.Zapier)
        {
            if (isSaveToken)
            {
                DatabaseUtility.SetProfileSettings(DatabaseKeys.ZapierToken, zapierUrlEntry.Text, profileId);
                return;
            }
            DatabaseUtility.SetProfileSettings(DatabaseKeys.ZapierToken, string.Empty, profileId);
        }
    }
    /// <summary>
    /// Save Settings values
    /// </summary>
    private void SaveDestinationSettings()
    {
        // Writes back the label text currently displayed. A type outside these three cases saves
        // nothing.
        switch (destinationType)
        {
            case IDDestinationType.LocalFile:
                DatabaseUtility.SetProfileSettings(DatabaseKeys.SaveSettings, pathLabel.Text, profileId);
                break;
            case IDDestinationType.CSVExcel:
                DatabaseUtility.SetProfileSettings(DatabaseKeys.SaveSettings, pathLabel.Text, profileId);
                DatabaseUtility.SetProfileSettings(DatabaseKeys.ExcelFilePath, excelPathLabel.Text, profileId);
                break;
            case IDDestinationType.Zapier:
                // For Zapier the path label text is stored under the ZapierLastToken key; the
                // token itself is written only by SaveZapierUrl.
                DatabaseUtility.SetProfileSettings(DatabaseKeys.ZapierLastToken, pathLabel.Text, profileId);
                break;
        }
    }
}

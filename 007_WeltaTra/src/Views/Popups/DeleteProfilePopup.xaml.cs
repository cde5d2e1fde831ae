/*
 * Asks the user to confirm deleting a scan profile and returns the choice as a bool. The
 * constructor stores the profile id and then fills the labels. Close returns false. Delete clears
 * the profile's ai_scan setting, deletes the profile and returns true.
 */
using WeltaTra.Core;
using LanreviaLogHandler;
using QualaNor;
using CommunityToolkit.Maui.Views;
using System;

namespace WeltaTra.Views.Popups;

public partial class DeleteProfilePopup : Popup<bool>
{
    private readonly int profileId;
    public DeleteProfilePopup(int profileId)
    {
        InitializeComponent();
        this.profileId = profileId;
        // Must run after profileId is assigned, because Load looks the profile up by it.
        Load();
    }

    private void Load()
    {
        lblTitle.Text = LanguageResourceManager.LBL_DELETE_PROFILE;
        lblInfo.Text = LanguageResourceManager.MSG_PROFILE_DELETE_INFO;
        btnDelete.Text = LanguageResourceManager.LBL_DELETE_PROFILE;
        Profile? profile  = DatabaseUtility.GetScanProfileById(profileId);
        // If no profile matches the id, lblMsg keeps its markup text.
        if (profile != null)
        {
            lblMsg.Text = string.Format(LanguageResourceManager.MSG_PROFILE_DELETE, (object)profile.Name);
        }
    }

    private void OnClose_Button_Clicked(object? sender, EventArgs e)
    {
        _ = this.CloseAsync(false);
    }

    private void OnDelete_Button_Clicked(object? sender, EventArgs e)
    {
        try
        {
            // Clears the setting to an empty string before the profile row is removed.
            DatabaseUtility.SetProfileSettings(AIScanSettings.ai_scan, "", profileId);
            DatabaseUtility.DeleteProfile(this.profileId);
            _ = this.CloseAsync(true);
        }
        catch (Exception ex)
        {
            // On failure the error is logged and the popup stays open without a result.
            LogHandler.LogError(ex);
        }
    }
  }

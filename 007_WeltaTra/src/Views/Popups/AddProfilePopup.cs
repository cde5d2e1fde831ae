/*
 * Lets the user add a new scan profile or rename an existing one, then closes with that profile's
 * id as the popup result, or 0 when cancelled. The constructor stores the mode and id, loads the
 * saved profiles, and sets the labels; in edit mode it also prefills the current name. On save,
 * the typed name is checked against the loaded list before the database is written, and the popup
 * closes only after a successful add or a rename.
 */
using System.Runtime.CompilerServices;
using WeltaTra.Core;
using QualaNor;
using CommunityToolkit.Maui.Views;

namespace WeltaTra.Views.Popups;

public partial class AddProfilePopup : Popup<int>
{
    private List<Profile> existingProfiles = DatabaseUtility.GetScanProfiles();
    private bool isNewAddition;
    /// <summary>
    /// Only used in edit mode, to find this profile in existingProfiles when loading and saving.
    /// </summary>
    private int profileId;

    public AddProfilePopup(bool isNewProfile, int profileId = 0)
    {
        InitializeComponent();
        this.profileId = profileId;
        isNewAddition = isNewProfile;
        existingProfiles = DatabaseUtility.GetScanProfiles();
        UpdateLabels();
    }

    private void UpdateLabels()
    {
        lblSettingMenu.Text = isNewAddition ? LanguageResourceManager.LBL_PROFILE_NAME : LanguageResourceManager.LBL_PROFILE_NAME_EDIT;
        if (!isNewAddition)
        {
            InitializeUI();
        }
        lblName.Text = LanguageResourceManager.LBL_NAME;
        btnSave.Text = LanguageResourceManager.LBL_SAVE;
    }

    private void InitializeUI()
    {
        try
        {
            // If no profile has this id, the name fields are left empty.
            var profile = existingProfiles.Where((QualaNor.Profile a) => a.ProfileId == profileId).FirstOrDefault();
            if (profile != null)
            {
                lblText.Text = profile.Name;
                txtProfileName.Text = profile.Name;
            }
        }
        catch (Exception ex)
        {
            LanreviaLogHandler.LogHandler.LogError(ex);
        }
    }

    private void CloseClicked(object sender, EventArgs e)
    {
        // A result of 0 tells the caller that no profile was saved.
        CloseAsync(0);
    }

    private void ProfileNameChanged(object sender, TextChangedEventArgs e)
    {
        // The header label follows the text box as the user types.
        lblText.Text = e.NewTextValue;
    }

    private void SaveClicked(object sender, EventArgs e)
    {
        Profile p = null;
        try
        {
            if (isNewAddition)
            {
                // A blank or whitespace-only name is ignored silently, leaving the popup open with
                // no message.
                if (string.IsNullOrWhiteSpace(txtProfileName.Text))
                {
                    return;
                }
                // Names are compared in lower case, so "Scan" and "scan" count as duplicates.
                if (existingProfiles.Any((QualaNor.Profile a) => a.Name.ToLower() == txtProfileName.Text.ToLower()))
                {
                    lblInfo.Text = LanguageResourceManager.MSG_PROFILE_NAME_EXISTS;
                    return;
                }
                lblInfo.Text = string.Empty;
                // Every setting except the name gets a fixed starting value.
                p = new Profile
                {
                    Name = txtProfileName.Text,
                    DPI = 4,
                    Color = 1,
                    FileType = 1,
                    Destination = 1,
                    FileNameType = 1
                };
                DatabaseUtility.AddProfile(p);
                // The id is read from p after AddProfile has run.
                CloseAsync(p.ProfileId);
                return;
            }
            if (string.IsNullOrWhiteSpace(txtProfileName.Text))
            {
                return;
            }
            // Only another profile's name counts as taken, so an unchanged or case-only rename of
            // this profile is saved.
            if (!existingProfiles.Any((QualaNor.Profile a) => a.ProfileId != profileId && a.Name.ToLower() == txtProfileName.Text.ToLower()))
            {
                // If the profile is no longer in the list, nothing is saved, but the popup still
                // closes with profileId.
                p = existingProfiles.Where((QualaNor.Profile a) => a.ProfileId == profileId).FirstOrDefault();
                if (p != null)
                {
                    p.Name = txtProfileName.Text;
                    DatabaseUtility.UpdateProfile(p);
                }
                CloseAsync(profileId);
                return;
            }
            lblInfo.Text = LanguageResourceManager.MSG_PROFILE_NAME_EXISTS;
        }
        catch (Exception ex)
        {
            // Any error is only logged, and the popup stays open without a message.
            LanreviaLogHandler.LogHandler.LogError(ex);
        }
    }
}

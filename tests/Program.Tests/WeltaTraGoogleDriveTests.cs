using System.Globalization;
using System.Web;
using Microsoft.Maui.Controls;
using Newtonsoft.Json;
using PelneBex;
using QualaNor;
using SkiaSharp;
using WeltaTra;
using WeltaTra.Constants;
using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.Services;
using WeltaTra.Utilities;
using WeltaTra.Views;
using WeltaTra.Views.Popups;
using static Program.Tests.WeltaTraTestKit;

namespace Program.Tests;

// A document scanned with a Google Drive profile is uploaded into the profile's Drive folder on the stand-in
// server (app.Cloud), through FileUtility.SaveScanData as the scan calls it. The account is connected by sending the
// sign-in redirect to GoogleDriveService (the panel that shows the sign-in page can't be built here).
[Collection("WeltaTra app")]
public class WeltaTraGoogleDriveTests(WeltaTraApp app)
{
    private MainPage Page => (MainPage)app.Hosted.Window.Page!;

    private static readonly string CredentialKey = GeneralSettingType.GOOGLEDRIVE_CREDENTIAL.ToString();

    private static Profile NewProfile(string driveFolderId, bool promptOverwrite)
    {
        var profile = new Profile
        {
            Name = "Drive test " + Guid.NewGuid().ToString("N"), ScanType = (int)ScanType.DocumentScan, Destination = (int)DocumentDestinationType.GoogleDrive,
            FileType = (int)FileType.PDF, PageType = (int)PageType.MultiPage, FileNameType = (int)FileNameType.Numeric,
            DateFormat = (int)DateFormatType.YYYY_MM_DD_HH_MM_SS, IsPromptOverwrite = promptOverwrite,
        };
        DatabaseUtility.AddProfile(profile);
        DatabaseUtility.SetProfileSettings(OutputAttributeType.GOOGLEDRIVE_FOLDER_NAME.ToString(), driveFolderId, profile.ProfileId);
        DatabaseUtility.SetProfileSettings(OutputAttributeType.GOOGLEDRIVE_SAVELOCALFILE.ToString(), "True", profile.ProfileId);
        return profile;
    }

    private static string NewPdf(string name)
    {
        string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "weltatra-gdrive-" + Guid.NewGuid().ToString("N"))).FullName;
        using var page = new SKBitmap(600, 400);
        page.Erase(SKColors.White);
        string file = Path.Combine(folder, name + ".pdf");
        Assert.True(FileUtility.CreatePdfFromBitmaps([page], file));
        return file;
    }

    /// <summary>Starts the save as the scan does on the app's thread, answering the message popups it shows (their
    /// text, and the entry typed into an overwrite prompt).</summary>
    private Task<List<string>> Save(Profile profile, string file, string renameTo = null) => AnswerMessages(app, Page, () =>
    {
        FileUtility.GetDestinationSettings(profile, out _, out bool openFile, out bool openFolder, out bool keepLocal);
        return FileUtility.SaveScanData(profile, file, keepLocal, openFile, openFolder, 1);
    }, renameTo);

    [Fact]
    public async Task Upload_SignedInByTheRedirect_LandsInTheProfilesFolder_AndAsksBeforeOverwritingThere()
    {
        string account = "gd" + Guid.NewGuid().ToString("N")[..8];
        string folderId = "Scans " + account;
        string driveFolder = app.Cloud.Folder("GoogleDrive", account, folderId);
        string name = "Doc" + account;
        // A file of the same name elsewhere in the Drive (its root) is no reason to ask.
        File.WriteAllText(Path.Combine(app.Cloud.Folder("GoogleDrive", account, ""), name), "other");
        string previous = DatabaseUtility.GetSystemSettings(CredentialKey);
        var profile = NewProfile(folderId, promptOverwrite: true);
        try
        {
            // Sign-in: the redirect the sign-in page sends carries the code and the state of the authorisation address.
            // It comes under a culture whose date text the invariant culture can't read; the issue time is still read.
            await app.RunAsync(() =>
            {
                var (culture, state) = (CultureInfo.CurrentCulture, HttpUtility.ParseQueryString(new Uri(GoogleDriveService.Instance.GetAuthorizationURL()).Query)["state"]);
                CultureInfo.CurrentCulture = new CultureInfo("ko-KR");
                try { GoogleDriveService.Instance.ConfigureGoogleDriveReceived(new Uri($"{CloudConstants.REDIRECT_URL}?state={state}&code={account}"), EventArgs.Empty); }
                finally { CultureInfo.CurrentCulture = culture; }
            });
            await Until(() => DatabaseUtility.GetSystemSettings(CredentialKey)?.Contains("token-" + account) == true);
            var credential = JsonConvert.DeserializeObject<GDCredential>(DatabaseUtility.GetSystemSettings(CredentialKey));
            Assert.Equal(("token-" + account, "refresh-" + account), (credential.AccessToken, credential.RefreshToken));

            string file = NewPdf(name);
            Assert.Empty(await Save(profile, file));
            Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(Path.Combine(driveFolder, name)));
            Assert.True(File.Exists(file));
            Assert.Contains(SearchUtility.SearchScanHistory(string.Empty, SortOption.Date),
                h => h.FilePath == file && h.Destination == ((int)DocumentDestinationType.GoogleDrive).ToString());

            // The same name again in that folder: the prompt's new name is the one uploaded.
            Assert.Single(await Save(profile, file, renameTo: name + "b"));
            Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(Path.Combine(driveFolder, name + "b")));
        }
        finally
        {
            DatabaseUtility.DeleteProfile(profile.ProfileId);
            DatabaseUtility.SetSystemSettings(CredentialKey, previous ?? string.Empty);
        }
    }

    [Fact]
    public async Task Upload_WithARefusedToken_OrARefusedRenewal_EndsInSessionInvalid_AndKeepsTheLocalFile()
    {
        string account = "gd" + Guid.NewGuid().ToString("N")[..8];
        string driveFolder = app.Cloud.Folder("GoogleDrive", account, "Scans");
        app.Cloud.Expire("token-" + account);
        string previous = DatabaseUtility.GetSystemSettings(CredentialKey);
        var profile = NewProfile("Scans", promptOverwrite: false);
        string file = NewPdf("Doc" + account);
        try
        {
            // A token issued now is used as it is and the upload is refused; one over an hour old is renewed first,
            // and the renewal is refused.
            foreach (var issued in new[] { DateTime.Now, DateTime.Now.AddHours(-2) })
            {
                var credential = new GDCredential { AccessToken = "token-" + account, RefreshToken = "refresh-" + account, Issued = issued.ToString(CultureInfo.InvariantCulture) };
                DatabaseUtility.SetSystemSettings(CredentialKey, JsonConvert.SerializeObject(credential));
                Assert.Equal([Constant.MESSAGE_GOOGLE_DRIVE_SESSION_INVALID + LanguageResourceManager.MSG_SESSION_INVALID], await Save(profile, file));
                Assert.True(File.Exists(file));
                Assert.Empty(Directory.GetFiles(driveFolder));
            }
        }
        finally
        {
            DatabaseUtility.DeleteProfile(profile.ProfileId);
            DatabaseUtility.SetSystemSettings(CredentialKey, previous ?? string.Empty);
        }
    }
}

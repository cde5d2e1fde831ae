using Newtonsoft.Json.Linq;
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

// OneDrive and SharePoint: a document saved by the scan's save path (FileUtility.SaveScanData)
// for a profile with that destination is uploaded through Microsoft Graph to the stand-in server (app.Cloud). The
// destination panel can't be built here, so the tests store the Microsoft token JSON (as OneDriveService keeps the token
// endpoint's answer) and the SharePoint site and library under the keys the save reads.
[Collection("WeltaTra app")]
public class WeltaTraOneDriveSharePointTests(WeltaTraApp app)
{
    private static readonly string[] Keys = [GeneralSettingType.ONEDRIVE_ACCESS_TOKEN.ToString(), GeneralSettingType.SHAREPOINT_SITE.ToString(),
        GeneralSettingType.SHAREPOINT_DOCUMENT_LIBRARY.ToString()];

    private MainPage Page => (MainPage)app.Hosted.Window.Page;

    private static string TokenJson(string account, DateTime expiresAt) => new JObject
    {
        ["token_type"] = "Bearer", ["access_token"] = "token-" + account, ["refresh_token"] = "refresh-" + account,
        ["expires_in"] = 3599, ["expires_at"] = expiresAt.ToUniversalTime().ToString("o"),
    }.ToString(Newtonsoft.Json.Formatting.None);

    /// <summary>A one-page PDF in a folder of its own and a document profile of the destination with its cloud folder.</summary>
    private static (Profile, string) NewScan(DocumentDestinationType destination, OutputAttributeType folderKey, string cloudFolder)
    {
        var profile = new Profile
        {
            Name = "Cloud test " + Guid.NewGuid().ToString("N"), ScanType = (int)ScanType.DocumentScan, Destination = (int)destination,
            FileType = (int)FileType.PDF, PageType = (int)PageType.MultiPage, FileNameType = (int)FileNameType.Numeric,
        };
        DatabaseUtility.AddProfile(profile);
        DatabaseUtility.SetProfileSettings(folderKey.ToString(), cloudFolder, profile.ProfileId);
        // The name ends in a digit: the history search's tokenizer joins a letter before ".pdf" to "pdf".
        string file = Path.Combine(Directory.CreateTempSubdirectory("weltatra-cloud-scan").FullName, "Cloud" + Guid.NewGuid().ToString("N")[..8] + "_1.pdf");
        using var page = new SKBitmap(400, 300);
        page.Erase(SKColors.White);
        Assert.True(FileUtility.CreatePdfFromBitmaps([page], file));
        return (profile, file);
    }

    /// <summary>Saves as the scan does and gives the messages shown meanwhile (each closed with OK).</summary>
    private async Task<List<string>> Save(Profile profile, string file)
    {
        try
        {
            return await AnswerMessages(app, Page, () => FileUtility.SaveScanData(profile, file, false, false, false), seconds: 30);
        }
        finally
        {
            DatabaseUtility.DeleteProfile(profile.ProfileId);
        }
    }

    private static void AssertInHistory(string file, DocumentDestinationType destination) =>
        Assert.Single(SearchUtility.SearchScanHistory(Path.GetFileNameWithoutExtension(file), SortOption.Date),
            h => h.FilePath == file && h.Destination == ((int)destination).ToString());

    [Fact]
    public async Task Upload_OneDriveAndSharePoint_LandInTheChosenFolderOnTheServer_AndTheHistoryRecordsThem()
    {
        string account = "ms" + Guid.NewGuid().ToString("N")[..8];
        var kept = Keys.Select(DatabaseUtility.GetSystemSettings).ToArray();
        try
        {
            // OneDrive, with a token past its time: it is renewed through the refresh token first.
            DatabaseUtility.SetSystemSettings(Keys[0], TokenJson(account, DateTime.UtcNow.AddMinutes(-5)));
            var (profile, file) = NewScan(DocumentDestinationType.OneDrive, OutputAttributeType.ONEDRIVE_FOLDER_NAME, "Scans 2024");
            Assert.Empty(await Save(profile, file));
            Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(Path.Combine(app.Cloud.Folder("OneDrive", account, "Scans 2024"), Path.GetFileName(file))));
            Assert.True(JObject.Parse(DatabaseUtility.GetSystemSettings(Keys[0])).Value<DateTime>("expires_at") > DateTime.UtcNow);
            AssertInHistory(file, DocumentDestinationType.OneDrive);
            // The folder picker's listing shows the folder.
            Assert.Contains(await OneDriveService.Instance.GetAllFoldersAsync(DatabaseUtility.GetSystemSettings(Keys[0])), f => f.FolderName == "Scans 2024");

            // SharePoint: the site as the panel looks it up, its default library, then a library (drive) set by id.
            string siteId = await SharePointService.Instance.GetSharePointSiteIdAsync(DatabaseUtility.GetSystemSettings(Keys[0]), "https://contoso.sharepoint.com/sites/" + account);
            Assert.Equal("contoso.sharepoint.com,sites," + account, siteId);
            DatabaseUtility.SetSystemSettings(Keys[1], siteId);
            DatabaseUtility.SetSystemSettings(Keys[2], string.Empty);
            (profile, file) = NewScan(DocumentDestinationType.SharePoint, OutputAttributeType.SHAREPOINT_FOLDER_NAME, "Invoices");
            Assert.Empty(await Save(profile, file));
            Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(Path.Combine(app.Cloud.Folder("SharePoint", account, siteId + "/Invoices"), Path.GetFileName(file))));
            AssertInHistory(file, DocumentDestinationType.SharePoint);

            DatabaseUtility.SetSystemSettings(Keys[2], "library-" + account);
            (profile, file) = NewScan(DocumentDestinationType.SharePoint, OutputAttributeType.SHAREPOINT_FOLDER_NAME, "Invoices");
            Assert.Empty(await Save(profile, file));
            Assert.True(File.Exists(Path.Combine(app.Cloud.Folder("SharePoint", account, "library-" + account + "/Invoices"), Path.GetFileName(file))));
        }
        finally
        {
            for (int i = 0; i < Keys.Length; i++)
                DatabaseUtility.SetSystemSettings(Keys[i], kept[i] ?? string.Empty);
        }
    }

    [Fact]
    public async Task SignIn_TheRedirectsCode_IsTradedForTheTokenTheUploadReads_AndLogoutRemovesIt()
    {
        string code = "ms" + Guid.NewGuid().ToString("N")[..8];
        string kept = DatabaseUtility.GetSystemSettings(Keys[0]);
        try
        {
            // The panel's connect calls ConfigureOneDrive (SharePoint's too); no page is drawn here, so the test sends
            // the redirect the sign-in page would send.
            await app.RunAsync(() => OneDriveService.Instance.ConfigureOneDrive());
            var browser = await Shown<PSBrowser>(Page);
            await app.RunAsync(() => ((IWebViewController)browser).SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, browser.Source,
                OneDriveConstants.REDIRECT_URL + "?code=" + code, WebNavigationResult.Success)));
            await Until(() => DatabaseUtility.GetSystemSettings(Keys[0])?.Contains("token-" + code) == true);
            Assert.Equal("refresh-" + code, JObject.Parse(DatabaseUtility.GetSystemSettings(Keys[0])).Value<string>("refresh_token"));
            await Until(() => !Modal<PSBrowser>(Page).Any());

            OneDriveService.Instance.LogoutOneDrive();
            Assert.Equal(string.Empty, DatabaseUtility.GetSystemSettings(Keys[0]));
        }
        finally
        {
            DatabaseUtility.SetSystemSettings(Keys[0], kept ?? string.Empty);
        }
    }

    [Fact]
    public async Task Upload_RefusedTokenOrNoSite_EndsInTheSessionInvalidMessage_AndTheLocalFileStays()
    {
        string account = "ms" + Guid.NewGuid().ToString("N")[..8];
        string invalid = Constant.MESSAGE_ONEDRIVE_SESSION_INVALID + LanguageResourceManager.MSG_SESSION_INVALID;
        var kept = Keys.Select(DatabaseUtility.GetSystemSettings).ToArray();
        try
        {
            // The server refuses the token (and its refresh): nothing is uploaded.
            DatabaseUtility.SetSystemSettings(Keys[0], TokenJson(account, DateTime.UtcNow.AddMinutes(30)));
            app.Cloud.Expire("token-" + account);
            var (profile, file) = NewScan(DocumentDestinationType.OneDrive, OutputAttributeType.ONEDRIVE_FOLDER_NAME, "Refused");
            Assert.Equal([invalid], await Save(profile, file));
            Assert.True(File.Exists(file));
            Assert.Empty(Directory.EnumerateFileSystemEntries(app.Cloud.Folder("OneDrive", account, "")));
            AssertInHistory(file, DocumentDestinationType.OneDrive);

            // SharePoint with no site set up.
            DatabaseUtility.SetSystemSettings(Keys[1], string.Empty);
            (profile, file) = NewScan(DocumentDestinationType.SharePoint, OutputAttributeType.SHAREPOINT_FOLDER_NAME, "Refused");
            Assert.Equal([invalid], await Save(profile, file));
            Assert.True(File.Exists(file));
        }
        finally
        {
            for (int i = 0; i < Keys.Length; i++)
                DatabaseUtility.SetSystemSettings(Keys[i], kept[i] ?? string.Empty);
        }
    }
}

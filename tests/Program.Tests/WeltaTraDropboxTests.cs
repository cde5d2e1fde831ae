using System.Net.Sockets;
using System.Text;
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

// A document scanned with a Dropbox profile is uploaded into the profile's Dropbox folder on the stand-in
// server (app.Cloud), through FileUtility.SaveScanData as the scan calls it. The account is connected through
// WebAuthService's loopback listener as the destination panel starts it (the panel can't be built here), the test
// sending the redirect the sign-in page would send.
[Collection("WeltaTra app")]
public class WeltaTraDropboxTests(WeltaTraApp app)
{
    private MainPage Page => (MainPage)app.Hosted.Window.Page!;

    private static readonly string TokenKey = GeneralSettingType.DROPBOX_ACCESS_TOKEN.ToString();

    private static Profile NewProfile(string dropboxFolder)
    {
        var profile = new Profile
        {
            Name = "Dropbox test " + Guid.NewGuid().ToString("N"), ScanType = (int)ScanType.DocumentScan, Destination = (int)DocumentDestinationType.Dropbox,
            FileType = (int)FileType.PDF, PageType = (int)PageType.MultiPage, FileNameType = (int)FileNameType.Numeric,
            DateFormat = (int)DateFormatType.YYYY_MM_DD_HH_MM_SS,
        };
        DatabaseUtility.AddProfile(profile);
        DatabaseUtility.SetProfileSettings(OutputAttributeType.DROPBOX_FOLDER_NAME.ToString(), dropboxFolder, profile.ProfileId);
        DatabaseUtility.SetProfileSettings(OutputAttributeType.DROPBOX_SAVELOCALFILE.ToString(), "True", profile.ProfileId);
        return profile;
    }

    private static string NewPdf(string name)
    {
        string folder = Directory.CreateTempSubdirectory("weltatra-dropbox-").FullName;
        using var page = new SKBitmap(600, 400);
        page.Erase(SKColors.White);
        string file = Path.Combine(folder, name + ".pdf");
        Assert.True(FileUtility.CreatePdfFromBitmaps([page], file));
        return file;
    }

    /// <summary>Runs the save as the scan does on the app's thread, answering the message popups it shows (their text).</summary>
    private Task<List<string>> Save(Profile profile, string file) => AnswerMessages(app, Page, () =>
    {
        FileUtility.GetDestinationSettings(profile, out _, out bool openFile, out bool openFolder, out bool keepLocal);
        Assert.True(keepLocal);
        return FileUtility.SaveScanData(profile, file, keepLocal, openFile, openFolder, 1);
    });

    [Fact]
    public async Task Upload_SignedInByTheRedirect_LandsInTheProfilesFolder_TheHistoryRecordsIt_AndAnOldTokenIsRenewed()
    {
        string account = "db" + Guid.NewGuid().ToString("N")[..8];
        string previous = DatabaseUtility.GetSystemSettings(TokenKey);
        var profile = NewProfile("Scans");
        var printed = new StringWriter();
        var console = Console.Out;
        try
        {
            // Sign-in as ToggleDropboxConnection starts it: the listener waits, the authorise address is opened.
            Console.SetOut(printed);
            await app.RunAsync(() =>
            {
                WebAuthService.Instance.InitializeService(DropboxService.Instance, CustomDriveService.AuthType.Dropbox.ToString());
                WebAuthService.Instance.ConfigureDropboxAsync();
            });
            await Until(() => printed.ToString().Contains("Launcher.OpenAsync: " + DropboxConstants.DROPBOX_AUTHORIZE_URL + "?client_id="));
            // The sign-in page's redirect (sent past HttpClient, which CLOUD_SERVER would send to the stand-in).
            var redirect = new Uri(KeyConstants.DropboxRedirectUri + "?code=" + account);
            using (var client = new TcpClient(redirect.Host, redirect.Port))
            {
                var stream = client.GetStream();
                stream.Write(Encoding.ASCII.GetBytes($"GET {redirect.PathAndQuery} HTTP/1.1\r\nHost: {redirect.Authority}\r\nConnection: close\r\n\r\n"));
                Assert.Contains(KeyConstants.WEBHTML, new StreamReader(stream).ReadToEnd());
            }
            await Until(() => DatabaseUtility.GetSystemSettings(TokenKey)?.Contains("token-" + account) == true);
            var token = JsonConvert.DeserializeObject<TokenInfo>(DatabaseUtility.GetSystemSettings(TokenKey));
            Assert.Equal("refresh-" + account, token.RefreshToken);
            Assert.True(token.AccessTokenExpiration > DateTime.Now);
            Console.SetOut(console);

            string file = NewPdf("Doc" + account);
            Assert.Empty(await Save(profile, file));
            Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(Path.Combine(app.Cloud.Folder("Dropbox", account, "Scans"), Path.GetFileName(file))));
            Assert.True(File.Exists(file));
            Assert.Contains(SearchUtility.SearchScanHistory(string.Empty, SortOption.Date),
                h => h.FilePath == file && h.Destination == ((int)DocumentDestinationType.Dropbox).ToString());

            // A token past its time is renewed with its refresh token first, and the renewed one is kept.
            DatabaseUtility.SetSystemSettings(TokenKey, JsonConvert.SerializeObject(new TokenInfo { AccessToken = "token-" + account, RefreshToken = "refresh-" + account, AccessTokenExpiration = DateTime.Now.AddHours(-1) }));
            string second = NewPdf("Doc2" + account);
            Assert.Empty(await Save(profile, second));
            Assert.Equal(File.ReadAllBytes(second), File.ReadAllBytes(Path.Combine(app.Cloud.Folder("Dropbox", account, "Scans"), Path.GetFileName(second))));
            Assert.True(JsonConvert.DeserializeObject<TokenInfo>(DatabaseUtility.GetSystemSettings(TokenKey)).AccessTokenExpiration > DateTime.Now);
        }
        finally
        {
            Console.SetOut(console);
            DatabaseUtility.DeleteProfile(profile.ProfileId);
            DatabaseUtility.SetSystemSettings(TokenKey, previous ?? string.Empty);
        }
    }

    [Fact]
    public async Task Upload_WithNoToken_ARefusedToken_OrARefusedRenewal_EndsInSessionInvalid_AndKeepsTheLocalFile()
    {
        string account = "db" + Guid.NewGuid().ToString("N")[..8];
        string folder = app.Cloud.Folder("Dropbox", account, "Scans");
        app.Cloud.Expire("token-" + account);
        string previous = DatabaseUtility.GetSystemSettings(TokenKey);
        var profile = NewProfile("Scans");
        string file = NewPdf("Doc" + account);
        try
        {
            DatabaseUtility.SetSystemSettings(TokenKey, string.Empty);
            Assert.Equal([Constant.MESSAGE_DROPBOX_SESSION_INVALID + LanguageResourceManager.MSG_SESSION_INVALID], await Save(profile, file));

            // A token within its time is used as it is and the upload is refused; one past it is renewed first, and
            // the renewal is refused.
            foreach (var expires in new[] { DateTime.Now.AddHours(1), DateTime.Now.AddHours(-1) })
            {
                var token = new TokenInfo { AccessToken = "token-" + account, RefreshToken = "refresh-" + account, AccessTokenExpiration = expires };
                DatabaseUtility.SetSystemSettings(TokenKey, JsonConvert.SerializeObject(token));
                Assert.Equal([LanguageResourceManager.MSG_OP_FAILURE + " " + LanguageResourceManager.MSG_SESSION_INVALID], await Save(profile, file));
                Assert.True(File.Exists(file));
                Assert.Empty(Directory.GetFiles(folder));
            }
        }
        finally
        {
            DatabaseUtility.DeleteProfile(profile.ProfileId);
            DatabaseUtility.SetSystemSettings(TokenKey, previous ?? string.Empty);
        }
    }
}

using System.Text.Json.Nodes;
using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Extensions;
using Microsoft.Maui.Controls;
using Newtonsoft.Json.Linq;
using PrinoDex;
using QualaNor;
using SkiaSharp;
using WeltaTra;
using WeltaTra.Constants;
using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.Utilities;
using WeltaTra.ViewModels;
using WeltaTra.Views;
using WeltaTra.Views.Popups;
using static Program.Tests.WeltaTraTestKit;

namespace Program.Tests;

// Zapier: a document, a business card and an ID card scan each post their payload (document_scan,
// contact_scan, license_scan) to the profile's webhook. The destination panels that connect a webhook can't be built
// here, so each test stores a hooks.zapier.com address under the key the scan's post reads; the stand-in server
// (app.Cloud) answers the hook and keeps each post under Root/Zapier/<hook path>/.
[Collection("WeltaTra app")]
public class WeltaTraZapierTests(WeltaTraApp app)
{
    private MainPage Page => (MainPage)app.Hosted.Window.Page!;

    private ScanViewModel Scan => ViewModel<ScanViewModel>(Page, "gridScanView");

    private static readonly string OneDriveKey = GeneralSettingType.ONEDRIVE_ACCESS_TOKEN.ToString();

    [Fact]
    public async Task DocumentScan_UploadedToOneDrive_PostsDocumentScanWithTheUploadedFile()
    {
        string account = "zd" + Guid.NewGuid().ToString("N")[..8];
        string hook = NewHook();
        var (profile, file) = NewDocumentScan(hook);
        await OneDrive(account, async () =>
        {
            Assert.Empty(await SaveDocument(profile, file));
            var post = (await Posts(hook, 1)).Single();
            Assert.Equal("document_scan", (string?)post["EventType"]);
            var data = post["Data"]!;
            Assert.Equal((Path.GetFileName(file), new FileInfo(file).Length, "OneDrive", 1, "application/pdf"),
                ((string?)data["FileName"], (long?)data["FileSize"], (string?)data["StorageProvider"], (int?)data["PageCount"], (string?)data["FileType"]));
            Assert.True(File.Exists(Path.Combine(app.Cloud.Folder("OneDrive", account, "Zapier docs"), Path.GetFileName(file))));
        });
    }

    [Fact]
    public async Task RefusedPost_TheUploadAndTheLocalFileStay_AndNothingIsShown()
    {
        string account = "zr" + Guid.NewGuid().ToString("N")[..8];
        string hook = NewHook();
        app.Cloud.RetireHook(new Uri(hook).AbsolutePath);
        var (profile, file) = NewDocumentScan(hook);
        await OneDrive(account, async () =>
        {
            // ZapierService has no message of its own for a refused post: it logs the status and the save goes on.
            Assert.Empty(await SaveDocument(profile, file));
            Assert.True(File.Exists(Path.Combine(app.Cloud.Folder("OneDrive", account, "Zapier docs"), Path.GetFileName(file))));
            Assert.True(File.Exists(file));
            Assert.False(Directory.Exists(app.Cloud.HookFolder(new Uri(hook).AbsolutePath)));
        });
    }

    [Fact]
    public async Task ScannedCard_SavedWithAZapierProfile_PostsContactScanWithEachFieldInItsOwnField()
    {
        string hook = NewHook();
        string folder = Directory.CreateTempSubdirectory("weltatra-zapier-cards").FullName;
        var profile = new Profile
        {
            Name = "Zapier card " + Guid.NewGuid().ToString("N")[..6], ScanType = (int)ScanType.BusinessScan, Color = (int)ScanColor.Color,
            Destination = (int)BusinessDestinationType.Zapier, PageSize = (int)PageSize.LAYOUT_NONE, DPI = (int)DPI.DPI_300,
            FileType = (int)FileType.JPG, PageType = (int)PageType.SinglePage, FileNameType = (int)FileNameType.None,
        };
        DatabaseUtility.AddProfile(profile);
        DatabaseUtility.SetProfileSettings(BizCardAttributeType.ZAPIER_FOLDER_NAME.ToString(), folder, profile.ProfileId);
        // The key AddContactPopup's save reads the webhook under.
        DatabaseUtility.SetProfileSettings("ZapierURL", hook, profile.ProfileId);
        GlobalSettings.LoadProfiles();
        string last = "Lee" + Guid.NewGuid().ToString("N")[..8];
        var card = new BizCardContactModel
        {
            FirstName = "Ann", LastName = last, Title = "Sales Manager", Company = "Acme Tools", Address = "12 Main Street Springfield",
            Email = last + "@acme.example", OfficePhone = "555-0100", MobilePhone = "555-0101", Fax = "555-0102",
            Website = "www.acme.example", Notes = "Met at the fair",
        };
        GlobalSettings.IsBizLicenseValid = true;
        try
        {
            await app.RunAsync(() =>
            {
                var scan = ViewModel<ScanViewModel>(Page, "gridScanView");
                scan.LoadInitialSettings();
                scan.SelectScannerItemSelectCommand.Execute(scan.ScanProfiles.Single(p => p.Value == $"{profile.ProfileId}"));
            });
            AddContactPopup? popup = null;
            Task? shown = null;
            var image = new SKBitmap(300, 200);
            image.Erase(SKColors.White);
            await app.RunAsync(() =>
            {
                popup = new AddContactPopup([new BizCardPopupModel { FrontImage = image, BizCardContactModel = card }], CRUDType.Create, BizCardOperationType.Scan);
                shown = App.MainPage.ShowPopupAsync(popup, new PopupOptions { Shape = null });
            });
            await Until(() => Text(popup!, "FirstNameEntry") == "Ann");
            await app.RunAsync(() => popup!.FindByName<Button>("btnSaveContact").SendClicked());
            await shown!.WaitAsync(TimeSpan.FromSeconds(60));

            var post = (await Posts(hook, 1)).Single();
            Assert.Equal("contact_scan", (string?)post["EventType"]);
            var data = post["Data"]!;
            Assert.StartsWith(ScanViewModel.ZapierCardidOcr, (string?)data["CardId"]);
            Assert.Equal([card.FirstName, card.LastName, card.Title, card.Company, card.Address, card.Email, card.OfficePhone,
                card.MobilePhone, card.Fax, card.Website, card.Notes],
                new[] { "FirstName", "LastName", "Title", "Company", "Address", "Email", "OfficePhone", "MobilePhone", "Fax", "Website", "Notes" }
                    .Select(f => (string?)data[f]));
        }
        finally
        {
            GlobalSettings.IsBizLicenseValid = false;
        }
    }

    [Fact, Trait("Native", "OpenCv")]
    public async Task IdCard_ScannedWithAZapierProfile_PostsLicenseScanWithTheValuesRead()
    {
        string hook = NewHook();
        string dd = NewDD("Z");
        NewIdCardPages("weltatra-zapier-ids", Aamva(dd, "JANE", "ROE", "03021985", "03022030"), "DRIVER LICENSE", "CARD BACK");
        var (profile, folder) = NewIdSaveProfile("Zapier ID", "weltatra-zapier-idsave");
        profile.Destination = (int)IDDestinationType.Zapier;
        DatabaseUtility.UpdateProfile(profile);
        DatabaseUtility.SetProfileSettings(IDAttributeType.ZAPIER_FOLDER_NAME.ToString(), folder, profile.ProfileId);
        // The key the scan's license_scan post reads the webhook under.
        DatabaseUtility.SetProfileSettings(AppKey.ZAPIER_URL_KEY, hook, profile.ProfileId);
        GlobalSettings.LoadProfiles();
        GlobalSettings.IsIdLicenseValid = true;
        try
        {
            await SetAutoScan(app, false);
            await Choose(app, profile);
            await app.RunAsync(() => Scan.ScanStartCommand.Execute(null));
            await Until(() => Scan.TotalScans == "1");
            await app.RunAsync(() => Scan.ScanDoneCommand.Execute(null));

            var post = (await Posts(hook, 1, 90)).Single();
            Assert.Equal("license_scan", (string?)post["EventType"]);
            var data = post["Data"]!;
            Assert.StartsWith(ZapierPrefix.SCAN_LICENSE, (string?)data["ScanId"]);
            Assert.Equal(("JANE", "ROE", "03/02/1985", dd, "D1234567", "CA", "SACRAMENTO", "03/02/2030"),
                ((string?)data["FirstName"], (string?)data["LastName"], (string?)data["DateOfBirth"], (string?)data["Dd"],
                 (string?)data["LicenseNumber"], (string?)data["State"], (string?)data["City"], (string?)data["Expiration"]));
            Assert.NotNull(SearchUtility.GetIDCardContactById(dd));
            await Until(() => !MainPageViewModel.CurrentInstance!.IsLoading);
        }
        finally
        {
            GlobalSettings.IsIdLicenseValid = false;
            await app.RunAsync(() => Scan.LoadInitialSettings());
        }
    }

    /// <summary>A new catch hook's address.</summary>
    private static string NewHook() => $"https://hooks.zapier.com/hooks/catch/{Random.Shared.Next(100000, 999999)}/{Guid.NewGuid():N}/";

    /// <summary>The posts the server kept for the hook, once there are as many as expected.</summary>
    private async Task<List<JsonNode>> Posts(string hook, int count, int seconds = 30)
    {
        string folder = app.Cloud.HookFolder(new Uri(hook).AbsolutePath);
        await Until(() => Directory.Exists(folder) && Directory.GetFiles(folder, "*.json").Length >= count, seconds);
        return Directory.GetFiles(folder, "*.json").Order().Select(f => JsonNode.Parse(File.ReadAllText(f))!).ToList();
    }

    /// <summary>A one-page PDF and a OneDrive document profile whose webhook is the hook (stored as its panel reads it).</summary>
    private static (Profile, string) NewDocumentScan(string hook)
    {
        var profile = new Profile
        {
            Name = "Zapier doc " + Guid.NewGuid().ToString("N"), ScanType = (int)ScanType.DocumentScan, Destination = (int)DocumentDestinationType.OneDrive,
            FileType = (int)FileType.PDF, PageType = (int)PageType.MultiPage, FileNameType = (int)FileNameType.Numeric,
        };
        DatabaseUtility.AddProfile(profile);
        DatabaseUtility.SetProfileSettings(OutputAttributeType.ONEDRIVE_FOLDER_NAME.ToString(), "Zapier docs", profile.ProfileId);
        DatabaseUtility.SetProfileSettings(DocumentDestinationConstants.ONEDRIVE_EMAIL_RECIPIENTS_PROFILE_KEY, hook, profile.ProfileId);
        string file = Path.Combine(Directory.CreateTempSubdirectory("weltatra-zapier-doc").FullName, "Zap" + Guid.NewGuid().ToString("N")[..8] + "_1.pdf");
        using var page = new SKBitmap(400, 300);
        page.Erase(SKColors.White);
        Assert.True(FileUtility.CreatePdfFromBitmaps([page], file));
        return (profile, file);
    }

    /// <summary>Runs the test with the account's OneDrive token stored where the save reads it; set back after.</summary>
    private static async Task OneDrive(string account, Func<Task> test)
    {
        string kept = DatabaseUtility.GetSystemSettings(OneDriveKey);
        DatabaseUtility.SetSystemSettings(OneDriveKey, new JObject
        {
            ["token_type"] = "Bearer", ["access_token"] = "token-" + account, ["refresh_token"] = "refresh-" + account,
            ["expires_in"] = 3599, ["expires_at"] = DateTime.UtcNow.AddMinutes(30).ToString("o"),
        }.ToString(Newtonsoft.Json.Formatting.None));
        try
        {
            await test();
        }
        finally
        {
            DatabaseUtility.SetSystemSettings(OneDriveKey, kept ?? string.Empty);
        }
    }

    /// <summary>Saves as the scan does and gives the messages shown meanwhile (each closed with OK).</summary>
    private async Task<List<string>> SaveDocument(Profile profile, string file)
    {
        try
        {
            return await AnswerMessages(app, Page, () => FileUtility.SaveScanData(profile, file, true, false, false), seconds: 30);
        }
        finally
        {
            DatabaseUtility.DeleteProfile(profile.ProfileId);
        }
    }
}

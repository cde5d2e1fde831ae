using Microsoft.Maui.Controls;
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

// ID cards scanned on the scan screen from an ID profile, their PDF417 code read, saved to
// the ID index, the profile's folder and CSV; manual entry for a card whose code can't be read; the ID list's export.
// ID scanning sits behind the ID licence: each test sets the flag itself and sets it back in finally.
[Collection("WeltaTra app")]
public class WeltaTraIdScanTests(WeltaTraApp app)
{
    private MainPage Page => (MainPage)app.Hosted.Window.Page!;

    private ScanViewModel Scan => ViewModel<ScanViewModel>(Page, "gridScanView");

    private MainTopViewModel Top => ViewModel<MainTopViewModel>(Page, "gridMainTopView");

    [Fact, Trait("Native", "OpenCv")]
    public async Task IdCard_StartDone_ReadsTheBarcode_AndSavesTheCardToTheIndexTheFolderAndTheCsv()
    {
        string dd = NewDD("T");
        NewCardPages(Aamva(dd, "JOHN", "DOE", "06151990", "06152028"));
        var (profile, folder) = NewIdProfile();
        await Licensed(async () =>
        {
            await ScanOneCard(profile);
            var card = await Saved(dd);

            Assert.Equal(("JOHN", "DOE", "06/15/1990", "06/15/2028", "CA", "D1234567"),
                (card.FirstName, card.LastName, card.DOB, card.Expiration, card.State, card.LIC));
            // Front, back and portrait each get their own name; there is no face model here, so no portrait is saved.
            Assert.True(File.Exists(card.FullIDImageFrontPath));
            Assert.EndsWith(Constant.ID_BACK_SUFFIX + ".jpg", card.FullIDImageBackPath);
            Assert.True(File.Exists(card.FullIDImageBackPath));
            Assert.EndsWith(Constant.ID_PORTRAIT_SUFFIX + ".jpg", card.PortraitImagePath);
            Assert.False(File.Exists(card.PortraitImagePath));
            Assert.Equal(folder, Path.GetDirectoryName(card.FullIDImageFrontPath));

            string csv = Path.Combine(folder, Constant.CSV_WELTATRA_ID);
            await Until(() => File.Exists(csv) && File.ReadAllText(csv).Contains(dd));
            Assert.Contains("JOHN", File.ReadAllText(csv));
            await Until(() => !MainPageViewModel.CurrentInstance!.IsLoading);
        });
    }

    [Fact, Trait("Native", "OpenCv")]
    public async Task IdCard_WithIdSearchOn_OpensTheCardInAddIDPopup_FemaleAsFemale()
    {
        string dd = NewDD("T");
        NewCardPages(Aamva(dd, "MARY", "ROE", "01021985", "01022030", "2"));
        var (profile, _) = NewIdProfile();
        DatabaseUtility.SetSystemSettings(UtilityName.IS_IDCARD_SEARCH, bool.TrueString);
        try
        {
            await Licensed(async () =>
            {
                await ScanOneCard(profile);
                var popup = await Shown<AddIDPopup>(Page);
                await app.RunAsync(() =>
                {
                    Assert.Equal(("MARY", "ROE", "01/02/1985"), (Text(popup, "txtFirstName"), Text(popup, "txtLastName"), Text(popup, "txtDOB")));
                    var model = (IDCardModel)popup.BindingContext;
                    Assert.Equal((dd, Gender.Female), (model.DD, model.Sex));
                    popup.GetVisualTreeDescendants().OfType<Button>().First(b => b.Text == LanguageResourceManager.LBL_CANCEL).SendClicked();
                });
                await Until(() => !Modal<AddIDPopup>(Page).Any() && !MainPageViewModel.CurrentInstance!.IsLoading);
            });
        }
        finally
        {
            DatabaseUtility.SetSystemSettings(UtilityName.IS_IDCARD_SEARCH, bool.FalseString);
        }
    }

    [Fact]
    public async Task WithoutTheIdLicence_TheIdProfileIsNotOffered_AndAScanIsRefused()
    {
        NewCardPages(Aamva(NewDD("T"), "JOHN", "DOE", "06151990", "06152028"));
        var (profile, _) = NewIdProfile();
        await app.RunAsync(() =>
        {
            Assert.False(GlobalSettings.IsIdLicenseValid);
            Scan.LoadInitialSettings();
            Assert.DoesNotContain(Scan.ScanProfiles, p => p.Value == $"{profile.ProfileId}");
            GlobalSettings.ActiveProfile = profile;
            Scan.ScanStartCommand.Execute(null);
        });
        var message = await Shown<MessagePopup>(Page);
        await app.RunAsync(() =>
        {
            Assert.Equal(LanguageResourceManager.MSG_LICENSE_REQ_DRIVER, message.FindByName<Label>("lblMessage").Text);
            message.FindByName<Button>("btn1").SendClicked();
        });
        await Until(() => !Modal<MessagePopup>(Page).Any());
        Assert.Equal(string.Empty, Scan.TotalScans);
        await app.RunAsync(() => Scan.LoadInitialSettings());
    }

    [Fact, Trait("Native", "OpenCv")]
    public async Task UnreadableCard_OpensManualEntry_CancelSkipsIt_SaveOnlyAndSaveAndPrintSaveTheTypedCard()
    {
        NewCardPages(null);
        var (profile, folder) = NewIdProfile();
        string csv = Path.Combine(folder, Constant.CSV_WELTATRA_ID);
        await Licensed(async () =>
        {
            // Cancel: the card is skipped. Save and print is offered only with the INCLUDE_ISSUE_DATE setting on.
            DatabaseUtility.SetSystemSettings(UtilityName.INCLUDE_ISSUE_DATE, bool.FalseString);
            await ScanOneCard(profile);
            var popup = await Shown<ManualEntryPopup>(Page);
            await app.RunAsync(() =>
            {
                Assert.False(popup.FindByName<Button>("btnSaveAndPrint").IsVisible);
                popup.FindByName<Button>("btnCancel").SendClicked();
            });
            await Until(() => !Modal<ManualEntryPopup>(Page).Any() && !MainPageViewModel.CurrentInstance!.IsLoading);
            Assert.False(File.Exists(csv));

            // Save only, then Save and print: the typed data (trimmed) is saved under a new DD each time.
            DatabaseUtility.SetSystemSettings(UtilityName.INCLUDE_ISSUE_DATE, bool.TrueString);
            try
            {
                foreach (var button in new[] { "btnSaveOnly", "btnSaveAndPrint" })
                {
                    string last = "Manual" + Guid.NewGuid().ToString("N")[..6];
                    NewCardPages(null);
                    await ScanOneCard(profile);
                    popup = await Shown<ManualEntryPopup>(Page);
                    await app.RunAsync(() =>
                    {
                        popup.FindByName<Entry>("entryFirstName").Text = " Anna ";
                        popup.FindByName<Entry>("entryLastName").Text = last;
                        popup.FindByName<Entry>("entryDOB").Text = "03/04/1970";
                        popup.FindByName<Entry>("entryLicense").Text = "X998877";
                        popup.FindByName<Entry>("entryState").Text = "NY";
                        popup.FindByName<Entry>("entryExpires").Text = "03/04/2031";
                        popup.FindByName<Button>(button).SendClicked();
                    });
                    PelneBex.SearchModelIDCard? card = null;
                    await Until(() => (card = SearchUtility.SearchIDCards(last, PelneBex.SortOption.SortById).FirstOrDefault(c => c.LastName == last)) != null);
                    Assert.Equal(("Anna", "03/04/1970", "X998877", "NY", "03/04/2031"), (card!.FirstName, card.DOB, card.LIC, card.State, card.Expiration));
                    Assert.Equal(32, card.DD.Length);
                    Assert.True(File.Exists(card.FullIDImageFrontPath));
                    await Until(() => File.Exists(csv) && File.ReadAllText(csv).Contains(last));
                    await Until(() => !MainPageViewModel.CurrentInstance!.IsLoading);
                }
            }
            finally
            {
                DatabaseUtility.SetSystemSettings(UtilityName.INCLUDE_ISSUE_DATE, bool.FalseString);
            }
        });
    }

    [Fact, Trait("Native", "OpenCv")]
    public async Task ScannedCard_ShowsInTheIdListWithItsSex_AndExportWritesTheListToCsv()
    {
        string dd = NewDD("T");
        NewCardPages(Aamva(dd, "PAULA", "POE", "11111971", "11112029", "2"));
        var (profile, _) = NewIdProfile();
        string exportFolder = Directory.CreateTempSubdirectory("weltatra-export").FullName;
        await Licensed(async () =>
        {
            await ScanOneCard(profile);
            await Saved(dd);
            var view = (IDView)Page.FindByName<Grid>("gridIDView").Children.Single();
            var ids = (IDViewModel)view.BindingContext;
            Environment.SetEnvironmentVariable("FOLDER_PICKER_PATH", exportFolder);
            try
            {
                await app.RunAsync(() =>
                {
                    // The side menu's ID item shows the ID view and reloads its list.
                    ids.SearchText = string.Empty;
                    var side = (MainSideView)Page.FindByName<Border>("frameSideView").Content;
                    var tap = side.FindByName<Border>("frameIdMenu").GestureRecognizers.OfType<TapGestureRecognizer>().Single();
                    tap.Command.Execute(tap.CommandParameter);
                    Assert.True(Page.FindByName<Grid>("gridIDView").IsVisible);
                    Assert.Contains(ids.IDLists, c => c.DD == dd && c.FirstName == "PAULA" && c.Sex == Gender.Female);
                    view.FindByName<Button>("btnExportIDs").SendClicked();
                });
                string file = Path.Combine(exportFolder, $"IDScanList [{DateTime.Now:M-d-yyyy}].csv");
                await Until(() => File.Exists(file) && File.ReadAllText(file).Contains(dd));
                Assert.Contains("PAULA", File.ReadAllText(file));
            }
            finally
            {
                Environment.SetEnvironmentVariable("FOLDER_PICKER_PATH", null);
                await app.RunAsync(() => MainPageViewModel.CurrentInstance!.NavigateView(NavigationMenu.Scan));
            }
        });
    }

    /// <summary>The scanner stand-in at a new folder holding one card, with the PDF417 code of the AAMVA text or none.</summary>
    private static void NewCardPages(string? aamva) => NewIdCardPages("weltatra-ids", aamva, "DRIVER LICENSE", "CARD BACK");

    /// <summary>An ID profile saving JPG images and the ID CSV into a new folder; retention off, ID search off.</summary>
    private static (Profile, string) NewIdProfile() => NewIdSaveProfile("ID test", "weltatra-idsave");

    /// <summary>Picks the stand-in scanner and the profile, then Start scans the card and Done processes it.</summary>
    private async Task ScanOneCard(Profile profile)
    {
        await SetAutoScan(false);
        await Choose(app, profile);
        await app.RunAsync(() => Scan.ScanStartCommand.Execute(null));
        await Until(() => Scan.TotalScans == "1");
        Assert.True(Scan.IsIDScanVisible);
        await app.RunAsync(() => Scan.ScanDoneCommand.Execute(null));
    }

    private static async Task<PelneBex.SearchModelIDCard> Saved(string dd)
    {
        PelneBex.SearchModelIDCard? card = null;
        await Until(() => (card = SearchUtility.GetIDCardContactById(dd)) != null, 60);
        return card!;
    }

    private async Task SetAutoScan(bool on)
    {
        await app.RunAsync(() =>
        {
            if (Top.IsAutoScanEnable != on)
                Top.AutoScanCommand.Execute(null);
        });
    }

    private async Task Licensed(Func<Task> body)
    {
        GlobalSettings.IsIdLicenseValid = true;
        try
        {
            await body();
        }
        finally
        {
            GlobalSettings.IsIdLicenseValid = false;
            await app.RunAsync(() => Scan.LoadInitialSettings());
        }
    }
}

using CommunityToolkit.Maui.Views;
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

// Business cards scanned on the scan screen and in the AI card queue, each card OCR'd and read
// into the contact popup. Business scanning sits behind the business licence: each test sets the flag itself and sets
// it back in finally.
[Collection("WeltaTra app")]
public class WeltaTraBizScanTests(WeltaTraApp app)
{
    static WeltaTraBizScanTests()
    {
        UseDebianTessdata();
    }

    private static readonly string[] John = ["Name: John Smith", "Title: Manager", "Company: Lumina Ltd", "Email: smith@lumina.com",
        "Phone: 0711 123456", "Cell: 0170 1234567", "Address: 12 Main Street"];

    private MainPage Page => (MainPage)app.Hosted.Window.Page!;

    private ScanViewModel Scan => ViewModel<ScanViewModel>(Page, "gridScanView");

    [Fact, Trait("Native", "OpenCv")]
    public async Task BusinessCards_StartNextDone_ReadTheFirstCardIntoTheContactPopup()
    {
        string cards = NewCards(John);
        var profile = NewBusinessProfile();
        DatabaseUtility.SetSystemSettings("USE_BIZ", bool.FalseString);
        await SetAutoScan(app, false);
        await Licensed(async () =>
        {
            await Choose(app, profile);
            await app.RunAsync(() => Scan.ScanStartCommand.Execute(null));
            await Until(() => Scan.TotalScans == "1");
            Assert.True(Scan.IsBizCardScanVisible);

            DrawCard(cards, 1, "Name: Ulf Lindgren", "Email: ulf@lindgren.se");
            await app.RunAsync(() => Scan.ScanNextCommand.Execute(null));
            await Until(() => Scan.TotalScans == "2");

            await app.RunAsync(() => Scan.ScanDoneCommand.Execute(null));
            var popup = await Shown<AddContactPopup>(Page, 120);
            await Until(() => Text(popup, "FirstNameEntry") != "");
            // The entries the popup's pieces agree on: Email in AddressEntry, office phone in EmailEntry, cell in
            // PhoneEntry, the address in NotesEditor.
            await app.RunAsync(() =>
            {
                Assert.Equal(("John", "Smith", "Manager", "Lumina Ltd"),
                    (Text(popup, "FirstNameEntry"), Text(popup, "LastNameEntry"), Text(popup, "TitleEntry"), Text(popup, "CompanyEntry")));
                Assert.Equal(("smith@lumina.com", "0711 123456", "0170 1234567", "12 Main Street"),
                    (Text(popup, "AddressEntry"), Text(popup, "EmailEntry"), Text(popup, "PhoneEntry"), Text(popup, "NotesEditor")));
            });
            await Close(popup);
        });
    }

    [Fact, Trait("Native", "OpenCv")]
    public async Task AiCardReading_WithNoModel_EndsWithAnEmptyContactWhenTheModelIsNotDownloaded()
    {
        DatabaseUtility.SetSystemSettings("USE_BIZ", bool.TrueString);
        try
        {
            Task<BizCardContactModel> read = null!;
            await app.RunAsync(() => read = GlobalUtility.ReadBizCardData([Card(John)]));
            // No model here: the app asks to download it (or tells that there is no connection); the user declines.
            var prompt = await Shown<MessagePopup>(Page, 120);
            await app.RunAsync(() =>
            {
                var cancel = prompt.FindByName<Button>("btn2");
                (cancel.IsVisible ? cancel : prompt.FindByName<Button>("btn1")).SendClicked();
            });
            var contact = await read.WaitAsync(TimeSpan.FromSeconds(60));
            Assert.True(string.IsNullOrEmpty(contact.FirstName + contact.Email + contact.Company));
        }
        finally
        {
            DatabaseUtility.SetSystemSettings("USE_BIZ", bool.FalseString);
        }
    }

    [Fact, Trait("Native", "OpenCv")]
    public async Task AiCardReading_OnTheNpu_DownloadsAndExtractsTheGpuZip()
    {
        // The card model is in place; the GPU zip named by the app information is served by the stand-in.
        string common = GlobalUtility.GetCommonFolderPath(), bcs = $"bcs-{Guid.NewGuid():N}", llm = $"llm-{Guid.NewGuid():N}";
        foreach (var file in new[] { "model.pt", "interpreterModel.bin", "training_BC.txt" })
            File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(common, bcs)).FullName, file), "placeholder");
        string[] gpuFiles = ["network_server.pyc", "OCR_GPU_server.pyc", "detect_merge_edge_py.pyc", "LanreviaAddXMP.exe", "detect_merge_edge_py.exe", "easyocr_server.exe"];
        ServeModelZip(app, llm, gpuFiles);
        await ServeAppInfo(app, "1.0", "https://downloads.example/scanx/none.exe", $"https://downloads.example/scanx/models/{bcs}.zip",
            $"https://downloads.example/scanx/models/{llm}.zip");
        DatabaseUtility.SetSystemSettings("USE_BIZ", bool.TrueString);
        DatabaseUtility.SetSystemSettings("USE_NPU", bool.TrueString);
        try
        {
            Task<BizCardContactModel> read = null!;
            await app.RunAsync(() => read = GlobalUtility.ReadBizCardData([Card(John)]));
            var offer = await Shown<MessagePopup>(Page, 120);
            await app.RunAsync(() => offer.FindByName<Button>("btn1").SendClicked());
            await read.WaitAsync(TimeSpan.FromSeconds(120));
            Assert.Equal(Path.Combine(common, llm), AppManager.LLMGPUFolder);
            Assert.All(gpuFiles, file => Assert.True(File.Exists(Path.Combine(AppManager.LLMGPUFolder, file))));
            Assert.False(File.Exists(Path.Combine(common, llm + ".zip")));
        }
        finally
        {
            DatabaseUtility.SetSystemSettings("USE_BIZ", bool.FalseString);
            DatabaseUtility.SetSystemSettings("USE_NPU", bool.FalseString);
            foreach (var folder in new[] { bcs, llm })
                if (Directory.Exists(Path.Combine(common, folder)))
                    Directory.Delete(Path.Combine(common, folder), true);
        }
    }

    [Fact]
    public async Task WithoutTheBusinessLicence_TheBusinessProfileIsNotOffered_AndAScanIsRefused()
    {
        string cards = NewCards(John);
        var profile = NewBusinessProfile();
        await SetAutoScan(app, false);
        await app.RunAsync(() =>
        {
            Assert.False(GlobalSettings.IsBizLicenseValid);
            Scan.LoadInitialSettings();
            Assert.DoesNotContain(Scan.ScanProfiles, p => p.Value == $"{profile.ProfileId}");
            GlobalSettings.ActiveProfile = profile;
            Scan.ScanStartCommand.Execute(null);
        });
        var message = await Shown<MessagePopup>(Page, 120);
        await app.RunAsync(() =>
        {
            Assert.Equal(LanguageResourceManager.MSG_LICENSE_REQ_BUSINESS, message.FindByName<Label>("lblMessage").Text);
            message.FindByName<Button>("btn1").SendClicked();
        });
        await Until(() => !Modal<MessagePopup>(Page).Any());
        Assert.Equal(string.Empty, Scan.TotalScans);
        Assert.False(Scan.IsBizCardScanVisible);
        await app.RunAsync(() => Scan.LoadInitialSettings());
    }

    [Fact, Trait("Native", "OpenCv")]
    public async Task AiCardQueue_CountsTheCards_ScanMoreAddsCards_AndEachReadCardOpensTheContactPopup()
    {
        string cards = NewCards(John);
        DrawCard(cards, 1, "Name: Lars Lindgren", "Email: lars@lindgren.se");
        var profile = NewBusinessProfile();
        DatabaseUtility.SetSystemSettings("USE_BIZ", bool.FalseString);
        await CloseProductRegistration(app);
        await SetAutoScan(app, false);
        await Licensed(async () =>
        {
            await Choose(app, profile);
            await SetAutoScan(app, true);
            AIBusinessScanView view = null!;
            try
            {
                // Auto-scan takes the loaded cards with no click and shows the queue.
                await Until(() => (view = QueueView()) != null && ((AIBusinessScanViewModel)view.BindingContext).ScannedCount == 2, 60);
                var queue = (AIBusinessScanViewModel)view.BindingContext;
                Assert.True(MainPage.popupAIViewer.IsVisible);
                Assert.Equal(2, queue.ProcessingCount);

                // Each card read opens the contact popup, one at a time.
                var first = await Shown<AddContactPopup>(Page, 120);
                await Until(() => Text(first, "FirstNameEntry") != "");
                string firstName = Text(first, "FirstNameEntry");
                Assert.Contains(firstName, new[] { "John", "Lars" });
                await Until(() => queue.ProcessingCards[0].Progress == 1.0);
                await Close(first);
                var second = await Shown<AddContactPopup>(Page, 120);
                await Until(() => Text(second, "FirstNameEntry") != "");
                Assert.Equal(firstName == "John" ? "Lars" : "John", Text(second, "FirstNameEntry"));
                await Close(second);
                await Until(() => queue.ProcessingCount == 0 && queue.IsCloseEnable);

                // Scan more: one more card from the scanner, read into a contact popup.
                await SetAutoScan(app, false);
                DrawCard(cards, 2, "Name: Sigrid Wulff", "Email: sigrid@wulff.se");
                await app.RunAsync(() => view.FindByName<Button>("btnScanMore").Command.Execute(null));
                await Until(() => queue.ScannedCount == 1 || queue.ScannedCount == 3);
                var third = await Shown<AddContactPopup>(Page, 120);
                await Until(() => Text(third, "FirstNameEntry") != "");
                Assert.Equal("Sigrid", Text(third, "FirstNameEntry"));
                await Close(third);

                // All done hides the queue.
                await Until(() => view.FindByName<Button>("lblAllDone").IsEnabled);
                await app.RunAsync(() => view.FindByName<Button>("lblAllDone").SendClicked());
                Assert.False(MainPage.popupAIViewer.IsVisible);
            }
            finally
            {
                await SetAutoScan(app, false);
                DatabaseUtility.SetSystemSettings("USE_BIZ", bool.FalseString);
            }
        });
    }

    private AIBusinessScanView? QueueView() =>
        MainPage.popupAIViewer?.GetVisualTreeDescendants().OfType<AIBusinessScanView>().FirstOrDefault();

    /// <summary>Closes a contact popup with its close button (a created card is discarded).</summary>
    private async Task Close(AddContactPopup popup)
    {
        await app.RunAsync(() =>
        {
            var close = popup.GetVisualTreeDescendants().OfType<Button>().FirstOrDefault(b => b.Text == LanguageResourceManager.LBL_CLOSE);
            if (close != null)
                close.SendClicked();
            else
                popup.CloseAsync();
        });
        await Until(() => !Modal<AddContactPopup>(Page).Contains(popup));
    }

    private async Task Licensed(Func<Task> body)
    {
        GlobalSettings.IsBizLicenseValid = true;
        try
        {
            await body();
        }
        finally
        {
            GlobalSettings.IsBizLicenseValid = false;
            await app.RunAsync(() => Scan.LoadInitialSettings());
        }
    }

    private static Profile NewBusinessProfile()
    {
        var profile = new Profile
        {
            Name = "Card test " + Guid.NewGuid().ToString("N")[..6],
            ScanType = (int)ScanType.BusinessScan,
            Color = (int)ScanColor.Color,
            PageSize = (int)PageSize.LAYOUT_NONE,
            DPI = (int)DPI.DPI_300,
        };
        DatabaseUtility.AddProfile(profile);
        GlobalSettings.LoadProfiles();
        return profile;
    }

    /// <summary>Attaches the scanner stand-in to a new folder holding one card.</summary>
    private static string NewCards(params string[] lines)
    {
        string folder = Directory.CreateTempSubdirectory("weltatra-cards").FullName;
        DrawCard(folder, 0, lines);
        AttachScanner(folder);
        return folder;
    }

    private static void DrawCard(string folder, int index, params string[] lines)
    {
        using var card = Card(lines);
        SavePng(card, Path.Combine(folder, $"card{index:D2}.png"));
    }

    /// <summary>A white card with black lines of text, big enough for Tesseract.</summary>
    private static SKBitmap Card(params string[] lines)
    {
        var card = new SKBitmap(1200, 100 + 70 * lines.Length);
        card.Erase(SKColors.White);
        using var canvas = new SKCanvas(card);
        for (int i = 0; i < lines.Length; i++)
            DrawText(canvas, lines[i], 50, 90 + 70 * i, 44);
        return card;
    }
}

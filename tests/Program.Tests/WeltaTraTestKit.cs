using System.Runtime.InteropServices;
using Microsoft.Maui.Controls;
using PrinoDex;
using QualaNor;
using SkiaSharp;
using WeltaTra;
using WeltaTra.Constants;
using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.ViewModels;
using WeltaTra.Views;
using WeltaTra.Views.Popups;
using ZXing;
using ZXing.Common;

namespace Program.Tests;

// The helpers the WeltaTra test classes share: waiting, the main page's views and popups, the scanner stand-in's pages
// and ID cards with their PDF417 code.
internal static class WeltaTraTestKit
{
    /// <summary>Serves the app-information text from the stand-in's download host and re-runs the start's reading of it.</summary>
    public static async Task ServeAppInfo(WeltaTraApp app, string version, string installerUrl,
        string bcsUrl = "https://downloads.example/scanx/models/bcs.zip", string llmUrl = "https://downloads.example/scanx/models/llmgpu.zip")
    {
        string folder = Directory.CreateDirectory(Path.Combine(app.Cloud.AppInfoFolder, "scanx")).FullName;
        File.WriteAllText(Path.Combine(folder, "appinfo"), $"version=\"{version}\"\nmacCatalystPath=\"{installerUrl}\"\n" +
            $"changelogsNotes=https://downloads.example/scanx/notes\npurchaseURL=https://downloads.example/buy\nbizCardModelPath={bcsUrl}\nLLMGPUUrl={llmUrl}\n");
        await app.Hosted.Dispatcher.DispatchAsync(AppManager.GetAppData);
        Assert.Equal(version, AppManager.UpdateVersion);
    }

    /// <summary>Puts a model zip (the files in a folder of its name) on the download host at scanx/models/NAME.zip.</summary>
    public static void ServeModelZip(WeltaTraApp app, string name, params string[] files)
    {
        string models = Directory.CreateDirectory(Path.Combine(app.Cloud.AppInfoFolder, "scanx", "models")).FullName;
        using var zip = System.IO.Compression.ZipFile.Open(Path.Combine(models, name + ".zip"), System.IO.Compression.ZipArchiveMode.Create);
        foreach (var file in files)
            using (var writer = new StreamWriter(zip.CreateEntry($"{name}/{file}").Open()))
                writer.Write("placeholder " + file);
    }

    public static async Task Until(Func<bool> condition, int seconds = 30)
    {
        var deadline = DateTime.UtcNow.AddSeconds(seconds);
        while (!condition())
        {
            Assert.True(DateTime.UtcNow < deadline, "timed out");
            await Task.Delay(100);
        }
    }

    /// <summary>The image service loads Tesseract's data from tessdata beside the program: point it at Debian's.</summary>
    public static void UseDebianTessdata()
    {
        string tessdata = Path.Combine(AppContext.BaseDirectory, "tessdata");
        if (!Directory.Exists(tessdata))
            Directory.CreateSymbolicLink(tessdata, "/usr/share/tesseract-ocr/5/tessdata");
    }

    /// <summary>The view model of the one view in the main page's grid of the name.</summary>
    public static T ViewModel<T>(MainPage page, string grid) => (T)page.FindByName<Grid>(grid).Children.OfType<View>().Single().BindingContext;

    public static IEnumerable<T> Modal<T>(MainPage page) where T : Element =>
        page.Navigation.ModalStack.ToList().SelectMany(m => m.GetVisualTreeDescendants()).OfType<T>();

    /// <summary>Waits for a popup of the type to be shown on the main page.</summary>
    public static async Task<T> Shown<T>(MainPage page, int seconds = 60) where T : Element
    {
        T? popup = null;
        await Until(() => (popup = Modal<T>(page).FirstOrDefault()) != null, seconds);
        return popup!;
    }

    /// <summary>
    /// Runs the work on the app's thread and, until it ends, answers each message popup it shows with its first button
    /// (typing entry into the popup's entry first, when given); gives the messages' texts.
    /// </summary>
    public static async Task<List<string>> AnswerMessages(WeltaTraApp app, MainPage page, Func<Task> work, string entry = null, int seconds = 60)
    {
        var messages = new List<string>();
        Task running = null!;
        await app.RunAsync(() => running = work());
        var deadline = DateTime.UtcNow.AddSeconds(seconds);
        while (!running.IsCompleted)
        {
            Assert.True(DateTime.UtcNow < deadline, "timed out");
            var message = Modal<MessagePopup>(page).FirstOrDefault();
            if (message != null)
            {
                await app.RunAsync(() =>
                {
                    messages.Add(message.FindByName<Label>("lblMessage").Text);
                    if (entry != null)
                        message.FindByName<Entry>("txtEntry").Text = entry;
                    message.FindByName<Button>("btn1").SendClicked();
                });
                await Until(() => !Modal<MessagePopup>(page).Contains(message));
            }
            await Task.Delay(100);
        }
        await running;
        return messages;
    }

    /// <summary>
    /// Plays the web view of the sign-in popup shown (no renderer here): loads its page, follows the web redirects and
    /// reports the address it ends at as the web view's Navigated event.
    /// </summary>
    public static async Task SignIn(WeltaTraApp app, MainPage page)
    {
        var browser = await Shown<PSBrowser>(page);
        string url = ((UrlWebViewSource)browser.Source).Url;
        using var client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
        while (url.StartsWith("http"))
        {
            using var response = await client.GetAsync(url);
            if (response.Headers.Location == null)
                break;
            url = response.Headers.Location.OriginalString;
        }
        await app.RunAsync(() => ((IWebViewController)browser).SendNavigated(
            new WebNavigatedEventArgs(WebNavigationEvent.NewPage, browser.Source, url, WebNavigationResult.Success)));
    }

    public static string Text(Element popup, string name) =>
        (popup.FindByName(name) as InputView)?.Text ?? string.Empty;

    /// <summary>
    /// Picks the stand-in scanner and the profile on the scan screen, which is shown from the side menu (and gives the
    /// scan the file name, if one is given).
    /// </summary>
    public static async Task Choose(WeltaTraApp app, Profile profile, string? scanFileName = null)
    {
        await app.RunAsync(() =>
        {
            var scan = ViewModel<ScanViewModel>((MainPage)app.Hosted.Window.Page!, "gridScanView");
            var scannerService = App.GetService<IScannerService>();
            scannerService.RefreshSources();
            GlobalSettings.SelectedScanner = scannerService.GetSources().Single().Source;
            scan.LoadInitialSettings();
            scan.SelectScannerItemSelectCommand.Execute(scan.ScanProfiles.Single(p => p.Value == $"{profile.ProfileId}"));
            if (scanFileName != null)
                scan.ScanFileName = scanFileName;
            var side = ((MainPage)app.Hosted.Window.Page!).FindByName<Border>("frameSideView").Content;
            var tap = side.FindByName<Border>("frameScanMenu").GestureRecognizers.OfType<TapGestureRecognizer>().Single();
            tap.Command.Execute(tap.CommandParameter);
        });
        await Until(() => !MainPageViewModel.CurrentInstance!.IsLoading);
    }

    /// <summary>Turns auto-scan on or off through the top bar's toggle.</summary>
    public static async Task SetAutoScan(WeltaTraApp app, bool on)
    {
        await app.RunAsync(() =>
        {
            var top = ViewModel<MainTopViewModel>((MainPage)app.Hosted.Window.Page!, "gridMainTopView");
            if (top.IsAutoScanEnable != on)
                top.AutoScanCommand.Execute(null);
        });
        Assert.Equal(on.ToString(), DatabaseUtility.GetSystemSettings(GlobalVar.KEY_AUTO_SCAN_ENABLE));
    }

    /// <summary>
    /// The app starts its feeder polling only after the product registration popup it shows at start is closed
    /// (MainPage.LoadData): the user's click on its close button, once it is shown.
    /// </summary>
    public static async Task CloseProductRegistration(WeltaTraApp app)
    {
        for (int i = 0; i < 150; i++)
        {
            bool closed = false;
            await app.RunAsync(() =>
            {
                foreach (var button in Modal<Button>((MainPage)app.Hosted.Window.Page!).ToList())
                    if (button.Parent is StackLayout layout && layout.Children.OfType<PSBrowser>().Any())
                    {
                        button.SendPressed();
                        closed = true;
                    }
            });
            if (closed)
                return;
            await Task.Delay(100);
        }
    }

    /// <summary>Points the scanner stand-in at the folder of pages.</summary>
    public static void AttachScanner(string folder) => Environment.SetEnvironmentVariable("SCANNER_DEVICE_PAGES", folder);

    public static void SavePng(SKBitmap bitmap, string path)
    {
        using var png = bitmap.Encode(SKEncodedImageFormat.Png, 100);
        File.WriteAllBytes(path, png.ToArray());
    }

    /// <summary>Black text in DejaVu Sans of the size, its baseline starting at (x, y).</summary>
    public static void DrawText(SKCanvas canvas, string text, float x, float y, float size)
    {
        using var font = new SKFont(SKTypeface.FromFamilyName("DejaVu Sans"), size);
        using var paint = new SKPaint { Color = SKColors.Black, IsAntialias = true };
        canvas.DrawText(text, x, y, font, paint);
    }

    public static string NewDD(string prefix) => prefix + Guid.NewGuid().ToString("N")[..15].ToUpperInvariant();

    // AAMVA file: compliance indicator, "ANSI ", issuer number, version, jurisdiction version, one subfile
    // designator (type, offset, length), then the DL subfile, its elements one a line, ended by CR. The reader parses
    // only a code that holds a name (DAA or DCS).
    public static string AamvaFile(params string[] elements)
    {
        string subfile = "DL" + string.Join("\n", elements) + "\r";
        string header = "@\n\u001e\rANSI 636014080001DL";
        return header + (header.Length + 8).ToString("0000") + subfile.Length.ToString("0000") + subfile;
    }

    /// <summary>A California licence of the holder (US dates, MMDDCCYY).</summary>
    public static string Aamva(string dd, string first, string last, string dob, string expires, string sex = "1") =>
        AamvaFile("DAQD1234567", "DCS" + last, "DAC" + first, "DAA" + last + "," + first, "DBD01152020", "DBB" + dob,
            "DBA" + expires, "DBC" + sex, "DAYBRO", "DAU070 IN", "DAG123 MAIN ST", "DAISACRAMENTO", "DAJCA", "DAK958140000  ",
            "DCF" + dd, "DCGUSA", "DCAC", "DCBB", "DCDNONE");

    /// <summary>An ID card's front: the text (if any) and the PDF417 code of the AAMVA text (if any).</summary>
    public static SKBitmap IdCardFront(string? aamva, string? text = null)
    {
        var front = new SKBitmap(1200, 760);
        front.Erase(new SKColor(230, 236, 245));
        if (text != null)
            using (var canvas = new SKCanvas(front))
                DrawText(canvas, text, 80, 140, 60);
        if (aamva != null)
        {
            var pixels = new BarcodeWriterPixelData
            {
                Format = BarcodeFormat.PDF_417,
                Options = new EncodingOptions { Width = 900, Height = 300, Margin = 10 }
            }.Write(aamva);
            using var code = new SKBitmap(new SKImageInfo(pixels.Width, pixels.Height, SKColorType.Bgra8888, SKAlphaType.Premul));
            Marshal.Copy(pixels.Pixels, 0, code.GetPixels(), pixels.Pixels.Length);
            using var canvas = new SKCanvas(front);
            canvas.DrawBitmap(code, new SKPoint(120, 380));
        }
        return front;
    }

    /// <summary>An ID card's white back, with the text if any.</summary>
    public static SKBitmap IdCardBack(string? text = null)
    {
        var back = new SKBitmap(1200, 760);
        back.Erase(SKColors.White);
        if (text != null)
            using (var canvas = new SKCanvas(back))
                DrawText(canvas, text, 80, 140, 60);
        return back;
    }

    /// <summary>
    /// Attaches the scanner stand-in to a new folder holding one card: its front (with the PDF417 code of the AAMVA
    /// text, or none) and its back, which the duplex scan brings as one batch.
    /// </summary>
    public static string NewIdCardPages(string folderPrefix, string? aamva, string? frontText = null, string? backText = null)
    {
        string folder = Directory.CreateTempSubdirectory(folderPrefix).FullName;
        using (var front = IdCardFront(aamva, frontText))
            SavePng(front, Path.Combine(folder, "card00.png"));
        using (var back = IdCardBack(backText))
            SavePng(back, Path.Combine(folder, "card01.png"));
        AttachScanner(folder);
        return folder;
    }

    /// <summary>An ID profile saving JPG images and the ID CSV into a new folder; retention off, ID search off.</summary>
    public static (Profile, string) NewIdSaveProfile(string name, string folderPrefix)
    {
        string folder = Directory.CreateTempSubdirectory(folderPrefix).FullName;
        var profile = new Profile
        {
            Name = name + " " + Guid.NewGuid().ToString("N")[..6],
            ScanType = (int)ScanType.IDScan,
            Color = (int)ScanColor.Color,
            Destination = (int)IDDestinationType.CSVExcel,
            PageSize = (int)PageSize.LAYOUT_NONE,
            DPI = (int)DPI.DPI_300,
            FileType = (int)FileType.JPG,
            FileNameType = (int)FileNameType.None,
        };
        DatabaseUtility.AddProfile(profile);
        DatabaseUtility.SetProfileSettings(IDAttributeType.CSV_EXCEL_LOCAL_FOLDER.ToString(), folder, profile.ProfileId);
        DatabaseUtility.SetSystemSettings(UtilityName.IS_IDCARD_SEARCH, bool.FalseString);
        GlobalSettings.IsIDDataRetainEnabled = false;
        GlobalSettings.LoadProfiles();
        return (profile, folder);
    }

    /// <summary>
    /// A document profile saving one file of the type into a new local folder, with no prompt (changed as given). No
    /// setting is stored: a new install starts with the page review (DocumentProcessingPopup, built from hidden strings)
    /// off.
    /// </summary>
    public static (Profile, string) NewDocumentProfile(FileType fileType, Action<Profile>? change = null)
    {
        string folder = Directory.CreateTempSubdirectory("weltatra-scans").FullName;
        var profile = new Profile
        {
            Name = "Scan test " + Guid.NewGuid().ToString("N")[..6],
            ScanType = (int)ScanType.DocumentScan,
            Color = (int)ScanColor.Grayscale,
            Destination = (int)DocumentDestinationType.LocalFile,
            PageSize = (int)PageSize.LAYOUT_NONE,
            DPI = (int)DPI.DPI_100,
            FileType = (int)fileType,
            PageType = (int)PageType.MultiPage,
            FileNameType = (int)FileNameType.None,
        };
        change?.Invoke(profile);
        DatabaseUtility.AddProfile(profile);
        DatabaseUtility.SetProfileSettings(OutputAttributeType.LOCAL_DESTINATION_LOCAL_FOLDER.ToString(), folder, profile.ProfileId);
        GlobalSettings.LoadProfiles();
        return (profile, folder);
    }
}

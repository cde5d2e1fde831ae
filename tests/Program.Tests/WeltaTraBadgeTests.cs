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

// Issue 16, job 5: the badge after an ID scan, as the print-after-scan behaviour chooses. The print settings are set
// under the keys their editors write (EditPrinterSettings, the profile editor's print switch). The printer is CUPS's
// PDF queue "PDF" (cups-pdf, set up and started by .ci/run), listed through the winspool stand-in; its prints land as
// PDF files in ~/PDF. ID scanning sits behind the ID licence: each test sets the flag itself and sets it back.
[Collection("WeltaTra app")]
public class WeltaTraBadgeTests(WeltaTraApp app)
{
    private const string Printer = "PDF";

    private MainPage Page => (MainPage)app.Hosted.Window.Page!;

    private ScanViewModel Scan => (ScanViewModel)Page.FindByName<Grid>("gridScanView").Children.OfType<View>().Single().BindingContext;

    private MainTopViewModel Top => (MainTopViewModel)Page.FindByName<Grid>("gridMainTopView").Children.OfType<View>().Single().BindingContext;

    [Fact, Trait("Native", "OpenCv")]
    public async Task ReviewThenPrint_PreviewShowsTheHoldersBadge_AndPrintSendsItToThePrinter()
    {
        var profile = NewIdProfile("JOHN", "DOE");
        PrintSettings(PrintAfterScanBehavior.ReviewThenPrint, Printer);
        int printed = PrintedFiles();
        await Licensed(async () =>
        {
            await ScanOneCard(profile);
            var preview = await Shown<PrintPreviewPopup>();
            StreamImageSource? source = null;
            await app.RunAsync(() =>
            {
                Assert.Equal("JOHN DOE", preview.FindByName<Label>("lblPersonName").Text);
                Assert.Equal(Printer, preview.FindByName<Label>("lblPrinterName").Text);
                source = Assert.IsType<StreamImageSource>(preview.FindByName<Image>("imgPreview").Source);
            });
            using var badge = SKBitmap.Decode(await source!.Stream(CancellationToken.None));
            var template = DatabaseUtility.GetDefaultPrintTemplate()!;
            Assert.InRange(badge.Width, (int)(template.WidthInches * 96) - 2, (int)(template.WidthInches * 96) + 2);
            Assert.False(Modal<AutoPrintCountdownPopup>().Any());

            await app.RunAsync(() => preview.FindByName<Button>("btnPrint").SendClicked());
            await Until(() => !Modal<PrintPreviewPopup>().Any());
            await Until(() => PrintedFiles() > printed, 60);
        });
    }

    [Fact, Trait("Native", "OpenCv")]
    public async Task AutoPrint_CountsDownThenPrints_AndAMissingPrinterAsksTheUserInstead()
    {
        // The configured printer is not in the list: after the countdown the error popup names the holder and the
        // printer, and Cancel prints nothing.
        var profile = NewIdProfile("MARY", "ROE");
        PrintSettings(PrintAfterScanBehavior.AutoPrint, "NoSuchBadgePrinter");
        int printed = PrintedFiles();
        await Licensed(async () =>
        {
            await ScanOneCard(profile);
            await Shown<AutoPrintCountdownPopup>();
            var error = await Shown<PrinterErrorPopup>();
            await app.RunAsync(() =>
            {
                Assert.StartsWith("MARY ROE — NoSuchBadgePrinter", error.FindByName<Label>("lblErrorMessage").Text);
                error.FindByName<Button>("btnCancel").SendClicked();
            });
            await Until(() => !Modal<PrinterErrorPopup>().Any() && !MainPageViewModel.CurrentInstance!.IsLoading);
            Assert.Equal(printed, PrintedFiles());
            Assert.False(Modal<PrintPreviewPopup>().Any());

            // With the listed printer the countdown runs out and the badge is printed with no preview.
            profile = NewIdProfile("MARY", "ROE");
            PrintSettings(PrintAfterScanBehavior.AutoPrint, Printer);
            await ScanOneCard(profile);
            await Shown<AutoPrintCountdownPopup>();
            await Until(() => PrintedFiles() > printed, 60);
            Assert.False(Modal<PrintPreviewPopup>().Any());
        });
    }

    /// <summary>
    /// The print settings under the keys their editors write: the profile editor's print switch ("1"), and
    /// EditPrinterSettings' printer, template (the default one), copies and age-rule switch. The behaviour's editor
    /// writes under a hidden key, so the test stores it under the key the scan reads.
    /// </summary>
    private static void PrintSettings(PrintAfterScanBehavior behavior, string printer)
    {
        DatabaseUtility.SetSystemSettings(ASSettings.KeyPrintEnabled, "1");
        DatabaseUtility.SetSystemSettings(ASSettingKeys.PrintAfterScanBehavior, ((int)behavior).ToString());
        DatabaseUtility.SetSystemSettings(DatabaseKeyConstants.KEY_PRINTER_MODEL_NAME, printer);
        DatabaseUtility.SetSystemSettings(DatabaseKeyConstants.KEY_SELECTED_PRINT_TEMPLATE, DatabaseUtility.GetDefaultPrintTemplate()!.TemplateId.ToString());
        DatabaseUtility.SetSystemSettings(DatabaseKeyConstants.KEY_BARCODE_COPIES_PER_SCAN, "1");
        DatabaseUtility.SetSystemSettings(DatabaseKeyConstants.KEY_AGE_FLAGGING_ENABLED, "False");
    }

    /// <summary>The PDF files cups-pdf has written for this user.</summary>
    private static int PrintedFiles()
    {
        string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
        return Directory.Exists(folder) ? Directory.GetFiles(folder, "*.pdf").Length : 0;
    }

    // AAMVA file with one DL subfile (see WeltaTraIdScanTests); a new DD for each card.
    private static string Aamva(string first, string last)
    {
        string subfile = "DL" + string.Join("\n", "DAQD1234567", "DCS" + last, "DAC" + first, "DAA" + last + "," + first, "DBD01152020",
            "DBB06151990", "DBA06152028", "DBC1", "DAYBRO", "DAU070 IN", "DAG123 MAIN ST", "DAISACRAMENTO", "DAJCA", "DAK958140000  ",
            "DCFB" + Guid.NewGuid().ToString("N")[..15].ToUpperInvariant(), "DCGUSA", "DCAC", "DCBB", "DCDNONE") + "\r";
        string header = "@\n\u001e\rANSI 636014080001DL";
        return header + (header.Length + 8).ToString("0000") + subfile.Length.ToString("0000") + subfile;
    }

    /// <summary>
    /// An ID profile saving into a new folder (ID search and retention off, so the scan saves the card and the badge
    /// follows), and the scanner stand-in at a new folder holding the card's front, with the PDF417 code, and back.
    /// </summary>
    private static Profile NewIdProfile(string first, string last)
    {
        string pages = Directory.CreateTempSubdirectory("weltatra-badge").FullName;
        using (var front = new SKBitmap(1200, 760))
        {
            front.Erase(new SKColor(230, 236, 245));
            var pixels = new BarcodeWriterPixelData
            {
                Format = BarcodeFormat.PDF_417,
                Options = new EncodingOptions { Width = 900, Height = 300, Margin = 10 }
            }.Write(Aamva(first, last));
            using var code = new SKBitmap(new SKImageInfo(pixels.Width, pixels.Height, SKColorType.Bgra8888, SKAlphaType.Premul));
            Marshal.Copy(pixels.Pixels, 0, code.GetPixels(), pixels.Pixels.Length);
            using (var canvas = new SKCanvas(front))
                canvas.DrawBitmap(code, new SKPoint(120, 380));
            File.WriteAllBytes(Path.Combine(pages, "card00.png"), front.Encode(SKEncodedImageFormat.Png, 100).ToArray());
        }
        using (var back = new SKBitmap(1200, 760))
        {
            back.Erase(SKColors.White);
            File.WriteAllBytes(Path.Combine(pages, "card01.png"), back.Encode(SKEncodedImageFormat.Png, 100).ToArray());
        }
        Environment.SetEnvironmentVariable("SCANNER_DEVICE_PAGES", pages);

        var profile = new Profile
        {
            Name = "Badge test " + Guid.NewGuid().ToString("N")[..6],
            ScanType = (int)ScanType.IDScan,
            Color = (int)ScanColor.Color,
            Destination = (int)IDDestinationType.CSVExcel,
            PageSize = (int)PageSize.LAYOUT_NONE,
            DPI = (int)DPI.DPI_300,
            FileType = (int)FileType.JPG,
            FileNameType = (int)FileNameType.None,
        };
        DatabaseUtility.AddProfile(profile);
        DatabaseUtility.SetProfileSettings(IDAttributeType.CSV_EXCEL_LOCAL_FOLDER.ToString(),
            Directory.CreateTempSubdirectory("weltatra-badgesave").FullName, profile.ProfileId);
        DatabaseUtility.SetSystemSettings(UtilityName.IS_IDCARD_SEARCH, bool.FalseString);
        GlobalSettings.IsIDDataRetainEnabled = false;
        GlobalSettings.LoadProfiles();
        return profile;
    }

    /// <summary>Picks the stand-in scanner and the profile, then Start scans the card and Done processes it.</summary>
    private async Task ScanOneCard(Profile profile)
    {
        await app.RunAsync(() =>
        {
            if (Top.IsAutoScanEnable)
                Top.AutoScanCommand.Execute(null);
            var scannerService = App.GetService<IScannerService>();
            scannerService.RefreshSources();
            GlobalSettings.SelectedScanner = scannerService.GetSources().Single().Source;
            Scan.LoadInitialSettings();
            Scan.SelectScannerItemSelectCommand.Execute(Scan.ScanProfiles.Single(p => p.Value == $"{profile.ProfileId}"));
            MainPageViewModel.CurrentInstance!.NavigateView(NavigationMenu.Scanner);
        });
        await Until(() => !MainPageViewModel.CurrentInstance!.IsLoading);
        await app.RunAsync(() => Scan.ScanStartCommand.Execute(null));
        await Until(() => Scan.TotalScans == "1");
        await app.RunAsync(() => Scan.ScanDoneCommand.Execute(null));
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
            DatabaseUtility.SetSystemSettings(ASSettings.KeyPrintEnabled, "0");
            await app.RunAsync(() => Scan.LoadInitialSettings());
        }
    }

    private IEnumerable<T> Modal<T>() where T : Element =>
        Page.Navigation.ModalStack.ToList().SelectMany(m => m.GetVisualTreeDescendants()).OfType<T>();

    private async Task<T> Shown<T>() where T : Element
    {
        T? popup = null;
        await Until(() => (popup = Modal<T>().FirstOrDefault()) != null, 60);
        return popup!;
    }

    private static async Task Until(Func<bool> condition, int seconds = 30)
    {
        var deadline = DateTime.UtcNow.AddSeconds(seconds);
        while (!condition())
        {
            Assert.True(DateTime.UtcNow < deadline, "timed out");
            await Task.Delay(100);
        }
    }
}

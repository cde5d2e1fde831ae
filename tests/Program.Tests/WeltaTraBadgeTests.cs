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
using static Program.Tests.WeltaTraTestKit;

namespace Program.Tests;

// The badge after an ID scan, as the print-after-scan behaviour chooses. The print settings are set
// under the keys their editors write (EditPrinterSettings, the profile editor's print switch). The printer is CUPS's
// PDF queue "PDF" (cups-pdf, set up and started by .ci/run), listed through the winspool stand-in; its prints land as
// PDF files in ~/PDF. ID scanning sits behind the ID licence: each test sets the flag itself and sets it back.
[Collection("WeltaTra app")]
public class WeltaTraBadgeTests(WeltaTraApp app)
{
    private const string Printer = "PDF";

    private MainPage Page => (MainPage)app.Hosted.Window.Page!;

    private ScanViewModel Scan => ViewModel<ScanViewModel>(Page, "gridScanView");

    private MainTopViewModel Top => ViewModel<MainTopViewModel>(Page, "gridMainTopView");

    [Fact, Trait("Native", "OpenCv")]
    public async Task ReviewThenPrint_PreviewShowsTheHoldersBadge_AndPrintSendsItToThePrinter()
    {
        var profile = NewIdProfile("JOHN", "DOE");
        PrintSettings(PrintAfterScanBehavior.ReviewThenPrint, Printer);
        int printed = PrintedFiles();
        await Licensed(async () =>
        {
            await ScanOneCard(profile);
            var preview = await Shown<PrintPreviewPopup>(Page);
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
            Assert.False(Modal<AutoPrintCountdownPopup>(Page).Any());

            await app.RunAsync(() => preview.FindByName<Button>("btnPrint").SendClicked());
            await Until(() => !Modal<PrintPreviewPopup>(Page).Any());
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
            await Shown<AutoPrintCountdownPopup>(Page);
            var error = await Shown<PrinterErrorPopup>(Page);
            await app.RunAsync(() =>
            {
                Assert.StartsWith("MARY ROE — NoSuchBadgePrinter", error.FindByName<Label>("lblErrorMessage").Text);
                error.FindByName<Button>("btnCancel").SendClicked();
            });
            await Until(() => !Modal<PrinterErrorPopup>(Page).Any() && !MainPageViewModel.CurrentInstance!.IsLoading);
            Assert.Equal(printed, PrintedFiles());
            Assert.False(Modal<PrintPreviewPopup>(Page).Any());

            // With the listed printer the countdown runs out and the badge is printed with no preview.
            profile = NewIdProfile("MARY", "ROE");
            PrintSettings(PrintAfterScanBehavior.AutoPrint, Printer);
            await ScanOneCard(profile);
            await Shown<AutoPrintCountdownPopup>(Page);
            await Until(() => PrintedFiles() > printed, 60);
            Assert.False(Modal<PrintPreviewPopup>(Page).Any());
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

    /// <summary>
    /// An ID profile saving into a new folder (ID search and retention off, so the scan saves the card and the badge
    /// follows), and the scanner stand-in at a new folder holding the card's front, with the PDF417 code, and back.
    /// </summary>
    private static Profile NewIdProfile(string first, string last)
    {
        // The AAMVA file of WeltaTraIdScanTests' cards; a new DD for each card.
        NewIdCardPages("weltatra-badge", Aamva(NewDD("B"), first, last, "06151990", "06152028"));
        var (profile, _) = NewIdSaveProfile("Badge test", "weltatra-badgesave");
        return profile;
    }

    /// <summary>Picks the stand-in scanner and the profile, then Start scans the card and Done processes it.</summary>
    private async Task ScanOneCard(Profile profile)
    {
        await app.RunAsync(() =>
        {
            if (Top.IsAutoScanEnable)
                Top.AutoScanCommand.Execute(null);
        });
        await Choose(app, profile);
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
}

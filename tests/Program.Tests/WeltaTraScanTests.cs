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
using static Program.Tests.WeltaTraTestKit;

namespace Program.Tests;

// The scan screen's jobs through ScanViewModel's own commands, on the scanner stand-in: each test points
// SCANNER_DEVICE_PAGES at a new folder of pages it draws, and makes the document profile it scans with.
[Collection("WeltaTra app")]
public class WeltaTraScanTests(WeltaTraApp app)
{
    private MainPage Page => (MainPage)app.Hosted.Window.Page!;

    private ScanViewModel Scan => ViewModel<ScanViewModel>(Page, "gridScanView");

    [Fact]
    public async Task PickScannerProfileAndFileName_PersistUnderOneKey_AndLoadInitialSettingsReadsTheProfileBack()
    {
        string pages = NewPages();
        var (profile, _) = NewDocumentProfile(FileType.PDF);
        await app.RunAsync(() =>
        {
            var scannerService = App.GetService<IScannerService>();
            scannerService.RefreshSources();
            var source = Assert.Single(scannerService.GetSources());
            ViewModel<SettingsViewModel>(Page, "gridSettingsView").SelectScannerItemSelectCommand.Execute(
                new PickerOption<string, string> { Text = source.SourceName, Value = source.Source });
            GlobalSettings.SelectedScanner = string.Empty;
            GlobalSettings.LoadProfiles(true);
            Assert.Equal(source.Source, GlobalSettings.SelectedScanner);

            Scan.LoadInitialSettings();
            var item = Scan.ScanProfiles.Single(p => p.Value == $"{profile.ProfileId}");
            Scan.SelectScannerItemSelectCommand.Execute(item);
            Assert.Equal(profile.ProfileId, GlobalSettings.ActiveProfile!.ProfileId);
            Assert.Equal($"{profile.ProfileId}", DatabaseUtility.GetSystemSettings(ProfileFeatureConstants.ActiveProfileID));
            Assert.Equal($"{profile.ProfileId}", DatabaseUtility.GetSystemSettings(DatabaseConstants.SETTINGS_LAST_SELECTED_PROFILE));

            // Another screen's choice is what the scan screen loads: the settings screen writes the active profile
            // under its constant, and LoadInitialSettings takes it up.
            var other = Scan.ScanProfiles.First(p => p.Value != item.Value);
            DatabaseUtility.SetSystemSettings(ProfileFeatureConstants.ActiveProfileID, other.Value);
            GlobalSettings.ActiveProfile = null;
            Scan.LoadInitialSettings();
            Assert.Equal(other.Value, $"{GlobalSettings.ActiveProfile!.ProfileId}");
            Assert.Equal(other.Text, Scan.ProfileSelectedItemText);
            Assert.Equal(Scan.ScanProfiles.ToList().FindIndex(p => p.Value == other.Value), Scan.ProfileSelectedItemIndex);

            // A stored id of a profile that no longer exists falls back to the first profile and is written back.
            DatabaseUtility.SetSystemSettings(DatabaseConstants.SETTINGS_LAST_SELECTED_PROFILE, "999999");
            Scan.LoadInitialSettings();
            Assert.Equal(Scan.ScanProfiles[0].Value, $"{GlobalSettings.ActiveProfile!.ProfileId}");
            Assert.Equal(Scan.ScanProfiles[0].Value, DatabaseUtility.GetSystemSettings(DatabaseConstants.SETTINGS_LAST_SELECTED_PROFILE));

            string name = "Invoice_" + Guid.NewGuid().ToString("N")[..6];
            Scan.ScanFileName = name;
            Assert.Equal(name, GlobalSettings.ScanFileName);
        });
    }

    [Fact]
    public async Task DocumentScan_StartNextDone_SavesOnePdfWithThePagesInOrder()
    {
        string pages = NewPages(200, 300);
        var (profile, folder) = NewDocumentProfile(FileType.PDF);
        await SetAutoScan(app, false);
        await Choose(app, profile, "Scan_" + Guid.NewGuid().ToString("N")[..6]);

        await app.RunAsync(() => Scan.ScanStartCommand.Execute(null));
        await Until(() => Scan.TotalScans == "1");
        Assert.True(Scan.IsDocumentScanVisible);
        Assert.True(Scan.IsScanUIVisible);

        DrawPages(pages, 2, 600, 800);
        await app.RunAsync(() => Scan.ScanNextCommand.Execute(null));
        await Until(() => Scan.TotalScans == "2");

        await app.RunAsync(() => Scan.ScanDoneCommand.Execute(null));
        string pdf = await SavedFile(folder, "*.pdf");
        float[] widths = PdfPageWidths(pdf);
        Assert.Equal(4, widths.Length);
        Assert.Equal(widths.OrderBy(w => w), widths);
        Assert.Equal(string.Empty, Scan.TotalScans);
    }

    [Fact]
    public async Task DocumentScan_BothSidesMerged_KeepsEverySheetsFrontAndBackAsOnePage()
    {
        NewPages(200, 300, 400, 500);
        var (profile, folder) = NewDocumentProfile(FileType.PDF, p => { p.IsScanBothSides = true; p.IsMergeDuplexImages = true; });
        await SetAutoScan(app, false);
        await Choose(app, profile, "Scan_" + Guid.NewGuid().ToString("N")[..6]);

        await app.RunAsync(() => Scan.ScanStartCommand.Execute(null));
        await Until(() => Scan.TotalScans == "1");
        await app.RunAsync(() => Scan.ScanDoneCommand.Execute(null));
        Assert.Equal(2, PdfPageWidths(await SavedFile(folder, "*.pdf")).Length);
    }

    [Fact]
    public async Task AutoScan_On_FeederLoaded_CollectsThePagesWithNoClick_AndDoneSavesThem()
    {
        string pages = NewPages();
        var (profile, folder) = NewDocumentProfile(FileType.PDF);
        await CloseProductRegistration(app);
        await SetAutoScan(app, false);
        await Choose(app, profile, "Scan_" + Guid.NewGuid().ToString("N")[..6]);
        await SetAutoScan(app, true);
        try
        {
            Assert.Equal(bool.TrueString, DatabaseUtility.GetSystemSettings(GlobalVar.KEY_AUTO_SCAN_ENABLE));
            await Until(() => Scan.IsAutoScanEnabled && !Scan.IsScanButtonEnable);

            DrawPages(pages, 0, 250, 350, 450);
            await Until(() => Scan.TotalScans == "1", 60);
            Assert.True(Scan.IsScanUIVisible);
            Assert.Empty(Directory.GetFiles(folder));

            await app.RunAsync(() => Scan.ScanDoneCommand.Execute(null));
            float[] widths = PdfPageWidths(await SavedFile(folder, "*.pdf"));
            Assert.Equal(3, widths.Length);
            Assert.Equal(widths.OrderBy(w => w), widths);
        }
        finally
        {
            await SetAutoScan(app, false);
        }
    }

    /// <summary>Attaches the scanner stand-in to a new folder holding pages of the given widths.</summary>
    private static string NewPages(params int[] widths)
    {
        string folder = Directory.CreateTempSubdirectory("weltatra-pages").FullName;
        DrawPages(folder, 0, widths);
        AttachScanner(folder);
        return folder;
    }

    private static void DrawPages(string folder, int first, params int[] widths)
    {
        for (int i = 0; i < widths.Length; i++)
        {
            using var bitmap = new SKBitmap(widths[i], 400);
            using (var canvas = new SKCanvas(bitmap))
            {
                canvas.Clear(SKColors.White);
                canvas.DrawRect(20, 20, widths[i] / 2, 60, new SKPaint { Color = SKColors.Black });
            }
            SavePng(bitmap, Path.Combine(folder, $"page{first + i:D2}.png"));
        }
    }

    /// <summary>Waits for the Done run to end with one file of the pattern in the folder.</summary>
    private static async Task<string> SavedFile(string folder, string pattern)
    {
        await Until(() => Directory.GetFiles(folder, pattern).Length > 0 && !MainPageViewModel.CurrentInstance!.IsLoading);
        return Assert.Single(Directory.GetFiles(folder, pattern));
    }

    private static float[] PdfPageWidths(string file)
    {
        Pdfium.FPDF_InitLibrary();
        nint document = Pdfium.FPDF_LoadDocument(file, null);
        Assert.NotEqual(0, document);
        try
        {
            return Enumerable.Range(0, Pdfium.FPDF_GetPageCount(document)).Select(i =>
            {
                nint page = Pdfium.FPDF_LoadPage(document, i);
                float width = Pdfium.FPDF_GetPageWidthF(page);
                Pdfium.FPDF_ClosePage(page);
                return width;
            }).ToArray();
        }
        finally
        {
            Pdfium.FPDF_CloseDocument(document);
        }
    }

    private static class Pdfium
    {
        [DllImport("pdfium")] public static extern void FPDF_InitLibrary();
        [DllImport("pdfium")] public static extern nint FPDF_LoadDocument([MarshalAs(UnmanagedType.LPUTF8Str)] string path, [MarshalAs(UnmanagedType.LPUTF8Str)] string? password);
        [DllImport("pdfium")] public static extern int FPDF_GetPageCount(nint document);
        [DllImport("pdfium")] public static extern nint FPDF_LoadPage(nint document, int index);
        [DllImport("pdfium")] public static extern float FPDF_GetPageWidthF(nint page);
        [DllImport("pdfium")] public static extern void FPDF_ClosePage(nint page);
        [DllImport("pdfium")] public static extern void FPDF_CloseDocument(nint document);
    }
}

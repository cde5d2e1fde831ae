using System.Reflection;
using Microsoft.Maui.Controls;
using PrinoDex;
using QualaNor;
using SkiaSharp;
using WeltaTra;
using WeltaTra.Constants;
using WeltaTra.Core;
using WeltaTra.CustomViews;
using WeltaTra.Models;
using WeltaTra.Services;
using WeltaTra.Utilities;
using WeltaTra.ViewModels;
using WeltaTra.Views;
using WeltaTra.Views.Popups;
using CommunityToolkit.Maui.Extensions;
using static Program.Tests.WeltaTraTestKit;

namespace Program.Tests;

// The Settings screen, reached through the side menu, and its buttons, switches
// and pickers as SettingsView.xaml binds them.
[Collection("WeltaTra app")]
public class WeltaTraSettingsTests(WeltaTraApp app)
{
    private MainPage Page => (MainPage)app.Hosted.Window.Page!;

    private SettingsView View => (SettingsView)Page.FindByName<Grid>("gridSettingsView").Children.OfType<View>().Single();

    private SettingsViewModel Vm => (SettingsViewModel)View.BindingContext;

    [Fact]
    public async Task ChooseScanner_InTheScannerPicker_TheNextScanUsesIt()
    {
        string pages = Directory.CreateTempSubdirectory("weltatra-settings-pages").FullName;
        using (var page = new SKBitmap(200, 300))
        {
            page.Erase(SKColors.White);
            SavePng(page, Path.Combine(pages, "page00.png"));
        }
        AttachScanner(pages);
        var (profile, folder) = NewDocumentProfile(FileType.PDF);
        await OpenSettings();
        await app.RunAsync(() =>
        {
            // The screen lists the sources the scanner service finds, as it does when it loads with the scanner attached.
            App.GetService<IScannerService>().RefreshSources();
            Invoke("LoadSettings");
            var picker = View.GetVisualTreeDescendants().OfType<PickerPopup>().Single(p => p.ItemsSource == Vm.ScannerSources);
            var source = Assert.Single(Vm.ScannerSources);
            Assert.Equal("Folder Scanner", source.Text);

            // Something that is not a scanner option is ignored and leaves the app free.
            picker.ItemTappedCommand.Execute("not a scanner");
            Assert.False(MainPageViewModel.CurrentInstance!.IsLoading);

            GlobalSettings.SelectedScanner = string.Empty;
            picker.SelectedItem = source;
            picker.ItemTappedCommand.Execute(source);
            Assert.Equal(source.Value, GlobalSettings.SelectedScanner);
            Assert.Equal(source.Value, DatabaseUtility.GetSystemSettings(SettingConstants.SELECTED_SCANNER));
            Assert.Equal(source.Text, Vm.ScannerSourceSelectedItemText);
            Assert.False(MainPageViewModel.CurrentInstance.IsLoading);

            var scan = ViewModel<ScanViewModel>(Page, "gridScanView");
            scan.LoadInitialSettings();
            scan.SelectScannerItemSelectCommand.Execute(scan.ScanProfiles.Single(p => p.Value == $"{profile.ProfileId}"));
            scan.ScanFileName = "Settings_" + Guid.NewGuid().ToString("N")[..6];
            MainPageViewModel.CurrentInstance.NavigateView(NavigationMenu.Scan);
            scan.ScanStartCommand.Execute(null);
        });
        var scanView = ViewModel<ScanViewModel>(Page, "gridScanView");
        await Until(() => scanView.TotalScans == "1", 60);
        await app.RunAsync(() => scanView.ScanDoneCommand.Execute(null));
        await Until(() => Directory.GetFiles(folder, "*.pdf").Length == 1, 60);
    }

    [Fact]
    public async Task ScanProfiles_ExportedAndImportedThroughTheScreen_GiveTheSameProfiles()
    {
        var business = new Profile
        {
            Name = "CSV business " + Guid.NewGuid().ToString("N")[..6], ScanType = (int)ScanType.BusinessScan,
            Color = (int)ScanColor.Color, Destination = 2, PageSize = (int)PageSize.LAYOUT_A4, DPI = (int)DPI.DPI_300,
            IsAutoCrop = true, IsScanBothSides = true, DateFormat = 2, FileType = (int)FileType.JPG, FileNameType = 1,
            PageType = (int)PageType.SinglePage, IsPromptForFileName = true
        };
        var document = new Profile
        {
            Name = "CSV document " + Guid.NewGuid().ToString("N")[..6], ScanType = (int)ScanType.DocumentScan,
            Color = (int)ScanColor.Grayscale, Destination = 0, PageSize = (int)PageSize.LAYOUT_LETTER, DPI = (int)DPI.DPI_200,
            IsAutoDeskew = true, IsBlankPageRemoval = true, FileType = (int)FileType.TIFF, PageType = (int)PageType.MultiPage,
            IsEnableTagging = true, IsPromptOverwrite = true
        };
        DatabaseUtility.AddProfile(business);
        DatabaseUtility.AddProfile(document);
        // No extension: the screen's import takes only files whose extension is the hidden string (empty here).
        string file = Path.Combine(Directory.CreateTempSubdirectory("weltatra-profiles").FullName, "ScanProfiles");
        Assert.True(new CsvService().WriteProfileCsvFile(file));
        Assert.True(DatabaseUtility.DeleteProfile(business.ProfileId));
        Assert.True(DatabaseUtility.DeleteProfile(document.ProfileId));

        await OpenSettings();
        Environment.SetEnvironmentVariable("FILE_PICKER_PATH", file);
        try
        {
            await app.RunAsync(() => Click(LanguageResourceManager.LBL_IMPORT_SCAN_PROFILES));
            await Until(() => DatabaseUtility.GetScanProfiles().Count(p => p.Name == business.Name || p.Name == document.Name) == 2);
        }
        finally
        {
            Environment.SetEnvironmentVariable("FILE_PICKER_PATH", null);
        }
        // Offered at once: the document profile on the scan screen (the business one waits for its licence).
        await app.RunAsync(() =>
        {
            Assert.Equal(2, GlobalSettings.ScanProfiles.Count(p => p.Name == business.Name || p.Name == document.Name));
            Assert.Contains(ViewModel<ScanViewModel>(Page, "gridScanView").ScanProfiles, p => p.Text == document.Name);
        });
        foreach (var original in new[] { business, document })
        {
            var imported = DatabaseUtility.GetScanProfiles().Single(p => p.Name == original.Name);
            Assert.NotEqual(original.ProfileId, imported.ProfileId);
            imported.ProfileId = original.ProfileId;
            Assert.Equivalent(original, imported, strict: true);
        }
    }

    [Fact]
    public async Task Switches_AreSaved_AndResetCloudCredentialsClearsTheSavedSettings()
    {
        await OpenSettings();
        bool tooltip = false, autoFinish = false, checkVersion = false;
        await app.RunAsync(() =>
        {
            tooltip = Vm.ToolTipStatus;
            autoFinish = Vm.AutoFinishStatus;
            checkVersion = Vm.IsCheckForNewVersion;
            Vm.ToolTipStatus = !tooltip;
            Switch(LanguageResourceManager.LBL_CHECK_VERSION).IsToggled = !checkVersion;
            View.GetVisualTreeDescendants().OfType<Switch>().Single(s => s.IsToggled == autoFinish &&
                ((HorizontalStackLayout)s.Parent).Children.OfType<Label>().Single().Text == Vm.AutoFinishStatusText).IsToggled = !autoFinish;
        });
        Assert.Equal((!tooltip).ToString(), DatabaseUtility.GetSystemSettings(SettingConstants.TOOLTIP));
        Assert.Equal((!autoFinish).ToString(), DatabaseUtility.GetSystemSettings(SettingConstants.AUTO_FINISH));
        Assert.Equal((!checkVersion).ToString(), DatabaseUtility.GetSystemSettings(SettingConstants.IS_NEW_VERSION_CHECK));
        Assert.Equal(!checkVersion, GlobalSettings.AppAnalytics.AutoUpdate);
        Assert.Equal(!autoFinish ? LanguageResourceManager.LBL_ON : LanguageResourceManager.LBL_OFF, Vm.AutoFinishStatusText);

        // Reset cloud credentials: the question's Reset clears the saved settings.
        await app.RunAsync(() => Click(LanguageResourceManager.LBL_RESET_ALL_CLOUD));
        var question = await Shown<SaveChangePopup>(Page);
        await app.RunAsync(() => question.FindByName<Button>("btnSave").SendClicked());
        await Until(() => !Modal<SaveChangePopup>(Page).Contains(question));
        Assert.Equal(string.Empty, DatabaseUtility.GetSystemSettings(SettingConstants.TOOLTIP));
        Assert.Equal(string.Empty, DatabaseUtility.GetSystemSettings(SettingConstants.AUTO_FINISH));

        await app.RunAsync(() =>
        {
            Vm.ToolTipStatus = tooltip;
            Vm.AutoFinishStatus = autoFinish;
            Vm.IsCheckForNewVersion = checkVersion;
        });
    }

    [Fact]
    public async Task AddPdfsToSearch_TwoTextPdfsAndOneScannedImage_AddsTwoAndSkipsOne()
    {
        string folder = Directory.CreateTempSubdirectory("weltatra-settings-pdfs").FullName;
        string word = "Quokka" + Guid.NewGuid().ToString("N")[..6];
        string first = TextPdf(Path.Combine(folder, "first.pdf"), word + " invoice");
        string second = TextPdf(Path.Combine(folder, "second.pdf"), word + " receipt");
        string scanned = Path.Combine(folder, "scanned.pdf");
        using (var document = SKDocument.CreatePdf(scanned))
        using (var image = new SKBitmap(300, 200))
        {
            image.Erase(SKColors.LightGray);
            document.BeginPage(300, 200).DrawBitmap(image, 0, 0);
            document.EndPage();
        }
        await OpenSettings();
        await app.RunAsync(() => GlobalSettings.ActiveProfile ??= GlobalSettings.ScanProfiles!.First());
        Environment.SetEnvironmentVariable("FOLDER_PICKER_PATH", folder);
        try
        {
            await app.RunAsync(() => Click(LanguageResourceManager.LBL_ADD_PDF_FILE));
            var progress = await Shown<MessagePopup>(Page);
            await Until(() => !Modal<MessagePopup>(Page).Contains(progress), 60);
        }
        finally
        {
            Environment.SetEnvironmentVariable("FOLDER_PICKER_PATH", null);
        }
        var history = SearchUtility.SearchScanHistory(string.Empty, PelneBex.SortOption.MostRecent);
        Assert.Equal([first, second], history.Where(h => h.FilePath.StartsWith(folder)).Select(h => h.FilePath).Order());
        var added = history.Single(h => h.FilePath == first);
        Assert.Equal(1, added.Pages);
        Assert.Contains(second, SearchUtility.SearchScanHistory(word, PelneBex.SortOption.MostRecent).Select(h => h.FilePath));
    }

    [Fact]
    public async Task CleanAndCalibrate_TheScannerStandInAnswers_AndCleanReturnsItsResult()
    {
        string pages = Directory.CreateTempSubdirectory("weltatra-settings-clean").FullName;
        AttachScanner(pages);
        var scanner = App.GetService<IScannerService>();
        await OpenSettings();
        await app.RunAsync(() =>
        {
            scanner.RefreshSources();
            GlobalSettings.SelectedScanner = scanner.GetSources().Single().Source;
            Assert.True(GlobalUtility.ReConnectScanner(GlobalSettings.SelectedScanner));
            Assert.True(Vm.IsScanEnabled);
            Click(LanguageResourceManager.LBL_CLEAN_SCANNER);
        });
        var clean = await Shown<CleanScanPopup>(Page);
        // An empty feeder: no paper, and OK offers Clean again.
        await app.RunAsync(() => clean.FindByName<Button>("btnClean").SendClicked());
        await Until(() => clean.FindByName<Label>("lblCleanMsg").Text == LanguageResourceManager.MSG_CLEAN_NO_PAPER);
        await app.RunAsync(() => clean.FindByName<Button>("btnOK").SendClicked());
        Assert.True(clean.FindByName<Button>("btnClean").IsVisible);
        using (var page = new SKBitmap(200, 300))
            SavePng(page, Path.Combine(pages, "page00.png"));
        await app.RunAsync(() => clean.FindByName<Button>("btnClean").SendClicked());
        await Until(() => clean.FindByName<Label>("lblCleanMsg").Text == LanguageResourceManager.MSG_CLEAN_SUCCESS);
        await app.RunAsync(() => clean.FindByName<Button>("btnOK").SendClicked());
        await Until(() => !Modal<CleanScanPopup>(Page).Any());

        // The popup closes with its result: 1 after a cleaning, 0 on Cancel.
        Task<CommunityToolkit.Maui.Core.IPopupResult<int>> shown = null!;
        var popup = await OnMain(() => new CleanScanPopup());
        await app.RunAsync(() => shown = Page.ShowPopupAsync<int>(popup));
        await Shown<CleanScanPopup>(Page);
        await app.RunAsync(() => popup.FindByName<Button>("btnClean").SendClicked());
        await Until(() => popup.FindByName<Label>("lblCleanMsg").Text == LanguageResourceManager.MSG_CLEAN_SUCCESS);
        await app.RunAsync(() => popup.FindByName<Button>("btnOK").SendClicked());
        Assert.Equal(1, (await shown).Result);
        popup = await OnMain(() => new CleanScanPopup());
        await app.RunAsync(() => shown = Page.ShowPopupAsync<int>(popup));
        await Shown<CleanScanPopup>(Page);
        await app.RunAsync(() => popup.FindByName<Button>("btnCancel").SendClicked());
        Assert.Equal(0, (await shown).Result);

        await app.RunAsync(() => Click(LanguageResourceManager.LBL_CALIBRATE_YOUR_SCANNER));
        var calibrate = await Shown<CalibrateScanPopup>(Page);
        await app.RunAsync(() => calibrate.FindByName<Button>("btnCalibrate").SendClicked());
        await Until(() => calibrate.FindByName<Label>("lblCalibrateMsg").Text == LanguageResourceManager.MSG_CALIBRATE_SUCCESS);
        Assert.True(((ScannerService)scanner).IsCalibrated());
        await app.RunAsync(() => calibrate.FindByName<Button>("btnOK").SendClicked());
        await Until(() => !Modal<CalibrateScanPopup>(Page).Any());
    }

    /// <summary>Shows the Settings screen through the side menu.</summary>
    private async Task OpenSettings() => await app.RunAsync(() =>
    {
        var side = (MainSideView)Page.FindByName<Border>("frameSideView").Content;
        var tap = side.FindByName<Border>("frameSettingsMenu").GestureRecognizers.OfType<TapGestureRecognizer>().Single();
        tap.Command.Execute(tap.CommandParameter);
        Assert.True(Page.FindByName<Grid>("gridSettingsView").IsVisible);
    });

    /// <summary>A tap on the Settings button of the caption: the command its XAML binds.</summary>
    private void Click(string text)
    {
        var button = View.GetVisualTreeDescendants().OfType<Button>().Single(b => b.Text == text);
        button.Command.Execute(button.CommandParameter);
    }

    private Switch Switch(string label) => View.GetVisualTreeDescendants().OfType<Switch>()
        .Single(s => ((HorizontalStackLayout)s.Parent).Children.OfType<Label>().Single().Text == label);

    /// <summary>LoadSettings, as the screen's construction runs it.</summary>
    private void Invoke(string method, object?[]? arguments = null) =>
        typeof(SettingsViewModel).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(Vm, arguments);

    private async Task<T> OnMain<T>(Func<T> make)
    {
        T made = default!;
        await app.RunAsync(() => made = make());
        return made;
    }

    private static string TextPdf(string path, string text)
    {
        using var document = SKDocument.CreatePdf(path);
        DrawText(document.BeginPage(612, 792), text, 72, 100, 24);
        document.EndPage();
        return path;
    }
}

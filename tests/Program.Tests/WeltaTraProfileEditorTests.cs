using Microsoft.Maui.Controls;
using PrinoDex;
using QualaNor;
using SkiaSharp;
using WeltaTra;
using WeltaTra.Constants;
using WeltaTra.Core;
using WeltaTra.CustomViews;
using WeltaTra.Models;
using WeltaTra.ViewModels;
using WeltaTra.Views;
using WeltaTra.Views.Popups;
using static Program.Tests.WeltaTraTestKit;

namespace Program.Tests;

// The scan-profile editor (ProfileSettingsPopup) as the app shows it: Settings' OpenProfileSettingCommand opens it in
// the main page's popup viewer, and the tests use its pickers, switches and buttons as its XAML binds them.
[Collection("WeltaTra app")]
public class WeltaTraProfileEditorTests(WeltaTraApp app)
{
    private MainPage Page => (MainPage)app.Hosted.Window.Page!;

    private ProfileSettingsPopup Editor => (ProfileSettingsPopup)MainPage.popupViewer.GetVisualTreeDescendants().OfType<ProfileSettingsPopup>().Single();

    private ProfileSettingsViewModel Vm => (ProfileSettingsViewModel)Editor.BindingContext;

    private ScanViewModel Scan => ViewModel<ScanViewModel>(Page, "gridScanView");

    [Fact]
    public async Task OpenEditor_ChooseAProfile_LoadsItsPickersAndSwitches()
    {
        var (profile, _) = NewDocumentProfile(FileType.TIFF, p =>
        {
            p.PageSize = (int)PageSize.LAYOUT_LETTER;
            p.DPI = (int)DPI.DPI_200;
            p.DateFormat = (int)DateFormatType.DD_MM_YYYY;
            p.FileNameType = (int)FileNameType.DATE_TIME;
            p.PageType = (int)PageType.SinglePage;
            p.IsAutoDeskew = p.IsScanBothSides = p.IsMergeDuplexImages = p.IsEnableTagging = true;
        });
        await OpenEditor();
        await app.RunAsync(() =>
        {
            Pick("cboScanProfiles", Vm.ScanProfiles!.Single(p => p.Value == $"{profile.ProfileId}"));
            Assert.Equal(profile.Name, Vm.ProfileSelectedItemText);
            Assert.Equal(ScanType.DocumentScan, Vm.SelectedScanType);
            Assert.Equal(ScanColor.Grayscale, Vm.ColorSelectedItem.Value);
            Assert.Equal(PageSize.LAYOUT_LETTER, Vm.ManualPageSizeSelectedItem.Value);
            Assert.Equal(DPI.DPI_200, Vm.DPISelectedItem.Value);
            Assert.Equal(DateFormatType.DD_MM_YYYY, Vm.DateFormatSelectedItem.Value);
            Assert.Equal(FileType.TIFF, Vm.FileTypeSelectedItem.Value);
            Assert.Equal(DocumentDestinationType.LocalFile, Vm.DocumentDestinationSelectedItem.Value);
            Assert.True(Vm.StatusEnableStamp && !Vm.StatusNumeric && !Vm.StatusNone);
            Assert.True(Vm.StatusSinglePage && !Vm.StatusMultiPage);
            Assert.True(Vm.StatusAutoDeskew && Vm.StatusScanBothSide && Vm.StatusMergeDuplexImages && Vm.StatusEnableTagging);
            Assert.False(Vm.StatusAutoCrop || Vm.StatusAutoRotate || Vm.StatusBlankPageRemoval || Vm.StatusShowTWAIN);
            Assert.Equal(Vm.ManualPageSizeSelectedItem.Text, Editor.FindByName<PickerPopup>("cboScanPageSize").LabelText);
        });
        await CloseEditor();
    }

    [Fact]
    public async Task EditAndSave_ReadsBackEveryChange_AndTheNextScanSavesInTheNewFileType()
    {
        string pages = Directory.CreateTempSubdirectory("weltatra-pages").FullName;
        using (var page = new SKBitmap(300, 400))
        {
            page.Erase(SKColors.White);
            SavePng(page, Path.Combine(pages, "page00.png"));
        }
        AttachScanner(pages);
        var (profile, folder) = NewDocumentProfile(FileType.PDF);
        await OpenEditor();
        await app.RunAsync(() =>
        {
            Pick("cboScanProfiles", Vm.ScanProfiles!.Single(p => p.Value == $"{profile.ProfileId}"));
            Pick("cboScanColor", Vm.ScanColors!.Single(c => c.Value == ScanColor.Color));
            Pick("cboScanPageSize", Vm.ScanPageSizes!.Single(c => c.Value == PageSize.LAYOUT_A5));
            Pick("cboScanDpi", Vm.DpiSources!.Single(c => c.Value == DPI.DPI_300));
            Pick("cboScanDate", Vm.DateFormats!.Single(c => c.Value == DateFormatType.DD_MM_YYYY_HH_MM));
            Pick("cboIDCardFileType", Vm.FileTypes!.Single(c => c.Value == FileType.TIFF));
            Vm.StatusEnableStamp = true;
            Vm.StatusSinglePage = true;
            Vm.StatusEnableTagging = true;
            Vm.StatusAutoRotate = true;
            Assert.False(Vm.StatusNumeric || Vm.StatusNone || Vm.StatusMultiPage);
            Click(Editor.FindByName<Button>("lblSave"));
        });
        await Until(() => !MainPage.popupViewer.IsVisible);

        var saved = DatabaseUtility.GetScanProfileById(profile.ProfileId)!;
        Assert.Equal((int)ScanColor.Color, saved.Color);
        Assert.Equal((int)PageSize.LAYOUT_A5, saved.PageSize);
        Assert.Equal((int)DPI.DPI_300, saved.DPI);
        Assert.Equal((int)DateFormatType.DD_MM_YYYY_HH_MM, saved.DateFormat);
        Assert.Equal((int)FileType.TIFF, saved.FileType);
        Assert.Equal((int)FileNameType.DATE_TIME, saved.FileNameType);
        Assert.Equal((int)PageType.SinglePage, saved.PageType);
        Assert.True(saved.IsEnableTagging && saved.IsAutoRotate);

        // Reopened, the editor shows the saved values.
        await OpenEditor();
        await app.RunAsync(() =>
        {
            Pick("cboScanProfiles", Vm.ScanProfiles!.Single(p => p.Value == $"{profile.ProfileId}"));
            Assert.Equal(FileType.TIFF, Vm.FileTypeSelectedItem.Value);
            Assert.Equal(DPI.DPI_300, Vm.DPISelectedItem.Value);
            Assert.Equal(PageSize.LAYOUT_A5, Vm.ManualPageSizeSelectedItem.Value);
            Assert.True(Vm.StatusEnableStamp && Vm.StatusSinglePage && Vm.StatusAutoRotate);
        });
        await CloseEditor();

        // The scan screen scans with the saved profile: one TIFF, named with the chosen date format.
        await SetAutoScan(app, false);
        await Choose(app, profile);
        await app.RunAsync(() => Scan.ScanStartCommand.Execute(null));
        await Until(() => Scan.TotalScans == "1");
        await app.RunAsync(() => Scan.ScanDoneCommand.Execute(null));
        await Until(() => Directory.GetFiles(folder).Length > 0 && !MainPageViewModel.CurrentInstance!.IsLoading, 60);
        string file = Assert.Single(Directory.GetFiles(folder));
        Assert.EndsWith(".tiff", file);
        Assert.Equal("II*\0"u8.ToArray(), File.ReadAllBytes(file)[..4]);
        Assert.Contains(DateTime.Now.ToString("dd-MM-yyyy"), Path.GetFileName(file));
    }

    [Fact]
    public async Task IdProfile_EditAndSave_ReadsBackTheIdSettings_AndClosesUnchangedWithNoQuestion()
    {
        GlobalSettings.IsIdLicenseValid = true;
        try
        {
            var (profile, _) = NewIdSaveProfile("Editor ID", "weltatra-editor-id");
            await OpenEditor();
            await app.RunAsync(() =>
            {
                Pick("cboScanProfiles", Vm.ScanProfiles!.Single(p => p.Value == $"{profile.ProfileId}"));
                Assert.Equal(ScanType.IDScan, Vm.SelectedScanType);
                Assert.True(Vm.IsVisibleIDDataSettings);
                Assert.Equal(IDDestinationType.CSVExcel, Vm.IDCardDestinationSelectedItem.Value);
                Pick("cboIDCardNameFormat", Vm.NameFormats!.Single(c => c.Value == NameFormatType.LAST_FIRST));
                Pick("cBoNamingConvention", Vm.IDCardNamingTypes!.Single(c => c.Value == FileNameType.ID_NAME));
                Pick("cboIDCardDateFormat", Vm.IDCardDateFormats!.Single(c => c.Value == DateFormatType.DD_MM_YYYY_HH_MM_SS));
                Pick("cboIDCardFileType", Vm.FileTypes!.Single(c => c.Value == FileType.BMP));
                Click(Editor.FindByName<Button>("lblIDDataRetentionPeriodSettingsText"));
            });

            // The visible ID fields (IDCardDataPopup) are kept under the key GlobalSettings reads at start.
            var fields = await Shown<IDCardDataPopup>(Page);
            bool state = false;
            await app.RunAsync(() =>
            {
                var check = fields.FindByName<CheckBox>("chkState");
                state = check.IsChecked = !check.IsChecked;
                Click(fields.FindByName<Button>("btnSave"));
            });
            await Until(() => !Modal<IDCardDataPopup>(Page).Any());
            GlobalSettings.IDHeaderVisibilitySettings = new IDHeaderVisibility { State = !state };
            GlobalSettings.LoadProfiles();
            Assert.Equal(state, GlobalSettings.IDHeaderVisibilitySettings.State);

            await app.RunAsync(() => Click(Editor.FindByName<Button>("lblSave")));
            await Until(() => !MainPage.popupViewer.IsVisible);
            var saved = DatabaseUtility.GetScanProfileById(profile.ProfileId)!;
            Assert.Equal((int)FileNameType.ID_NAME, saved.FileNameType);
            Assert.Equal((int)DateFormatType.DD_MM_YYYY_HH_MM_SS, saved.DateFormat);
            Assert.Equal((int)FileType.BMP, saved.FileType);
            Assert.Equal($"{(int)NameFormatType.LAST_FIRST}", DatabaseUtility.GetProfileSettings(SystemKey.PROFILE_NAME_FORMAT_TYPE, profile.ProfileId));

            await OpenEditor();
            await app.RunAsync(() =>
            {
                Pick("cboScanProfiles", Vm.ScanProfiles!.Single(p => p.Value == $"{profile.ProfileId}"));
                Assert.Equal(NameFormatType.LAST_FIRST, Vm.NameFormatSelectedItem.Value);
                Assert.Equal(FileNameType.ID_NAME, Vm.IDCardFileNameTypeSelectedItem.Value);
                Assert.Equal(DateFormatType.DD_MM_YYYY_HH_MM_SS, Vm.IDDateFormatSelectedItem.Value);
                Click(CloseButton());
            });
            await Until(() => !MainPage.popupViewer.IsVisible);
            Assert.Empty(Modal<SaveChangePopup>(Page));
        }
        finally
        {
            GlobalSettings.IsIdLicenseValid = false;
        }
    }

    [Fact]
    public async Task AddRenameDelete_RefuseAnEmptyName_AndTheScanScreensListFollows()
    {
        string name = "Added " + Guid.NewGuid().ToString("N")[..6];
        await OpenEditor();
        await app.RunAsync(() => Click(Editor.FindByName<Button>("lblAddProfile")));
        var add = await Shown<AddProfilePopup>(Page);
        int before = DatabaseUtility.GetScanProfiles().Count;
        await app.RunAsync(() =>
        {
            add.FindByName<Entry>("txtProfileName").Text = "  ";
            Click(add.FindByName<Button>("btnSave"));
        });
        Assert.Contains(add, Modal<AddProfilePopup>(Page));
        Assert.Equal(before, DatabaseUtility.GetScanProfiles().Count);

        await app.RunAsync(() =>
        {
            add.FindByName<Entry>("txtProfileName").Text = name;
            Click(add.FindByName<Button>("btnSave"));
        });
        await Until(() => Vm.ProfileSelectedItemText == name);
        var added = DatabaseUtility.GetScanProfiles().Single(p => p.Name == name);
        Assert.Equal($"{added.ProfileId}", Vm.ProfileSelectedItem.Value);
        Assert.Contains(Scan.ScanProfiles, p => p.Text == name);

        string renamed = name + " renamed";
        await app.RunAsync(() => Click(Editor.FindByName<Button>("lblEditProfile")));
        var rename = await Shown<AddProfilePopup>(Page);
        Assert.Equal(name, rename.FindByName<Entry>("txtProfileName").Text);
        await app.RunAsync(() =>
        {
            rename.FindByName<Entry>("txtProfileName").Text = renamed;
            Click(rename.FindByName<Button>("btnSave"));
        });
        await Until(() => Vm.ProfileSelectedItemText == renamed);
        Assert.Equal(renamed, DatabaseUtility.GetScanProfileById(added.ProfileId)!.Name);
        Assert.Contains(Scan.ScanProfiles, p => p.Text == renamed && p.Value == $"{added.ProfileId}");
        Assert.DoesNotContain(Scan.ScanProfiles, p => p.Text == name);

        // A case-only rename of the same profile is saved: its own name is no other profile's.
        await app.RunAsync(() => Click(Editor.FindByName<Button>("lblEditProfile")));
        rename = await Shown<AddProfilePopup>(Page);
        renamed = renamed.ToUpper();
        await app.RunAsync(() =>
        {
            rename.FindByName<Entry>("txtProfileName").Text = renamed;
            Click(rename.FindByName<Button>("btnSave"));
        });
        await Until(() => Vm.ProfileSelectedItemText == renamed);
        Assert.Equal(renamed, DatabaseUtility.GetScanProfileById(added.ProfileId)!.Name);

        await app.RunAsync(() => Click(Editor.FindByName<Button>("lblDeleteProfile")));
        var delete = await Shown<DeleteProfilePopup>(Page);
        await app.RunAsync(() => Click(delete.FindByName<Button>("btnDelete")));
        await Until(() => Vm.ProfileSelectedItemText != renamed);
        Assert.Null(DatabaseUtility.GetScanProfileById(added.ProfileId));
        Assert.DoesNotContain(Scan.ScanProfiles, p => p.Value == $"{added.ProfileId}");
        Assert.DoesNotContain(Vm.ScanProfiles!, p => p.Value == $"{added.ProfileId}");
        await CloseEditor();
    }

    [Fact]
    public async Task Close_WithUnsavedChanges_AsksToSave_CancelDiscards_SaveKeeps()
    {
        var (profile, _) = NewDocumentProfile(FileType.PDF);
        await OpenEditor();
        await app.RunAsync(() =>
        {
            Pick("cboScanProfiles", Vm.ScanProfiles!.Single(p => p.Value == $"{profile.ProfileId}"));
            Vm.StatusAutoDeskew = true;
            Click(CloseButton());
        });
        var prompt = await Shown<SaveChangePopup>(Page);
        await app.RunAsync(() => Click(prompt.FindByName<Button>("btnCancel")));
        await Until(() => !MainPage.popupViewer.IsVisible);
        Assert.False(DatabaseUtility.GetScanProfileById(profile.ProfileId)!.IsAutoDeskew);

        await OpenEditor();
        await app.RunAsync(() =>
        {
            Pick("cboScanProfiles", Vm.ScanProfiles!.Single(p => p.Value == $"{profile.ProfileId}"));
            Assert.False(Vm.StatusAutoDeskew);
            Vm.StatusAutoDeskew = true;
            Click(CloseButton());
        });
        prompt = await Shown<SaveChangePopup>(Page);
        await app.RunAsync(() => Click(prompt.FindByName<Button>("btnSave")));
        await Until(() => !MainPage.popupViewer.IsVisible);
        Assert.True(DatabaseUtility.GetScanProfileById(profile.ProfileId)!.IsAutoDeskew);

        // Unchanged, the editor closes with no question.
        await OpenEditor();
        await app.RunAsync(() =>
        {
            Pick("cboScanProfiles", Vm.ScanProfiles!.Single(p => p.Value == $"{profile.ProfileId}"));
            Click(CloseButton());
        });
        await Until(() => !MainPage.popupViewer.IsVisible);
        Assert.Empty(Modal<SaveChangePopup>(Page));
    }

    /// <summary>Settings' "Profile settings" button, as the side menu shows the Settings screen.</summary>
    private async Task OpenEditor()
    {
        AttachScannerIfNone();
        await app.RunAsync(() =>
        {
            var scannerService = App.GetService<IScannerService>();
            scannerService.RefreshSources();
            GlobalSettings.SelectedScanner = scannerService.GetSources().Single().Source;
            var side = (MainSideView)Page.FindByName<Border>("frameSideView").Content;
            var tap = side.FindByName<Border>("frameSettingsMenu").GestureRecognizers.OfType<TapGestureRecognizer>().Single();
            tap.Command.Execute(tap.CommandParameter);
            ViewModel<SettingsViewModel>(Page, "gridSettingsView").OpenProfileSettingCommand.Execute(null);
        });
        await Until(() => MainPage.popupViewer.IsVisible && !Vm.IsLoading && Vm.ProfileSelectedItem != null);
    }

    /// <summary>
    /// Closes the editor, discarding what the save-changes question (if asked) offers to save: a profile whose page
    /// size the scanner doesn't list is shown with the scanner's first size, which counts as a change.
    /// </summary>
    private async Task CloseEditor()
    {
        await app.RunAsync(() => Click(CloseButton()));
        await Until(() => !MainPage.popupViewer.IsVisible || Modal<SaveChangePopup>(Page).Any());
        foreach (var prompt in Modal<SaveChangePopup>(Page).ToList())
            await app.RunAsync(() => Click(prompt.FindByName<Button>("btnCancel")));
        await Until(() => !MainPage.popupViewer.IsVisible);
    }

    private Button CloseButton() => Editor.GetVisualTreeDescendants().OfType<Button>().First(b => b.Text == "X");

    private static void AttachScannerIfNone()
    {
        if (Environment.GetEnvironmentVariable("SCANNER_DEVICE_PAGES") is not { } folder || !Directory.Exists(folder))
            AttachScanner(Directory.CreateTempSubdirectory("weltatra-pages").FullName);
    }

    /// <summary>Chooses the item in the editor's picker of the name as a tap on it does.</summary>
    private void Pick(string picker, object item)
    {
        var control = Editor.FindByName<PickerPopup>(picker);
        control.SelectedItem = item;
        control.ItemTappedCommand.Execute(item);
    }

    private static void Click(Button button) => button.SendClicked();

    /// <summary>The kit's document profile on A4 paper.</summary>
    private static (Profile, string) NewDocumentProfile(FileType fileType, Action<Profile>? change = null) =>
        WeltaTraTestKit.NewDocumentProfile(fileType, p =>
        {
            p.PageSize = (int)PageSize.LAYOUT_A4;
            change?.Invoke(p);
        });
}

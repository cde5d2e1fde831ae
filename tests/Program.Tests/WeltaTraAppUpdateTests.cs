using System.Security.Cryptography;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using PrinoDex;
using QualaNor;
using WeltaTra;
using WeltaTra.Constants;
using WeltaTra.Core;
using WeltaTra.Utilities;
using WeltaTra.ViewModels;
using WeltaTra.Views;
using WeltaTra.Views.Popups;
using static Program.Tests.WeltaTraTestKit;

namespace Program.Tests;

// The app information the start reads (AppManager.GetAppData), the update check and installer download, and the model
// download the AI card-reading switch starts: the stand-in server's download host serves the files put in its folder.
[Collection("WeltaTra app")]
public class WeltaTraAppUpdateTests(WeltaTraApp app)
{
    private MainPage Page => (MainPage)app.Hosted.Window.Page!;

    private MessagePopup UpdateOffer() =>
        Modal<MessagePopup>(Page).FirstOrDefault(p => p.FindByName<Label>("lblUpdateNotes").IsVisible);

    [Fact]
    public async Task NewerVersion_OffersTheUpdate_AndDownloadsTheInstallerComplete()
    {
        string name = $"WeltaTraSetup-{Guid.NewGuid():N}.exe";
        byte[] installer = RandomNumberGenerator.GetBytes(300_000);
        File.WriteAllBytes(Path.Combine(Directory.CreateDirectory(Path.Combine(app.Cloud.AppInfoFolder, "scanx")).FullName, name), installer);
        string target = Path.Combine(Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads")).FullName, name);
        try
        {
            await ServeAppInfo(app, "99.0.0.0", $"https://downloads.example/scanx/{name}");
            Assert.Equal("https://downloads.example/buy", AppManager.PurchaseUrl);
            bool offered = await app.Hosted.Dispatcher.DispatchAsync(AppManager.CheckAppUpdate);
            Assert.True(offered);
            await Until(() => UpdateOffer() != null);
            await app.RunAsync(() => UpdateOffer()!.FindByName<Button>("btn1").SendClicked());
            // Downloaded in full, the popup closes; starting the Windows installer is where the job stops here.
            await Until(() => UpdateOffer() == null);
            Assert.Equal(installer, File.ReadAllBytes(target));
            Assert.False(AppManager.DownloadFailed);
            Assert.Equal(target, DatabaseUtility.GetSystemSettings("Scanx installer file downloaded path"));
        }
        finally
        {
            File.Delete(target);
        }
    }

    [Fact]
    public async Task SameVersion_OffersNoUpdate()
    {
        await ServeAppInfo(app, VersionTracking.CurrentVersion, "https://downloads.example/scanx/none.exe");
        Assert.False(await app.Hosted.Dispatcher.DispatchAsync(AppManager.CheckAppUpdate));
        await Task.Delay(500);
        Assert.Null(UpdateOffer());
    }

    [Fact]
    public async Task AIReadingSwitchedOn_DownloadsAndExtractsTheModelZip_SentWithNoLength()
    {
        string model = $"bcs-{Guid.NewGuid():N}";
        ServeModelZip(app, model, "model.pt", "interpreterModel.bin", "training_BC.txt");
        app.Cloud.SendChunked = true;
        try
        {
            await ServeAppInfo(app, "1.0", "https://downloads.example/scanx/none.exe", $"https://downloads.example/scanx/models/{model}.zip");
            await OpenEditor();
            var vm = (ProfileSettingsViewModel)Editor.BindingContext;
            var aiSwitch = Editor.FindByName<Switch>("switchAIPoweredCardReading");
            await app.RunAsync(() => aiSwitch.IsToggled = false);
            await Until(() => !vm.IsAIPoweredCardReadingEnabled);
            await app.RunAsync(() => aiSwitch.IsToggled = true);
            var offer = await Shown<MessagePopup>(Page);
            await app.RunAsync(() => offer.FindByName<Button>("btn1").SendClicked());
            string folder = Path.Combine(GlobalUtility.GetCommonFolderPath(), model);
            await Until(() => DatabaseUtility.GetSystemSettings(GlobalStringConstants.AppSettingsAutofillCommand) == bool.TrueString
                              && File.Exists(Path.Combine(folder, "training_BC.txt")));
            Assert.Equal(folder, AppManager.BCSModelFolder);
            Assert.Single(Directory.GetFiles(AppManager.BCSModelFolder, "interpreterModel.*"));
            Assert.False(File.Exists(Path.Combine(GlobalUtility.GetCommonFolderPath(), model + ".zip")));
            Assert.True(vm.IsAIPoweredCardReadingEnabled && aiSwitch.IsToggled);
            await app.RunAsync(() => aiSwitch.IsToggled = false);
            await Until(() => !vm.IsAIPoweredCardReadingEnabled);
            await CloseEditor();
            Directory.Delete(folder, true);
        }
        finally
        {
            app.Cloud.SendChunked = false;
        }
    }

    private ProfileSettingsPopup Editor => MainPage.popupViewer.GetVisualTreeDescendants().OfType<ProfileSettingsPopup>().Single();

    // The profile editor as WeltaTraProfileEditorTests opens and closes it.
    private async Task OpenEditor()
    {
        if (Environment.GetEnvironmentVariable("SCANNER_DEVICE_PAGES") is not { } pages || !Directory.Exists(pages))
            AttachScanner(Directory.CreateTempSubdirectory("weltatra-pages").FullName);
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
        await Until(() => MainPage.popupViewer.IsVisible && !((ProfileSettingsViewModel)Editor.BindingContext).IsLoading);
    }

    private async Task CloseEditor()
    {
        await app.RunAsync(() => Editor.GetVisualTreeDescendants().OfType<Button>().First(b => b.Text == "X").SendClicked());
        await Until(() => !MainPage.popupViewer.IsVisible || Modal<SaveChangePopup>(Page).Any());
        foreach (var prompt in Modal<SaveChangePopup>(Page).ToList())
            await app.RunAsync(() => prompt.FindByName<Button>("btnCancel").SendClicked());
        await Until(() => !MainPage.popupViewer.IsVisible);
    }
}

using MauiHost;
using Microsoft.Maui.Controls;
using WeltaTra;
using WeltaTra.Core;
using WeltaTra.ViewModels;
using WeltaTra.Views;

namespace Program.Tests;

// The app's Essentials, dispatcher and single-instance mutex are process-wide: its tests run alone, on one start of the
// app through the host for the whole test run.
[CollectionDefinition("WeltaTra app", DisableParallelization = true)]
public class WeltaTraAppCollection : ICollectionFixture<WeltaTraApp>
{
}

public sealed class WeltaTraApp : IDisposable
{
    // The cloud services' stand-in, started first: the app's web requests go to it (CLOUD_SERVER, README).
    public CloudServer.CloudServer Cloud { get; } = StartCloud();

    public HostedApp Hosted { get; } = StartAsNewInstall();

    // Every run starts as a new user's first start: no database from an earlier run.
    private static HostedApp StartAsNewInstall()
    {
        string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "LanreviaTechnology");
        if (Directory.Exists(folder))
            foreach (var file in Directory.GetFiles(folder, "WeltaTra*"))
                File.Delete(file);
        return Host.StartOnNewThread();
    }

    private static CloudServer.CloudServer StartCloud()
    {
        var cloud = CloudServer.CloudServer.Start(Directory.CreateTempSubdirectory("weltatra-cloud").FullName);
        Environment.SetEnvironmentVariable("CLOUD_SERVER", cloud.BaseAddress);
        return cloud;
    }

    public Task RunAsync(Action action) => Hosted.Dispatcher.DispatchAsync(action);

    public void Dispose()
    {
        Host.Stop();
        Cloud.Dispose();
    }
}

[Collection("WeltaTra app")]
public class WeltaTraTests(WeltaTraApp app)
{
    [Fact]
    public async Task App_StartsThroughTheHost_AndTheSideMenuSwitchesTheMainViews()
    {
        var hosted = app.Hosted;
        await app.RunAsync(() =>
        {
            var page = Assert.IsType<MainPage>(hosted.Window.Page);
            Assert.NotEmpty(GlobalSettings.ScanProfiles);
            var side = Assert.IsType<MainSideView>(page.FindByName<Border>("frameSideView").Content);
            string[] views = ["gridScanView", "gridSearchView", "gridSettingsView", "gridHelpView"];

            foreach (var (menu, shown) in new[] { ("frameSearchMenu", "gridSearchView"), ("frameSettingsMenu", "gridSettingsView"),
                ("frameHelpMenu", "gridHelpView"), ("frameScanMenu", "gridScanView") })
            {
                var tap = side.FindByName<Border>(menu).GestureRecognizers.OfType<TapGestureRecognizer>().Single();
                tap.Command.Execute(tap.CommandParameter);
                foreach (var view in views)
                    Assert.Equal(view == shown, page.FindByName<Grid>(view).IsVisible);
            }

            // Contacts and ID are behind the business and ID licences, which are not valid here.
            Assert.False(side.FindByName<Border>("frameContactsMenu").IsVisible);
            Assert.False(side.FindByName<Border>("frameIdMenu").IsVisible);
        });
    }
}

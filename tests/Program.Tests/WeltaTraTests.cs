using MauiHost;
using Microsoft.Maui.Controls;
using WeltaTra;
using WeltaTra.Core;
using WeltaTra.ViewModels;
using WeltaTra.Views;

namespace Program.Tests;

// The app's Essentials, dispatcher and single-instance mutex are process-wide: its tests run alone, one start a process.
[CollectionDefinition("WeltaTra app", DisableParallelization = true)]
public class WeltaTraAppCollection
{
}

[Collection("WeltaTra app")]
public class WeltaTraTests
{
    [Fact]
    public async Task App_StartsThroughTheHost_AndTheSideMenuSwitchesTheMainViews()
    {
        var hosted = Host.StartOnNewThread();
        try
        {
            await hosted.Dispatcher.DispatchAsync(() =>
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
        finally
        {
            Host.Stop();
        }
    }
}

using System.Reflection;
using System.Web;
using Microsoft.Maui.Controls;
using Newtonsoft.Json.Linq;
using QualaNor;
using WeltaTra;
using WeltaTra.Constants;
using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.Utilities;
using WeltaTra.Views.Popups;
using static Program.Tests.WeltaTraTestKit;

namespace Program.Tests;

// The usage analytics upload (token from the token call, one row per elapsed timer, the timer
// read from appanalytics.config in minutes) reaches the stand-in server (app.Cloud keeps the rows); product
// registration, once the form's success page is reached, is not asked again at the next start.
[Collection("WeltaTra app")]
public class WeltaTraAnalyticsTests(WeltaTraApp app)
{
    private MainPage Page => (MainPage)app.Hosted.Window.Page!;

    private async Task<T> OnMain<T>(Func<Task<T>> call)
    {
        Task<T>? task = null;
        await app.RunAsync(() => task = call());
        return await task!;
    }

    [Fact]
    public async Task Analytics_RowArrivesOnlyAfterTheConfiguredTimer_WithAFreshToken_AndTheCountersStartAgain()
    {
        string config = Path.Combine(GlobalUtility.GetRootFolderPath(string.Empty), "appanalytics.config");
        string? kept = File.Exists(config) ? File.ReadAllText(config) : null;
        try
        {
            // A 60-minute timer, as a bare Key=Value line; no cached token, so the upload asks the token call.
            File.WriteAllText(config, $"{AppConstants.SYSTEM_ANALYTICS_UPLOAD_TIMER_TXT}=60\n");
            DatabaseUtility.SetSystemSettings(AppConstants.SYSTEM_ANALYTICS_ACCESS_TOKEN_TXT, string.Empty);
            int before = app.Cloud.ZohoRows().Count;

            DatabaseUtility.SetSystemSettings(AppConstants.SYSTEM_ANALYTICS_LAST_UPLOAD_TXT, DateTime.Now.AddMinutes(-30).ToString());
            Assert.False(await OnMain(() => GlobalSettings.ZohoService!.UploadAnalyticsAsync()));
            Assert.Equal(before, app.Cloud.ZohoRows().Count);
            Assert.Contains("zoho-", DatabaseUtility.GetSystemSettings(AppConstants.SYSTEM_ANALYTICS_ACCESS_TOKEN_TXT));

            // 90 minutes on: the 60-minute timer has run (the 7-day default would not have).
            DatabaseUtility.SetSystemSettings(AppConstants.SYSTEM_ANALYTICS_LAST_UPLOAD_TXT, DateTime.Now.AddMinutes(-90).ToString());
            int scans = 0;
            await app.RunAsync(() =>
            {
                GlobalSettings.ZohoService!.UpdateScanOperationsCount(ZohoAnalyticsScanOperation.TotalScans, 3);
                GlobalSettings.ZohoService.UpdateAppLaunchCount();
                scans = GlobalSettings.AppAnalytics.TotalScans;
            });
            Assert.True(await OnMain(() => GlobalSettings.ZohoService!.UploadAnalyticsAsync()));

            var rows = app.Cloud.ZohoRows();
            Assert.Equal(before + 1, rows.Count);
            var row = JObject.Parse(HttpUtility.ParseQueryString(rows[^1])["ANALYTICS_JSON_DATA"]!)["ROW_DATA"]!;
            Assert.Equal(scans.ToString(), (string?)row["ANALYTICS_TOTALSCANS"]);
            Assert.Equal(0, GlobalSettings.AppAnalytics.TotalScans);

            // Just uploaded: the next call waits for the timer again.
            Assert.False(await OnMain(() => GlobalSettings.ZohoService!.UploadAnalyticsAsync()));
            Assert.Equal(before + 1, app.Cloud.ZohoRows().Count);
        }
        finally
        {
            if (kept == null)
                File.Delete(config);
            else
                File.WriteAllText(config, kept);
        }
    }

    [Fact]
    public async Task Start_UploadsTheElapsedAnalytics_UnlessUploadAppAnalyticsIsFalse()
    {
        await CloseProductRegistration(app);
        string[] keys = ["UploadAppAnalytics", "CheckUpdates", SettingConstants.ProductStatusUpdateKey, AppConstants.SYSTEM_ANALYTICS_LAST_UPLOAD_TXT];
        var kept = keys.ToDictionary(key => key, DatabaseUtility.GetSystemSettings);
        var loadData = typeof(MainPage).GetMethod("LoadData", BindingFlags.Instance | BindingFlags.NonPublic)!;
        try
        {
            // The start's other steps stay quiet: registered, no update check; the upload timer ran out long ago.
            DatabaseUtility.SetSystemSettings("CheckUpdates", bool.FalseString);
            DatabaseUtility.SetSystemSettings(SettingConstants.ProductStatusUpdateKey, bool.TrueString);
            foreach (var upload in new[] { false, true })
            {
                DatabaseUtility.SetSystemSettings("UploadAppAnalytics", upload.ToString());
                DatabaseUtility.SetSystemSettings(AppConstants.SYSTEM_ANALYTICS_LAST_UPLOAD_TXT, DateTime.Now.AddDays(-30).ToString());
                int before = app.Cloud.ZohoRows().Count;
                await OnMain(() =>
                {
                    var start = new StartEnded(SynchronizationContext.Current!);
                    SynchronizationContext.SetSynchronizationContext(start);
                    loadData.Invoke(Page, null);
                    SynchronizationContext.SetSynchronizationContext(start.Inner);
                    return start.Ended.Task;
                }).WaitAsync(TimeSpan.FromSeconds(60));
                Assert.Equal(before + (upload ? 1 : 0), app.Cloud.ZohoRows().Count);
            }
        }
        finally
        {
            foreach (var (key, value) in kept)
                DatabaseUtility.SetSystemSettings(key, value ?? string.Empty);
        }
    }

    // LoadData is async void: its builder tells the context it started on when it ends.
    private sealed class StartEnded(SynchronizationContext inner) : SynchronizationContext
    {
        public SynchronizationContext Inner => inner;
        public TaskCompletionSource<bool> Ended { get; } = new(TaskCreationOptions.RunContinuationsAsynchronously);
        public override void Post(SendOrPostCallback d, object? state) => inner.Post(d, state);
        public override void Send(SendOrPostCallback d, object? state) => inner.Send(d, state);
        public override void OperationCompleted() => Ended.TrySetResult(true);
    }

    [Fact]
    public async Task Registration_ReachingTheFormsSuccessPage_IsNotAskedAgain()
    {
        await CloseProductRegistration(app);
        string key = SettingConstants.ProductStatusUpdateKey;
        string? kept = DatabaseUtility.GetSystemSettings(key);
        var register = typeof(MainPage).GetMethod("RegisterProductAsync", BindingFlags.Instance | BindingFlags.NonPublic)!;
        try
        {
            DatabaseUtility.SetSystemSettings(key, bool.FalseString);
            Task? first = null;
            await app.RunAsync(() => first = (Task)register.Invoke(Page, null)!);
            var browser = await Shown<PSBrowser>(Page);
            await app.RunAsync(() =>
            {
                Assert.Equal(TextConstants.ProductStatusUrl, ((UrlWebViewSource)browser.Source).Url.TrimEnd('/'));
                ((IWebViewController)browser).SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, browser.Source,
                    TextConstants.ProductStatusUrl + "/success", WebNavigationResult.Success));
            });
            await first!.WaitAsync(TimeSpan.FromSeconds(20));
            Assert.Equal(bool.TrueString, DatabaseUtility.GetSystemSettings(key));

            Task? second = null;
            await app.RunAsync(() => second = (Task)register.Invoke(Page, null)!);
            await second!.WaitAsync(TimeSpan.FromSeconds(5));
            await app.RunAsync(() => Assert.Empty(Modal<PSBrowser>(Page)));
        }
        finally
        {
            DatabaseUtility.SetSystemSettings(key, kept ?? bool.FalseString);
        }
    }
}

/*
 * Sets up the app's main page and runs its startup work. The constructor publishes the instance
 * through a static field, loads settings and profiles, and builds the UI. It then queues LoadData
 * on the dispatcher. LoadData waits, fetches app data, uploads analytics, registers the product,
 * checks for updates and starts the background task.
 */
using LanreviaLogHandler;
using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.Services;
using WeltaTra.Utilities;
using WeltaTra.ViewModels;
using QualaNor;

namespace WeltaTra;

public partial class MainPage : ContentPage
{
    #region Private Fields

    //static
    private static MainPage mainPage;

    #endregion Private Fields

    #region public

    /// <summary>
    /// Returns the most recently constructed page, or null before any page exists.
    /// </summary>
    public static MainPage MainPage2 => mainPage;

    public void ClearNavigationPages(bool animated) => GlobalUtility.ClearNavigationPages(animated);

    /// <summary>
    /// Null-propagating, so callers get null instead of an exception when no page has been
    /// constructed.
    /// </summary>
    public static CustomViews.ContextPopup popupViewer => MainPage2?.viewPopup ?? null;
    public static CustomViews.ContextAIPopup popupAIViewer => MainPage2?.viewAIPopup ?? null;

    #endregion public

    #region Constructors

    public MainPage(MainPageViewModel mainPageViewModel)
    {
        // Assigned first so static accessors work while the rest of construction runs.
        mainPage = this;
        GlobalSettings.LoadAppAnalytics();
        GlobalSettings.LoadProfiles(true);
        if (GlobalSettings.IDDataRetainPeriod == DataRetentionPeriod.SessionOnly)
            SearchUtility.DeleteLogEntries();
        InitializeComponent();
        BindingContext = mainPageViewModel;
        // Queued rather than called, so the constructor returns before the delayed startup work
        // begins.
        Application.Current.Dispatcher.Dispatch(LoadData);
    }
    protected override void OnAppearing()
    {
        base.OnAppearing();
    }


    #endregion Constructors

    #region preloaddata

    async void LoadData()
    {
        try
        {
            await Task.Delay(TimeSpan.FromSeconds(6));

            await AppManager.GetAppData();
            // A missing or unparsable setting counts as enabled; only an explicit "false" skips
            // the upload.
            if (!bool.TryParse(DatabaseUtility.GetSystemSettings("UploadAppAnalytics"), out var uploadAnalytics) || uploadAnalytics)
                await GlobalSettings.ZohoService.UploadAnalyticsAsync();

            // When emailsync.db exists, registration waits until LastEmailSynced reads "Sync";
            // without the file it always registers.
            if (File.Exists(Path.Combine(GlobalUtility.GetRootFolderPath(string.Empty), "emailsync.db")))
            {
                if (GlobalUtility.GetSettingsValue(nameof(SettingModel.LastEmailSynced)).Equals("Sync"))
                    await RegisterProductAsync();
            }
            else
                await RegisterProductAsync();

            if (!bool.TryParse(DatabaseUtility.GetSystemSettings("CheckUpdates"), out var checkUpdates) || checkUpdates)
                await AppManager.CheckAppUpdate();

            await Task.Delay(TimeSpan.FromSeconds(1));
            // Started last, after data loading, registration and the update check.
            App.GetService<BackgroundTaskManager>().StartBackgroundTask();
        }
        catch (Exception ex)
        {
            // Any exception ends the remaining startup steps; it is logged and not rethrown.
            LogHandler.LogError(ex);
        }
    }

    private async Task RegisterProductAsync()
    {
        // A missing setting falls back to "False", so the product is registered.
        var isRegistered = DatabaseUtility.GetSystemSettings(WeltaTra.Constants.SettingConstants.ProductStatusUpdateKey) ?? bool.FalseString;
        if (!GlobalUtility.StringToBool(isRegistered, false))
        {
            ProductService productService = new();
            await productService.RegisterProduct();
            await Task.Delay(TimeSpan.FromSeconds(0.5));
        }
    }

    #endregion preloaddata
}

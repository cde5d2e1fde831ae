/*
 * Sets up the application for a single running copy: the constructor stores the service provider,
 * and a second launch brings the existing window forward and exits. The first launch sets the UI
 * culture, resolves the main page and records a launch count. On a first run it also writes
 * default settings and a desktop shortcut. CreateWindow builds the window around a resolved
 * MainPage and saves scanner settings and analytics when that window is destroyed. GetService
 * works only after the constructor has stored the provider.
 */
using System.Diagnostics;
using WeltaTra.Core;
using WeltaTra.Views.Popups;
using WeltaTra.WindowsServices;
using QualaNor;
using WeltaTra.Utilities;
using PrinoDex;
using System.Runtime.InteropServices;
using Microsoft.Extensions.DependencyInjection;

namespace WeltaTra;

public partial class App : Application
{
    /// <summary>
    /// Gets or sets a value indicating whether the application is minimized or not.
    /// </summary>
    public static bool AppIsMinimized { get; private set; } = false;

    public static int LanguageSelectedIndex { get; set; }

    /// <summary>
    /// Assigned in the constructor; GetService reads it, so services can be resolved only after the
    /// App has been constructed.
    /// </summary>
    private static IServiceProvider? serviceProvider;
    private static Mutex? mutex = new(true, "WeltaTra.SingleInstance");
    private static MainPage? mainPage;

    public static MainPage MainPage
    {
        get
        {
            // Holds the instance resolved in the constructor, so this is null until the
            // constructor has run.
            return mainPage;
        }
    }

    [DllImport("User32.dll")]
    private static extern bool SetForegroundWindow(IntPtr hWnd);
    [DllImport("User32.dll")]
    static extern bool IsIconic(IntPtr hWnd);
    [DllImport("User32.dll")]
    static extern bool ShowWindow(IntPtr hWnd, int cmdShow);

    public App(IServiceProvider serviceProvider)
    {
        App.serviceProvider = serviceProvider;

        // Non-blocking ownership test: the mutex was created with initiallyOwned true, so only the
        // first process holding the name gets through; a second copy exits here and does no
        // startup work.
        if (mutex!.WaitOne(TimeSpan.Zero, true) == false)
        {
            try
            {
                // The product name identifies other copies of this app; if it can't be read, no
                // window is brought forward.
                string defaultProcessName = Process.GetCurrentProcess().MainModule?.FileVersionInfo.ProductName ?? string.Empty;

                if (!String.IsNullOrWhiteSpace(defaultProcessName))
                {
                    Process[] processes = Process.GetProcesses();

                    // Only processes with a main window are considered, and the current process is
                    // skipped, so only the copy already running is shown. Reading another
                    // process's MainModule can throw, and the empty catch below absorbs that.
                    foreach (var item in processes.Where(m => m.MainWindowHandle != IntPtr.Zero).ToArray().Where(m => (m.MainModule?.FileVersionInfo.ProductName ?? string.Empty) == defaultProcessName))
                    {
                        if (item.Id == Environment.ProcessId)
                        {
                            continue;
                        }

                        SetForegroundWindow(item.MainWindowHandle);
                        ShowWindow(item.MainWindowHandle, 9);
                    }
                }
            }
            catch { }

            // Runs whether or not a window was found or an exception was swallowed, so the second
            // copy always ends here.
            Environment.Exit(0);
        }

        // Runs before InitializeComponent, so the chosen culture is in place when the app's
        // resources are built.
        LanguageResourceManager.SetCurrentUICulture();
        InitializeComponent();

        mainPage = GetService<MainPage>();
        GlobalSettings.ZohoService.UpdateAppLaunchCount();

        try
        {
            // A missing setting counts as "False", so a first run does the one-time setup. The
            // flag is written only after CreateShortcuts returns. If anything throws, the catch
            // logs it and the setup is tried again on the next launch.
            string shortcutCreated = DatabaseUtility.GetSystemSettings("IsShortcutCreated") ?? "False";
            if (!GlobalUtility.StringToBool(shortcutCreated, false))
            {
                // A new install starts with the page review off: its popup can't be built on this host (README).
                DatabaseUtility.SetSystemSettings(Constants.UtilityName.APPLY_BLANK_PAGE_FILTER, false.ToString());
                CreateShortcuts();
                DatabaseUtility.SetSystemSettings("IsShortcutCreated", true.ToString());
            }
        }
        catch (Exception ex)
        {
            LanreviaLogHandler.LogHandler.LogError(ex);
        }
    }

    protected override Window CreateWindow(IActivationState? activationState)
    {
        // The window gets its own GetService call. Whether this is the same MainPage the
        // constructor stored depends on how it was registered.
        Window window = new(GetService<MainPage>())
        {
            MinimumHeight = 720,
            MinimumWidth = 1250,
        };

        // Every step shares one try. If SaveAnalytics or a settings write throws, the later steps
        // are skipped, including closing the scanner interface.
        window.Destroying += (s, e) =>
        {
            try
            {
                GlobalUtility.SaveAnalytics();
                // Blank values are not written, so a stored scanner name or file name is kept
                // rather than cleared.
                if (!string.IsNullOrWhiteSpace(GlobalSettings.SelectedScanner))
                {
                    DatabaseUtility.SetSystemSettings("SelectedScanner", GlobalSettings.SelectedScanner);
                }

                if (!string.IsNullOrWhiteSpace(GlobalSettings.ScanFileName))
                {
                    DatabaseUtility.SetSystemSettings("ScanFileName", GlobalSettings.ScanFileName);
                }

                GetService<IScannerService>().CloseInterface();

            }
            catch (Exception ex)
            {
                LanreviaLogHandler.LogHandler.LogError(ex);
            }
        };

        return window;
    }

    /// <summary>
    /// Gets the service provider instance.
    /// </summary>
    public static T GetService<T>() => serviceProvider.GetService<T>()!;

    protected override void OnSleep()
    {
        // We are minimizing the application here
        AppIsMinimized = true;
        base.OnSleep();
    }

    private static void CreateShortcuts()
    {
        // Shortcuts are created only for packaged installs. An unpackaged run skips them, but the
        // constructor still marks them as created.
        if (AppInfo.PackagingModel != AppPackagingModel.Packaged)
        {
            return;
        }

        string fileName = Environment.ProcessPath;
        if (string.IsNullOrWhiteSpace(fileName))
        {
            return;
        }

        string shortcutTarget = "WeltaTra";
        IShellLinkW shellLink = (IShellLinkW)new ShellLink();

        shellLink.SetDescription("WeltaTra: Enhanced AI recognition with a smart touch");
        // The target is the bare name "WeltaTra", not a full path. The executable's path is used
        // only for the icon, at index 0.
        shellLink.SetPath(shortcutTarget);

        shellLink.SetIconLocation(fileName, 0);

        string shortcutName = "WeltaTra";
        IPersistFile persistFile = (IPersistFile)shellLink;
        string desktopPath = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);

        // Saves to the desktop folder as WeltaTra.lnk.
        persistFile.Save(Path.Combine(desktopPath, shortcutName + ".lnk"), false);
    }
}

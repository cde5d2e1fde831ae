// Stands in for the Windows app host (WinUI's App and MAUI's MauiWinUIApplication): starts the MAUI app headless and runs its window's lifecycle.
using System.Runtime.ExceptionServices;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Hosting;

namespace MauiHost;

/// <summary>What a started app is: its window and the main thread's dispatcher.</summary>
public sealed class HostedApp
{
    internal HostedApp(Window window, MainThreadDispatcher dispatcher)
    {
        Window = window;
        Dispatcher = dispatcher;
    }

    public Window Window { get; }

    public MainThreadDispatcher Dispatcher { get; }
}

/// <summary>
/// Starts the app as the Windows platform does: dispatcher and Essentials first, then MauiProgram.CreateMauiApp(),
/// the window from the IApplication, Created and Activated; Stop sends the window's Destroying.
/// </summary>
public static class Host
{
    static HostedApp current;
    static Thread ownThread;
    static CancellationTokenSource ownLoop;

    /// <summary>
    /// Starts the app on the calling thread, which becomes the main thread: call <see cref="Run"/> on it next, so
    /// dispatched work runs.
    /// </summary>
    public static HostedApp Start()
    {
        if (current != null)
            throw new InvalidOperationException("The app is already started.");

        // Windows gives every user a Documents folder, where the app keeps its settings.config, log and index,
        // a local application-data folder, where the licence files and the preferences go, and a Downloads folder,
        // where the contacts' QR images and the downloads go.
        Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.Create);
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
        Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads"));
        CloudRedirect.Start();
        var dispatcher = new MainThreadDispatcher();
        SynchronizationContext.SetSynchronizationContext(new MainThreadSynchronizationContext(dispatcher));
        DispatcherProvider.SetCurrent(new MainThreadDispatcherProvider(dispatcher));
        Essentials.Set(dispatcher, typeof(WeltaTra.MauiProgram).Assembly);
        FontNamedSizes.Register();

        MauiApp mauiApp = WeltaTra.MauiProgram.CreateMauiApp();
        var application = mauiApp.Services.GetRequiredService<IApplication>();
        var window = (Window)application.CreateWindow(new ActivationState(new MauiContext(mauiApp.Services)));
        ((IWindow)window).Created();
        ((IWindow)window).Activated();

        current = new HostedApp(window, dispatcher);
        return current;
    }

    /// <summary>Runs the main thread's loop on the calling (main) thread until <paramref name="token"/> is cancelled.</summary>
    public static void Run(CancellationToken token)
    {
        var hosted = current ?? throw new InvalidOperationException("The app is not started.");
        hosted.Dispatcher.Run(token);
    }

    /// <summary>
    /// Starts the app on a new main thread that then runs the loop (for callers, such as tests, that keep their own
    /// thread); returns once the window is activated. Work for the app goes through <see cref="HostedApp.Dispatcher"/>.
    /// </summary>
    public static HostedApp StartOnNewThread()
    {
        if (current != null)
            throw new InvalidOperationException("The app is already started.");

        HostedApp hosted = null;
        Exception error = null;
        var loop = new CancellationTokenSource();
        using var started = new ManualResetEventSlim();
        var thread = new Thread(() =>
        {
            try
            {
                hosted = Start();
            }
            catch (Exception ex)
            {
                error = ex;
            }
            finally
            {
                started.Set();
            }
            if (error == null)
                hosted.Dispatcher.Run(loop.Token);
        })
        { IsBackground = true, Name = "MauiHost main thread" };
        thread.Start();
        started.Wait();
        if (error != null)
        {
            loop.Dispose();
            ExceptionDispatchInfo.Throw(error);
        }

        ownThread = thread;
        ownLoop = loop;
        return hosted;
    }

    /// <summary>Sends the window's Destroying on the main thread, ends a loop that StartOnNewThread began, and forgets the app.</summary>
    public static void Stop()
    {
        var hosted = current;
        if (hosted == null)
            return;

        if (!hosted.Dispatcher.IsDispatchRequired)
        {
            ((IWindow)hosted.Window).Destroying();
        }
        else
        {
            var destroyed = new TaskCompletionSource();
            hosted.Dispatcher.Dispatch(() =>
            {
                try
                {
                    ((IWindow)hosted.Window).Destroying();
                    destroyed.SetResult();
                }
                catch (Exception ex)
                {
                    destroyed.SetException(ex);
                }
            });
            try
            {
                destroyed.Task.GetAwaiter().GetResult();
            }
            finally
            {
                EndOwnThread();
            }
        }
        current = null;
    }

    static void EndOwnThread()
    {
        if (ownThread == null)
            return;
        ownLoop.Cancel();
        ownThread.Join();
        ownLoop.Dispose();
        ownThread = null;
        ownLoop = null;
    }
}

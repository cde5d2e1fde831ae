// Stands in for the Windows app host (the WinUI app's entry point): starts the MAUI app headless and runs until Ctrl+C or SIGTERM.
using System.Runtime.InteropServices;
using Microsoft.Maui.ApplicationModel;

namespace MauiHost;

public static class Program
{
    public static int Main()
    {
        using var stop = new CancellationTokenSource();
        Console.CancelKeyPress += (sender, e) =>
        {
            e.Cancel = true;
            stop.Cancel();
        };
        using var sigterm = PosixSignalRegistration.Create(PosixSignal.SIGTERM, context =>
        {
            context.Cancel = true;
            stop.Cancel();
        });

        Host.Start();
        Console.WriteLine($"{AppInfo.Name} {AppInfo.VersionString} is running headless; Ctrl+C ends it.");
        Host.Run(stop.Token);
        Host.Stop();
        Console.WriteLine($"{AppInfo.Name} has ended.");
        return 0;
    }
}

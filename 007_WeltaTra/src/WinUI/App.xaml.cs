using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;

using WeltaTra;

namespace WeltaTra.WinUI;

/// <summary>
/// Provides application-specific behavior to supplement the default Application class.
/// </summary>
public partial class App : MauiWinUIApplication
{
    /// <summary>
    /// Initializes the singleton application object.  This is the first line of authored code
    /// executed, and as such is the logical equivalent of main() or WinMain().
    /// </summary>
    public App()
    {
        this.InitializeComponent();
        // High-visibility focus outlines apply app-wide, so keyboard focus stays visible on every
        // page the shared app shows.
        this.FocusVisualKind = FocusVisualKind.HighVisibility;
    }

    protected override MauiApp CreateMauiApp() => MauiProgram.CreateMauiApp();
}

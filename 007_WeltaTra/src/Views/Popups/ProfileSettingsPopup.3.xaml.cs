using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.PlatformConfiguration;
using WeltaTra.Models;
using WeltaTra.ViewModels;

namespace WeltaTra.Views.Popups;

public partial class ProfileSettingsPopup: ContentView
{
    /// <summary>
    /// Code-behind for the XAML popup; the markup defines the settings controls and their bindings.
    /// </summary>
    public ProfileSettingsPopup()
    {
        // Must run first so the XAML-declared controls exist before anything touches them.
        InitializeComponent();
    }
}

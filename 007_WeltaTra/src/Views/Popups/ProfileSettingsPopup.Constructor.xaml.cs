/*
 * Sets up the profile settings panel: the constructor builds the XAML, gives the panel its own
 * view model as binding context, then sets up the controls, and ActivityIndicator reads and writes
 * that view model's busy flag.
 */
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
    private readonly ProfileSettingsViewModel profileSettingsViewModel;

    public ProfileSettingsPopup()
    {
        InitializeComponent();
        // Each panel creates its own view model, so no other panel instance shares its state.
        profileSettingsViewModel = new ProfileSettingsViewModel();
        BindingContext = profileSettingsViewModel;
        InitializeControls();
    }

    /// <summary>
    /// Shows or hides the panel's busy indicator (the view model's IsLoading).
    /// </summary>
    public bool ActivityIndicator
    {
        get => profileSettingsViewModel.IsLoading;
        set => profileSettingsViewModel.IsLoading = value;
    }
}

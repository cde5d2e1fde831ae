/*
 * Sets up the top view with a new view model and styles two frames, keeping the latest instance in
 * a static field so UIEnabled can switch it on or off.
 */
using WeltaTra.BindingConverters;
using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.ViewModels;
using WeltaTra.Utilities;
using WeltaTra.Views.Popups;

namespace WeltaTra.Views;

public partial class MainTopView : ContentView
{
    private static MainTopView? _instance;
    public MainTopView()
    {
        _instance = this;
        InitializeComponent();
        BindingContext = new MainTopViewModel();
        // Must follow InitializeComponent, which creates frameAutoScan and frameScanner from the
        // XAML.
        SetUIStyle();
    }

    public static void UIEnabled(bool isEnabled)
    {
        // Throws if no MainTopView has been constructed yet.
        _instance!.IsEnabled = isEnabled;
    }

    private void SetUIStyle()
    {
        UIUtility.SetBorderVisualState(frameAutoScan);
        UIUtility.SetBorderVisualState(frameScanner);
    }
}

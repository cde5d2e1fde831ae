/*
 * Shows a popup for editing printer settings, handing the close callback to its view model and
 * filling the picker with that model's printer model list.
 */
using System;
using WeltaTra.CustomViews;
using WeltaTra.Models;
using WeltaTra.ViewModels;
using Microsoft.Maui.Controls;

namespace WeltaTra.Views.Popups;

public partial class EditPrinterSettingsPopup : ContentView
{
    public EditPrinterSettingsPopup(Action onClose)
    {
        InitializeComponent();
        BindingContext = new EditPrinterSettingsViewModel(onClose);
        popupPicker.PopupWidth = 250;
        // This cast reads the view model assigned two lines above, so it must stay after that
        // assignment.
        popupPicker.ItemsSource = (BindingContext as EditPrinterSettingsViewModel).PrinterModelSources;
    }
}

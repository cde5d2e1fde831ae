/*
 * Refreshes the print section of the profile settings popup from stored system settings. It hides
 * the print settings popup, binds the template picker, selects a template and a printer in the
 * view model, and builds a colored printer status line. The template falls back from the saved id
 * to the default template, then to the first stored template.
 */
using WeltaTra.ViewModels;
using QualaNor;
using System.Linq;
using SelriNo;
using WeltaTra.Core;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace WeltaTra.Views.Popups
{
    public partial class ProfileSettingsPopup : ContentView
    {
        private void RefreshPrintSettings()
        {
            profileSettingsViewModel.IsVisiblePrintSettingsPopup = false;

            pickerPopup.ItemsSource = profileSettingsViewModel.PrintTemplateSources;

            PrintTemplate printTemplate = null;
            // A missing or non-numeric saved id skips the lookup and goes straight to the
            // fallbacks.
            if (int.TryParse(DatabaseUtility.GetSystemSettings(DatabaseKeyConstants.KEY_SELECTED_PRINT_TEMPLATE), out var id))
            {
                printTemplate = DatabaseUtility.GetPrintTemplateById(id);
            }

            if(printTemplate == null)
            {
                printTemplate = DatabaseUtility.GetDefaultPrintTemplate();
            }

            if(printTemplate == null)
            {
                printTemplate = DatabaseUtility.GetPrintTemplates().FirstOrDefault();
            }

            // Picker entries are matched by template name; with no match the previous selection
            // stays.
            var pTemplate = profileSettingsViewModel.PrintTemplateSources.FirstOrDefault(x => x.Value == printTemplate.Name);
            if(pTemplate != null)
            {
                profileSettingsViewModel.PrintTemplateSelectedItem = pTemplate;
            }
            
            // Printer
            var printerName = DatabaseUtility.GetSystemSettings(DatabaseKeyConstants.KEY_PRINTER_MODEL_NAME);
            // If the saved printer name matches no source, the first source is selected instead.
            var printerItem = profileSettingsViewModel.PrinterSources.FirstOrDefault(x => x.Value == printerName) ?? profileSettingsViewModel.PrinterSources.FirstOrDefault();

            if(printerItem != null)
            {
                profileSettingsViewModel.PrinterSelectedItem = printerItem;
                
                // Status uses the saved name, so when the fallback printer was chosen, no printer
                // matches and the previous status text stays.
                var printerInfo = profileSettingsViewModel.Printers.FirstOrDefault(x => x.Name == printerName);
                if(printerInfo != null)
                {
                    string status = LanguageResourceManager.LBL_PRINTER + ": " + printerInfo.Name + " " + (printerInfo.IsOnline  ? LanguageResourceManager.LBL_ONLINE : LanguageResourceManager.LBL_OFFLINE);
                    
                    if (printerInfo.IsOnline)
                    {
                        if (profileSettingsViewModel.ProfileSelectedItem != null)
                        {
                            // The label count is appended only for an online printer with a
                            // selected profile and a positive stored count; "0" or unparsable text
                            // adds nothing.
                            if (int.TryParse(DatabaseUtility.GetSystemSettings("LabelPaperCount"), out var labelsRemaining))
                            {
                                if (labelsRemaining > 0)
                                {
                                    status += " - " + string.Format(LanguageResourceManager.LBL_LABELS_REMAINING, labelsRemaining);
                                }
                            }
                        }
                    }

                    profileSettingsViewModel.PrintPrinterStatus = status;
                    // Online shows the teal color, offline shows red.
                    profileSettingsViewModel.PrintPrinterStatusColor = printerInfo.IsOnline ? Color.FromArgb("#08A9AE") : Colors.Red;
                }
            }
        }
    }
}

/*
 * Handles picker selections on the profile settings screen. Each handler pattern-matches the
 * untyped command argument to the picker type it expects and, on a match, stores it in the
 * matching selected-item property; a null or mismatched argument is silently ignored. A few
 * handlers also persist the choice at once through QualaNor.DatabaseUtility.SetSystemSettings,
 * under a key looked up in StringResources. The others only set their property. The retention
 * handler can reject a choice and show an alert instead, and the two settings-changed handlers
 * both call SaveProfileSettings.
 */
using RalbeNor;
using SelriNo;
using PrinoDex;
using WeltaTra.BindingConverters;
using WeltaTra.Constants;
using WeltaTra.Core;
using WeltaTra.CustomViews;
using WeltaTra.Models;
using WeltaTra.Services;
using WeltaTra.Views.Popups;
using System.Runtime.CompilerServices;

namespace WeltaTra.ViewModels
{
    public partial class ProfileSettingsViewModel
    {
        private void SaveRetentionPeriod(object obj)
        {
            // The as-cast gives null for both a null argument and an argument of another type, so
            // the single null check below covers both cases.
            var retentionPeriodOption = obj as PickerOption<string, DataRetentionPeriod>;

            if (retentionPeriodOption == null)
            {
                return;
            }

            // Only a period not larger than the current global one is accepted when both are cast
            // to int. For example, with a stored value casting to 30 and a pick casting to 60, the
            // alert is shown and nothing is saved.
            if ((int)WeltaTra.Core.GlobalSettings.IDDataRetainPeriod < (int)retentionPeriodOption.Value)
            {
                // The alert is queued on the main thread and not awaited, so the method returns
                // before the user dismisses it.
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    await Microsoft.Maui.Controls.Application.Current.MainPage.DisplayAlert("Data retain :", "You can retain data only in 10min fragments.", "Ok");
                });
                return;
            }

            // The setting is written before the in-memory global is updated, and both use the
            // enum's int value.
            QualaNor.DatabaseUtility.SetSystemSettings(StringResources.Lookup(79002), ((int)retentionPeriodOption.Value).ToString());
            WeltaTra.Core.GlobalSettings.IDDataRetainPeriod = retentionPeriodOption.Value;
        }

        /// <summary>
        /// Like the handlers below it up to OnFileTypeSelected, this only stores the match in its
        /// property and writes nothing to the database here.
        /// </summary>
        private void OnColorSelected(object obj)
        {
            if (obj is not PickerOption<string, ScanColor> param)
            {
                return;
            }

            ColorSelectedItem = param;

        }

        private void OnDocumentDestinationSelected(object obj)
        {
            if (obj is not PickerItem<DocumentDestinationType> param)
            {
                return;
            }

            DocumentDestinationSelectedItem = param;
        }

        private void OnBusinessDestinationSelected(object obj)
        {
            if (obj is not PickerItem<BusinessDestinationType> param)
            {
                return;
            }

            BusinessDestinationSelectedItem = param;
        }

        private void OnIdCardDestinationSelected(object obj)
        {
            if (obj is not PickerItem<IDDestinationType> param)
            {
                return;
            }

            IDCardDestinationSelectedItem = param;
        }

        private void OnPrinterSelected(object obj)
        {
            if (obj is not PickerOption<string, string> param)
            {
                return;
            }

            PrinterSelectedItem = param;
            // The printer name is saved right after the property is set, and a null name is stored
            // as an empty string.
            QualaNor.DatabaseUtility.SetSystemSettings(StringResources.Lookup(79036), PrintPrinterName ?? string.Empty);
        }

        private void OnPrintTemplateSelected(object obj)
        {
            if (obj is not PickerOption<string, string> param)
            {
                return;
            }

            PrintTemplateSelectedItem = param;
            // Takes the first stored template whose name equals PrintTemplateName. If none
            // matches, the selected item has still changed, but no template id is saved.
            var template = QualaNor.DatabaseUtility.GetPrintTemplates().FirstOrDefault(a => a.Name == PrintTemplateName);
            if (template != null)
                QualaNor.DatabaseUtility.SetSystemSettings(StringResources.Lookup(79097), template.TemplateId.ToString());
        }

        private void OnPrintAfterScanSelected(object obj)
        {
            if (obj is not PickerOption<string, PrintAfterScanBehavior> param)
            {
                return;
            }

            PrintAfterScanSelectedItem = param;
            // The value's enum is stored as its int text.
            if (PrintAfterScanSelectedItem != null)
                QualaNor.DatabaseUtility.SetSystemSettings(StringResources.Lookup(80643), ((int)PrintAfterScanSelectedItem.Value).ToString());
        }

        private void OnProfileSelected(object obj)
        {
            // The try block covers both the assignment and the profile-change callback, so any
            // exception from either is logged instead of reaching the command that invoked this
            // handler.
            try
            {
                if (obj is not PickerItem<string> param)
                {
                    return;
                }

                ProfileSelectedItem = param;

                // The value is read back from the property just set.
                OnProfileSelectedItemChanged(ProfileSelectedItem.Value);
            }
            catch (Exception ex)
            {
                LanreviaLogHandler.LogHandler.LogError(ex);
            }
        }

        private void OnManualPageSizeSelected(object obj)
        {
            if (obj is not PickerOption<string, PageSize> param)
            {
                return;
            }
            ManualPageSizeSelectedItem = param;
        }

        private void OnDpiSelected(object obj)
        {
            if (obj is not PickerOption<string, DPI> param)
            {
                return;
            }

            DPISelectedItem = param;
        }

        private void OnDateFormatSelected(object obj)
        {
            if (obj is not PickerOption<string, DateFormatType> param)
            {
                return;
            }

            DateFormatSelectedItem = param;
        }
        private void OnIdDateFormatSelected(object obj)
        {
            if (obj is not PickerOption<string, DateFormatType> param)
            {
                return;
            }

            IDDateFormatSelectedItem = param;
        }

        private void OnNameFormatSelected(object obj)
        {
            if (obj is not PickerOption<string, NameFormatType> param)
            {
                return;
            }

            NameFormatSelectedItem = param;
        }

        private void OnIdCardFileNameTypeSelected(object obj)
        {
            if (obj is not PickerOption<string, FileNameType> param)
            {
                return;
            }

            IDCardFileNameTypeSelectedItem = param;
        }

        private void OnFileTypeSelected(object obj)
        {
            if (obj is not PickerOption<string, FileType> param)
            {
                return;
            }

            FileTypeSelectedItem = param;
        }

        /// <summary>
        /// Both save the selected profile (the save-changes prompt and the save button); the
        /// argument is ignored.
        /// </summary>
        private void OnScanSettingsChanged(object obj)
        {
            SaveProfileSettings();
        }

        private void OnPrintSettingsChanged(object obj)
        {
            SaveProfileSettings();
        }
    }
}

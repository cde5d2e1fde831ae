/*
 * Handles three settings commands: choosing a folder of PDFs to add to search, and switching the
 * business card search license and the driver license on or off. Each license handler picks its
 * direction from the current button label. If the label is the deactivate text, it asks for
 * confirmation, shows the loading flag, resets the license file and clears the matching global
 * flags. Otherwise it runs the shared activation flow. Both license handlers then rebuild
 * ScannerSources from the scanner service and reselect the scanner saved in GlobalSettings. Every
 * handler logs exceptions instead of rethrowing, since a caller cannot await an async void method.
 */
using LanreviaLogHandler;
using Microsoft.Maui.Controls;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using WeltaTra.Core;
using BriveRen;
using PrinoDex;
using WeltaTra.Models;
using WeltaTra.Services;
using WeltaTra.Utilities;
using CommunityToolkit.Maui.Storage;
using static QualaNor.DatabaseUtility;

namespace WeltaTra.ViewModels
{
    public partial class SettingsViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Opens the folder picker and collects the folder's PDFs with
        /// GlobalUtility.GetAllPdfFiles. If any are found, it shows a dialog whose callback starts
        /// AddPDFFilesToSearch, passing this view model and that callback.
        /// </summary>
        private async void BrowsePDFFolder(object parameter)
        {
            try
            {
                FolderPickerResult result = await FolderPicker.Default.PickAsync(default);
                if (result is { IsSuccessful: true, Folder.Path: not null or "" })
                {
                    var selectedFolder = result.Folder.Path;
                    // An empty or whitespace-only path ends the command here with no message
                    // shown.
                    if (string.IsNullOrWhiteSpace(selectedFolder))
                    {
                        return;
                    }
                    var lstPdfFiles = GlobalUtility.GetAllPdfFiles(selectedFolder);
                    if (lstPdfFiles.Count > 0)
                    {
                        await UIUtility.ShowMessageForAddPDFFilesToSearch(LanguageResourceManager.LBL_ADDING_PDF_FILE,
                            (callback) =>
                            {
                                // The task is discarded, so the callback returns at once.
                                // Exceptions thrown inside AddPDFFilesToSearch never reach this
                                // method's catch block.
                                _ = Task.Run(() => AddPDFFilesToSearch(lstPdfFiles, this, callback));
                            });
                    }
                    else
                    {
                        // If the folder has no PDFs, only an information message is shown and
                        // nothing is queued.
                        await UIUtility.ShowMessage(LanguageResourceManager.LBL_NO_PDF_FILES, MessageType.Information);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }

        /// <summary>
        /// The button label stands in for the license state. Comparing it with the deactivate text
        /// decides whether this call removes or adds the business card search license.
        /// </summary>
        private async void ActivateBizCardSearchLicense(object obj)
        {
            try
            {
                bool isLicenseFileDeleted = false;
                if (BcsLicenseActiveButtonText == LanguageResourceManager.LBL_DEACTIVATE)
                {
                    var result = await UIUtility.ShowMessage(LanguageResourceManager.MSG_DEACTIVE_BUSINESS, MessageType.Confirmation);
                    // Only a result of 1 counts as confirmation. Any other value returns before
                    // the loading flag, the file or the scanner list is touched.
                    if (result != 1)
                    {
                        return;
                    }
                    MainPageViewModel.CurrentInstance.IsLoading = true;
                    await Task.Delay(300);
                    var licensePath = GlobalFunctions.GetLicenseCodePath(WeltaTraBizzCardConstants.BIZ_SERIAL_KEY_FILE_NAME);
                    if (File.Exists(licensePath))
                    {
                        // ResetLicense is called twice on the same path, first with true and then
                        // with false. The license counts as removed if either call returns true;
                        // for example, true then false still sets isLicenseFileDeleted.
                        var isBizCardFileDeleted = LicenseComponent.ResetLicense(true, licensePath, LicenseType.BizCard);
                        var isSearchFileDeleted = LicenseComponent.ResetLicense(false, licensePath, LicenseType.BizCard);
                        if (isBizCardFileDeleted || isSearchFileDeleted)
                        {
                            isLicenseFileDeleted = true;
                        }
                    }
                    // The loading flag is cleared whether or not anything was deleted. If the file
                    // was missing or neither reset succeeded, the label and GlobalSettings keep
                    // their old values.
                    MainPageViewModel.CurrentInstance.IsLoading = false;
                    if (isLicenseFileDeleted)
                    {
                        BcsLicenseActiveButtonText = LanguageResourceManager.LBL_ACTIVATE;
                        GlobalSettings.IsBizLicenseValid = false;
                        // The profile is refreshed only after IsBizLicenseValid is false, so it
                        // sees the deactivated state.
                        ActionSingleton.Instance.RefreshProfile();
                    }
                }
                else
                {
                    await ActivateLicenseKey(MessageType.BusinessActivation, LicenseType.Business);
                }

                // The scanner list is rebuilt after both activation and deactivation. It is
                // skipped when the user cancels or when an exception is thrown first.
                App.GetService<IScannerService>().RefreshSources();
                var sources = App.GetService<IScannerService>().GetSources();
                var selectedScanner = GlobalSettings.SelectedScanner;
                // When the service returns no sources, the existing ScannerSources entries are
                // left as they are rather than cleared.
                if (sources.Any())
                {
                    ScannerSources.Clear();
                    foreach (var scanner in sources)
                    {
                        if (scanner is not null)
                        {
                            // A source missing either its name or its identifier is dropped, so
                            // the ?? fallbacks below never change a value.
                            if (!string.IsNullOrWhiteSpace(scanner.SourceName) && !string.IsNullOrWhiteSpace(scanner.Source))
                            {
                                var itemItem = new PickerOption<string, string>
                                {
                                    Text = scanner.SourceName ?? string.Empty,
                                    Value = scanner.Source ?? string.Empty,
                                };

                                // The saved scanner is matched without regard to case. If several
                                // sources match, the last one stays selected, and ReConnectScanner
                                // runs once for each match.
                                if (!string.IsNullOrWhiteSpace(selectedScanner) && itemItem.Value.Equals(selectedScanner, StringComparison.OrdinalIgnoreCase))
                                {
                                    ScannerSourceSelectedItem = itemItem;
                                    GlobalUtility.ReConnectScanner(itemItem.Value);
                                }

                                ScannerSources.Add(itemItem);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }

        /// <summary>
        /// Works like the business card handler, but on deactivation it also saves ENABLE_ID_SCAN
        /// as "False" and clears IS_DRIVER_LICENSE_SETUP. On activation it invokes
        /// UpdatePasswordAction.
        /// </summary>
        private async void ActivateDriverLicenseKey(object obj)
        {
            try
            {
                bool isLicenseFileDeleted = false;
                if (DriverLicenseActiveButtonText == LanguageResourceManager.LBL_DEACTIVATE)
                {
                    var result = await UIUtility.ShowMessage(LanguageResourceManager.MSG_DEACTIVE_DRIVER, MessageType.Confirmation);
                    if (result != 1)
                    {
                        return;
                    }
                    MainPageViewModel.CurrentInstance.IsLoading = true;
                    await Task.Delay(300);
                    var licensePath = GlobalFunctions.GetLicenseCodePath(WeltaTraBizzCardConstants.ID_SERIAL_KEY_FILE_NAME);
                    if (File.Exists(licensePath))
                    {
                        var isBizCardFileDeleted = LicenseComponent.ResetLicense(true, licensePath, LicenseType.DriverLicense);
                        var isSearchFileDeleted = LicenseComponent.ResetLicense(false, licensePath, LicenseType.DriverLicense);
                        if (isBizCardFileDeleted || isSearchFileDeleted)
                        {
                            isLicenseFileDeleted = true;
                        }
                    }
                    MainPageViewModel.CurrentInstance.IsLoading = false;
                    if (isLicenseFileDeleted)
                    {
                        DriverLicenseActiveButtonText = LanguageResourceManager.LBL_ACTIVATE;
                        GlobalSettings.IsIdLicenseValid = false;
                        // Both settings are written only when a reset reported success, together
                        // with the IsIdLicenseValid change.
                        SetSystemSettings(DatabaseConstants.ENABLE_ID_SCAN, false.ToString());
                        SetSystemSettings(DatabaseConstants.IS_DRIVER_LICENSE_SETUP, string.Empty);
                    }
                }
                else
                {
                    await ActivateLicenseKey(MessageType.DriverActivation, LicenseType.Driver);
                    // The null-conditional call does nothing when no password action has been
                    // assigned. It runs after the activation flow has finished.
                    ActionSingleton.Instance.UpdatePasswordAction?.Invoke();
                }

                // Runs the same source rebuild and saved-scanner reselection as the business card
                // handler, including the reconnect for each matching entry.
                App.GetService<IScannerService>().RefreshSources();
                var sources = App.GetService<IScannerService>().GetSources();
                var selectedScanner = GlobalSettings.SelectedScanner;
                if (sources.Any())
                {
                    ScannerSources.Clear();

                    foreach (var scanner in sources)
                    {
                        if (scanner is not null)
                        {
                            if (!string.IsNullOrWhiteSpace(scanner.SourceName) && !string.IsNullOrWhiteSpace(scanner.Source))
                            {
                                var itemItem = new PickerOption<string, string>
                                {
                                    Text = scanner.SourceName ?? string.Empty,
                                    Value = scanner.Source ?? string.Empty,
                                };

                                if (!string.IsNullOrWhiteSpace(selectedScanner) && itemItem.Value.Equals(selectedScanner, StringComparison.OrdinalIgnoreCase))
                                {
                                    ScannerSourceSelectedItem = itemItem;
                                    GlobalUtility.ReConnectScanner(itemItem.Value);
                                }

                                ScannerSources.Add(itemItem);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }
    }
}

/*
 * Fills the printer picker and reports the chosen printer's status, and writes the edited scan
 * profile back to the database. LoadPrinters rebuilds PrinterSources from the print service, picks
 * the stored default or the first printer, and sets the status text and color. SaveProfileSettings
 * checks the license for the chosen scan type and copies picker and checkbox state onto the stored
 * profile, forcing fixed values for ID and business scans. It then saves the profile, swaps in the
 * active profile when it is the same one, hides the popup and reloads profiles. Both methods are
 * async void, so callers cannot await them, and failures are only logged or shown as printer
 * status.
 */
using QualaNor;
using SelriNo;
using WeltaTra.Core;
using WeltaTra.Utilities;
using WeltaTra.Models;
using System.ComponentModel;
using WeltaTra.Constants;
using PrinoDex;
using static QualaNor.DatabaseUtility;
using System.Linq;
using Microsoft.Maui.Graphics;
using RalbeNor;
using static System.Net.Mime.MediaTypeNames;
using WeltaTra.Views.Popups;
using Google.Apis.Drive.v3.Data;
using Google.Apis.Drive.v3;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LanreviaLogHandler;

namespace WeltaTra.ViewModels
{
    public partial class ProfileSettingsViewModel : INotifyPropertyChanged
    {
        #region Fields


        #endregion

        #region Properties

        private async void LoadPrinters()
        {
            try
            {
                // Clearing first keeps repeated loads from adding the same printers twice.
                PrinterSources.Clear();

                // The fetched list is kept in Printers so the status lookup below reads the same
                // printers that filled the picker.
                Printers = await BadgePrintService.Instance.GetPrintersAsync();
                foreach (var printer in Printers)
                {
                    PrinterSources.Add(new PickerOption<string, string>
                    {
                        Text = printer.Name,
                        Value = printer.Name
                    });
                }

                // If the stored default name matches no printer, the first one is chosen; selected
                // is null only when the list is empty.
                var selected = PrinterSources.FirstOrDefault(c => c.Value == DatabaseUtility.GetSystemSettings(SystemSettingsKey.PRINTER_DEFAULT))
                               ?? PrinterSources.FirstOrDefault();

                if (selected != null)
                {
                    PrinterSelectedItem = selected;

                    // Update printer status
                    var printerinfo = Printers.FirstOrDefault(x => x.Name == PrinterSelectedItem.Value);
                    if (printerinfo != null)
                    {
                        // For an online printer named P1, the text starts as "- P1 (" followed by
                        // the online label.
                        string statusText = printerinfo.IsOnline
                            ? string.Concat("- ", printerinfo.Name, " (", LanguageResourceManager.LBL_ONLINE)
                            : string.Concat("- ", printerinfo.Name, " (", LanguageResourceManager.LBL_OFFLINE);

                        if (printerinfo.IsOnline)
                        {
                            if (ProfileSelectedItem != null)
                            {
                                // A label count is appended only when the printer is online, a
                                // profile is selected and the stored value parses as an integer
                                // above zero; "12" appends the formatted label with 12, while "0"
                                // or non-numeric text adds nothing.
                                if (int.TryParse(DatabaseUtility.GetSystemSettings("PRINTER_LABELS_REMAINING"), out int labelsRemaining))
                                {
                                    if(labelsRemaining > 0)
                                        statusText += " - " + string.Format(LanguageResourceManager.LBL_LABELS_REMAINING, labelsRemaining);
                                }
                            }
                        }
                        
                        PrintPrinterStatus =statusText;
                        // Green marks online, red marks offline.
                        PrintPrinterStatusColor = printerinfo.IsOnline
                            ? Color.FromArgb("#009900")
                            : Colors.Red;
                    }
                }

                // With no printers the selection block above was skipped, so this gray message is
                // the only status set.
                if (PrinterSources.Count == 0)
                {
                    PrintPrinterStatus = LanguageResourceManager.MSG_NO_PRINTERS_FOUND;
                    PrintPrinterStatusColor = Colors.Gray;
                }
            }
            catch (Exception ex)
            {
                // Any failure while fetching printers or reading settings ends here and leaves a
                // red error status.
                LogHandler.LogError(ex);
                PrintPrinterStatus = LanguageResourceManager.MSG_ERROR_LOADING_PRINTERS;
                PrintPrinterStatusColor = Colors.Red;
            }
        }

        public async void SaveProfileSettings()
        {
            try
            {
                // An unlicensed business or ID scan waits 500 ms, shows a message and returns
                // before the profile is read or changed.
                if (SelectedScanType == ScanType.BusinessScan)
                {
                    if (!GlobalSettings.IsBizLicenseValid)
                    {
                        await Task.Delay(500);
                        await UIUtility.ShowMessage(LanguageResourceManager.MSG_LICENSE_REQ_BUSINESS, MessageType.Information);
                        return;
                    }
                }
                else if (SelectedScanType == ScanType.IDScan)
                {
                    if (!GlobalSettings.IsIdLicenseValid)
                    {
                        await Task.Delay(500);
                        await UIUtility.ShowMessage(LanguageResourceManager.MSG_LICENSE_REQ_DRIVER, MessageType.Information);
                        return;
                    }
                }

                // A null ProfileSelectedItem or a non-numeric Value throws here; the catch below
                // logs it and nothing is saved.
                var scanProfile = DatabaseUtility.GetScanProfileById(int.Parse(ProfileSelectedItem.Value));
                if (scanProfile != null)
                {
                    // This picker color is kept only for document scans; the ID and business
                    // branches overwrite it.
                    scanProfile.Color = (int)ColorSelectedItem.Value;
                    
                    // PageSize and DPI come from the pickers only when one of these options is on;
                    // otherwise the stored values stay unless a branch below forces them.
                    if(IsEnableDPI || IsEnableManualPageSize)
                    {
                        scanProfile.PageSize = (int)ManualPageSizeSelectedItem.Value;
                        scanProfile.DPI = (int)DPISelectedItem.Value;
                    }


                    // Set Destination
                    if (SelectedScanType == ScanType.DocumentScan)
                    {
                        // A document scan with no destination picked falls back to Edit.
                        scanProfile.ScanType = (int)ScanType.DocumentScan;
                        if (DocumentDestinationSelectedItem != null)
                            scanProfile.Destination = (int)DocumentDestinationSelectedItem.Value;
                        else
                            scanProfile.Destination = (int)DocumentDestinationType.Edit;
                    }
                    else if (SelectedScanType == ScanType.IDScan)
                    {
                        // An ID scan forces color and A4 and resets the view model's checkbox
                        // properties, so the copying steps below save auto crop on and every other
                        // option off; with both page options off, PageType keeps its stored value.
                        scanProfile.ScanType = (int)ScanType.IDScan;
                        scanProfile.Color = (int)ScanColor.Color;
                        scanProfile.PageSize = (int)PageSize.LAYOUT_A4;
                        StatusAutoCrop = true;
                        StatusAutoDeskew = false;
                        StatusMergeDuplexImages = false;
                        StatusScanBothSide = false;
                        StatusPromptForFileName = false;
                        StatusPromptOverwrite = false;
                        StatusSinglePage = false;
                        StatusMultiPage = false;
                        StatusEnableTagging = false;
                        StatusBlankPageRemoval = false;
                        StatusAutoRotate = false;
                        StatusShowTWAIN = false;
                        if (IDCardDestinationSelectedItem != null)
                            scanProfile.Destination = (int)IDCardDestinationSelectedItem.Value;
                        else
                            scanProfile.Destination = (int)IDDestinationType.Edit;
                    }
                    else
                    {
                        // This branch covers business scans and any other scan type, forcing
                        // color, A4 and 1200 DPI whatever the pickers hold.
                        scanProfile.ScanType = (int)ScanType.BusinessScan;
                        scanProfile.Color = (int)ScanColor.Color;
                        scanProfile.PageSize = (int)PageSize.LAYOUT_A4;
                        scanProfile.DPI = (int)DPI.DPI_1200;
                        if (BusinessDestinationSelectedItem != null)
                            scanProfile.Destination = (int)BusinessDestinationSelectedItem.Value;
                        else
                            scanProfile.Destination = (int)BusinessDestinationType.BusinessCard;
                    }

                    // Set Checkboxes
                    scanProfile.IsScanBothSides = StatusScanBothSide;
                    // These copies run after the scan-type branch, so the reset ID values are the
                    // ones stored.
                    scanProfile.IsAutoCrop = StatusAutoCrop;
                    scanProfile.IsAutoDeskew = StatusAutoDeskew;
                    scanProfile.IsAutoRotate = StatusAutoRotate;
                    scanProfile.IsBlankPageRemoval = StatusBlankPageRemoval;
                    scanProfile.IsMergeDuplexImages = StatusMergeDuplexImages;
                    scanProfile.IsShowTWAINInterface = StatusShowTWAIN;

                    // The check reads the scan type just written, so ID profiles take their date
                    // format from the ID picker.
                    if (scanProfile.ScanType == (int)ScanType.IDScan)
                        scanProfile.DateFormat = (int)IDDateFormatSelectedItem.Value;
                    else
                        scanProfile.DateFormat = (int)DateFormatSelectedItem.Value;

                    scanProfile.FileType = (int)FileTypeSelectedItem.Value;

                    // Name Settings
                    if (SelectedScanType == ScanType.IDScan)
                    {
                        // When no file-name type is selected, numbering is used.
                        if (IDCardFileNameTypeSelectedItem != null)
                            scanProfile.FileNameType = (int)IDCardFileNameTypeSelectedItem.Value;
                        else
                            scanProfile.FileNameType = (int)FileNameType.Numeric;
                    }
                    else
                    {
                        // Outside ID scans, a date-time stamp wins over numbering, and with
                        // neither on the file name type is None.
                        if (StatusEnableStamp)
                        {
                            scanProfile.FileNameType = (int)FileNameType.DATE_TIME;
                        }
                        else
                        {
                            if (StatusNumeric)
                            {
                                scanProfile.FileNameType = (int)FileNameType.Numeric;
                            }
                            else
                            {
                                scanProfile.FileNameType = (int)FileNameType.None;
                            }
                        }
                    }

                    // Page Type
                    if (StatusSinglePage)
                        scanProfile.PageType = (int)PageType.SinglePage;
                    else if (StatusMultiPage)
                        scanProfile.PageType = (int)PageType.MultiPage;

                    // Tagging and the two prompt flags are copied as set, which for ID scans means
                    // off after the reset above.
                    scanProfile.IsEnableTagging = StatusEnableTagging;

                    scanProfile.IsPromptOverwrite = StatusPromptOverwrite;
                    scanProfile.IsPromptForFileName = StatusPromptForFileName;

                    if (NameFormatSelectedItem != null)
                        SetProfileSettings(SystemKey.PROFILE_NAME_FORMAT_TYPE, ((int)NameFormatSelectedItem.Value).ToString(), scanProfile.ProfileId);
                    else
                    {
                        // With no name format chosen, the first entry of NameFormats is selected
                        // and saved, so the stored setting is never left empty; this indexes into
                        // the list and throws if NameFormats is empty.
                        NameFormatSelectedItem = NameFormats[0];
                        SetProfileSettings(SystemKey.PROFILE_NAME_FORMAT_TYPE, ((int)NameFormatSelectedItem.Value).ToString(), scanProfile.ProfileId);
                    }

                    // Save to database
                    DatabaseUtility.UpdateProfile(scanProfile);
                    // Replacing the active profile keeps in-memory settings in step with the saved
                    // row when the edited profile is the one in use.
                    if (GlobalSettings.ActiveProfile != null && GlobalSettings.ActiveProfile.ProfileId == scanProfile.ProfileId)
                    {
                        GlobalSettings.ActiveProfile = scanProfile;
                    }

                    // Hide settings panel
                    MainPage.popupViewer?.HidePopup();

                    // Reload profiles
                    GlobalSettings.LoadProfiles();
                    // The refresh callback runs only if something is attached, and after
                    // LoadProfiles so listeners see the reloaded list.
                    ActionSingleton.Instance.RefreshProfile?.Invoke();
                }
            }
            catch (Exception ex)
            {
                // Errors are logged without a message to the user, and a failure before the hide
                // step leaves the popup open.
                LogHandler.LogError(ex);
            }
        }



        #endregion
    }
}

/*
 * Fills the profile settings editor's pickers and current selections from the stored scan
 * profiles, the license flags and the connected scanner. InitializeSettings loads the profiles and
 * drops business and ID profiles whose license is not valid. It lists the rest and picks one: the
 * requested id, else the last-selected setting, else the first. It then calls
 * OnProfileSelectedItemChanged, which reads that profile back through GetSelectedProfile, stores
 * it in currentProfile and copies its values into the selected items. UpdateFileTypes rebuilds
 * FileTypes for a scan type and reads its naming and file-type defaults from currentProfile, so
 * currentProfile has to be set first for a profile's own values to appear.
 * InitializeScannerSettings reconnects the chosen scanner and refills the DPI and page-size lists
 * that the profile values are later matched against.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using PrinoDex;
using WeltaTra.Core;
using WeltaTra.CustomViews;
using WeltaTra.Models;
using WeltaTra.Utilities;
using QualaNor;
using LanreviaLogHandler;
using Microsoft.Maui.Controls;

namespace WeltaTra.ViewModels
{
    public partial class ProfileSettingsViewModel : INotifyPropertyChanged
    {

        /// <summary>
        /// Clears and refills FileTypes for the scan type, then picks the selection. When
        /// isIntialSetting is true the pick comes from currentProfile's stored file type. When it
        /// is false the current selection is kept if the new list has the same value. For example,
        /// if PDF is selected and the type switches to business scan, PDF matches nothing in the
        /// four image formats, so FileTypes[0] (JPG) becomes selected.
        /// </summary>
        public void UpdateFileTypes(ScanType scanType, bool isIntialSetting = true)
        {
            // Clearing first keeps repeated calls from stacking entries. A scan type other than
            // the three handled below leaves FileTypes empty and FileTypeSelectedItem untouched.
            FileTypes.Clear();
            if (scanType == ScanType.DocumentScan)
            {

                // Without a currentProfile, numeric naming is assumed. A stored value outside the
                // three cases matches no case, so the three status flags keep their previous
                // values.
                var fileNameType = currentProfile?.FileNameType ?? (int)FileNameType.Numeric;
                switch (fileNameType)
                    {
                    // Each case sets exactly one of the three naming flags to true, so they act as
                    // a radio group.
                    case (int)FileNameType.DATE_TIME:
                        StatusEnableStamp = true;
                        StatusNumeric = false;
                        StatusNone = false;
                        break;
                    case (int)FileNameType.Numeric:
                        StatusEnableStamp = false;
                        StatusNumeric = true;
                        StatusNone = false;
                        break;
                    case (int)FileNameType.None:
                        StatusEnableStamp = false;
                        StatusNumeric = false;
                        StatusNone = true;
                        break;
                }

                // The order of these adds matters, because FileTypes[0], PDF here, is the fallback
                // whenever no match is found.
                FileTypes.Add(new() { Text = "PDF", Value = FileType.PDF });
                FileTypes.Add(new() { Text = "SPDF", Value = FileType.SearchablePDF });
                FileTypes.Add(new() { Text = "JPG", Value = FileType.JPG });
                FileTypes.Add(new() { Text = "JPEG", Value = FileType.JPEG });
                FileTypes.Add(new() { Text = "TIFF", Value = FileType.TIFF });
                FileTypes.Add(new() { Text = "DOC", Value = FileType.DOC });
                FileTypes.Add(new() { Text = "XLSX", Value = FileType.XLSX });
                FileTypes.Add(new() { Text = "BMP", Value = FileType.BMP });

                if (!isIntialSetting)
                {
                    if (FileTypeSelectedItem != null)
                    {
                        // Matching is by Value, not by object, because the previously selected
                        // item was removed by Clear. The lambda reads the old selection before the
                        // assignment replaces it.
                        FileTypeSelectedItem = FileTypes.Where(f => f.Value == FileTypeSelectedItem.Value).FirstOrDefault() ?? FileTypes[0];
                    }
                    else
                    {
                        FileTypeSelectedItem = FileTypes[0];
                    }
                }
                else if (currentProfile != null)
                {
                    // The stored int is cast to the enum. A value with no entry in the list falls
                    // back to the first item.
                    var fileType = (FileType)currentProfile.FileType;
                    FileTypeSelectedItem = FileTypes.Where(f => f.Value == fileType).FirstOrDefault() ?? FileTypes[0];
                }
                else
                {
                    FileTypeSelectedItem = FileTypes[0];
                }
            }
            else
            {
                // ID scans get the same image-only list, but only business scans update the naming
                // flags here. For ID scans those flags keep whatever they held before.
                if (scanType == ScanType.BusinessScan || scanType == ScanType.IDScan)
                {
                    if (scanType == ScanType.BusinessScan)
                    {
                        var fileNameType = currentProfile?.FileNameType ?? (int)FileNameType.Numeric;
                        switch (fileNameType)
                        {
                            case (int)FileNameType.DATE_TIME:
                                StatusEnableStamp = true;
                                StatusNumeric = false;
                                StatusNone = false;
                                break;
                            case (int)FileNameType.Numeric:
                                StatusEnableStamp = false;
                                StatusNumeric = true;
                                StatusNone = false;
                                break;
                            case (int)FileNameType.None:
                                StatusEnableStamp = false;
                                StatusNumeric = false;
                                StatusNone = true;
                                break;
                        }
                    }
                    // Only image formats are offered for these scan types, and JPG is the
                    // fallback.
                    FileTypes.Add(new() { Text = "JPG", Value = FileType.JPG });
                    FileTypes.Add(new() { Text = "JPEG", Value = FileType.JPEG });
                    FileTypes.Add(new() { Text = "TIFF", Value = FileType.TIFF });
                    FileTypes.Add(new() { Text = "BMP", Value = FileType.BMP });

                    if (!isIntialSetting)
                    {
                        if (FileTypeSelectedItem != null)
                        {
                            FileTypeSelectedItem = FileTypes.Where(f => f.Value == FileTypeSelectedItem.Value).FirstOrDefault() ?? FileTypes[0];
                        }
                        else
                        {
                            FileTypeSelectedItem = FileTypes[0];
                        }
                    }
                    else if (currentProfile != null)
                    {
                        var fileType = (FileType)currentProfile.FileType;
                        FileTypeSelectedItem = FileTypes.Where(f => f.Value == fileType).FirstOrDefault() ?? FileTypes[0];
                    }
                    else
                    {
                        FileTypeSelectedItem = FileTypes[0];
                    }
                }
            }

        }

        #region IS VISIBLE EVENTS

        /// <summary>
        /// Closes the destination, all-destinations and notification popups by clearing their
        /// visibility flags.
        /// </summary>
        private void HidePopups()
        {
            IsVisibleDestinationPoupUp = false;
            IsVisibleAllDestinationPoupUp = false;
            IsVisibleNotificationPoupUp = false;
        }

        #endregion

        

        /// <summary>
        /// The DPI and manual page-size pickers are enabled only when reconnecting the selected
        /// scanner succeeds. On failure both are disabled, and the existing lists are left as they
        /// are.
        /// </summary>
        public void InitializeScannerSettings()
        {
            var selectedScanner = GlobalSettings.SelectedScanner;
            // A null scanner name is passed to the reconnect call as an empty string.
            if (selectedScanner == null) selectedScanner = string.Empty;
            if (GlobalUtility.ReConnectScanner(selectedScanner))
            {
                IsEnableDPI = true;
                IsEnableManualPageSize = true;
                var supportedDPi = App.GetService<IScannerService>().GetSupportedDPI();
                // DpiSources is cleared only when the scanner reports at least one DPI. An empty
                // report leaves the previous list in place.
                if (supportedDPi.Any())
                {
                    DpiSources.Clear();
                    foreach (var dpi in supportedDPi)
                    {
                        // Only these four strings produce entries, in the order the scanner
                        // reports them. Any other string, for example "150 DPI", is skipped.
                        switch (dpi)
                        {
                            case "100 DPI":
                                DpiSources.Add(new() { Text = "100 DPI", Value = DPI.DPI_100});
                                break;
                            case "200 DPI":
                                DpiSources.Add(new() { Text = "200 DPI", Value = DPI.DPI_200 });
                                break;
                            case "300 DPI":
                                DpiSources.Add(new() { Text = "300 DPI", Value = DPI.DPI_300 });
                                break;
                            case "600 DPI":
                                DpiSources.Add(new() { Text = "600 DPI", Value = DPI.DPI_600 });
                                break;
                            default:
                                break;
                        }
                    }

                }
                var scanPageSizes = App.GetService<IScannerService>().GetSupportedPaperSizes(GlobalSettings.SelectedScanner);
                // Unlike the DPI list, the page-size list is always cleared, so an empty result
                // leaves it empty.
                ScanPageSizes.Clear();
                foreach (var scanPageSize in scanPageSizes)
                {
                    // Null entries are skipped, and a null name is shown as empty text.
                    if (scanPageSize != null) ScanPageSizes.Add(new() { Text = scanPageSize.Name ?? string.Empty, Value = scanPageSize.PageSize });
                }
            }
            else
            {
                IsEnableDPI = false;
                IsEnableManualPageSize = false;
            }
        }
        #region INITIALIZE
        
        
        public void InitializeSettings(int profileId = 0)
        {
            try
            {
                // The card-scan options are shown only when their license is valid. The same
                // checks filter the profiles below.
                if (GlobalSettings.IsBizLicenseValid == true)
                {
                    IsBusinessCardScanVisible = true;
                }
                else
                {
                    IsBusinessCardScanVisible = false;
                }
                if (GlobalSettings.IsIdLicenseValid == true)
                {
                    IsIDCardScanVisible = true;
                }
                else
                {
                    IsIDCardScanVisible = false;
                }

                var data = DatabaseUtility.GetScanProfiles();
                // With no stored profiles, the method returns before ScanProfiles is cleared, so
                // the list keeps any earlier entries and no selection is made.
                if (!data.Any()) return;
                var exceptedScanType = new List<Profile>();
                // Business and ID profiles are kept only while their license is valid, and every
                // other scan type is always kept. For example, document, business and ID profiles
                // with only the ID license valid leave two profiles.
                for (var i = 0; i < data.Count; i++)
                {
                    if (data[i].ScanType == (int)ScanType.BusinessScan)
                    {
                        if (GlobalSettings.IsBizLicenseValid == true)
                        {
                            exceptedScanType.Add(data[i]);
                        }
                    }
                    else if (data[i].ScanType == (int)ScanType.IDScan)
                    {
                        if (GlobalSettings.IsIdLicenseValid == true)
                        {
                            exceptedScanType.Add(data[i]);
                        }
                    }
                    else
                    {
                        exceptedScanType.Add(data[i]);
                    }
                }
                data = exceptedScanType;
                ScanProfiles.Clear();
                var count = data.Count;
                // If filtering removed every profile, ScanProfiles stays empty after Clear and the
                // selection is not touched.
                if (data.Any())
                {
                    LogHandler.LogInfo("No Scan Profile Found");

                    // Deleting is offered only while more than one listed profile exists, so the
                    // last one cannot be removed from here.
                    IsEnableDeleteProfile = count > 1;
                    IsEnableAddProfile = true;
                    var defaultId = DatabaseUtility.GetSystemSettings(DatabaseConstants.SETTINGS_LAST_SELECTED_PROFILE);
                    // A profileId of 0 means "use the last-selected setting". A setting that is
                    // not a number, or names a profile that is no longer listed, becomes 0. For
                    // example, a stored "7" whose profile is a business profile without a license
                    // gets filtered out, and selection falls back to the first entry.
                    if (profileId == 0)
                    {
                        if (int.TryParse(defaultId, out profileId))
                            profileId = profileId;
                        else
                            profileId = 0;

                        if (data.Where(f => f.ProfileId == profileId).FirstOrDefault() == null) profileId = 0;

                    }
                    for (var i = 0; i < count; i++)
                    {
                        var profile = data[i];


                        // The profile id is kept as a string in Value, and GetSelectedProfile
                        // parses it back into an int.
                        PickerItem<string> item = new()
                        {
                            ProfileTypeIcon = GlobalUtility.GetProfileTypeIcon(data[i].ScanType),
                            Icon = GlobalUtility.GetDestinationIcon(profile.Destination, profile.ScanType),
                            Text = profile.Name,
                            Value = profile.ProfileId.ToString()
                        };
                        ScanProfiles.Add(item);

                        // The index i matches the item's position in ScanProfiles because items
                        // are added in the same order. A nonzero profileId that matches no listed
                        // profile selects nothing here and, being above zero, skips the fallback
                        // below.
                        if (profile.ProfileId == profileId)
                        {
                            ProfileSelectedItemText = profile.Name;
                            ProfileSelectedItemIcon = (ImageSource)item.Icon;
                            ProfileTypeSelectedItemIcon = (ImageSource)item.ProfileTypeIcon;
                            ProfileSelectedItemIndex = i;
                            ProfileSelectedItem = item;
                        }
                    }
                    // The filtered list, not the full stored list, is handed to this service.
                    GlobalSettings.ZohoService.UpdateProfilesUsedCount(data);
                    // The fallback selects the first profile and saves its id as the last-selected
                    // setting, so the next start picks it directly.
                    if (profileId <= 0)
                    {
                        DatabaseUtility.SetSystemSettings(DatabaseConstants.SETTINGS_LAST_SELECTED_PROFILE, ScanProfiles[0].Value);
                        ProfileSelectedItemText = ScanProfiles[0].Text;
                        ProfileSelectedItemIcon = (ImageSource)ScanProfiles[0].Icon;
                        ProfileTypeSelectedItemIcon = (ImageSource)ScanProfiles[0].ProfileTypeIcon;
                        ProfileSelectedItemIndex = 0;
                        ProfileSelectedItem = ScanProfiles[0];
                    }
                    // Loads the chosen profile's values into the editor. The values are read from
                    // ProfileSelectedItem through GetSelectedProfile.
                    OnProfileSelectedItemChanged(ProfileSelectedItem.Value);
                }
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }
        /// <summary>
        /// Returns the stored profile for ProfileSelectedItem's id. It returns null when nothing is
        /// selected, when no profile is found, or after logging an exception such as a non-numeric
        /// Value rejected by int.Parse.
        /// </summary>
        private Profile GetSelectedProfile()
        {
            try
            {

                if (ProfileSelectedItem != null)
                {
                    var profile = DatabaseUtility.GetScanProfileById(int.Parse(ProfileSelectedItem.Value));
                    if (profile == null) return null;
                    // Zero values are replaced with defaults on the returned object before the
                    // editor sees them. Nothing is written back to the database in this method.
                    if (profile.PageSize == 0) profile.PageSize = 10;
                    if (profile.ScanType == 2)
                    {
                        if (profile.DateFormat == 0) profile.DateFormat = 4;
                    }
                    return profile;
                }
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
            return null;
        }

        /// <summary>
        /// Loads the chosen profile (profileId is ProfileSelectedItem's value) into the editor: the
        /// destination, colour, page size, DPI, date, name and file settings and the switches come
        /// from the stored Profile, and ApplyScanTypeSettings shows its scan type (and, for ID
        /// profiles, loads the print settings).
        /// </summary>
        private void OnProfileSelectedItemChanged(string profileId)
        {
            try
            {
                var profile = GetSelectedProfile();
                // A null profile returns early, leaving every field unchanged, including
                // currentProfile.
                if (profile == null) return;
                // UpdateFileTypes, reached through ApplyScanTypeSettings, reads the file type and
                // file name type from currentProfile.
                currentProfile = profile;

                // Each destination picker changes only for its own scan type. A stored destination
                // missing from that list keeps the previous choice.
                var documentDestination = DocumentDestinations.FirstOrDefault(x => (int)x.Value == profile.Destination);
                if (profile.ScanType == (int)ScanType.DocumentScan && documentDestination != null) DocumentDestinationSelectedItem = documentDestination;
                var businessDestination = BusinessCardDestinations.FirstOrDefault(x => (int)x.Value == profile.Destination);
                if (profile.ScanType == (int)ScanType.BusinessScan && businessDestination != null) BusinessDestinationSelectedItem = businessDestination;
                var idDestination = IDCardDestinations.FirstOrDefault(x => (int)x.Value == profile.Destination);
                if (profile.ScanType == (int)ScanType.IDScan && idDestination != null) IDCardDestinationSelectedItem = idDestination;

                ApplyScanTypeSettings((ScanType)profile.ScanType);

                // A colour missing from ScanColors keeps the previous selection.
                var color = ScanColors.FirstOrDefault(x => (int)x.Value == profile.Color);
                if (color != null) ColorSelectedItem = color;
                // A page size or DPI the scanner doesn't list falls back to its first entry, as
                // UpdateFileTypes does for file types.
                var pageSize = ScanPageSizes.FirstOrDefault(x => (int)x.Value == profile.PageSize) ?? ScanPageSizes.FirstOrDefault();
                if (pageSize != null) ManualPageSizeSelectedItem = pageSize;
                // ApplyScanTypeSettings rebuilds DpiSources, so the DPI is picked afterwards.
                var dpi = DpiSources.FirstOrDefault(x => (int)x.Value == profile.DPI) ?? DpiSources.FirstOrDefault();
                if (dpi != null) DPISelectedItem = dpi;

                // ID profiles take their date format and naming type from the ID-specific lists.
                // Their name format comes from a separate per-profile setting rather than from the
                // Profile itself.
                if (profile.ScanType == (int)ScanType.IDScan)
                {
                    var idDateFormat = IDCardDateFormats.FirstOrDefault(x => (int)x.Value == profile.DateFormat);
                    if (idDateFormat != null) IDDateFormatSelectedItem = idDateFormat;
                    var namingType = IDCardNamingTypes.FirstOrDefault(x => (int)x.Value == profile.FileNameType);
                    if (namingType != null) IDCardFileNameTypeSelectedItem = namingType;
                    // The name format is stored as text. A missing or non-numeric value fails
                    // TryParse and falls back to NameFormats[0], and so does a number with no
                    // matching entry.
                    var nameFormat = int.TryParse(DatabaseUtility.GetProfileSettings(SystemKey.PROFILE_NAME_FORMAT_TYPE, profile.ProfileId), out var nameFormatValue)
                        ? NameFormats.FirstOrDefault(x => (int)x.Value == nameFormatValue) : null;
                    NameFormatSelectedItem = nameFormat ?? NameFormats[0];
                }
                else
                {
                    // Other scan types use the general DateFormats list, and an unmatched value
                    // keeps the previous choice.
                    var dateFormat = DateFormats.FirstOrDefault(x => (int)x.Value == profile.DateFormat);
                    if (dateFormat != null) DateFormatSelectedItem = dateFormat;
                }

                StatusScanBothSide = profile.IsScanBothSides;
                StatusShowTWAIN = profile.IsShowTWAINInterface;
                StatusAutoCrop = profile.IsAutoCrop;
                StatusAutoDeskew = profile.IsAutoDeskew;
                StatusAutoRotate = profile.IsAutoRotate;
                StatusMergeDuplexImages = profile.IsMergeDuplexImages;
                StatusBlankPageRemoval = profile.IsBlankPageRemoval;
                // A PageType that is neither single nor multi leaves both flags false.
                StatusSinglePage = profile.PageType == (int)PageType.SinglePage;
                StatusMultiPage = profile.PageType == (int)PageType.MultiPage;
                StatusEnableTagging = profile.IsEnableTagging;
                StatusPromptOverwrite = profile.IsPromptOverwrite;
                StatusPromptForFileName = profile.IsPromptForFileName;
            }
            catch (Exception ex)
            {
                // Values assigned before an exception stay assigned, so the editor can end up
                // showing a partly loaded profile.
                LogHandler.LogError(ex);
            }
        }
        #endregion
    }
}

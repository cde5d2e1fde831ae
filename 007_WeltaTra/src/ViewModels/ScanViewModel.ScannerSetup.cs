/*
 * Part of the scan view model that fills the profile picker from the global profile list, dropping
 * business and ID profiles whose license is not valid. It restores the last chosen profile from a
 * stored database setting and mirrors that choice into the picker display properties and
 * GlobalSettings.ActiveProfile. It then applies the stored auto-scan mode. The isFeedReady field,
 * set by ScannerStatusChange and read by RefreshScanMode, links scanner readiness to whether the
 * scan button is enabled. The remaining helpers show or hide the business-card queue popup and
 * swap the feed, ID-card and business-card illustration sources, most of them also enabling or
 * disabling the done button.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using PrinoDex;
using QualaNor;
using LanreviaLogHandler;
using WeltaTra.Core;
using WeltaTra.CustomViews;
using WeltaTra.Models;
using WeltaTra.Utilities;
using WeltaTra.Views;
using WeltaTra.Views.Popups;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using ImageSource = Microsoft.Maui.Controls.ImageSource;

namespace WeltaTra.ViewModels;

public partial class ScanViewModel : INotifyPropertyChanged
{
    public void LoadInitialSettings()
    {
        // Any exception is logged and swallowed, so a failure part-way can leave the picker partly
        // filled and the selection properties unchanged.
        try
        {
            var profiles = GlobalSettings.ScanProfiles;

            // The picker is cleared before the null check, so a null profile list leaves it empty
            // instead of showing stale entries.
            ScanProfiles.Clear();

            if (profiles == null)
                return;

            var filteredProfiles = new List<Profile>();

            // Business-scan profiles need a valid business license and ID-scan profiles a valid ID
            // license. All other scan types are kept without any check.
            for (int i = 0; i < profiles.Count; i++)
            {
                if (profiles[i].ScanType == (int)ScanType.BusinessScan)
                {
                    if (GlobalSettings.IsBizLicenseValid)
                        filteredProfiles.Add(profiles[i]);
                }
                else if (profiles[i].ScanType == (int)ScanType.IDScan)
                {
                    if (GlobalSettings.IsIdLicenseValid)
                        filteredProfiles.Add(profiles[i]);
                }
                else
                    filteredProfiles.Add(profiles[i]);
            }

            profiles = filteredProfiles;

            // With no profile left after filtering, nothing is selected and auto-scan mode is not
            // applied.
            if (!profiles.Any())
                return;

            var lastSelectedProfile = DatabaseUtility.GetSystemSettings(DatabaseConstants.SETTINGS_LAST_SELECTED_PROFILE);

            // Despite the name, this holds a ProfileId, not a position in the list. Zero means no
            // usable stored selection.
            int lastSelectedProfileIndex = 0;

            if (!string.IsNullOrWhiteSpace(lastSelectedProfile))
            {                
                // A value that cannot be parsed falls back to 0. A parsed id is kept only if a
                // remaining profile has it, so a profile that was filtered out or deleted also
                // gives 0.
                lastSelectedProfileIndex = int.TryParse(lastSelectedProfile, out lastSelectedProfileIndex) ? lastSelectedProfileIndex : default;

                if (profiles.Where(profile => profile.ProfileId == lastSelectedProfileIndex).FirstOrDefault() == null)
                    lastSelectedProfileIndex = default;
            }

            // Each profile gets a picker entry, and the display properties are set on the one
            // whose id matches. For example, with a stored id of 7 and profiles with ids 3 and 7,
            // entry 1 is selected.
            for (int i = 0; i < profiles.Count; i++)
            {
                var profile = profiles[i];

                if (profile.ProfileId == lastSelectedProfileIndex)
                {
                    ProfileTypeSelectedItemIcon = (ImageSource)Utilities.GlobalUtility.GetProfileTypeIcon(profile.ScanType);
                    // This is the position in the filtered list, which is the same as the position
                    // in ScanProfiles because both are built in the same order.
                    this.ProfileSelectedItemIndex = i;
                    ProfileSelectedItemIcon = (ImageSource)Utilities.GlobalUtility.GetDestinationIcon(profile.Destination, profile.ScanType);
                    ProfileSelectedItemText = profile.Name;
                    GlobalSettings.ActiveProfile = profile;
                }

                ScanProfiles.Add
                (
                    new PickerItem<string>
                    {
                        ProfileTypeIcon = Utilities.GlobalUtility.GetProfileTypeIcon
                        (
                            profile.ScanType
                        ),
                        Icon = Utilities.GlobalUtility.GetDestinationIcon
                        (
                            profile.Destination,
                            profile.ScanType
                        ),
                        Text = profile.Name,
                        Value = $"{profile.ProfileId}"
                    }
                );
            }

            // When no stored id matched, the first profile is selected and its id is written back,
            // so the next load finds a valid setting.
            if (lastSelectedProfileIndex <= 0)
            {
                DatabaseUtility.SetSystemSettings(DatabaseConstants.SETTINGS_LAST_SELECTED_PROFILE, ScanProfiles[0].Value);
                ProfileSelectedItemIcon = (ImageSource)ScanProfiles[0].Icon;
                ProfileSelectedItemText = ScanProfiles[0].Text;
                ProfileSelectedItemIndex = 0;
                ProfileTypeSelectedItemIcon = (ImageSource)ScanProfiles[0].ProfileTypeIcon;
                GlobalSettings.ActiveProfile = profiles[0];
            }

            // A missing or unparseable auto-scan setting counts as true, so auto-scan is the
            // default. Only a stored "false" leaves manual mode in place.
            if (!bool.TryParse(DatabaseUtility.GetSystemSettings(DatabaseConstants.SETTINGS_LAST_SELECTED_AUTOSCAN), out bool isAutoScan) ? true : isAutoScan)
            {
                RefreshScanMode(true);
                IsScanButtonEnable = false;
            }
        }
        catch (Exception e)
        {
            LogHandler.LogError(e);
        }
    }

    /// <summary>
    /// Called when the scanner reports readiness. The result is remembered in isFeedReady so that
    /// switching back to manual mode can restore the button.
    /// </summary>
    public void ScannerStatusChange(bool status)
    {
        isFeedReady = status;
        // The scan button is enabled only when the feed is ready and auto-scan is off. In
        // auto-scan mode, scans are not started by the button.
        IsScanButtonEnable = status ? !IsAutoScanEnabled : false;
    }

    /// <summary>
    /// Updates the mode flags on the main thread, then chooses the instruction text from the
    /// business-card mode, the duplex setting and IsAutoScanEnabled.
    /// </summary>
    private void RefreshScanMode(bool isEnableAutoScan)
    {
        if (isEnableAutoScan)
        {
            MainThread.BeginInvokeOnMainThread(() => {
                IsAutoScanEnabled = true;
                IsScanButtonEnable = false;
            });
        }
        else
        {
            MainThread.BeginInvokeOnMainThread(() => {
                IsAutoScanEnabled = false;
                // Manual mode re-enables the button only if the last reported scanner status was
                // ready.
                IsScanButtonEnable = isFeedReady;
            });
        }

        // The message reads IsAutoScanEnabled on the calling thread right after the main-thread
        // update is queued, so it sees whatever value the property holds at that moment.
        if (isBusinessCardMode)
        {
            if (!IsBizCardScanDuplex)
            {
                LblScanMessageText = IsAutoScanEnabled ? LanguageResourceManager.MSG_BIZ_SCAN_AUTO : LanguageResourceManager.MSG_BIZ_SCAN_MANUAL_DUPLEX;
            }
            else
            {
                LblScanMessageText = IsAutoScanEnabled ? LanguageResourceManager.MSG_BIZ_SCAN_AUTO : LanguageResourceManager.MSG_BIZ_SCAN_MANUAL;
            }
        }
        else
        {
            LblScanMessageText = IsAutoScanEnabled ? LanguageResourceManager.MSG_DOC_SCAN_AUTO : LanguageResourceManager.MSG_DOC_SCAN_MANUAL;
        }
    }

    /// <summary>
    /// There are three outcomes: an AI business scan with a business profile shows the queue popup,
    /// an AI scan with any other profile restores the normal scan UI, and a non-AI call hides both
    /// views and clears the batches.
    /// </summary>
    private void UpdateBusinessCardPopup(bool isAIBusinessScan = false)
    {
        if (isAIBusinessScan)
        {
            var activeProfile = GlobalSettings.ActiveProfile;
            if (activeProfile != null && activeProfile.ScanType == (int)ScanType.BusinessScan)
            {
                IsScanUIVisible = false;
                IsBusinessCardQueueViewVisible = true;

                // isBusinessCardQueueShown makes the popup show once per cycle. Repeated calls
                // only keep the visibility flags set until a hide branch clears the flag.
                if (!isBusinessCardQueueShown)
                {
                    isBusinessCardQueueShown = true;
                    isBusinessCardPopupActive = true;

                    if (businessScanPopup == null)
                    {
                        // The popup view is created lazily and reused on later shows.
                        businessScanPopup = new AIBusinessScanView();
                    }


                    // Passing false here and true in the non-AI branch is the only difference
                    // between the two reset calls.
                    ActionSingleton.Instance.ResetAllCardStatusAction(false);

                    // Both flags are set before this check, so if no viewer exists yet, later
                    // calls will not attempt to show the popup until a hide branch resets them.
                    if (MainPage.popupAIViewer is null)
                        return;

                    MainPage.popupAIViewer.ShowCustomAIPopup(businessScanPopup);
                }
            }
            else
            {
                isBusinessCardQueueShown = false;
                isBusinessCardPopupActive = false;
                MainPage.popupAIViewer?.HideAIPopup();
                IsBusinessCardQueueViewVisible = false;
                IsScanUIVisible = true;
            }
        }
        else
        {
            isBusinessCardQueueShown = false;
            isBusinessCardPopupActive = false;
            MainPage.popupAIViewer?.HideAIPopup();
            IsBusinessCardQueueViewVisible = false;
            // Unlike the other hide branch, this one leaves the scan UI hidden as well.
            IsScanUIVisible = false;
            // Clearing the pending scan batches is tied to leaving AI business-scan handling.
            scanBatches.Clear();
            ActionSingleton.Instance.ResetAllCardStatusAction(true);
        }
    }

    /// <summary>
    /// CallerMemberName fills in the calling property's name, so property setters can call this
    /// with no argument.
    /// </summary>
    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = "")
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// This group of helpers takes its images from PrinoDexWrapper URL constants. The later group
    /// sets the same properties from looked-up string resources instead.
    /// </summary>
    private void SetDocumentFeedSource()
    {
        ScannerDocumentFeedSource = PrinoDexWrapper.UrlReferenceConstants.URL_ICON_BIZSCAN_DUPLEX_1;
    }

    private void SetIdCardFrontSource()
    {
        ScannerIDCardFrontSource = PrinoDexWrapper.UrlReferenceConstants.URL_ICON_ID_FRONT_SCAN;
    }

    /// <summary>
    /// Showing the back side enables the done button, since both sides are then shown.
    /// </summary>
    private void SetIdCardBackSource()
    {
        IsScanDoneButtonEnabled = true;
        ScannerIDCardBackSource = PrinoDexWrapper.UrlReferenceConstants.URL_ICON_ID_BACK_SCAN;
    }

    /// <summary>
    /// Resetting puts both ID sides back to their disabled images and disables the done button
    /// until a side is set again.
    /// </summary>
    private void ResetIdCardSources()
    {
        IsScanDoneButtonEnabled = false;
        ScannerIDCardBackSource = PrinoDexWrapper.UrlReferenceConstants.URL_ICON_ID_BACK_DISABLE;
        ScannerIDCardFrontSource = PrinoDexWrapper.UrlReferenceConstants.URL_ICON_ID_FRONT_DISABLE;
    }

    private void SetBizCardFeedSource()
    {
        ScannerBizCardFeedSource = PrinoDexWrapper.UrlReferenceConstants.URL_ICON_BIZSCAN_1;
    }

    private void SetBizCardFeedBackSource()
    {
        IsScanDoneButtonEnabled = true;
        ScannerBizCardFeedBackSource = PrinoDexWrapper.UrlReferenceConstants.URL_ICON_BIZSCAN_2;
    }

    /// <summary>
    /// Only the front and back properties are reset here. ScannerBizCardFeedSource keeps its
    /// current image.
    /// </summary>
    private void ResetBizCardFeedSources()
    {
        IsScanDoneButtonEnabled = false;
        ScannerBizCardFeedBackSource = PrinoDexWrapper.UrlReferenceConstants.URL_ICON_BIZSCAN_3;
        ScannerBizCardFeedFrontSource = PrinoDexWrapper.UrlReferenceConstants.URL_ICON_BIZSCAN_FRONT_DISABLE;
    }

    private void SetBizCardQueueSource()
    {
        ScannerBizCardFeedSource = PrinoDexWrapper.UrlReferenceConstants.URL_ICON_BIZSCAN_FEED_1;
    }

    /// <summary>
    /// Path variants mirror the source helpers above. Setters for the back side enable the done
    /// button and reset methods disable it.
    /// </summary>
    private void SetDocumentFeedPath()
    {
        ScannerDocumentFeedSource = StringResources.Lookup(96141);
    }

    private void SetIdCardFrontPath()
    {
        ScannerIDCardFrontSource = StringResources.Lookup(96145);
    }

    private void SetIdCardBackPath()
    {
        IsScanDoneButtonEnabled = true;
        ScannerIDCardBackSource = StringResources.Lookup(96184);
    }

    private void ResetIdCardPaths()
    {
        IsScanDoneButtonEnabled = false;
        ScannerIDCardFrontSource = StringResources.Lookup(96207);
        ScannerIDCardBackSource = StringResources.Lookup(96214);
    }

    private void SetBizCardFeedPath()
    {
        ScannerBizCardFeedSource = StringResources.Lookup(96255);
    }

    private void SetBizCardFeedBackPath()
    {
        IsScanDoneButtonEnabled = true;
        ScannerBizCardFeedBackSource = StringResources.Lookup(95747);
    }

    private void ResetBizCardFeedPaths()
    {
        IsScanDoneButtonEnabled = false;
        ScannerBizCardFeedFrontSource = StringResources.Lookup(95805);
        ScannerBizCardFeedBackSource = StringResources.Lookup(95810);
    }

    private void SetBizCardQueuePath()
    {
        ScannerBizCardFeedSource = StringResources.Lookup(95849);
    }

    /// <summary>
    /// Hides the scan UI, empties the scan count and gives every illustration property a looked-up
    /// resource. The ID front and back share one resource.
    /// </summary>
    private void ClearScanMessages()
    {
        TotalScans = string.Empty;
        IsScanUIVisible = false;
        ScannerDocumentFeedSource = StringResources.Lookup(96628);
        ScannerBizCardFeedBackSource = StringResources.Lookup(96574);
        ScannerBizCardFeedFrontSource = StringResources.Lookup(95900);
        ScannerIDCardFrontSource = StringResources.Lookup(96619);
        ScannerIDCardBackSource = StringResources.Lookup(96619);
        ScannerBizCardFeedSource = StringResources.Lookup(96581);
        // Unlike the reset helpers, clearing leaves the done button enabled.
        IsScanDoneButtonEnabled = true;
    }

    private void SelectScanner(object selectedItem)
    {
        // Items that are not string picker items are ignored, leaving the current scanner
        // selection as it is.
        if (selectedItem is not PickerItem<string> scannerItem)
            return;

        SelectScannerSelectedItem = scannerItem;
    }

    private void SetDocumentSourceDefault()
    {
        ScannerDocumentFeedSource = StringResources.Lookup(96666);
    }

    /// <summary>
    /// Sets the front side and also enables the done button, unlike SetIdCardFrontSource and
    /// SetIdCardFrontPath.
    /// </summary>
    private void EnableIdCardFrontSource()
    {
        IsScanDoneButtonEnabled = true;
        ScannerIDCardFrontSource = StringResources.Lookup(96686);
    }

    private void EnableIdCardBackSource()
    {
        IsScanDoneButtonEnabled = true;
        ScannerIDCardBackSource = StringResources.Lookup(96693);
    }

    /// <summary>
    /// Like ResetIdCardPaths, but it uses different resource keys for the disabled front and back
    /// images.
    /// </summary>
    private void ResetIdCardFeedSources()
    {
        IsScanDoneButtonEnabled = false;
        ScannerIDCardFrontSource = StringResources.Lookup(96732);
        ScannerIDCardBackSource = StringResources.Lookup(96261);
    }

    private void SetBizCardStreamSource()
    {
        ScannerBizCardFeedSource = StringResources.Lookup(96292);
    }

    private void EnableBizCardBackSource()
    {
        IsScanDoneButtonEnabled = true;
        ScannerBizCardFeedBackSource = StringResources.Lookup(96340);
    }

    /// <summary>
    /// Resets only the front and back business-card images. The stream image set by
    /// SetBizCardStreamSource and SetBizCardStreamPath is left unchanged.
    /// </summary>
    private void ResetBizCardStreamSources()
    {
        IsScanDoneButtonEnabled = false;
        ScannerBizCardFeedFrontSource = StringResources.Lookup(96399);
        ScannerBizCardFeedBackSource = StringResources.Lookup(96416);
    }

    /// <summary>
    /// Both stream helpers write ScannerBizCardFeedSource, the same property that the feed and
    /// queue helpers set, so the last one called decides the image.
    /// </summary>
    private void SetBizCardStreamPath()
    {
        ScannerBizCardFeedSource = StringResources.Lookup(98064);
    }
}

/*
 * Handles the profile settings screen's actions. Small predicates pick the matching option out of
 * the picker lists. The age requirement and retention period are each written to the database as
 * the enum's integer string and then copied into GlobalSettings. Adding or deleting a profile goes
 * through a popup, and on success the code reloads profiles, fires the shared refresh actions and
 * re-initializes this view model. The three scan-mode toggles share the IsLoading flag, so only
 * one ApplyScanTypeSettings call runs at a time.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using LanreviaLogHandler;
using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.Utilities;
using WeltaTra.Views.Popups;
using QualaNor;
using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Extensions;
using Microsoft.Maui.Controls;

namespace WeltaTra.ViewModels
{
    /// <summary>
    /// ViewModel for Profile Settings
    /// </summary>
    public partial class ProfileSettingsViewModel : INotifyPropertyChanged
    {
        #region Methods

        /// <summary>
        /// Compares against the period currently held in GlobalSettings. The reject branch of
        /// SaveRetentionPeriodAsync uses this to find the option to reselect.
        /// </summary>
        static bool MatchesRetentionPeriod(PickerOption<string, DataRetentionPeriod> option) => option.Value == GlobalSettings.IDDataRetainPeriod;

        static bool MatchesRetentionPeriod(PickerOption<string, DataRetentionPeriod> option, DataRetentionPeriod retentionPeriod) => option.Value == retentionPeriod;

        static bool MatchesAgeRequirement(PickerOption<string, AgeRequirement> option, AgeRequirement ageRequirement) => option.Value == ageRequirement;

        static bool MatchesEnableStamp(PickerOption<string, FileNameType> option) => option.Value == FileNameType.DATE_TIME;

        static bool MatchesIdName(PickerOption<string, FileNameType> option) => option.Value == FileNameType.ID_NAME;

        static bool MatchesNumeric(PickerOption<string, FileNameType> option) => option.Value == FileNameType.Numeric;

        void SaveAgeRequirement(object parameter)
        {
            // A parameter of any other type is ignored, so nothing is saved.
            if (parameter is PickerOption<string, AgeRequirement> selectedOption)
            {
                // The database is written before GlobalSettings; if the write throws, the
                // in-memory value is left as it was.
                DatabaseUtility.SetSystemSettings(SystemConfiguration.ID_DATA_RETAIN_AGE_REQ, ((int)selectedOption.Value).ToString());
                GlobalSettings.IDDataRetainAgeRequirement = selectedOption.Value;
            }
        }

        async void SaveRetentionPeriodAsync(PickerOption<string, DataRetentionPeriod> retentionPeriodOption)
        {
            await Task.Delay(500);

            // Only a result of 1 counts as confirmation. Any other answer takes the else branch
            // and discards the choice.
            if (await UIUtility.ShowMessage(LanguageResourceManager.MSG_VERIFICATION_LOG_RETENTION_WARNING, MessageType.ConfirmationYesOrNo) == 1)
            {
                DatabaseUtility.SetSystemSettings(SystemConfiguration.ID_DATA_RETAIN_PERIOD, ((int)retentionPeriodOption.Value).ToString());
                GlobalSettings.IDDataRetainPeriod = retentionPeriodOption.Value;
                // Maps the period to a day count: SevenDays gives 7, ThirtyDays gives 30,
                // SessionOnly gives 1, and any other value gives null. For ThirtyDays, entries
                // older than 30 days are deleted right away; for a null count no entries are
                // deleted.
                int? days = GlobalSettings.IDDataRetainPeriod == DataRetentionPeriod.SevenDays ? 7 : GlobalSettings.IDDataRetainPeriod == DataRetentionPeriod.ThirtyDays ? 30 : GlobalSettings.IDDataRetainPeriod == DataRetentionPeriod.SessionOnly ? 1 : null;
                if (days.HasValue)
                {
                    SearchUtility.DeleteLogEntriesOlderThan(days.Value);
                }
            }
            else
            {
                // Puts the picker back on the option for the stored period. If no option matches,
                // the selection becomes null.
                SelectedDataRetentionPeriod = DataRetentionPeriods.FirstOrDefault(MatchesRetentionPeriod);
            }
        }

        async void OnProfileDelete()
        {
            try
            {
                // A profile value that is not numeric makes Convert throw; the catch below only
                // logs it.
                var popup = new DeleteProfilePopup(Convert.ToInt32(ProfileSelectedItem.Value));
                var result = await App.MainPage.ShowPopupAsync<bool>(popup, new PopupOptions
                {
                    Shape = null
                });

                // The profile list and dependent views are refreshed only when the popup reports
                // true.
                if (result.Result)
                {
                    GlobalSettings.LoadProfiles(false);
                    ActionSingleton.Instance.RefreshProfile?.Invoke();
                    // Re-initializes with 0 rather than an id, because the selected profile no
                    // longer exists.
                    InitializeSettings(0);
                    ActionSingleton.Instance.UpdateProfilePickerAction?.Invoke();
                }
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }

        async void OnProfileAdd()
        {
            try
            {
                // Opens the popup with isNewProfile false, seeded with the id of the currently
                // selected profile.
                var popup = new AddProfilePopup(isNewProfile: false, profileId: Convert.ToInt32(ProfileSelectedItem.Value));

                var result = await App.MainPage.ShowPopupAsync<int>(popup, new PopupOptions
                {
                    Shape = null
                });

                int LastProfileId = result.Result;

                // The popup returns the saved profile's id. Zero or less leaves everything
                // unchanged; otherwise that id is passed to InitializeSettings.
                if (LastProfileId > 0)
                {
                    GlobalSettings.LoadProfiles(false);
                    ActionSingleton.Instance.RefreshProfile?.Invoke();
                    InitializeSettings(LastProfileId);
                    ActionSingleton.Instance.UpdateProfilePickerAction?.Invoke();
                }
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }

        async void OnDocumentModeToggled()
        {
            // A toggle that arrives while IsLoading is already true is dropped rather than queued.
            if (!IsLoading)
            {
                IsLoading = true;
                // The short await returns control to the caller after IsLoading is set and before
                // the settings are applied.
                await Task.Delay(10);
                try
                {
                    ApplyScanTypeSettings(ScanType.DocumentScan, false);
                }
                catch (Exception ex)
                {
                    LogHandler.LogError(ex);
                }
                // As with the business and ID toggles, an exception is logged and IsLoading is
                // still cleared so later toggles are applied.
                IsLoading = false;
            }
        }

        /// <summary>
        /// Works like the document toggle, but applies BusinessScan.
        /// </summary>
        async void OnBusinessModeToggled()
        {
            if (!IsLoading)
            {
                IsLoading = true;
                await Task.Delay(10);
                try
                {
                    ApplyScanTypeSettings(ScanType.BusinessScan, false);
                }
                catch (Exception ex)
                {
                    LogHandler.LogError(ex);
                }
                IsLoading = false;
            }
        }

        /// <summary>
        /// Works like the document toggle, but applies IDScan.
        /// </summary>
        async void OnIDModeToggled()
        {
            if (!IsLoading)
            {
                IsLoading = true;
                await Task.Delay(10);
                try
                {
                    ApplyScanTypeSettings(ScanType.IDScan, false);
                }
                catch (Exception ex)
                {
                    LogHandler.LogError(ex);
                }
                IsLoading = false;
            }
        }
        #endregion
    }
}

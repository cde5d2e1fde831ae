/*
 * Holds app-wide state in static properties, most of which stay at their initializers until the
 * two loaders run. LoadProfiles reads stored system settings into the ID retention, match,
 * barcode, diagnostic, scanner and header visibility properties and refreshes the scan profile
 * list. LoadAppAnalytics replaces the analytics record and stamps its identifiers. Neither loader
 * is called here, so callers must run them before reading the values they set. Both loaders log
 * and swallow any exception.
 */
using BriveRen;
using LanreviaLogHandler;
using PrinoDex;
using QualaNor;
using WeltaTra.Models;
using WeltaTra.Services;
using WeltaTra.Utilities;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Storage;
using System.Text.Json;
using WeltaTra.Constants;

namespace WeltaTra.Core
{
    public static class GlobalSettings
    {
        public static bool AppStateIsBusy { get; set; } = false;
        public static Profile? ActiveProfile { get; set; } = null;
        public static List<Profile>? ScanProfiles { get; set; } = null;
        public static string SelectedScanner { get; set; } = string.Empty;
        /// <summary>
        /// Has no initializer, so it is null until some caller assigns it.
        /// </summary>
        public static string ScanFileName { get; set; }
        public static bool IsBizLicenseValid { get; set; } = false;
        public static bool IsIdLicenseValid { get; set; } = false;
        public static bool IsEnableInstrumentedBuild { get; set; } = false;
        public static bool IsOutputOCRTextData { get; set; } = false;

        public static int AIProcessCardCount { get; set; } = 0;

        public static ZohoService? ZohoService { get; private set; } = new ZohoService();

        public static AppAnalytics AppAnalytics { get; set; } = new AppAnalytics();

        /// <summary>
        /// Null until LoadProfiles reaches the visibility step.
        /// </summary>
        public static IDHeaderVisibility IDHeaderVisibilitySettings { get; set; }

        public static bool IsUserLoggedInToIdScan { get; set; } = false;

        public static bool IsIdCreationFromBarcodeScanner { get; set; } = false;

        public static bool IsIDDataRetainEnabled { get; set; } = false;

        public static bool IsRequireIdMatch { get; set; } = false;

        public static string IDDataRetainOperator { get; set; } = string.Empty;

        public static string IDDataRetainStationName { get; set; } = string.Empty;

        /// <summary>
        /// Enum default (zero) until LoadProfiles parses the stored setting.
        /// </summary>
        public static DataRetentionPeriod IDDataRetainPeriod { get; set; }

        public static AgeRequirement IDDataRetainAgeRequirement { get; set; }

        /// <summary>
        /// Kept only in memory; nothing in this class saves or reloads it.
        /// </summary>
        public static List<VerificationEntry> SessionOnlyVerificationEntries { get; set; } = new();

        public static PageNavigationService PageNavigationService { get; } = new PageNavigationService();

        // Zoho Analytics: token refresh, row upload and the authorisation header prefix.
        public static string refreshTokenURL { get; } = ZohoConstants.ZOHO_TOKEN_API;
        public static string postAnalyticsURL { get; } = ZohoConstants.ZOHO_ADD_ROW_API;
        public static string postAPIConfigs { get; } = "Zoho-oauthtoken ";

        public static void LoadProfiles(bool isSelectedScanner = false)
        {
            try
            {
                // The fallback replaces only a missing (null) setting, so a stored empty string is
                // kept as is.
                IDDataRetainStationName = DatabaseUtility.GetSystemSettings(RegexConstants.IDDataRetainStationNameSetting) ?? DeviceInfo.Name;
                IDDataRetainOperator = DatabaseUtility.GetSystemSettings(RegexConstants.IDDataRetainOperatorSetting) ?? "Operator";
                // A missing or non-numeric setting becomes 0; a stored "2" casts to enum value 2
                // without any check against the enum's defined members.
                IDDataRetainAgeRequirement = (AgeRequirement)(int.TryParse(DatabaseUtility.GetSystemSettings(RegexConstants.IDDatRetainAgeRequirementSetting), out int value) ? value : 0);
                IDDataRetainPeriod = (DataRetentionPeriod)(int.TryParse(DatabaseUtility.GetSystemSettings(RegexConstants.IDDataRetainTimeSetting), out int period) ? period : 0);
                // bool.TryParse ignores case, so "True" and "false" both parse; any other text
                // leaves the flag false.
                IsIDDataRetainEnabled = bool.TryParse(DatabaseUtility.GetSystemSettings(RegexConstants.IDDataRetainEnableSetting), out bool enableValue) ? enableValue : false;
                IsRequireIdMatch = bool.TryParse(DatabaseUtility.GetSystemSettings(RegexConstants.IDCompareBeforeUpdateSetting), out bool enableCompare) ? enableCompare : false;
                IsIdCreationFromBarcodeScanner = bool.TryParse(DatabaseUtility.GetSystemSettings(RegexConstants.AutomaticIdCreationSetting), out bool enableBarcodeCreation) ? enableBarcodeCreation : false;
                // String.Equals is ordinal and case-sensitive, so only an exact match with the on
                // key turns the flag on.
                IsEnableInstrumentedBuild = GlobalUtility.GetSettingsValue(RegexConstants.EnableInstrumentedBuildSetting).Equals(SupportedValueConstants.OnKey);
                IsOutputOCRTextData = GlobalUtility.GetSettingsValue(RegexConstants.OutputOCRDataSetting).Equals(SupportedValueConstants.OnKey);
                ScanProfiles = DatabaseUtility.GetScanProfiles();

                // When the flag is false, SelectedScanner keeps whatever value it already had.
                if (isSelectedScanner)
                {
                    SelectedScanner = DatabaseUtility.GetSystemSettings(RegexConstants.LastConnectedScannerSetting) ?? string.Empty;
                }

                var json = DatabaseUtility.GetSystemSettings(RegexConstants.VisibilitySettings) ?? string.Empty;
                if (!string.IsNullOrWhiteSpace(json))
                {
                    // Malformed JSON throws here and jumps to the catch, leaving
                    // IDHeaderVisibilitySettings at its previous value, which is null on a first
                    // load.
                    var profileSetting = JsonSerializer.Deserialize<IDHeaderVisibility>(json);

                    // The JSON literal null deserializes to null, which falls back to default
                    // visibility settings.
                    if (profileSetting != null)
                        IDHeaderVisibilitySettings = profileSetting;
                    else
                        IDHeaderVisibilitySettings = new IDHeaderVisibility();
                }
                else
                {
                    IDHeaderVisibilitySettings = new IDHeaderVisibility();
                }
            }
            catch (Exception ex)
            {
                // Assignments made before the failing step stay in place and later ones are
                // skipped, so state can be partly refreshed.
                LogHandler.LogError(ex);
            }
        }

        public static void LoadAppAnalytics()
        {
            try
            {
                // A null result from the loader is replaced by a fresh record, so AppAnalytics is
                // not left null.
                AppAnalytics = GlobalUtility.LoadAnalytics() ?? new AppAnalytics();
                // Overwrites any AnonymousId carried by the loaded record on every call.
                AppAnalytics.AnonymousId = LicenseComponent.ValidateHardware();
                AppAnalytics.AppId = "your_app_id";
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }
    }
}

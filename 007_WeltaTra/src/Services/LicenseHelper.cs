using BriveRen;
using LanreviaLogHandler;

namespace WeltaTra.Services
{
    /// <summary>
    /// Business-card licence check, handed to the licence component: a key counts only when
    /// LicenseComponent validates it (activating it if needed).
    /// </summary>
    public static class LicenseHelper
    {
        /// <summary>
        /// Tries the key, then the demo key; description is the licence code the component then
        /// holds, empty when neither validates.
        /// </summary>
        public static bool VerifyBcsLicense(string key, string demoKey, out string description)
        {
            description = string.Empty;
            try
            {
                var licensePath = GlobalFunctions.GetLicenseCodePath(WeltaTraBizzCardConstants.BIZ_SERIAL_KEY_FILE_NAME);
                if (!LicenseComponent.ValidateLicense(licensePath, LicenseType.BCS, key, false)
                    && !LicenseComponent.ValidateLicense(licensePath, LicenseType.BCS, demoKey, false))
                {
                    return false;
                }

                description = LicenseComponent.LicenseCode;
                return true;
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }

            return false;
        }
    }
}

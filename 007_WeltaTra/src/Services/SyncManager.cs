using LanreviaLogHandler;
using Newtonsoft.Json;
using System.Text;
using WeltaTra.Models;
using WeltaTra.Utilities;

namespace WeltaTra.Services
{
    /// <summary>
    /// Sends setting changes to the settings sync service whose address settings.config names
    /// under SyncServiceUrl. Failures are logged and reported as false.
    /// </summary>
    public static class SyncManager
    {
        private const string SYNC_SERVICE_URL_SETTING = "SyncServiceUrl";

        private static readonly HttpClient httpClient = new();

        /// <summary>
        /// Posts { key: value } as JSON; without a configured service nothing is sent and false is
        /// returned. The header (the settings file format) is not part of the message.
        /// </summary>
        public static async Task<bool> PostAsync(ASProfileHeader header, string key, object value)
        {
            try
            {
                var url = GlobalUtility.GetSettingsValue(SYNC_SERVICE_URL_SETTING);
                if (!GlobalUtility.IsValidUrl(url))
                {
                    LogHandler.LogInfo($"No settings sync service is configured; {key} was not posted.");
                    return false;
                }

                var body = JsonConvert.SerializeObject(new Dictionary<string, object> { { key, value } });
                using var content = new StringContent(body, Encoding.UTF8, "application/json");
                using var response = await httpClient.PostAsync(url, content);
                return response.IsSuccessStatusCode;
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }

            return false;
        }
    }
}

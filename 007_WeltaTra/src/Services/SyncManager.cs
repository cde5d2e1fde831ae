using LanreviaLogHandler;
using WeltaTra.Models;

namespace WeltaTra.Services
{
    /// <summary>
    /// Posts a setting change to the settings sync service. The program names no address for that service, so nothing
    /// is sent: the call is logged and reported as not posted.
    /// </summary>
    public static class SyncManager
    {
        public static Task<bool> PostAsync(ASProfileHeader header, string key, object value)
        {
            LogHandler.LogInfo($"No settings sync service is known; {key} was not posted.");
            return Task.FromResult(false);
        }
    }
}

using LanreviaLogHandler;
using Newtonsoft.Json.Linq;
using QualaNor;
using WeltaTra.Constants;
using WeltaTra.Models;

namespace WeltaTra.Services
{
    /// <summary>
    /// SharePoint document libraries through Microsoft Graph (SharePointConstants). It signs in
    /// with the same Microsoft account and token JSON as OneDriveService (its scope includes
    /// Sites.ReadWrite.All).
    /// </summary>
    public class SharePointService
    {
        private static readonly Lazy<SharePointService> instance = new Lazy<SharePointService>(() => new SharePointService());
        public static SharePointService Instance => instance.Value;

        private const string GRAPH_DRIVES_URL = "https://graph.microsoft.com/v1.0/drives/";

        public void ConfigureSharePoints()
        {
            OneDriveService.Instance.ConfigureOneDrive();
        }

        public void LogoutSharePoint()
        {
            DatabaseUtility.SetSystemSettings(GeneralSettingType.SHAREPOINT_SITE.ToString(), string.Empty);
            DatabaseUtility.SetSystemSettings(GeneralSettingType.SHAREPOINT_DOCUMENT_LIBRARY.ToString(), string.Empty);
        }

        /// <summary>
        /// The Graph site id of a site URL such as https://contoso.sharepoint.com/sites/Scans
        /// (GET sites/{host}:/{path}); empty when the site is not found.
        /// </summary>
        public async Task<string> GetSharePointSiteIdAsync(string tokenJson, string siteUrl)
        {
            try
            {
                var uri = new Uri(siteUrl);
                var path = uri.AbsolutePath.TrimEnd('/');
                var url = SharePointConstants.SITE_URL + uri.Host + (string.IsNullOrEmpty(path) ? string.Empty : ":" + path);
                using var httpClient = await OneDriveService.CreateClientAsync(tokenJson);
                var response = await httpClient.GetAsync(url);
                if (!response.IsSuccessStatusCode)
                {
                    LogHandler.LogInfo($"SharePoint site not found: {response.StatusCode}");
                    return string.Empty;
                }
                return JObject.Parse(await response.Content.ReadAsStringAsync()).Value<string>("id") ?? string.Empty;
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
            return string.Empty;
        }

        /// <summary>
        /// The folders at the root of the document library (drive) driveId.
        /// </summary>
        public async Task<List<ASFolder>> GetAllFoldersAsync(string tokenJson, string driveId)
        {
            return await OneDriveService.GetFoldersAsync(tokenJson, GRAPH_DRIVES_URL + driveId + "/root/children?$filter=folder ne null");
        }

        /// <summary>
        /// Uploads the files into folderName of the document library (a drive id), or of the site's
        /// default library when none is set.
        /// </summary>
        public async Task UploadFileAsync(string tokenJson, List<string> localFilePaths, string documentLibrary, string siteId,
            bool IsPromptOverwrite, string folderName, int pageCount)
        {
            var driveRootUrl = string.IsNullOrWhiteSpace(documentLibrary)
                ? SharePointConstants.SITE_URL + siteId + SharePointConstants.DRIVE_ROOT.TrimEnd(':')
                : GRAPH_DRIVES_URL + documentLibrary + "/root";
            await OneDriveService.UploadFilesAsync(tokenJson, localFilePaths, driveRootUrl, folderName, IsPromptOverwrite, string.Empty, pageCount, "SharePoint");
        }
    }
}

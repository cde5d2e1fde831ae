using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Maui.Views;
using LanreviaLogHandler;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Networking;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QualaNor;
using System.Net.Http.Headers;
using System.Web;
using WeltaTra.Constants;
using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.Utilities;
using WeltaTra.Views.Popups;
using Path = System.IO.Path;

namespace WeltaTra.Services
{
    /// <summary>
    /// OneDrive through Microsoft Graph (OneDriveConstants). Sign-in is the OAuth code flow in a
    /// PSBrowser popup; the token response JSON (plus its expiry time) is stored under
    /// GeneralSettingType.ONEDRIVE_ACCESS_TOKEN and is the tokenJson the other members take.
    /// SharePoint uses the same Microsoft sign-in and token.
    /// </summary>
    public class OneDriveService
    {
        private static readonly Lazy<OneDriveService> instance = new Lazy<OneDriveService>(() => new OneDriveService());
        public static OneDriveService Instance => instance.Value;

        private const string EXPIRES_AT = "expires_at";
        private Popup popup;
        private PSBrowser psb;

        public async void ConfigureOneDrive()
        {
            try
            {
                var scope = string.Join(" ", OneDriveConstants.ONEDRIVE_SCOPE_USER_READ, OneDriveConstants.ONEDRIVE_SCOPE_FILES_READWRITE_ALL,
                    OneDriveConstants.ONEDRIVE_SCOPE_SITES_READWRITE_ALL, OneDriveConstants.ONEDRIVE_SCOPE_OFFLINE_ACCESS);
                var uri = $"{OneDriveConstants.ONEDRIVE_AUTHORIZE_URL}?client_id={OneDriveConstants.ONEDRIVE_CLIENT_ID}&response_type=code" +
                          $"&redirect_uri={Uri.EscapeDataString(OneDriveConstants.REDIRECT_URL)}&scope={Uri.EscapeDataString(scope)}";
                psb = new PSBrowser(uri);
                psb.ResponseReceived += ConfigureOneDriveReceived;

                var btnClose = new Button
                {
                    ImageSource = "iconclose24.png",
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Start,
                    TextColor = Colors.Black,
                    Background = Colors.Transparent,
                    BorderColor = Colors.Transparent
                };
                var stackLayout = new StackLayout();
                stackLayout.Children.Add(btnClose);
                stackLayout.Children.Add(psb);
                popup = new Popup
                {
                    Content = new Border
                    {
                        Background = Colors.White,
                        StrokeShape = new RoundRectangle { CornerRadius = 0 },
                        Stroke = Colors.Black,
                        StrokeThickness = 1,
                        Content = stackLayout,
                        Padding = 0
                    },
                    BackgroundColor = Colors.Transparent,
                    WidthRequest = 600,
                    HeightRequest = 600,
                    CanBeDismissedByTappingOutsideOfPopup = false,
                };
                btnClose.Clicked += (sender, e) => popup?.CloseAsync();
                await App.MainPage.ShowPopupAsync(popup, new PopupOptions { Shape = null });
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }

        /// <summary>
        /// The browser raises this with the navigated Uri as sender; only the redirect carrying a
        /// code signs in.
        /// </summary>
        private async void ConfigureOneDriveReceived(object sender, EventArgs e)
        {
            try
            {
                if (sender is Uri uri && uri.ToString().StartsWith(OneDriveConstants.REDIRECT_URL))
                {
                    var code = HttpUtility.ParseQueryString(uri.Query).Get("code");
                    popup?.CloseAsync();
                    if (string.IsNullOrWhiteSpace(code))
                    {
                        return;
                    }
                    var tokenJson = await RequestTokenAsync(new Dictionary<string, string>
                    {
                        { "client_id", OneDriveConstants.ONEDRIVE_CLIENT_ID },
                        { "client_secret", OneDriveConstants.ONEDRIVE_CLIENT_SECRET },
                        { "code", code },
                        { "redirect_uri", OneDriveConstants.REDIRECT_URL },
                        { "grant_type", "authorization_code" }
                    });
                    if (!string.IsNullOrWhiteSpace(tokenJson))
                    {
                        var email = await GetEmailAsync(tokenJson);
                        ActionSingleton.Instance.UpdateCloudInformatonAction(3, email);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }

        public void LogoutOneDrive()
        {
            DatabaseUtility.SetSystemSettings(GeneralSettingType.ONEDRIVE_ACCESS_TOKEN.ToString(), string.Empty);
        }

        /// <summary>
        /// Posts to the token endpoint; a successful answer is stored with its expiry time and
        /// returned, a failure gives an empty string.
        /// </summary>
        internal static async Task<string> RequestTokenAsync(Dictionary<string, string> values)
        {
            using var httpClient = new HttpClient();
            var response = await httpClient.PostAsync(OneDriveConstants.ONEDRIVE_TOKEN_URL, new FormUrlEncodedContent(values));
            var content = await response.Content.ReadAsStringAsync();
            if (!response.IsSuccessStatusCode)
            {
                LogHandler.LogInfo($"Microsoft token request failed: {response.StatusCode}");
                return string.Empty;
            }
            var token = JObject.Parse(content);
            token[EXPIRES_AT] = DateTime.UtcNow.AddSeconds(token.Value<int?>("expires_in") ?? 3600).ToString("o");
            // A refresh answer may leave out the refresh token; the old one stays valid then.
            if (token["refresh_token"] == null && values.TryGetValue("refresh_token", out var oldRefreshToken))
            {
                token["refresh_token"] = oldRefreshToken;
            }
            var tokenJson = token.ToString(Formatting.None);
            DatabaseUtility.SetSystemSettings(GeneralSettingType.ONEDRIVE_ACCESS_TOKEN.ToString(), tokenJson);
            return tokenJson;
        }

        /// <summary>
        /// The access token from the stored token JSON, renewed through the refresh token once it
        /// has expired. Empty when there is none.
        /// </summary>
        internal static async Task<string> GetAccessTokenAsync(string tokenJson)
        {
            if (string.IsNullOrWhiteSpace(tokenJson))
            {
                return string.Empty;
            }
            var token = JObject.Parse(tokenJson);
            var expiresAt = token.Value<DateTime?>(EXPIRES_AT);
            var refreshToken = token.Value<string>("refresh_token");
            if (expiresAt.HasValue && expiresAt.Value.ToUniversalTime() <= DateTime.UtcNow && !string.IsNullOrWhiteSpace(refreshToken))
            {
                var renewed = await RequestTokenAsync(new Dictionary<string, string>
                {
                    { "client_id", OneDriveConstants.ONEDRIVE_CLIENT_ID },
                    { "client_secret", OneDriveConstants.ONEDRIVE_CLIENT_SECRET },
                    { "refresh_token", refreshToken },
                    { "grant_type", "refresh_token" }
                });
                if (!string.IsNullOrWhiteSpace(renewed))
                {
                    token = JObject.Parse(renewed);
                }
            }
            return token.Value<string>("access_token") ?? string.Empty;
        }

        internal static async Task<HttpClient> CreateClientAsync(string tokenJson)
        {
            var httpClient = new HttpClient();
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", await GetAccessTokenAsync(tokenJson));
            return httpClient;
        }

        internal static async Task<string> GetEmailAsync(string tokenJson)
        {
            try
            {
                using var httpClient = await CreateClientAsync(tokenJson);
                var me = JObject.Parse(await httpClient.GetStringAsync(OneDriveConstants.ONEDRIVE_GET_EMAIL));
                return me.Value<string>("mail") ?? me.Value<string>("userPrincipalName") ?? string.Empty;
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
            return string.Empty;
        }

        /// <summary>
        /// The Graph "value" array of a folder listing as ASFolders (id, name).
        /// </summary>
        internal static async Task<List<ASFolder>> GetFoldersAsync(string tokenJson, string url)
        {
            var folders = new List<ASFolder>();
            try
            {
                using var httpClient = await CreateClientAsync(tokenJson);
                var response = await httpClient.GetAsync(url);
                if (!response.IsSuccessStatusCode)
                {
                    LogHandler.LogInfo($"Folders not read: {response.StatusCode}");
                    return folders;
                }
                var items = JObject.Parse(await response.Content.ReadAsStringAsync())["value"] as JArray ?? [];
                foreach (var item in items)
                {
                    folders.Add(new ASFolder { FolderID = item.Value<string>("id"), FolderName = item.Value<string>("name") });
                }
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
            return folders;
        }

        public async Task<List<ASFolder>> GetAllFoldersAsync(string tokenJson)
        {
            return await GetFoldersAsync(tokenJson, OneDriveConstants.ONEDRIVE_GET_ALL_FOLDER);
        }

        /// <summary>
        /// Uploads each file to {driveRootUrl}:/{folder}/{name}:/content. With IsPromptOverwrite an
        /// existing file asks for a new name (blank keeps the name and overwrites). With a webhook
        /// URL each upload is sent to Zapier. When nothing is uploaded (a refused token, no server) the
        /// OneDrive session-invalid message is shown; SharePoint signs in with the same account.
        /// </summary>
        internal static async Task UploadFilesAsync(string tokenJson, List<string> localFilePaths, string driveRootUrl, string folderName,
            bool IsPromptOverwrite, string webhookUrl, int pageCount, string storageProvider)
        {
            try
            {
                if (Connectivity.Current.NetworkAccess != NetworkAccess.Internet)
                {
                    await UIUtility.ShowMessage(LanguageResourceManager.MSG_INTERNET_CONNECTION, MessageType.Information);
                    return;
                }
                using var httpClient = await CreateClientAsync(tokenJson);
                bool uploaded = false;
                foreach (var localPath in localFilePaths)
                {
                    if (!File.Exists(localPath))
                    {
                        continue;
                    }
                    var fileName = Path.GetFileName(localPath);
                    var folder = string.IsNullOrWhiteSpace(folderName) ? string.Empty : folderName.Trim('/') + "/";
                    if (IsPromptOverwrite)
                    {
                        var exists = await httpClient.GetAsync($"{driveRootUrl}:/{Uri.EscapeDataString(folder + fileName).Replace("%2F", "/")}");
                        if (exists.IsSuccessStatusCode)
                        {
                            var result = await UIUtility.ShowEntryMessage(LanguageResourceManager.MSG_FILE_NAME_EXISTS, MessageType.PromptFileOverWrite, localPath);
                            if (!string.IsNullOrWhiteSpace(result))
                            {
                                fileName = result + Path.GetExtension(fileName);
                            }
                        }
                    }
                    var url = $"{driveRootUrl}:/{Uri.EscapeDataString(folder + fileName).Replace("%2F", "/")}:/content";
                    using var stream = File.OpenRead(localPath);
                    var response = await httpClient.PutAsync(url, new StreamContent(stream));
                    var content = await response.Content.ReadAsStringAsync();
                    if (!response.IsSuccessStatusCode)
                    {
                        LogHandler.LogInfo($"{storageProvider} upload failed: {response.StatusCode} {content}");
                        continue;
                    }
                    uploaded = true;
                    if (!string.IsNullOrWhiteSpace(webhookUrl))
                    {
                        var item = JObject.Parse(content);
                        await ZapierService.Instance.SendDocumentData(webhookUrl, new DocumentData
                        {
                            DocumentId = item.Value<string>("id") ?? string.Empty,
                            FileName = fileName,
                            FileSize = item.Value<long?>("size"),
                            FileType = GlobalUtility.GetMimeType(localPath) ?? string.Empty,
                            PageCount = pageCount,
                            StorageProvider = storageProvider,
                            FileUrl = item.Value<string>("webUrl") ?? string.Empty,
                            UserId = Environment.UserName,
                            ScanSource = "AI Scan",
                        });
                    }
                }
                if (!uploaded)
                {
                    UIUtility.CloseAllOpenPopup();
                    await UIUtility.ShowMessage(Constant.MESSAGE_ONEDRIVE_SESSION_INVALID + LanguageResourceManager.MSG_SESSION_INVALID, MessageType.Information);
                }
            }
            catch (Exception ex)
            {
                UIUtility.CloseAllOpenPopup();
                await UIUtility.ShowMessage(Constant.MESSAGE_ONEDRIVE_SESSION_INVALID + LanguageResourceManager.MSG_SESSION_INVALID, MessageType.Information);
                LogHandler.LogError(ex);
            }
        }

        public async Task UploadFileAsync(string tokenJson, List<string> localFilePaths, string oneDriveFolder, bool IsPromptOverwrite, string webhookUrl, int pageCount)
        {
            await UploadFilesAsync(tokenJson, localFilePaths, OneDriveConstants.ONEDRIVE_DRIVE_URL + "/root", oneDriveFolder, IsPromptOverwrite, webhookUrl, pageCount, "OneDrive");
        }
    }
}

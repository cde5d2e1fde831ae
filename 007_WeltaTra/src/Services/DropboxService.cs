/*
 * Connects the app to a user's Dropbox account. It reads and renews OAuth tokens stored as
 * TokenInfo JSON, lists the account's top-level folders, and uploads local files. Upload can also
 * post details of each uploaded file to a webhook. Each public Dropbox operation first calls
 * ValidateAccessToken. That call leaves the current access token in _clientId on the shared
 * singleton, and the DropboxClient instances built afterwards read it, including the one in
 * FileExistsAsync. Renewed and confirmed token JSON is written to the DROPBOX_ACCESS_TOKEN system
 * setting, so later calls can start from the stored value.
 */
using Dropbox.Api;
using Dropbox.Api.Files;
using Dropbox.Api.FileProperties;
using LanreviaLogHandler;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Networking;
using WeltaTra.Constants;
using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.Utilities;
using WeltaTra.Views.Popups;
using QualaNor;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using static WeltaTra.Core.ActionSingleton;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DocumentData = WeltaTra.Models.DocumentData;

namespace WeltaTra.Services
{
    public class DropboxService
    {
        private string _clientId;
        /// <summary>
        /// Lazy&lt;T&gt; with its default mode builds the single instance once, even under
        /// concurrent first access. Every caller therefore shares the same _clientId.
        /// </summary>
        private static readonly Lazy<DropboxService> _instance = new Lazy<DropboxService>(() => new DropboxService());
        public static DropboxService Instance => _instance.Value;

        /// <summary>
        /// Posts the stored refresh token to the token endpoint and returns the renewed TokenInfo
        /// JSON. It returns an empty string when the request fails, when no access token comes
        /// back, or when any exception is logged.
        /// </summary>
        public async Task<string> GetAccessTokenUsingRefreshToken(string tokenJson)
        {
            string refreshedTokenJson = string.Empty;
            try
            {
                TokenInfo? tokenInfo = JsonConvert.DeserializeObject<TokenInfo>(tokenJson);
                using (var httpClient = new HttpClient())
                {
                    var content = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>(KeyConstants.ParamGrantType, "refresh_token"),
                        new KeyValuePair<string, string>("refresh_token", tokenInfo.RefreshToken ?? string.Empty),
                        new KeyValuePair<string, string>(KeyConstants.ParamClientId, DropboxConstants.DROPBOX_CLIENT_ID),
                        new KeyValuePair<string, string>("client_secret", DropboxConstants.DROPBOX_CLIENT_SECRET)
                    });
                    var response = await httpClient.PostAsync(DropboxConstants.DROPBOX_TOKEN_URL, content);
                    if (response.IsSuccessStatusCode)
                    {
                        JObject tokenResponse = JObject.Parse(await response.Content.ReadAsStringAsync());
                        // The renewed token is kept only when the response carries a non-blank
                        // access token. Otherwise the method returns the empty string it started
                        // with.
                        if (!string.IsNullOrWhiteSpace(tokenResponse["access_token"].ToString()))
                        {
                            // The refresh token is carried over from the input, because only it is
                            // reused. The expiry is computed locally: an expires_in of 3600 read
                            // at 10:00 gives an AccessTokenExpiration of 11:00.
                            tokenInfo = new TokenInfo
                            {
                                AccessToken = (string)tokenResponse["access_token"],
                                RefreshToken = tokenInfo.RefreshToken,
                                AccessTokenExpiration = DateTime.Now.AddSeconds((int)tokenResponse["expires_in"])
                            };
                            tokenJson = JsonConvert.SerializeObject(tokenInfo);
                            refreshedTokenJson = tokenJson;
                            if (string.IsNullOrWhiteSpace(tokenJson))
                            {
                                return string.Empty;
                            }
                            // The renewed JSON is persisted under the same setting key that
                            // CacheDropbox writes, so the next call reads a token that is still
                            // fresh.
                            QualaNor.DatabaseUtility.SetSystemSettings(GeneralSettingType.DROPBOX_ACCESS_TOKEN.ToString(), tokenJson);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
            return refreshedTokenJson;
        }

        /// <summary>
        /// Returns true when a usable access token is available, renewing it first if needed. As a
        /// side effect it sets _clientId, which GetAllFolder, UploadFileAsync and FileExistsAsync
        /// use for their DropboxClient.
        /// </summary>
        public async Task<bool> ValidateAccessToken(string tokenJson)
        {
            try
            {
                TokenInfo? tokenInfo = JsonConvert.DeserializeObject<TokenInfo>(tokenJson);
                if (tokenInfo is null)
                {
                    return false;
                }
                // A missing expiry counts as expired, so such a token is always renewed before
                // use. Renewal writes the new JSON to settings, but the caller's tokenJson string
                // is not changed.
                if (tokenInfo.AccessTokenExpiration is null || DateTime.Now > tokenInfo.AccessTokenExpiration)
                {
                    //get and cache
                    tokenInfo = JsonConvert.DeserializeObject<TokenInfo>(await GetAccessTokenUsingRefreshToken(tokenJson));
                }
                // If renewal produced no token, reading AccessToken here throws. The catch then
                // logs the error and the method returns false.
                _clientId = tokenInfo.AccessToken;
                return (!string.IsNullOrWhiteSpace(_clientId));
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
            return false;
        }

        /// <summary>
        /// Being async void, the caller can't await it and can't observe its completion or
        /// failures. The token is stored only after Dropbox confirms it by returning the account
        /// e-mail.
        /// </summary>
        public async void CacheDropbox(string tokenJson)
        {
            if (string.IsNullOrWhiteSpace(tokenJson))
            {
                return;
            }

            TokenInfo? tokenInfo = JsonConvert.DeserializeObject<TokenInfo>(tokenJson);
            if (tokenInfo is null)
            {
                return;
            }

            string? email = await GetDropboxEmailAsync(tokenInfo.AccessToken ?? string.Empty);

            // The token is saved only when the e-mail lookup produced a non-empty e-mail.
            if (!string.IsNullOrWhiteSpace(email))
            {
                // The notification is marshalled to the main thread because the action updates
                // UI-facing cloud information.
                QualaNor.DatabaseUtility.SetSystemSettings(GeneralSettingType.DROPBOX_ACCESS_TOKEN.ToString(), tokenJson);
                // Notify services platform
                MainThread.BeginInvokeOnMainThread(() => WeltaTra.Core.ActionSingleton.Instance.UpdateCloudInformatonAction(4, email));
            }
        }

        /// <summary>
        /// Calls the account endpoint with the given bearer token and reads the email field. It
        /// returns an empty string on any HTTP or parse error, and null if the response has no
        /// email field.
        /// </summary>
        public async Task<string> GetDropboxEmailAsync(string accessToken)
        {
            string? email = string.Empty;
            try
            {
                var client = new HttpClient();
                var request = new HttpRequestMessage(HttpMethod.Post, DropboxConstants.DROPBOX_GET_EMAIL);
                request.Headers.Add("Authorization", "Bearer " + accessToken);
                var response = await client.SendAsync(request);
                // A non-success status throws here and goes to the catch. The IsSuccessStatusCode
                // check below is therefore always true when reached.
                response.EnsureSuccessStatusCode();
                Console.WriteLine(await response.Content.ReadAsStringAsync());
                if (response.IsSuccessStatusCode)
                {
                    JObject account = JObject.Parse(await response.Content.ReadAsStringAsync());
                    email = account["email"]?.ToString();
                }
            }
            catch (Exception e)
            {
                LogHandler.LogError(e);
            }
            return email;
        }
        
        /// <summary>
        /// Returns the folders directly under the account root. It returns an empty list when the
        /// token can't be validated or when listing fails.
        /// </summary>
        public async Task<List<ASFolder>> GetAllFolder(string tokenJson)
        {
            //verify if the token is valid
            var folders = new List<ASFolder>();
            var valid= await ValidateAccessToken(tokenJson);
            if (valid is not true)
            {
                return folders;
            }
            try
            {
                // _clientId holds the access token set by the ValidateAccessToken call just above.
                using (var client = new DropboxClient(this._clientId))
                {
                    // получаем корневую папку
                    var result = await client.Files.ListFolderAsync(
                        path: string.Empty,
                        recursive: false,
                        includeMediaInfo: false,
                        includeDeleted: false,
                        includeHasExplicitSharedMembers: false,
                        includeMountedFolders: true);

                    foreach (var item in result.Entries)
                    {
                        if (item.IsFolder)
                        {
                            // The folder name serves as its ID too. It is later passed to
                            // UploadFileAsync as dropboxFolder and becomes a root-relative path.
                            folders.Add(new ASFolder()
                            {
                                FolderID = item.Name,
                                FolderName = item.Name
                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
            return folders;
        }

        /// <summary>
        /// Uploads each existing local file into the chosen folder, overwriting any file with the
        /// same name. When a webhook URL is given, each upload is also reported to it. Every
        /// failure path shows the same failure/session-invalid message.
        /// </summary>
        public async Task UploadFileAsync(string tokenJson, List<string> localFilePaths, 
            string dropboxFolder, bool IsPromptOverwrite,string webhookUrl,int pageCount)
        {
            try
            {
                if (Connectivity.Current.NetworkAccess != NetworkAccess.Internet)
                {
                    await WeltaTra.Utilities.UIUtility.ShowMessage(
                        LanguageResourceManager.MSG_INTERNET_CONNECTION, MessageType.Information);
                    return;
                }

                if (await ValidateAccessToken(tokenJson) is not true)
                {
                    // A token that can't be renewed is an invalid session, as a refused upload below.
                    await WeltaTra.Utilities.UIUtility.ShowMessage(
                        LanguageResourceManager.MSG_OP_FAILURE + " " + LanguageResourceManager.MSG_SESSION_INVALID, MessageType.Information);
                    return;
                }
                
                using (var client = new DropboxClient(this._clientId))
                {
                    bool bShowSessionInvalidMessage = false;
                    // An empty folder puts files at the root: "a.pdf" goes to "/a.pdf", while
                    // folder "Scans" gives "/Scans/a.pdf".
                    string DestinationFolder = string.IsNullOrEmpty(dropboxFolder)
                        ? ""
                        : $"/{dropboxFolder}";

                    foreach (var localPath in localFilePaths)
                    {
                        // Missing local files are skipped silently. They don't count as uploads
                        // for the message at the end.
                        if (!File.Exists(localPath))
                        {
                            continue;
                        }
                        
                        // Формируем путь в Dropbox
                        string fileName = Path.GetFileName(localPath);
                        string dropboxPath = $"{DestinationFolder}/{fileName}";

                        // Если требуется предупреждать при перезаписи
                        if (IsPromptOverwrite)
                        {
                            // FileExistsAsync relies on _clientId set by the validation above. It
                            // returns false for a folder at that path.
                            bool fileExists = await FileExistsAsync(dropboxPath);
                            if (fileExists)
                            {
                                string result = await WeltaTra.Utilities.UIUtility.ShowEntryMessage(
                                    LanguageResourceManager.MSG_FILE_NAME_EXISTS, MessageType.PromptFileOverWrite, localPath);
                                // A blank reply keeps the original name, and the upload below
                                // overwrites the existing file. A reply such as "b" for
                                // "/Scans/a.pdf" gives "/Scans/b.pdf", keeping the original
                                // extension.
                                if (!string.IsNullOrWhiteSpace(result))
                                {
                                    string ext = Path.GetExtension(fileName);
                                    // File already exists,Old Version to new version
                                    dropboxPath = dropboxPath.Replace(fileName,$"{result}{ext}");
                                }
                            }
                        }

                        using (var stream = File.OpenRead(localPath))
                        {
                            // Upload file using a stream
                            var uploadedFile = await client.Files.UploadAsync(dropboxPath, WriteMode.Overwrite.Instance, false, null, false, null, false, null, stream);
                            // The flag marks that at least one upload succeeded. It stays false
                            // for an empty list or when every path was missing, and that case
                            // shows the session-invalid message below.
                            bShowSessionInvalidMessage = true;

                            //generate the sharable link
                            var fileLink = await client.Files.GetTemporaryLinkAsync(uploadedFile.PathLower);
                            var fileType=GlobalUtility.GetMimeType(localPath);
                            var fileSize = (long)uploadedFile.Size;
                            if (!string.IsNullOrWhiteSpace(webhookUrl))
                            {
                                DocumentData documentData = new DocumentData
                                {
                                    DocumentId = uploadedFile.Id ?? string.Empty,
                                    FileName = fileName,
                                    FileSize = fileSize,
                                    FileType = fileType ?? string.Empty,
                                    PageCount = pageCount,
                                    StorageProvider = "Dropbox",
                                    FileUrl = fileLink.Link ?? string.Empty,
                                    UserId = Environment.UserName ?? "BeltaDex Scan User",
                                    ScanSource = "AI Scan",
                                };
                                // The webhook post and the usage update run inside the loop. An
                                // exception from either reaches the outer catch and stops the
                                // remaining files.
                                await ZapierService.Instance.SendDocumentData(webhookUrl,documentData);
                                WeltaTra.Core.GlobalSettings.ZohoService.UpdateZapierData(zapierDropboxWebhookUsed: 1);
                            }
                        }
                    }
                    if (!bShowSessionInvalidMessage)
                    {
                        UIUtility.CloseAllOpenPopup();
                        await WeltaTra.Utilities.UIUtility.ShowMessage(
                            LanguageResourceManager.MSG_OP_FAILURE + " " + LanguageResourceManager.MSG_SESSION_INVALID, MessageType.Information);
                    }
                }
            }
            catch (Exception ex)
            {//most possible the token is invalid
                UIUtility.CloseAllOpenPopup();
                await WeltaTra.Utilities.UIUtility.ShowMessage(
                    LanguageResourceManager.MSG_OP_FAILURE + " " + LanguageResourceManager.MSG_SESSION_INVALID, MessageType.Information);
                LogHandler.LogError(ex);
            }
        }

        /// <summary>
        /// Reports whether a file exists at the Dropbox path using the token in _clientId. A path
        /// that can't be found gives false, while other exceptions propagate to the caller.
        /// </summary>
        public async Task<bool> FileExistsAsync(string path)
        {
            try
            {
                using (var client = new DropboxClient(this._clientId))
                {
                    var metadata = await client.Files.GetMetadataAsync(path);
                    // Убедитесь, что это файл, а не папка
                    return metadata.IsFile;
                }
            }
            catch (ApiException<GetMetadataError>)
            {
                return false;
            }
        }
    }
}

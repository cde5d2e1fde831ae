/*
 * Connects the app to a user's Google Drive account, then uploads files to it and lists its
 * folders and files. GetAuthorizationURL builds an OAuth sign-in link with a random state and a
 * PKCE challenge, and ConfigureGoogleDrive shows that link in an embedded browser popup. When the
 * browser reports a redirect with a code and the same state, ProcessAuthorizationCode exchanges
 * the code for tokens and stores them as a serialized GDCredential in system settings. Later calls
 * pass that credential through IsGDCredentialOld, which renews the access token once it is an hour
 * old, before making raw REST calls with it. The state, verifier and popups live in instance
 * fields, so the single Instance ties each opened browser to the handler that receives its
 * response.
 */
using LanreviaLogHandler;
using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.Utilities;
using WeltaTra.ViewModels;
using QualaNor;
using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Maui.Views;
using Google.Apis.Auth;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Auth.OAuth2.Flows;
using Google.Apis.Auth.OAuth2.Responses;
using Google.Apis.Drive.v3;
using Google.Apis.Drive.v3.Data;
using Google.Apis.Http;
using Google.Apis.Services;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Networking;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Web;
using File = Google.Apis.Drive.v3.Data.File;
using Path = System.IO.Path;

namespace WeltaTra.Services
{
    public class GoogleDriveService
    {
        /// <summary>
        /// Lazy creates the one instance on the first read of Instance, and its default mode makes
        /// that first creation thread-safe.
        /// </summary>
        private static readonly Lazy<GoogleDriveService> instance = new Lazy<GoogleDriveService>(() => new GoogleDriveService());
        public static GoogleDriveService Instance => instance.Value;

        /// <summary>
        /// Set by GetAuthorizationURL and cleared after the first redirect that matches it, so the
        /// same state is never accepted twice.
        /// </summary>
        private string OAuthState = string.Empty;

        /// <summary>
        /// The PKCE verifier must survive from GetAuthorizationURL to ProcessAuthorizationCode.
        /// Building a new link replaces it, so a code from an older link would be exchanged with
        /// the newer verifier.
        /// </summary>
        private string PKCECodeURLSafe = string.Empty;

        /// <summary>
        /// The SHA-256 hash of the verifier, encoded by GetURLEncode. Only this challenge goes into
        /// the link, and the verifier itself is sent later in the token request.
        /// </summary>
        private string CodeChallenge = string.Empty;

        /// <summary>
        /// The browser view and the popup that hosts it are shared by sign-in and logout, and each
        /// of them replaces both. The close handlers always act on whichever popup was shown last.
        /// </summary>
        private Views.Popups.PSBrowser PSBPopup;

        private Popup ParentPopup;

        /// <summary>
        /// Returns the full sign-in link, or an empty string if anything throws (the error is
        /// logged). Each call regenerates the state and the verifier as a side effect.
        /// </summary>
        public string GetAuthorizationURL()
        {
            string Location = string.Empty;
            try
            {

                // 32 random bytes encode to 44 base64 characters, before GetURLEncode's
                // replacements.
                OAuthState = GenerateURLSafeString(32);
                string[] Scope = Website.EGDriveScope.ToString().Split('|');
                // Scope entries are separated by '|' in the setting and joined with an encoded
                // space here, so "a|b" becomes "a%20b".
                string Scopes = string.Join("%20", Scope);
                PKCECodeURLSafe = GenerateURLSafeString(32);
                CodeChallenge = GetURLEncode(GetSHA256(PKCECodeURLSafe));
                // The Website entries are added exactly as they are, with no key added, while
                // scope, redirect_uri, state and code_challenge get their keys here.
                string[] Params = new List<string>()
                {
                    Website.DResponseType.ToString(),
                    Website.DClientID.ToString(),
                    $"scope={Scopes}",
                    $"redirect_uri={Website.DRedirectURI.ToString()}",
                    $"state={OAuthState}",
                    $"code_challenge={CodeChallenge}",
                    Website.DCodeChallengeMethod.ToString(),
                    Website.DAccessType.ToString(),

                }.ToArray();
                // The parameters are appended straight after EGAuthLocation, so any separator must
                // already be part of that value.
                Location = Website.EGAuthLocation + string.Join("&", Params);

            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
            return Location;
        }

        /// <summary>
        /// This method is async void, so callers cannot await it, and it catches its own errors.
        /// The popup cannot be dismissed by tapping outside it, so it stays open until the close
        /// button or ConfigureGoogleDriveReceived closes it.
        /// </summary>
        public async void ConfigureGoogleDrive()
        {
            try
            {
                // Calling GetAuthorizationURL here gives every opening of the popup a fresh state
                // and a fresh verifier.
                PSBPopup = new Views.Popups.PSBrowser(GetAuthorizationURL());
                // A new browser is created for each sign-in, so the handler is attached only to
                // this browser. The handler treats the event's sender as the Uri that was reached.
                PSBPopup.ResponseReceived += ConfigureGoogleDriveReceived;
                Button closeBtn = new Button()
                {
                    ImageSource = "delete.png",
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Start,
                    TextColor = Colors.Black,
                    Background = Colors.Transparent,
                    BorderColor = Colors.Transparent,
                };
                // The close button only closes the popup, and no tokens are stored in that case.
                // It is wired before ParentPopup is assigned, but it can only be clicked once the
                // popup is shown.
                closeBtn.Clicked += CloseApp;
                StackLayout stack = new StackLayout();
                stack.Children.Add(closeBtn);
                stack.Children.Add(PSBPopup);
                Border border = new Border()
                {
                    Stroke = Colors.Black,
                    Background = Colors.White,
                    StrokeThickness = 1,
                    StrokeShape = new RoundRectangle()
                    {
                        CornerRadius = 00,
                    },
                    Content = stack,
                    Padding = 00,
                };
                ParentPopup = new Popup
                {
                    WidthRequest = 600,
                    HeightRequest = 500,
                    BackgroundColor = Colors.Transparent,
                    CanBeDismissedByTappingOutsideOfPopup=false,
                    Content = border,
                    Padding=00
                };
                await App.MainPage.ShowPopupAsync(ParentPopup, new PopupOptions { Shape = null }, default);
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }
        /// <summary>
        /// Senders that are not a Uri are ignored. The "code" test is a substring check on the
        /// whole URI, and the real checks are the parsed code value and the state comparison below.
        /// </summary>
        public void ConfigureGoogleDriveReceived(object? sender, EventArgs e)
        {
            try
            {
                Uri? uri= sender as Uri;
                if (uri != null && uri.ToString().Contains("code"))
                {
                    var query = HttpUtility.ParseQueryString(uri.Query);
                    // If the query has a "code" substring but no code key, GetValues returns null
                    // and FirstOrDefault throws. The catch below then logs the error and skips the
                    // close.
                    string code = query.GetValues("code").FirstOrDefault();
                    string? state = query.Get("state");
                    // The state must match exactly (ordinal comparison), and a stored state must
                    // exist. A redirect that arrives after the state was used, or before any link
                    // was built, is not exchanged.
                    if (!string.IsNullOrWhiteSpace(code)
                        && !string.IsNullOrEmpty(OAuthState)
                        && string.Equals(state, OAuthState, StringComparison.Ordinal))
                    {
                        // The state is cleared before the exchange starts, so a repeated event for
                        // the same redirect cannot trigger a second exchange.
                        OAuthState = string.Empty;
                        // This call is not awaited, so the popup closes while the token exchange
                        // runs on. ProcessAuthorizationCode logs its own errors.
                        ProcessAuthorizationCode(code);
                    }
                    // The popup closes after any URI containing "code", whether or not the state
                    // matched. The check is on PSBPopup, but both fields are set together in
                    // ConfigureGoogleDrive.
                    if(PSBPopup!=null)
                        ParentPopup.CloseAsync();
                }
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }
        private void CloseApp(object a, EventArgs b)
        {
            ParentPopup.CloseAsync();
        }

        /// <summary>
        /// This is the logout browser's response handler. It waits two seconds after the browser
        /// reports a response, then closes the popup if one exists.
        /// </summary>
        private async void ClosePopup(object a, EventArgs b)
        {
            try
            {
                await Task.Delay(2000);
                ParentPopup?.CloseAsync();
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }
        /// <summary>
        /// Exchanges an authorization code using the verifier kept from GetAuthorizationURL. If
        /// PostString fails it returns an empty string, which makes JObject.Parse throw into the
        /// catch. Nothing is stored, and no message is shown, unless the response holds a refresh
        /// token.
        /// </summary>
        public async Task ProcessAuthorizationCode(string authCode)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(authCode))
                {
                    List<string> Params = new List<string>()
                    {
                        Website.DRefreshToken.ToString() + authCode,
                        Website.DClientID.ToString(),
                        $"code_verifier={PKCECodeURLSafe}",
                        Website.DGrantType.ToString(),
                        $"redirect_uri={Website.DRedirectURI.ToString()}",
                        Website.DTokenType.ToString(),

                    };
                    JObject tokens = JObject.Parse(PostString(Website.EGOAuthTokenURL.ToString(), Params));

                    var tokenToken = tokens.SelectToken(Website.TOAccessToken.ToString());
                    var refreshTokenToken = tokens.SelectToken(Website.TORefreshToken.ToString());
                    if (refreshTokenToken != null)
                    {
                        PSGDriveCredential = new GDCredential()
                        {
                            AccessToken = tokenToken.ToString(),
                            RefreshToken = refreshTokenToken.ToString(),
                            Issued = System.DateTime.Now.AddMinutes(5).ToString(CultureInfo.InvariantCulture),
                        };

                        string serializedJson = JsonConvert.SerializeObject(PSGDriveCredential);
                        // The email is fetched before anything is saved. A failed status gives a
                        // null email and the credential is still saved, but a thrown network error
                        // skips both the save and the update.
                        string email = await GetEmailFromAccessTokenAsync(PSGDriveCredential.AccessToken);

                        DatabaseUtility.SetSystemSettings(Website.SGDriveCredentials, serializedJson);
                        // RenewToken makes the same call with 2, but passes an empty string
                        // instead of an email.
                        ActionSingleton.Instance.UpdateCloudInformatonAction(2, email);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }

        /// <summary>
        /// Sends a form POST and returns the body of the response. The entries are joined with
        /// '&amp;' and are not encoded, so callers must pass values that are already encoded. A
        /// blank URL, a thrown error or an error status (which makes WebRequest.GetResponse throw a
        /// WebException) all give an empty string after logging.
        /// </summary>
        private string PostString(string URL, List<string> Params)
        {
            string response = string.Empty;
            try
            {
                if (string.IsNullOrWhiteSpace(URL))
                {
                    return response;
                }
                var request = System.Net.WebRequest.Create(URL);

                var postData = string.Join("&", Params.ToArray());
                var data = Encoding.UTF8.GetBytes(postData);


                request.Method = Website.WMPost.ToString();
                request.ContentType = Website.WMBAppURL.ToString();
                // ContentLength is the UTF-8 byte count, not the character count, and the body is
                // written before GetResponse sends the request.
                request.ContentLength = data.Length;


                request.GetRequestStream().Write(data, 0, data.Length);

                var res = request.GetResponse();
                var stream2 = res.GetResponseStream();
                var reader = new StreamReader(stream2);
                response = reader.ReadToEnd();
                reader.Close();
                stream2.Close();
                res.Close();
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
            return response;
        }

        /// <summary>
        /// Returns true when the credential may be used: either it was issued less than an hour
        /// ago, or it was renewed just now. For example, Issued 30 minutes ago returns true with no
        /// network call, while 61 minutes ago calls RenewToken. A null credential, a renewal
        /// failure or an unparseable Issued value returns false.
        /// </summary>
        internal bool IsGDCredentialOld(GDCredential PSGDCredential)
        {
            bool Return = false;
            try
            {
                if (PSGDCredential.Issued != null)
                {
                    // Issued goes through the DRegDate replacement first and is then parsed with
                    // the invariant culture. It is compared with local DateTime.Now, which matches
                    // how Issued is written.
                    DateTime Issued = DateTime.Parse(PSGDCredential.Issued.Replace(Website.DRegDate, Website.DRegReplace), CultureInfo.InvariantCulture);
                    TimeSpan ts = DateTime.Now - Issued;
                    if (ts.TotalHours >= 1)
                        Return = RenewToken(PSGDCredential);
                    else
                        Return = true;
                }
                else
                    Return = RenewToken(PSGDCredential);
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
                Return = false;
            }
            return Return;
        }

        /// <summary>
        /// Uses the refresh token to get a new access token. On success it updates AccessToken and
        /// Issued on the caller's own object, so callers holding the credential see the new token.
        /// It then saves the credential and keeps the existing refresh token. An empty or
        /// unparseable reply, or one without an access token, returns false.
        /// </summary>
        private bool RenewToken(GDCredential PSGDCredential)
        {
            bool Return = false;
            try
            {

                List<string> Params = new List<string>()
                {
                    Website.PGDClientID.ToString(),
                    Website.PARTGrantType.ToString(),
                    $"refresh_token={PSGDCredential.RefreshToken}",
                    Website.PGDTokenType.ToString()

                }.ToArray().ToList();
                string resp = PostString(Website.EGOAuthTokenURL.ToString(), Params);
                JObject tokens = JObject.Parse(resp);

                var tokenToken = tokens.SelectToken(Website.TOAccessToken.ToString())?.ToString();
                if (!string.IsNullOrWhiteSpace(tokenToken))
                {
                    PSGDCredential.AccessToken = tokenToken;
                    // Unlike the first exchange, this stores the current time with no five-minute
                    // offset.
                    PSGDCredential.Issued = System.DateTime.Now.ToString(CultureInfo.InvariantCulture);
                    string strdGDSettings = JsonConvert.SerializeObject(PSGDCredential);

                    DatabaseUtility.SetSystemSettings(Website.SGDriveCredentials, strdGDSettings);
                    ActionSingleton.Instance.UpdateCloudInformatonAction(2, string.Empty);
                    Return = true;
                }
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
            return Return;
        }

        /// <summary>
        /// Returns the parsed date, or default(DateTime) (the year 1) when the string is blank or
        /// cannot be parsed, and logs the error. Unlike IsGDCredentialOld, it parses without the
        /// DRegDate replacement.
        /// </summary>
        private DateTime GetDateTimeFromString(string strDate)
        {
            DateTime? ReturnValue = null;
            try
            {

                if (!string.IsNullOrWhiteSpace(strDate))
                {
                    try
                    {
                        ReturnValue = DateTime.Parse(strDate, CultureInfo.InvariantCulture);
                    }
                    catch (FormatException ex)
                    {
                        LogHandler.LogError(ex);
                    }
                    catch (ArgumentNullException ex)
                    {
                        LogHandler.LogError(ex);
                    }
                }
                if (ReturnValue != null)
                {
                    return ReturnValue ?? new DateTime();
                }
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
            return ReturnValue ?? new DateTime();
        }

        /// <summary>
        /// The string is read as ASCII, so any non-ASCII character becomes '?' before hashing. The
        /// result is always 32 bytes.
        /// </summary>
        public byte[] GetSHA256(string inputStirng)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(inputStirng);
            SHA256Managed sHA256ManagedString = new SHA256Managed();
            return sHA256ManagedString.ComputeHash(bytes);
        }

        /// <summary>
        /// Fills the given number of bytes from a cryptographic random generator. For n bytes the
        /// result has 4·ceil(n/3) base64 characters, before GetURLEncode's replacements.
        /// </summary>
        private string GenerateURLSafeString(uint length)
        {
            var RNGProvider = new RNGCryptoServiceProvider();
            byte[] creds = new byte[length];
            RNGProvider.GetBytes(creds);
            return GetURLEncode(creds);
        }

        /// <summary>
        /// Applies three replacements from DBaseSymbols to the base64 text: index 0 becomes index
        /// 1, index 2 becomes index 3, and index 4 is removed. DBaseSymbols therefore needs at
        /// least five entries.
        /// </summary>
        private string GetURLEncode(byte[] arguments)
        {
            return Convert.ToBase64String(arguments).Replace(Website.DBaseSymbols[0], Website.DBaseSymbols[1]).Replace(Website.DBaseSymbols[2], Website.DBaseSymbols[3]).Replace(Website.DBaseSymbols[4], string.Empty);
        }

        /// <summary>
        /// Returns null for a null credential or on any error. The credential goes through
        /// GetUserCredential, which may renew the token and save it first.
        /// </summary>
        public DriveService? GetGoogleApiDriveService(GDCredential credential, string ApplicationName = null)
        {
            try
            {
                if (credential == null)
                {
                    return null;
                }
                return new DriveService(new BaseClientService.Initializer
                {
                    HttpClientInitializer = GetUserCredential(credential),
                    ApplicationName = ApplicationName,
                });
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
            return null;
        }

        /// <summary>
        /// This runs IsGDCredentialOld again, which is a local check within the hour but can renew
        /// the token and save it. If the check fails, the token response stays null, yet a
        /// UserCredential is still built and returned.
        /// </summary>
        private UserCredential? GetUserCredential(GDCredential credential)
        {
            UserCredential? UserCredential = null;
            try
            {
                TokenResponse TokenResponse = null;
                string[] Scope = Website.PTGDDefaultScope.ToString().Split('|');
                string Scopes = string.Join(Website.PTSplitSymbols, Scope);

                if (IsGDCredentialOld(credential))
                {
                    TokenResponse = new TokenResponse()
                    {
                        AccessToken = credential.AccessToken,
                        RefreshToken = credential.RefreshToken,
                        Scope = Scopes,
                        TokenType = Website.DBTBearer,
                        IssuedUtc = GetDateTimeFromString(credential.Issued).ToUniversalTime(),
                    };
                }
                // The client secrets are read from a JSON stream built by
                // GenerateStreamFromString. If GDClientSecret is blank, that stream is null.
                UserCredential = new UserCredential(new AuthorizationCodeFlow(new AuthorizationCodeFlow.Initializer(Website.DGDISAccounts, Website.EGoogleTokenURL)
                {
                    ClientSecretsStream = GenerateStreamFromString(Website.PGDTokenType, Website.GDClientSecret)
                }), Website.DGDUCUser, TokenResponse);
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
            return UserCredential;
        }

        /// <summary>
        /// Builds a small JSON text from fixed Website pieces around "strFirst": strSecond, without
        /// escaping strSecond. A blank strSecond returns null.
        /// </summary>
        private Stream? GenerateStreamFromString(string strFirst, string strSecond)
        {
            MemoryStream stream = null;
            try
            {
                if (string.IsNullOrWhiteSpace(strSecond))
                {
                    return null;
                }
                StringBuilder builder = new StringBuilder();

                builder.Append(Website.DSGJSONStart);
                builder.Append($"\"{strFirst}\":");
                builder.Append(Website.DSGJSONQuote);
                builder.Append(strSecond);
                builder.Append(Website.DSGJSONEnd);
                builder.Append(Website.DSGJSONLastKey);
                stream = new MemoryStream();
                // The writer is flushed but not disposed, because disposing a StreamWriter also
                // closes the MemoryStream under it. Position is reset to 0 so the reader starts at
                // the beginning.
                var writer = new StreamWriter(stream);
                writer.Write(builder.ToString());
                writer.Flush();
                stream.Position = 0;
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
            return stream;
        }

        /// <summary>
        /// The checks run in order: no network shows a message, a null credential returns silently,
        /// and a failed renewal hides the loader and shows the session message. Each of these
        /// returns an empty string. After that, the method may prompt about a duplicate name,
        /// uploads the file, optionally posts to the webhook, and returns the new file's Drive id.
        /// </summary>
        public async Task<string> AuthorizeAndUpload(GDCredential credential, string filePath, string mimeType, string folderId,bool IsPromptOverwrite,string webhook,int pageCount,string? applicationName = null)
        {
            string strResponse = string.Empty;
            if (Connectivity.NetworkAccess == NetworkAccess.None)
            {
                await UIUtility.ShowMessage(LanguageResourceManager.MSG_INTERNET_CONNECTION, MessageType.Information);
                return string.Empty;
            }
            if (credential == null)
            {
                return string.Empty;
            }
            if (!IsGDCredentialOld(credential))
            {
                UIUtility.HideLoader();
                await UIUtility.ShowMessage(Constant.MESSAGE_GOOGLE_DRIVE_SESSION_INVALID + LanguageResourceManager.MSG_SESSION_INVALID, MessageType.Information);
                return string.Empty;
            }

            string selectedFileName = Path.GetFileName(filePath);
            var service = GetGoogleApiDriveService(credential,applicationName);
            if (service != null)
            {
                // By default the name is uploaded without its extension, so "scan.pdf" appears in
                // Drive as "scan". CheckIfFileExists compares against that form, so a second
                // upload of scan.pdf triggers the prompt.
                string filename = Path.GetFileNameWithoutExtension(filePath);
                if (IsPromptOverwrite)
                {
                    var response = await CheckIfFileExists(credential.AccessToken, selectedFileName, folderId);
                    if (response)
                    {
                        // A blank answer keeps the original name, and the upload then goes ahead
                        // alongside the existing file. Any other answer is used as-is as the new
                        // name.
                        string strResult = await UIUtility.ShowEntryMessage(LanguageResourceManager.MSG_FILE_NAME_EXISTS, MessageType.PromptFileOverWrite,filePath);
                        if (!string.IsNullOrWhiteSpace(strResult))
                        {
                            filename = strResult;
                        }
                    }
                }
                // The upload uses credential.AccessToken, and the earlier checks may have renewed
                // that token in place.
                var result = await AddFileInGoogleDrive(service, filePath, filename, mimeType, folderId,credential.AccessToken);
                File file = result;
                // The webhook is posted only for a successful upload and a non-blank webhook. The
                // file link is the two GoogleDriveConstants values with the file id between them.
                if (file != null && !string.IsNullOrWhiteSpace(webhook))
                {
                    DocumentData documentData = new DocumentData()
                    {
                        DocumentId = file.Id,
                        FileName = file.Name,
                        FileSize = file.Size,
                        FileType = file.MimeType,
                        PageCount = pageCount,
                        StorageProvider = "Google Drive",
                        UserId = Environment.UserName ?? "Default",
                        FileUrl= GoogleDriveConstants.GOOGLE_DRIVE_FILE_URL + file.Id + GoogleDriveConstants.GOOGLE_DRIVE_VIEWS,
                        ScanSource = "AI Scan"
                    };
                    await ZapierService.Instance.SendDocumentData(webhook, documentData);
                    GlobalSettings.ZohoService.UpdateZapierData(1,0,0,0,0,0);

                }
                if (file?.Id == null)
                {
                    strResponse = string.Empty;
                    // A refused (or failed) upload: the account has to be connected again.
                    await UIUtility.ShowMessage(Constant.MESSAGE_GOOGLE_DRIVE_SESSION_INVALID + LanguageResourceManager.MSG_SESSION_INVALID, MessageType.Information);
                }
                else
                {
                    // The Drive file id is the method's success result, and an empty string means
                    // nothing was uploaded.
                    strResponse = file.Id;

                }

            }

            return strResponse;
        }

        /// <summary>
        /// Uploads in a single multipart POST with a bearer token. The first part holds the
        /// metadata JSON, and the second holds the whole file read into memory. A blank folderId
        /// puts the file in the Drive root. It returns null after logging on a failed status, a
        /// missing file or a network error.
        /// </summary>
        public async Task<File?> AddFileInGoogleDrive(DriveService? service, string? filePath, string fileName, string mimeType, string folderId,string accessToken="")
        {
            try
            {
                using var client = new HttpClient();

                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);

                var metadata = new File
                {
                    Name = fileName,
                    MimeType = mimeType,
                    Parents = new List<string> { string.IsNullOrWhiteSpace(folderId) ? "root" : folderId }
                };

                var content = new StringContent(JsonConvert.SerializeObject(metadata), Encoding.UTF8, "application/json");

                var fileBytes = System.IO.File.ReadAllBytes(filePath);
                var fileContent = new ByteArrayContent(fileBytes);
                fileContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(mimeType);

                var multipartContent = new MultipartFormDataContent
            {
                { content, "metadata" },
                { fileContent, "file" }
            };


                var response = await client.PostAsync("https://www.googleapis.com/upload/drive/v3/files?uploadType=multipart", multipartContent);

                if (response.IsSuccessStatusCode)
                {
                    var json = await response.Content.ReadAsStringAsync();
                    var file = JsonConvert.DeserializeObject<File>(json);
                    var thumbnailLink= $"https://drive.google.com/thumbnail?id={file.Id}";
                    LanreviaLogHandler.LogHandler.LogInfo("Thumbnail Link= " +thumbnailLink);
                    // Returns a new File holding only the id, name, MIME type, size and a
                    // thumbnail link built from the id.
                    return new File { Id= file.Id, ThumbnailLink= thumbnailLink, Name=file.Name,MimeType=file.MimeType,Size=file.Size};


                }
                else
                {
                    var errorContent = await response.Content.ReadAsStringAsync();
                    LogHandler.LogInfo("Error Uploading" + response.ReasonPhrase);


                }
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
            return null;
        }
        /// <summary>
        /// Shows the logout location in a new browser popup with no close button, and this popup
        /// keeps the toolkit's default dismissal setting. ClosePopup closes it two seconds after
        /// the browser reports a response. The stored credential is not touched here.
        /// </summary>
        public async Task LogoutGoogleDrive()
        {
            try
            {
                PSBPopup = new Views.Popups.PSBrowser(Website.EGDriveLogout.ToString());
                PSBPopup.ResponseReceived += ClosePopup;

                StackLayout stack = new StackLayout();
                stack.Children.Add(PSBPopup);
                Border border = new Border()
                {
                    Stroke = Colors.Black,
                    Background = Colors.White,
                    StrokeThickness = 1,
                    StrokeShape = new RoundRectangle()
                    {
                        CornerRadius = 00,
                    },
                    Content = stack,
                    Padding = 00,
                };


                #region "Chnages"
                ParentPopup = new Popup
                {
                    Content = border
                };
                await App.MainPage.ShowPopupAsync(ParentPopup, new PopupOptions { Shape = null }, default);
                #endregion


            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }

        }

        /// <summary>
        /// Returns the top-level folders of the Drive, or an empty list when offline, when the
        /// credential is null, or when renewal fails. None of these cases shows a message.
        /// </summary>
        public async Task<List<ASFolder>> GetAllFolderFromDrive(GDCredential gdCredential)
        {

            if (Connectivity.NetworkAccess == NetworkAccess.None)
            {
                return new List<ASFolder>();
            }
            try
            {

                if (!IsGDCredentialOld(gdCredential))
                {
                    return new List<ASFolder>();
                }

                return await GetGoogleDriveResults(gdCredential.AccessToken);
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
                return new List<ASFolder>();

            }


        }
        /// <summary>
        /// Set by ProcessAuthorizationCode. The other methods take the credential as a parameter
        /// instead of reading this field.
        /// </summary>
        private GDCredential PSGDriveCredential = null;

        /// <summary>
        /// Returns null on a failed status or when the reply has no email. Network errors are not
        /// caught here and propagate to the caller.
        /// </summary>
        public async Task<string> GetEmailFromAccessTokenAsync(string accessToken)
        {
            using var httpClient = new HttpClient();
            httpClient.DefaultRequestHeaders.Add("Authorization", "Bearer " + accessToken); // Add the access token to the request header

            var response = await httpClient.GetAsync("https://www.googleapis.com/oauth2/v1/userinfo?alt=json"); // Send the request to retrieve user info
            if (!response.IsSuccessStatusCode)
            {
                LanreviaLogHandler.LogHandler.LogInfo("Error fetching email from access token");
                return null;
            }

            var jsonResult = await response.Content.ReadAsStringAsync();
            var json = JObject.Parse(jsonResult);
            var email = json["email"]?.ToString(); // Extract the email from the JSON response

            return email;
        }
        /// <summary>
        /// Lists non-trashed folders whose parent is root, newest modified first. Any error,
        /// including a failed status from EnsureSuccessStatusCode, gives an empty list.
        /// </summary>
        private async Task<List<ASFolder>> GetGoogleDriveResults(string AccessToken)
        {
            try
            {
                string url = "https://www.googleapis.com/drive/v3/files" + "?q=mimeType='application/vnd.google-apps.folder'+and+'root'+in+parents+and+trashed=false&orderBy=modifiedTime desc";

                using (HttpClient httpClient = new HttpClient())
                {
                    httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", AccessToken);

                    HttpResponseMessage response = await httpClient.GetAsync(url);
                    response.EnsureSuccessStatusCode();

                    string content = await response.Content.ReadAsStringAsync();
                    GoogleDriveFileListResponse? response1 = JsonConvert.DeserializeObject<GoogleDriveFileListResponse>(content);
                    // Each Drive entry maps to an ASFolder by id and name. A null reply or a null
                    // file list gives an empty list.
                    return response1?.Files?.Select(x => new ASFolder() { FolderID = x.Id, FolderName = x.Name })?.ToList() ?? new List<ASFolder>();
                    
                }
            }
            catch(Exception ex)
            {
                LanreviaLogHandler.LogHandler.LogError(ex);
                return new List<ASFolder>();
            }
        }
        /// <summary>
        /// Matches, in the upload's folder, on the name without its extension and returns true on the first match. A lookup
        /// error is logged and treated as "no duplicate".
        /// </summary>
        public async Task<bool> CheckIfFileExists(string accesstoken, string fileName, string folderId)
        {
            try
            {
                var files = await GetDriveFilesAsync(accesstoken, folderId);
                // The == comparison is ordinal and case-sensitive, so "Scan.pdf" does not match a
                // Drive entry named "scan".
                var allfile = files.Where(f => f.name == Path.GetFileNameWithoutExtension(fileName)).ToList();
                if (allfile.Count > 0)
                {
                    return true;
                }
            }
            catch(Exception ex)
            {
                LanreviaLogHandler.LogHandler.LogInfo("GetDriveFilesAsync -" + ex.Message);
            
            }
            return false;
        }

        /// <summary>
        /// Lists non-trashed files of every kind, newest modified first; with a folder, only that
        /// folder's (a blank one is the Drive root, as for the upload). A failed status throws
        /// from EnsureSuccessStatusCode.
        /// </summary>
        public async Task<List<DriveFile>> GetDriveFilesAsync(string accessToken, string folderId = null)
        {
            // A null folderId adds no parent filter, so the whole Drive is listed. An empty or
            // whitespace folderId filters to root. For example, "abc" gives
            // q='abc'+in+parents+and+trashed=false.
            string parents = folderId == null ? string.Empty : $"'{(string.IsNullOrWhiteSpace(folderId) ? "root" : folderId)}'+in+parents+and+";
            string url = "https://www.googleapis.com/drive/v3/files" + $"?q={parents}trashed=false&orderBy=modifiedTime desc";

            using (HttpClient httpClient = new HttpClient())
            {
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);

                HttpResponseMessage response = await httpClient.GetAsync(url);
                response.EnsureSuccessStatusCode();

                string content = await response.Content.ReadAsStringAsync();
                // This uses System.Text.Json, which matches property names case-sensitively by
                // default, so DriveFileList and DriveFile keep the lowercase JSON names.
                var result = System.Text.Json.JsonSerializer.Deserialize<DriveFileList>(content);
                return result?.files ?? new List<DriveFile>();
            }
        }

    }
}

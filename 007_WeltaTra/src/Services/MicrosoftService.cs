/*
 * Connects the app to a Microsoft account and uses Microsoft Graph to read contact categories and
 * create contacts. ConfigureMicrosoft shows a popup that hosts a browser on the login service
 * page. When that browser reports a URI carrying a code, the handler trades it for tokens in
 * GetMicrosoftToken, which stores the serialized TokenInfo as a system setting and reports the
 * account email. The Graph methods take that stored token JSON and first pass it through
 * MicrosoftTokenAsync, which refreshes it when expired and leaves the usable access token in
 * microsoftLoginToken for the request that follows. Login and logout share the popup and browser
 * fields, so only the most recently opened popup is tracked.
 */
using LanreviaLogHandler;
using WeltaTra.Constants;
using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.Utilities;
using WeltaTra.Views.Popups;
using QualaNor;
using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Networking;
using Newtonsoft.Json;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Web;

namespace WeltaTra.Services
{
    /// <summary>
    /// Microsoft Outlook, Office365 service with Microsoft Graph
    /// </summary>
    public class MicrosoftService
    {
        #region Private Variables

        /// <summary>
        /// Browser control shown inside the popup; a new instance is created by each login or
        /// logout call and replaces the previous one.
        /// </summary>
        PSBrowser microsoftLoginPopup;
        /// <summary>
        /// Access token from the most recent MicrosoftTokenAsync check; the Graph methods read it
        /// right after that check succeeds, so it is only meaningful once a check has run.
        /// </summary>
        string microsoftLoginToken;
        /// <summary>
        /// Joined with spaces into the login URL, giving "offline_access User.Read
        /// Contacts.ReadWrite"; offline_access is the standard OAuth scope that asks for a refresh
        /// token, which GetMicrosoftAuthTokenAsync later depends on.
        /// </summary>
        string[] microsoftScopes = new string[] { "offline_access", "User.Read", "Contacts.ReadWrite" };
        /// <summary>
        /// The popup currently on screen; the code handler, the signed-out handler and the close
        /// button all close whatever this field holds at that moment.
        /// </summary>
        Popup microsoftLoginPopper;
        /// <summary>
        /// Lazy builds the single instance on first access to Instance, and by default only one
        /// thread runs the factory.
        /// </summary>
        private static readonly Lazy<MicrosoftService> instance = new Lazy<MicrosoftService>(() => new MicrosoftService());

        #endregion

        #region Public Properties

        /// <summary>
        /// Singleton instance property
        /// </summary>
        public static MicrosoftService Instance => instance.Value;

        /// <summary>
        /// Auto backup setting state update action
        /// </summary>
        public Action<bool> UpdateAutoBackupSettingState;

        /// <summary>
        /// Whether service backup in progress
        /// </summary>
        public bool IsBackupIsProgress;

        #endregion

        #region Configure Backup

        /// <summary>
        /// Configure microsoft account
        /// </summary>
        public async Task ConfigureMicrosoft()
        {
            // Any failure while building or showing the popup is logged and swallowed, so the
            // caller gets no signal that login did not start.
            try
            {
                string scopesStr = string.Join(" ", microsoftScopes);
                microsoftLoginPopup = new PSBrowser($"http://login.example:8001/login-service/social/login/microsoft?scope={scopesStr}");
                Button btnClose = new Button
                {
                    ImageSource = "close2.png",
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Start,
                    TextColor = Colors.Black,
                    Background = Colors.Transparent,
                    BorderColor = Colors.Transparent
                };
                // The close button is added before the browser, so it sits above the login page in
                // the stack.
                StackLayout popupContent = new StackLayout();
                Border borderPop = new Border
                {
                    Stroke = Colors.Black,
                    StrokeThickness = 1,
                    Background = Colors.White,
                    StrokeShape = new RoundRectangle
                    {
                        CornerRadius = new CornerRadius(0)
                    },
                    Content = popupContent,
                    Padding = new Thickness(0)
                };
                popupContent.Children.Add(btnClose);
                // The handler is attached before the popup is shown, so redirects that happen as
                // soon as the page loads are still seen.
                microsoftLoginPopup.ResponseReceived += mspBrowser_ResponseReceived;
                // Tapping outside cannot dismiss it, so it closes only through the close button or
                // after a code has been exchanged.
                microsoftLoginPopper = new Popup
                {
                    WidthRequest = 600,
                    HeightRequest = 500,
                    BackgroundColor = Colors.Transparent,
                    CanBeDismissedByTappingOutsideOfPopup = false,
                    Content = borderPop
                };
                btnClose.Clicked += btnClose_Click;
                popupContent.Children.Add(microsoftLoginPopup);
                await App.MainPage.ShowPopupAsync(microsoftLoginPopper,
                        new PopupOptions
                        {
                            Shape = null,
                        });
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }

        /// <summary>
        /// Login page navigation handler
        /// </summary>
        private async void mspBrowser_ResponseReceived(object sender, EventArgs e)
        {
            // Because this is async void, exceptions cannot reach the browser that raised the
            // event, so everything is caught and logged here.
            try
            {
                // The browser passes the navigated Uri as the sender; any other sender is ignored.
                if (sender is Uri uri)
                {
                    // A quick text check on the whole URL, then the real value is read from the
                    // query, e.g. "?code=abc&state=x" yields "abc".
                    if (uri.ToString().Contains("code="))
                    {
                        string code = HttpUtility.ParseQueryString(uri.Query).GetValues("code").FirstOrDefault();
                        // With a blank code the popup stays open, so the user can keep using the
                        // login page or close it manually.
                        if (string.IsNullOrWhiteSpace(code))
                        {
                            return;
                        }
                        // The exchange finishes before the popup closes; GetMicrosoftToken handles
                        // its own errors, so the popup closes even when the exchange failed.
                        await GetMicrosoftToken(code);
                        if (microsoftLoginPopper is not null)
                        {
                            microsoftLoginPopper.CloseAsync();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }

        /// <summary>
        /// Obtains the microsoft auth.
        /// </summary>
        /// <param name="code">Code.</param>
        private async Task GetMicrosoftToken(string code)
        {
            try
            {
                using HttpClient client = new HttpClient();
                // Posts to the login service's token endpoint using the authorization_code grant,
                // sending the code received by the browser.
                HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, "http://login.example:8001/login-service/social/login/microsoft/token");
                FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("app_id", "<APP_ID>"),
                    new KeyValuePair<string, string>("secret", "<APP_SECRET>"),
                    new KeyValuePair<string, string>("<PARAM_NAME>", "<PARAM_VALUE>"),
                    new KeyValuePair<string, string>("code", code),
                    new KeyValuePair<string, string>("grant_type", "authorization_code")
                });
                request.Content = content;
                var response = await client.SendAsync(request);
                // On a non-success status nothing is stored and nobody is notified, so the account
                // simply stays unconfigured.
                if (response.IsSuccessStatusCode)
                {
                    string jsonString = await response.Content.ReadAsStringAsync();
                    // expires_in is read in seconds and added to local time, e.g. 3600 gives an
                    // expiration one hour after this moment; MicrosoftTokenAsync compares against
                    // DateTime.Now in the same way.
                    var results = JsonConvert.DeserializeObject<dynamic>(jsonString);
                    TokenInfo tokenInfo = new TokenInfo
                    {
                        AccessToken = results.access_token,
                        RefreshToken = results.refresh_token,
                        AccessTokenExpiration = DateTime.Now.AddSeconds((int)results.expires_in)
                    };
                    string tokenJson = JsonConvert.SerializeObject(tokenInfo);
                    // The email is looked up before storing; if that lookup fails it returns an
                    // empty string, and the token is still saved and reported with that empty
                    // email.
                    string email = await GetUserEmailAsync(tokenInfo.AccessToken);
                    // This stored JSON is what callers later pass back as tokenJson to the Graph
                    // methods.
                    DatabaseUtility.SetSystemSettings(SettingsConstants.MicrosoftServiceToken, tokenJson);
                    ActionSingleton.Instance.UpdateCloudInformatonAction(MyAccountModel.CloudServiceType.Microsoft, email);
                }
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }

        /// <summary>
        /// Calls microsoft accounts api to get the email address of the user
        /// </summary>
        /// <returns>The user email async.</returns>
        public async Task<string> GetUserEmailAsync(string accessToken)
        {
            try
            {
                using var client = new HttpClient();
                // Graph's /me endpoint returns the signed-in user's profile.
                string url = "https://graph.microsoft.com/v1.0/me";
                using var request = new HttpRequestMessage(HttpMethod.Get, url);
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
                using HttpResponseMessage response = await client.SendAsync(request);
                // A non-success status throws here and ends in the catch below, which returns an
                // empty string.
                response.EnsureSuccessStatusCode();
                var json = await response.Content.ReadAsStringAsync();
                using JsonDocument doc = JsonDocument.Parse(json);
                var root = doc.RootElement;
                // mail can be null, so userPrincipalName is used as a fallback; if either property
                // is missing, GetProperty throws and the result is an empty string.
                string email = root.GetProperty("mail").GetString() ?? root.GetProperty("userPrincipalName").GetString();
                // Whitespace-only results are returned as an empty string, the same value the
                // error path gives.
                if (string.IsNullOrWhiteSpace(email))
                {
                    return string.Empty;
                }
                return email;
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
                return string.Empty;
            }
        }

        #endregion

        #region Graph API

        /// <summary>
        /// Gets the contact categories from microsoft graph api
        /// </summary>
        /// <param name="tokenJson">Token json.</param>
        /// <returns>The contact categories async.</returns>
        public async Task<List<ASFolder>> GetContactCategoriesAsync(string tokenJson)
        {
            // Created up front and returned on every path, so callers get an empty list rather
            // than null when offline, unauthorized or failing.
            List<ASFolder> categories = new List<ASFolder>();
            try
            {
                // Offline returns an empty list without telling the user, unlike AddContactAsync,
                // which shows a message.
                bool networkStatus = Connectivity.NetworkAccess == NetworkAccess.Internet;
                if (!networkStatus)
                {
                    return categories;
                }
                // Besides validating, this call sets microsoftLoginToken, which the header on the
                // next line reads.
                if (!await MicrosoftTokenAsync(tokenJson))
                {
                    return categories;
                }
                using var client = new HttpClient();
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", this.microsoftLoginToken);
                HttpResponseMessage response = await client.GetAsync(MicrosoftConstants.MICROSOFT_GET_CATEGORIES);
                if (response.IsSuccessStatusCode)
                {
                    string jsonString = await response.Content.ReadAsStringAsync();
                    dynamic results = JsonConvert.DeserializeObject<dynamic>(jsonString);
                    // Walks each item's categories array and uses every category string as both
                    // the folder ID and the display name.
                    foreach (var item in results.value)
                    {
                        foreach (var subItem in item.categories)
                        {
                            categories.Add(new ASFolder
                            {
                                FolderID = subItem.ToString(),
                                FolderName = subItem.ToString()
                            });
                        }
                    }
                }
                // Removes duplicates case-insensitively and keeps the first spelling seen, e.g.
                // "Work", "work", "Home" becomes "Work", "Home".
                if (categories.Count > 0)
                {
                    categories = categories
                        .GroupBy(f => f.FolderName, StringComparer.OrdinalIgnoreCase)
                        .Select(g => g.First())
                        .ToList();
                }
            }
            catch (Exception ex)
            {
                // If parsing throws part way, the list keeps whatever was added so far, without
                // the de-duplication step.
                LogHandler.LogError(ex);
            }
            return categories;
        }

        /// <summary>
        /// Add contact in microsoft graph api
        /// </summary>
        public async Task<bool> AddContactAsync(string tokenJson, BizCardContactModel bizCardContact, List<string> selectedCategories = null)
        {
            try
            {
                // Offline shows the internet-connection message and returns false before any token
                // work.
                bool networkStatus = Connectivity.NetworkAccess == NetworkAccess.Internet;
                if (!networkStatus)
                {
                    await UIUtility.ShowMessage(LanguageResourceManager.MSG_INTERNET_CONNECTION, MessageType.Information);
                    return false;
                }
                // Validates or refreshes the stored token and sets microsoftLoginToken; a false
                // result means no usable access token.
                if (!await MicrosoftTokenAsync(tokenJson))
                {
                    return false;
                }
                MicrosoftContact contact = new MicrosoftContact
                {
                    givenName = bizCardContact.FirstName,
                    surname = bizCardContact.LastName,
                    emailAddresses = new List<EmailAddressEntry>
                    {
                        new EmailAddressEntry
                        {
                            // The only email entry; its name joins first and last name with a
                            // space, e.g. "A" and "B" give "A B".
                            address = bizCardContact.Email,
                            name = $"{bizCardContact.FirstName} {bizCardContact.LastName}"
                        }
                    },
                    businessPhones = new List<string>() { bizCardContact.OfficePhone},
                    companyName = bizCardContact.Company,
                    businessAddress = new BusinessAddress
                    {
                        street = bizCardContact.Address,
                        city = bizCardContact.City,
                        state = bizCardContact.State,
                        postalCode = bizCardContact.Zip
                    }
                };
                // A null selection becomes an empty list, so the request sends an empty categories
                // array.
                contact.categories = selectedCategories ?? new List<string>();
                string accessToken = microsoftLoginToken ?? string.Empty;
                // Contacts are checked by first and last name before posting; a match shows a
                // message and returns false. ContactExistsAsync throws on HTTP errors, and the
                // catch below turns that into false.
                if (await ContactExistsAsync(accessToken, contact.givenName, contact.surname))
                {
                    await UIUtility.ShowMessage(LanguageResourceManager.MSG_CONTACT_EXISTS, MessageType.Information);
                    return false;
                }
                using (var client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", this.microsoftLoginToken);
                    // mobilePhone and jobTitle are set on the serialized JSON object instead of
                    // the model before the body is sent.
                    var contactJson = Newtonsoft.Json.Linq.JObject.FromObject(contact);
                    contactJson["mobilePhone"] = bizCardContact.MobilePhone;
                    contactJson["jobTitle"] = bizCardContact.Title;
                    string jsonString = contactJson.ToString();
                    // The full request body, including the contact's personal fields, is written
                    // to the log.
                    LogHandler.LogInfo($"microsoft add contact request: {jsonString}");
                    var httpContent = new StringContent(jsonString, Encoding.UTF8, "application/json");
                    var result = await client.PostAsync("https://graph.microsoft.com/v1.0/me/contacts", httpContent);
                    LogHandler.LogInfo($"microsoft add contact result: {result.StatusCode}");
                    LogHandler.LogInfo($"microsoft add contact result: {result.Content}");
                    if (result.IsSuccessStatusCode)
                    {
                        return true;
                    }
                    // The response body is read and logged only when the request failed, then
                    // false is returned.
                    var content = await result.Content.ReadAsStringAsync();
                    LogHandler.LogInfo($"microsoft add contact result: {content}");
                }
                return false;
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
                return false;
            }
        }

        /// <summary>
        /// Checks whether the contact exist or not in microsoft graph api.
        /// </summary>
        public static async Task<bool> ContactExistsAsync(string accessToken, string firstName, string lastName)
        {
            // Builds an OData $search query with the escaped names inside quotes, e.g. "Ann" and
            // "Lee" give $search="Ann Lee"; null names become empty strings.
            string queryString = $"$search=\"{Uri.EscapeDataString(firstName ?? string.Empty)} {Uri.EscapeDataString(lastName ?? string.Empty)}\"";
            bool contactExists = false;
            using (var httpClient = new HttpClient())
            {
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
                var response = await httpClient.GetAsync("https://graph.microsoft.com/v1.0/me/contacts?" + queryString);
                // Throws on a non-success status, and there is no catch here, so callers must
                // handle failures.
                response.EnsureSuccessStatusCode();
                string json = await response.Content.ReadAsStringAsync();
                using (JsonDocument document = JsonDocument.Parse(json))
                {
                    // Any entry in the returned value array counts as an existing contact; only
                    // the size of the first response page is checked, which is enough for a
                    // non-zero test.
                    var contacts = document.RootElement.GetProperty("value").GetArrayLength();
                    contactExists = contacts > 0;
                }
            }
            return contactExists;
        }

        #endregion

        #region Logout

        /// <summary>
        /// Logout microsoft account
        /// </summary>
        public async Task LogoutMicrosoft()
        {
            try
            {
                // Opens the logout page in the same kind of browser popup and reuses the shared
                // fields, replacing any earlier login popup references.
                string logoutUrl = "https://login.example/logout";
                microsoftLoginPopup = new PSBrowser(logoutUrl);
                // The handler closes the popup once the browser reaches the signed-out page.
                microsoftLoginPopup.ResponseReceived += logoutBrowser_ResponseReceived;
                StackLayout popupContent = new StackLayout();
                popupContent.Children.Add(microsoftLoginPopup);
                Border borderPop = new Border
                {
                    Stroke = Colors.Black,
                    StrokeThickness = 1,
                    Background = Colors.White,
                    StrokeShape = new RoundRectangle
                    {
                        CornerRadius = new CornerRadius(0)
                    },
                    Content = popupContent,
                    Padding = new Thickness(0)
                };
                // Unlike the login popup, this one has no close button and sets neither a size nor
                // a dismissal option.
                microsoftLoginPopper = new Popup
                {
                    Content = borderPop
                };
                await App.MainPage.ShowPopupAsync(microsoftLoginPopper,
                        new PopupOptions
                        {
                            Shape = null,
                        });
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }

        /// <summary>
        /// Logout page navigation handler
        /// </summary>
        private void logoutBrowser_ResponseReceived(object sender, EventArgs e)
        {
            if (sender is Uri uri)
            {
                // Only the URL prefix is compared; other navigations during logout leave the popup
                // open.
                if (uri.ToString().StartsWith("https://login.example/signed-out"))
                {
                    if (microsoftLoginPopper is not null)
                    {
                        microsoftLoginPopper.CloseAsync();
                    }
                }
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Check and refresh to get a valid microsoft token
        /// </summary>
        private async Task<bool> MicrosoftTokenAsync(string tokenJson)
        {
            try
            {
                // A null or malformed tokenJson throws during deserialization, which is logged and
                // returns false.
                TokenInfo tokenRresult = JsonConvert.DeserializeObject<TokenInfo>(tokenJson);
                // A missing expiration is treated as expired, so the token is refreshed before
                // use.
                if (tokenRresult.AccessTokenExpiration is null || DateTime.Now > tokenRresult.AccessTokenExpiration)
                {
                    // If the refresh returns null or empty, the old token details are kept, and
                    // the old access token is still used if it is non-empty.
                    string json = await GetMicrosoftAuthTokenAsync(tokenRresult.RefreshToken);
                    if (!string.IsNullOrWhiteSpace(json))
                    {
                        tokenJson = json;
                        tokenRresult = JsonConvert.DeserializeObject<TokenInfo>(tokenJson);
                    }
                }
                // Stores the chosen access token in the shared field that the calling Graph method
                // uses next.
                microsoftLoginToken = tokenRresult.AccessToken;
                return !string.IsNullOrWhiteSpace(microsoftLoginToken);
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
            return false;
        }

        /// <summary>
        /// Refresh the microsoft access token
        /// </summary>
        private async Task<string> GetMicrosoftAuthTokenAsync(string refreshToken)
        {
            try
            {
                using var client = new HttpClient();
                // Same token endpoint as the login exchange, but with the refresh_token grant.
                var request = new HttpRequestMessage(HttpMethod.Post, "http://login.example:8001/login-service/social/login/microsoft/token");
                var content = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("app_id", "<APP_ID>"),
                    new KeyValuePair<string, string>("secret", "<APP_SECRET>"),
                    new KeyValuePair<string, string>("<PARAM_NAME>", "<PARAM_VALUE>"),
                    new KeyValuePair<string, string>("refresh_token", refreshToken),
                    new KeyValuePair<string, string>("grant_type", "refresh_token")
                });
                request.Content = content;
                var response = await client.SendAsync(request);
                // Null signals failure to MicrosoftTokenAsync, which then keeps the previous
                // token.
                if (!response.IsSuccessStatusCode)
                {
                    return null;
                }
                string jsonString = await response.Content.ReadAsStringAsync();
                var results = JsonConvert.DeserializeObject<dynamic>(jsonString);
                TokenInfo tokenInfo = new TokenInfo
                {
                    AccessToken = results.access_token,
                    RefreshToken = results.refresh_token,
                    AccessTokenExpiration = DateTime.Now.AddSeconds((int)results.expires_in)
                };
                string tokenJson = JsonConvert.SerializeObject(tokenInfo);
                if (!string.IsNullOrWhiteSpace(tokenJson))
                {
                    // Saves the refreshed token so later calls read current JSON from settings;
                    // the cloud information update is sent with an empty email.
                    DatabaseUtility.SetSystemSettings(SettingsConstants.MicrosoftServiceToken, tokenJson);
                    ActionSingleton.Instance.UpdateCloudInformatonAction(MyAccountModel.CloudServiceType.Microsoft, string.Empty);
                    return tokenJson;
                }
                return string.Empty;
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
            // Reached only after an exception; like a failed status, it returns null.
            return null;
        }

        /// <summary>
        /// popup close event
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            // Closes whichever popup the shared field currently holds.
            if (microsoftLoginPopper is not null)
            {
                microsoftLoginPopper.CloseAsync();
            }
        }

        #endregion
    }
}

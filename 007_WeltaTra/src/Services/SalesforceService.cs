/*
 * Connects the app to a Salesforce org and pushes business-card contacts into it as Salesforce
 * Contacts. ConfigureSalesforce shows a popup browser at the authorization URL. When the browser
 * reports a redirect URL with the expected marker, ConfigureSalesforceReceived parses the token
 * fragment, stores the credential JSON in system settings and closes the popup. The add methods
 * later take that stored JSON and call IsAuthenticated first, which refreshes an expired token and
 * leaves the usable token in the shared AccessToken field that they then send as the bearer
 * header. The browser, popup and token fields live on one shared singleton instance.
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
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Web;
using Environment = System.Environment;
using SalesforceCredential = WeltaTra.Models.AccessCodes;

namespace WeltaTra.Services;
public partial class SalesforceService
{
    /// <summary>
    /// Browser created by ConfigureSalesforce; ConfigureSalesforceReceived checks it for null
    /// before closing the popup.
    /// </summary>
    private PSBrowser psb;
    /// <summary>
    /// Popup hosting the browser, replaced on each ConfigureSalesforce call; closed either by the
    /// close button or after credentials are captured.
    /// </summary>
    private Popup popup;
    /// <summary>
    /// Written by IsAuthenticated and read right afterwards by AddContactAsync and
    /// AddMultipleContactsAsync, so those methods must call IsAuthenticated before using it. It
    /// holds whatever the latest IsAuthenticated call on the shared instance stored.
    /// </summary>
    private string AccessToken;
    /// <summary>
    /// Lazy with its default thread-safety mode runs the factory once, so every caller of Instance
    /// shares one object and its fields.
    /// </summary>
    private static readonly Lazy<SalesforceService> _instance = new Lazy<SalesforceService>(() => new SalesforceService());

    public static SalesforceService Instance => _instance.Value;  

    /// <summary>
    /// Declared async void, so callers cannot await it; any exception while building or showing the
    /// popup is only logged. The browser sits above a close button in a stack, wrapped in a
    /// black-bordered 600 by 600 popup that tapping outside cannot dismiss.
    /// </summary>
    public async void ConfigureSalesforce()
    {
        try
        {
            string uri = GetAuthorizationURL();
            var stackLayout = new StackLayout();
            psb = new PSBrowser(uri);

            // The handler is attached before the popup is shown, so the redirect after sign-in is
            // not missed.
            psb.ResponseReceived += ConfigureSalesforceReceived;

            var btnClose = new Button
            {
                ImageSource = "iconclose24.png",
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start,
                TextColor = Colors.Black,
                Background = Colors.Transparent,
                BorderColor = Colors.Transparent
            };

            stackLayout.Children.Add(psb);
            stackLayout.Children.Add(btnClose);

            Border border = new Border
            {
                Background = Colors.White,
                StrokeShape = new RoundRectangle { CornerRadius = 0 },
                Stroke = Colors.Black,
                StrokeThickness = 1,
                Content = stackLayout,
                Padding = 0
            };

            popup = new Popup
            {
                Content = border,
                BackgroundColor = Colors.Transparent,
                WidthRequest = 600,
                HeightRequest = 600,
                CanBeDismissedByTappingOutsideOfPopup = false,
            };

            // Closes the current popup without awaiting the close; the null check covers a click
            // after the field was cleared.
            btnClose.Clicked += (object? sender, EventArgs e) =>
            {
                if (popup == null) return;
                popup.CloseAsync();
            };

            // Awaits until the popup is closed, either by the close button or by
            // ConfigureSalesforceReceived.
            var result = await App.MainPage.ShowPopupAsync(popup, new PopupOptions { Shape = null });
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }
    }
    /// <summary>
    /// The sender is cast to Uri, so any other sender type yields null and is ignored. Only URLs
    /// containing the marker text are parsed; other navigations leave the popup open.
    /// </summary>
    protected void ConfigureSalesforceReceived(object sender, EventArgs e)
    {
        SalesforceCredential salesforceCredential;
        Uri url = sender as Uri;
        if (url != null && url.ToString().Contains("sf4salesconcierge"))
        {
            salesforceCredential = ParseSalesforceUrl(url.ToString());
            // SaveCloudCredentials is async void, so the popup closes without waiting for the
            // email lookup or the save.
            SaveCloudCredentials(salesforceCredential);
            if (psb != null)
            {
                popup.CloseAsync();
            }
        }
    }

    /// <summary>
    /// Serializes the credential before any network call, then looks up the account email and only
    /// then stores the JSON. A failed email lookup returns an empty string, so the credentials are
    /// still saved and the action receives an empty email. Exceptions from storage or the action
    /// are logged, not rethrown.
    /// </summary>
    private async void SaveCloudCredentials(SalesforceCredential salesforceCredential)
    {
        try
        {
            var credentialsJson = JsonConvert.SerializeObject(salesforceCredential);
            var salesforceEmail = await GetEmailFromAccessToken(salesforceCredential.AccessToken);
            DatabaseUtility.SetSystemSettings(SALESFORCE_CLOUD_SETTINGS, credentialsJson);
            // Passes the value 4 with the email, the same value the refresh path passes with an
            // empty string.
            ActionSingleton.Instance.UpdateCloudInformatonAction(4, salesforceEmail);
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }
    }

    /// <summary>
    /// Sends a GET to the user-info endpoint with the token as bearer and reads the top-level
    /// "email" property. A missing property gives an empty string. A body that is not a JSON object
    /// makes JObject.Parse throw, which is logged and also ends in an empty string.
    /// </summary>
    public async Task<string> GetEmailFromAccessToken(string accessToken)
    {
        try
        {
            var httpClient = new HttpClient();
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            var method = SalesforceConstants.SALESFORCE_GET_USER_INFO;
            var result = await httpClient.GetAsync(method);
            var resultContent = await result.Content.ReadAsStringAsync();
            var jsonObject = JObject.Parse(resultContent);
            var email = jsonObject["email"]?.ToString() ?? string.Empty;
            return email;
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }
        return string.Empty;
    }

    public static SalesforceCredential ParseSalesforceUrl(string url)
    {
        var salesforceCredential = new SalesforceCredential();
        try
        {
            var uri = new Uri(url);
            var queryString = HttpUtility.ParseQueryString(uri.Fragment.TrimStart('#'));
            salesforceCredential.AccessToken = queryString["access_token"] ?? "";
            salesforceCredential.RefreshToken = queryString["refresh_token"] ?? "";
            salesforceCredential.InstanceUrl = queryString["instance_url"] ?? "";
            salesforceCredential.IssuedAt = queryString["issued_at"] ?? "";
            salesforceCredential.Signature = queryString["signature"] ?? "";
            salesforceCredential.TokenType = queryString["token_type"] ?? "";
            // Expiry is set locally to two hours from now, not derived from issued_at.
            // IsAuthenticated compares the current UTC time against it.
            salesforceCredential.AccessTokenExpiryTime = DateTime.UtcNow.AddHours(2);
            if (queryString["id"] != null)
            {
                // Keeps only the text after the last '/', so an id without slashes is used whole.
                var idParts = queryString["id"].Split('/');
                salesforceCredential.ProfileId = idParts[idParts.Length - 1]; // Extract the user ID
            }
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }
        return salesforceCredential;
    }

    /// <summary>
    /// Posts a refresh_token grant as form fields to the login token endpoint. On success it
    /// updates the passed credential in place with the new access token, instance URL and a
    /// two-hour expiry, keeping its refresh token and other fields. It then stores the JSON,
    /// notifies the action and returns the JSON. It returns null on a non-success status or an
    /// exception.
    /// </summary>
    public async Task<string?> GetAccessTokenFromRefreshToken(string refreshToken, SalesforceCredential salesforceCredential)
    {
        try
        {
            var httpClient = new HttpClient();
            var values = new Dictionary<string, string>
            {
                { "grant_type", "refresh_token" },
                { "client_id", APIConstants.SFCLIENT_ID },
                { "client_secret", "YOUR_CLIENT_SECRET" },
                { "refresh_token", refreshToken }
            };
            var result = await httpClient.PostAsync($"https://login.salesforce.com/services/oauth2/token", new FormUrlEncodedContent(values));
            if (!result.IsSuccessStatusCode)
            {
                return null;
            }
            var jsonString = await result.Content.ReadAsStringAsync();
            // Reads the fields dynamically, so a missing access_token or instance_url assigns null
            // instead of throwing.
            var tokens = JsonConvert.DeserializeObject<dynamic>(jsonString);
            salesforceCredential.AccessToken = tokens.access_token;
            salesforceCredential.InstanceUrl = tokens.instance_url;
            salesforceCredential.AccessTokenExpiryTime = DateTime.UtcNow.AddHours(2);
            var strjsonString = JsonConvert.SerializeObject(salesforceCredential);
            if (!string.IsNullOrWhiteSpace(strjsonString))
            {
                DatabaseUtility.SetSystemSettings(SALESFORCE_CLOUD_SETTINGS, strjsonString);
                ActionSingleton.Instance.UpdateCloudInformatonAction(4, string.Empty);
                return strjsonString;
            }
            else
            {
                return string.Empty;
            }
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }
        return null;
    }

    /// <summary>
    /// Deserializes the stored JSON and, once its expiry has passed, tries a refresh whose JSON
    /// replaces the original. A failed refresh leaves the old token in place, and the result then
    /// depends only on that token being non-blank. JSON of "null" gives a null credential, whose
    /// access throws; this is logged and returns false.
    /// </summary>
    private async Task<bool> IsAuthenticated(string jsonContent)
    {
        try
        {
            var salesforceCredential = JsonConvert.DeserializeObject<SalesforceCredential>(jsonContent);
            if (DateTime.UtcNow > salesforceCredential.AccessTokenExpiryTime)
            {
                var content = await GetAccessTokenFromRefreshToken(salesforceCredential.RefreshToken, salesforceCredential);
                if (!string.IsNullOrWhiteSpace(content))
                {
                    jsonContent = content;
                    salesforceCredential = JsonConvert.DeserializeObject<SalesforceCredential>(jsonContent);
                }
            }

            AccessToken = salesforceCredential.AccessToken;
            return !string.IsNullOrWhiteSpace(AccessToken);
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }
        return false;
    }

    /// <summary>
    /// Flow: connectivity check with a message, then IsAuthenticated, then a duplicate-name query,
    /// then the POST. It returns true only for a success status. A body containing
    /// DUPLICATES_DETECTED shows the same "exists" message as the pre-check.
    /// </summary>
    public async Task<bool> AddContactAsync(string tokenJson, BizCardContactModel contact)
    {
        try
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await UIUtility.ShowMessage(LanguageResourceManager.MSG_INTERNET_CONNECTION, MessageType.Information);
                return false;
            }
            var isAuthenticated = await IsAuthenticated(tokenJson);
            if (!isAuthenticated)
            {
                return false;
            }
            // Deserialized from the caller's original JSON, so InstanceUrl comes from the stored
            // credential, not from any refresh response.
            var salesforceCredential = JsonConvert.DeserializeObject<SalesforceCredential>(tokenJson);
            if (salesforceCredential == null)
            {
                return false;
            }
            // Replaces the stored token with the possibly refreshed one that IsAuthenticated left
            // in the field.
            salesforceCredential.AccessToken = AccessToken;

            var httpClient = new HttpClient();
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", AccessToken);

            // The title is built as "Title at Company", e.g. "Buyer" and "Store" give "Buyer at
            // Store"; empty parts still leave " at ".
            var method = $"{salesforceCredential.InstanceUrl}/services/data/v54.0/sobjects/Contact/";
            var salesforceContact = new SalesforceContact
            {
                FirstName = contact.FirstName,
                LastName = contact.LastName,
                Title = contact.Title + " at " + contact.Company,
                Email = contact.Email,
                Phone = contact.OfficePhone,
                MobilePhone = contact.MobilePhone,
                Fax = contact.Fax,
                MailingStreet = contact.Address,
                MailingCity = contact.City,
                MailingState = contact.State,
                MailingPostalCode = contact.Zip,
                Description = contact.Notes
            };

            // ContactExistsAsync throws for a blank first or last name. The catch below turns that
            // into false, so such a contact is never posted.
            if (await ContactExistsAsync(salesforceCredential, salesforceCredential.InstanceUrl, salesforceContact.FirstName, salesforceContact.LastName))
            {
                await UIUtility.ShowMessage(LanguageResourceManager.MSG_CONTACT_EXISTS, MessageType.Information);
                return false;
            }

            var jsonContact = JsonConvert.SerializeObject(salesforceContact);
            LogHandler.LogInfo("add contact=>" + jsonContact);
            var response = await httpClient.PostAsync(method, new StringContent(jsonContact, Encoding.UTF8, "application/json"));

            System.Net.HttpStatusCode resCode = response.StatusCode;
            LogHandler.LogInfo(resCode.ToString());

            LogHandler.LogInfo(response.Content?.ToString() ?? string.Empty);

            if (response.IsSuccessStatusCode)
            {
                return true;
            }

            if (response == null)
            {
                LogHandler.LogInfo("response is null");
                return false;
            }

            // The body is read only on failure, to tell a duplicate rejection apart from other
            // errors.
            var responseContent = await response.Content?.ReadAsStringAsync() ?? string.Empty;
            if (responseContent.Contains("DUPLICATES_DETECTED"))
            {
                await UIUtility.ShowMessage(LanguageResourceManager.MSG_CONTACT_EXISTS, MessageType.Information);
                return false;
            }
            else
            {
                LogHandler.LogInfo("added contact=>" + responseContent);
            }

            return false;
        }
        catch (Exception ex)
        {
            LogHandler.LogInfo("added contact=>" + ex.ToString());
            LogHandler.LogError(ex);
            return false;
        }
    }

    /// <summary>
    /// Runs a SOQL COUNT() query for an exact first and last name match and reports whether
    /// totalSize is above zero. Backslashes are escaped before quotes so that the backslashes added
    /// for quotes are not doubled; for example, O'Neil becomes O\'Neil. The whole query is
    /// URL-encoded into q. A non-success status throws HttpRequestException to the caller.
    /// </summary>
    public static async Task<bool> ContactExistsAsync(SalesforceCredential salesforce, string instanceUrl, string firstName, string lastName)
    {
        if (string.IsNullOrWhiteSpace(firstName) || string.IsNullOrWhiteSpace(lastName))
        {
            throw new ArgumentException("First name and last name cannot be empty");
        }

        var escapedFirstName = firstName.Replace("\\", "\\\\").Replace("'", "\\'");
        var escapedLastName = lastName.Replace("\\", "\\\\").Replace("'", "\\'");

        var query = $"SELECT COUNT() FROM Contact WHERE FirstName = '{escapedFirstName}' AND LastName = '{escapedLastName}'";
        var encodedQuery = Uri.EscapeDataString(query);
        var requestUri = $"{instanceUrl}/services/data/v56.0/query/?q={encodedQuery}";

        var request = new HttpRequestMessage(HttpMethod.Get, requestUri);

        var httpClientForContact = new HttpClient
        {
            DefaultRequestHeaders =
            {
                Authorization = new AuthenticationHeaderValue("Bearer", salesforce.AccessToken)
            }
        };

        var response = await httpClientForContact.SendAsync(request);
        response.EnsureSuccessStatusCode();

        var content = await response.Content.ReadAsStringAsync();

        var jsonDoc = JsonDocument.Parse(content).RootElement;
        var totalSize = jsonDoc.GetProperty("totalSize").GetInt32();

        return totalSize > 0; // Returns true if a contact with the given first and last name exists
    }

    // This method adds multiple contacts to Salesforce using composite request
    public async Task<bool> AddMultipleContactsAsync(string tokenJson, List<BizCardContactModel> contacts)
    {
        try
        {
            // Unlike AddContactAsync, no message is shown here when offline, and no per-contact
            // duplicate check is made.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                return false;
            }
            var isAuthenticated = await IsAuthenticated(tokenJson);
            if (!isAuthenticated)
            {
                return false;
            }
            var httpClient = new HttpClient();
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", AccessToken);

            // Used only for InstanceUrl; the bearer token already comes from the field set by
            // IsAuthenticated.
            var salesforceCredential = JsonConvert.DeserializeObject<SalesforceCredential>(tokenJson);

            // Prepare composite request
            var compositeRequest = new
            {
                allOrNone = true,
                compositeRequest = contacts.Select((contact, index) => new
                {
                    method = "POST",
                    url = "/services/data/v54.0/sobjects/Contact",
                    referenceId = $"contactRef{index}",
                    body = new
                    {
                        FirstName = contact.FirstName,
                        LastName = contact.LastName,
                        Title = contact.Title + " at " + contact.Company,
                        Email = contact.Email,
                        Phone = contact.OfficePhone,
                        MobilePhone = contact.MobilePhone,
                        Fax = contact.Fax,
                        MailingStreet = contact.Address,
                        MailingCity = contact.City,
                        MailingState = contact.State,
                        MailingPostalCode = contact.Zip,
                        Description = contact.Notes
                    }
                }).ToList()
            };

            // Sends a single composite POST in which each contact becomes one sub-request with
            // referenceId contactRef0, contactRef1 and so on by list index. allOrNone set to true
            // asks Salesforce to roll back every insert if any one fails.
            var compositeContent = new StringContent(JsonConvert.SerializeObject(compositeRequest), Encoding.UTF8, "application/json");
            var method = $"{salesforceCredential.InstanceUrl}/services/data/v54.0/composite";

            var response = await httpClient.PostAsync(method, compositeContent);
            if (response.IsSuccessStatusCode)
            {
                return true;
            }
            else
            {
                var responseContent = await response.Content.ReadAsStringAsync();
                LogHandler.LogInfo("Error response: " + responseContent);
                return false;
            }
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
            return false;
        }
    }

    /// <summary>
    /// The scope is already percent-encoded ("api refresh_token offline_access"), while the client
    /// id and redirect URI are inserted as they are. response_type=token makes the tokens come back
    /// in the redirect URL fragment, which ParseSalesforceUrl reads.
    /// </summary>
    public static string GetAuthorizationURL()
    {
        var method = "https://login.salesforce.com/services/oauth2/authorize?client_id={0}&redirect_uri={1}&scope={2}&response_type={3}";
        return String.Format(method, APIConstants.SFCLIENT_ID, APIConstants.SFREDIRECT_URI, "api%20refresh_token%20offline_access", "token");
    }
}

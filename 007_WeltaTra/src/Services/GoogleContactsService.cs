using LanreviaLogHandler;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.Http.Headers;
using System.Text;
using WeltaTra.Constants;

namespace WeltaTra.Services
{
    /// <summary>
    /// Google Contacts (People API) for business cards. Sign-in and sign-out share the Google
    /// Drive credential (its scope includes contacts), so they go through GoogleDriveService.
    /// Failures are logged and give an empty id, false or an empty list.
    /// </summary>
    public class GoogleContactsService
    {
        private static readonly Lazy<GoogleContactsService> instance = new Lazy<GoogleContactsService>(() => new GoogleContactsService());
        public static GoogleContactsService Instance => instance.Value;

        /// <summary>
        /// True when the credential can be used: a token under one hour old, or one renewed
        /// (and stored) through the refresh token.
        /// </summary>
        public bool ValidateAccessToken(GDCredential credential)
        {
            return credential != null && GoogleDriveService.Instance.IsGDCredentialOld(credential);
        }

        public void ConfigureGoogleDrive()
        {
            GoogleDriveService.Instance.ConfigureGoogleDrive();
        }

        public async Task LogoutGoogleDrive()
        {
            await GoogleDriveService.Instance.LogoutGoogleDrive();
        }

        /// <summary>
        /// Creates the contact and returns its resource name ("people/c…"), or an empty string.
        /// </summary>
        public async Task<string> AddContactAsync(string credentialJson, GoogleContact contact)
        {
            try
            {
                var credential = JsonConvert.DeserializeObject<GDCredential>(credentialJson);
                if (!ValidateAccessToken(credential))
                {
                    return string.Empty;
                }
                using var httpClient = new HttpClient();
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", credential.AccessToken);
                var body = System.Text.Json.JsonSerializer.Serialize(contact);
                var response = await httpClient.PostAsync(GooglePeopleConstants.CREATE_CONTACT_API, new StringContent(body, Encoding.UTF8, "application/json"));
                var content = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode)
                {
                    LogHandler.LogInfo($"Google contact not created: {response.StatusCode} {content}");
                    return string.Empty;
                }
                return JObject.Parse(content)["resourceName"]?.ToString() ?? string.Empty;
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
            return string.Empty;
        }

        /// <summary>
        /// Adds the contact to the contact group (label resource name "contactGroups/…").
        /// </summary>
        public static async Task<bool> AddContactToLabelAsync(string accessToken, string label, string contactId)
        {
            try
            {
                using var httpClient = new HttpClient();
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
                var body = JsonConvert.SerializeObject(new { resourceNamesToAdd = new[] { contactId } });
                var url = GooglePeopleConstants.ADD_CONTACT_IN_LABEL_API + label + GooglePeopleConstants.MEMBER_MODIFY;
                var response = await httpClient.PostAsync(url, new StringContent(body, Encoding.UTF8, "application/json"));
                if (!response.IsSuccessStatusCode)
                {
                    LogHandler.LogInfo($"Google contact not added to label: {response.StatusCode}");
                }
                return response.IsSuccessStatusCode;
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
            return false;
        }

        /// <summary>
        /// The account's contact groups as folders: FolderID is the group resource name,
        /// FolderName its shown name.
        /// </summary>
        public async Task<List<ASFolder>> GetAllsLabelFromContacts(GDCredential credential)
        {
            var folders = new List<ASFolder>();
            try
            {
                if (!ValidateAccessToken(credential))
                {
                    return folders;
                }
                using var httpClient = new HttpClient();
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", credential.AccessToken);
                var response = await httpClient.GetAsync(GooglePeopleConstants.GET_ALL_LABELS_API);
                var content = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode)
                {
                    LogHandler.LogInfo($"Google labels not read: {response.StatusCode}");
                    return folders;
                }
                var labels = System.Text.Json.JsonSerializer.Deserialize<ContactLabelResponse>(content);
                foreach (var label in labels?.ContactGroups ?? [])
                {
                    folders.Add(new ASFolder
                    {
                        FolderID = label.ResourceName,
                        FolderName = string.IsNullOrWhiteSpace(label.FormattedName) ? label.Name : label.FormattedName
                    });
                }
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
            return folders;
        }
    }
}

/*
 * Settings for Microsoft identity sign-in and Graph file calls for SharePoint: credentials, the
 * authorize URL with its query template, form field names for the token request, and pieces of
 * Graph drive URLs.
 */
using System;

namespace WeltaTra.Constants
{
    public class SharePointConstants
    {
        //microsoft client credential info
        public const String SHAREPOINT_CLIENT_ID = "YOUR_SHAREPOINT_CLIENT_ID";
        public const String SHAREPOINT_CLIENT_SECRET = "YOUR_SHAREPOINT_CLIENT_SECRET";
        public const String REDIRECT_URL = "https://scanapp.example/configure/";
        public const String BASE_URL = "https://login.microsoftonline.com/common/oauth2/v2.0/authorize";
        /// <summary>
        /// Placeholders are named, not numbered, so they are replaced by text substitution rather
        /// than String.Format; response_type=code selects the authorization code flow, whose code
        /// is exchanged at MS_REQUEST_URL with grant_type authorization_code.
        /// </summary>
        public const String BASE_URL_PARAMETER = "?client_id={client_id}&scope=Files.ReadWrite Files.ReadWrite.All Sites.ReadWrite.All user.read%20offline_access&response_type=code&redirect_uri={redirect_uri}";
        public const String CLIENT_ID = "client_id";
        public const String CLIENT_SECRET = "client_secret";
        public const String REDIECT_URI = "redirect_uri";
        public const String REFRESH_TOKEN = "refresh_token";
        public const String CODE = "code";
        public const String GRANT_TYPE = "grant_type";
        public const String AUTHORIZATION_CODE = "authorization_code";

        public const String MS_REQUEST_URL = "https://login.microsoftonline.com/common/oauth2/v2.0/token";

        /// <summary>
        /// These pieces join as sites/{site}/drive/root:{path}:/content, the Graph form for file
        /// content by path; site abc and path /a.pdf give sites/abc/drive/root:/a.pdf:/content.
        /// </summary>
        public const String SITE_URL = "https://graph.microsoft.com/v1.0/sites/";
        public const String DRIVE_ROOT = "/drive/root:";
        public const String CONTENT = ":/content";

        public const String OPENING_BRACES = "{";
        public const String CLOSING_BRACES = "}";
        public const String DRIVE_CHILD = "/drive/root/children";
    }
}

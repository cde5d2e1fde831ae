/*
 * Settings for Microsoft sign-in and Graph calls: client credentials, the redirect target, OAuth2
 * v2.0 endpoints on the common tenant, scope names, and Graph endpoints for the signed-in user and
 * their contacts.
 */
using System;

namespace WeltaTra.Constants
{
    public class MicrosoftConstants
    {
        //microsoft client credential info
        public const String MICROSOFT_CLIENT_ID = "YOUR_MICROSOFT_CLIENT_ID";
        public const String MICROSOFT_CLIENT_SECRET = "YOUR_MICROSOFT_CLIENT_SECRET";
        public const String REDIRECT_URL = "https://scanapp.example/configure/";
        public const String MICROSOFT_AUTHORIZE_URL = "https://login.microsoftonline.com/common/oauth2/v2.0/authorize";
        public const String MICROSOFT_TOKEN_URL = "https://login.microsoftonline.com/common/oauth2/v2.0/token";
        public const String MICROSOFT_LOGOUT_URL = "https://login.microsoftonline.com/common/oauth2/v2.0/logout";
        /// <summary>
        /// Scopes are kept as separate strings for the caller to join with spaces; offline_access
        /// is the scope that makes the token endpoint also return a refresh token.
        /// </summary>
        public const String MICROSOFT_SCOPE_USER_READ = "user.read";
        public const String MICROSOFT_SCOPE_CONTACT_READWRITE = "Contacts.ReadWrite";
        public const String MICROSOFT_SCOPE_OFFLINE_ACCESS = "offline_access";
        public const String MICROSOFT_GET_EMAIL = "https://graph.microsoft.com/v1.0/me";
        public const String MICROSOFT_ADD_CONTACTS = "https://graph.microsoft.com/v1.0/me/contacts";
        /// <summary>
        /// The $select query option makes Graph return only the categories field of each contact;
        /// the $ is literal text here because the string is not interpolated.
        /// </summary>
        public const String MICROSOFT_GET_CATEGORIES = "https://graph.microsoft.com/v1.0/me/contacts?$select=categories";
    }
}

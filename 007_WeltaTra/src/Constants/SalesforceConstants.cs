/*
 * Settings for Salesforce sign-in and REST calls: client credentials, composite format strings for
 * the token and authorize URLs, OAuth endpoints on the login host, relative REST paths under
 * services/data, and XML tags that wrap a stored credential.
 */
using System;

namespace WeltaTra.Constants
{
    public class SalesforceConstants
    {
        public const String SALESFORCE_CLIENT_ID = "YOUR_SALESFORCE_CLIENT_ID";
        public const String SALESFORCE_CLIENT_SECRET = "YOUR_SALESFORCE_CLIENT_SECRET";

        /// <summary>
        /// String.Format fills {0} with the HTTP status and {1} with the message; for example, 403
        /// and Forbidden give Server error (HTTP 403: Forbidden).
        /// </summary>
        public const String SERVER_ERROR = "Server error (HTTP {0}: {1}).";
        public const String RESPONSE_CODE = "403";

        public const String METHOD_POST = "post";
        public const String METHOD_GET = "get";
        /// <summary>
        /// The template begins with &amp;, so argument {0} must already hold a base address with a
        /// query string started; {1} to {3} are the client id, the secret and the refresh token.
        /// </summary>
        public const String ACCESS_TOKEN_URL = "{0}&client_id={1}&client_secret={2}&refresh_token={3}";
        public const String AUTH_URL = "{0}client_id={1}&redirect_uri={3}";
        /// <summary>
        /// These paths start with / and carry no host, so they must be joined to an instance
        /// address before use.
        /// </summary>
        public const String SERVICE_URL = "/services/data/v51.0/sobjects/";
        public const String CONTACT_POST = "contact";
        public const String DUPLICATES_DETECTED = "DUPLICATES_DETECTED";

        public const String ACCOUNT_ID_SERVICCE_URL = "/services/data/v51.0/";

        public const String SALESFORCE_XML_START_TAG = "<SalesForceCredential>";
        public const String SALESFORCE_XML_END_TAG = "</SalesForceCredential>";

        /// <summary>
        /// The URL ends in &amp; so that client id and redirect parameters can be appended;
        /// response_type=token asks for the implicit flow, which returns the token in the redirect.
        /// </summary>
        public const String SALESFORCE_AUTH_URL = "https://login.salesforce.com/services/oauth2/authorize?response_type=token&scope=api web refresh_token&display=popup&";
        public const String SALESFORCE_CALLBACK_URL = "https://login.salesforce.com/services/oauth2/success";

        //to fetch username using authtoken
        public const string SALESFORCE_USER_INFO = "https://login.salesforce.com/services/oauth2/userinfo?oauth_token=";
        // To fetch username using refresh token 
        public const String SALESFORCE_GET_USER_INFO = "https://login.salesforce.com/services/oauth2/userinfo";

        public const string GET_REFRESH_TOKEN_API = "https://login.salesforce.com/services/oauth2/token";

        public const string ADD_CONTACTS_API = "/services/data/v59.0/sobjects/Contact/";
    }
}

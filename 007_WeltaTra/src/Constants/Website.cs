using WeltaTra.Constants;
using WeltaTra.Models;

// The Google Drive sign-in and request parts GoogleDriveService names as Website.X, built from
// GoogleDriveConstants and CloudConstants. (The Google contact URL DTO is GoogleWebsite.)
public static class Website
{
    public const string EGAuthLocation = GoogleDriveConstants.GOOGLE_DRIVE_AUTHORIZATION_URL + "?";
    public const string EGDriveScope = GoogleDriveConstants.GOOGLE_DRIVE_API_SCOPE;
    public const string EGOAuthTokenURL = GoogleDriveConstants.GOOGLE_DRIVE_TOKEN_URL;
    public const string EGoogleTokenURL = GoogleDriveConstants.GOOGLE_DRIVE_TOKEN_URL;
    public const string EGDriveLogout = GoogleDriveConstants.GOOGLE_DRIVE_LOGOUT;

    public const string DResponseType = "response_type=code";
    public const string DClientID = "client_id=" + GoogleDriveConstants.GOOGLE_DRIVE_CLIENT_ID;
    public const string DRedirectURI = CloudConstants.REDIRECT_URL;
    public const string DCodeChallengeMethod = "code_challenge_method=" + GoogleDriveConstants.GOOGLE_DRIVE_CODE_CHALLENGE_METHOD;
    public const string DAccessType = "access_type=offline";
    public const string DRefreshToken = "code=";
    public const string DGrantType = "grant_type=authorization_code";
    public const string DTokenType = "client_secret=" + GoogleDriveConstants.GOOGLE_DRIVE_CLIENT_SECRET;
    public const string DRegDate = "-";
    public const string DRegReplace = "/";
    public static readonly string[] DBaseSymbols = { "+", "-", "/", "_", "=" };
    public const string DBTBearer = CloudConstants.BEARER;
    public const string DGDISAccounts = GoogleDriveConstants.GOOGLE_DRIVE_AUTHORIZATION_URL;
    public const string DGDUCUser = "user";
    public const string DSGJSONStart = "{\"installed\":{\"client_id\":\"" + GoogleDriveConstants.GOOGLE_DRIVE_CLIENT_ID + "\",";
    public const string DSGJSONQuote = "\"";
    public const string DSGJSONEnd = "\"";
    public const string DSGJSONLastKey = "}}";

    public const string PGDClientID = DClientID;
    public const string PARTGrantType = "grant_type=refresh_token";
    public const string PGDTokenType = "client_secret";
    public const string PTGDDefaultScope = GoogleDriveConstants.GOOGLE_DRIVE_API_SCOPE;
    public const string PTSplitSymbols = " ";
    public const string GDClientSecret = GoogleDriveConstants.GOOGLE_DRIVE_CLIENT_SECRET;

    public const string TOAccessToken = "access_token";
    public const string TORefreshToken = "refresh_token";
    // FileUtility reads the Google Drive credential under GeneralSettingType.GOOGLEDRIVE_CREDENTIAL.
    public const string SGDriveCredentials = nameof(GeneralSettingType.GOOGLEDRIVE_CREDENTIAL);
    public const string WMPost = CloudConstants.METHOD_POST;
    public const string WMBAppURL = CloudConstants.APPLICATION_FORM_URLENCODED;
    // File names: no character Windows forbids in a file name.
    public const string PreventWriting = "^[^\\\\/:*?\"<>|]*$";
}

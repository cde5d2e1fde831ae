// Salesforce's calls: on login.salesforce.com the sign-in page (services/oauth2/authorize), the token endpoint
// (services/oauth2/token, refresh_token grant) and services/oauth2/userinfo; on the instance
// (https://example.my.salesforce.com, the instance_url the token answer gives) REST API's sobjects/Contact create, the
// query of contacts by first and last name, and the composite request of Contact creates. Contacts are kept as JSON
// files under Salesforce/<account>/contacts/<id>.json.
using System.Net;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Web;

namespace CloudServer;

public sealed partial class CloudServer
{
    private const string SalesforceService = "Salesforce";

    /// <summary>The instance address the token endpoint answers with.</summary>
    public const string SalesforceInstance = "https://example.my.salesforce.com";

    partial void RegisterSalesforce()
    {
        hosts["login.salesforce.com"] = SalesforceLogin;
        hosts[new Uri(SalesforceInstance).Host] = SalesforceApi;
    }

    /// <summary>A refresh token "refresh-&lt;code&gt;" gives the account's token again unless that token was expired.</summary>
    private Task SalesforceLogin(HttpListenerContext context, string path)
    {
        if (path == "/services/oauth2/authorize")
        {
            // No sign-in form: each sign-in is a new account, sent to the redirect_uri with its token (response_type=token).
            string account = "sf" + Guid.NewGuid().ToString("N")[..8];
            context.Response.Redirect(context.Request.QueryString["redirect_uri"] + $"#access_token={TokenFor(account)}&refresh_token=refresh-{account}" +
                $"&instance_url={Uri.EscapeDataString(SalesforceInstance)}&id={Uri.EscapeDataString("https://login.salesforce.com/id/00D/" + account)}&issued_at=0&signature=sig&token_type=Bearer");
            return Task.CompletedTask;
        }
        if (path == "/services/oauth2/token")
        {
            var form = HttpUtility.ParseQueryString(Text(Body(context)));
            string account = GrantedAccount(form);
            if (context.Request.HttpMethod != "POST" || account == null)
                Reply(context, 400, new { error = "invalid_grant", error_description = "expired access/refresh token" });
            else
                Reply(context, 200, new { access_token = TokenFor(account), instance_url = SalesforceInstance, id = "https://login.salesforce.com/id/00D/" + account, token_type = "Bearer", issued_at = "0", signature = "sig" });
            return Task.CompletedTask;
        }
        // userinfo takes the token as a bearer header or as the oauth_token query value.
        string? token = Bearer(context) ?? context.Request.QueryString["oauth_token"];
        if (path != "/services/oauth2/userinfo" || token == null || !token.StartsWith("token-") || expired.Contains(token))
            Reply(context, 403, new { error = "Bad_OAuth_Token" });
        else
            Reply(context, 200, new { user_id = token["token-".Length..], email = token["token-".Length..] + "@example.com", preferred_username = token["token-".Length..] });
        return Task.CompletedTask;
    }

    private Task SalesforceApi(HttpListenerContext context, string path)
    {
        string account = Account(context);
        if (account == null)
            return Task.CompletedTask;
        string folder = Folder(SalesforceService, account, "contacts");
        Match match;
        if (Regex.IsMatch(path, @"^/services/data/v[\d.]+/query/?$") && context.Request.HttpMethod == "GET")
        {
            // SELECT COUNT() FROM Contact WHERE FirstName = '...' AND LastName = '...'
            match = Regex.Match(context.Request.QueryString["q"] ?? "", @"FirstName = '((?:[^'\\]|\\.)*)' AND LastName = '((?:[^'\\]|\\.)*)'");
            if (!match.Success)
            {
                Reply(context, 400, new[] { new { errorCode = "MALFORMED_QUERY", message = "unexpected query" } });
                return Task.CompletedTask;
            }
            string first = Regex.Unescape(match.Groups[1].Value), last = Regex.Unescape(match.Groups[2].Value);
            int count = Directory.GetFiles(folder, "*.json").Select(f => JsonNode.Parse(File.ReadAllText(f))!)
                .Count(c => (string?)c["FirstName"] == first && (string?)c["LastName"] == last);
            Reply(context, 200, new { totalSize = count, done = true, records = Array.Empty<object>() });
        }
        else if (Regex.IsMatch(path, @"^/services/data/v[\d.]+/sobjects/Contact/?$", RegexOptions.IgnoreCase) && context.Request.HttpMethod == "POST")
        {
            string? id = SalesforceCreate(folder, JsonNode.Parse(Text(Body(context))) as JsonObject);
            if (id == null)
                Reply(context, 400, new[] { new { errorCode = "REQUIRED_FIELD_MISSING", message = "Required fields are missing: [LastName]" } });
            else
                Reply(context, 201, new { id, success = true, errors = Array.Empty<object>() });
        }
        else if (Regex.IsMatch(path, @"^/services/data/v[\d.]+/composite/?$") && context.Request.HttpMethod == "POST")
        {
            // Each subrequest must be a Contact create; with allOrNone none is kept when one fails.
            var request = JsonNode.Parse(Text(Body(context)))!;
            var items = request["compositeRequest"]?.AsArray() ?? [];
            bool valid = items.All(i => (string?)i!["method"] == "POST" && Regex.IsMatch((string?)i["url"] ?? "", @"^/services/data/v[\d.]+/sobjects/Contact/?$", RegexOptions.IgnoreCase)
                && !string.IsNullOrEmpty((string?)i["body"]?["LastName"]));
            if (items.Count == 0 || !valid)
            {
                Reply(context, 400, new[] { new { errorCode = "INVALID_FIELD", message = "compositeRequest of Contact creates expected" } });
                return Task.CompletedTask;
            }
            var responses = items.Select(i => new
            {
                body = new { id = SalesforceCreate(folder, i!["body"]!.DeepClone().AsObject()), success = true, errors = Array.Empty<object>() },
                httpHeaders = new { },
                httpStatusCode = 201,
                referenceId = (string?)i!["referenceId"],
            }).ToList();
            Reply(context, 200, new { compositeResponse = responses });
        }
        else
            Reply(context, 404, new[] { new { errorCode = "NOT_FOUND", message = "The requested resource does not exist" } });
        return Task.CompletedTask;
    }

    /// <summary>Keeps a Contact (LastName is required, as Salesforce has it); its id, or null when refused.</summary>
    private static string? SalesforceCreate(string folder, JsonObject? contact)
    {
        if (contact == null || string.IsNullOrEmpty((string?)contact["LastName"]))
            return null;
        string id = "003" + Guid.NewGuid().ToString("N")[..15];
        contact["Id"] = id;
        File.WriteAllText(Path.Combine(folder, id + ".json"), contact.ToJsonString());
        return id;
    }
}

// Zoho Analytics: the token call (accounts.zoho.com/oauth/v2/token, a refresh-token grant) hands out "zoho-<n>" for an
// hour; a row post (analyticsapi.zoho.com/restapi/v2/workspaces/<ws>/views/<view>/rows) carrying a token it handed out
// ("Zoho-oauthtoken <token>" in any header) is kept as a file under Root/Zoho/rows/, any other is refused (401).
using System.Net;

namespace CloudServer;

public sealed partial class CloudServer
{
    private const string ZohoService = "Zoho";

    private readonly HashSet<string> zohoTokens = [];

    /// <summary>The folder the analytics rows are kept in.</summary>
    private string ZohoRowsFolder => Path.Combine(Root, ZohoService, "rows");

    /// <summary>The bodies of the analytics rows posted so far, oldest first.</summary>
    public List<string> ZohoRows() => Directory.Exists(ZohoRowsFolder)
        ? Directory.GetFiles(ZohoRowsFolder).Order().Select(File.ReadAllText).ToList() : [];

    partial void RegisterZoho()
    {
        hosts["accounts.zoho.com"] = ZohoToken;
        hosts["analyticsapi.zoho.com"] = ZohoRow;
    }

    private Task ZohoToken(HttpListenerContext context, string path)
    {
        var form = System.Web.HttpUtility.ParseQueryString(System.Text.Encoding.UTF8.GetString(Body(context)));
        if (context.Request.HttpMethod != "POST" || path != "/oauth/v2/token")
            Reply(context, 404, new { error = "not found" });
        else if (form["grant_type"] != "refresh_token" || string.IsNullOrEmpty(form["refresh_token"]) || string.IsNullOrEmpty(form["client_id"]))
            Reply(context, 400, new { error = "invalid_code" });
        else
        {
            string token;
            lock (zohoTokens)
                zohoTokens.Add(token = "zoho-" + Guid.NewGuid().ToString("N"));
            Reply(context, 200, new { access_token = token, api_domain = "https://www.zohoapis.com", token_type = "Bearer", expires_in = 3600 });
        }
        return Task.CompletedTask;
    }

    private Task ZohoRow(HttpListenerContext context, string path)
    {
        bool known;
        lock (zohoTokens)
            known = context.Request.Headers.AllKeys.Any(k => context.Request.Headers[k] is string v
                && v.StartsWith("Zoho-oauthtoken ") && zohoTokens.Contains(v["Zoho-oauthtoken ".Length..].Trim()));
        if (context.Request.HttpMethod != "POST" || !path.StartsWith("/restapi/v2/workspaces/") || !path.EndsWith("/rows"))
            Reply(context, 404, new { status = "failure", data = new { errorCode = 7005, errorMessage = "not found" } });
        else if (!known)
            Reply(context, 401, new { status = "failure", data = new { errorCode = 8535, errorMessage = "Invalid OAuth token" } });
        else
        {
            string folder = Directory.CreateDirectory(ZohoRowsFolder).FullName;
            File.WriteAllBytes(Path.Combine(folder, $"{DateTime.UtcNow:yyyyMMddHHmmssfffffff}-{Guid.NewGuid():N}.txt"), Body(context));
            Reply(context, 200, new { status = "success", summary = "Add row", data = new { } });
        }
        return Task.CompletedTask;
    }
}

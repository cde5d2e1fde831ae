// Microsoft's calls: the token endpoint (login.microsoftonline.com/common/oauth2/v2.0/token), the maker's login service
// for Microsoft contacts (login.example:8001/login-service/social/login/microsoft) and, on graph.microsoft.com,
// v1.0/me and the drive calls: OneDrive's (me/drive/...) and SharePoint's (the site lookup sites/{host}:/{path}, a site's
// default library sites/{site}/drive/... and a library by id drives/{drive}/...). OneDrive files are kept under
// OneDrive/<account>/, SharePoint's under SharePoint/<account>/<site or drive id>/ (a site's id is also the id of its
// default library). A drive item's id is its path under its drive's folder.
using System.Net;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Web;

namespace CloudServer;

public sealed partial class CloudServer
{
    private const string OneDriveService = "OneDrive";
    private const string SharePointService = "SharePoint";
    private const string OutlookService = "Outlook";

    partial void RegisterMicrosoft()
    {
        hosts["login.microsoftonline.com"] = MicrosoftToken;
        hosts["login.example"] = MicrosoftLoginService;
        hosts["graph.microsoft.com"] = MicrosoftGraph;
    }

    // ---- Sign-in -------------------------------------------------------------------------------------------------------

    /// <summary>
    /// An authorization code gives TokenFor(code) and the refresh token "refresh-&lt;code&gt;"; that refresh token gives
    /// the account's token again (and a new refresh token, as Microsoft does) unless the token was expired.
    /// </summary>
    private Task MicrosoftToken(HttpListenerContext context, string path)
    {
        var form = HttpUtility.ParseQueryString(Text(Body(context)));
        string account = GrantedAccount(form);
        if (path is not ("/common/oauth2/v2.0/token" or MicrosoftLogin + "/token") || context.Request.HttpMethod != "POST" || account == null)
            Reply(context, 400, new { error = "invalid_grant" });
        else
            Reply(context, 200, new { token_type = "Bearer", scope = form["scope"] ?? "", expires_in = 3599, access_token = TokenFor(account), refresh_token = "refresh-" + account });
        return Task.CompletedTask;
    }

    private const string MicrosoftLogin = "/login-service/social/login/microsoft";

    /// <summary>
    /// The maker's login service for Microsoft (login.example:8001): its sign-in page sends the browser on to its callback
    /// page with a new code (no sign-in form: each sign-in is a new account); its token call is answered as Microsoft's.
    /// </summary>
    private Task MicrosoftLoginService(HttpListenerContext context, string path)
    {
        if (path == MicrosoftLogin && context.Request.HttpMethod == "GET")
            context.Response.Redirect($"http://login.example:8001{MicrosoftLogin}/callback?code=ms{Guid.NewGuid().ToString("N")[..8]}");
        else if (path == MicrosoftLogin + "/callback")
            Reply(context, 200, new { signed_in = true });
        else
            return MicrosoftToken(context, path);
        return Task.CompletedTask;
    }

    // ---- Graph ---------------------------------------------------------------------------------------------------------

    private Task MicrosoftGraph(HttpListenerContext context, string path)
    {
        string account = Account(context);
        if (account == null)
            return Task.CompletedTask;
        Match match;
        if (path == "/v1.0/me" && context.Request.HttpMethod == "GET")
            Reply(context, 200, new { id = account, displayName = account, mail = account + "@outlook.com", userPrincipalName = account + "@outlook.com" });
        else if (path == "/v1.0/me/contacts")
            OutlookContacts(context, Folder(OutlookService, account, "contacts"));
        else if (path.StartsWith("/v1.0/me/drive/"))
            DriveCall(context, Folder(OneDriveService, account, ""), path["/v1.0/me/drive".Length..], $"https://onedrive.live.com/{account}/");
        else if ((match = Regex.Match(path, @"^/v1\.0/(?:sites/([^/:]+)/drive|drives/([^/:]+))(/.*)$")).Success)
        {
            string drive = match.Groups[1].Success ? match.Groups[1].Value : match.Groups[2].Value;
            DriveCall(context, Folder(SharePointService, account, drive), match.Groups[3].Value, SiteAddress(drive) + "/Shared Documents/");
        }
        else if ((match = Regex.Match(path, @"^/v1\.0/sites/([^/:]+)(?::(/.*))?$")).Success && context.Request.HttpMethod == "GET")
            SharePointSite(context, match.Groups[1].Value, match.Groups[2].Value);
        else
            GraphNotFound(context, path);
        return Task.CompletedTask;
    }

    /// <summary>
    /// me/contacts: POST keeps the contact as &lt;id&gt;.json under Outlook/&lt;account&gt;/contacts/; GET lists them, those whose
    /// given name and surname hold every word of $search ("first last") only, with the fields $select names only.
    /// </summary>
    private static void OutlookContacts(HttpListenerContext context, string folder)
    {
        if (context.Request.HttpMethod == "POST")
        {
            var contact = JsonNode.Parse(Body(context))!.AsObject();
            contact["id"] = Guid.NewGuid().ToString("N");
            File.WriteAllText(Path.Combine(folder, contact["id"] + ".json"), contact.ToJsonString());
            Reply(context, 201, contact);
            return;
        }
        var contacts = Directory.EnumerateFiles(folder, "*.json").Select(f => JsonNode.Parse(File.ReadAllText(f))!.AsObject()).ToList();
        string? search = context.Request.QueryString["$search"]?.Trim('"');
        if (search != null)
            contacts = contacts.Where(c => search.Split(' ', StringSplitOptions.RemoveEmptyEntries).All(word =>
                $"{c["givenName"]} {c["surname"]}".Contains(word, StringComparison.OrdinalIgnoreCase))).ToList();
        string? select = context.Request.QueryString["$select"];
        var value = contacts.Select(c => select == null ? c : new JsonObject(select.Split(',').Where(c.ContainsKey)
            .Select(f => KeyValuePair.Create(f, c[f]?.DeepClone())).Append(KeyValuePair.Create("id", c["id"]?.DeepClone())))).ToList();
        Reply(context, 200, new { value });
    }

    private static void GraphNotFound(HttpListenerContext context, string what) =>
        Reply(context, 404, new { error = new { code = "itemNotFound", message = "The resource could not be found: " + what } });

    /// <summary>
    /// A site by its id, or by host name and path (sites/contoso.sharepoint.com:/sites/Scans): any site of a
    /// *.sharepoint.com host is there; its id is "host,path,segments".
    /// </summary>
    private static void SharePointSite(HttpListenerContext context, string hostOrId, string sitePath)
    {
        string id = hostOrId + (string.IsNullOrEmpty(sitePath.Trim('/')) ? "" : "," + sitePath.Trim('/').Replace('/', ','));
        if (!id.Split(',')[0].EndsWith(".sharepoint.com", StringComparison.OrdinalIgnoreCase))
        {
            GraphNotFound(context, hostOrId + sitePath);
            return;
        }
        Reply(context, 200, new { id, name = id.Split(',').Last(), webUrl = SiteAddress(id) });
    }

    private static string SiteAddress(string siteId) => "https://" + siteId.Replace(',', '/');

    /// <summary>
    /// A drive's calls, path being what follows the drive: root/children (with $filter=folder ne null for folders only),
    /// an item's metadata root:/{path} and the upload PUT root:/{path}:/content, which makes the folders on the way.
    /// </summary>
    private static void DriveCall(HttpListenerContext context, string root, string path, string webBase)
    {
        string method = context.Request.HttpMethod;
        if (path == "/root/children" && method == "GET")
        {
            bool foldersOnly = context.Request.QueryString["$filter"] == "folder ne null";
            var children = Directory.EnumerateDirectories(root).Concat(foldersOnly ? Enumerable.Empty<string>() : Directory.EnumerateFiles(root));
            Reply(context, 200, new { value = children.Select(c => GraphItem(root, c, webBase)).ToList() });
        }
        else if (path.StartsWith("/root:/") && path.EndsWith(":/content") && method == "PUT")
        {
            string file = Path.Combine(root, path["/root:/".Length..^":/content".Length].Trim('/'));
            bool replaced = File.Exists(file);
            Directory.CreateDirectory(Path.GetDirectoryName(file)!);
            File.WriteAllBytes(file, Body(context));
            Reply(context, replaced ? 200 : 201, GraphItem(root, file, webBase));
        }
        else if (path.StartsWith("/root:/") && method == "GET")
        {
            string item = Path.Combine(root, path["/root:/".Length..].TrimEnd(':').Trim('/'));
            if (File.Exists(item) || Directory.Exists(item))
                Reply(context, 200, GraphItem(root, item, webBase));
            else
                GraphNotFound(context, path);
        }
        else
            GraphNotFound(context, path);
    }

    private static JsonObject GraphItem(string root, string path, string webBase)
    {
        string id = Path.GetRelativePath(root, path).Replace('\\', '/');
        var item = new JsonObject
        {
            ["id"] = id,
            ["name"] = Path.GetFileName(path),
            ["webUrl"] = new Uri(webBase + id).AbsoluteUri,
            ["parentReference"] = new JsonObject { ["path"] = "/drive/root:/" + Path.GetDirectoryName(id)?.Replace('\\', '/') },
        };
        if (Directory.Exists(path))
        {
            item["size"] = 0;
            item["folder"] = new JsonObject { ["childCount"] = Directory.EnumerateFileSystemEntries(path).Count() };
        }
        else
        {
            item["size"] = new FileInfo(path).Length;
            item["file"] = new JsonObject { ["mimeType"] = "application/octet-stream" };
        }
        return item;
    }
}

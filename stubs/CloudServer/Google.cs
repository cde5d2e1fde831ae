// Google's calls: the OAuth token endpoint (oauth2.googleapis.com/token) and, on www.googleapis.com, the user-info call,
// the Drive v3 files list and the multipart upload. A Drive file's or folder's id is its path under the account's
// folder ("root" is the account's folder itself).
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Web;

namespace CloudServer;

public sealed partial class CloudServer
{
    private const string GoogleService = "GoogleDrive";
    private const string GoogleFolderType = "application/vnd.google-apps.folder";

    partial void RegisterGoogle()
    {
        hosts["oauth2.googleapis.com"] = GoogleToken;
        hosts["www.googleapis.com"] = GoogleApi;
        hosts["people.googleapis.com"] = GooglePeople;
    }

    private const string GoogleContactsService = "GoogleContacts";

    /// <summary>
    /// People API: people:createContact keeps the person as c&lt;id&gt;.json under GoogleContacts/&lt;account&gt;/contacts/;
    /// contactGroups lists the account's labels (myContacts, friends, family, coworkers); contactGroups/{id}/members:modify
    /// adds each of resourceNamesToAdd to the label (the person's memberships), 400 when one is not there.
    /// </summary>
    private Task GooglePeople(HttpListenerContext context, string path)
    {
        string account = Account(context);
        if (account == null)
            return Task.CompletedTask;
        string folder = Folder(GoogleContactsService, account, "contacts");
        string method = context.Request.HttpMethod;
        var modify = System.Text.RegularExpressions.Regex.Match(path, "^/v1/(contactGroups/[^/]+)/members:modify$");
        if (path == "/v1/people:createContact" && method == "POST")
        {
            var person = JsonNode.Parse(Body(context))!.AsObject();
            string id = "c" + Guid.NewGuid().ToString("N");
            person["resourceName"] = "people/" + id;
            File.WriteAllText(Path.Combine(folder, id + ".json"), person.ToJsonString());
            Reply(context, 200, person);
        }
        else if (path == "/v1/contactGroups" && method == "GET")
            Reply(context, 200, new { contactGroups = new[] { "myContacts", "friends", "family", "coworkers" }.Select(g =>
                new { resourceName = "contactGroups/" + g, groupType = "SYSTEM_CONTACT_GROUP", name = g, formattedName = g }) });
        else if (modify.Success && method == "POST")
        {
            var add = JsonNode.Parse(Body(context))?["resourceNamesToAdd"]?.AsArray().Select(n => n!.ToString()).ToList() ?? [];
            var files = add.Select(name => Path.Combine(folder, name.Replace("people/", "") + ".json")).ToList();
            if (files.Any(f => !File.Exists(f)))
            {
                Reply(context, 400, new { error = new { code = 400, message = "Person not found", status = "INVALID_ARGUMENT" } });
                return Task.CompletedTask;
            }
            foreach (string file in files)
            {
                var person = JsonNode.Parse(File.ReadAllText(file))!.AsObject();
                if (person["memberships"] is not JsonArray memberships)
                    person["memberships"] = memberships = [];
                memberships.Add(new JsonObject { ["contactGroupMembership"] = new JsonObject { ["contactGroupResourceName"] = modify.Groups[1].Value } });
                File.WriteAllText(file, person.ToJsonString());
            }
            Reply(context, 200, new { });
        }
        else
            Reply(context, 404, new { error = new { code = 404, message = "Not Found" } });
        return Task.CompletedTask;
    }

    /// <summary>
    /// An authorization code (sent with its PKCE verifier) gives TokenFor(code) and the refresh token "refresh-&lt;code&gt;";
    /// that refresh token gives the account's token again unless it was expired.
    /// </summary>
    private Task GoogleToken(HttpListenerContext context, string path)
    {
        var form = HttpUtility.ParseQueryString(Text(Body(context)));
        string account = GrantedAccount(form, requireVerifier: true);
        if (path != "/token" || context.Request.HttpMethod != "POST" || account == null)
            Reply(context, 400, new { error = "invalid_grant" });
        else if (form["grant_type"] == "authorization_code")
            Reply(context, 200, new { access_token = TokenFor(account), refresh_token = "refresh-" + account, expires_in = 3599, token_type = "Bearer" });
        else
            Reply(context, 200, new { access_token = TokenFor(account), expires_in = 3599, token_type = "Bearer" });
        return Task.CompletedTask;
    }

    private Task GoogleApi(HttpListenerContext context, string path)
    {
        string account = Account(context);
        if (account == null)
            return Task.CompletedTask;
        string root = Folder(GoogleService, account, "");
        var query = HttpUtility.ParseQueryString(context.Request.Url!.Query);
        if (path == "/oauth2/v1/userinfo" && context.Request.HttpMethod == "GET")
            Reply(context, 200, new { id = account, email = account + "@gmail.com", verified_email = true });
        else if (path == "/drive/v3/files" && context.Request.HttpMethod == "GET")
            Reply(context, 200, new { kind = "drive#fileList", files = GoogleList(root, query["q"] ?? "") });
        else if (path == "/upload/drive/v3/files" && context.Request.HttpMethod == "POST" && query["uploadType"] == "multipart")
            GoogleUpload(context, root);
        else
            Reply(context, 404, new { error = new { code = 404, message = "Not Found" } });
        return Task.CompletedTask;
    }

    /// <summary>The files list: q's folder-type, "'ID' in parents" and trashed=false terms are heeded (nothing is trashed).</summary>
    private static List<JsonObject> GoogleList(string root, string q)
    {
        bool foldersOnly = q.Contains($"mimeType='{GoogleFolderType}'");
        var parent = System.Text.RegularExpressions.Regex.Match(q, @"'([^']*)'\s+in\s+parents");
        string under = parent.Success ? GooglePath(root, parent.Groups[1].Value) : root;
        if (!Directory.Exists(under))
            return [];
        var option = parent.Success ? SearchOption.TopDirectoryOnly : SearchOption.AllDirectories;
        var folders = Directory.EnumerateDirectories(under, "*", option).Select(d => GoogleResource(root, d));
        var files = foldersOnly ? Enumerable.Empty<JsonObject>() : Directory.EnumerateFiles(under, "*", option).Select(f => GoogleResource(root, f));
        return folders.Concat(files).ToList();
    }

    private static string GooglePath(string root, string id) => id == "root" ? root : Path.Combine(root, id);

    private static JsonObject GoogleResource(string root, string path)
    {
        string id = Path.GetRelativePath(root, path).Replace('\\', '/');
        string parent = Path.GetDirectoryName(id);
        bool folder = Directory.Exists(path);
        var resource = new JsonObject
        {
            ["kind"] = "drive#file",
            ["id"] = id,
            ["name"] = Path.GetFileName(path),
            ["mimeType"] = folder ? GoogleFolderType : "application/octet-stream",
            ["parents"] = new JsonArray(string.IsNullOrEmpty(parent) ? "root" : parent),
            ["webViewLink"] = $"https://drive.google.com/{(folder ? "drive/folders" : "file/d")}/{id}{(folder ? "" : "/view")}",
        };
        if (!folder)
            resource["size"] = new FileInfo(path).Length.ToString();
        return resource;
    }

    /// <summary>
    /// A multipart upload (multipart/related or multipart/form-data): the metadata JSON part first (name, mimeType,
    /// parents), the file's bytes second. The file is kept in its parent folder under its name.
    /// </summary>
    private static void GoogleUpload(HttpListenerContext context, string root)
    {
        var parts = MultipartParts(Body(context), context.Request.ContentType ?? "");
        if (parts.Count != 2)
        {
            Reply(context, 400, new { error = new { code = 400, message = "Multipart body must have metadata and media parts" } });
            return;
        }
        var metadata = JsonNode.Parse(Text(parts[0]))!.AsObject();
        string name = (string)metadata["name"];
        string parent = (string)metadata["parents"]?.AsArray().FirstOrDefault() ?? "root";
        string folder = GooglePath(root, parent);
        if (string.IsNullOrEmpty(name) || name.Contains('/') || !Directory.Exists(folder))
        {
            Reply(context, 404, new { error = new { code = 404, message = "File not found: " + parent } });
            return;
        }
        string path = Path.Combine(folder, name);
        File.WriteAllBytes(path, parts[1]);
        var resource = GoogleResource(root, path);
        resource["mimeType"] = (string)metadata["mimeType"] ?? "application/octet-stream";
        Reply(context, 200, resource);
    }

    /// <summary>The bodies of a multipart body's parts, in order.</summary>
    private static List<byte[]> MultipartParts(byte[] body, string contentType)
    {
        var parts = new List<byte[]>();
        string boundary = contentType.Split(';').Select(p => p.Trim()).FirstOrDefault(p => p.StartsWith("boundary="))?["boundary=".Length..].Trim('"');
        if (boundary == null)
            return parts;
        byte[] delimiter = Encoding.ASCII.GetBytes("--" + boundary);
        byte[] headersEnd = Encoding.ASCII.GetBytes("\r\n\r\n");
        int start = body.AsSpan().IndexOf(delimiter);
        while (start >= 0)
        {
            int from = start + delimiter.Length;
            int next = body.AsSpan(from).IndexOf(delimiter);
            if (next < 0)
                break;
            next += from;
            int content = body.AsSpan(from, next - from).IndexOf(headersEnd);
            if (content >= 0)
            {
                content += from + headersEnd.Length;
                // The part's body ends before the CRLF that precedes the next delimiter.
                parts.Add(body[content..Math.Max(content, next - 2)]);
            }
            start = next;
        }
        return parts;
    }
}

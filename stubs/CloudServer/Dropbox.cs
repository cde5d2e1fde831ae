// Dropbox's calls: the OAuth token endpoint (api.dropbox.com and api.dropboxapi.com /oauth2/token), the account call
// (users/get_current_account) and API v2's files routes as the Dropbox.Api stand-in sends them: list_folder, get_metadata,
// get_temporary_link on api.dropboxapi.com, upload on content.dropboxapi.com. A Dropbox path ("" or "/Scans/Doc_1.pdf")
// is a path under the account's folder, matched without regard to case as Dropbox does.
using System.Net;
using System.Text.Json.Nodes;
using System.Web;

namespace CloudServer;

public sealed partial class CloudServer
{
    private const string DropboxService = "Dropbox";

    partial void RegisterDropbox()
    {
        hosts["api.dropbox.com"] = DropboxApi;
        hosts["api.dropboxapi.com"] = DropboxApi;
        hosts["content.dropboxapi.com"] = DropboxContent;
    }

    /// <summary>
    /// An authorization code gives TokenFor(code) and the refresh token "refresh-&lt;code&gt;"; that refresh token gives the
    /// account's token again unless it was expired.
    /// </summary>
    private void DropboxToken(HttpListenerContext context)
    {
        var form = HttpUtility.ParseQueryString(Text(Body(context)));
        string account = GrantedAccount(form);
        if (context.Request.HttpMethod != "POST" || account == null)
            Reply(context, 400, new { error = "invalid_grant" });
        else if (form["grant_type"] == "authorization_code")
            Reply(context, 200, new { access_token = TokenFor(account), refresh_token = "refresh-" + account, expires_in = 14400, token_type = "bearer", account_id = "dbid:" + account });
        else
            Reply(context, 200, new { access_token = TokenFor(account), expires_in = 14400, token_type = "bearer" });
    }

    private Task DropboxApi(HttpListenerContext context, string path)
    {
        if (path == "/oauth2/token")
        {
            DropboxToken(context);
            return Task.CompletedTask;
        }
        string account = Account(context);
        if (account == null)
            return Task.CompletedTask;
        string root = Folder(DropboxService, account, "");
        if (path == "/2/users/get_current_account")
        {
            Reply(context, 200, new { account_id = "dbid:" + account, email = account + "@example.com", email_verified = true, name = new { display_name = account } });
            return Task.CompletedTask;
        }
        var arg = JsonNode.Parse(Text(Body(context)) is { Length: > 0 } body ? body : "{}")!;
        string found = DropboxFind(root, (string)arg["path"] ?? "");
        bool exists = File.Exists(found) || Directory.Exists(found);
        if (!path.StartsWith("/2/files/") || context.Request.HttpMethod != "POST")
            Reply(context, 404, new { error = "Not Found" });
        else if (!exists)
            DropboxPathError(context, "not_found");
        else if (path == "/2/files/get_metadata")
            Reply(context, 200, DropboxMetadata(root, found, true));
        else if (path == "/2/files/get_temporary_link" && File.Exists(found))
            Reply(context, 200, new { metadata = DropboxMetadata(root, found, false), link = "https://dl.dropboxusercontent.com/apitl/1/" + Uri.EscapeDataString(account + DropboxPath(root, found)) });
        else if (path == "/2/files/list_folder" && Directory.Exists(found))
        {
            var option = (bool?)arg["recursive"] == true ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
            var entries = Directory.EnumerateFileSystemEntries(found, "*", option).Select(e => DropboxMetadata(root, e, true)).ToList();
            Reply(context, 200, new { entries, cursor = "", has_more = false });
        }
        else
            DropboxPathError(context, "not_file");
        return Task.CompletedTask;
    }

    /// <summary>files/upload: the argument is the Dropbox-API-Arg header, the body is the file; folders are made as needed.</summary>
    private Task DropboxContent(HttpListenerContext context, string path)
    {
        string account = Account(context);
        if (account == null)
            return Task.CompletedTask;
        if (path != "/2/files/upload" || context.Request.HttpMethod != "POST")
        {
            Reply(context, 404, new { error = "Not Found" });
            return Task.CompletedTask;
        }
        string root = Folder(DropboxService, account, "");
        var arg = JsonNode.Parse(context.Request.Headers["Dropbox-API-Arg"] ?? "{}")!;
        string file = DropboxFind(root, (string)arg["path"] ?? "");
        if (Directory.Exists(file) || file == root)
        {
            DropboxPathError(context, "conflict");
            return Task.CompletedTask;
        }
        Directory.CreateDirectory(Path.GetDirectoryName(file)!);
        File.WriteAllBytes(file, Body(context));
        Reply(context, 200, DropboxMetadata(root, file, false));
        return Task.CompletedTask;
    }

    /// <summary>A route's path error (409), as Dropbox gives it: {"error_summary": "path/not_found/..", "error": {".tag": "path", ...}}.</summary>
    private static void DropboxPathError(HttpListenerContext context, string reason) =>
        Reply(context, 409, new JsonObject
        {
            ["error_summary"] = $"path/{reason}/..",
            ["error"] = new JsonObject { [".tag"] = "path", ["path"] = new JsonObject { [".tag"] = reason } },
        });

    /// <summary>The local path of a Dropbox path: each segment is an existing entry of that name in any case, else the name as given.</summary>
    private static string DropboxFind(string root, string path)
    {
        string found = root;
        foreach (string name in path.Split('/', StringSplitOptions.RemoveEmptyEntries))
        {
            string next = Directory.Exists(found)
                ? Directory.EnumerateFileSystemEntries(found).FirstOrDefault(e => string.Equals(Path.GetFileName(e), name, StringComparison.OrdinalIgnoreCase))
                : null;
            found = next ?? Path.Combine(found, name);
        }
        return found;
    }

    private static string DropboxPath(string root, string path) => "/" + Path.GetRelativePath(root, path).Replace('\\', '/');

    /// <summary>A file's or folder's metadata; tagged (".tag") where the route's result may be either.</summary>
    private static JsonObject DropboxMetadata(string root, string path, bool tagged)
    {
        string display = DropboxPath(root, path);
        var metadata = new JsonObject();
        if (tagged)
            metadata[".tag"] = File.Exists(path) ? "file" : "folder";
        metadata["name"] = Path.GetFileName(path);
        metadata["path_lower"] = display.ToLowerInvariant();
        metadata["path_display"] = display;
        metadata["id"] = "id:" + Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(display.ToLowerInvariant())))[..16].ToLowerInvariant();
        if (File.Exists(path))
        {
            var info = new FileInfo(path);
            metadata["size"] = info.Length;
            metadata["client_modified"] = info.LastWriteTimeUtc.ToString("yyyy-MM-ddTHH:mm:ssZ");
            metadata["server_modified"] = info.LastWriteTimeUtc.ToString("yyyy-MM-ddTHH:mm:ssZ");
        }
        return metadata;
    }
}

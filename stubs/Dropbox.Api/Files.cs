// Stands in for the Dropbox .NET SDK's files routes and types (Dropbox.Api package, not served): POSTs to Dropbox API v2's files endpoints.
using System.Net;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using Dropbox.Api.FileProperties;

namespace Dropbox.Api.Files;

public class FilesUserRoutes
{
    private readonly HttpClient httpClient;
    private readonly string apiBase;
    private readonly string contentBase;

    internal FilesUserRoutes(HttpClient httpClient, string apiBase, string contentBase)
    {
        this.httpClient = httpClient;
        this.apiBase = apiBase;
        this.contentBase = contentBase;
    }

    public async Task<ListFolderResult> ListFolderAsync(string path, bool recursive, bool includeMediaInfo, bool includeDeleted,
        bool includeHasExplicitSharedMembers, bool includeMountedFolders)
    {
        var arg = new JsonObject
        {
            ["path"] = path,
            ["recursive"] = recursive,
            ["include_media_info"] = includeMediaInfo,
            ["include_deleted"] = includeDeleted,
            ["include_has_explicit_shared_members"] = includeHasExplicitSharedMembers,
            ["include_mounted_folders"] = includeMountedFolders,
        };
        using JsonDocument result = await RpcAsync("list_folder", arg);
        return new ListFolderResult(result.RootElement.GetProperty("entries").EnumerateArray().Select(Metadata.FromJson).ToList());
    }

    public async Task<FileMetadata> UploadAsync(string path, WriteMode mode, bool autorename, DateTime? clientModified, bool mute,
        IEnumerable<PropertyGroup> propertyGroups, bool strictConflict, string contentHash, Stream body)
    {
        var arg = new JsonObject
        {
            ["path"] = path,
            ["mode"] = mode.Tag,
            ["autorename"] = autorename,
            ["mute"] = mute,
            ["strict_conflict"] = strictConflict,
        };
        if (clientModified != null)
            arg["client_modified"] = clientModified.Value.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ");
        if (contentHash != null)
            arg["content_hash"] = contentHash;
        // PropertyGroup carries no fields here, so property groups are not sent.

        using var request = new HttpRequestMessage(HttpMethod.Post, contentBase + "/2/files/upload");
        // The default encoder escapes non-ASCII characters, which the header requires.
        request.Headers.Add("Dropbox-API-Arg", arg.ToJsonString());
        request.Content = new StreamContent(body);
        request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
        using JsonDocument result = await SendAsync(request, "upload");
        return (FileMetadata)Metadata.FromJson(result.RootElement, "file");
    }

    public async Task<GetTemporaryLinkResult> GetTemporaryLinkAsync(string path)
    {
        using JsonDocument result = await RpcAsync("get_temporary_link", new JsonObject { ["path"] = path });
        return new GetTemporaryLinkResult(result.RootElement.GetProperty("link").GetString());
    }

    public async Task<Metadata> GetMetadataAsync(string path)
    {
        using JsonDocument result = await RpcAsync("get_metadata", new JsonObject { ["path"] = path });
        return Metadata.FromJson(result.RootElement);
    }

    private async Task<JsonDocument> RpcAsync(string route, JsonObject arg)
    {
        using var request = new HttpRequestMessage(HttpMethod.Post, apiBase + "/2/files/" + route);
        request.Content = new StringContent(arg.ToJsonString(), Encoding.UTF8);
        request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
        return await SendAsync(request, route);
    }

    private async Task<JsonDocument> SendAsync(HttpRequestMessage request, string route)
    {
        using HttpResponseMessage response = await httpClient.SendAsync(request);
        string text = await response.Content.ReadAsStringAsync();
        if (response.IsSuccessStatusCode)
            return JsonDocument.Parse(text);

        // 409 carries the route's own error: {"error_summary": "path/not_found/..", "error": {".tag": "path", ...}}.
        if (response.StatusCode == HttpStatusCode.Conflict && route == "get_metadata")
        {
            string summary = text;
            try
            {
                using JsonDocument error = JsonDocument.Parse(text);
                if (error.RootElement.TryGetProperty("error_summary", out JsonElement s))
                    summary = s.GetString();
            }
            catch (JsonException)
            {
            }
            throw new ApiException<GetMetadataError>(new GetMetadataError(), summary);
        }
        throw new HttpRequestException($"Dropbox {route} failed: {(int)response.StatusCode} {text}", null, response.StatusCode);
    }
}

public class ListFolderResult
{
    public ListFolderResult(IList<Metadata> entries)
    {
        Entries = entries;
    }

    public IList<Metadata> Entries { get; }
}

public class GetTemporaryLinkResult
{
    public GetTemporaryLinkResult(string link)
    {
        Link = link;
    }

    public string Link { get; }
}

public class GetMetadataError
{
}

public class Metadata
{
    public string Name { get; init; }

    public string PathLower { get; init; }

    public bool IsFile => this is FileMetadata;

    public bool IsFolder => this is FolderMetadata;

    // tag is the entry's ".tag" ("file", "folder", "deleted") unless the route's result type fixes it.
    internal static Metadata FromJson(JsonElement e) => FromJson(e, e.GetProperty(".tag").GetString());

    internal static Metadata FromJson(JsonElement e, string tag)
    {
        string name = e.GetProperty("name").GetString();
        string pathLower = e.TryGetProperty("path_lower", out JsonElement p) ? p.GetString() : null;
        return tag switch
        {
            "file" => new FileMetadata { Name = name, PathLower = pathLower, Id = e.GetProperty("id").GetString(), Size = e.GetProperty("size").GetUInt64() },
            "folder" => new FolderMetadata { Name = name, PathLower = pathLower },
            _ => new Metadata { Name = name, PathLower = pathLower },
        };
    }
}

public class FileMetadata : Metadata
{
    public string Id { get; init; }

    public ulong Size { get; init; }
}

public class FolderMetadata : Metadata
{
}

public abstract class WriteMode
{
    internal abstract string Tag { get; }

    public sealed class Overwrite : WriteMode
    {
        public static readonly Overwrite Instance = new Overwrite();

        internal override string Tag => "overwrite";
    }
}

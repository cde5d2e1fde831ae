// Stands in for the Dropbox .NET SDK's DropboxClient and ApiException (Dropbox.Api package, not served): Dropbox API v2 over HTTP with System.Text.Json.
using System.Net.Http.Headers;
using Dropbox.Api.Files;

namespace Dropbox.Api;

public sealed class DropboxClient : IDisposable
{
    private readonly HttpClient httpClient = new HttpClient();

    // DROPBOX_API_BASE, when set (e.g. http://127.0.0.1:PORT), is used for both the RPC and the content host.
    public DropboxClient(string oauth2AccessToken)
    {
        string baseAddress = Environment.GetEnvironmentVariable("DROPBOX_API_BASE");
        string apiBase = string.IsNullOrWhiteSpace(baseAddress) ? "https://api.dropboxapi.com" : baseAddress.TrimEnd('/');
        string contentBase = string.IsNullOrWhiteSpace(baseAddress) ? "https://content.dropboxapi.com" : baseAddress.TrimEnd('/');
        httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", oauth2AccessToken);
        Files = new FilesUserRoutes(httpClient, apiBase, contentBase);
    }

    public FilesUserRoutes Files { get; }

    public void Dispose() => httpClient.Dispose();
}

public class ApiException<TError> : Exception
{
    public ApiException(TError errorResponse, string errorSummary) : base(errorSummary)
    {
        ErrorResponse = errorResponse;
    }

    public TError ErrorResponse { get; }
}

// Stands in for the Dropbox .NET SDK's DropboxClient and ApiException (Dropbox.Api package, not served): Dropbox API v2 over HTTP with System.Text.Json.
using System.Net.Http.Headers;
using Dropbox.Api.Files;

namespace Dropbox.Api;

public sealed class DropboxClient : IDisposable
{
    private readonly HttpClient httpClient = new HttpClient();

    // Dropbox's own RPC and content hosts (a run or test points them at the stand-in server with CLOUD_SERVER, README).
    public DropboxClient(string oauth2AccessToken)
    {
        httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", oauth2AccessToken);
        Files = new FilesUserRoutes(httpClient, "https://api.dropboxapi.com", "https://content.dropboxapi.com");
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

// Stands in for the cloud services 007_WeltaTra calls (Google Drive, Dropbox, Microsoft Graph for OneDrive and SharePoint,
// their token endpoints): a loopback HTTP server. A request for https://HOST/PATH arrives as http://127.0.0.1:PORT/HOST/PATH
// (MauiHost rewrites the app's requests while CLOUD_SERVER names this server's address). Each service's calls are answered
// in its own file; uploads are kept under Root/<service>/<account>/<folder>/.
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;

namespace CloudServer;

public sealed partial class CloudServer : IDisposable
{
    private readonly HttpListener listener = new();
    private readonly Dictionary<string, Func<HttpListenerContext, string, Task>> hosts = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>http://127.0.0.1:PORT, the value for CLOUD_SERVER.</summary>
    public string BaseAddress { get; }

    /// <summary>The folder the accounts' files are kept in.</summary>
    public string Root { get; }

    private CloudServer(string root, int port)
    {
        Root = Directory.CreateDirectory(root).FullName;
        BaseAddress = $"http://127.0.0.1:{port}";
        RegisterGoogle();
        RegisterDropbox();
        RegisterMicrosoft();
        RegisterSalesforce();
        RegisterZapier();
        RegisterAppInfo();
        RegisterZoho();
        listener.Prefixes.Add(BaseAddress + "/");
        listener.Start();
        _ = Task.Run(Serve);
    }

    partial void RegisterGoogle();
    partial void RegisterDropbox();
    partial void RegisterMicrosoft();
    partial void RegisterSalesforce();
    partial void RegisterZapier();
    partial void RegisterAppInfo();
    partial void RegisterZoho();

    /// <summary>Starts the server on a free loopback port (or the one given), keeping files under root.</summary>
    public static CloudServer Start(string root, int port = 0)
    {
        if (port == 0)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
        }
        return new CloudServer(root, port);
    }

    public static void Main(string[] args)
    {
        using var server = Start(args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "cloud-server"), args.Length > 1 ? int.Parse(args[1]) : 0);
        Console.WriteLine($"CLOUD_SERVER={server.BaseAddress}  (files in {server.Root}; Ctrl+C ends)");
        var end = new ManualResetEventSlim();
        Console.CancelKeyPress += (_, e) => { e.Cancel = true; end.Set(); };
        end.Wait();
    }

    private async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = await listener.GetContextAsync();
            }
            catch (Exception) when (!listener.IsListening)
            {
                return;
            }
            _ = Task.Run(() => Answer(context));
        }
    }

    private async Task Answer(HttpListenerContext context)
    {
        try
        {
            // The first segment is the host the app asked for; the rest is its path.
            string path = context.Request.Url!.AbsolutePath.TrimStart('/');
            int slash = path.IndexOf('/');
            string host = slash < 0 ? path : path[..slash];
            string rest = slash < 0 ? "/" : path[slash..];
            Console.WriteLine($"CloudServer: {context.Request.HttpMethod} {host}{rest}");
            if (hosts.TryGetValue(host, out var handle))
                await handle(context, Uri.UnescapeDataString(rest));
            else
                Reply(context, 404, new { error = "no such service here: " + host });
        }
        catch (Exception e)
        {
            Reply(context, 500, new { error = e.Message });
        }
        finally
        {
            context.Response.Close();
        }
    }

    /// <summary>Writes a JSON answer.</summary>
    private static void Reply(HttpListenerContext context, int status, object body)
    {
        var bytes = JsonSerializer.SerializeToUtf8Bytes(body);
        context.Response.StatusCode = status;
        context.Response.ContentType = "application/json";
        context.Response.OutputStream.Write(bytes);
    }

    /// <summary>The request's body as bytes.</summary>
    private static byte[] Body(HttpListenerContext context)
    {
        using var buffer = new MemoryStream();
        context.Request.InputStream.CopyTo(buffer);
        return buffer.ToArray();
    }

    /// <summary>The bearer token of the request, or null.</summary>
    private static string? Bearer(HttpListenerContext context)
    {
        string? header = context.Request.Headers["Authorization"];
        return header != null && header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? header[7..].Trim() : null;
    }

    /// <summary>
    /// The token endpoints hand out "token-&lt;code&gt;" for any code; a request is for the account of its token,
    /// and one whose token doesn't start so is refused (401). Expire() makes a token refused.
    /// </summary>
    private readonly HashSet<string> expired = [];

    public void Expire(string token) => expired.Add(token);

    private static string TokenFor(string code) => "token-" + code;

    /// <summary>
    /// The account a token request (a form) is for: an authorization code's (sent with its PKCE verifier where the
    /// service asks for one), or a refresh token "refresh-&lt;code&gt;"'s unless its token was expired; null when refused.
    /// </summary>
    private string? GrantedAccount(System.Collections.Specialized.NameValueCollection form, bool requireVerifier = false) => form["grant_type"] switch
    {
        "authorization_code" when !string.IsNullOrEmpty(form["code"]) && (!requireVerifier || !string.IsNullOrEmpty(form["code_verifier"])) => form["code"],
        "refresh_token" when form["refresh_token"]?.StartsWith("refresh-") == true && !expired.Contains(TokenFor(form["refresh_token"]!["refresh-".Length..])) => form["refresh_token"]!["refresh-".Length..],
        _ => null,
    };

    private string? Account(HttpListenerContext context)
    {
        string? token = Bearer(context);
        if (token == null || !token.StartsWith("token-") || expired.Contains(token))
        {
            Reply(context, 401, new { error = "invalid_token" });
            return null;
        }
        return token["token-".Length..];
    }

    /// <summary>The folder of an account's folder path on a service, made if missing.</summary>
    public string Folder(string service, string account, string folderPath) =>
        Directory.CreateDirectory(Path.Combine(Root, service, account, folderPath.Trim('/'))).FullName;

    private static string Text(byte[] bytes) => Encoding.UTF8.GetString(bytes);

    public void Dispose() => listener.Close();
}

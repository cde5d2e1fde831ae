// Points the app's web requests at this machine while CLOUD_SERVER names a server (stubs/CloudServer): a request for
// https://HOST/PATH goes to CLOUD_SERVER/HOST/PATH. Unset, the app's own addresses stay.
using System.Diagnostics;
using System.Net.Http;

namespace MauiHost;

internal sealed class CloudRedirect : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
{
    public static void Start() => DiagnosticListener.AllListeners.Subscribe(new CloudRedirect());

    public void OnNext(DiagnosticListener listener)
    {
        // HttpClient tells this listener of each request before it is sent.
        if (listener.Name == "HttpHandlerDiagnosticListener")
            listener.Subscribe(this, (name, _, _) => name.StartsWith("System.Net.Http"));
    }

    public void OnNext(KeyValuePair<string, object> value)
    {
        if (value.Key is not ("System.Net.Http.Request" or "System.Net.Http.HttpRequestOut.Start"))
            return;
        if (value.Value?.GetType().GetProperty("Request")?.GetValue(value.Value) is not HttpRequestMessage request)
            return;
        string address = Environment.GetEnvironmentVariable("CLOUD_SERVER");
        var uri = request.RequestUri;
        if (string.IsNullOrWhiteSpace(address) || uri == null || !uri.IsAbsoluteUri)
            return;
        var server = new Uri(address);
        if (uri.Authority == server.Authority)
            return;
        request.RequestUri = new Uri(server, "/" + uri.Host + uri.PathAndQuery);
    }

    public void OnCompleted() { }

    public void OnError(Exception error) { }
}

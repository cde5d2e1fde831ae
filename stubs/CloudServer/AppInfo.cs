// The app's download host (downloads.example, www.downloads.example): the app-information text, the installer and the
// model zips are the files the run puts under AppInfoFolder at their path (e.g. AppInfoFolder/scanx/appinfo), served
// with their length, or chunked with none while SendChunked is set; any other path answers 404.
using System.Net;

namespace CloudServer;

public sealed partial class CloudServer
{
    /// <summary>The folder the download host's files are served from, by their path.</summary>
    public string AppInfoFolder => Directory.CreateDirectory(Path.Combine(Root, "AppInfo")).FullName;

    /// <summary>Serves the files without a Content-Length (chunked), as some download hosts do.</summary>
    public bool SendChunked { get; set; }

    partial void RegisterAppInfo()
    {
        hosts["downloads.example"] = AppInfoFile;
        hosts["www.downloads.example"] = AppInfoFile;
    }

    private async Task AppInfoFile(HttpListenerContext context, string path)
    {
        string file = Path.GetFullPath(Path.Combine(AppInfoFolder, path.TrimStart('/')));
        if (context.Request.HttpMethod != "GET" || !file.StartsWith(AppInfoFolder + Path.DirectorySeparatorChar) || !File.Exists(file))
        {
            Reply(context, 404, new { error = "not found" });
            return;
        }
        byte[] bytes = await File.ReadAllBytesAsync(file);
        context.Response.StatusCode = 200;
        context.Response.ContentType = "application/octet-stream";
        if (SendChunked)
            context.Response.SendChunked = true;
        else
            context.Response.ContentLength64 = bytes.Length;
        await context.Response.OutputStream.WriteAsync(bytes);
    }
}

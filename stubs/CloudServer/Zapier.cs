// Zapier's catch hooks (hooks.zapier.com/hooks/catch/<id>/<key>/): each JSON post to a hook is kept as a file under
// Root/Zapier/<hook path>/ and answered as Zapier does; a retired hook answers 410 Gone, any other path 404.
using System.Net;

namespace CloudServer;

public sealed partial class CloudServer
{
    private const string ZapierService = "Zapier";

    private readonly HashSet<string> retiredHooks = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>Makes the hook at the path (e.g. "/hooks/catch/1/abc/") refuse posts, as a deleted Zap's hook does.</summary>
    public void RetireHook(string hookPath) => retiredHooks.Add(hookPath.Trim('/'));

    /// <summary>The folder the posts to a hook path are kept in.</summary>
    public string HookFolder(string hookPath) => Path.Combine(Root, ZapierService, hookPath.Trim('/'));

    partial void RegisterZapier()
    {
        hosts["hooks.zapier.com"] = ZapierHook;
    }

    private Task ZapierHook(HttpListenerContext context, string path)
    {
        string hook = path.Trim('/');
        if (context.Request.HttpMethod != "POST" || !hook.StartsWith("hooks/catch/"))
            Reply(context, 404, new { status = "error", message = "not found" });
        else if (retiredHooks.Contains(hook))
            Reply(context, 410, new { status = "error", message = "This hook is gone." });
        else
        {
            string folder = Directory.CreateDirectory(HookFolder(hook)).FullName;
            string id = Guid.NewGuid().ToString();
            File.WriteAllBytes(Path.Combine(folder, $"{DateTime.UtcNow:yyyyMMddHHmmssfffffff}-{id}.json"), Body(context));
            Reply(context, 200, new { id, request_id = id, attempt = id, status = "success" });
        }
        return Task.CompletedTask;
    }
}

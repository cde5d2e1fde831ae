using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Program.Tests;

public class LlamaWorkerTests
{
    private static (int code, string output) Run(params string[] args)
    {
        var info = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
        info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "LlamaWorker.dll"));
        foreach (var arg in args) info.ArgumentList.Add(arg);
        using var process = Process.Start(info)!;
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return (process.ExitCode, output);
    }

    // The CPU backend package ships a libllama.so that loads on this machine.
    private static string GoodLibrary()
    {
        string arch = RuntimeInformation.ProcessArchitecture == Architecture.Arm64 ? "arm64" : "x64";
        return Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "runtimes", $"linux-{arch}", "native"), "libllama.so", SearchOption.AllDirectories)
            .OrderBy(p => !p.Contains("noavx")).First();
    }

    [Fact]
    public void LoadsAGoodLibrary_InEitherModeCaseInsensitive()
    {
        var (code, output) = Run(GoodLibrary(), "CUDA");
        Assert.Equal(0, code);
        Assert.Contains("[SUCCESS]", output);
        Assert.Equal(0, Run(GoodLibrary(), "vulkan").code);
    }

    [Fact]
    public void ExitCodes_ForBadInput()
    {
        Assert.Equal(2, Run().code);
        Assert.Equal(2, Run(GoodLibrary()).code);
        Assert.Equal(3, Run(Path.Combine(AppContext.BaseDirectory, "missing.so"), "cuda").code);
        Assert.Equal(3, Run(GoodLibrary(), "cpu").code);
        // A file that is not a llama library fails to load.
        Assert.Equal(1, Run(Path.Combine(AppContext.BaseDirectory, "LlamaWorker.dll"), "cuda").code);
    }
}

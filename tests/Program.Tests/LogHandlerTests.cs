using LanreviaLogHandler;

namespace Program.Tests;

public class LogHandlerTests : IDisposable
{
    private readonly string _folder = Path.Combine(Path.GetTempPath(), "log-" + Guid.NewGuid().ToString("N"));

    private string ReadLog()
    {
        var files = Directory.Exists(_folder) ? Directory.GetFiles(_folder) : Array.Empty<string>();
        return string.Concat(files.Select(File.ReadAllText));
    }

    [Fact]
    public void AtAll_AppendsLevelTextAndExceptionStackToTheLogFile()
    {
        LogHandler.SetLoggingPath(_folder);
        LogHandler.SetLogger(CustomLoggers.LOG_OUTPUT_DEBUG);
        LogHandler.SetLoggingLevel(LogHandler.LogLevel.ALL);
        LogHandler.LogInfo("scanner ready");
        LogHandler.LogWarning("feeder empty");
        try { throw new InvalidOperationException("paper jam"); }
        catch (Exception ex) { LogHandler.LogError(exception: ex); }

        string log = ReadLog();
        Assert.Contains("[INFO] scanner ready", log);
        Assert.Contains("[WARNING] feeder empty", log);
        Assert.Contains("[ERROR] System.InvalidOperationException: paper jam", log);
        Assert.Contains(nameof(AtAll_AppendsLevelTextAndExceptionStackToTheLogFile), log);
    }

    [Fact]
    public void AtNone_WritesNothing()
    {
        LogHandler.SetLoggingPath(_folder);
        LogHandler.SetLoggingLevel(LogHandler.LogLevel.NONE);
        LogHandler.Log("hidden entry");
        LogHandler.LogError(new Exception("hidden error"));
        LogHandler.SetLoggingLevel(LogHandler.LogLevel.ALL);

        Assert.DoesNotContain("hidden", ReadLog());
    }

    public void Dispose()
    {
        LogHandler.SetLoggingPath(string.Empty);
        if (Directory.Exists(_folder)) Directory.Delete(_folder, true);
    }
}

using System.Diagnostics;

namespace LanreviaLogHandler
{
    /// <summary>
    /// Where log lines go besides the log file: the debugger's output, or the file alone.
    /// </summary>
    public enum CustomLoggers
    {
        LOG_OUTPUT_DEBUG,
        LOG_OUTPUT_WINDOWS
    }

    /// <summary>
    /// Static logger shared by every part: appends one line per entry (time, level, text) to a
    /// log file in the logging path, while the logging level allows it.
    /// </summary>
    public static class LogHandler
    {
        /// <summary>
        /// NONE writes nothing; ALL writes every entry.
        /// </summary>
        public enum LogLevel
        {
            NONE,
            ALL
        }

        private const string LOG_FILE_NAME = "LanreviaLog.txt";

        private static readonly object _sync = new object();
        private static string _loggingPath = string.Empty;
        private static CustomLoggers _logger = CustomLoggers.LOG_OUTPUT_WINDOWS;
        private static LogLevel _level = LogLevel.ALL;

        public static void SetLoggingPath(string path) => _loggingPath = path ?? string.Empty;

        public static void SetLogger(CustomLoggers logger) => _logger = logger;

        public static void SetLoggingLevel(LogLevel level) => _level = level;

        public static void Log(string message) => Write("INFO", message);

        public static void LogInfo(string message) => Write("INFO", message);

        public static void LogWarning(string message) => Write("WARNING", message);

        public static void LogError(Exception exception) => Write("ERROR", exception?.ToString());

        private static void Write(string level, string message)
        {
            if (_level == LogLevel.NONE)
            {
                return;
            }
            string line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{level}] {message}";
            if (_logger == CustomLoggers.LOG_OUTPUT_DEBUG)
            {
                Debug.WriteLine(line);
            }
            if (string.IsNullOrEmpty(_loggingPath))
            {
                return;
            }
            try
            {
                lock (_sync)
                {
                    Directory.CreateDirectory(_loggingPath);
                    File.AppendAllText(Path.Combine(_loggingPath, LOG_FILE_NAME), line + Environment.NewLine);
                }
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }
    }

    /// <summary>
    /// Named by a <c>using static</c> in ZalteTor; it holds no members of its own.
    /// </summary>
    public static class ErrorLogHandler
    {
    }
}

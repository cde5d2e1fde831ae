namespace RalteRia
{
    using Valnodor.TwainDotNet.TwainNative;

    /// <summary>
    /// Outcome of a scanner call: Success with its Data, or a failure with its Message.
    /// </summary>
    public class ActionResult<T>
    {
        public bool Success { get; }
        public T Data { get; }
        public string Message { get; }

        public ActionResult(T result)
        {
            Success = true;
            Data = result;
        }

        public ActionResult(bool isError, string message)
        {
            Success = !isError;
            Message = message;
        }

        public static ActionResult<T> Fail(string message, TWRC rc, Condition cc) => new ActionResult<T>(true, $"{message} ({rc}, {cc})");
    }
}

using System.Text.Json;

namespace RalbeNor.Helpers;

public static class JsonHelper
{
    /// <summary>
    /// Returns null when the text is not valid JSON for T.
    /// </summary>
    public static T DeserializeSafe<T>(string json) where T : class
    {
        try
        {
            return JsonSerializer.Deserialize<T>(json);
        }
        catch
        {
            return null;
        }
    }
}

// Stands in for Google.Apis.Drive.v3's Data.File (Google.Apis.Drive.v3 package, not served): a Drive v3 file resource read and written with Newtonsoft.Json.
using Newtonsoft.Json;

namespace Google.Apis.Drive.v3.Data;

public class File
{
    [JsonProperty("id")]
    public string Id { get; set; }

    [JsonProperty("name")]
    public string Name { get; set; }

    [JsonProperty("mimeType")]
    public string MimeType { get; set; }

    [JsonProperty("size")]
    public long? Size { get; set; }

    [JsonProperty("parents")]
    public IList<string> Parents { get; set; }

    [JsonProperty("thumbnailLink")]
    public string ThumbnailLink { get; set; }
}

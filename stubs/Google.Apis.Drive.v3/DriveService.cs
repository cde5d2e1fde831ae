// Stands in for Google.Apis.Drive.v3's DriveService (Google.Apis.Drive.v3 package, not served): callers only construct and null-check it.
using Google.Apis.Services;

namespace Google.Apis.Drive.v3;

public class DriveService : BaseClientService
{
    public DriveService(Initializer initializer) : base(initializer)
    {
    }

    public override string Name => "drive";

    public override string BaseUri => "https://www.googleapis.com/drive/v3/";

    public override string BasePath => "drive/v3/";

    public override IList<string> Features => new string[0];
}

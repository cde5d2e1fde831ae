// Stands in for the Dropbox .NET SDK's file property group type (Dropbox.Api package, not served): only the parameter type of UploadAsync, which callers pass as null.
namespace Dropbox.Api.FileProperties;

public class PropertyGroup
{
}

namespace WeltaTra.Constants;

public class GlobalConstants
{
    // The value settings.config holds for a switched-on setting (EnableLogging=true).
    public const string TRUE = "true";
}

/// <summary>
/// The class that Constants aliases name; the constants themselves live in the classes of this namespace.
/// </summary>
public class Constants
{
}

namespace WeltaTra.Core;

// Profile-settings key of a profile's AI-scan choice.
public class AIScanSettings
{
    public const string ai_scan = nameof(ai_scan);
}

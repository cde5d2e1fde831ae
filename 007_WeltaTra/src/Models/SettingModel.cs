namespace WeltaTra.Models;

/// <summary>
/// The settings.config entries; each key is the name of its property.
/// </summary>
public class SettingModel
{
    public string EnableLogging { get; set; }
    public string LastEmailSynced { get; set; }
}

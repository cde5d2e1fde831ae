namespace WeltaTra.Handlers;

/// <summary>
/// Opens the "how to get the Zapier URL" page when its label is tapped, as DocumentDestinationPopup.OpenWebLink does.
/// </summary>
public sealed class OpenLinkHandler
{
    public static OpenLinkHandler Instance { get; } = new();

    public async void HandleTapped(object? sender, TappedEventArgs e)
    {
        await Launcher.OpenAsync(URLConstants.ZAPIER_HOW_URL);
    }
}

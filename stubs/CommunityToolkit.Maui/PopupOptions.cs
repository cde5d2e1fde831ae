// Stands in for the NuGet package CommunityToolkit.Maui (not served): popup options.
using Microsoft.Maui.Controls.Shapes;

namespace CommunityToolkit.Maui;

public interface IPopupOptions
{
	Shape? Shape { get; }
}

public class PopupOptions : IPopupOptions
{
	public Shape? Shape { get; set; }
}

// Stands in for the NuGet package CommunityToolkit.Maui (not served): UseMauiCommunityToolkit.
using Microsoft.Maui.Hosting;

namespace CommunityToolkit.Maui;

public static class AppBuilderExtensions
{
	/// <summary>Nothing to register here: popups, toasts and pickers of this stand-in need no services.</summary>
	public static MauiAppBuilder UseMauiCommunityToolkit(this MauiAppBuilder builder) => builder;
}

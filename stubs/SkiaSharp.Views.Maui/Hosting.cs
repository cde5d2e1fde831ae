// Stands in for SkiaSharp.Views.Maui.Controls' hosting extension (SkiaSharp.Views.Maui.Controls package, not served): no platform handlers to register here.
using Microsoft.Maui.Hosting;

namespace SkiaSharp.Views.Maui.Controls.Hosting;

public static class AppHostBuilderExtensions
{
    public static MauiAppBuilder UseSkiaSharp(this MauiAppBuilder builder) => builder;
}

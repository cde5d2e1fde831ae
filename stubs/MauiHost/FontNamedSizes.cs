// Stands in for the Windows platform layer's font service: the point sizes XAML's named font sizes ("Medium",
// "Large"…) stand for, which MAUI asks the platform for while it inflates a page.
#pragma warning disable CS0612, CS0618
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;

namespace MauiHost;

sealed class FontNamedSizes : IFontNamedSizeService
{
    public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
    {
        NamedSize.Micro => 10,
        NamedSize.Small => 12,
        NamedSize.Medium => 16,
        NamedSize.Large => 20,
        NamedSize.Body => 14,
        NamedSize.Header => 46,
        NamedSize.Title => 24,
        NamedSize.Subtitle => 20,
        NamedSize.Caption => 12,
        _ => 14,
    };

    internal static void Register() => DependencyService.RegisterSingleton<IFontNamedSizeService>(new FontNamedSizes());
}

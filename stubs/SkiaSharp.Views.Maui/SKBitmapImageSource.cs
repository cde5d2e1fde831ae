// Stands in for SkiaSharp.Views.Maui.Controls' SKBitmapImageSource (SkiaSharp.Views.Maui.Controls package, not served).
using Microsoft.Maui.Controls;
using SkiaSharp;

namespace SkiaSharp.Views.Maui.Controls;

public class SKBitmapImageSource : ImageSource
{
    public SKBitmap Bitmap { get; set; }

    public static implicit operator SKBitmapImageSource(SKBitmap bitmap) => new SKBitmapImageSource { Bitmap = bitmap };
}

// Stands in for SkiaSharp.Views.Maui.Controls' SKCanvasView (SkiaSharp.Views.Maui.Controls package, not served): paints into a raster SKSurface of the view's size.
using Microsoft.Maui.Controls;
using SkiaSharp;

namespace SkiaSharp.Views.Maui.Controls;

public class SKCanvasView : View
{
    public static readonly BindableProperty EnableTouchEventsProperty =
        BindableProperty.Create(nameof(EnableTouchEvents), typeof(bool), typeof(SKCanvasView), false);

    public bool EnableTouchEvents
    {
        get => (bool)GetValue(EnableTouchEventsProperty);
        set => SetValue(EnableTouchEventsProperty, value);
    }

    public SKSize CanvasSize { get; private set; }

    public event EventHandler<SKPaintSurfaceEventArgs> PaintSurface;

    public event EventHandler<SKTouchEventArgs> Touch;

    // Paints at once (no platform view here): a raster surface of Width x Height, at least 1x1.
    public void InvalidateSurface()
    {
        var info = new SKImageInfo(Math.Max(1, (int)Math.Ceiling(Width)), Math.Max(1, (int)Math.Ceiling(Height)));
        CanvasSize = new SKSize(info.Width, info.Height);
        using var surface = SKSurface.Create(info);
        OnPaintSurface(new SKPaintSurfaceEventArgs(surface, info));
    }

    protected virtual void OnPaintSurface(SKPaintSurfaceEventArgs e)
    {
        PaintSurface?.Invoke(this, e);
    }
}

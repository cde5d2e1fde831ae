// Stands in for SkiaSharp.Views.Maui.Core's event arguments (SkiaSharp.Views.Maui.Core package, not served).
using SkiaSharp;

namespace SkiaSharp.Views.Maui;

public class SKPaintSurfaceEventArgs : EventArgs
{
    public SKPaintSurfaceEventArgs(SKSurface surface, SKImageInfo info)
    {
        Surface = surface;
        Info = info;
    }

    public SKSurface Surface { get; }

    public SKImageInfo Info { get; }
}

public enum SKTouchAction
{
    Pressed,
    Moved,
    Released,
    Cancelled,
}

public class SKTouchEventArgs : EventArgs
{
    public SKTouchEventArgs(SKTouchAction actionType, SKPoint location)
    {
        ActionType = actionType;
        Location = location;
    }

    public SKTouchAction ActionType { get; }

    public SKPoint Location { get; }

    public bool Handled { get; set; }
}

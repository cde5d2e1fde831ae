/*
 * Draws a bound SKBitmap fitted and centred in the canvas, scales it about its centre by the Zoom
 * percentage and shifts it by a pan offset. Setting ImageBitmap or Zoom stores the value and
 * requests a repaint, and a Zoom change also recentres the image. Touch drags move the pan only
 * while Zoom is above 100, and HandlePan recomputes the drawn size the same way OnPaintSurface
 * does so the offset stays within half of the overflow. OnPaintSurface records the canvas size
 * that HandlePan reads, and it resets the pan whenever that size changes.
 */
using System;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

using SkiaSharp;
using SkiaSharp.Views.Maui;
using SkiaSharp.Views.Maui.Controls;

namespace WeltaTra.CustomViews;


#nullable disable
public class ZoomableSKCanvasView : SKCanvasView
{
    #region Public Fields
    /// <summary>
    /// Copies the reference into bitmap, which painting and panning read, and repaints; with null
    /// the next paint only clears the canvas.
    /// </summary>
    public static readonly BindableProperty ImageBitmapProperty =
                            BindableProperty.Create(nameof(ImageBitmap), typeof(SKBitmap), typeof(ZoomableSKCanvasView), null, propertyChanged: (bindable, oldValue, newValue) =>
                            {
                                var canvasView = (ZoomableSKCanvasView)bindable;
                                canvasView.bitmap = (SKBitmap)newValue;
                                canvasView.InvalidateSurface();
                            });

    public static readonly BindableProperty ZoomProperty =
                        BindableProperty.Create(nameof(Zoom), typeof(float), typeof(ZoomableSKCanvasView), (float)100.0, propertyChanged: (bindable, oldValue, newValue) =>
                        {
                            var canvasView = (ZoomableSKCanvasView)bindable;
                            canvasView.currentScale = Math.Clamp((float)newValue, MIN_ZOOM, MAX_ZOOM);
                            canvasView.CalculatePanLimits();
                            // Each zoom change discards the drag offset, so the image starts
                            // centred again.
                            canvasView.SKPointPanOffsetForImage = new SKPoint(0, 0);
                            canvasView.InvalidateSurface();
                        });
    #endregion Public Fields
    #region Public Properties
    public SKBitmap ImageBitmap
    {
        get => (SKBitmap)GetValue(ImageBitmapProperty);
        set => SetValue(ImageBitmapProperty, value);
    }

    public float Zoom
    {
        get => (float)GetValue(ZoomProperty);
        set => SetValue(ZoomProperty, value);
    }
    #endregion Public Properties
    #region Private Fields
    private const float MIN_ZOOM = 0.5f;
    private const float MAX_ZOOM = 5.0f;
    private SKMatrix cropViewMatrix = SKMatrix.Empty;
    private SKBitmap bitmap;
    private Size displayObjectSize = Size.Zero;
    /// <summary>
    /// Accumulated drag translation in canvas pixels, applied after zooming; HandlePan changes it,
    /// and Zoom changes and canvas resizes reset it to zero.
    /// </summary>
    public SKPoint SKPointPanOffsetForImage = new(0, 0);
    #endregion Private Fields
    #region Private Methods
    private SKMatrix inverseCropViewMatrix = SKMatrix.Empty;
    private float currentScale = 1f;
    private SKPoint panOffset = SKPoint.Empty;
    private SKPoint previousTouchPoint = SKPoint.Empty;



    private bool isPanning = false;
    #endregion Private Methods
    #region Constructors

    public ZoomableSKCanvasView()
    {
        // Touch only fires on an SKCanvasView once touch events are enabled.
        EnableTouchEvents = true;
        Touch += OnTouch;
    }
    #endregion Constructors
    private void OnTouch(object sender, SkiaSharp.Views.Maui.SKTouchEventArgs e)
    {
        switch (e.ActionType)
        {
            case SkiaSharp.Views.Maui.SKTouchAction.Pressed:
                previousTouchPoint = e.Location;
                isPanning = true;
                // Marking Pressed as handled is what lets SkiaSharp deliver the following Moved
                // and Released events to this view.
                e.Handled = true;
                break;
            case SkiaSharp.Views.Maui.SKTouchAction.Moved:
                // Drags at or below 100 percent are consumed without moving the image.
                if (isPanning == true && Zoom > 100)
                {
                    HandlePan(e.Location);
                }
                e.Handled = true;
                break;
            case SkiaSharp.Views.Maui.SKTouchAction.Released:
            case SkiaSharp.Views.Maui.SKTouchAction.Cancelled:
                isPanning = false;
                previousTouchPoint = new SKPoint(0, 0);
                e.Handled = true;
                break;
        }
    }

    /// <summary>
    /// Adds the finger's movement since the last event to the pan offset and undoes it on any axis
    /// where it would reach the edge limit derived from the drawn image size.
    /// </summary>
    private void HandlePan(SKPoint currentPoint)
    {
        try
        {
            if (Zoom > 100)
            {
                if (bitmap != null)
                {
                    float bitmapWidth = bitmap.Width;
                    float bitmapHeight = bitmap.Height;
                    float offsetX = 0;
                    float offsetY = 0;
                    float scale = 1;
                    // Mirrors the sizing in OnPaintSurface: an image smaller than the canvas is
                    // drawn at native size times zoom, and (int)Zoom drops any fraction; canvas
                    // 1000 wide, bitmap 400, Zoom 300 gives (1000 - 1200) / 2 = -100.
                    if (CanvasSize.Width > bitmap.Width && CanvasSize.Height > bitmap.Height)
                    {
                        offsetX = (CanvasSize.Width - bitmap.Width * ((int)Zoom / 100f)) / 2;
                        offsetY = (CanvasSize.Height - bitmap.Height * ((int)Zoom / 100f)) / 2;
                    }
                    else
                    {
                        // Otherwise uses the fit-to-canvas scale times zoom, based on the size
                        // recorded by the last paint; canvas 1000x800, bitmap 2000x1000 and Zoom
                        // 200 give scale 1 and offsets -500 and -100.
                        scale = Math.Min((float)displayObjectSize.Width / bitmap.Width * ((int)Zoom / 100f), (float)displayObjectSize.Height / bitmap.Height * ((int)Zoom / 100f));
                        bitmapHeight = (float)(bitmap.Height * scale);
                        bitmapWidth = (float)(bitmap.Width * scale);
                        offsetX = ((float)CanvasSize.Width - bitmapWidth) / 2;
                        offsetY = ((float)CanvasSize.Height - bitmapHeight) / 2;
                    }
                    var deltaX = currentPoint.X - previousTouchPoint.X;
                    var deltaY = currentPoint.Y - previousTouchPoint.Y;

                    
                    SKPointPanOffsetForImage.X += deltaX;
                    SKPointPanOffsetForImage.Y += deltaY;

                    // The range runs from offset to its magnitude, so a negative offset allows
                    // plus or minus half the overflow, while a zero or positive offset collapses
                    // the range to one point and blocks panning on that axis.
                    var clampedX = Math.Clamp(SKPointPanOffsetForImage.X, offsetX, Math.Abs(offsetX));
                    var clampedY = Math.Clamp(SKPointPanOffsetForImage.Y, offsetY, Math.Abs(offsetY));
                    // A move is undone per axis when it reaches or passes the limit: with a limit
                    // of 500, a pan of 490 plus 20 clamps to 500 and X returns to 490.
                    if (Math.Abs(clampedX) >= Math.Abs(offsetX) && Math.Abs(clampedY) >= Math.Abs(offsetY))
                    {
                        SKPointPanOffsetForImage.X -= deltaX;
                        SKPointPanOffsetForImage.Y -= deltaY;
                    }
                    else if (Math.Abs(clampedX) >= Math.Abs(offsetX))
                    {
                        SKPointPanOffsetForImage.X -= deltaX;
                    }
                    else if (Math.Abs(clampedY) >= Math.Abs(offsetY))
                    {
                        SKPointPanOffsetForImage.Y -= deltaY;
                    }
                    // Updated even when the move was undone, so the next delta is measured from
                    // the latest finger position.
                    previousTouchPoint = new SKPoint((float)currentPoint.X, (float)currentPoint.Y);
                    InvalidateSurface();
                }
            }

        }
        catch (Exception ex)
        {
            // Errors are logged and swallowed so a failed pan step does not propagate out of the
            // touch handler.
            LanreviaLogHandler.LogHandler.LogError(ex);
        }


    }
    #region Overridden Methods
    protected override void OnPaintSurface(SKPaintSurfaceEventArgs args)
    {
        base.OnPaintSurface(args);
        try
        {
            // A resize changes the fit and the pan limits, so the offset is reset; the stored size
            // is what HandlePan reads.
            if (displayObjectSize.Width != CanvasSize.Width || displayObjectSize.Height != CanvasSize.Height)
            {
                SKPointPanOffsetForImage = new SKPoint(0, 0);
            }
            displayObjectSize = new Size(CanvasSize.Width, CanvasSize.Height);
            var canvas = args.Surface.Canvas;
            canvas.Clear(SKColors.Transparent);

            if (bitmap != null)
            {
                float actualScale = (float)Zoom / 100;
                // Exactly 50 is drawn at 0.7 rather than 0.5, and every other value uses Zoom /
                // 100 directly.
                if (Zoom == 50)
                {
                    actualScale = actualScale + (float)0.2;
                }
                float bitmapWidth = bitmap.Width;
                float bitmapHeight = bitmap.Height;
                float offsetX = 0;
                float offsetY = 0;
                float scale = 1;
                // Images smaller than the canvas on both axes are drawn at native size, centred.
                if (CanvasSize.Width > bitmap.Width && CanvasSize.Height > bitmap.Height)
                {
                    offsetX = (CanvasSize.Width - bitmap.Width) / 2;
                    offsetY = (CanvasSize.Height - bitmap.Height) / 2;
                }
                else
                {
                    // Canvas 1000x800 and bitmap 2000x1000 give scale min(0.5, 0.8) = 0.5, a
                    // 1000x500 rectangle at offset (0, 150).
                    scale = Math.Min((float)CanvasSize.Width / bitmap.Width, (float)CanvasSize.Height / bitmap.Height);
                    bitmapHeight = (float)(bitmap.Height * scale);
                    bitmapWidth = (float)(bitmap.Width * scale);
                    offsetX = ((float)CanvasSize.Width - bitmapWidth) / 2;
                    offsetY = ((float)CanvasSize.Height - bitmapHeight) / 2;
                }

                var panX = SKPointPanOffsetForImage.X;
                var panY = SKPointPanOffsetForImage.Y;

                var panMatrix = SKMatrix.CreateTranslation(panX, panY);
                
                var destRect = new SKRect(offsetX, offsetY, offsetX + bitmapWidth, offsetY + bitmapHeight);
                // Zoom to mid-point of bitmap.
                var zoomMatrix = SKMatrix.CreateScale(actualScale, actualScale, destRect.MidX, destRect.MidY);
                
                // PreConcat applies the zoom to points first and the pan translates the result, so
                // pan distances stay in canvas pixels at any zoom.
                cropViewMatrix = panMatrix.PreConcat(zoomMatrix);

                // TryInvert returns false for a singular matrix, such as one built from Zoom 0.
                cropViewMatrix.TryInvert(out inverseCropViewMatrix);

                // SetMatrix replaces the canvas transform, so the bitmap is drawn into the fitted
                // rectangle and then zoomed and panned.
                canvas.SetMatrix(cropViewMatrix);
                canvas.DrawBitmap(bitmap, new SKRect(offsetX, offsetY, offsetX + bitmapWidth, offsetY + bitmapHeight), new SKSamplingOptions(SKFilterMode.Linear, SKMipmapMode.None));
            }
        }
        catch (Exception ex)
        {
            // Paint errors are logged and swallowed, which can leave the surface only cleared for
            // that frame.
            LanreviaLogHandler.LogHandler.LogError(ex);
        }
    }

    #endregion Overridden Methods

    /// <summary>
    /// Bounds panOffset to half of the amount by which the bitmap scaled by currentScale exceeds
    /// the view in device-independent units, and to zero when it fits; height 1000, scale 2 and
    /// view 800 allow plus or minus 600.
    /// </summary>
    private void CalculatePanLimits()
    {
        // Without a bitmap there is no size to bound against, so the offset is left as it is.
        if (bitmap == null)
            return;

        var viewHeight = (float)Height;
        var viewWidth = (float)Width;
        var scaledImageHeight = bitmap.Height * currentScale;
        var scaledImageWidth  = bitmap.Width  * currentScale;
        var maxOffsetY = Math.Max(0f, (scaledImageHeight - viewHeight) / 2);
        var maxOffsetX = Math.Max(0f, (scaledImageWidth  - viewWidth)  / 2);
        panOffset.X = Math.Clamp(panOffset.X,
            -maxOffsetX, maxOffsetX);
        panOffset.Y = Math.Clamp(panOffset.Y,
            -maxOffsetY, maxOffsetY);
    }
}

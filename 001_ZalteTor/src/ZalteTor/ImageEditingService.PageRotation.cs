/*
 * Rotates a bitmap by drawing it onto a new canvas. It handles 90 and 180 explicitly and treats
 * any other value as -90, swapping width and height for quarter turns.
 */
using SkiaSharp;

namespace ZalteTor;

public partial class ImageEditingService : IImageEditingService
{
    // ==========================================
    // FISICO ROTAZIUNAS su galutiniu bitmap
    // Apkeiciam plocio/aukscio reiksmes (Height, Width)
    // ==========================================
    SKBitmap RotateImage2(SKBitmap src, int degrees)
    {
        SKBitmap rotated = null;

        if (degrees == 90)
        {
            rotated = new SKBitmap(src.Height, src.Width);
            using var canvas = new SKCanvas(rotated);
            canvas.Clear();
            // After this shift and the 90 turn, a source point (x, y) lands at (src.Height - y,
            // x), so the turned image falls inside the bitmap.
            canvas.Translate(rotated.Width, 0);
            canvas.RotateDegrees(90);
            canvas.DrawBitmap(src, 0, 0);
        }
        else if (degrees == 180)
        {
            rotated = new SKBitmap(src.Width, src.Height);
            using var canvas = new SKCanvas(rotated);
            canvas.Clear();
            // Turning about the centre keeps the image over the same-sized bitmap.
            canvas.RotateDegrees(180, src.Width / 2, src.Height / 2);
            canvas.DrawBitmap(src, 0, 0);
        }
        else
        {
            rotated = new SKBitmap(src.Height, src.Width);
            using var canvas = new SKCanvas(rotated);
            canvas.Clear();
            // After this shift and the -90 turn, a source point (x, y) lands at (y, src.Width -
            // x).
            canvas.Translate(0, src.Width);
            canvas.RotateDegrees(-90);
            canvas.DrawBitmap(src, 0, 0);
        }
        return rotated;
    }
}

using SkiaSharp;

namespace ZalteTor;
#nullable enable

/// <summary>
/// Provides image editing functionality including merging, splitting, converting, and color modifications.
/// </summary>
public partial class ImageEditingService : IImageEditingService
{
    /// <summary>
    /// Merges two bitmaps vertically, placing the front bitmap above the back bitmap.
    /// </summary>
    /// <param name="frontBitmap">The bitmap to place on top.</param>
    /// <param name="backBitmap">The bitmap to place on the bottom.</param>
    /// <returns>A new bitmap containing both input bitmaps merged vertically, or null if either input is null.</returns>
    public SKBitmap? Merge2Bitmap(SKBitmap? frontBitmap, SKBitmap? backBitmap)
    {
        if (frontBitmap is null || backBitmap is null)
        {
            return null;
        }

        // Convert color types if needed
        if (frontBitmap.ColorType != backBitmap.ColorType)
        {
            // Create a new bitmap with consistent color type
            var convertedBackBitmap = new SKBitmap(backBitmap.Width, backBitmap.Height, frontBitmap.ColorType, frontBitmap.AlphaType);
            using (var canvas = new SKCanvas(convertedBackBitmap))
            {
                // Drawing through a canvas converts the pixels to the front bitmap's color and
                // alpha type.
                canvas.DrawBitmap(backBitmap, 0, 0);
            }

            // Later steps read this converted copy, so both sources share one color type.
            backBitmap = convertedBackBitmap;
        }

        // Create a new bitmap with maximum width and combined height
        var mergedWidth = Math.Max(frontBitmap.Width, backBitmap.Width);
        // Heights add, e.g. 500 + 400 gives 900 rows.
        var mergedHeight = frontBitmap.Height + backBitmap.Height;

        var mergedBitmap = new SKBitmap(mergedWidth, mergedHeight, frontBitmap.ColorType, frontBitmap.AlphaType);

        using var mergeCanvas = new SKCanvas(mergedBitmap);
        // Sets every pixel first; with widths 800 and 600, the 200-pixel strip beside the narrower
        // image keeps this clear value.
        mergeCanvas.Clear(SKColors.Transparent);

        // Draw the front bitmap at the top
        mergeCanvas.DrawBitmap(frontBitmap, 0, 0);

        // Draw the back bitmap below the front bitmap
        mergeCanvas.DrawBitmap(backBitmap, 0, frontBitmap.Height);

        return mergedBitmap;
    }
}

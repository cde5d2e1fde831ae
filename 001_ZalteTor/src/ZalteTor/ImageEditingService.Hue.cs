/*
 * Tints a bitmap by drawing it into a new bitmap of the same size through a modulate color filter
 * whose color is picked from the slider value.
 */
using SkiaSharp;

namespace ZalteTor
{
    public partial class ImageEditingService : IImageEditingService
    {
        public SKBitmap DoHue(float slider, SKBitmap bitmap)
        {
            var what = bitmap;
            SKBitmap final = new SKBitmap(what.Width, what.Height);
            using var canvas = new SKCanvas(final);
            using var paint = new SKPaint();
            // Red is the default for slider values up to 0.3 and exactly 0.6; modulate multiplies
            // the channels, so red keeps only the red channel.
            SKColorFilter filter = SKColorFilter.CreateBlendMode(SKColors.Red, SKBlendMode.Modulate);
            if (slider < 0.6 && slider > 0.3)
            {
                filter = SKColorFilter.CreateBlendMode(SKColors.Green, SKBlendMode.Modulate);
            }
            else if (slider > 0.6)
            {
                filter = SKColorFilter.CreateBlendMode(SKColors.Blue, SKBlendMode.Modulate);
            }
            paint.ColorFilter = filter;
            canvas.DrawBitmap(what, SKRect.Create(what.Width, what.Height), paint);
            // The input bitmap is left unchanged.
            return final;
        }
    }
}

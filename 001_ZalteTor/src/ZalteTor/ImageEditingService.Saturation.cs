/*
 * Makes a saturation-adjusted copy of a bitmap by drawing it through a color-matrix filter onto a
 * new bitmap of the same size, leaving the input unchanged.
 */
using SkiaSharp;


namespace ZalteTor
{
    public partial class ImageEditingService : IImageEditingService
    {

        public SKBitmap DoSaturation(float slider, SKBitmap bitmap)
        {
            SKColorFilter colorFilter;

            SKBitmap newBitmap = new SKBitmap(bitmap.Width, bitmap.Height);
            using (SKCanvas canvas = new SKCanvas(newBitmap))
            {
                using (SKPaint paint = new SKPaint())
                {
                    // Shifting the slider makes 0 a no-op: satVal 1 yields the identity matrix,
                    // slider -1 (satVal 0) yields grayscale, and higher values boost saturation.
                    float satVal = slider + 1;

                    // Each RGB row mixes the luminance weights with the identity by satVal, while
                    // alpha passes through unchanged.
                    colorFilter = SKColorFilter.CreateColorMatrix(new float[]
                    {
                0.213f + 0.787f * satVal, 0.715f - 0.715f * satVal, 0.072f - 0.072f * satVal, 0, 0,
                0.213f - 0.213f * satVal, 0.715f + 0.285f * satVal, 0.072f - 0.072f * satVal, 0, 0,
                0.213f - 0.213f * satVal, 0.715f - 0.715f * satVal, 0.072f + 0.928f * satVal, 0, 0,
               0, 0, 0, 1, 0
                    }
                        );

                    paint.ColorFilter = colorFilter;

                    canvas.DrawBitmap(bitmap, SKRect.Create(bitmap.Width, bitmap.Height), paint);
                }
            }
            return newBitmap;
        }

    }
}

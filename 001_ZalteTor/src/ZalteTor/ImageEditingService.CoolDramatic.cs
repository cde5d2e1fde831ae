using SkiaSharp;
using System.IO;

namespace ZalteTor
{
    public partial class ImageEditingService : IImageEditingService
    {
        /// <summary>
        /// Using SkiaSharp
        /// </summary>
        public SKBitmap DoCoolFilter(SKBitmap sourceBitmap)
        {
            // Create copyBitmap to avoid changes on source bitmap
            SKBitmap sourceBitmap2 = sourceBitmap;
            // The result is a new bitmap of the same size that the caller owns. The source is only
            // read, never drawn into.
            SKBitmap sourceBitmap3 = new SKBitmap(sourceBitmap2.Width, sourceBitmap2.Height, false);

            // The canvas is disposed before the bitmap is returned.
            using (var canvas = new SKCanvas(sourceBitmap3))
            {
                // Apply filter to the SkiaSharp paint
                using (var paint = new SKPaint())
                {
                    // Each row gives one output channel as a weighted sum of input R, G, B and A,
                    // with the last column as a constant offset. Blue 200 becomes 260 and clamps
                    // to 255, while red 200 becomes 170. The alpha row is identity, so
                    // transparency is kept.
                    SKColorFilter filter = SKColorFilter.CreateColorMatrix(new float[]
                    {
                // R  G  B  A  M
                0.85f, 0,     0,     0, 0,
                0,     0.85f, 0,     0, 0,
                0,     0,     1.3f,  0, 0,
                0,     0,     0,     1, 0
                    });

                    // Apply filter
                    paint.ColorFilter = filter;
                    // Draw original bitmap
                    canvas.DrawBitmap(sourceBitmap2, SKRect.Create(sourceBitmap2.Width, sourceBitmap2.Height), paint);
                }
            }

            // Return edited bitmap
            return sourceBitmap3;
        }

        /// <summary>
        /// Using SkiaSharp
        /// </summary>
        public SKBitmap DoDramaticFilter(SKBitmap sourceBitmap)
        {
            // Create copyBitmap to avoid changes on source bitmap
            SKBitmap sourceBitmap2 = sourceBitmap;
            SKBitmap sourceBitmap3 = new SKBitmap(sourceBitmap2.Width, sourceBitmap2.Height, false);

            using (var canvas = new SKCanvas(sourceBitmap3))
            {
                // Apply filter to the SkiaSharp paint
                using (var paint = new SKPaint())
                {
                    // Every colour channel is scaled by 1.3, so 100 becomes 130 and anything above
                    // about 196 clamps to 255, flattening highlights. Alpha passes through
                    // unchanged.
                    SKColorFilter filter = SKColorFilter.CreateColorMatrix(new float[]
                    {
                        // R  G  B  A  M
                        1.3f,  0,     0,     0, 0,
                        0,  1.3f,     0,     0, 0,
                        0,     0,  1.3f,     0, 0,
                        0,     0,     0,     1, 0
                    });

                    // Apply filter
                    paint.ColorFilter = filter;

                    // Draw original bitmap
                    canvas.DrawBitmap(sourceBitmap2, SKRect.Create(sourceBitmap2.Width, sourceBitmap2.Height), paint);
                }
            }

            // Return edited bitmap
            return sourceBitmap3;
        }
    }
}

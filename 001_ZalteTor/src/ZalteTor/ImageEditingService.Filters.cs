using SkiaSharp;

namespace ZalteTor
{
    public partial class ImageEditingService : IImageEditingService
    {
        /// <summary>
        /// Pixels whose red is over 100 and more than 1.5 times the mean of green and blue are taken
        /// as red-eye: their red drops to that mean. The result is a new bitmap; the source is only read.
        /// </summary>
        public SKBitmap DoRedEyeRemoval(SKBitmap bitmap)
        {
            SKBitmap result = bitmap.Copy();
            SKColor[] pixels = result.Pixels;
            for (int i = 0; i < pixels.Length; i++)
            {
                SKColor c = pixels[i];
                int greenBlue = (c.Green + c.Blue) / 2;
                if (c.Red > 100 && c.Red > 1.5 * greenBlue)
                    pixels[i] = new SKColor((byte)greenBlue, c.Green, c.Blue, c.Alpha);
            }
            result.Pixels = pixels;
            return result;
        }

        /// <summary>
        /// Grey by luminance: every colour channel becomes 0.3086 R + 0.6094 G + 0.082 B; alpha is kept.
        /// </summary>
        public SKBitmap DoMonoFilter(SKBitmap sourceBitmap)
        {
            return DrawWithColorMatrix(sourceBitmap, new float[]
            {
                ThresholdLow, ThresholdHigh, EdgeWeight, 0, 0,
                ThresholdLow, ThresholdHigh, EdgeWeight, 0, 0,
                ThresholdLow, ThresholdHigh, EdgeWeight, 0, 0,
                0, 0, 0, 1, 0
            });
        }

        /// <summary>
        /// Sepia tone: grey (200,200,200) becomes about (255,240,187), brown rather than grey; alpha is kept.
        /// </summary>
        public SKBitmap DoOldTimeFilter(SKBitmap sourceBitmap)
        {
            return DrawWithColorMatrix(sourceBitmap, new float[]
            {
                0.393f, 0.769f, 0.189f, 0, 0,
                0.349f, 0.686f, 0.168f, 0, 0,
                0.272f, 0.534f, 0.131f, 0, 0,
                0, 0, 0, 1, 0
            });
        }

        private SKBitmap DrawWithColorMatrix(SKBitmap source, float[] matrix)
        {
            SKBitmap result = new SKBitmap(source.Width, source.Height);
            using (SKCanvas canvas = new SKCanvas(result))
            using (SKPaint paint = new SKPaint())
            {
                paint.ColorFilter = SKColorFilter.CreateColorMatrix(matrix);
                canvas.DrawBitmap(source, SKRect.Create(source.Width, source.Height), paint);
            }
            return result;
        }
    }
}

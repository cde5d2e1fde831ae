/*
 * Rotates a SkiaSharp bitmap in two ways. RotateBitmap draws onto a canvas of the same size, so
 * corners that turn past the edges are cut off. RotateImage first enlarges the canvas to the
 * rotated bounding box so the whole image fits. Both return a new bitmap.
 */
using ZalteTor;
using SkiaSharp;
using System;

namespace ZalteTor
{
    public partial class ImageEditingService : IImageEditingService
    {
        public SKBitmap RotateBitmap(SKBitmap originalBitmap, float angleInDegrees)
        {
            SKBitmap updatedBitmap = new(originalBitmap.Width, originalBitmap.Height);
            using SKCanvas canvas = new(updatedBitmap);
            // The pivot is the centre found by integer division, so for odd sizes it sits half a
            // pixel off.
            SKMatrix matrix = SKMatrix.CreateRotationDegrees(angleInDegrees,
                                                             originalBitmap.Width / 2,
                                                             originalBitmap.Height / 2);
            canvas.SetMatrix(matrix);
            canvas.DrawBitmap(originalBitmap, 0, 0);

            return updatedBitmap;
        }

       public SKBitmap RotateImage(double angle, SKBitmap bitmap)
        {
            double radians = Math.PI * angle / 180;
            // As the names stand, cos holds |sin θ| and sin holds |cos θ|. Abs keeps the box size
            // positive at any angle.
            float cos = (float)Math.Abs(Math.Sin(radians));
            float sin = (float)Math.Abs(Math.Cos(radians));
            int originalWidth = bitmap.Width;
            int originalHeight = bitmap.Height;

            // For 90° on a 200x100 bitmap, sin is 0 and cos is 1, which gives 100x200.
            int rotatedWidth = (int)(sin * originalWidth + cos * originalHeight);
            int rotatedHeight = (int)(sin * originalHeight + cos * originalWidth);

            SKBitmap rotatedBitmap = new(rotatedWidth, rotatedHeight);
            using SKCanvas canvas = new(rotatedBitmap);
            // The origin moves to the new centre and rotation happens there. Shifting back by half
            // the original size then centres the source.
            canvas.Translate(rotatedWidth / 2, rotatedHeight / 2);
            canvas.RotateDegrees((float)angle);
            canvas.Translate(-originalWidth / 2, -originalHeight / 2);
            canvas.DrawBitmap(bitmap, new SKPoint());
            return rotatedBitmap;
        }
    }
}

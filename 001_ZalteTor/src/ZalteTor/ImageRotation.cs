/*
 * Decodes an image file, rotates it by orientation degrees, and places it on a white canvas 2600
 * pixels tall and as wide as the rotated image. It writes a text line at (50, 2000), rotates the
 * canvas by −orientation, and overwrites the file as a JPEG at quality 100. ApplyOrientation falls
 * back to the unrotated bitmap on any exception, and SkiaSharpRotateBitmap sizes each rotated
 * bitmap to the bounding box of its input.
 */
using SkiaSharp;

namespace ZalteTor
{
    public class ImageRotation
    {
        public static string EditImage(string path, string message, int orientation)
        {
            try
            {
                SKBitmap originalBitmap = SKBitmap.Decode(path);



                // Copying onto a bitmap cleared to white gives transparent source pixels a white
                // background.
                SKBitmap bitmap = new SKBitmap(originalBitmap.Width, originalBitmap.Height);

                using (SKCanvas canvas = new SKCanvas(bitmap))
                {
                    canvas.Clear(SKColors.White);
                    canvas.DrawBitmap(originalBitmap, 0, 0);
                }

                // Rotating first places the text at (50, 2000) in the rotated frame; the text then
                // turns with the image when the canvas is rotated back.
                bitmap = ApplyOrientation(orientation, bitmap);

                // The height is fixed at 2600: a taller rotated image is cut off below and a
                // shorter one is padded with white. When the image is under 2000 pixels tall, the
                // text lands on the padding.
                SKBitmap tempBitmap = new SKBitmap(bitmap.Width, 2600);

                using (SKCanvas tempCanvas = new SKCanvas(tempBitmap))
                {
                    tempCanvas.Clear(SKColors.White);
                    tempCanvas.DrawBitmap(bitmap, 0, 0);

                    // Black antialiased text at TextSize 30; the point gives the start of the text
                    // baseline.
                    tempCanvas.DrawText(message, new SKPoint(50, 2000), new SKPaint
                    {
                        Color = SKColors.Black,
                        TextSize = 30,
                        IsAntialias = true
                    });

                    tempBitmap = RotateBitmap(tempBitmap, -orientation);

                }

                // File.OpenWrite does not truncate, so the old file is deleted first and no
                // trailing bytes of it remain.
                if (File.Exists(path))
                {
                    File.Delete(path);
                }

                using (SKImage finalImage = SKImage.FromBitmap(tempBitmap))
                using (SKData imagedata = finalImage.Encode(SKEncodedImageFormat.Jpeg, 100))
                using (Stream stream = File.OpenWrite(path))
                {
                    imagedata.SaveTo(stream);
                }

                return path;
            }

            catch (Exception ex)
            {
                throw ex;

            }

        }

        /// <summary>
        /// Rotation failures are swallowed, and the input bitmap is returned unrotated.
        /// </summary>
        public static SKBitmap ApplyOrientation(int orientation, SKBitmap inputBitmap)
        {
            Func<SKBitmap, double, SKBitmap> rotateMethod = RotateBitmap;

            try
            {
                return rotateMethod(inputBitmap, orientation);
            }
            catch (Exception e)
            {
                return inputBitmap;
            }
        }

        private static SKBitmap RotateBitmap(SKBitmap inputBitmap, double angle)
        {
            return SkiaSharpRotateBitmap(inputBitmap, angle);
        }
        /// <summary>
        /// The new bitmap is the truncated bounding box of the rotated input. The canvas turns
        /// about its center and draws the input centered, leaving uncovered corners transparent
        /// after Clear(). At 90 degrees a 1000×3000 input gives 3000×1000.
        /// </summary>
        private static SKBitmap SkiaSharpRotateBitmap(SKBitmap inputBitmap, double angle)
        {
            //get bitmap size, NOTE: there may be faster ways , this is just simply 
            var radians = angle * (Math.PI / 180);
            var rotatedWidth = skGetWidth(inputBitmap.Width, inputBitmap.Height, radians);
            var rotatedHeight = skGetHeight(inputBitmap.Width, inputBitmap.Height, radians);

            //create a new blank bitmap
            var rotatedBitmap = new SKBitmap((int)rotatedWidth, (int)rotatedHeight);
            using (var se = new SKCanvas(rotatedBitmap))
            {
                var cx = (float)rotatedWidth / 2f;
                var cy = (float)rotatedHeight / 2f;

                //rotate and draw
                se.RotateDegrees((float)angle, cx, cy);

                //find the draw point, to center it.
                var x = ((float)rotatedWidth - (float)inputBitmap.Width) / 2f;
                var y = ((float)rotatedHeight - (float)inputBitmap.Height) / 2f;

                //draw the orginal bitmap onto the rotated one
                var p = new SKPaint();
                se.Clear();
                se.DrawBitmap(inputBitmap, x, y, p);
            }

            return rotatedBitmap;
        }

        /// <summary>
        /// Computes |cos|·w + |sin|·h, with the bitmap's Width passed as input and its Height as
        /// width.
        /// </summary>
        private static float skGetWidth(float input, float width, double radians)
        {
            var cosRadians = Math.Cos(radians);
            var sinRadians = Math.Sin(radians);
            float width2 = (float)((Math.Abs(cosRadians) * input) + (Math.Abs(sinRadians) * width));
            return width2;
        }

        /// <summary>
        /// Computes |sin|·w + |cos|·h, with the same argument order.
        /// </summary>
        private static float skGetHeight(float input, float height, double radians)
        {
            var cosRadians = Math.Cos(radians);
            var sinRadians = Math.Sin(radians);
            float height2 = (float)((Math.Abs(sinRadians) * input) + (Math.Abs(cosRadians) * height));
            return height2;
        }
    }
}

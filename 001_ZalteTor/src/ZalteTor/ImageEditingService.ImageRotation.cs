/*
 * Stamps an optional line of text onto an image file and rewrites the file in place as a JPEG at
 * quality 100. Each public edit method decodes the file, copies it onto a white bitmap of the same
 * size, and may rotate it. It then pastes the image at the top left of a canvas as wide as the
 * image and 2600 pixels tall, may draw text, and rotates that canvas before deleting and rewriting
 * the file. The methods differ in the rotation before pasting (orientation or none), the rotation
 * afterwards (−orientation or 360 − orientation), and whether text is drawn. SkiaSharpRotateBitmap
 * does every rotation, sizing a new bitmap to the rotated bounding box.
 */
using PDFiumCore;
using SkiaSharp;

namespace ZalteTor
{
    public class ImageRotation
    {
        /// <summary>
        /// Rotates by orientation degrees, cuts or pads the result to 2600 pixels tall, writes
        /// message in black at size 30 at (50, 2000), then turns the canvas by −orientation. With
        /// orientation 90, a 1000×3000 photo rotates to 3000×1000, the canvas is 3000×2600, and the
        /// saved file is 2600×3000.
        /// </summary>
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

                // Apply rotation
                bitmap = ApplyOrientation(orientation, bitmap);

                // Create a temporary canvas with new width and height
                SKBitmap tempBitmap = new SKBitmap(bitmap.Width, 2600);
                using (SKCanvas tempCanvas = new SKCanvas(tempBitmap))
                {
                    tempCanvas.Clear(SKColors.White);
                    // Drawn at the origin, so a rotated image taller than 2600 pixels is cut off
                    // at the bottom and a shorter one is padded with white.
                    tempCanvas.DrawBitmap(bitmap, 0, 0);

                    // Draw the message on the temporary canvas
                    tempCanvas.DrawText(message, new SKPoint(50, 2000), new SKFont { Size = 30 }, new SKPaint
                    {
                        Color = SKColors.Black,
                        IsAntialias = true
                    });


                    // After drawing the message, rotate the tempBitmap back by the orientation angle
                    tempBitmap = RotateBitmap(tempBitmap, -orientation);

                }

                // File.OpenWrite does not truncate an existing file, so the old file is deleted
                // first; otherwise a shorter JPEG would leave trailing bytes of the old one.
                if (File.Exists(path))
                {
                    File.Delete(path);
                }

                // Save the modified image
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
        /// Draws the text on the unrotated image and then rotates the whole canvas by 360 −
        /// orientation, which is 270 degrees for orientation 90.
        /// </summary>
        public static string EditImageNewOrientation(string path, string message, int orientation)
        {
            try
            {
                SKBitmap originalBitmap = SKBitmap.Decode(path);

                SKBitmap bitmap = new SKBitmap(originalBitmap.Width, originalBitmap.Height);

                using (SKCanvas canvas = new SKCanvas(bitmap))
                {
                    canvas.Clear(SKColors.White);
                    canvas.DrawBitmap(originalBitmap, 0, 0);
                }

                // Create a temporary canvas with new width and height
                SKBitmap tempBitmap = new SKBitmap(bitmap.Width, 2600);
                using (SKCanvas tempCanvas = new SKCanvas(tempBitmap))
                {
                    tempCanvas.Clear(SKColors.White);
                    tempCanvas.DrawBitmap(bitmap, 0, 0);

                    // Draw the message on the temporary canvas
                    tempCanvas.DrawText(message, new SKPoint(50, 2000), new SKFont { Size = 30 }, new SKPaint
                    {
                        Color = SKColors.Black,
                        IsAntialias = true
                    });


                    // After drawing the message, rotate the tempBitmap back by the orientation angle
                    tempBitmap = RotateBitmap(tempBitmap, 360 - orientation);

                }

                // As in EditImage, the file is removed before it is reopened for writing, so no
                // old bytes remain.
                if (File.Exists(path))
                {
                    File.Delete(path);
                }

                // Save the modified image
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
        /// Follows the same steps as EditImage without drawing text: the image is rotated, cut or
        /// padded to 2600 pixels tall, and turned by −orientation.
        /// </summary>
        public static string EditImageWithoutAddedMessage(string path, int orientation)
        {
            try
            {
                SKBitmap originalBitmap = SKBitmap.Decode(path);

                SKBitmap bitmap = new SKBitmap(originalBitmap.Width, originalBitmap.Height);

                using (SKCanvas canvas = new SKCanvas(bitmap))
                {
                    canvas.Clear(SKColors.White);
                    canvas.DrawBitmap(originalBitmap, 0, 0);
                }

                // Apply rotation
                bitmap = ApplyOrientation(orientation, bitmap);

                // Create a temporary canvas with new width and height
                SKBitmap tempBitmap = new SKBitmap(bitmap.Width, 2600);
                using (SKCanvas tempCanvas = new SKCanvas(tempBitmap))
                {
                    tempCanvas.Clear(SKColors.White);
                    tempCanvas.DrawBitmap(bitmap, 0, 0);


                    // Rotate the tempBitmap back by the orientation angle
                    tempBitmap = RotateBitmap(tempBitmap, -orientation);

                }

                if (File.Exists(path))
                {
                    File.Delete(path);
                }

                // Save the modified image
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
        /// Rotates inputBitmap by orientation degrees; if the rotation throws, the input bitmap is
        /// returned unrotated and the exception does not propagate.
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
        /// The output is the axis-aligned box around the rotated input, and the canvas turns about
        /// that box's center so the centered input lands inside it. The box size is truncated to
        /// int, so a 100×100 bitmap at 45 degrees gives a 141×141 result.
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
                // Clear with no color leaves the pixels outside the rotated image transparent.
                se.Clear();
                se.DrawBitmap(inputBitmap, x, y, p);
            }

            return rotatedBitmap;
        }

        /// <summary>
        /// Bounding-box width |cos|·w + |sin|·h; callers pass the bitmap's Width as input and its
        /// Height as width. At 90 degrees this is the old height, since the cosine is almost 0.
        /// </summary>
        private static float skGetWidth(float input, float width, double radians)
        {
            var cosRadians = Math.Cos(radians);
            var sinRadians = Math.Sin(radians);
            float width2 = (float)((Math.Abs(cosRadians) * input) + (Math.Abs(sinRadians) * width));
            return width2;
        }

        /// <summary>
        /// Bounding-box height |sin|·w + |cos|·h, with the same argument order; at 90 degrees it
        /// becomes the old width.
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

/*
 * Blackens short bright vertical runs in each column of an image and writes the result back into
 * the caller's Mat. It also resizes SkiaSharp bitmaps with Mitchell cubic sampling. The two
 * methods share no state.
 */
using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using Emgu.CV.XImgproc;
using SkiaSharp;
using System.Drawing;
using Microsoft.Maui.Graphics;
using System;
using Image = Emgu.CV.Image<Emgu.CV.Structure.Bgr, byte>;

namespace ZalteTor

{
    public partial class ImageEditingService : IImageEditingService
    {
        private void RemoveDarkStreaks(ref Mat img)
        {

            int maxThickness;
            int thickness = 0;
            int brightness;

            Image<Bgr, byte> imgTemp = img.ToImage<Bgr, byte>();
            byte[,,] imgData = imgTemp.Data;
            int imageWidth = img.Width;
            int imageHeight = img.Height;

            // Set maximum thickness comparable to the image size
            maxThickness = img.Rows / 20;

            for (int j = 0; j < imageWidth; j++)
            {
                thickness = 0;

                // The first and last rows are never tested, and a run still open at the bottom row
                // is left unchanged.
                for (int i = 1; i < imageHeight - 1; i++)
                {

                    // The channel sum ranges from 0 to 765; with integer division, a pixel counts
                    // as bright only when the sum is at least 303.
                    brightness = imgData[i, j, 0] + imgData[i, j, 1] + imgData[i, j, 2];

                    // Count the bright pixels in the current run
                    if ((brightness / 3) > 100)
                    {
                        thickness++;
                        continue;
                    }

                    // A dark pixel ends the run; a short run is washed to black
                    if (thickness > 0)
                    {
                        if (thickness < maxThickness)
                        {
                            // Clears the run plus the row just above it. For example, a 4-pixel
                            // run at rows 50–53 ended by row 54 clears rows 49–53.
                            for (int k = i - 1; k >= i - thickness - 1; k--)
                            {

                                // To restrict out of index
                                if (k <= 0)
                                    continue;

                                imgData[k, j, 0] = imgData[k, j, 1]
                                = imgData[k, j, 2] = 0;
                            }
                        }
                    }

                    thickness = 0;
                }
            }
            // Copies the edited data back so the change reaches the caller through the ref
            // parameter.
            imgTemp.Mat.CopyTo(img);
        }

        public SKBitmap GetResizedBitmap(SKBitmap originalBitmap, double desiredHeightInPixels, double desiredWidthInPixels, string unitType)
        {

            try
            {
                // Both sizes are truncated to int, and any exception from the resize returns null.
                return originalBitmap.Resize(new SKImageInfo((int)desiredWidthInPixels, (int)desiredHeightInPixels), new SKSamplingOptions(SKCubicResampler.Mitchell));
            }
            catch (Exception)
            {
                return null;
            }

        }
    }
}

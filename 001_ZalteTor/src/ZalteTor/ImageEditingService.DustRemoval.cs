using Emgu.CV;
using Emgu.CV.CvEnum;
using SkiaSharp;
using System;

namespace ZalteTor
{
    public partial class ImageEditingService: IImageEditingService
    {
        /// <summary>
        /// Complete function that remove dust from the input image
        /// </summary>
        /// <param name="src">Source image</param>
        /// <param name="strength">Level of strengeth of the filter: 1-Low 2-Dinamic 3-Strong</param>
        /// <param name="result">Output image</param>
        /// <returns>True if the dust has been removed, false if there were too many stains or there has been an error</returns>
        public bool DoRemoveDust(SKBitmap src, int strength, ref SKBitmap result)
        {
            // Stays false if any step throws, and result keeps its previous value unless the
            // failure comes after it is assigned.
            bool success = false;
            try
            {
                //Image from SkiaSharp to OpenCV
                Mat image = BitmapToMat(src);

                //OpenCV functions to remove dust from the picture
                Mat blured = new Mat();
                Mat diff = new Mat();

                // An alpha channel is dropped first so the blur, difference and inpaint all work
                // on three channels.
                if (image.NumberOfChannels > 3)
                    CvInvoke.CvtColor(image, image, ColorConversion.Bgra2Bgr);

                //Based on the strengeth selected, the filter will use a diffrent bluring effect
                if (strength == 1) CvInvoke.MedianBlur(image, blured, 3);
                else if (strength == 2) CvInvoke.MedianBlur(image, blured, 5);
                else CvInvoke.MedianBlur(image, blured, 7);

                // The median blur removes small specks, so pixels that differ strongly from the
                // blurred copy are speck candidates; Threshold keeps differences above 20 as 255
                // and sets the rest to 0.
                CvInvoke.AbsDiff(blured, image, diff);
                CvInvoke.Threshold(diff, diff, 20, 255, ThresholdType.Binary);

                //The InPaint is applied only when the ammount of stains in the image is low
                int total = diff.Width * diff.Height;
                // The ratio is the fraction of pixels flagged as specks; with a 1000x1000 image,
                // 50,000 or more flagged pixels means no inpainting and the image is returned
                // unchanged with false.
                CvInvoke.CvtColor(diff, diff, ColorConversion.Rgb2Gray);
                if ((float)CvInvoke.CountNonZero(diff) / (float)total < 0.05)
                {
                    //No strong stains have been found, apply soft InPaint
                    success = true;
                    CvInvoke.Inpaint(image, diff, image, 1, InpaintType.NS);
                }

                //Image from OpenCV to SkiaSharp
                SKBitmap output = MatToBitmap(image);

                // The image is returned even when inpainting is skipped, so the result holds a
                // converted copy whether the method returns true or false.
                result = output;

                blured.Dispose();
                diff.Dispose();
                image.Dispose();
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex);
            }
            return success;
        }

        /// <summary>
        /// Function used to reverse the red and blue channels of the input SKbitmap
        /// </summary>
        /// <param name="src">Input SKBitmap</param>
        /// <returns>SKBitmap with the channels reversed or null if the function produces an error</returns>
        public SKBitmap ReverseRGB(SKBitmap src)
        {
            try
            {
                //Image from SkiaSharp to OpenCV
                Mat image = BitmapToMat(src);

                // Inputs with fewer than three channels are expanded to three equal channels
                // rather than swapped.
                if (image.NumberOfChannels > 3)
                    CvInvoke.CvtColor(image, image, ColorConversion.Bgra2Rgb);
                else if (image.NumberOfChannels == 3)
                    CvInvoke.CvtColor(image, image, ColorConversion.Bgr2Rgb);
                else
                    CvInvoke.CvtColor(image, image, ColorConversion.Gray2Bgr);

                //Output
                SKBitmap output = MatToBitmap(image);
                image.Dispose();

                return output;

            }
            catch (Exception) 
            {
                return null;
            }
        }
    }
}

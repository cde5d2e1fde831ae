/*
 * Provides two image adjustments: a noir tone made with SkiaSharp, and an exposure change made
 * with Emgu CV on the HSV value channel. The noir method returns a new bitmap, while the exposure
 * method rewrites the passed Mat in place.
 */
using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Util;
using SkiaSharp;

namespace ZalteTor
{
    public partial class ImageEditingService: IImageEditingService      
    {

        public SKBitmap DoNoirFilter(SKBitmap sourceBitmap)
        {
            SKBitmap sourceBitmapSpotColor = sourceBitmap;

            // The result is a separate bitmap of the same size, so the source is only read.
            SKBitmap resultBitmap = new SKBitmap(sourceBitmapSpotColor.Width, sourceBitmapSpotColor.Height);
            using (SKCanvas canvas = new SKCanvas(resultBitmap))
            {
                using (SKPaint paint = new SKPaint())
                {
                    // Each RGB output is 0.4 times R+G+B, with alpha kept, which gives gray;
                    // (100,150,200) becomes 180 on every channel, and sums above about 637 clip at
                    // 255.
                    SKColorFilter filter = SKColorFilter.CreateColorMatrix(new float[]
                    {
                        0.4f,    0.4f,    0.4f,    0,    0,
                        0.4f,    0.4f,    0.4f,    0,    0,
                        0.4f,    0.4f,    0.4f,    0,    0,
                        0,    0,    0,    1,    0,
                    });
                    paint.ColorFilter = filter;
                    canvas.DrawBitmap(sourceBitmapSpotColor, SKRect.Create(sourceBitmapSpotColor.Width, sourceBitmapSpotColor.Height), paint);
                }
            }

            return resultBitmap;
        }

        public void DoExposure(float exposureValue, ref Mat image)
        {
            try
            {
                // The factor is 1 minus exposureValue, so 0.3 gives 0.7 and 0 gives 1.
                float exposureFactor = -1 * exposureValue;
                exposureFactor = (float)1.0 + exposureFactor;

                // Alpha is dropped so the HSV conversion gets three channels, and the image stays
                // BGR afterwards.
                if (image.NumberOfChannels > 3)
                {
                    CvInvoke.CvtColor(image, image, ColorConversion.Bgra2Bgr);
                }
                CvInvoke.CvtColor(image, image, ColorConversion.Bgr2Hsv);

                Mat[] image_hsv_plane = image.Split();

                // Only plane 2, the value plane, goes through ApplyGammaLut, so hue and saturation
                // pass through unchanged.
                ApplyGammaLut(ref image_hsv_plane[2], exposureFactor);

                CvInvoke.Merge(new VectorOfMat(image_hsv_plane), image);

                CvInvoke.CvtColor(image, image, ColorConversion.Hsv2Bgr);
            }
            catch { }
        }



    }
}

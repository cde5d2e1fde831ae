/*
 * Enhances a SkiaSharp bitmap with Emgu CV and classifies closed contours by their simplified
 * vertex count. DoAutoEnhance converts the bitmap to a Mat and brings it to three channels. It
 * boosts local contrast on the brightness channel only when the image is not already bright, then
 * denoises and converts back. ClassifyContour maps vertex count, plus aspect ratio for four
 * vertices, to an integer code.
 */
using LanreviaLogHandler;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using Emgu.CV.Util;
using Emgu.CV;
using SkiaSharp;
using System.Drawing;

namespace ZalteTor;

public partial class ImageEditingService : IImageEditingService
{

    #region Enhance

    public SKBitmap? DoAutoEnhance(SKBitmap src)
    {
        try
        {
            Mat mat = BitmapToMat(src);

            // Four-channel and one-channel input is brought to BGR because the HSV conversion and
            // colour denoising below expect three channels.
            if (mat.NumberOfChannels > 3)
                CvInvoke.CvtColor(mat, mat, ColorConversion.Bgra2Bgr);
            else if (mat.NumberOfChannels == 1)
                CvInvoke.CvtColor(mat, mat, ColorConversion.Gray2Bgr);

            MCvScalar mean = new();
            double meanValue, stdDevValue;

            MCvScalar stdDev = new();

            CvInvoke.MeanStdDev(mat, ref mean, ref stdDev);
            if (mat.NumberOfChannels != 3)
            {
                meanValue = mean.V0;
                stdDevValue = stdDev.V0;
            }
            else
            {
                // Channel statistics are averaged so a single brightness test covers colour
                // images.
                meanValue = (mean.V0 + mean.V1 + mean.V2) / 3;
                stdDevValue = (stdDev.V0 + stdDev.V1 + stdDev.V2) / 3;
            }
            // Skips equalisation for bright images: mean 120 and deviation 40 give 200, so CLAHE
            // runs, while mean 200 and deviation 20 give 240, so it is skipped.
            if ((meanValue + 2 * stdDevValue) < 230)
            {
                Mat hsvMat = new();
                CvInvoke.CvtColor(mat, hsvMat, ColorConversion.Bgr2Hsv);
                Mat[] splitHsv = hsvMat.Split();
                // Equalises only the value channel in place with clip limit 1 on 8x8 tiles,
                // leaving hue and saturation untouched.
                CvInvoke.CLAHE(splitHsv[2], 1, new Size(8, 8), splitHsv[2]);
                CvInvoke.Merge(new VectorOfMat(splitHsv), hsvMat);
                CvInvoke.CvtColor(hsvMat, mat, ColorConversion.Hsv2Bgr);
            }
            // Denoising runs whether or not equalisation ran.
            CvInvoke.FastNlMeansDenoisingColored(mat, mat, 3, 3, 3, 3);

            SKBitmap? bmp = MatToBitmap(mat);
            mat.Dispose();
            return bmp;
        }
        catch
        {
            // Any exception yields null, so callers must handle a missing result.
            return null;
        }
    }

    #endregion


    #region Quadilateral

    private int ClassifyContour(VectorOfPoint cnt)
    {
        VectorOfPoint approxPoly = new();
        double arclen = CvInvoke.ArcLength(cnt, true);
        double ratio;
        // The tolerance is 4% of the perimeter; a perimeter of 400 allows 16 pixels of deviation.
        CvInvoke.ApproxPolyDP(cnt, approxPoly, 0.04 * arclen, true);
        if (approxPoly.Size == 3)
            return 1;
        else if (approxPoly.Size == 4)
        {
            Rectangle rect = CvInvoke.BoundingRectangle(cnt);
            // A 100x98 box gives ratio 1.02, inside the band, so it returns 2.
            ratio = rect.Width / (double)rect.Height;
            if ((ratio < 1.05) && (ratio > 0.95))
                return 2;
            else
                return 5;
        }
        else if (approxPoly.Size == 5)
            return 4;
        else
            return 3;
    }

    #endregion
}

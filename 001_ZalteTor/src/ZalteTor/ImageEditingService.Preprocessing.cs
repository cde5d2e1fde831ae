/*
 * Turns a color image into a black-and-white mask of small local features by taking grayscale,
 * applying a 3x3 top-hat or black-hat, equalizing the histogram, then thresholding at the mean
 * brightness capped at 127, before RemoveDarkStreaks adjusts the mask.
 */
using System.Drawing;
using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;

namespace ZalteTor
{
    public partial class ImageEditingService : IImageEditingService
    {
        private Mat PreprocessImage(Mat src, bool Hidden)
        {
            Mat result = new Mat();
            Mat gray = src.Clone();
            Mat kernel = CvInvoke.GetStructuringElement(ElementShape.Rectangle, new Size(3, 3), new Point(-1, -1));

            // Convert to grayscale
            CvInvoke.CvtColor(gray, gray, ColorConversion.Rgb2Gray, 0);

            // Black-hat keeps features darker than their surroundings, and top-hat keeps brighter
            // ones.
            if (Hidden)
                CvInvoke.MorphologyEx(gray, result, MorphOp.Blackhat, kernel, new Point(-1, -1), 1, BorderType.Reflect101, new MCvScalar(0));
            else
                CvInvoke.MorphologyEx(gray, result, MorphOp.Tophat, kernel, new Point(-1, -1), 1, BorderType.Reflect101, new MCvScalar(0));
            gray.Dispose();

            CvInvoke.EqualizeHist(result, result);

            // Measure intensity
            MCvScalar mean = new MCvScalar(), stdDev = new MCvScalar();
            CvInvoke.MeanStdDev(result, ref mean, ref stdDev);
            // The mean is truncated, and anything above 127 is capped, so a mean of 140.6 gives
            // 140, then 127.
            int  THRESHOLD = (int)(float)mean.V0;

            if (THRESHOLD > 127)
            {
                THRESHOLD = 127;
            }

            Mat binary = new Mat();
            CvInvoke.Threshold(result, binary, THRESHOLD, 255, ThresholdType.Binary);
            result.Dispose();

            // Convert to color
            CvInvoke.CvtColor(binary, binary, ColorConversion.Gray2Bgr, 0);

            // Passed by ref, so binary may be replaced.
            RemoveDarkStreaks(ref binary);

            return binary;
        }
    }
}

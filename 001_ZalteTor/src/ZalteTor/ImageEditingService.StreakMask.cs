/*
 * Builds a binary mask of tall vertical bright streaks: the image is preprocessed in place,
 * thresholded, dilated, then opened with a tall thin element.
 */
using System.Drawing;
using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;

namespace ZalteTor;

public partial class ImageEditingService : IImageEditingService
{
    private Mat ProcessImage(Mat input, Mat rotId, bool spam)
    {
        // Overwrites rotId with its preprocessed form, so the caller's Mat changes too.
        CopyResultBack(rotId, spam);
        var gray = rotId.Clone();

        Mat rectImage = new Mat();

        int threshold = 100;
        if (gray.NumberOfChannels == 3)
        {
            CvInvoke.CvtColor(gray, gray, ColorConversion.Rgb2Gray);
        }

        var structElement =
            CvInvoke.GetStructuringElement(ElementShape.Rectangle, new Size(3, 3), new Point(-1, -1));
        var sem = CvInvoke.GetStructuringElement(ElementShape.Rectangle, new Size(1, 25), new Point(-1, -1));

        // Pixels above 100 become 255, all others 0.
        CvInvoke.Threshold(gray, rectImage, threshold, 255, ThresholdType.Binary);

        gray.Dispose();

        CvInvoke.Dilate(rectImage, rectImage, structElement, new Point(-1, -1), 1, BorderType.Default, new MCvScalar(0));
        // Opening with a 1x25 column erases white regions shorter than 25 pixels vertically, so a
        // 20-pixel-tall blob vanishes.
        CvInvoke.MorphologyEx(rectImage, rectImage, MorphOp.Open, sem, new Point(-1, -1), 1, BorderType.Default, new MCvScalar());

        // Returns a new Mat that the caller must dispose.
        return rectImage;
    }

    private void CopyResultBack(Mat image, bool spam)
    {
        var processed = PreprocessImage(image, spam);
        processed.CopyTo(image);
        processed.Dispose();
    }
}

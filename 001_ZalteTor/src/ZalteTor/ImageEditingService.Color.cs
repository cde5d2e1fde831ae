/*
 * Shifts an RGB image's hue, saturation and value by adding fixed offsets in HSV space, then
 * converts the result back into the caller's Mat.
 */
using Emgu.CV;
using Emgu.CV.Structure;
using static Emgu.CV.CvEnum.ColorConversion;
using static Emgu.CV.CvInvoke;
using static System.Math;

namespace ZalteTor;

////////////////////////////////////////////////////////////////////////////////

public partial class ImageEditingService : IImageEditingService
{
    public void AdjustColor(ref Mat image, int hue, int sat, int luminance)
    {
        var hsv = new Mat();
        // Maps a percentage onto at most 127 saturation units, truncating: sat 100 gives 127, sat
        // 50 gives 63.
        var saturation = (int)(sat*127f/100f);

        CvtColor(image, hsv, Rgb2HsvFull);

        // The offsets go to H, S and V in that order, and luminance is added unscaled.
        hsv += new MCvScalar(hue, saturation, luminance);

        CvtColor(hsv, image, Hsv2RgbFull);

        hsv.Dispose();

        return;
    }
}

////////////////////////////////////////////////////////////////////////////////

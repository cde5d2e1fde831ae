/*
 * Blurs an image in place with a square box filter whose size grows with alpha.
 */
using Emgu.CV;
using static System.Drawing.Point;
using static System.Math;
using static Emgu.CV.CvEnum.BorderType;
using static Emgu.CV.CvInvoke;

namespace ZalteTor;

public partial class ImageEditingService : IImageEditingService
{
    void ApplyBlur(float alpha, ref Mat dst)
    {
        var value = (int)(21*alpha);

        // Keeps the kernel size odd: alpha 1 gives 21, and alpha 0.5 gives 10, which becomes 11.
        if (value % 2 == 0)
            value += 1;

        Blur(dst, dst, new(value, value), Empty, Default);
    }
}

/*
 * Sharpens an image in place by subtracting a Gaussian-blurred copy from a boosted original.
 */
using Emgu.CV;
using Emgu.CV.Structure;
using static System.Math;

namespace ZalteTor;

public partial class ImageEditingService : IImageEditingService
{
    void Sharpen(float alpha, ref Mat dst)
    {
        // An alpha of 1 or less leaves the image unchanged.
        if (alpha is > 1)
        {
            var tempImg = new Mat();
            // With alpha 5, k is 1, so the result is twice the image minus its blur, and the
            // weights still sum to 1.
            var k = 2*alpha/10;

            var beta = 1f + k;

            CvInvoke.GaussianBlur(dst, tempImg, new(5, 5), 2, 0, Emgu.CV.CvEnum.BorderType.Default);

            CvInvoke.AddWeighted(dst, beta, tempImg, -k, 0, dst);

            tempImg.Dispose();
        }
    }
}

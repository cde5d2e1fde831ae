/*
 * Applies gamma correction to an image in place through a 256-entry lookup table. Extra channels
 * are converted away first, then either one exponent is applied to the whole image or separate
 * blue, green and red exponents are applied to split channels.
 */
namespace ZalteTor;
using System;
using Emgu.CV;
using Emgu.CV.Util;

public partial class ImageEditingService : IImageEditingService
{
    public void DoGamma(ref Mat image, float gammaValue, float redv, float greenv, float bluev)
    {
        try
        {
            if (image.NumberOfChannels > 3)
            {
                CvInvoke.CvtColor(image, image, Emgu.CV.CvEnum.ColorConversion.Bgra2Bgr);
            }

            // A nonzero value here replaces gammaValue for every channel, so a channel left at 0
            // maps every pixel to 255.
            if (redv != 0 || bluev != 0 || greenv != 0)
            {
                var channels = image.Split();
                for (int color = 0; color < 3; color++)
                {
                    if (color == 0)
                    {
                        gammaValue = bluev;
                    }
                    else if (color == 1)
                    {
                        gammaValue = greenv;
                    }
                    else if (color == 2)
                    {
                        gammaValue = redv;
                    }

                    ApplyGammaLut(ref channels[color], gammaValue);
                }
                CvInvoke.Merge(new Emgu.CV.Util.VectorOfMat(channels), image);
            }
            else
            {
                ApplyGammaLut(ref image, gammaValue);
            }
        }
        catch
        {

        }
    }

    private void ApplyGammaLut(ref Mat image, float gamma)
    {

        byte[] lut = new byte[256];

        for (int i = 0; i < 256; i++)
        {
            double gc = Math.Pow(i / 255.0, gamma) * 255.0;
            // The cast truncates: gamma 2 maps 128 to 64.25, stored as 64.
            lut[i] = (byte)gc;
        }
        VectorOfByte lutVector = new VectorOfByte(lut);

        CvInvoke.LUT(image, lutVector, image);
    }
}

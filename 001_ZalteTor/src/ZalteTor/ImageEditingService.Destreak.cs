/*
 * Removes near-vertical streaks from an image. A contrast-enhanced copy is passed twice through
 * ProcessImage, and the two results are averaged and thresholded into a mask. Only mask components
 * whose fitted line is close to vertical are kept. The original BGR pixels under that mask are
 * then inpainted and denoised, and the result is returned as a bitmap, gray if the input had one
 * channel. Any exception yields null instead of a bitmap.
 */
using System;
using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using Emgu.CV.Util;
using SkiaSharp;
using Size = System.Drawing.Size;

namespace ZalteTor
{
    public partial class ImageEditingService : IImageEditingService
    {
        public SKBitmap DoDestreak(SKBitmap src)
        {
            try
            {
                Mat srcColor = BitmapToMat(src);
                Mat bgr = new Mat();
                // Four-channel input loses alpha, three-channel input is copied as is, and fewer
                // channels are treated as gray, so every later step works on three-channel BGR.
                if (srcColor.NumberOfChannels >= 3)
                {
                    if (srcColor.NumberOfChannels == 4)
                    {
                        CvInvoke.CvtColor(srcColor, bgr, ColorConversion.Bgra2Bgr);
                    }
                    else
                    {
                        bgr = srcColor.Clone();
                    }
                }
                else
                    CvInvoke.CvtColor(srcColor, bgr, ColorConversion.Gray2Bgr);

                var hsv = new Mat();
                CvInvoke.CvtColor(bgr, hsv, ColorConversion.Bgr2Hsv);

                var hsvChannels = hsv.Split();

                // CLAHE equalizes only the V (brightness) channel, with clip limit 1 and 4x4
                // tiles, so hue and saturation are unchanged; this enhanced image feeds detection
                // only, never the inpainting.
                CvInvoke.CLAHE(hsvChannels[2], 1, new Size(4, 4), hsvChannels[2]);
                CvInvoke.Merge(new VectorOfMat(hsvChannels), hsv);
                CvInvoke.CvtColor(hsv, hsv, ColorConversion.Hsv2Bgr);
                var ls = hsv.Clone();
                var lesCC = hsv.Clone();
                // ProcessImage runs once with its flag false and once with it true on the same
                // enhanced image, each call receiving its own clone as second argument.
                var ups = ProcessImage(hsv, ls, false);
                ls.Dispose();
                var dwns = ProcessImage(hsv, lesCC, true);
                hsv.Dispose();
                lesCC.Dispose();
                ls.Dispose();
                var gray = new Mat();
                // The two results are averaged equally and thresholded, so a pixel scoring 30 in
                // one pass and 0 in the other averages to 15 and drops out of the mask.
                CvInvoke.AddWeighted(ups, 0.5, dwns, 0.5, 0, gray);
                CvInvoke.Threshold(gray, gray, 20, 255, ThresholdType.Binary);
                ups.Dispose();
                dwns.Dispose();
                var contours = new VectorOfVectorOfPoint();
                var cs = new Mat();
                // ChainApproxNone keeps every boundary point, so the areas and the fitted line
                // below use the full outline.
                CvInvoke.FindContours(gray, contours, cs, RetrType.Tree, ChainApproxMethod.ChainApproxNone);
                cs.Dispose();
                var conts = new VectorOfVectorOfPoint(contours.Size);
                for (int i = 0; i < contours.Size; i++)
                {
                    CvInvoke.ConvexHull(contours[i], conts[i], false);
                }
                var img = gray.ToImage<Bgr, byte>();
                for (int i = 0; i < contours.Size; i++)
                {
                    if (contours[i].Size > 1)
                    {
                        var scalar = new MCvScalar(255, 0, 0);
                        var lf = new MCvScalar(0, 255, 0);

                        var Iss = CvInvoke.ContourArea(conts[i]);
                        var a = CvInvoke.ContourArea(contours[i]);
                        var rect = CvInvoke.BoundingRectangle(contours[i]);
                        var rRect = CvInvoke.MinAreaRect(contours[i]);

                        var rR = rRect.Size.Width / rRect.Size.Height;

                        var rctr = a / Iss;

                        var sz = gray.Size;
                        var lt = (sz.Height / 20);
                        var lns = new Mat();
                        CvInvoke.FitLine(contours[i], lns, DistType.L1, 0, 0.01, 0.01);
                        var ln = new float[4];
                        Array.Copy(lns.GetData(false), ln, 4);
                        var vx = ln[0];
                        var vy = ln[1];
                        var xx = ln[2];
                        var yy = ln[3];
                        var angle = 90d;
                        // A zero x component means a vertical line; angle stays 90, which avoids
                        // dividing by zero and keeps the component.
                        if (vx != 0)
                        {
                            // The absolute value treats both slope directions alike; vx = 1, vy =
                            // 1 gives about 45, which is then cleared.
                            angle = 57.29746936176985 * Math.Atan(vy / vx);
                            angle = Math.Abs(angle);
                        }

                        // A component outside 89 to 91 is erased by blacking out its whole
                        // bounding rectangle, which also clears any part of another component
                        // lying inside that rectangle.
                        if (angle > 91 || angle < 89)
                        {
                            for (int j = rect.Y; j < rect.Y + rect.Height; j++)
                            {
                                for (int k = rect.X; k < rect.X + rect.Width; k++)
                                {
                                    img.Data[j, k, 0] = img.Data[j, k, 1] = img.Data[j, k, 2] = 0;
                                }
                            }
                        }
                    }
                }
                gray.Dispose();
                gray = img.Clone().Mat;
                img.Dispose();
                CvInvoke.CvtColor(gray, gray, ColorConversion.Bgr2Gray);
                var pxx = new Mat();
                // Inpainting works on the unenhanced bgr, so only masked pixels change, each
                // filled from neighbours within radius 5.
                CvInvoke.Inpaint(bgr, gray, pxx, 5, InpaintType.Telea);
                var denoised = pxx.Clone();
                gray.Dispose();
                pxx.Dispose();
                // Denoising uses filter strength 3 for both luminance and colour, with a 3-pixel
                // template and a 3-pixel search window.
                CvInvoke.FastNlMeansDenoisingColored(denoised, denoised, 3, 3, 3, 3);
                SKBitmap rs;
                // A one-channel source is converted back to gray so the output keeps the input's
                // channel count.
                if (srcColor.NumberOfChannels == 1)
                {
                    var kor = new Mat();
                    CvInvoke.CvtColor(denoised, kor, ColorConversion.Rgb2Gray);
                    rs = MatToBitmap(kor);
                    kor.Dispose();
                }
                else
                {
                    rs = MatToBitmap(denoised);
                }
                denoised.Dispose();
                bgr.Dispose();
                srcColor.Dispose();
                return rs;
            }
            catch
            { }

            return null;
        }
    }
}

/*
 * Straightens a four-cornered region of a SkiaSharp bitmap into an upright rectangle with an Emgu
 * CV perspective warp. CorrectImage sizes the output from the longer of each pair of opposite
 * edges and maps the corners onto a rectangle, optionally turned a quarter. It warps the bitmap's
 * pixels with cubic interpolation, drops any alpha, and converts back through MatToBitmap. On any
 * exception it logs and returns the input bitmap.
 */
using System;
using System.Drawing;
using SkiaSharp;
using Emgu.CV;
using Emgu.CV.Structure;
using Emgu.CV.CvEnum;
using System.Linq;

namespace ZalteTor
{
    public partial class ImageEditingService : IImageEditingService
    {
        public SKBitmap CorrectImage(SKBitmap src, PointF[] srcPts, bool ninetyDeg = false)
        {
            try
            {
                int width = src.Width, height = src.Height;
                PointF[] dstPts = new PointF[4]
                {
                    new PointF(0, 0), new PointF(0, 0), new PointF(0, 0), new PointF(0, 0),
                };
                // srcPts needs four points, read clockwise as top-left, top-right, bottom-right,
                // bottom-left.
                float topL_topR = Distance(srcPts[0], srcPts[1]),
                 botL_botR = Distance(srcPts[2], srcPts[3]);
                // For a top edge of 400.7 and a bottom edge of 380, the output is 400 pixels wide
                // after truncation.
                float maxWidth = Math.Max(topL_topR, botL_botR);
                float topL_botL = Distance(srcPts[0], srcPts[3]),
                 topR_botR = Distance(srcPts[2], srcPts[1]);
                float maxHeight = Math.Max(topL_botL, topR_botR);
                if (ninetyDeg == false)
                {
                    width = (int)maxWidth; height = (int)maxHeight;
                    dstPts[0] = new PointF(0, 0); dstPts[1] = new PointF(maxWidth - 1, 0);
                    dstPts[2] = new PointF(maxWidth - 1, maxHeight - 1); dstPts[3] = new PointF(0, maxHeight - 1);
                }
                else
                {
                    // Width and height swap, and the top edge maps down the left column.
                    width = (int)maxHeight; height = (int)maxWidth;
                    dstPts[0] = new PointF(0, 0); dstPts[1] = new PointF(0, maxWidth - 1);
                    dstPts[2] = new PointF(maxHeight - 1, maxWidth - 1); dstPts[3] = new PointF(maxHeight - 1, 0);
                }
                int bytesPerPixel = src.BytesPerPixel;
                // seçilmiş srcPts noktalarını, maxWidth ve maxHeight ölçülerinde bir diktörtgenin noktalarına denk gelecek şekilde "warp perspective" ile eğri diktörtgeni düzelt. 
                Mat transMat = CvInvoke.GetPerspectiveTransform(srcPts.ToArray(), dstPts.ToArray());

                // Wraps the bitmap's own buffer, with one 8-bit channel per byte of each pixel.
                Mat mat = new Mat(new Size(src.Width, src.Height), DepthType.Cv8U, bytesPerPixel, src.GetPixels(), src.RowBytes);
                Mat dstMat = new Mat();
                CvInvoke.WarpPerspective(mat, dstMat, transMat, new Size(width, height), Inter.Cubic);
                if (dstMat.NumberOfChannels > 3)
                {
                    CvInvoke.CvtColor(dstMat, dstMat, ColorConversion.Bgra2Bgr);
                }
                var res = MatToBitmap(dstMat);
                dstMat.Dispose();
                mat.Dispose();
                // Returning src then yields the corrected bitmap.
                src = res;
            }
            catch (Exception ex) { Console.WriteLine(ex); }
            return src;
        }
    }
}

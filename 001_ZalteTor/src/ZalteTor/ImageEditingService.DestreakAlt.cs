/*
 * Removes near-vertical streaks from a bitmap by converting it with BitmapToMat, Gabor-filtering a
 * grayscale copy, and finding line segments in that copy with a fast line detector. Segments
 * within half a degree of vertical are drawn into a mask, which is widened slightly and used to
 * inpaint the unfiltered image. The inpainted result is then denoised and converted back with
 * MatToBitmap. The grayscale copy serves only for detection, while the repair always works on the
 * original pixels.
 */
using System;
using System.Drawing;
using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using Emgu.CV.Util;
using Emgu.CV.XImgproc;
using SkiaSharp;
using static LanreviaLogHandler.ErrorLogHandler;
using static System.Net.Mime.MediaTypeNames;

namespace ZalteTor
{
    public partial class ImageEditingService : IImageEditingService
    {
        public SKBitmap DoDestreak_alt(SKBitmap src)
        {
            try
            {
                Mat inputMat = BitmapToMat(src);

                // Bring the input to 3-channel BGR, then to grayscale
                Mat grayMat = new Mat();

                // Brings grayMat to three channels before the grayscale conversion: one-channel
                // input is expanded, four-channel input loses alpha, and three-channel input is
                // cloned so inputMat stays untouched.
                if (inputMat.NumberOfChannels < 3)
                {
                    CvInvoke.CvtColor(inputMat, grayMat, ColorConversion.Gray2Bgr);
                }
                else if (inputMat.NumberOfChannels == 4)
                {
                    CvInvoke.CvtColor(inputMat, grayMat, ColorConversion.Bgra2Bgr);
                }
                else
                {
                    grayMat = inputMat.Clone();
                }

                CvInvoke.CvtColor(grayMat, grayMat, ColorConversion.Rgb2Gray);

                // Filter the grayscale image with a Gabor kernel
                Mat gaborKernel = CvInvoke.GetGaborKernel(new Size(5, 5), 5.0, 0.0, 4.9, 0.0, 0.0, DepthType.Cv64F);
                // The Gabor-filtered result only feeds line detection; inpainting later reads
                // inputMat, not this filtered copy.
                CvInvoke.Filter2D(grayMat, grayMat, gaborKernel, new Point(0, 0), 0.0, BorderType.Reflect101);

                // The line detector needs a single channel input
                Mat lineInput = grayMat.Clone();
                if (lineInput.NumberOfChannels > 1)
                    CvInvoke.CvtColor(lineInput, lineInput, ColorConversion.Rgb2Gray);

                // Detect all lines in the image
                int lengthThreshold = lineInput.Height / 50;
                float distanceThreshold = 1.4142135f;
                // Segments shorter than a fiftieth of the height are dropped, so a 1000-pixel-tall
                // image needs at least 20 pixels. The 150 and 300 are Canny thresholds with
                // aperture 3, and segments are not merged.
                FastLineDetector fld = new FastLineDetector(lengthThreshold, distanceThreshold, 150.0, 300.0, 3, false);
                LineSegment2DF[] lines = fld.Detect(lineInput);
                lineInput.Dispose();

                Mat processedLinesOverlay = new Mat(grayMat.Height, grayMat.Width, DepthType.Cv8U, 3); // Overlay with the streak lines drawn
                processedLinesOverlay.SetTo(new MCvScalar(0, 0, 0)); // Black background

                // Draw every vertical line onto the overlay
                for (int i = 0; i < lines.Length; i++)
                {
                    Microsoft.Maui.Graphics.PointF linesPoint1 = new Microsoft.Maui.Graphics.PointF();
                    Microsoft.Maui.Graphics.PointF linesPoint2 = new Microsoft.Maui.Graphics.PointF();
                    System.Drawing.Point linesPointCorrect1, linesPointCorrect2;
                    float linesAngle;

                    linesPoint1.X = lines[i].P1.X;
                    linesPoint1.Y = lines[i].P1.Y;

                    linesPoint2.X = lines[i].P2.X;
                    linesPoint2.Y = lines[i].P2.Y;

                    float dx = linesPoint2.X - linesPoint1.X;
                    // Taking the absolute value of Atan2 folds both directions into 0 to 180
                    // degrees, with vertical at 90. For example, dx = 1 and dy = 100 give about
                    // 89.43 degrees and are rejected, while dy = 200 gives about 89.71 degrees and
                    // is kept.
                    linesAngle = (float)Math.Abs(Math.Atan2(linesPoint2.Y - linesPoint1.Y, dx) * 180 / Math.PI);

                    // Only lines within half a degree of vertical are treated as streaks
                    if (linesAngle >= 89.5 && linesAngle <= 90.5)
                    {
                        linesPointCorrect1 = new System.Drawing.Point((int)linesPoint1.X, (int)linesPoint1.Y);
                        linesPointCorrect2 = new System.Drawing.Point((int)linesPoint2.X, (int)linesPoint2.Y);

                        // White pixels in the overlay mark where inpainting will replace image
                        // content; all other pixels stay black and are kept.
                        CvInvoke.Line(processedLinesOverlay, linesPointCorrect1, linesPointCorrect2, new MCvScalar(255, 255, 255), 1, LineType.EightConnected);
                    }
                }

                // Turn the overlay into a single channel mask
                CvInvoke.CvtColor(processedLinesOverlay, processedLinesOverlay, ColorConversion.Rgb2Gray);

                // Dilate and erode the mask
                Mat dilationKernel = CvInvoke.GetStructuringElement(ElementShape.Rectangle, new Size(3, 3), new Point(-1, -1));
                Mat erosionKernel = CvInvoke.GetStructuringElement(ElementShape.Rectangle, new Size(3, 3), new Point(-1, -1));
                // Two 3x3 dilations grow a 1-pixel line to 5 pixels wide, and the single erosion
                // trims it to 3, so the mask covers one pixel on each side of the detected streak.
                CvInvoke.Dilate(processedLinesOverlay, processedLinesOverlay, dilationKernel, new Point(-1, -1), 2, BorderType.Reflect101, new MCvScalar(0));
                CvInvoke.Erode(processedLinesOverlay, processedLinesOverlay, erosionKernel, new Point(-1, -1), 1, BorderType.Reflect101, new MCvScalar(0));

                CvInvoke.Threshold(processedLinesOverlay, processedLinesOverlay, 50, 255, ThresholdType.Binary); // Threshold to create binary mask

                Mat inputMastImg = new Mat();

                if (inputMat.NumberOfChannels > 3)
                {
                    // Converting inputMat in place means the later channel check sees three
                    // channels for any input that had four.
                    CvInvoke.CvtColor(inputMat, inputMat, ColorConversion.Bgra2Bgr); // Inpaint expects 1 or 3 channels
                }

                // Inpaint the regions indicated by the mask
                CvInvoke.Inpaint(inputMat, processedLinesOverlay, inputMastImg, 5.0, InpaintType.NS);
                if (inputMastImg.NumberOfChannels == 1)
                    CvInvoke.CvtColor(inputMastImg, inputMastImg, ColorConversion.Gray2Bgr); // Colored denoising expects 3 channels

                // The arguments are filter strength 3, color strength 3, template window 3 and
                // search window 3.
                CvInvoke.FastNlMeansDenoisingColored(inputMastImg, inputMastImg, 3, 3, 3, 3);

                SKBitmap outputSkiaSharpImage;

                // Only a one-channel source reaches this branch, and its denoised BGR result is
                // collapsed back to grayscale so the output keeps the source's channel count.
                if (inputMat.NumberOfChannels == 1)
                {
                    Mat grayForRecolor = new Mat();
                    CvInvoke.CvtColor(inputMastImg, grayForRecolor, ColorConversion.Rgb2Gray);
                    outputSkiaSharpImage = MatToBitmap(grayForRecolor);
                    grayForRecolor.Dispose();
                }
                else
                {
                    outputSkiaSharpImage = MatToBitmap(inputMastImg);
                }

                // Release Mat memory
                inputMastImg.Dispose();
                grayMat.Dispose();
                inputMat.Dispose();
                processedLinesOverlay.Dispose();

                return outputSkiaSharpImage;
            }
            catch
            {
                // Any exception in the pipeline yields null rather than propagating, so callers
                // must check the result.
                return null;
            }
        }
    }
}

/*
 * Finds the outline of a page in a bitmap and writes its four corners into srcPts. The image is
 * shrunk and blurred, then passed through structured edge detection and non-maximum suppression.
 * The result is bordered, thresholded and closed by dilation and erosion. The contour with the
 * largest rotated bounding rectangle is chosen, and its corners are mapped back through
 * MapRotatedRectCorners. Sizable contours lying mostly inside the band between that rectangle's
 * two long sides are merged into it, and the corners are then recomputed. The edgeDetector field
 * is created lazily on the first call and reused afterwards.
 */
using System;
using System.Drawing;
using System.IO;
using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.OCR;
using Emgu.CV.Structure;
using Emgu.CV.Util;
using Emgu.CV.XImgproc;
using SkiaSharp;
using StructuredEdgeDetection = Emgu.CV.XImgproc.StructuredEdgeDetection;

namespace ZalteTor;

public partial class ImageEditingService: IImageEditingService
{
    public bool FindCorrectImagePtsRect(SKBitmap src, ref PointF[] srcPts)
    {
        try
        {
            var xmlPath = System.AppDomain.CurrentDomain.BaseDirectory;
            xmlPath = Path.Combine(xmlPath, "model.yml");
            // The detector is built only once, and only if model.yml sits in the base directory.
            // Otherwise it stays null, the DetectEdges call throws into the catch, and srcPts is
            // left untouched.
            if (edgeDetector == null && File.Exists(xmlPath))
                edgeDetector = new StructuredEdgeDetection(xmlPath, null);
            Mat src2 = BitmapToMat(src);
            // size is the whole-number downscale factor, at least 1. For a 3000x4500 image, f2 is
            // 1.5 and f1 is 2.25, so size is 2; a 1000x1500 image gives 1.
            float f1 = (src2.Size.Height / 2000f);
            float f2 = (src2.Size.Width / 2000f);
            int size;
            if (f1 > f2)
            {
                size = (int)f1;
            }
            else
            {
                size = (int)f2;
            }
            if (size < 1) size = 1;
            int margin = 50;

            Mat image = src2.Clone();
            CvInvoke.CvtColor(image, image, ColorConversion.Rgba2Bgr);
            // Shrinking only the width fivefold and then stretching it back blurs along rows
            // before the downscale by size.
            CvInvoke.Resize(image, image, new Size((int)(image.Width / 5f),
                image.Height), 0, 0, Inter.Linear);
            CvInvoke.Resize(image, image, new Size((int)(image.Width * 5f),
                image.Height), 0, 0, Inter.Linear);
            CvInvoke.Resize(image, image, new Size(image.Width / size, image.Height / size), 0, 0, Inter.Linear);

            Mat edges = new Mat();
            // StructuredEdgeDetection expects float input scaled to the range 0 to 1.
            image.ConvertTo(image, Emgu.CV.CvEnum.DepthType.Cv32F, 1.0 / 255.0);
            edgeDetector.DetectEdges(image, edges);
            image.Dispose();
            Mat orientation = new Mat();
            edgeDetector.ComputeOrientation(edges, orientation);
            Mat nms = new Mat();
            edgeDetector.EdgesNms(edges, orientation, nms, 2, 0, 1, true);
            edges.Dispose();
            orientation.Dispose();

            // This scales the thinned edges back to 8-bit 0 to 255 so that the fixed threshold of
            // 25 applies.
            nms.ConvertTo(nms, Emgu.CV.CvEnum.DepthType.Cv8U, 255);
            // A black border of margin pixels keeps outlines that touch the image edge from being
            // cut open. MapRotatedRectCorners is given margin so it can remove this offset again.
            CvInvoke.CopyMakeBorder(nms, nms, margin, margin, margin, margin, BorderType.Constant, new MCvScalar(0));
            Mat binary = new Mat();
            CvInvoke.Threshold(nms, binary, 25, 255, ThresholdType.Binary);
            nms.Dispose();
            Mat kernel = CvInvoke.GetStructuringElement(ElementShape.Rectangle, new Size(5, 5), new Point(-1, -1));
            // The closing strength grows with width: a bordered width of 2100 gives 10 dilations
            // followed by 10 erosions, joining broken edge pieces into closed outlines.
            int iterations = binary.Width / 200;
            CvInvoke.Dilate(binary, binary, kernel, new Point(-1, -1), iterations, BorderType.Default, new MCvScalar(0, 0, 0));
            CvInvoke.Erode(binary, binary, kernel, new Point(-1, -1), iterations, BorderType.Default, new MCvScalar(0, 0, 0));

            var contours = new VectorOfVectorOfPoint();
            var hierarchy = new Mat();
            CvInvoke.FindContours(binary, contours, hierarchy, RetrType.External,
                Emgu.CV.CvEnum.ChainApproxMethod.ChainApproxSimple);

            // Contours are ranked by their minimum-area rectangle, not by their true area. With no
            // contours, cntI stays -1 and the indexing below throws into the catch.
            double maxArea = 0;
            int cntI = -1;
            for (int i = 0; i < contours.Size; i++)
            {
                RotatedRect tempRect = CvInvoke.MinAreaRect(contours[i]);
                double area = tempRect.Size.Width * tempRect.Size.Height;
                if (area > maxArea)
                {
                    maxArea = area;
                    cntI = i;
                }
            }

            int si = 15 + 2 * size;
            PointF[] corners = new PointF[4];
            RotatedRect rect = CvInvoke.MinAreaRect(contours[cntI]);
            MapRotatedRectCorners(rect, ref srcPts, margin, si, size, size);

            bool linesIntersect = false;
            bool segmentsIntersect = false;
            PointF closeP1 = default(PointF);
            PointF closeP2 = default(PointF);
            // Each of the two sides (points 0 to 1 and points 2 to 3) is extended to the top row
            // and the bottom row of the full-size image. Only the crossing points are used, and
            // the flags are ignored.
            IntersectSegments(srcPts[0], srcPts[1], new PointF(0, 0), new PointF(src2.Width, 0),
                out linesIntersect, out segmentsIntersect, out corners[0], out closeP1, out closeP2);
            IntersectSegments(srcPts[0], srcPts[1], new PointF(0, src2.Height - 1), new PointF(src2.Width, src2.Height - 1),
                out linesIntersect, out segmentsIntersect, out corners[1], out closeP1, out closeP2);
            IntersectSegments(srcPts[2], srcPts[3], new PointF(0, 0), new PointF(src2.Width, 0),
                out linesIntersect, out segmentsIntersect, out corners[3], out closeP1, out closeP2);
            IntersectSegments(srcPts[2], srcPts[3], new PointF(0, src2.Height - 1), new PointF(src2.Width, src2.Height - 1),
                out linesIntersect, out segmentsIntersect, out corners[2], out closeP1, out closeP2);

            // This maps the crossings into the bordered, downscaled space of the contours. With
            // size 2, the point (400, 0) becomes (250, 50).
            for (int k = 0; k < corners.Length; k++)
                corners[k] = new PointF(corners[k].X / size + margin, corners[k].Y / size + margin);
            VectorOfPointF region = new VectorOfPointF(corners);
            double mainArea = CvInvoke.ContourArea(contours[cntI], false);
            bool bResult = false;
            for (int j = 0; j < contours.Size; j++)
            {
                if (j == cntI) continue;
                // A contour is merged only if it is larger than 1% of the main contour's true area
                // and more than half of its points fall inside region.
                if (CvInvoke.ContourArea(contours[j], false) / mainArea > 0.01)
                {
                    if (CalculatePointsInsideRatio(contours[j], region) > 0.5)
                    {
                        // Appending the points widens the main contour, so the second MinAreaRect
                        // also covers these pieces.
                        contours[cntI].Push(contours[j]);
                        bResult = true;
                    }
                }
            }

            if (bResult)
            {
                rect = CvInvoke.MinAreaRect(contours[cntI]);
                MapRotatedRectCorners(rect, ref srcPts, margin, si, size, size);
            }

            binary.Dispose();
            src2.Dispose();
            hierarchy.Dispose();
        }
        catch (Exception ex)
        {
            // Exceptions are only logged. The method returns true in every case, so callers cannot
            // tell success from the return value.
            Console.WriteLine("FindCorrectImagePtsRect->" + ex.ToString());
        }

        return true;

    }
}

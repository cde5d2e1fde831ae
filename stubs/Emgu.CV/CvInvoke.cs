// Stands in for Emgu.CV's CvInvoke: the OpenCV functions the callers name, handed to OpenCvSharp's Cv2.
using System.Drawing;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using Emgu.CV.Util;
using Cv = OpenCvSharp;
using Cv2 = OpenCvSharp.Cv2;

namespace Emgu.CV
{
    public static partial class CvInvoke
    {
        static Cv.Size S(Size s) => new(s.Width, s.Height);
        static Cv.Point P(Point p) => new(p.X, p.Y);
        static Cv.Point2f P(PointF p) => new(p.X, p.Y);
        static Cv.Point2f[] P(PointF[] points) => Array.ConvertAll(points, P);

        public static void AbsDiff(Mat src1, Mat src2, Mat dst) => Cv2.Absdiff(src1.M, src2.M, dst.M);

        public static void AddWeighted(Mat src1, double alpha, Mat src2, double beta, double gamma, Mat dst, DepthType dtype = DepthType.Default) =>
            Cv2.AddWeighted(src1.M, alpha, src2.M, beta, gamma, dst.M, (int)dtype);

        public static void ApproxPolyDP(VectorOfPoint curve, VectorOfPoint approxCurve, double epsilon, bool closed) =>
            approxCurve.Set(Cv2.ApproxPolyDP(curve.Cv, epsilon, closed));

        public static double ArcLength(VectorOfPoint curve, bool isClosed) => Cv2.ArcLength(curve.Cv, isClosed);

        public static void BitwiseNot(Mat src, Mat dst) => Cv2.BitwiseNot(src.M, dst.M);

        public static void Blur(Mat src, Mat dst, Size ksize, Point anchor, BorderType borderType = BorderType.Default) =>
            Cv2.Blur(src.M, dst.M, S(ksize), anchor == Point.Empty ? null : P(anchor), (Cv.BorderTypes)borderType);

        public static Rectangle BoundingRectangle(VectorOfPoint points)
        {
            Cv.Rect r = Cv2.BoundingRect(points.Cv);
            return new Rectangle(r.X, r.Y, r.Width, r.Height);
        }

        public static PointF[] BoxPoints(RotatedRect box) =>
            Array.ConvertAll(Cv2.BoxPoints(box.ToCv()), p => new PointF(p.X, p.Y));

        public static void CLAHE(Mat src, double clipLimit, Size tileGridSize, Mat dst)
        {
            using var clahe = Cv2.CreateCLAHE(clipLimit, S(tileGridSize));
            clahe.Apply(src.M, dst.M);
        }

        public static double ContourArea(VectorOfPoint contour, bool oriented = false) => Cv2.ContourArea(contour.Cv, oriented);

        public static void ConvexHull(VectorOfPoint points, VectorOfPoint hull, bool clockwise = false) =>
            hull.Set(Cv2.ConvexHull(points.Cv, clockwise));

        public static void CopyMakeBorder(Mat src, Mat dst, int top, int bottom, int left, int right, BorderType bordertype, MCvScalar value = default) =>
            Cv2.CopyMakeBorder(src.M, dst.M, top, bottom, left, right, (Cv.BorderTypes)bordertype, value.ToScalar());

        public static int CountNonZero(Mat arr) => Cv2.CountNonZero(arr.M);

        public static void CvtColor(Mat src, Mat dst, ColorConversion code, int dstCn = 0) =>
            Cv2.CvtColor(src.M, dst.M, (Cv.ColorConversionCodes)code, dstCn);

        public static void Dilate(Mat src, Mat dst, Mat element, Point anchor, int iterations, BorderType borderType, MCvScalar borderValue) =>
            Cv2.Dilate(src.M, dst.M, element.M, P(anchor), iterations, (Cv.BorderTypes)borderType, borderValue.ToScalar());

        public static void Erode(Mat src, Mat dst, Mat element, Point anchor, int iterations, BorderType borderType, MCvScalar borderValue) =>
            Cv2.Erode(src.M, dst.M, element.M, P(anchor), iterations, (Cv.BorderTypes)borderType, borderValue.ToScalar());

        public static void EqualizeHist(Mat src, Mat dst) => Cv2.EqualizeHist(src.M, dst.M);

        public static void FastNlMeansDenoisingColored(Mat src, Mat dst, float h = 3, float hColor = 3, int templateWindowSize = 7, int searchWindowSize = 21) =>
            Cv2.FastNlMeansDenoisingColored(src.M, dst.M, h, hColor, templateWindowSize, searchWindowSize);

        public static void Filter2D(Mat src, Mat dst, Mat kernel, Point anchor, double delta = 0, BorderType borderType = BorderType.Default) =>
            Cv2.Filter2D(src.M, dst.M, src.M.Type().Depth, kernel.M, P(anchor), delta, (Cv.BorderTypes)borderType);

        public static void FindContours(Mat image, VectorOfVectorOfPoint contours, Mat hierarchy, RetrType mode, ChainApproxMethod method)
        {
            Cv2.FindContours(image.M, out Cv.Point[][] found, out Cv.HierarchyIndex[] tree, (Cv.RetrievalModes)mode, (Cv.ContourApproximationModes)method);
            contours.Items.Clear();
            foreach (Cv.Point[] points in found)
            {
                var contour = new VectorOfPoint();
                contour.Set(points);
                contours.Items.Add(contour);
            }
            if (hierarchy != null && tree.Length > 0)
            {
                int[] links = tree.SelectMany(h => new[] { h.Next, h.Previous, h.Child, h.Parent }).ToArray();
                using var m = Cv.Mat.FromPixelData(1, tree.Length, Cv.MatType.CV_32SC4, links);
                m.CopyTo(hierarchy.M);
            }
        }

        /// <summary>Writes the fitted line (vx, vy, x0, y0) into line as a 4×1 float Mat.</summary>
        public static void FitLine(VectorOfPoint points, Mat line, DistType distType, double param, double reps, double aeps)
        {
            Cv.Line2D l = Cv2.FitLine(points.Cv, (Cv.DistanceTypes)distType, param, reps, aeps);
            using var m = Cv.Mat.FromPixelData(4, 1, Cv.MatType.CV_32FC1, new[] { (float)l.Vx, (float)l.Vy, (float)l.X1, (float)l.Y1 });
            m.CopyTo(line.M);
        }

        public static void GaussianBlur(Mat src, Mat dst, Size ksize, double sigmaX, double sigmaY = 0, BorderType borderType = BorderType.Default) =>
            Cv2.GaussianBlur(src.M, dst.M, S(ksize), sigmaX, sigmaY, (Cv.BorderTypes)borderType);

        public static Mat GetGaborKernel(Size ksize, double sigma, double theta, double lambd, double gamma, double psi, DepthType ktype) =>
            new(Cv2.GetGaborKernel(S(ksize), sigma, theta, lambd, gamma, psi, (int)ktype));

        public static Mat GetPerspectiveTransform(PointF[] src, PointF[] dest) => new(Cv2.GetPerspectiveTransform(P(src), P(dest)));

        public static Mat GetStructuringElement(ElementShape shape, Size ksize, Point anchor) =>
            new(Cv2.GetStructuringElement((Cv.MorphShapes)shape, S(ksize), P(anchor)));

        public static void Imdecode(byte[] buf, ImreadModes loadType, Mat dst)
        {
            using Cv.Mat m = Cv2.ImDecode(buf, (Cv.ImreadModes)loadType);
            m.CopyTo(dst.M);
        }

        public static byte[] Imencode(string ext, Mat image)
        {
            Cv2.ImEncode(ext, image.M, out byte[] buf);
            return buf;
        }

        public static void Inpaint(Mat src, Mat mask, Mat dst, double inpaintRadius, InpaintType flags) =>
            Cv2.Inpaint(src.M, mask.M, dst.M, inpaintRadius, (Cv.InpaintTypes)flags);

        public static void LUT(Mat src, VectorOfByte lut, Mat dst) => Cv2.LUT(src.M, lut.Items, dst.M);

        public static void Line(Mat img, Point pt1, Point pt2, MCvScalar color, int thickness = 1, LineType lineType = LineType.EightConnected) =>
            Cv2.Line(img.M, P(pt1), P(pt2), color.ToScalar(), thickness, (Cv.LineTypes)lineType);

        public static void MeanStdDev(Mat arr, ref MCvScalar mean, ref MCvScalar stdDev)
        {
            Cv2.MeanStdDev(arr.M, out Cv.Scalar m, out Cv.Scalar s);
            mean = new MCvScalar(m.Val0, m.Val1, m.Val2, m.Val3);
            stdDev = new MCvScalar(s.Val0, s.Val1, s.Val2, s.Val3);
        }

        public static void MedianBlur(Mat src, Mat dst, int ksize) => Cv2.MedianBlur(src.M, dst.M, ksize);

        public static void Merge(VectorOfMat mv, Mat dst) => Cv2.Merge(Array.ConvertAll(mv.Items, m => m.M), dst.M);

        public static RotatedRect MinAreaRect(VectorOfPoint points) => new(Cv2.MinAreaRect(points.Cv));

        public static void MorphologyEx(Mat src, Mat dst, MorphOp operation, Mat kernel, Point anchor, int iterations, BorderType borderType, MCvScalar borderValue) =>
            Cv2.MorphologyEx(src.M, dst.M, (Cv.MorphTypes)operation, kernel.M, P(anchor), iterations, (Cv.BorderTypes)borderType, borderValue.ToScalar());

        public static double PointPolygonTest(VectorOfPointF contour, PointF pt, bool measureDist) =>
            Cv2.PointPolygonTest(contour.Items.Select(P), P(pt), measureDist);

        public static void Polylines(Mat img, Point[] pts, bool isClosed, MCvScalar color, int thickness = 1, LineType lineType = LineType.EightConnected) =>
            Cv2.Polylines(img.M, new[] { pts.Select(P) }, isClosed, color.ToScalar(), thickness, (Cv.LineTypes)lineType);

        public static void Resize(Mat src, Mat dst, Size dsize, double fx = 0, double fy = 0, Inter interpolation = Inter.Linear) =>
            Cv2.Resize(src.M, dst.M, S(dsize), fx, fy, (Cv.InterpolationFlags)interpolation);

        public static void Rotate(Mat src, Mat dst, RotateFlags rotateCode) => Cv2.Rotate(src.M, dst.M, (Cv.RotateFlags)rotateCode);

        public static double Threshold(Mat src, Mat dst, double threshold, double maxValue, ThresholdType thresholdType) =>
            Cv2.Threshold(src.M, dst.M, threshold, maxValue, (Cv.ThresholdTypes)thresholdType);

        public static void WarpPerspective(Mat src, Mat dst, Mat mapMatrix, Size dsize, Inter interpolationType = Inter.Linear) =>
            Cv2.WarpPerspective(src.M, dst.M, mapMatrix.M, S(dsize), (Cv.InterpolationFlags)interpolationType);
    }
}

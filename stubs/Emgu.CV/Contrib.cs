// Stands in for Emgu.CV's XImgproc and XPhoto (OpenCV contrib): edge and line detection, white balance, inpainting.
using Emgu.CV.Structure;
using Emgu.Util;
using Cv = OpenCvSharp;

namespace Emgu.CV.XImgproc
{
    public class StructuredEdgeDetection : DisposableObject
    {
        private readonly Cv.XImgProc.StructuredEdgeDetection detector;

        public StructuredEdgeDetection(string model, Cv.XImgProc.RFFeatureGetter howToGetFeatures) =>
            detector = Cv.XImgProc.StructuredEdgeDetection.Create(model, howToGetFeatures);

        public void DetectEdges(Mat src, Mat dst) => detector.DetectEdges(src.M, dst.M);

        public void ComputeOrientation(Mat src, Mat dst) => detector.ComputeOrientation(src.M, dst.M);

        public void EdgesNms(Mat edgeImage, Mat orientationImage, Mat dst, int r = 2, int s = 0, float m = 1, bool isParallel = true) =>
            detector.EdgesNms(edgeImage.M, orientationImage.M, dst.M, r, s, m, isParallel);

        protected override void DisposeObject() => detector.Dispose();
    }

    public class FastLineDetector : DisposableObject
    {
        private readonly Cv.XImgProc.FastLineDetector detector;

        public FastLineDetector(int lengthThreshold, float distanceThreshold, double cannyTh1, double cannyTh2, int cannyApertureSize, bool doMerge) =>
            detector = Cv.XImgProc.FastLineDetector.Create(lengthThreshold, distanceThreshold, cannyTh1, cannyTh2, cannyApertureSize, doMerge);

        public LineSegment2DF[] Detect(Mat image) =>
            Array.ConvertAll(detector.Detect(image.M), v => new LineSegment2DF(new(v.Item0, v.Item1), new(v.Item2, v.Item3)));

        protected override void DisposeObject() => detector.Dispose();
    }
}

namespace Emgu.CV.XPhoto
{
    public class SimpleWB : DisposableObject
    {
        private readonly Cv.XPhoto.SimpleWB balancer = Cv.XPhoto.SimpleWB.Create();

        public void BalanceWhite(Mat src, Mat dst) => balancer.BalanceWhite(src.M, dst.M);

        protected override void DisposeObject() => balancer.Dispose();
    }

    public static class XPhotoInvoke
    {
        public enum InpaintType { FsrFast = (int)Cv.XPhoto.InpaintTypes.FSR_FAST }

        public static void Inpaint(Mat src, Mat mask, Mat dst, InpaintType algorithm) =>
            Cv.XPhoto.CvXPhoto.Inpaint(src.M, mask.M, dst.M, (Cv.XPhoto.InpaintTypes)algorithm);
    }
}

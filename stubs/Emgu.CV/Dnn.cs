// Stands in for Emgu.CV's YuNet face detector and SFace face recognizer: detection handed to OpenCvSharp's FaceDetectorYN, recognition run on OpenCvSharp's Dnn.
using System.Drawing;
using Emgu.Util;
using Cv = OpenCvSharp;
using Cv2 = OpenCvSharp.Cv2;

namespace Emgu.CV.Dnn
{
    public enum Backend { Default = (int)Cv.Dnn.Backend.DEFAULT }

    public enum Target { Cpu = (int)Cv.Dnn.Target.CPU }

    public class FaceDetectorYN : DisposableObject
    {
        private readonly Func<Size, Cv.FaceDetectorYN> create;
        private Cv.FaceDetectorYN detector;
        private Size inputSize;

        /// <summary>Loads the YuNet model; throws when it can't be read.</summary>
        public FaceDetectorYN(string model, string config, Size inputSize, float scoreThreshold, float nmsThreshold, int topK, Backend backendId, Target targetId)
        {
            create = size => Cv.FaceDetectorYN.Create(model, config, new(size.Width, size.Height), scoreThreshold, nmsThreshold, topK,
                (Cv.Dnn.Backend)backendId, (Cv.Dnn.Target)targetId);
            detector = create(inputSize);
            this.inputSize = inputSize;
        }

        /// <summary>The size of the images Detect takes. OpenCvSharp's detector keeps the size it was made with, so a new size makes a new one.</summary>
        public Size InputSize
        {
            get => inputSize;
            set
            {
                if (value == inputSize) return;
                detector.Dispose();
                detector = create(value);
                inputSize = value;
            }
        }

        /// <summary>Writes one float row per face: box x, y, width, height, five landmarks (x, y), score.</summary>
        public int Detect(Mat image, Mat faces) => detector.Detect(image.M, faces.M);

        protected override void DisposeObject() => detector.Dispose();
    }

    public class FaceRecognizerSF : DisposableObject
    {
        // Where SFace's 112×112 input holds the five landmarks: the two eyes, the nose tip, the two mouth corners.
        private static readonly Cv.Point2f[] Landmarks =
            { new(38.2946f, 51.6963f), new(73.5318f, 51.5014f), new(56.0252f, 71.7366f), new(41.5493f, 92.3655f), new(70.7299f, 92.2041f) };

        private readonly Cv.Dnn.Net net;

        /// <summary>Loads the SFace model; throws when it can't be read.</summary>
        public FaceRecognizerSF(string model, string config, Backend backendId, Target targetId)
        {
            net = Cv.Dnn.CvDnn.ReadNet(model, config);
            net.SetPreferableBackend((Cv.Dnn.Backend)backendId);
            net.SetPreferableTarget((Cv.Dnn.Target)targetId);
        }

        /// <summary>Turns, scales and moves srcImg so that the landmarks of faceBox (a detector row) meet SFace's; the 112×112 crop goes to alignedImg.</summary>
        public void AlignCrop(Mat srcImg, Mat faceBox, Mat alignedImg)
        {
            var points = new Cv.Point2f[5];
            for (int i = 0; i < points.Length; i++)
                points[i] = new(faceBox.M.At<float>(0, 4 + 2 * i), faceBox.M.At<float>(0, 5 + 2 * i));
            using Cv.Mat transform = Cv2.EstimateAffinePartial2D(Cv.InputArray.Create(points), Cv.InputArray.Create(Landmarks));
            Cv2.WarpAffine(srcImg.M, alignedImg.M, transform, new(112, 112));
        }

        /// <summary>Runs SFace on an aligned BGR crop: faceFeature gets its 1×128 float feature.</summary>
        public void Feature(Mat alignedImg, Mat faceFeature)
        {
            using Cv.Mat blob = Cv.Dnn.CvDnn.BlobFromImage(alignedImg.M, 1, new(112, 112), new Cv.Scalar(), true, false);
            net.SetInput(blob);
            using Cv.Mat feature = net.Forward();
            feature.CopyTo(faceFeature.M);
        }

        protected override void DisposeObject() => net.Dispose();
    }
}

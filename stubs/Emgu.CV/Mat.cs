// Stands in for Emgu.CV's Mat and Image<TColor, TDepth>, each held as an OpenCvSharp Mat.
using System.Drawing;
using System.Runtime.InteropServices;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using Emgu.Util;
using Cv = OpenCvSharp;

namespace Emgu.CV
{
    public class Mat : DisposableObject
    {
        internal Cv.Mat M;

        internal Mat(Cv.Mat m) => M = m;

        public Mat() : this(new Cv.Mat()) { }

        /// <summary>Wraps data (rows of step bytes) without copying it.</summary>
        public Mat(Size size, DepthType type, int channels, IntPtr data, int step)
            : this(Cv.Mat.FromPixelData(size.Height, size.Width, Cv.MatType.MakeType((int)type, channels), data, step)) { }

        public Mat(int rows, int cols, DepthType type, int channels)
            : this(new Cv.Mat(rows, cols, Cv.MatType.MakeType((int)type, channels))) { }

        public int NumberOfChannels => M.Channels();
        public int Width => M.Cols;
        public int Height => M.Rows;
        public int Rows => M.Rows;
        public int Cols => M.Cols;
        public Size Size => new(M.Cols, M.Rows);
        public bool IsEmpty => M.Empty();

        public Mat[] Split() => Array.ConvertAll(M.Split(), m => new Mat(m));

        public Mat Clone() => new(M.Clone());

        public Mat Row(int y) => new(M.Row(y));

        public void SetTo(MCvScalar value) => M.SetTo(value.ToScalar());

        public void CopyTo(Mat dst) => M.CopyTo(dst.M);

        public void ConvertTo(Mat dst, DepthType rtype, double alpha = 1, double beta = 0) =>
            M.ConvertTo(dst.M, Cv.MatType.MakeType((int)rtype, M.Channels()), alpha, beta);

        public static Mat Zeros(int rows, int cols, DepthType type, int channels) =>
            new(new Cv.Mat(rows, cols, Cv.MatType.MakeType((int)type, channels), Cv.Scalar.All(0)));

        public static Mat operator +(Mat mat, MCvScalar value) => new((mat.M + value.ToScalar()).ToMat());

        /// <summary>
        /// A copy of the elements: jagged gives an array of rows × cols (× channels when more than
        /// one), otherwise a flat array; null for an empty Mat.
        /// </summary>
        public Array GetData(bool jagged = true)
        {
            if (M.Empty()) return null;
            Type type = M.Depth() switch
            {
                Cv.MatType.CV_8U => typeof(byte),
                Cv.MatType.CV_16U => typeof(ushort),
                Cv.MatType.CV_16S => typeof(short),
                Cv.MatType.CV_32S => typeof(int),
                Cv.MatType.CV_32F => typeof(float),
                Cv.MatType.CV_64F => typeof(double),
                _ => typeof(sbyte),
            };
            int channels = M.Channels();
            Array data = !jagged ? Array.CreateInstance(type, M.Rows * M.Cols * channels)
                : channels == 1 ? Array.CreateInstance(type, M.Rows, M.Cols)
                : Array.CreateInstance(type, M.Rows, M.Cols, channels);
            CopyOut(M, data);
            return data;
        }

        public Image<TColor, TDepth> ToImage<TColor, TDepth>() where TColor : struct, IColor where TDepth : new() =>
            new(this);

        internal static unsafe void CopyOut(Cv.Mat m, Array target)
        {
            using Cv.Mat c = m.Clone();
            long bytes = c.Total() * c.ElemSize();
            GCHandle handle = GCHandle.Alloc(target, GCHandleType.Pinned);
            try
            {
                Buffer.MemoryCopy((void*)c.Data, (void*)handle.AddrOfPinnedObject(), bytes, bytes);
            }
            finally
            {
                handle.Free();
            }
        }

        protected override void DisposeObject() => M.Dispose();
    }

    /// <summary>An image whose Data array and Mat share one buffer; ToImage gives a copy.</summary>
    public class Image<TColor, TDepth> : DisposableObject where TColor : struct, IColor where TDepth : new()
    {
        private Mat mat;

        public TDepth[,,] Data { get; }

        private Image(TDepth[,,] data) => Data = data;

        internal Image(Mat source)
        {
            int channels = new TColor().Dimension;
            using Cv.Mat converted = new();
            int from = source.M.Channels();
            if (from == channels)
                source.M.CopyTo(converted);
            else
                Cv.Cv2.CvtColor(source.M, converted, (from, channels) switch
                {
                    (1, 3) => Cv.ColorConversionCodes.GRAY2BGR,
                    (4, 3) => Cv.ColorConversionCodes.BGRA2BGR,
                    (3, 1) => Cv.ColorConversionCodes.BGR2GRAY,
                    _ => Cv.ColorConversionCodes.BGRA2GRAY,
                });
            Data = new TDepth[source.Rows, source.Cols, channels];
            Mat.CopyOut(converted, Data);
        }

        public Image<TColor, TDepth> Clone() => new((TDepth[,,])Data.Clone());

        public Mat Mat => mat ??= new Mat(Cv.Mat.FromPixelData(Data.GetLength(0), Data.GetLength(1),
            Cv.MatType.MakeType(typeof(TDepth) == typeof(float) ? Cv.MatType.CV_32F : Cv.MatType.CV_8U, Data.GetLength(2)), Data));

        protected override void DisposeObject() => mat?.Dispose();
    }
}

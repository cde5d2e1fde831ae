// Stands in for Emgu.Util's DisposableObject and Emgu.CV.Util's vectors (point, contour, Mat and byte lists).
using System.Drawing;

namespace Emgu.Util
{
    public abstract class DisposableObject : IDisposable
    {
        private bool disposed;

        protected abstract void DisposeObject();

        public void Dispose()
        {
            if (disposed) return;
            disposed = true;
            DisposeObject();
            GC.SuppressFinalize(this);
        }
    }
}

namespace Emgu.CV.Util
{
    public class VectorOfPoint
    {
        internal readonly List<Point> Items = new();

        public VectorOfPoint() { }

        public VectorOfPoint(Point[] points) => Items.AddRange(points);

        public int Size => Items.Count;

        public Point this[int index] => Items[index];

        public void Push(VectorOfPoint other) => Items.AddRange(other.Items);

        public Point[] ToArray() => Items.ToArray();

        internal IEnumerable<OpenCvSharp.Point> Cv => Items.Select(p => new OpenCvSharp.Point(p.X, p.Y));

        internal void Set(IEnumerable<OpenCvSharp.Point> points)
        {
            Items.Clear();
            Items.AddRange(points.Select(p => new Point(p.X, p.Y)));
        }
    }

    public class VectorOfVectorOfPoint
    {
        internal readonly List<VectorOfPoint> Items = new();

        public VectorOfVectorOfPoint() { }

        /// <summary>Holds size empty point vectors, each to be filled in place.</summary>
        public VectorOfVectorOfPoint(int size)
        {
            for (int i = 0; i < size; i++) Items.Add(new VectorOfPoint());
        }

        public int Size => Items.Count;

        public VectorOfPoint this[int index] => Items[index];
    }

    public class VectorOfPointF
    {
        internal readonly List<PointF> Items = new();

        public VectorOfPointF(PointF[] points) => Items.AddRange(points);

        public int Size => Items.Count;

        public PointF this[int index] => Items[index];
    }

    public class VectorOfMat
    {
        internal readonly Mat[] Items;

        public VectorOfMat(params Mat[] mats) => Items = mats;

        public int Size => Items.Length;
    }

    public class VectorOfByte
    {
        internal readonly byte[] Items;

        public VectorOfByte(byte[] values) => Items = values;
    }
}

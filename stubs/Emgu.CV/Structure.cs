// Stands in for Emgu.CV's Structure namespace: scalars, colour types, rotated boxes and line segments.
using System.Drawing;

namespace Emgu.CV.Structure
{
    public struct MCvScalar
    {
        public double V0, V1, V2, V3;

        public MCvScalar(double v0, double v1 = 0, double v2 = 0, double v3 = 0)
        {
            V0 = v0; V1 = v1; V2 = v2; V3 = v3;
        }

        internal OpenCvSharp.Scalar ToScalar() => new(V0, V1, V2, V3);
    }

    /// <summary>A colour type of an Image: its number of channels.</summary>
    public interface IColor
    {
        int Dimension { get; }
    }

    public struct Bgr : IColor
    {
        public int Dimension => 3;
    }

    public struct RotatedRect
    {
        public PointF Center;
        public SizeF Size;
        public float Angle;

        internal RotatedRect(OpenCvSharp.RotatedRect r)
        {
            Center = new PointF(r.Center.X, r.Center.Y);
            Size = new SizeF(r.Size.Width, r.Size.Height);
            Angle = r.Angle;
        }

        internal OpenCvSharp.RotatedRect ToCv() => new(new(Center.X, Center.Y), new(Size.Width, Size.Height), Angle);
    }

    public struct LineSegment2DF
    {
        public PointF P1;
        public PointF P2;

        public LineSegment2DF(PointF p1, PointF p2)
        {
            P1 = p1; P2 = p2;
        }
    }
}

/*
 * Mirrors SkiaSharp bitmaps horizontally or vertically and finds where two line segments cross,
 * both on their extended lines and clamped to each segment.
 */
#nullable disable
namespace ZalteTor;

using System;
using System.Collections.Generic;
using System.Drawing;
using Emgu.CV.OCR;
using Emgu.CV.XImgproc;
using global::SkiaSharp;


public partial class ImageEditingService : IImageEditingService
{
    private OCRMode OcrScope
    {
        get { return OCRMode.FullPage; }
    }

    
    private float scaleFactor = 1.0f;

    private List<int> pageRotations = new List<int>();
    private List<OcrText> ocrTexts = new List<OcrText>();

    private StructuredEdgeDetection edgeDetector;

    private const float ThresholdLow = 0.3086f;
    private const float ThresholdHigh = 0.6094f;
    private const float EdgeWeight = 0.0820f;


    private const float ArcRatio = 3.14156f;

    
    const int ModeFirst = 1;
    const int ModeSecond = 2;
    const int ModeThird = 3;
    const int ModeFourth = 4;
    const int ModeFifth = 5;
    
    public SKBitmap FlipImage(int flag, SKBitmap bitmap)
    {
        // The result is a new bitmap of the same size, so the input bitmap is left unchanged.
        var flippedBitmap = new SKBitmap(bitmap.Width, bitmap.Height);
        
        // A flag of 0 flips horizontally; any other value flips vertically.
        if (flag == 0)
        {
            using (var canvas = new SKCanvas(flippedBitmap))
            {
                // Scaling by -1 about the centre maps x to Width - x, so with Width 100 a pixel at
                // x 10 lands at 90.
                canvas.Scale(-1, 1, bitmap.Width / 2f, 0);
                canvas.DrawBitmap(bitmap, 0, 0);
            }
        }
        else
        {
            using (var canvas = new SKCanvas(flippedBitmap))
            {
                canvas.Scale(1, -1, 0, bitmap.Height / 2f);
                canvas.DrawBitmap(bitmap, new SKPoint(0, 0));
            }
        }
        
        return flippedBitmap; 
    }

   // -------------------- I N T E R S E C T 

    // Euclidean distance
    private float Distance(PointF p1, PointF p2)
    {
        return (float)Math.Sqrt((p1.X - p2.X) * (p1.X - p2.X) + 
            (p1.Y - p2.Y) * (p1.Y - p2.Y));
    }

    private void IntersectSegments(PointF p1, PointF p2, PointF p3, PointF p4, 
        out bool intersect, out bool intersect_inBounds, out PointF intersectPnt_lines_extend, 
        out PointF fromLn1, out PointF fromLn2) 
    {
        float dx = p2.X - p1.X;
        float dy = p2.Y - p1.Y;
        float dx2 = p4.X - p3.X;
        float dy2 = p4.Y - p3.Y;

        // This is the cross product of the two direction vectors; it is zero for parallel lines,
        // which makes t1 infinite below.
        float denom = dy * dx2 - dx * dy2;
        float t1 = ((p1.X - p3.X) * dy2 + (p3.Y - p1.Y) * dx2) / denom;

        // Parallel segments leave every output point as NaN and both flags false.
        if (float.IsInfinity(t1))
        {
            intersect = false;
            intersect_inBounds = false;
            intersectPnt_lines_extend = new PointF(float.NaN, float.NaN);
            fromLn1 = new PointF(float.NaN, float.NaN);
            fromLn2 = new PointF(float.NaN, float.NaN);
            return;
        }

        intersect = true;
        // Example: p1 (0,0), p2 (2,0), p3 (1,-1), p4 (1,1) give denom -4, t1 0.5, t2 0.5 and the
        // crossing (1,0).
        float t2 = ((p3.X - p1.X) * dy + (p1.Y - p3.Y) * dx) / -denom;
        intersectPnt_lines_extend = new PointF(p1.X + dx * t1, p1.Y + dy * t1);
        // The crossing lies on both segments only when both parameters fall within 0 to 1.
        intersect_inBounds = t1 >= 0 && t1 <= 1 && t2 >= 0 && t2 <= 1;

        // Clamping keeps each returned point on its own segment, pinned to the nearer endpoint
        // when the crossing lies beyond it.
        if (t1 < 0) t1 = 0;
        else if (t1 > 1) t1 = 1;
        if (t2 < 0) t2 = 0;
        else if (t2 > 1) t2 = 1;

        fromLn1 = new PointF(p1.X + dx * t1, p1.Y + dy * t1);
        fromLn2 = new PointF(p3.X + dx2 * t2, p3.Y + dy2 * t2);
    }
}

/*
 * Converts a rotated rectangle found on a downscaled image into full-size corner points, and
 * scores how well a contour fits a box outline. MapRotatedRectCorners fills a caller-owned array
 * by quadrant, while CalculatePointsInsideRatio returns the share of contour points lying inside
 * or on the box.
 */
using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using Emgu.CV.Util;
using System.Drawing;
using System.Net.Mail;
using Emgu.CV.OCR;
using SkiaSharp;
using Microsoft.Maui.Graphics.Platform;
using System.Text.Json;
using System.Security.Cryptography;
using System.Net.WebSockets;
using LanreviaLogHandler;
using System;
using System.Collections.Immutable;
using System.Drawing.Printing;

namespace ZalteTor
{
    public partial class ImageEditingService : IImageEditingService
    {      
            #region Previous Detection Points Section

    /// <summary>
    /// Each corner is shifted up and left by margin, clamped at zero, multiplied by the scale
    /// factors and truncated, then moved delta pixels toward the centre; pt needs at least four
    /// slots. Example: top-left (50,30), margin 10, factors 2, delta 5 gives (85,45).
    /// </summary>
    private void MapRotatedRectCorners(RotatedRect r, ref PointF[] pt, int margin, int delta, float compressedWidth, float compressedHeight)
    {
        int index = -1;

        var box_point = CvInvoke.BoxPoints(r);

        foreach (PointF point in box_point)
        {
            int debug_width = delta;
            int debug_height = delta;

            float debug_x = 0;
            float debug_y = 0;

            // Задаем х и у замены
            debug_x = point.X - margin;
            if (debug_x < 0)
                debug_x = 0;

            debug_y = point.Y - margin;
            if (debug_y < 0)
                debug_y = 0;

            index = -1;

            // Задаем в какую точку будем менять "неверные" точки
            if (point.X < r.Center.X && point.Y < r.Center.Y)
            {
                index = 0;
                debug_width = delta;
                debug_height = delta;
            }
            else if (point.X < r.Center.X && point.Y > r.Center.Y)
            {
                index = 1;

                debug_width = delta;
                debug_height = -delta;
            }
            else if (point.X > r.Center.X && point.Y > r.Center.Y)
            {
                index = 2;
                debug_width = -delta;
                debug_height = -delta;
            }
            else
            {
                index = 3;

                debug_width = -delta;
                debug_height = delta;
            }

            if(index >= 0)
            {
                pt[index].X = (int)((double)debug_x * compressedWidth) + debug_width;
                pt[index].Y = (int)((double)debug_y * compressedHeight) + debug_height;
            }                  
        }
    }

    // Проверка того, что предыдущий набор точек содержиться в текущем
    private float CalculatePointsInsideRatio(VectorOfPoint max_contour, VectorOfPointF boxPoints)
    {
        long count = 0;
        try
        {
            for (int i = 0; i < max_contour.Size; i++)
            {
                // With distance measuring on, the result is signed: zero on the edge and positive
                // inside.
                var test_col = CvInvoke.PointPolygonTest(boxPoints, max_contour[i], true);
                if (test_col >= 0)
                {
                    count += 1;
                }
            }
        }
        catch (Exception)
        {
        }
        // If an exception is thrown, the ratio uses the count reached so far; an empty contour
        // gives 0/0, which is NaN.
        return (float)count / (float)max_contour.Size;
    }

    #endregion

}

}

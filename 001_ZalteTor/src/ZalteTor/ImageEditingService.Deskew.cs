/*
 * Rotates a bitmap by an angle onto a canvas enlarged to hold the turned image, and white-balances
 * a bitmap through Emgu CV. Colour restoration wraps the bitmap's pixels in a Mat, balances them
 * into a second Mat and converts that back, returning the input bitmap if any step throws.
 */
using System;
using System.Drawing;
using System.Linq;
using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using Emgu.CV.XPhoto;
using SkiaSharp;
using static System.Net.Mime.MediaTypeNames;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;


namespace ZalteTor;
public partial class ImageEditingService : IImageEditingService
{
    public SKBitmap RotateImageWithDeskew(double angle, SKBitmap bitmap, float scale)
    {
        // Convert angle from degrees to radians
        double radians = Math.PI * angle / 180.0;


        float sin = (float)Math.Abs(Math.Sin(radians));
        float cos = (float)Math.Abs(Math.Cos(radians));


        int originalWidth = bitmap.Width;
        int originalHeight = bitmap.Height;


        // Calculate the dimensions of the rotated image
        int rotatedWidth = (int)(cos * originalWidth + sin * originalHeight);
        // Bounding box of the turned image, truncated to int; a 100x50 bitmap at 90 degrees gives
        // sin 1 and cos near 0, so about 50 wide and 100 high.
        int rotatedHeight = (int)(cos * originalHeight + sin * originalWidth);
        var rotatedBitmap = new SKBitmap(rotatedWidth, rotatedHeight);


        using (var canvas = new SKCanvas(rotatedBitmap))
        {
            // Centring the origin before rotating, then shifting back by half the source size,
            // makes rotation and scale pivot on the image centre.
            canvas.Translate(rotatedWidth / 2, rotatedHeight / 2);
            // The page is always turned by angle; scaling is applied only when scale exceeds 1.5.
            canvas.RotateDegrees((float)angle);
            if (scale > 1.5)
            {
                canvas.Scale(scale);
            }

            canvas.Translate(-originalWidth / 2, -originalHeight / 2);

            canvas.DrawBitmap(bitmap, new SKPoint(), null);
        }
        return rotatedBitmap;
    }

    public SKBitmap DoColorRestoration(SKBitmap bitmap)
    {
        try
        {
            var source = BitmapToMat(bitmap);

            SimpleWB simpleWB = new SimpleWB();
            Mat result = new Mat();
            simpleWB.BalanceWhite(source, result);

            // result Mat needs to be converted to bitmap

            SKBitmap output = MatToBitmap(result);
            result.Dispose();
            source.Dispose();


            return output;


        }
        catch { }


        // Reached only after an exception, so the caller gets the same bitmap back unchanged.
        return bitmap;


    }


    Mat BitmapToMat(SKBitmap bitmap)
    {
        Mat result = new Mat();
        int numChannel = bitmap.BytesPerPixel;

        // The Mat points at the bitmap's own pixel memory with its row stride, so the bitmap must
        // outlive it; BytesPerPixel gives the channel count.
        Mat input = new Mat(new Size(bitmap.Width, bitmap.Height), DepthType.Cv8U, numChannel, bitmap.GetPixels(), bitmap.RowBytes);

        return input;
    }
}

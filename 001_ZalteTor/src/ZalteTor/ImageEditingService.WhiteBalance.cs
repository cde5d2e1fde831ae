/*
 * Converts images between Emgu CV and SkiaSharp and applies a colour-matrix adjustment to bitmaps.
 * DoWhiteBalance builds a 4x4 matrix, lets ApplyHueRotation change it, and draws the source
 * through it into a new bitmap, leaving the source untouched.
 */
using SkiaSharp;
using PDFiumCore;
using LanreviaLogHandler;
using System.IO;
using System.Net.Mail;
using System.Text.Json;
using static PDFiumCore.fpdfview;
using Microsoft.Maui.Graphics.Platform;
using System.Runtime.CompilerServices;
using ZalteTor;
using Emgu.CV;
using System.Reflection.Metadata.Ecma335;
using Emgu.CV.CvEnum;


namespace ZalteTor
{
    public partial class ImageEditingService : IImageEditingService
    {
        public SKBitmap DoWhiteBalance(float value, SKBitmap bitmap)
        {
            float _t=0.0f;

            SKBitmap sourceBitmap;
            SKBitmap resultBitmap;

            // Starts as identity, so the final colour matrix depends only on what ApplyHueRotation
            // does to it.
            float[,] m=new float[4, 4] { { 1, 0, 0, 0 }, { 0, 1, 0, 0 }, { 0, 0, 1, 0 }, { 0, 0, 0, 1 } };



            _t = value;

            ApplyHueRotation(ref m, (float)_t);

            resultBitmap = new SKBitmap(bitmap.Width, bitmap.Height, false);
            sourceBitmap = bitmap;

            using (var canvas = new SKCanvas(resultBitmap))
            {
                using (var paint = new SKPaint())

                {
                    
                    // Skia takes a 4x5 row-major matrix: the fifth column (offsets) is zero, and
                    // the fixed last row passes alpha through unchanged.
                    paint.ColorFilter = SKColorFilter.CreateColorMatrix(
                    new float[]{
                        m[0,0], m[0,1],m[0,2],m[0,3], 0,
                        m[1,0], m[1,1],m[1,2],m[1,3],0,
                        m[2,0], m[2,1],m[2,2],m[2,3],0,
                        0,0,0,1,0
                    });
          
                    canvas.DrawBitmap(sourceBitmap, SKRect.Create(sourceBitmap.Width, sourceBitmap.Height),paint);
                }
            }

            return resultBitmap;
        }




        private SKBitmap MatToBitmap(Mat mat)
        {
            SKBitmap skBitMap = null;

            try
            {
                // Round-trips through PNG bytes; the Mat is disposed only on success, and any
                // exception yields null.
                skBitMap = SKBitmap.Decode(CvInvoke.Imencode(".png", mat));
                mat.Dispose();
            }
            catch
            {
            }

            return skBitMap;
        }



     


        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private uint PackBytes(byte r, byte g, byte b, byte a)
        {
            // Red lands in the lowest byte and alpha in the highest, so r=0x11, g=0x22, b=0x33,
            // a=0x44 gives 0x44332211.
            return (uint)(((a & 0xff) << 24) | ((b & 0xff) << 16) | ((g & 0xff) << 8) | ((r & 0xff) << 0));
        }
    }
}

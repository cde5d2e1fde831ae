/*
 * Crops and deskews a bitmap by finding four corner points and correcting the image to them, and
 * reads text from a bitmap's pixels using the owning service's OCR engine and text list.
 */
using System;
using System.Drawing;
using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.OCR;
using Emgu.CV.Structure;
using Emgu.CV.Util;
using Emgu.Util;
using SkiaSharp;

namespace ZalteTor;

public partial class ImageEditingService : IImageEditingService
{
    public SKBitmap AutoCropAndDeskew(SKBitmap sKBitmap)
    {
        // Kept so that a failed corner search returns the original input, not the ReverseRGB
        // result.
        SKBitmap croppedBitmap = sKBitmap;
        sKBitmap = ReverseRGB(sKBitmap);
        System.Drawing.PointF[] correctedRectPts = new System.Drawing.PointF[4];
        if (FindCorrectImagePtsRect(sKBitmap, ref correctedRectPts))
        {
            croppedBitmap = CorrectImage(sKBitmap, correctedRectPts, true);
        }
        return croppedBitmap;
    }

    private sealed class BitmapTextExtractor
    {
        public SKBitmap Bitmap;

        public ImageEditingService Owner;

        public BitmapTextExtractor() { }

        internal string ExtractText()
        {
            Emgu.CV.Mat mat = null;
            try
            {
                // Builds an 8-bit Mat over the bitmap's pixels, with one channel per pixel byte
                // and the bitmap's row stride.
                mat = new Emgu.CV.Mat(new System.Drawing.Size(Bitmap.Width, Bitmap.Height), DepthType.Cv8U, Bitmap.BytesPerPixel,
                    Bitmap.GetPixels(), Bitmap.RowBytes);
                string result = RecognizeWordsIntoList(Owner.ocrEngine, mat, Owner.ocrTexts, 0, false);
                ((DisposableObject)mat).Dispose();
                return result;
            }
            catch (Exception)
            {
                // Any failure yields empty text rather than an exception.
                return string.Empty;
            }
        }
    }
}

/*
 * Holds one detected face: its box in original-image pixels, the aligned crop bitmap, the feature
 * Mat, and cos and norm fields. Its finalizer disposes the Mat and bitmap.
 */
using Emgu.CV;
using SkiaSharp;
using System.Drawing;

namespace NorroBex
{
    public class PSFace
    {
        public Mat feature;
        public SKBitmap faceImage;
        public Rectangle faceRect;
        public double cos;
        public double norm;

        ~PSFace()
        {
            if (feature != null)
            {
                feature.Dispose();
            }

            if(faceImage != null)
            {
                faceImage.Dispose();
            }
        }
    }
}

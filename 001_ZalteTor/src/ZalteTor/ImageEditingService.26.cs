using Emgu.CV;
using Emgu.CV.Structure;
using Emgu.CV.CvEnum;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Numerics;
using System.Threading.Tasks;
using PDFiumCore;
using Color = System.Drawing.Color;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;
using Size = System.Drawing.Size;

namespace ZalteTor
{
    public partial class ImageEditingService : IImageEditingService
    {
        /// <summary>
        /// Passes the bitmap straight to OcrText.OCRImage and returns its text unchanged; this
        /// method neither copies nor disposes the bitmap.
        /// </summary>
        public async Task<string> OCRImage(SKBitmap sKBitmap)
        {
            return await OcrText.OCRImage(sKBitmap);
        }

        /// <summary>
        /// Forwards pages, path and flag unchanged; the int result comes from
        /// MyFileWriter.CreatePdfFromBitmaps. Omitting searchablePdf requests no text layer.
        /// </summary>
        public async Task<int> CreatePDF(List<SKBitmap> bmps, string outputPath, bool searchablePdf = false)
        {
            return await MyFileWriter.CreatePdfFromBitmaps(bmps, outputPath, searchablePdf);
        }
    }
}

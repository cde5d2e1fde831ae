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
        /// Starts the engine, then reads the bitmap's text through BitmapTextExtractor; this
        /// method neither copies nor disposes the bitmap.
        /// </summary>
        public async Task<string> OCRImage(SKBitmap sKBitmap)
        {
            await RunAsync();
            BitmapTextExtractor extractor = new BitmapTextExtractor { Bitmap = sKBitmap, Owner = this };
            return await Task.Run(extractor.ExtractText);
        }

        /// <summary>
        /// Forwards pages, path and flag unchanged; the int result comes from
        /// CreateSearchablePdf. Omitting searchablePdf requests no text layer.
        /// </summary>
        public async Task<int> CreatePDF(List<SKBitmap> bmps, string outputPath, bool searchablePdf = false)
        {
            return await CreateSearchablePdf(searchablePdf, bmps, outputPath);
        }
    }
}

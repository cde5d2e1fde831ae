/*
 * Contract for detecting faces into a caller-supplied list and saving bitmaps.
 */
using SkiaSharp;
using System.Collections.Generic;

namespace NorroBex
{
    public interface IAMLImageService
    {
        void FindAllFaces(SKBitmap src, List<PSFace> unknownFaces);
        void SaveFile(SKBitmap bmp, string filename);
    }
}

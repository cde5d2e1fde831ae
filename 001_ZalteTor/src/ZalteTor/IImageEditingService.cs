/*
 * Declares a two-value OCR mode enum and a contract for operations on SkiaSharp bitmaps: flipping
 * and rotating, colour adjustments and preset filters, point-based correction, cleanup, resizing,
 * PDF creation and text extraction. Most members take a bitmap and return an SKBitmap; a few
 * return a bool and hand data back through ref parameters.
 */
using System.Collections.Generic;
using System.Drawing;
using SkiaSharp;
using System.Threading.Tasks;

namespace ZalteTor;

public enum OCRMode
{
    FullPage,
    TextDetection
}

public interface IImageEditingService
{
    SKBitmap FlipImage(int flag, SKBitmap  bitmap);
    SKBitmap RotateImage(double angle, SKBitmap bitmap);
    SKBitmap RotateImageWithDeskew(double angle, SKBitmap bitmap, float scale);
    SKBitmap  DoWhiteBalance(float value, SKBitmap bitmap);
    SKBitmap  DoSaturation(float value, SKBitmap bitmap);
    SKBitmap DoColorRestoration(SKBitmap bitmap);
    SKBitmap DoRedEyeRemoval(SKBitmap bitmap);
    SKBitmap DoTint(float rColor, float gColor, float bColor, SKBitmap bitmap);
    SKBitmap DoAutoEnhance(SKBitmap bitmap);
    SKBitmap DoVividFilter(SKBitmap sourceBitmap);
    SKBitmap DoWarmFilter(SKBitmap sourceBitmap);
    SKBitmap DoCoolFilter(SKBitmap sourceBitmap);
    SKBitmap DoDramaticFilter(SKBitmap sourceBitmap);
    SKBitmap DoMonoFilter(SKBitmap sourceBitmap);
    SKBitmap DoOldTimeFilter(SKBitmap sourceBitmap);
    SKBitmap DoNoirFilter(SKBitmap sourceBitmap);
    /// <summary>
    /// The point array is passed by ref, so an implementation can assign a new array to the
    /// caller's variable alongside the bool result.
    /// </summary>
    bool FindCorrectImagePtsRect(SKBitmap src, ref PointF[] srcPts);
    SKBitmap ReverseRGB(SKBitmap src);
    SKBitmap CorrectImage(SKBitmap src, PointF[] srcPts, bool ninetyDeg = false);
    SKBitmap DoDestreak(SKBitmap src);
    SKBitmap RotateBitmap(SKBitmap originalBitmap, float angleInDegrees);
    /// <summary>
    /// The processed bitmap comes back through the ref parameter, while the return value is only a
    /// bool.
    /// </summary>
    bool DoRemoveDust(SKBitmap src, int strength, ref SKBitmap result);
    SKBitmap GetResizedBitmap(SKBitmap originalBitmap, double height, double width, string unitType);
    SKBitmap DoEraser(SKBitmap originalBitmap, List<SKPoint> points, float width);
    Task<int> CreatePDF(List<SKBitmap> bmps, string outputPath, bool searchablePdf = false);
    Task<string> OCRImage(SKBitmap sKBitmap);
    string GetTextFromPDF(string path);
    /// <summary>
    /// Same input as the overload above, plus a page count returned through the out parameter.
    /// </summary>
    string GetTextFromPDF(string path, out int pageCount);
    string GenerateTsvFromMat(SKBitmap bitmap);
    SKBitmap Merge2Bitmap(SKBitmap frontBitmap, SKBitmap backBitmap);
    SKBitmap AutoCropAndDeskew(SKBitmap sKBitmap);
}

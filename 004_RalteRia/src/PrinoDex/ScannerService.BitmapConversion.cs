/*
 * Converts a System.Drawing bitmap to a SkiaSharp bitmap by encoding it as PNG into memory and
 * decoding those bytes.
 */
using RalteRia;
using SkiaSharp;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace PrinoDex;

public partial class ScannerService : IScannerService
{
    public static SKBitmap ToSKBitmap(System.Drawing.Bitmap bitmap)
    {
        SKBitmap sKBitmap;
        using MemoryStream memoryStream = new MemoryStream();
        {
            bitmap.Save(memoryStream, ImageFormat.Png);
            // Save leaves the stream positioned at its end, so rewind before decoding.
            memoryStream.Seek(0L, SeekOrigin.Begin);
            sKBitmap = SKBitmap.Decode(memoryStream);
        }
        return sKBitmap;
    }
}

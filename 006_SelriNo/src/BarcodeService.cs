using System.Runtime.InteropServices;
using SkiaSharp;
using ZXing;
using ZXing.Common;

namespace SelriNo;

/// <summary>Draws a barcode of the given BarcodeTypeEnum type (QR, else Code 128) through ZXing.</summary>
public class BarcodeService
{
    /// <summary>
    /// The bitmap is at least width by height; a code that needs more pixels comes back larger.
    /// Data the format can't encode throws.
    /// </summary>
    public SKBitmap GenerateBarcode(string data, int barcodeType, int width, int height)
    {
        var writer = new BarcodeWriterPixelData
        {
            Format = barcodeType == BarcodeTypeEnum.QRCode ? BarcodeFormat.QR_CODE : BarcodeFormat.CODE_128,
            Options = new EncodingOptions { Width = width, Height = height, PureBarcode = true }
        };
        var pixels = writer.Write(data);
        var bitmap = new SKBitmap(new SKImageInfo(pixels.Width, pixels.Height, SKColorType.Bgra8888, SKAlphaType.Premul));
        Marshal.Copy(pixels.Pixels, 0, bitmap.GetPixels(), pixels.Pixels.Length);
        return bitmap;
    }
}

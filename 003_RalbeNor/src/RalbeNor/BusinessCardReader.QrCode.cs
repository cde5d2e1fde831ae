using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using SkiaSharp;
using ZXing;
using ZXing.QrCode;

namespace RalbeNor
{
    public partial class BusinessCardReader
    {
        /// <summary>
        /// Encodes the vCard text as a QR code image (UTF-8, so accented names survive).
        /// </summary>
        public SKBitmap GeneratevCardQRCode(string vCardText)
        {
            var writer = new BarcodeWriterPixelData
            {
                Format = BarcodeFormat.QR_CODE,
                Options = new QrCodeEncodingOptions { Width = 400, Height = 400, Margin = 1, CharacterSet = "UTF-8" }
            };
            var pixelData = writer.Write(vCardText);
            var bitmap = new SKBitmap(new SKImageInfo(pixelData.Width, pixelData.Height, SKColorType.Bgra8888, SKAlphaType.Premul));
            Marshal.Copy(pixelData.Pixels, 0, bitmap.GetPixels(), pixelData.Pixels.Length);
            return bitmap;
        }

        /// <summary>
        /// True when the line scores for any of the fields in ignoreList, so it is not taken for
        /// another field; a null list ignores nothing.
        /// </summary>
        private bool ignoreIfMatches(ocrText line, List<int> ignoreList)
        {
            return ignoreList != null && ignoreList.Any(field => line.ranks[field] > 0);
        }
    }
}

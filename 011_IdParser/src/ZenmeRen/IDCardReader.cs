/*
 * Turns driver's license barcode data into an IdParser DriversLicense, either from text that has
 * already been decoded or from an image. The image path draws the bitmap onto a white buffer,
 * reads every PDF417 symbol, and joins their values line by line. It then parses the text strictly
 * only if it holds a name element. The static constructor registers the Vintasoft reader before
 * either method can run.
 */
using System;
using System.Text;
using IdParser.Core;
using SkiaSharp;
using Vintasoft.Barcode;
using Microsoft.Extensions.Logging;
namespace ZenmeRen
{
    public static class IDCardReader
    {
        /// <summary>
        /// The runtime runs this once, before either static method is first called, so registration
        /// always comes before any barcode reading.
        /// </summary>
        static IDCardReader()
        {
            // firts we register the licence
            BarcodeGlobalSettings.RegisterBarcodeReader("LICENSE_USER", "LICENSE_EMAIL", "LICENSE_CODE");
        }
        public static IdParser.Core.DriversLicense? ReadDriverLicenseCard(string data)
        {
            var barcode = IdParser.Core.Barcode.Parse(data,IdParser.Core.Validation.Strict,null);
            if(barcode.Card is DriversLicense result)
            {
                return result;
            }
            return null;

        }


        public static DriversLicense? ReadPdf417DriversLicenseBarcode(SKBitmap bitmap)
        {
            // The buffer is the same size, in Bgra8888 premultiplied format. It is cleared to
            // white before drawing, so transparent pixels in the source end up white.
            using (SKBitmap bufferImage = new SKBitmap(new SKImageInfo(bitmap.Width, bitmap.Height, SKColorType.Bgra8888, SKAlphaType.Premul)))
            {
                using (SKCanvas c = new SKCanvas(bufferImage))
                {
                    c.Clear(SKColors.White);
                    c.DrawBitmap(bitmap, new SKPoint(), new SKSamplingOptions(SKFilterMode.Linear), null);
                }
                // create barcode reader
                BarcodeReader reader = new BarcodeReader();
                reader.Settings.ScanBarcodeTypes = BarcodeType.PDF417;
                reader.Settings.ScanDirection = ScanDirection.LeftToRight | ScanDirection.TopToBottom;
                StringBuilder sb = new StringBuilder();                
                Vintasoft.Barcode.IBarcodeInfo[] barcodes = reader.ReadBarcodes(bufferImage);
                // Each value goes on its own line, so text from several symbols is joined with
                // newlines. If no barcode is found, the text is empty and the name check below
                // returns null.
                for (var i = 0; i < barcodes.Length; i++)
                {
                    var barcode = barcodes[i];
                    sb.AppendLine(barcode.Value);
                }

                // The decoded text must include a name element ("DAA", or "DCS" in newer versions);
                // without it there is no point parsing, so the method returns null early.
                if (!sb.ToString().Contains("DAA") && !sb.ToString().Contains("DCS"))
                    return null;
                var data= IdParser.Core.Barcode.Parse(sb.ToString(),Validation.Strict,null);
                if (data.Card is DriversLicense result)
                {
                    return result;
                }
                return null;
            }
        }
    }
}

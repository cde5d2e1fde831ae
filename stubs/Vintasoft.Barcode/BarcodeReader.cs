// Stands in for Vintasoft.Barcode (commercial barcode reader, not served): the members IDCardReader calls; ZXing.Net decodes.
using SkiaSharp;
using ZXing;
using ZXing.Common;
using ZXing.PDF417;

namespace Vintasoft.Barcode
{
    public static class BarcodeGlobalSettings
    {
        /// <summary>
        /// Registration is accepted and not checked: ZXing.Net, which does the decoding here, needs none.
        /// </summary>
        public static void RegisterBarcodeReader(string user, string email, string code)
        {
        }
    }

    [Flags]
    public enum BarcodeType
    {
        None = 0,
        PDF417 = 1
    }

    /// <summary>
    /// Directions in which bars are read: LeftToRight reads the image as it is, TopToBottom reads it turned a quarter.
    /// </summary>
    [Flags]
    public enum ScanDirection
    {
        None = 0,
        LeftToRight = 1,
        TopToBottom = 2
    }

    public interface IBarcodeInfo
    {
        string Value { get; }
    }

    public class ReaderSettings
    {
        public BarcodeType ScanBarcodeTypes { get; set; } = BarcodeType.PDF417;
        public ScanDirection ScanDirection { get; set; } = ScanDirection.LeftToRight;
    }

    public class BarcodeReader
    {
        private sealed class BarcodeInfo(string value) : IBarcodeInfo
        {
            public string Value { get; } = value;
        }

        public ReaderSettings Settings { get; } = new ReaderSettings();

        /// <summary>
        /// Finds every barcode of the chosen types in the bitmap, once for each chosen direction; a value read
        /// in two directions is returned once.
        /// </summary>
        public IBarcodeInfo[] ReadBarcodes(SKBitmap bitmap)
        {
            if (!Settings.ScanBarcodeTypes.HasFlag(BarcodeType.PDF417))
                return [];

            SKColor[] pixels = bitmap.Pixels;
            byte[] gray = new byte[pixels.Length];
            for (int i = 0; i < pixels.Length; i++)
                gray[i] = (byte)((pixels[i].Red * 299 + pixels[i].Green * 587 + pixels[i].Blue * 114) / 1000);
            LuminanceSource source = new RGBLuminanceSource(gray, bitmap.Width, bitmap.Height, RGBLuminanceSource.BitmapFormat.Gray8);

            var values = new List<string>();
            var hints = new Dictionary<DecodeHintType, object> { [DecodeHintType.TRY_HARDER] = true };
            var reader = new PDF417Reader();
            if (Settings.ScanDirection.HasFlag(ScanDirection.LeftToRight))
                Read(reader, source, hints, values);
            if (Settings.ScanDirection.HasFlag(ScanDirection.TopToBottom))
                Read(reader, source.rotateCounterClockwise(), hints, values);
            return values.Select(v => (IBarcodeInfo)new BarcodeInfo(v)).ToArray();
        }

        private static void Read(PDF417Reader reader, LuminanceSource source, IDictionary<DecodeHintType, object> hints, List<string> values)
        {
            Result[] results = reader.decodeMultiple(new BinaryBitmap(new HybridBinarizer(source)), hints);
            foreach (Result result in results ?? [])
            {
                if (!values.Contains(result.Text))
                    values.Add(result.Text);
            }
        }
    }
}

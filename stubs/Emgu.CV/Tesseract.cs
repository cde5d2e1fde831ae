// Stands in for Emgu.CV.OCR's Tesseract: Debian's libtesseract (version 5) called through its C API.
using System.Drawing;
using System.Runtime.InteropServices;
using Emgu.Util;

namespace Emgu.CV.OCR
{
    public enum OcrEngineMode { TesseractOnly = 0, LstmOnly = 1, TesseractLstmCombined = 2, Default = 3 }

    public enum PageSegMode { OsdOnly = 0, AutoOsd = 1, AutoOnly = 2, Auto = 3 }

    public enum PageOrientation { Up = 0, Right = 1, Down = 2, Left = 3 }

    public enum WritingDirection { LeftToRight = 0, RightToLeft = 1, TopToBottom = 2 }

    public struct Orientation
    {
        public PageOrientation PageOrientation;
        public WritingDirection WritingDirection;
    }

    public class PageIterator : DisposableObject
    {
        internal PageIterator(IntPtr ptr) => Ptr = ptr;

        public IntPtr Ptr { get; }

        public Orientation Orientation
        {
            get
            {
                Native.TessPageIteratorOrientation(Ptr, out int orientation, out int direction, out _, out _);
                return new Orientation { PageOrientation = (PageOrientation)orientation, WritingDirection = (WritingDirection)direction };
            }
        }

        protected override void DisposeObject()
        {
            if (Ptr != IntPtr.Zero) Native.TessPageIteratorDelete(Ptr);
        }
    }

    public class Tesseract : DisposableObject
    {
        public struct Word
        {
            public string Text;
            public Rectangle Region;
        }

        private readonly IntPtr api;

        /// <summary>Loads language (e.g. "rus+eng") from the traineddata files in dataPath; throws when they can't be loaded.</summary>
        public Tesseract(string dataPath, string language, OcrEngineMode mode, string whiteList = null, bool enforceLocale = true)
        {
            // Tesseract reads its data files with the C locale's number format.
            if (enforceLocale) Native.setlocale(1 /* LC_NUMERIC */, "C");
            api = Native.TessBaseAPICreate();
            // Debian's traineddata holds the LSTM engine alone: the combined mode then runs on LSTM.
            if (Native.TessBaseAPIInit2(api, dataPath, language, (int)mode) != 0
                && (mode != OcrEngineMode.TesseractLstmCombined || Native.TessBaseAPIInit2(api, dataPath, language, (int)OcrEngineMode.LstmOnly) != 0))
            {
                Native.TessBaseAPIDelete(api);
                throw new ArgumentException($"Unable to load the Tesseract language '{language}' from '{dataPath}'.");
            }
            if (whiteList != null) Native.TessBaseAPISetVariable(api, "tessedit_char_whitelist", whiteList);
        }

        public PageSegMode PageSegMode
        {
            get => (PageSegMode)Native.TessBaseAPIGetPageSegMode(api);
            set => Native.TessBaseAPISetPageSegMode(api, (int)value);
        }

        /// <summary>Copies an 8-bit image of 1, 3 or 4 channels into the engine.</summary>
        public void SetImage(Mat image)
        {
            using OpenCvSharp.Mat m = image.M.Clone();
            Native.TessBaseAPISetImage(api, m.Data, m.Cols, m.Rows, m.Channels(), (int)m.Step());
        }

        public PageIterator AnalyseLayout(bool mergeSimilarWords = false) => new(Native.TessBaseAPIAnalyseLayout(api));

        public int Recognize() => Native.TessBaseAPIRecognize(api, IntPtr.Zero);

        public Word[] GetWords()
        {
            var words = new List<Word>();
            IntPtr it = Native.TessBaseAPIGetIterator(api);
            if (it == IntPtr.Zero) return words.ToArray();
            const int word = 3; // RIL_WORD
            do
            {
                string text = TakeText(Native.TessResultIteratorGetUTF8Text(it, word));
                if (text == null) continue;
                Native.TessPageIteratorBoundingBox(Native.TessResultIteratorGetPageIteratorConst(it), word, out int l, out int t, out int r, out int b);
                words.Add(new Word { Text = text, Region = Rectangle.FromLTRB(l, t, r, b) });
            }
            while (Native.TessResultIteratorNext(it, word) != 0);
            Native.TessResultIteratorDelete(it);
            return words.ToArray();
        }

        public string GetUTF8Text() => TakeText(Native.TessBaseAPIGetUTF8Text(api)) ?? string.Empty;

        public string GetTSVText(int pageNumber = 0) => TakeText(Native.TessBaseAPIGetTsvText(api, pageNumber)) ?? string.Empty;

        private static string TakeText(IntPtr text)
        {
            if (text == IntPtr.Zero) return null;
            string s = Marshal.PtrToStringUTF8(text);
            Native.TessDeleteText(text);
            return s;
        }

        protected override void DisposeObject() => Native.TessBaseAPIDelete(api);
    }

    internal static class Native
    {
        private const string Lib = "libtesseract.so.5";

        [DllImport("libc")] internal static extern IntPtr setlocale(int category, string locale);
        [DllImport(Lib)] internal static extern IntPtr TessBaseAPICreate();
        [DllImport(Lib)] internal static extern void TessBaseAPIDelete(IntPtr api);
        [DllImport(Lib)] internal static extern int TessBaseAPIInit2(IntPtr api, [MarshalAs(UnmanagedType.LPUTF8Str)] string datapath, [MarshalAs(UnmanagedType.LPUTF8Str)] string language, int oem);
        [DllImport(Lib)] internal static extern int TessBaseAPISetVariable(IntPtr api, string name, [MarshalAs(UnmanagedType.LPUTF8Str)] string value);
        [DllImport(Lib)] internal static extern void TessBaseAPISetPageSegMode(IntPtr api, int mode);
        [DllImport(Lib)] internal static extern int TessBaseAPIGetPageSegMode(IntPtr api);
        [DllImport(Lib)] internal static extern void TessBaseAPISetImage(IntPtr api, IntPtr data, int width, int height, int bytesPerPixel, int bytesPerLine);
        [DllImport(Lib)] internal static extern IntPtr TessBaseAPIAnalyseLayout(IntPtr api);
        [DllImport(Lib)] internal static extern int TessBaseAPIRecognize(IntPtr api, IntPtr monitor);
        [DllImport(Lib)] internal static extern IntPtr TessBaseAPIGetUTF8Text(IntPtr api);
        [DllImport(Lib)] internal static extern IntPtr TessBaseAPIGetTsvText(IntPtr api, int page);
        [DllImport(Lib)] internal static extern void TessDeleteText(IntPtr text);
        [DllImport(Lib)] internal static extern IntPtr TessBaseAPIGetIterator(IntPtr api);
        [DllImport(Lib)] internal static extern IntPtr TessResultIteratorGetUTF8Text(IntPtr it, int level);
        [DllImport(Lib)] internal static extern IntPtr TessResultIteratorGetPageIteratorConst(IntPtr it);
        [DllImport(Lib)] internal static extern int TessResultIteratorNext(IntPtr it, int level);
        [DllImport(Lib)] internal static extern void TessResultIteratorDelete(IntPtr it);
        [DllImport(Lib)] internal static extern int TessPageIteratorBoundingBox(IntPtr it, int level, out int left, out int top, out int right, out int bottom);
        [DllImport(Lib)] internal static extern void TessPageIteratorOrientation(IntPtr it, out int orientation, out int writingDirection, out int textlineOrder, out float deskewAngle);
        [DllImport(Lib)] internal static extern void TessPageIteratorDelete(IntPtr it);
    }
}

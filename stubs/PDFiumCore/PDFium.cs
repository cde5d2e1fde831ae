// Stands in for PDFiumCore: the pdfium functions the callers name, bound by DllImport to the pdfium library of bblanchon.PDFium.Linux.
using System.Runtime.InteropServices;

namespace PDFiumCore
{
    /// <summary>A pdfium handle.</summary>
    public abstract class FpdfHandle
    {
        public IntPtr __Instance { get; internal set; }

        internal static T Wrap<T>(IntPtr ptr) where T : FpdfHandle, new() => ptr == IntPtr.Zero ? null : new T { __Instance = ptr };
    }

    public class FpdfDocumentT : FpdfHandle { }
    public class FpdfPageT : FpdfHandle { }
    public class FpdfTextpageT : FpdfHandle { }
    public class FpdfPageobjectT : FpdfHandle { }
    public class FpdfBitmapT : FpdfHandle { }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int WriteBlockCallback(IntPtr pThis, IntPtr pData, uint size);

    /// <summary>The file-write structure pdfium saves through: Version 1 and a WriteBlock callback per chunk.</summary>
    public class FPDF_FILEWRITE_
    {
        public int Version { get; set; }
        public WriteBlockCallback WriteBlock { get; set; }
    }

    static class H
    {
        internal static IntPtr P(FpdfHandle h) => h?.__Instance ?? IntPtr.Zero;
    }

    public static class fpdfview
    {
        private const string Lib = "pdfium";

        [DllImport(Lib)] public static extern void FPDF_InitLibrary();
        [DllImport(Lib)] public static extern void FPDF_DestroyLibrary();
        [DllImport(Lib, EntryPoint = "FPDF_LoadDocument")] static extern IntPtr LoadDocument([MarshalAs(UnmanagedType.LPUTF8Str)] string path, [MarshalAs(UnmanagedType.LPUTF8Str)] string password);
        [DllImport(Lib, EntryPoint = "FPDF_GetPageCount")] static extern int GetPageCount(IntPtr doc);
        [DllImport(Lib, EntryPoint = "FPDF_LoadPage")] static extern IntPtr LoadPage(IntPtr doc, int index);
        [DllImport(Lib, EntryPoint = "FPDF_ClosePage")] static extern void ClosePage(IntPtr page);
        [DllImport(Lib, EntryPoint = "FPDF_CloseDocument")] static extern void CloseDocument(IntPtr doc);
        [DllImport(Lib, EntryPoint = "FPDFBitmap_CreateEx")] static extern IntPtr BitmapCreateEx(int width, int height, int format, IntPtr firstScan, int stride);
        [DllImport(Lib, EntryPoint = "FPDFBitmap_Destroy")] static extern void BitmapDestroy(IntPtr bitmap);

        public static FpdfDocumentT FPDF_LoadDocument(string filePath, string password) => FpdfHandle.Wrap<FpdfDocumentT>(LoadDocument(filePath, password));
        public static int FPDF_GetPageCount(FpdfDocumentT document) => GetPageCount(H.P(document));
        public static FpdfPageT FPDF_LoadPage(FpdfDocumentT document, int pageIndex) => FpdfHandle.Wrap<FpdfPageT>(LoadPage(H.P(document), pageIndex));
        public static void FPDF_ClosePage(FpdfPageT page) => ClosePage(H.P(page));
        public static void FPDF_CloseDocument(FpdfDocumentT document) => CloseDocument(H.P(document));
        /// <summary>A bitmap over first_scan (rows of stride bytes) in format 1 gray, 2 BGR, 3 BGRx or 4 BGRA.</summary>
        public static FpdfBitmapT FPDFBitmapCreateEx(int width, int height, int format, IntPtr first_scan, int stride) => FpdfHandle.Wrap<FpdfBitmapT>(BitmapCreateEx(width, height, format, first_scan, stride));
        public static void FPDFBitmapDestroy(FpdfBitmapT bitmap) => BitmapDestroy(H.P(bitmap));
    }

    public static class fpdf_text
    {
        private const string Lib = "pdfium";

        [DllImport(Lib, EntryPoint = "FPDFText_LoadPage")] static extern IntPtr LoadPage(IntPtr page);
        [DllImport(Lib, EntryPoint = "FPDFText_CountChars")] static extern int CountChars(IntPtr textPage);
        [DllImport(Lib, EntryPoint = "FPDFText_GetText")] static extern int GetText(IntPtr textPage, int startIndex, int count, ref ushort result);
        [DllImport(Lib, EntryPoint = "FPDFText_ClosePage")] static extern void ClosePage(IntPtr textPage);

        public static FpdfTextpageT FPDFTextLoadPage(FpdfPageT page) => FpdfHandle.Wrap<FpdfTextpageT>(LoadPage(H.P(page)));
        public static int FPDFTextCountChars(FpdfTextpageT text_page) => CountChars(H.P(text_page));
        /// <summary>Writes count UTF-16 units from start_index, then a terminating zero, into result.</summary>
        public static int FPDFTextGetText(FpdfTextpageT text_page, int start_index, int count, ref ushort result) => GetText(H.P(text_page), start_index, count, ref result);
        public static void FPDFTextClosePage(FpdfTextpageT text_page) => ClosePage(H.P(text_page));
    }

    public static class fpdf_edit
    {
        private const string Lib = "pdfium";

        [DllImport(Lib, EntryPoint = "FPDF_CreateNewDocument")] static extern IntPtr CreateNewDocument();
        [DllImport(Lib, EntryPoint = "FPDFPage_New")] static extern IntPtr PageNew(IntPtr doc, int index, double width, double height);
        [DllImport(Lib, EntryPoint = "FPDFPage_GenerateContent")] static extern int PageGenerateContent(IntPtr page);
        [DllImport(Lib, EntryPoint = "FPDFPage_InsertObject")] static extern void PageInsertObject(IntPtr page, IntPtr obj);
        [DllImport(Lib, EntryPoint = "FPDFPageObj_NewImageObj")] static extern IntPtr PageObjNewImageObj(IntPtr doc);
        [DllImport(Lib, EntryPoint = "FPDFImageObj_SetBitmap")] static extern int ImageObjSetBitmap(IntPtr pages, int count, IntPtr obj, IntPtr bitmap);
        [DllImport(Lib, EntryPoint = "FPDFImageObj_SetMatrix")] static extern int ImageObjSetMatrix(IntPtr obj, double a, double b, double c, double d, double e, double f);
        [DllImport(Lib, EntryPoint = "FPDFPageObj_NewTextObj")] static extern IntPtr PageObjNewTextObj(IntPtr doc, [MarshalAs(UnmanagedType.LPUTF8Str)] string font, float fontSize);
        [DllImport(Lib, EntryPoint = "FPDFText_SetText")] static extern int TextSetText(IntPtr obj, ref ushort text);
        [DllImport(Lib, EntryPoint = "FPDFTextObj_SetTextRenderMode")] static extern int TextObjSetTextRenderMode(IntPtr obj, int mode);
        [DllImport(Lib, EntryPoint = "FPDFPageObj_GetBounds")] static extern int PageObjGetBounds(IntPtr obj, out float left, out float bottom, out float right, out float top);
        [DllImport(Lib, EntryPoint = "FPDFPageObj_Transform")] static extern void PageObjTransform(IntPtr obj, double a, double b, double c, double d, double e, double f);

        public static FpdfDocumentT FPDF_CreateNewDocument() => FpdfHandle.Wrap<FpdfDocumentT>(CreateNewDocument());
        public static FpdfPageT FPDFPageNew(FpdfDocumentT document, int page_index, double width, double height) => FpdfHandle.Wrap<FpdfPageT>(PageNew(H.P(document), page_index, width, height));
        public static int FPDFPageGenerateContent(FpdfPageT page) => PageGenerateContent(H.P(page));
        public static void FPDFPageInsertObject(FpdfPageT page, FpdfPageobjectT page_obj) => PageInsertObject(H.P(page), H.P(page_obj));
        public static FpdfPageobjectT FPDFPageObjNewImageObj(FpdfDocumentT document) => FpdfHandle.Wrap<FpdfPageobjectT>(PageObjNewImageObj(H.P(document)));
        /// <summary>Copies bitmap into image_object; pages may be null with count 0.</summary>
        public static int FPDFImageObjSetBitmap(FpdfPageT pages, int count, FpdfPageobjectT image_object, FpdfBitmapT bitmap)
        {
            IntPtr page = H.P(pages);
            unsafe { return ImageObjSetBitmap(pages == null ? IntPtr.Zero : (IntPtr)(&page), count, H.P(image_object), H.P(bitmap)); }
        }
        public static int FPDFImageObjSetMatrix(FpdfPageobjectT image_object, double a, double b, double c, double d, double e, double f) => ImageObjSetMatrix(H.P(image_object), a, b, c, d, e, f);
        public static FpdfPageobjectT FPDFPageObjNewTextObj(FpdfDocumentT document, string font, float font_size) => FpdfHandle.Wrap<FpdfPageobjectT>(PageObjNewTextObj(H.P(document), font, font_size));
        /// <summary>text: UTF-16 units ending with a zero.</summary>
        public static int FPDFTextSetText(FpdfPageobjectT text_object, ref ushort text) => TextSetText(H.P(text_object), ref text);
        /// <summary>mode 3 draws the text invisible (still selectable and searchable).</summary>
        public static int FPDFTextObjSetTextRenderMode(FpdfPageobjectT text, int render_mode) => TextObjSetTextRenderMode(H.P(text), render_mode);
        public static int FPDFPageObjGetBounds(FpdfPageobjectT page_object, out float left, out float bottom, out float right, out float top) => PageObjGetBounds(H.P(page_object), out left, out bottom, out right, out top);
        public static void FPDFPageObjTransform(FpdfPageobjectT page_object, double a, double b, double c, double d, double e, double f) => PageObjTransform(H.P(page_object), a, b, c, d, e, f);
    }

    public static class fpdf_save
    {
        [DllImport("pdfium", EntryPoint = "FPDF_SaveAsCopy")] static extern int SaveAsCopy(IntPtr doc, IntPtr fileWrite, uint flags);

        /// <summary>Saves document through pFileWrite's WriteBlock; flags 1 is FPDF_INCREMENTAL.</summary>
        public static int FPDF_SaveAsCopy(FpdfDocumentT document, FPDF_FILEWRITE_ pFileWrite, uint flags)
        {
            // The native structure is { int version; callback WriteBlock; }, the pointer at offset 8.
            IntPtr native = Marshal.AllocHGlobal(2 * IntPtr.Size);
            try
            {
                Marshal.WriteInt32(native, pFileWrite.Version);
                Marshal.WriteIntPtr(native, IntPtr.Size, Marshal.GetFunctionPointerForDelegate(pFileWrite.WriteBlock));
                return SaveAsCopy(H.P(document), native, flags);
            }
            finally
            {
                GC.KeepAlive(pFileWrite.WriteBlock);
                Marshal.FreeHGlobal(native);
            }
        }
    }
}

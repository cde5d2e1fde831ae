using PDFiumCore;
using SkiaSharp;

namespace ZalteTor
{
    public partial class ImageEditingService : IImageEditingService
    {
        public string GetTextFromPDF(string path) => GetTextFromPDF(path, out _);

        /// <summary>Places the bitmap with its lower-left corner at (x, y), one pixel to scaleFactor PDF units.</summary>
        private void AddImageToPage(SKBitmap bitmap, FpdfDocumentT document, FpdfPageT page, int x, int y)
        {
            using SKBitmap bgra = bitmap.Copy(SKColorType.Bgra8888);
            // Format 3 (BGRx) leaves the alpha byte out of the page image.
            FpdfBitmapT pdfBitmap = fpdfview.FPDFBitmapCreateEx(bgra.Width, bgra.Height, 3, bgra.GetPixels(), bgra.RowBytes);
            FpdfPageobjectT image = fpdf_edit.FPDFPageObjNewImageObj(document);
            fpdf_edit.FPDFImageObjSetBitmap(null, 0, image, pdfBitmap);
            fpdf_edit.FPDFImageObjSetMatrix(image, bgra.Width * scaleFactor, 0, 0, bgra.Height * scaleFactor, x, y);
            fpdf_edit.FPDFPageInsertObject(page, image);
            fpdfview.FPDFBitmapDestroy(pdfBitmap);
        }

        /// <summary>
        /// Invisible text stretched over the word's box: (x, y) is its lower-left corner in page units,
        /// counted from the page's lower-left corner. The page image is already turned by rotation, as
        /// the words were read, so rotation and the page size don't move the box.
        /// </summary>
        private void AddTextToPage(FpdfDocumentT document, FpdfPageT page, string text, int x, int y, int height, int width, int rotation, int pageWidth, int pageHeight)
        {
            if (string.IsNullOrEmpty(text) || height <= 0 || width <= 0)
                return;
            FpdfPageobjectT textObject = fpdf_edit.FPDFPageObjNewTextObj(document, "Helvetica", height);
            ushort[] units = Array.ConvertAll((text + "\0").ToCharArray(), c => (ushort)c);
            fpdf_edit.FPDFTextSetText(textObject, ref units[0]);
            // Render mode 3 draws nothing, so the page image stays as scanned and the text can still be found.
            fpdf_edit.FPDFTextObjSetTextRenderMode(textObject, 3);
            fpdf_edit.FPDFPageObjGetBounds(textObject, out float left, out float bottom, out float right, out float top);
            double scaleX = right > left ? width * scaleFactor / (right - left) : 1;
            double scaleY = top > bottom ? height * scaleFactor / (top - bottom) : 1;
            fpdf_edit.FPDFPageObjTransform(textObject, scaleX, 0, 0, scaleY, x * scaleFactor - left * scaleX, y * scaleFactor - bottom * scaleY);
            fpdf_edit.FPDFPageInsertObject(page, textObject);
        }
    }
}

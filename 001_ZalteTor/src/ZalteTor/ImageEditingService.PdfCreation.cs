/*
 * Builds a PDF with one page per bitmap, each page sized to its bitmap in pixels, draws the image
 * and then overlays the OCR words for that page, and saves the result to the given file.
 */
using Emgu.CV;
using Emgu.CV.OCR;
using Emgu.CV.Structure;
using PDFiumCore;
using SkiaSharp;
using System.Collections.Concurrent;

namespace ZalteTor;

public partial class ImageEditingService : IImageEditingService
{
    void CreatePdf(List<SKBitmap> bitmaps, string fileName)
    {
        if (File.Exists(fileName))
            File.Delete(fileName);

        fpdfview.FPDF_InitLibrary();
        var document = fpdf_edit.FPDF_CreateNewDocument();
        int pageIndex = 0;
        foreach (var something in bitmaps)
        {
            int rotation = 0;
            // Pages with no entry in pageRotations keep rotation 0.
            if (pageRotations.Count > pageIndex)
                rotation = pageRotations[pageIndex];
            SKBitmap bitmap;
            if (rotation == 0)
                bitmap = something.Copy();
            else
                bitmap = RotateImage2(something, rotation);
            // This is incremented before the page is created, so OCR words are matched by 1-based
            // page number: the first bitmap takes the words with pageNumber 1.
            pageIndex++;

            scaleFactor = 1f;
            int pageWidth = (int)(scaleFactor * bitmap.Width);
            int pageHeight = (int)(scaleFactor * bitmap.Height);
            var pdfPage = fpdf_edit.FPDFPageNew(document, pageIndex, pageWidth, pageHeight);

            AddImageToPage(bitmap, document, pdfPage, 0, 0);

            foreach (var wordStruct in ocrTexts)
            {
                if (wordStruct.pageNumber != pageIndex)
                    continue;

                AddTextToPage(document, pdfPage, wordStruct.text, wordStruct.x, wordStruct.y, wordStruct.height, wordStruct.width, rotation, pageWidth, pageHeight);
            }

            // PDFium writes the added image and text objects into the page only after its content
            // is generated, so this must come before the page is closed.
            fpdf_edit.FPDFPageGenerateContent(pdfPage);
            fpdfview.FPDF_ClosePage(pdfPage);

            bitmap.Dispose();
        }
        MyFileWriter writer = new MyFileWriter(fileName);
        try
        {
            writer.SaveAs(document);
        }
        finally
        {
            // This runs even if saving throws.
            fpdfview.FPDF_CloseDocument(document);
            fpdfview.FPDF_DestroyLibrary();
        }
    }
}

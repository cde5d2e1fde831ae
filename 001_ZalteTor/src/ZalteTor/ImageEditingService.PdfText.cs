/*
 * Extracts all text from a PDF file through PDFium, page by page, and joins it into one string in
 * which nulls, line feeds and carriage returns become spaces.
 */
using System;
using System.IO;
using System.Text;
using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using Emgu.CV.Util;
using Microsoft.Maui.Graphics;
using PDFiumCore; 
using SkiaSharp; 
using LanreviaLogHandler;



namespace ZalteTor
{
    public partial class ImageEditingService : IImageEditingService
    {
        public string GetTextFromPDF(string path, out int pageCount)
        {
            string resultText = string.Empty;
            pageCount = 0;

            try
            {
                if (File.Exists(path))
                {
                    fpdfview.FPDF_InitLibrary();

                    FpdfDocumentT doc = fpdfview.FPDF_LoadDocument(path, null);
                    pageCount = fpdfview.FPDF_GetPageCount(doc);
                    int pageIndex = 0;

                    for (; pageIndex < pageCount; pageIndex = pageIndex+1)
                    {

                        FpdfPageT page = fpdfview.FPDF_LoadPage(doc, pageIndex);
                        FpdfTextpageT textPage = fpdf_text.FPDFTextLoadPage(page);
                        int count = fpdf_text.FPDFTextCountChars(textPage);
                        // One slot beyond the character count takes the terminator PDFium writes;
                        // five characters give six units, twelve bytes and a six-character string.
                        ushort[] buffer = new ushort[count + 1];
                        fpdf_text.FPDFTextGetText(textPage, 0, count, ref buffer[0]);
                        byte[] byteArray = new byte[buffer.Length * 2];
                        Buffer.BlockCopy(buffer, 0, byteArray, 0, byteArray.Length);
                        // Encoding.Unicode reads the copied code units as little-endian UTF-16.
                        string pageText = Encoding.Unicode.GetString(byteArray);
                        resultText += pageText;
                        fpdf_text.FPDFTextClosePage(textPage);
                        fpdfview.FPDF_ClosePage(page);
                    }

                    // Each page's trailing terminator thus becomes a space between pages.
                    resultText = resultText.Replace("\0", " ").Replace("\x00", " ").Replace("\x0a", " ").Replace("\xd", " ");

                    fpdfview.FPDF_CloseDocument(doc);
                    fpdfview.FPDF_DestroyLibrary();

                    return resultText;
                }

                // A missing file yields an empty string with pageCount left at zero.
                return string.Empty;
            }
            catch(Exception ex)
            {
                // Failures are logged, not rethrown; the caller gets the text joined before the
                // failure, and pageCount keeps any value already set.
                LogHandler.LogError(ex);
            }

            return resultText;
        }
    }
}

/*
 * Runs OCR over a list of page bitmaps and then writes them to a PDF at the given path, or writes
 * the PDF straight away when deskew is off. OCR results go into the shared ocrTexts and
 * pageRotations fields, and the OCR engine is used only after RunAsync sets ocrReady.
 */
using SkiaSharp;
using Emgu.CV;
using Emgu.CV.CvEnum;
using System.Drawing;
using LanreviaLogHandler;
using Emgu.CV.OCR;


namespace ZalteTor
{
    public partial class ImageEditingService : IImageEditingService
    {
        public async Task<int> CreateSearchablePdf(bool IsDeskewEnabled, List<SKBitmap> Bitmaps, string Result)
        {
            // Step counter that is returned as the result: 2 when deskew is off, 6 when OCR and
            // the PDF both finish, 3 when the engine is null, and 0 when OCR is not ready.
            int count = 0;
            try
            {
                // These shared lists are cleared so that results from an earlier call do not mix
                // with this one.
                ocrTexts.Clear();
                count++;
                pageRotations.Clear();
                count++;

                if (IsDeskewEnabled)
                {
                    await RunAsync();
                    if (!ocrReady)
                    {
                        return 0;
                    }

                    Emgu.CV.OCR.Tesseract _ocr = ocrEngine;
                    count++;
                    try
                    {
                        if (_ocr is not null)
                        {
                            // The index is raised before each page is used, so pages are numbered
                            // from 1.
                            int pageIndex = 0;
                            count++;
                            foreach (SKBitmap bitmap in Bitmaps)
                            {
                                pageIndex++;
                                // The Mat uses the bitmap's pixel pointer and row stride, with
                                // bytes per pixel as the channel count, and it is disposed after
                                // each page.
                                Mat mat = new(new Size(bitmap.Width, bitmap.Height), Emgu.CV.CvEnum.DepthType.Cv8U, bitmap.BytesPerPixel, bitmap.GetPixels(), bitmap.RowBytes);
                                RecognizeWordsIntoList(_ocr, mat, ocrTexts, pageIndex, true, pageRotations);
                                mat.Dispose();
                            }
                            count++;
                            CreatePdf(Bitmaps, Result);
                            count++;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors are logged and not rethrown, so the returned count shows the last
                        // step that was reached.
                        LogHandler.LogError(ex);
                    }
                }
                else
                {
                    CreatePdf(Bitmaps, Result);
                }
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
            return count;
        }
    }
}

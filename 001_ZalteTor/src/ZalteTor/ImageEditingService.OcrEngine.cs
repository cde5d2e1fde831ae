/*
 * Runs Tesseract text recognition for Russian and English on SkiaSharp bitmaps. The constructor
 * starts engine setup without awaiting it, and each recognition call runs setup again, which
 * returns at once after a success. Recognition converts the bitmap to a Mat on a thread-pool task
 * and returns trimmed text, logging errors instead of throwing.
 */
using LanreviaLogHandler;
using Emgu.CV;
using Emgu.CV.Structure;
using SkiaSharp;
using System.Drawing;
using System.Runtime.InteropServices;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;

namespace ZalteTor {
    public partial class ImageEditingService : IImageEditingService {
        private Emgu.CV.OCR.Tesseract ocrEngine;
        private string ocrLanguage;
        private bool ocrReady = false;

        public ImageEditingService() {
            // Инициализация OCR движка
            _ = InitializeOcrEngineAsync();
        }

        private async Task InitializeOcrEngineAsync() {
            try {
                string tessDataAbsolutePath = string.Empty;
                // After a failed setup the flag stays false, so every later recognition call
                // retries loading.
                if (ocrReady) return;

                // Путь к tessdata (директория относительно корневой директории приложения)
                tessDataAbsolutePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "tessdata");

                // Инициализация распознавателя
                ocrLanguage = "rus+eng";
                ocrEngine = new Emgu.CV.OCR.Tesseract(tessDataAbsolutePath, ocrLanguage, Emgu.CV.OCR.OcrEngineMode.TesseractLstmCombined, null, true);
                // Set only after the engine constructor succeeds.
                ocrReady = true;
            }
            catch (Exception ex) {
                LogHandler.LogError(ex);
            }
        }

        // Метод для распознавания текста на изображении
        public async Task<string> RecognizeTextAsync(SKBitmap skBitmap) {
            // A null bitmap yields empty text.
            if (skBitmap == null) return string.Empty;

            await InitializeOcrEngineAsync();

            return await Task.Run(() => {
                try {
                    using var image = BitmapToMat(skBitmap);

                    // GetUTF8Text reads whichever image was set last, so this call must come
                    // first.
                    ocrEngine.SetImage(image);

                    string text = ocrEngine.GetUTF8Text();

                    return text.Trim();
                }
                catch (Exception ex) {
                    // If setup failed, the null engine throws here and the caller gets empty text.
                    LogHandler.LogError(ex);
                    // Failures come back as empty text rather than as an exception.
                    return string.Empty;
                }
            });
        }
    }
}

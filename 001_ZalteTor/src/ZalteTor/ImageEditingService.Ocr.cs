using System.Runtime.CompilerServices;
using Emgu.CV;
using SkiaSharp;

namespace ZalteTor
{
    public partial class ImageEditingService : IImageEditingService
    {
        /// <summary>The state machine RunAsync starts: it awaits InitializeOcrEngineAsync once.</summary>
        private struct OcrInitStateMachine : IAsyncStateMachine
        {
            public int State;
            public AsyncTaskMethodBuilder Builder;
            public ImageEditingService Owner;
            private TaskAwaiter awaiter;

            public void MoveNext()
            {
                try
                {
                    if (State != 0)
                    {
                        awaiter = Owner.InitializeOcrEngineAsync().GetAwaiter();
                        if (!awaiter.IsCompleted)
                        {
                            State = 0;
                            Builder.AwaitUnsafeOnCompleted(ref awaiter, ref this);
                            return;
                        }
                    }
                    awaiter.GetResult();
                }
                catch (Exception ex)
                {
                    State = -2;
                    Builder.SetException(ex);
                    return;
                }
                State = -2;
                Builder.SetResult();
            }

            public void SetStateMachine(IAsyncStateMachine stateMachine) => Builder.SetStateMachine(stateMachine);
        }

        /// <summary>
        /// Tesseract's TSV (level, page, block, paragraph, line, word, left, top, width, height,
        /// confidence, text) for the bitmap, for the Word and Excel export; empty when the engine is
        /// not ready.
        /// </summary>
        public string GenerateTsvFromMat(SKBitmap bitmap)
        {
            RunAsync().GetAwaiter().GetResult();
            if (!ocrReady)
                return string.Empty;
            Mat mat = BitmapToMat(bitmap);
            RecognizeWordsIntoList(ocrEngine, mat, ocrTexts, 0, false);
            mat.Dispose();
            return ocrEngine.GetTSVText();
        }
    }
}

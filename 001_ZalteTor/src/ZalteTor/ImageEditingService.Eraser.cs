/*
 * Erases a freehand stroke from a bitmap by inpainting the pixels under it from their
 * surroundings: the image becomes three-channel BGR, the stroke is drawn into a mask, and the
 * result converts back.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using Emgu.CV.XPhoto;
using SkiaSharp;

namespace ZalteTor
{
    public partial class ImageEditingService : IImageEditingService
    {
        /// <summary>
        /// Width is the stroke thickness in pixels, truncated to int.
        /// </summary>
        public SKBitmap DoEraser(SKBitmap originalBitmap, List<SKPoint> points ,float width)
        {
            try
            {
                Mat mat = BitmapToMat(originalBitmap);
                // Inpainting needs three-channel BGR, so gray is expanded and alpha dropped.
                Mat mat2_3C = new Mat();
                //Make Sure the Image is in the right Color Format
                if (mat.NumberOfChannels < 3)
                {
                    CvInvoke.CvtColor(mat, mat2_3C, ColorConversion.Gray2Bgr);
                }
                else if (mat.NumberOfChannels == 4)
                {
                    CvInvoke.CvtColor(mat, mat2_3C, ColorConversion.Bgra2Bgr);//just Remove Alpha
                }
                else
                {
                    mat2_3C = mat.Clone();
                }

                Mat mask = Mat.Zeros(mat2_3C.Height, mat2_3C.Width, DepthType.Cv8U, 3);
                System.Drawing.Point[] array = new System.Drawing.Point[points.Count];
                int num = 0;
                foreach (SKPoint item in points)
                {
                    // Casting truncates: (12.7, 5.2) becomes pixel (12, 5).
                    array[num].X = (int)item.X;
                    array[num].Y = (int)item.Y;
                    num++;
                }

                
                CvInvoke.Polylines(mask, array, isClosed: false, new MCvScalar(255.0, 255.0, 255.0), (int)width, LineType.EightConnected);
                CvInvoke.CvtColor(mask, mask, ColorConversion.Rgb2Gray);
                // Inverting leaves the stroke at 0 and the rest at 255; inpainting rebuilds the
                // zero pixels, so skipping this would rebuild everything but the stroke.
                CvInvoke.BitwiseNot(mask, mask);
                XPhotoInvoke.Inpaint(mat2_3C, mask, mat2_3C, XPhotoInvoke.InpaintType.FsrFast);
                mask.Dispose();
                SKBitmap result = MatToBitmap(mat2_3C);
                mat2_3C.Dispose();
                mat.Dispose();
                return result;
            }
            catch (Exception)
            {
                // On any failure the input bitmap itself is returned.
                return originalBitmap;
            }
        }

        /// <summary>
        /// Starts the machine at State -1 and returns its builder's Task.
        /// </summary>
        private Task RunAsync()
        {
            OcrInitStateMachine stateMachine = default;
            stateMachine.Builder = AsyncTaskMethodBuilder.Create();
            stateMachine.Owner = this;
            stateMachine.State = -1;
            stateMachine.Builder.Start(ref stateMachine);
            return stateMachine.Builder.Task;
        }
    }
}

/*
 * Finds faces in a SkiaSharp bitmap with the Emgu CV wrappers of OpenCV's YuNet detector and SFace
 * recognizer, and saves bitmaps as PNG. The constructor loads both ONNX models once. FindAllFaces
 * then converts the bitmap to a Mat, rescales it, detects faces and maps each box back to original
 * pixels. For each face it appends a PSFace holding the box, an aligned crop and its feature
 * vector to the caller's list. Conversions between SKBitmap and Mat go through encoded image bytes
 * in both directions.
 */
using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Dnn;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace NorroBex
{
    public class AMLImageService : IAMLImageService
    {
        /// <summary>
        /// Detection runs on a copy scaled so its longer side equals this many pixels, whatever the
        /// source size.
        /// </summary>
        const int ML_SIZE = 1280; //ML_SIZE is the standard longer length for ML to process, the bigger, the longer the processing time needed.
        FaceDetectorYN faceDetector;
        FaceRecognizerSF faceRecognizer;

        /// <summary>
        /// If either model fails to load, the exception is only printed and the field stays null,
        /// so FindAllFaces later fails inside its own catch and adds nothing.
        /// </summary>
        public AMLImageService() //init ONNX models
        {
            try
            {
                // Keeps the part of the base directory before "MonoBundle", or the whole path when
                // that text is absent, and looks for Resources there.
                var root = AppDomain.CurrentDomain.BaseDirectory.Split("MonoBundle")[0];
                string faceDetectionModel = string.Empty;
                string faceRecognitionModel = string.Empty;

                faceDetectionModel = Path.Combine(root, "Resources", "face_detection_yunet_2023mar.onnx");
                faceRecognitionModel = Path.Combine(root, "Resources", "face_recognition_sface_2021dec.onnx");
                // Arguments are the initial input size, score threshold 0.8,
                // non-maximum-suppression threshold 0.3 and at most 5000 kept candidates, all run
                // on CPU.
                faceDetector = new(faceDetectionModel, "",
                                   new System.Drawing.Size(320, 320),
                                   0.8f, 0.3f, 5000,
                                   Emgu.CV.Dnn.Backend.Default, Target.Cpu);

                faceRecognizer = new(faceRecognitionModel, "", Backend.Default, Target.Cpu);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Results are appended to unknownFaces and nothing is cleared; any exception is printed
        /// and swallowed, leaving faces found so far in the list.
        /// </summary>
        public void FindAllFaces(SKBitmap src, List<PSFace> unknownFaces) //give image and find all face from image
        {
            try
            {
                var matImage = CreateMatFromSKBitmap(src);
                Mat faces = new(); //result from detect ~> there are box for face, points for eyes, score and so on
                Mat resizeImg = new(); //resizing image (as original size is not going to work, see ML_SIZE in const)
                int padding = 30; //padding value
                // Fits the image into an ML_SIZE square: 2560x1920 gives min(0.5, 0.667)=0.5, so
                // 1280x960 and rX=rY=2; small images are enlarged the same way.
                float scaleMax = Math.Min((float)ML_SIZE / matImage.Width, (float)ML_SIZE / matImage.Height);
                int dstWidth = (int)(matImage.Width * scaleMax);
                int dstHeight = (int)(matImage.Height * scaleMax);
                float rX = (float)matImage.Width / dstWidth; //ratio to convert x from the resized image back to the original
                float rY = (float)matImage.Height / dstHeight; //ratio to convert y from the resized image back to the original

                CvInvoke.Resize(matImage, resizeImg, new System.Drawing.Size(dstWidth, dstHeight), 0, 0, Inter.Cubic);//resizeImage
                // Decoding keeps an alpha channel, but the detector takes 3-channel BGR input.
                if (resizeImg.NumberOfChannels == 4)
                    CvInvoke.CvtColor(resizeImg, resizeImg, ColorConversion.Bgra2Bgr); //convert to correct format 4~>3

                // Input size must match the image actually passed, since the detector was built
                // for 320x320.
                faceDetector.InputSize = resizeImg.Size; //change resulotion
                faceDetector.Detect(resizeImg, faces); //run detect

                if (faces.GetData(true) == null) //no face detected
                {
                    return;
                }

                // Each row is one face; columns 0 to 3 are box x, y, width and height in
                // resized-image pixels.
                float[,] data = (float[,])faces.GetData(true);
                for (int i = 0; i < data.GetLength(0); i++)
                {
                    float left = data[i, 0];
                    left *= rX; //left
                    float top = data[i, 1];
                    top *= rY; //top
                    float width = data[i, 2];
                    width *= rX; //width
                    float height = data[i, 3];
                    height *= rY; //height

                    // The 30-pixel margin is in original-image pixels and only serves the bounds
                    // test below.
                    int paddingLeft = (int)left - padding;
                    int paddingTop = (int)top - padding;
                    int paddingWidth = (int)(width + (2 * padding));
                    int paddingHeight = (int)(height + (2 * padding));

                    // Faces whose padded box touches or crosses any image edge are skipped; for
                    // example left 20 gives paddingLeft -10 and no PSFace.
                    if (paddingLeft > 0 && paddingTop > 0 && paddingWidth > 0 && paddingHeight > 0 && paddingLeft + paddingWidth < matImage.Width && paddingTop + paddingHeight < matImage.Height) //certain condition
                    {
                        Rectangle rect = new Rectangle(paddingLeft, paddingTop, paddingWidth, paddingHeight);
                        // The stored rectangle is the unpadded box in original-image coordinates.
                        Rectangle resultRect = new Rectangle((int)left, (int)top, (int)width, (int)height);
                        var result = new PSFace();
                        result.faceRect.X = resultRect.Left;
                        result.faceRect.Y = resultRect.Top;
                        result.faceRect.Width = resultRect.Width;
                        result.faceRect.Height = resultRect.Height;
                        rect.ToString();

                        Mat aligned_face = new();
                        // Alignment uses the resized image and the unscaled detection row, so the
                        // crop comes from resized pixels.
                        faceRecognizer.AlignCrop(resizeImg, faces.Row(i), aligned_face);
                        // The helper disposes aligned_face once it is encoded.
                        result.faceImage = CreateSKBitmapFromMat(aligned_face);

                        // The same object is added before its feature is set, so the caller's list
                        // entry receives the feature too.
                        unknownFaces.Add(result); //add face images

                        Mat extractedFeature = new();
                        // The feature is computed from the crop after its round trip through
                        // bitmap encoding.
                        Mat inputSearchBytes = CreateMatFromSKBitmap(result.faceImage);
                        faceRecognizer.Feature(inputSearchBytes, extractedFeature);
                        // Clone gives the PSFace its own Mat, independent of extractedFeature,
                        // which is disposed next.
                        result.feature = extractedFeature.Clone();

                        extractedFeature.Dispose();
                        aligned_face.Dispose();
                    }
                }

                matImage.Dispose();
                resizeImg.Dispose();
                faces.Dispose();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }


        /// <summary>
        /// Encodes as PNG and overwrites any existing file at filename.
        /// </summary>
        public void SaveFile(SKBitmap bmp, string filename)
        {
            using var date = bmp.Encode(SKEncodedImageFormat.Png, 100);
            using var stream = File.Create(filename);
            date.SaveTo(stream);
        }

        /// <summary>
        /// Goes through SkiaSharp's default PNG encoding and OpenCV decoding; Unchanged keeps an
        /// alpha channel, so the result may have four channels in BGRA order.
        /// </summary>
        Mat CreateMatFromSKBitmap(SKBitmap skBitmap)
        {
            Mat mat = new Mat();

            byte[] buffer;
            using (var image = SKImage.FromBitmap(skBitmap))
            using (var data = image.Encode())
                buffer = data.ToArray();

            CvInvoke.Imdecode(buffer, Emgu.CV.CvEnum.ImreadModes.Unchanged, mat);
            return mat;
        }

        /// <summary>
        /// Returns null if encoding or decoding throws; on success the input Mat is disposed here.
        /// </summary>
        SKBitmap CreateSKBitmapFromMat(Mat src)
        {
            SKBitmap bitmap = null;
            try
            {
                bitmap = SKBitmap.Decode(CvInvoke.Imencode(".bmp", src));
                src.Dispose();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            return bitmap;
        }
    }
}

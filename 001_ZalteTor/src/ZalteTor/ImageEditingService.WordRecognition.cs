using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.OCR;
using System;
using System.Collections.Generic;

namespace ZalteTor;

public partial class ImageEditingService : IImageEditingService
{
	/// <summary>
	/// Performs OCR on a given <paramref name="image"/> and also assigns each ocr text struct into a list of OCR texts
	/// </summary>
	/// <param name="tesseract">Initialized Tesseract object (do not use as image null)</param>
	/// <param name="image"></param>
	/// <param name="ocrTexts">Resulting list of OCR texts</param>
	/// <param name="page">Page number of the document (used for the data struct)</param>
	/// <param name="clone">Defines whether the recognized words are added to <paramref name="ocrTexts"/></param>
	/// <returns>A complete string that contains the full content of a characters element</returns>
	private static string RecognizeWordsIntoList(Tesseract tesseract, Mat image, List<OcrText> ocrTexts, int page, bool clone, List<int> pageRotations = null)
	{
		//Deal with color conversion: gray input is expanded to three channels, color input is reduced to gray
		Mat color = new Mat();
		if (image.NumberOfChannels == 1)
			CvInvoke.CvtColor(image, color, ColorConversion.Gray2Rgb);
		else if (image.NumberOfChannels == 3)
			CvInvoke.CvtColor(image, color, ColorConversion.Bgr2Gray);
		else
			CvInvoke.CvtColor(image, color, ColorConversion.Bgra2Gray);

		// AutoOsd must be set before AnalyseLayout so that the layout pass also detects
		// orientation and writing direction.
		tesseract.PageSegMode = PageSegMode.AutoOsd;

		tesseract.SetImage(color);
		bool rotated = false;
		int degrees = 0;

		using (PageIterator pageIterator = tesseract.AnalyseLayout(false))
		{
			// A zero pointer means no layout was found, so the image keeps its current
			// orientation.
			if (pageIterator.Ptr != IntPtr.Zero)
			{
				Mat modifiedImage = new Mat();
				Orientation orientation = pageIterator.Orientation;

				if (orientation.PageOrientation == PageOrientation.Left)
				{
					CvInvoke.Rotate(color, modifiedImage, RotateFlags.Rotate90Clockwise);
					rotated = true;
					degrees = 90;
				}
				else if (
						orientation.PageOrientation == PageOrientation.Right ||
						orientation.WritingDirection == WritingDirection.TopToBottom
						)
				{
					CvInvoke.Rotate(color, modifiedImage, RotateFlags.Rotate90CounterClockwise);
					rotated = true;
					degrees = 270;
				}
				else if (orientation.PageOrientation == PageOrientation.Down)
				{
					CvInvoke.Rotate(color, modifiedImage, RotateFlags.Rotate180);
					rotated = true;
					degrees = 180;
				}

				if (rotated)
				{
					color.Dispose(); // heavy deallocation saver
					color = modifiedImage;
				}
			}
		}

		// The PDF page is turned the same way, so its text layer matches the word boxes.
		pageRotations?.Add(degrees);

		//Actual ocr operation
		if (rotated)
			tesseract.SetImage(color);
		tesseract.Recognize();

		// Collecting the recognized words
		Tesseract.Word[] words = tesseract.GetWords();

		//If no text found, try using binary thresholding
		if (words.Length == 0)
		{
			Mat thresholdedImage = new Mat();
			// Pixels above 65 become 255 and all others become 0, so only very dark ink stays
			// black.
			CvInvoke.Threshold(color, thresholdedImage, 65, 255, ThresholdType.Binary);

			tesseract.SetImage(thresholdedImage);
			tesseract.Recognize();

			words = tesseract.GetWords(); // collecting the words again

			color.Dispose(); // deallocation heavy saver
			color = thresholdedImage;

			//Still nothing found -> threshold the original image with a higher level
			if (words.Length == 0)
			{
				// This thresholds the unconverted input rather than the rotated or
				// first-thresholded image, so any rotation applied above is not part of this pass.
				CvInvoke.Threshold(image, thresholdedImage, 190, 255, ThresholdType.Binary);

				tesseract.SetImage(thresholdedImage);
				tesseract.Recognize();

				words = tesseract.GetWords();

				// color and thresholdedImage are the same Mat here, and the result was written
				// into it again. After this call color refers to a disposed Mat, which the final
				// Dispose releases again.
				color.Dispose();
				color = thresholdedImage;
			}
		}


		if (clone)
		{
			// flip the y-axis
			foreach (Tesseract.Word w in words)
			{
				// Whitespace-only words are skipped, so ocrTexts only gets entries with visible
				// text.
				if (w.Text.Trim().Length>0)
				{
					OcrText ocr = new();
					ocr.pageNumber = page;
					ocr.text = w.Text;
					ocr.x = w.Region.Left;
					ocr.width = w.Region.Width;
					ocr.height = w.Region.Height;
					// Word regions use a top-left origin, so this measures y upward from the
					// bottom edge of the image that was read, turned as it was. For a
					// 1000-pixel-high image, a word whose bottom is at 899 gives y = 100.
					ocr.y = color.Height - w.Region.Bottom - 1; //Inverting Y-Axis from BL to TL
					ocrTexts.Add(ocr);
				}
				
			}
		}

		color.Dispose();
		// This returns the text from the last Recognize call, including pages where clone is
		// false.
		return tesseract.GetUTF8Text();
	}
}

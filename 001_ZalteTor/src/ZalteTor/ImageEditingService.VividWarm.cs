using Emgu.CV;
using Emgu.CV.Structure;
using SkiaSharp;
using Emgu.CV.CvEnum;
using System.Reflection.Emit;
using Microsoft.Maui.Graphics.Platform;
using Microsoft.Maui.Graphics;
namespace ZalteTor
{	
	public partial class ImageEditingService : IImageEditingService
	{

		public SKBitmap DoVividFilter(SKBitmap sourceBitmap)
		{
			SKBitmap source = sourceBitmap; 	
			// The result is a new bitmap of the source size, and the caller receives it; the
			// source is only read.
			SKBitmap result = new SKBitmap(source.Width, source.Height, false);
			using (SKCanvas canvas = new SKCanvas(result))
			using (SKPaint paint = new SKPaint())
			{

				// Each colour channel is multiplied by 1.1 with no offset, so black stays black
				// and 240 would reach 264 and clamp to 255; alpha passes through unchanged.
				SKColorFilter clrflt = SKColorFilter.CreateColorMatrix(new float[]
				   {
						// R, G,    B,   A,   Offset
						1.1f, 0, 0, 0, 0, // R
						0, 1.1f, 0, 0, 0, // G
						0, 0, 1.1f, 0, 0, // B
						0, 0, 0, 1, 0 // A
				   });

				paint.ColorFilter = clrflt;

				// The destination rectangle matches the source size, so pixels are copied one to
				// one without scaling.
				canvas.DrawBitmap(source, SKRect.Create(source.Width, source.Height), paint);
			}

			return result;

		}
		/// <summary>
		/// Warm tone comes from skewing channels: red scaled 1.2, green kept, blue 0.8, so a pixel
		/// (200,150,100) becomes (240,150,80); red clamps at 255 from 213 upward.
		/// </summary>
		public SKBitmap DoWarmFilter(SKBitmap sourceBitmap)
		{
			// Get the source bitmap
			SKBitmap source = sourceBitmap;

			
			// Create a new bitmap to apply the filter to
			SKBitmap result = new SKBitmap(source.Width, source.Height, false);

			// Use a canvas to draw the source bitmap on the result bitmap with the filter applied
			using (SKCanvas canvas = new SKCanvas(result))


			using (SKPaint paint = new SKPaint())
			{

					SKColorFilter clrflt = SKColorFilter.CreateColorMatrix(new float[]
					   {
						// R, G,    B,   A,   Offset
						1.2f, 0, 0, 0, 0, // R
						0, 1f, 0, 0, 0, // G
						0, 0, 0.8f, 0, 0, // B
						0, 0, 0, 1, 0 // A
					   });

				// Set the color filter to apply a warm tone
					paint.ColorFilter = clrflt;

				// Draw the source bitmap on the result bitmap with the filter applied
				canvas.DrawBitmap(source, SKRect.Create(source.Width, source.Height), paint);

			}


			return result;
		}

	}
}

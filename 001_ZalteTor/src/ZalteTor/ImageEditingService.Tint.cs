using Emgu.CV;
using Emgu.CV.Structure;
using Microsoft.Maui.Graphics.Platform;
using SkiaSharp;
using System;
using System.Drawing;


namespace ZalteTor
{
	public partial class ImageEditingService : IImageEditingService
	{
		/// <summary>
		/// Изменение цветовых фильтров в битмап
		/// </summary>
		public SKBitmap DoTint(float rColor, float gColor, float bColor, SKBitmap bitmap)
		{
			// The source bitmap is not modified; the caller owns the returned bitmap.
			var bmpNew = new SKBitmap(bitmap.Width, bitmap.Height);

			using (var canvas = new SKCanvas(bmpNew))
			using (var paint = new SKPaint())
			{
				// Each output channel is its weight times the sum R+G+B of the source pixel, so
				// the result is a tinted grey; alpha passes through unchanged. Example: source
				// (0.2, 0.3, 0.5) with weights (0.3, 0.6, 0.1) gives (0.3, 0.6, 0.1).
				paint.ColorFilter = SKColorFilter.CreateColorMatrix(new float[]
				{
					rColor,  rColor,  rColor,  0, 0,
					gColor, gColor,  gColor,  0, 0,
					bColor, bColor,  bColor,  0, 0,
					0,     0,      0,      1, 0
				});

				canvas.DrawBitmap(bitmap, SKRect.Create(bitmap.Width, bitmap.Height), paint);
			}
			return bmpNew;
		}


		/// <summary>
		/// Оставляет в массиве не более двух первых прямоугольников
		/// </summary>
		/// <param name="rectangles">исходный массив прямоугольников</param>
		/// <returns>копия массива, содержащая не более двух первых прямоугольников</returns>
		public Rectangle[] RemoveLastRectangle(Rectangle[] rectangles)
		{
			// Null or empty input is returned as the same reference, not a copy.
			if (rectangles == null || rectangles.Length == 0) return rectangles;
			Rectangle[] rectangles2;
			if (rectangles.Length < 2)
			{
				rectangles2 = new Rectangle[rectangles.Length];
				Array.Copy(rectangles, rectangles2, rectangles.Length);
				return rectangles2;
			}
			rectangles2 = new Rectangle[2];
			Array.Copy(rectangles, rectangles2, 2);
			return rectangles2;
		}
	}
}

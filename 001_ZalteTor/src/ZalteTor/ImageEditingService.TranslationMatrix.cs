/*
 * Composes a translation by offsetX and offsetY into the caller's 4x4 matrix, updating it in
 * place.
 */
namespace ZalteTor;

public partial class ImageEditingService : IImageEditingService
{
	private void BuildTransformMatrix2(ref float[,] matrix, float offsetX, float offsetY)
	{
		float[,] translation = new float[4, 4];
		translation[0, 0] = 1f;
		translation[0, 1] = 0f;
		// Offsets sit in column 2, so index 2 acts as the homogeneous coordinate: (x, y, 1, 0)
		// maps to (x + offsetX, y + offsetY, 1, 0).
		translation[0, 2] = offsetX;
		translation[0, 3] = 0f;
		translation[1, 0] = 0f;
		translation[1, 1] = 1f;
		translation[1, 2] = offsetY;
		translation[1, 3] = 0f;
		translation[2, 0] = 0f;
		translation[2, 1] = 0f;
		translation[2, 2] = 1f;
		translation[2, 3] = 0f;
		translation[3, 0] = 0f;
		translation[3, 1] = 0f;
		translation[3, 2] = 0f;
		translation[3, 3] = 1f;
		MultiplyMatrices(ref translation, ref matrix, ref matrix);
	}
}

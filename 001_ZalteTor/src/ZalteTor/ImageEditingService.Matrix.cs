namespace ZalteTor;

/// <summary>
/// 4×4 colour-matrix kit of the hue rotation: colours are row vectors (r, g, b, 1), so a matrix is
/// applied from the right and each step is folded in through MultiplyMatrices.
/// </summary>
public partial class ImageEditingService : IImageEditingService
{
    private void FillIdentityMatrix(ref float[,] matrix)
    {
        for (int y = 0; y < 4; y++)
            for (int x = 0; x < 4; x++)
                matrix[y, x] = x == y ? 1f : 0f;
    }

    /// <summary>Rotation about the x (red) axis by the angle whose sine and cosine are given.</summary>
    private void BuildTransformMatrix(ref float[,] matrix, float sin, float cos) => RotateAxes(ref matrix, 1, 2, sin, cos);

    /// <summary>Rotation about the y (green) axis.</summary>
    private void BuildMatrix(ref float[,] matrix, float sin, float cos) => RotateAxes(ref matrix, 2, 0, sin, cos);

    /// <summary>Rotation about the z (blue) axis.</summary>
    private void FillTransformMatrix(ref float[,] matrix, float sin, float cos) => RotateAxes(ref matrix, 0, 1, sin, cos);

    /// <summary>Folds in the rotation that turns axis a toward axis b.</summary>
    private void RotateAxes(ref float[,] matrix, int a, int b, float sin, float cos)
    {
        float[,] rotation = new float[4, 4];
        FillIdentityMatrix(ref rotation);
        rotation[a, a] = cos;
        rotation[a, b] = sin;
        rotation[b, a] = -sin;
        rotation[b, b] = cos;
        MultiplyMatrices(ref rotation, ref matrix, ref matrix);
    }

    /// <summary>The point (x, y, z, 1) as a row vector times matrix.</summary>
    private void TransformPoint(ref float[,] matrix, float x, float y, float z, ref float tx, ref float ty, ref float tz)
    {
        tx = x * matrix[0, 0] + y * matrix[1, 0] + z * matrix[2, 0] + matrix[3, 0];
        ty = x * matrix[0, 1] + y * matrix[1, 1] + z * matrix[2, 1] + matrix[3, 1];
        tz = x * matrix[0, 2] + y * matrix[1, 2] + z * matrix[2, 2] + matrix[3, 2];
    }

    /// <summary>result = right × left, through a temporary, so result may be either operand.</summary>
    private void MultiplyMatrices(ref float[,] left, ref float[,] right, ref float[,] result)
    {
        float[,] temp = new float[4, 4];
        for (int y = 0; y < 4; y++)
            for (int x = 0; x < 4; x++)
                temp[y, x] = right[y, 0] * left[0, x] + right[y, 1] * left[1, x] + right[y, 2] * left[2, x] + right[y, 3] * left[3, x];
        result = temp;
    }
}

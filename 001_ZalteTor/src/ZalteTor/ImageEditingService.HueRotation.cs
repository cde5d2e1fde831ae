/*
 * Composes a 4x4 matrix from helper steps built on fixed angles, a sheared weight point and the
 * requested angle in degrees, then multiplies it into the caller's matrix. The steps before the
 * angle step are repeated afterwards in reverse order with negated sines and shears.
 */
using System;

namespace ZalteTor
{
    public partial class ImageEditingService : IImageEditingService
    {
        private void ApplyHueRotation(ref float[,] matrix, float angle)
        {
            // Создадим единичную матрицу.
            float[,] rotation = new float[4, 4];
            FillIdentityMatrix(ref rotation);

            // Equal sine and cosine of 1/√2 correspond to a 45-degree step.
            float mag = (float)Math.Sqrt(2d);
            float xSin = 1f / mag;
            float xCos = 1f / mag;
            BuildTransformMatrix(ref rotation, xSin, xCos);

            mag = (float)Math.Sqrt(3d);
            // These values satisfy sin²+cos²=1, since 1/3 + 2/3 = 1.
            float ySin = -1f / mag;
            float yCos = (float)Math.Sqrt(2d) / mag;
            BuildMatrix(ref rotation, ySin, yCos);

            float lx = 0f;
            float ly = 0f;
            float lz = 0f;
            TransformPoint(ref rotation, 0.3086f, 0.6094f, 0.082f, ref lx, ref ly, ref lz);
            // The transformed point's x and y are divided by its z to give the shear offsets,
            // which are undone later with negated signs.
            float shearX = lx / lz;
            float shearY = ly / lz;
            BuildTransformMatrix2(ref rotation, shearX, shearY);

            // Degrees are converted to radians, so an angle of 90 gives sin≈1 and cos≈0.
            float sin = (float)Math.Sin(angle * 3.14156f / 180d);
            float cos = (float)Math.Cos(angle * 3.14156f / 180d);
            FillTransformMatrix(ref rotation, sin, cos);

            BuildTransformMatrix2(ref rotation, -shearX, -shearY);
            BuildMatrix(ref rotation, -ySin, yCos);
            BuildTransformMatrix(ref rotation, -xSin, xCos);

            // The caller's matrix is passed as both an operand and the output, so the result
            // replaces it.
            MultiplyMatrices(ref rotation, ref matrix, ref matrix);
        }
    }
}

/*
 * Nests two private value types, each holding three float coordinates, inside the image editing
 * service.
 */
namespace ZalteTor
{
    public partial class ImageEditingService : IImageEditingService
    {
        private struct SpatialPoint
        {

            public float X;
            public float Y;
            public float Z;

        }
        /// <summary>
        /// Same fields as SpatialPoint, but a distinct type, so neither converts implicitly to the
        /// other.
        /// </summary>
        private struct SpatialOffset
        {

            public float X;
            public float Y;
            public float Z;

        }
    }
}

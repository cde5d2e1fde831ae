using NorroBex;
using SkiaSharp;

namespace Program.Tests;

public class NorroBexTests
{
    private static SKBitmap Picture(SKAlphaType alpha)
    {
        var bitmap = new SKBitmap(new SKImageInfo(64, 48, SKColorType.Bgra8888, alpha));
        bitmap.Erase(alpha == SKAlphaType.Opaque ? SKColors.SkyBlue : SKColors.Transparent);
        using (var canvas = new SKCanvas(bitmap))
        using (var paint = new SKPaint { Color = SKColors.Peru })
            canvas.DrawCircle(32, 24, 14, paint);
        return bitmap;
    }

    // The YuNet and SFace models are not in the repo: the service loads without them and finds no face.
    [Fact, Trait("Native", "OpenCv")]
    public void FindAllFaces_WithoutModels_FindsNoFaceInOpaqueOrTransparentImage()
    {
        var service = new AMLImageService();
        var faces = new List<PSFace>();

        service.FindAllFaces(Picture(SKAlphaType.Opaque), faces);
        service.FindAllFaces(Picture(SKAlphaType.Premul), faces);

        Assert.Empty(faces);
    }

    [Fact]
    public void SaveFile_WritesPng()
    {
        string file = Path.Combine(Path.GetTempPath(), "norrobex-" + Guid.NewGuid().ToString("N") + ".png");
        try
        {
            new AMLImageService().SaveFile(Picture(SKAlphaType.Premul), file);

            using var codec = SKCodec.Create(file);
            Assert.Equal(SKEncodedImageFormat.Png, codec.EncodedFormat);
            using var saved = SKBitmap.Decode(file);
            Assert.Equal((64, 48), (saved.Width, saved.Height));
            Assert.Equal(SKColors.Peru, saved.GetPixel(32, 24));
            Assert.Equal(0, saved.GetPixel(1, 1).Alpha);
        }
        finally
        {
            File.Delete(file);
        }
    }
}

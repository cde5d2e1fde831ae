using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using SkiaSharp;
using ZalteTor;

namespace Program.Tests;

public class ZalteTorTests
{
    static ZalteTorTests()
    {
        // The service loads Tesseract's data from tessdata beside the program: point it at Debian's.
        string tessdata = Path.Combine(AppContext.BaseDirectory, "tessdata");
        if (!Directory.Exists(tessdata))
            Directory.CreateSymbolicLink(tessdata, "/usr/share/tesseract-ocr/5/tessdata");
    }

    private static SKBitmap Filled(int width, int height, SKColor color)
    {
        var bitmap = new SKBitmap(width, height);
        bitmap.Erase(color);
        return bitmap;
    }

    // The service reads "rus+eng": words here avoid letters that Cyrillic shares (A, E, P, C, o, e ...).
    private static SKBitmap TextPage(string text, bool turned = false)
    {
        var page = Filled(900, 220, SKColors.White);
        using (var canvas = new SKCanvas(page))
        using (var font = new SKFont(SKTypeface.FromFamilyName("DejaVu Sans"), 64))
        using (var paint = new SKPaint { Color = SKColors.Black, IsAntialias = true })
            canvas.DrawText(text, 40, 130, font, paint);
        if (!turned) return page;
        var rotated = new SKBitmap(page.Height, page.Width);
        using (var canvas = new SKCanvas(rotated))
        {
            canvas.Translate(rotated.Width, 0);
            canvas.RotateDegrees(90);
            canvas.DrawBitmap(page, 0, 0);
        }
        return rotated;
    }

    [Fact]
    public void Merge2Bitmap_PutsBackBelowFront()
    {
        var merged = new ImageEditingService().Merge2Bitmap(Filled(40, 30, SKColors.Red), Filled(50, 20, SKColors.Blue));

        Assert.Equal((50, 50), (merged.Width, merged.Height));
        Assert.Equal(SKColors.Red, merged.GetPixel(10, 10));
        Assert.Equal(SKColors.Blue, merged.GetPixel(10, 40));
        Assert.Null(new ImageEditingService().Merge2Bitmap(null, Filled(1, 1, SKColors.Red)));
    }

    [Fact, Trait("Native", "OpenCv")]
    public async Task OCRImage_ReadsRenderedText_AlsoTurnedBy90()
    {
        var service = new ImageEditingService();

        Assert.Contains("Jumbling", await service.OCRImage(TextPage("Jumbling Lights")));
        Assert.Contains("Lights", await service.OCRImage(TextPage("Jumbling Lights", turned: true)));
    }

    [Fact, Trait("Native", "OpenCv")]
    public async Task CreatePDF_Searchable_TextAndPageCountReadBack()
    {
        string path = Path.Combine(Path.GetTempPath(), "zaltetor-" + Guid.NewGuid().ToString("N") + ".pdf");
        var service = new ImageEditingService();

        int steps = await service.CreatePDF(new List<SKBitmap> { TextPage("Jumbling Lights"), TextPage("Quiz Night", turned: true) }, path, true);
        string text = service.GetTextFromPDF(path, out int pages);

        Assert.Equal(6, steps);
        Assert.Equal(2, pages);
        Assert.Contains("Jumbling", text);
        Assert.Contains("Quiz", text);
        // The turned page is set upright, as its words were read.
        Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(File.ReadAllText(path), @"MediaBox\[ 0 0 900 220\]").Count);
        File.Delete(path);
    }

    [Fact]
    public async Task CreatePDF_NotSearchable_WritesImagePagesWithoutText()
    {
        string path = Path.Combine(Path.GetTempPath(), "zaltetor-" + Guid.NewGuid().ToString("N") + ".pdf");
        var service = new ImageEditingService();

        Assert.Equal(2, await service.CreatePDF(new List<SKBitmap> { TextPage("PLAIN") }, path));

        Assert.Equal(string.Empty, service.GetTextFromPDF(path, out int pages).Trim());
        Assert.Equal(1, pages);
        Assert.Equal(string.Empty, service.GetTextFromPDF(path + ".missing"));
        File.Delete(path);
    }

    [Fact, Trait("Native", "OpenCv")]
    public void GenerateTsvFromMat_GivesWordRowsWithBoxes()
    {
        string tsv = new ImageEditingService().GenerateTsvFromMat(TextPage("Quilting Bluffs"));

        string[] row = tsv.Split('\n').Select(l => l.Split('\t')).First(c => c.Length == 12 && c[11] == "Quilting");
        Assert.Equal("5", row[0]);
        Assert.InRange(int.Parse(row[6]), 20, 60);
    }

    [Fact]
    public void SkiaGeometry_FlipRotateResize()
    {
        var service = new ImageEditingService();
        var image = Filled(100, 50, SKColors.White);
        image.SetPixel(10, 5, SKColors.Black);

        Assert.Equal(SKColors.Black, service.FlipImage(0, image).GetPixel(89, 5));
        Assert.Equal(SKColors.Black, service.FlipImage(1, image).GetPixel(10, 44));
        var turned = service.RotateImage(90, image);
        Assert.Equal((50, 100), (turned.Width, turned.Height));
        // Deskew at an ordinary scale turns the page too: by 90 degrees it fills the upright canvas to its top.
        var deskewed = service.RotateImageWithDeskew(90, image, 1f);
        Assert.Equal(((50, 100), SKColors.White), ((deskewed.Width, deskewed.Height), deskewed.GetPixel(25, 5)));
        var resized = service.GetResizedBitmap(image, 25, 40, "px");
        Assert.Equal((40, 25), (resized.Width, resized.Height));
    }

    [Fact]
    public void SkiaColour_HueSaturationTintAndFilters()
    {
        var service = new ImageEditingService();
        var red = Filled(4, 4, new SKColor(200, 40, 40));

        Assert.Equal(red.GetPixel(1, 1), service.DoWhiteBalance(0, red).GetPixel(1, 1));
        var hue = service.DoWhiteBalance(120, red).GetPixel(1, 1);
        Assert.True(hue.Green > hue.Red, hue.ToString());
        Assert.Equal(new SKColor(0, 20, 0), service.DoHue(0.5f, red).GetPixel(1, 1));
        var grey = service.DoSaturation(-1, red).GetPixel(1, 1);
        Assert.InRange(grey.Red - grey.Blue, -1, 1);
        Assert.Equal(new SKColor(84, 0, 0), service.DoTint(0.3f, 0, 0, Filled(1, 1, new SKColor(100, 100, 80))).GetPixel(0, 0));
        var mono = service.DoMonoFilter(red).GetPixel(1, 1);
        Assert.Equal((mono.Red, mono.Red), (mono.Green, mono.Blue));
        Assert.InRange((int)mono.Red, 85, 90);
        var sepia = service.DoOldTimeFilter(Filled(1, 1, new SKColor(100, 100, 100))).GetPixel(0, 0);
        Assert.True(sepia.Red > sepia.Green && sepia.Green > sepia.Blue, sepia.ToString());
        Assert.Equal(new SKColor(255, 255, 255), service.DoVividFilter(Filled(1, 1, new SKColor(240, 240, 240))).GetPixel(0, 0));
    }

    [Fact]
    public void DoRedEyeRemoval_LowersOnlyStrongRed()
    {
        var image = Filled(2, 1, new SKColor(220, 40, 60));
        image.SetPixel(1, 0, new SKColor(180, 150, 140));

        var result = new ImageEditingService().DoRedEyeRemoval(image);

        Assert.Equal(new SKColor(50, 40, 60), result.GetPixel(0, 0));
        Assert.Equal(new SKColor(180, 150, 140), result.GetPixel(1, 0));
    }

    [Fact, Trait("Native", "OpenCv")]
    public void OpenCvRepairs_EnhanceRestoreSwapAndErase()
    {
        var service = new ImageEditingService();
        var photo = Filled(60, 40, new SKColor(90, 120, 150));

        var enhanced = service.DoAutoEnhance(photo);
        Assert.Equal((60, 40), (enhanced.Width, enhanced.Height));
        var restored = service.DoColorRestoration(photo);
        Assert.Equal((60, 40), (restored.Width, restored.Height));
        Assert.Equal(new SKColor(150, 120, 90), service.ReverseRGB(photo).GetPixel(5, 5));

        var stroke = Filled(60, 40, SKColors.White);
        for (int x = 10; x < 50; x++) stroke.SetPixel(x, 20, SKColors.Black);
        var erased = service.DoEraser(stroke, new List<SKPoint> { new(10, 20), new(50, 20) }, 5);
        Assert.True(erased.GetPixel(30, 20).Red > 200, erased.GetPixel(30, 20).ToString());
    }

    [Fact, Trait("Native", "OpenCv")]
    public void DoRemoveDust_FillsFewSpecks_RefusesManyStains()
    {
        var service = new ImageEditingService();
        var page = Filled(100, 100, SKColors.White);
        page.SetPixel(30, 30, SKColors.Black);
        page.SetPixel(70, 60, SKColors.Black);
        SKBitmap result = null;

        Assert.True(service.DoRemoveDust(page, 1, ref result));
        Assert.True(result.GetPixel(30, 30).Red > 200, result.GetPixel(30, 30).ToString());

        var noisy = Filled(100, 100, SKColors.White);
        for (int i = 0; i < 100 * 100; i += 7) noisy.SetPixel(i % 100, i / 100, SKColors.Black);
        Assert.False(service.DoRemoveDust(noisy, 1, ref result));
    }

    [Fact, Trait("Native", "OpenCv")]
    public void DoDestreak_RemovesFullHeightStreak_KeepsShortMark()
    {
        var page = Filled(200, 1000, new SKColor(200, 200, 200));
        for (int y = 0; y < 1000; y++) page.SetPixel(100, y, SKColors.Black);
        for (int y = 400; y < 440; y++) page.SetPixel(40, y, SKColors.Black);

        var result = new ImageEditingService().DoDestreak(page);

        Assert.True(result.GetPixel(100, 500).Red > 150, result.GetPixel(100, 500).ToString());
        Assert.True(result.GetPixel(40, 420).Red < 100, result.GetPixel(40, 420).ToString());
    }

    [Fact, Trait("Native", "OpenCv")]
    public void DoGamma_EachChannelTakesItsOwnValue()
    {
        var image = new Mat(1, 1, DepthType.Cv8U, 3);
        image.SetTo(new MCvScalar(128, 128, 128));

        new ImageEditingService().DoGamma(ref image, 1, 2, 1, 0.5f);

        var bgr = (byte[,,])image.GetData();
        Assert.Equal(new byte[] { 180, 128, 64 }, new[] { bgr[0, 0, 0], bgr[0, 0, 1], bgr[0, 0, 2] });
    }

    [Fact]
    public void ImageRotation_StampsMessageOnFile()
    {
        string path = Path.Combine(Path.GetTempPath(), "zaltetor-" + Guid.NewGuid().ToString("N") + ".jpg");
        using (var data = Filled(400, 300, SKColors.White).Encode(SKEncodedImageFormat.Jpeg, 90))
            File.WriteAllBytes(path, data.ToArray());

        Assert.Equal(path, ImageRotation.EditImage(path, "SCANNED BY DESK 4", 0));

        using var stamped = SKBitmap.Decode(path);
        Assert.Equal((400, 2600), (stamped.Width, stamped.Height));
        Assert.Contains(Enumerable.Range(50, 200), x => stamped.GetPixel(x, 1992).Red < 100);
        File.Delete(path);
    }
}

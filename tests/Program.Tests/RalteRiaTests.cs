using PrinoDex;
using SkiaSharp;

namespace Program.Tests;

// The scanner device stand-in feeds the image files of the folder SCANNER_DEVICE_PAGES names: each test points it at
// a folder of its own and writes there the pages it scans.
public class RalteRiaTests : IDisposable
{
    private const string Scanner = "Folder Scanner";
    private readonly string _folder = Path.Combine(Path.GetTempPath(), "ralteria-" + Guid.NewGuid().ToString("N"));

    public RalteRiaTests()
    {
        Directory.CreateDirectory(_folder);
        Environment.SetEnvironmentVariable("SCANNER_DEVICE_PAGES", _folder);
    }

    public void Dispose() => Directory.Delete(_folder, true);

    private void WritePages(params string[] names)
    {
        foreach (var name in names)
        {
            using var bitmap = new SKBitmap(200, 300);
            bitmap.Erase(SKColors.Red);
            using var data = bitmap.Encode(SKEncodedImageFormat.Png, 100);
            File.WriteAllBytes(Path.Combine(_folder, name), data.ToArray());
        }
    }

    private static ScannerService OpenScanner()
    {
        var service = new ScannerService();
        Assert.Equal(SiResult.SirSuccess, service.OpenInterface(Scanner));
        return service;
    }

    [Fact]
    public void GetSources_ListsTheAttachedScanner_AndNoneWithoutIt()
    {
        Assert.Equal(Scanner, Assert.Single(new ScannerService().GetSources()).SourceName);

        Environment.SetEnvironmentVariable("SCANNER_DEVICE_PAGES", Path.Combine(_folder, "missing"));
        Assert.Empty(new ScannerService().GetSources());
    }

    [Fact]
    public void OpenCheckAndClose_FollowTheDevice()
    {
        var service = new ScannerService();
        Assert.False(service.SI_IsScannerAvailable());
        Assert.Equal(SiResult.SirSuccess, service.OpenInterface(Scanner));
        Assert.True(service.IsScannerAvailable(Scanner));
        Assert.True(service.SI_IsScannerAvailable());
        Assert.Equal(SiScannerState.StateConnected, service.GetScannerState());

        Assert.Equal(SiResult.SirSuccess, service.CloseInterface());
        Assert.False(service.SI_IsScannerAvailable());
        Assert.Equal(SiResult.SirUnknownError, new ScannerService().OpenInterface("Other Scanner"));
    }

    [Fact]
    public void IsFeederLoaded_WhileAnUnreadPageWaits()
    {
        var service = OpenScanner();
        Assert.False(service.IsFeederLoaded());
        WritePages("1.png");
        Assert.True(service.IsFeederLoaded());
    }

    [Fact]
    public void ScanDocument_Simplex_TakesDpiColourAndPaperSize()
    {
        WritePages("1.png", "2.png");
        var service = OpenScanner();

        var pages = service.ScanDocument(ScanMode.Grayscale, ScanDPI.DPI_100, CancellationToken.None, PageSize.LAYOUT_A6);

        Assert.Equal(2, pages.Count);
        Assert.All(pages, page =>
        {
            Assert.Equal((413, 583), (page.Width, page.Height));
            var pixel = page.GetPixel(50, 50);
            Assert.True(pixel.Red == pixel.Green && pixel.Green == pixel.Blue && pixel.Red < 255);
        });
        Assert.False(service.IsFeederLoaded());
    }

    [Fact]
    public void ScanDocument_Duplex_TakesTwoFilesPerSheet()
    {
        WritePages("1.png", "2.png", "3.png");
        var service = OpenScanner();

        var pages = service.ScanDocument(ScanMode.BlackAndWhite, ScanDPI.DPI_200, CancellationToken.None, PageSize.LAYOUT_BUS_CARD, isDuplex: true);

        Assert.Equal(4, pages.Count);
        Assert.Equal((700, 400), (pages[0].Width, pages[0].Height));
        Assert.Equal(SKColors.Black, pages[2].GetPixel(10, 10));
        Assert.Equal(SKColors.White, pages[3].GetPixel(10, 10));
    }

    [Fact]
    public void SupportedDpiPaperSizesAndDuplex_ComeFromTheScanner()
    {
        var service = new ScannerService();
        Assert.True(service.IsScannerAvailable(Scanner));

        Assert.Equal(new[] { "75", "100", "150", "200", "300", "600" }, service.GetSupportedDPI());
        Assert.Equal(
            new[] { PageSize.LAYOUT_A4, PageSize.LAYOUT_LETTER, PageSize.LAYOUT_LEGAL, PageSize.LAYOUT_A5, PageSize.LAYOUT_A6, PageSize.LAYOUT_ISOB5, PageSize.LAYOUT_BUS_CARD },
            service.GetSupportedPaperSizes(Scanner).Select(size => size.PageSize));
        Assert.True(service.IsDuplexSupported());
    }

    [Fact]
    public void CalibrateAndClean_NeedAnOpenScanner()
    {
        var service = new ScannerService();
        Assert.Equal(SiResult.SirInterfaceNotOpen, service.Calibrate());
        Assert.Equal(SiResult.SirInterfaceNotOpen, service.Clean());

        Assert.Equal(SiResult.SirSuccess, service.OpenInterface(Scanner));
        Assert.Equal(SiResult.SirSuccess, service.Calibrate());
        Assert.True(service.IsCalibrated());
        Assert.Equal(SiResult.SirSuccess, service.Clean());
    }

    [Fact]
    public void ScanDocument_EmptyFeederOrClosedScanner_GivesAnEmptyList()
    {
        Assert.Empty(OpenScanner().ScanDocument(ScanMode.Color, ScanDPI.DPI_300, CancellationToken.None));

        WritePages("1.png");
        Assert.Empty(new ScannerService().ScanDocument(ScanMode.Color, ScanDPI.DPI_300, CancellationToken.None));
    }

    [Fact]
    public void Dispatcher_HandsAWorkItemsExceptionToItsCaller()
    {
        using var dispatcher = new RalteRia.ScannerThreadDispatcher();
        Assert.Throws<InvalidOperationException>(() => dispatcher.Execute<int>(() => throw new InvalidOperationException()));
        Assert.Equal(2, dispatcher.Execute(() => 2));
    }
}

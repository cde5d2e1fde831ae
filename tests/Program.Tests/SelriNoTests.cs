using Microsoft.Data.Sqlite;
using QualaNor;
using SelriNo;
using SkiaSharp;
using ZXing;

namespace Program.Tests;

// The badge jobs read the templates and settings QualaNor keeps, so they share its database collection.
[Collection("Database")]
public class SelriNoTests : IDisposable
{
    private readonly string _file = Path.Combine(Path.GetTempPath(), "selrino-" + Guid.NewGuid().ToString("N") + ".db");

    public SelriNoTests() => SqliteConnection.ClearAllPools();

    private List<PrintTemplate> SeededTemplates()
    {
        DatabaseUtility.InitializeDatabase(_file);
        DatabaseUtility.SeedBuiltInPrintTemplates();
        return DatabaseUtility.GetPrintTemplates();
    }

    private static BadgePrintData Person(int age, string first = "Ann", string last = "Lee") => new()
    {
        FirstName = first, LastName = last, DOB = DateTime.Today.AddYears(-age).ToString("MM/dd/yyyy"), Sex = "F",
        Address = "1 Elm St", City = "Lakeview", State = "CA", Zip = "95110", LicenseNumber = "D1234567",
    };

    private static byte[] BlackPhoto()
    {
        using var bmp = new SKBitmap(20, 20);
        bmp.Erase(SKColors.Black);
        using var image = SKImage.FromBitmap(bmp);
        return image.Encode(SKEncodedImageFormat.Png, 100).ToArray();
    }

    private static SKBitmap Preview(PrintTemplate template, BadgePrintData data, List<AgeRule> rules = null)
        => SKBitmap.Decode(BadgePrintService.Instance.GetBadgePreview(template, data, rules));

    private static int DarkCount(SKBitmap bmp, int x0, int y0, int x1, int y1)
    {
        int n = 0;
        for (int y = y0; y < y1; y++)
            for (int x = x0; x < x1; x++)
                if (bmp.GetPixel(x, y).Red < 128) n++;
        return n;
    }

    private static int DarkCount(SKBitmap bmp) => DarkCount(bmp, 0, 0, bmp.Width, bmp.Height);

    private static string DecodeBarcode(SKBitmap bmp)
    {
        var source = new RGBLuminanceSource(bmp.Bytes, bmp.Width, bmp.Height, RGBLuminanceSource.BitmapFormat.BGRA32);
        var reader = new BarcodeReaderGeneric { Options = { TryHarder = true } };
        return reader.Decode(source)?.Text;
    }

    [Fact]
    public void Preview_EachSeededTemplate_HasItsSizeNameBarcodeAndPhoto()
    {
        var data = Person(30);
        data.PhotoBytes = BlackPhoto();
        foreach (var template in SeededTemplates())
        {
            using var bmp = Preview(template, data);
            Assert.Equal(((int)(template.WidthInches * 96), (int)(template.HeightInches * 96)), (bmp.Width, bmp.Height));
            using var nameless = Preview(template, Person(30, "", ""));
            Assert.True(DarkCount(bmp) > DarkCount(nameless), template.Name);
            // The address label draws no barcode; the QR codes are too small to read in a preview.
            using var print = new BadgeRenderer().RenderForPrint(template, data);
            Assert.Equal(template.TemplateType == TemplateTypeEnum.AddressLabel ? null : "D1234567",
                DecodeBarcode(bmp) ?? DecodeBarcode(print));
        }

        // The visitor badge draws the (black) photo at medium size, 70 by 80, centred under the header.
        using var visitor = Preview(SeededTemplates()[0], data);
        Assert.Equal(66 * 76, DarkCount(visitor, 63, 24, 129, 100));
    }

    [Fact]
    public void AgeRules_DefaultsJsonRoundTripAndBannerOnPreview()
    {
        var defaults = BadgePrintService.DeserializeAgeRules(null);
        Assert.Equal(new[] { 21, 18 }, defaults.Select(r => r.AgeThreshold));
        Assert.All(defaults, r => Assert.True(r.Enabled));
        Assert.Equal(2, BadgePrintService.DeserializeAgeRules("not json").Count);
        Assert.Empty(BadgePrintService.DeserializeAgeRules("[]"));

        string json = BadgePrintService.SerializeAgeRules(new List<AgeRule> { new() { Enabled = true, AgeThreshold = 16, HeaderText = "H", BannerText = "B" } });
        Assert.Contains("\"AgeThreshold\":16", json);
        var back = Assert.Single(BadgePrintService.DeserializeAgeRules(json));
        Assert.Equal((true, 16, "H", "B"), (back.Enabled, back.AgeThreshold, back.HeaderText, back.BannerText));

        // The banner is a black bar across the visitor badge: rows dark from edge to edge, inside the cut outline.
        var visitor = SeededTemplates()[0];
        int BannerRows(BadgePrintData data, List<AgeRule> rules)
        {
            using var bmp = Preview(visitor, data, rules);
            return Enumerable.Range(2, bmp.Height - 4).Count(y => DarkCount(bmp, 0, y, bmp.Width, y + 1) == bmp.Width);
        }
        Assert.True(BannerRows(Person(16), defaults) > 3);
        Assert.Equal(0, BannerRows(Person(16), null));
        Assert.Equal(0, BannerRows(Person(30), defaults));
    }

    [Fact]
    public void AgeRules_YoungestMatchingThresholdWins()
    {
        // The event badge's pill is as wide as the header: "MINOR · UNDER 18" is wider than "UNDER 21".
        var eventBadge = SeededTemplates()[3];
        var rules = BadgePrintService.GetDefaultAgeRules();
        using var under18 = Preview(eventBadge, Person(16), rules);
        using var under21 = Preview(eventBadge, Person(20), rules);
        Assert.True(DarkCount(under18, 0, 14, under18.Width, 15) > DarkCount(under21, 0, 14, under21.Width, 15) + 20);
    }

    [Fact]
    public void FontSize_AsTheEditorStoresIt_ScalesTheName()
    {
        int Ink(string size)
        {
            var template = new PrintTemplate { TemplateType = TemplateTypeEnum.ConferenceBadge, WidthInches = 4, HeightInches = 3,
                FieldMappingsJson = $"[{{\"SlotName\":\"Name\",\"Source\":2,\"FontSizeCategory\":\"{size}\"}}]" };
            using var bmp = Preview(template, Person(30));
            return DarkCount(bmp);
        }
        Assert.True(Ink("Small") < Ink("Medium"));
        Assert.True(Ink("Medium") < Ink("Large"));
    }

    [Fact]
    public void PrintData_ResolvesTheSeededSourcesAndAge()
    {
        var data = Person(30);
        var resolved = SeededTemplates().ToDictionary(t => t.TemplateType, t =>
            Newtonsoft.Json.JsonConvert.DeserializeObject<List<PrintFieldMapping>>(t.FieldMappingsJson).ToDictionary(m => m.SlotName, data.ResolveField));
        Assert.Equal("Ann Lee", resolved[0]["Name"]);
        Assert.Equal("VISITOR", resolved[0]["Subtitle"]);
        Assert.Equal(DateTime.Now.ToString("MMM d, yyyy"), resolved[0]["Date"]);
        Assert.Equal("D1234567", resolved[0]["Barcode"]);
        Assert.Equal("", resolved[0]["Photo"]);
        Assert.Equal(("1 Elm St", "Lakeview, CA 95110"), (resolved[1]["AddressLine1"], resolved[1]["AddressLine2"]));
        Assert.Equal(("Lee, Ann", data.DOB, "F"), (resolved[2]["PatientName"], resolved[2]["DOB"], resolved[2]["Sex"]));

        Assert.Equal(30, data.GetAge());
        data.DOB = DateTime.Today.AddYears(-30).AddDays(1).ToString("MM/dd/yyyy");
        Assert.Equal(29, data.GetAge());
        data.DOB = "1990-01-31";
        Assert.Null(data.GetAge());
    }

    [Fact]
    public void LabelsRemaining_CountsDownOnItsProfileSettingToZero()
    {
        DatabaseUtility.InitializeDatabase(_file);
        const string key = "pref_id_print_labels_remaining";
        DatabaseUtility.SetProfileSettings(key, "5", 1);
        DatabaseUtility.SetProfileSettings(key, "many", 2);

        BadgePrintService.DecrementLabelsRemaining(1, 2);
        Assert.Equal("3", DatabaseUtility.GetProfileSettings(key, 1));
        BadgePrintService.DecrementLabelsRemaining(1, 8);
        Assert.Equal("0", DatabaseUtility.GetProfileSettings(key, 1));
        BadgePrintService.DecrementLabelsRemaining(2, 1);
        Assert.Equal("many", DatabaseUtility.GetProfileSettings(key, 2));
        BadgePrintService.DecrementLabelsRemaining(3, 1);
        Assert.Equal("", DatabaseUtility.GetProfileSettings(key, 3));
    }

    [Fact]
    public async Task Printers_AreTheSpoolersQueues_AnUnlistedOneIsOfflineAndPrintingToItFails()
    {
        // The spooler stand-in lists CUPS's queues: .ci/run adds cups-pdf's queue "PDF".
        var template = SeededTemplates()[0];
        var printers = await BadgePrinterEnumeration.EnumeratePrintersAsync(new List<BadgePrinterInfo>(), true);
        Assert.Contains(printers, p => p.Name == "PDF" && p.IsOnline);
        Assert.True(await BadgePrintService.Instance.IsPrinterOnlineAsync("PDF"));
        Assert.False(await BadgePrintService.Instance.IsPrinterOnlineAsync("LP400"));
        Assert.False(await BadgePrintService.Instance.PrintBadgeAsync(template, Person(30), "LP400", 1, BadgePrintService.GetDefaultAgeRules()));
    }

    public void Dispose()
    {
        SqliteConnection.ClearAllPools();
        File.Delete(_file);
    }
}

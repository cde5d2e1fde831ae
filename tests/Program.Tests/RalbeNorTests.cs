using System.Reflection;
using Microsoft.Maui.Storage;
using RalbeNor;
using RalbeNor.Platforms.Windows;
using ZXing;

namespace Program.Tests;

public class RalbeNorTests
{
    [Fact]
    public async Task ReadAndProcessedBusinessCardValues_PutsEachLabelledFieldInPlace_LfCrlfAndBullets()
    {
        const string card = "Name: John Smith\nTitle: Senior Engineer\nCompany: Acme Widgets\nAddress: 1 Main Street\n"
            + "Phone: 0711 123456\nFax: 0711 123457\nCell: 0170 1234567\nEmail: john@acme.de\nURL: www.acme.de";
        var reader = new BusinessCardReader();

        foreach (var text in new[] { card, card.Replace("\n", "\r\n") })
        {
            var values = await reader.ReadAndProcessedBusinessCardValues(text);
            Assert.Equal(("John Smith", "John", "Smith", "Senior Engineer", "Acme Widgets", "1 Main Street"),
                (values.Name, values.FirstName, values.LastName, values.Title, values.Company, values.Address));
            Assert.Equal(("0711 123456", "0711 123457", "0170 1234567", "john@acme.de", "www.acme.de", ""),
                (values.OfficePhone, values.FaxPhone, values.CellPhone, values.Email, values.URL, values.Notes));
        }

        // Several "* " bullets are cut without shifting the labels after them.
        var bulleted = await reader.ReadAndProcessedBusinessCardValues("* Name: Anna Berg\r\n* Email: anna@berg.se\r\n* Cell: 0170 7654321");
        Assert.Equal(("Anna Berg", "anna@berg.se", "0170 7654321"), (bulleted.Name, bulleted.Email, bulleted.CellPhone));

        // A value that starts with no word character, such as "+49", keeps its whole line.
        Assert.Equal("Phone: +49 711 123456", (await reader.ReadAndProcessedBusinessCardValues("Phone: +49 711 123456")).OfficePhone);
    }

    [Fact]
    public void CardParser_Parse_FindsEachFieldAndDoesNotTakeTheCompanyForTheName()
    {
        var card = CardParser.Parse("Acme Widgets GmbH\nJohn Smith\nSenior Engineer\njohn.smith@acme.de\n+49 711 123456\nwww.acme.de");

        Assert.Equal("john.smith@acme.de", card.Email);
        Assert.Equal("+49 711 123456", card.Phone);
        Assert.Equal("www.acme.de", card.Website);
        Assert.Equal("Acme Widgets GmbH", card.Company);
        Assert.Equal("John Smith", card.FullName);
        Assert.Equal("Senior Engineer", card.Title);

        // A keyword counts as a word in any case, not inside another word ("sa" in Sales, "ag" in Manager).
        var upper = CardParser.Parse("Jane Doe\nSales Manager\nACME INC\njane@acme.com");
        Assert.Equal("ACME INC", upper.Company);
        Assert.Equal("Sales Manager", upper.Title);
    }

    [Fact]
    public void GeneratevCardQRCode_DecodesBackToTheVCardText()
    {
        const string vCard = "BEGIN:VCARD\nVERSION:3.0\nN:Müller;Jürgen\nFN:Jürgen Müller\nEMAIL:j.mueller@acme.de\nEND:VCARD";

        using var bitmap = new BusinessCardReader().GeneratevCardQRCode(vCard);
        var source = new RGBLuminanceSource(bitmap.Bytes, bitmap.Width, bitmap.Height, RGBLuminanceSource.BitmapFormat.BGRA32);
        var result = new BarcodeReaderGeneric().Decode(source);

        Assert.Equal(BarcodeFormat.QR_CODE, result.BarcodeFormat);
        Assert.Equal(vCard, result.Text);
    }

    [Fact]
    public void GpuChecks_FindNoGpuHere_AndTheReportsSaySo()
    {
        var reader = new AIPoweredCardReader();

        Assert.False(reader.IsCudaAvailable());
        Assert.False(reader.IsVulkanAvailable());
        Assert.False(reader.IsGpusAvailable());
        Assert.Contains("No NVIDIA GPUs found on the system.", CudaDetector.GetDetailedGpuReport());
        Assert.Contains("No Vulkan-capable GPUs detected", VulkanDetector.GetDetailedVulkanReport());
    }

    [Fact]
    public async Task ReadCardData_WithoutAModel_GivesNull()
    {
        var reader = new AIPoweredCardReader();
        string missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".gguf");

        Assert.Null(await reader.ReadCardData("", "Name: John Smith", "", BackendType.CPU));
        Assert.Null(await reader.ReadCardData(missing, "Name: John Smith", "", BackendType.CPU));
    }

    // The app package as a folder: MAUI has no host here, so the test sets one (FileSystem.SetCurrent is internal).
    private sealed class FolderFileSystem(string folder) : IFileSystem
    {
        public string CacheDirectory => folder;
        public string AppDataDirectory => folder;
        public Task<Stream> OpenAppPackageFileAsync(string filename) => Task.FromResult<Stream>(File.OpenRead(Path.Combine(folder, filename)));
        public Task<bool> AppPackageFileExistsAsync(string filename) => Task.FromResult(File.Exists(Path.Combine(folder, filename)));
    }

    [Fact]
    public async Task IsTermInList_FindsCommaAndLineSeparatedTermsIgnoringCase_EvenWithATermRepeated_AndAMissingListHoldsNone()
    {
        string folder = Directory.CreateTempSubdirectory("ralbenor-").FullName;
        string list = Guid.NewGuid().ToString("N") + ".csv";
        File.WriteAllText(Path.Combine(folder, list), "Manager,Engineer\nDirector\nmanager");
        var setCurrent = typeof(FileSystem).GetMethod("SetCurrent", BindingFlags.NonPublic | BindingFlags.Static)!;
        setCurrent.Invoke(null, new object[] { new FolderFileSystem(folder) });
        try
        {
            Assert.True(await FileOperations.IsTermInList(list, "engineer"));
            Assert.True(await FileOperations.IsTermInList(list, "DIRECTOR"));
            Assert.False(await FileOperations.IsTermInList(list, "Chef"));
            Assert.False(await FileOperations.IsTermInList("missing-" + list, "Engineer"));
        }
        finally
        {
            setCurrent.Invoke(null, new object[] { null! });
            Directory.Delete(folder, true);
        }
    }
}

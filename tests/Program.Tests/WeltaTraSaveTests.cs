using System.Text;
using System.Text.RegularExpressions;
using ClosedXML.Excel;
using DocumentFormat.OpenXml.Packaging;
using PelneBex;
using QualaNor;
using SkiaSharp;
using WeltaTra;
using WeltaTra.Constants;
using WeltaTra.Models;
using WeltaTra.Services;
using WeltaTra.Utilities;
using ZalteTor;
using static Program.Tests.WeltaTraTestKit;

namespace Program.Tests;

// A document scan saved in the profile's file type, into its folder, by its naming rule; the e-mail
// destination; the scan history. The saves run the program's own code as ScanViewModel.AfterScanSuccess calls it.
[Collection("WeltaTra app")]
public class WeltaTraSaveTests(WeltaTraApp app)
{
    static WeltaTraSaveTests()
    {
        UseDebianTessdata();
    }

    // Two pages told apart by their height and their words (the OCR reads "rus+eng": the words avoid letters Cyrillic shares).
    private static List<SKBitmap> Pages() => [TextPage("Jumbling Lights", 220), TextPage("Quiz Night", 300)];

    private static SKBitmap TextPage(string text, int height)
    {
        var page = new SKBitmap(900, height);
        page.Erase(SKColors.White);
        using (var canvas = new SKCanvas(page))
        using (var font = new SKFont(SKTypeface.FromFamilyName("DejaVu Sans"), 64))
        using (var paint = new SKPaint { Color = SKColors.Black, IsAntialias = true })
            canvas.DrawText(text, 40, 130, font, paint);
        return page;
    }

    private static Profile NewProfile(string folder, FileType fileType, PageType pageType,
        DocumentDestinationType destination = DocumentDestinationType.LocalFile, FileNameType nameType = FileNameType.Numeric)
    {
        var profile = new Profile
        {
            Name = "Save test " + Guid.NewGuid().ToString("N"), ScanType = (int)ScanType.DocumentScan, Destination = (int)destination,
            FileType = (int)fileType, PageType = (int)pageType, FileNameType = (int)nameType, DateFormat = (int)DateFormatType.YYYY_MM_DD_HH_MM_SS,
        };
        DatabaseUtility.AddProfile(profile);
        var key = destination == DocumentDestinationType.Email ? OutputAttributeType.EMAIL_LOCAL_FOLDER : OutputAttributeType.LOCAL_DESTINATION_LOCAL_FOLDER;
        DatabaseUtility.SetProfileSettings(key.ToString(), folder, profile.ProfileId);
        return profile;
    }

    private static string NewFolder() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "weltatra-save-" + Guid.NewGuid().ToString("N"))).FullName;

    // The save steps of ScanViewModel.AfterScanSuccess for a document profile (no name prompts, blank-page popup off).
    private static async Task<List<string>> SaveAsTheScanDoes(Profile profile, List<SKBitmap> bitmapList, string initialScanFileName = "Doc")
    {
        FileUtility.GetDestinationSettings(profile, out string filePath, out bool zipCode, out bool destinationFlag, out bool overwriteExisting);
        filePath = string.IsNullOrWhiteSpace(filePath) ? GlobalUtility.GetRootFolderPath(string.Empty) : filePath;
        var finalFiles = new List<string>();
        if (profile.FileType is (int)FileType.PDF or (int)FileType.SearchablePDF or (int)FileType.DOC or (int)FileType.XLSX && profile.PageType == (int)PageType.MultiPage)
        {
            string scanFileName = FileUtility.GetFileName((FileType)profile.FileType, (FileNameType)profile.FileNameType, (DateFormatType)profile.DateFormat, initialScanFileName, filePath);
            if (profile.FileType == (int)FileType.SearchablePDF && await App.GetService<IImageEditingService>().CreatePDF(bitmapList, scanFileName, true) > 5)
                await FileUtility.SaveScanData(profile, scanFileName, overwriteExisting, zipCode, destinationFlag, bitmapList.Count);
            if (profile.FileType == (int)FileType.PDF && FileUtility.CreatePdfFromBitmaps(bitmapList, scanFileName))
                await FileUtility.SaveScanData(profile, scanFileName, overwriteExisting, zipCode, destinationFlag, bitmapList.Count);
            if (profile.FileType == (int)FileType.DOC && FileUtility.CreateWordFile(bitmapList, scanFileName, out string wordText))
                await FileUtility.SaveScanData(profile, scanFileName, overwriteExisting, zipCode, destinationFlag, bitmapList.Count, wordText);
            if (profile.FileType == (int)FileType.XLSX && FileUtility.CreateExcelFile(bitmapList, scanFileName, out string excelText))
                await FileUtility.SaveScanData(profile, scanFileName, overwriteExisting, zipCode, destinationFlag, bitmapList.Count, excelText);
            finalFiles.Add(scanFileName);
        }
        else
        {
            var fileNameList = new List<string>();
            foreach (var bitmapObject in bitmapList)
            {
                string scanFileName = FileUtility.GetFileName((FileType)profile.FileType, (FileNameType)profile.FileNameType, (DateFormatType)profile.DateFormat, initialScanFileName, filePath);
                while (fileNameList.Contains(Path.GetFileName(scanFileName)))
                    scanFileName = FileUtility.GetFileName((FileType)profile.FileType, (FileNameType)profile.FileNameType, (DateFormatType)profile.DateFormat, initialScanFileName, filePath);
                fileNameList.Add(Path.GetFileName(scanFileName));
                var text = new StringBuilder();
                if (await FileUtility.SaveImage(bitmapObject, (FileType)profile.FileType, 100, scanFileName, profile.PageType == (int)PageType.MultiPage, text))
                    await FileUtility.SaveScanData(profile, scanFileName, overwriteExisting, zipCode, destinationFlag, 1, text.ToString());
                finalFiles.Add(scanFileName);
            }
        }
        if (profile.Destination == (int)DocumentDestinationType.Email)
            await EmailService.Default.ShareFilesInEmailWin(finalFiles);
        return finalFiles;
    }

    // Runs the save on the app's main thread and returns what the host printed meanwhile (launcher, mail).
    private async Task<(List<string> Files, string Printed)> Save(Profile profile, string initialScanFileName = "Doc", string waitFor = null)
    {
        var printed = new StringWriter();
        var console = Console.Out;
        Console.SetOut(printed);
        try
        {
            var files = await app.Hosted.Dispatcher.DispatchAsync(() => SaveAsTheScanDoes(profile, Pages(), initialScanFileName));
            // The folder is opened by a task the save does not wait for.
            for (int i = 0; waitFor != null && i < 50 && !printed.ToString().Contains(waitFor); i++)
                await Task.Delay(100);
            return (files, printed.ToString());
        }
        finally
        {
            Console.SetOut(console);
            DatabaseUtility.DeleteProfile(profile.ProfileId);
        }
    }

    private static int[] PdfPageHeights(string path) =>
        Regex.Matches(File.ReadAllText(path, Encoding.Latin1), @"MediaBox\s*\[\s*0 0 (\d+) (\d+)\s*\]").Select(m => int.Parse(m.Groups[2].Value)).ToArray();

    [Fact]
    public async Task Save_PdfAndImageTypes_OneFileOrOnePerPage_InTheProfileFolder_AndOpensThemWhenAsked()
    {
        string folder = NewFolder();

        var pdf = NewProfile(folder, FileType.PDF, PageType.MultiPage);
        DatabaseUtility.SetProfileSettings(OutputAttributeType.LOCAL_DESTINATION_LOCAL_OPENFILEAFTERSCAN.ToString(), "True", pdf.ProfileId);
        DatabaseUtility.SetProfileSettings(OutputAttributeType.LOCAL_OPENDESTINATIONFOLDER.ToString(), "True", pdf.ProfileId);
        var (files, printed) = await Save(pdf, waitFor: "Launcher.OpenAsync: " + new Uri(folder));
        string file = Assert.Single(files);
        Assert.Equal(Path.Combine(folder, "Doc_1.pdf"), file);
        Assert.Equal(new[] { 220, 300 }, PdfPageHeights(file));
        Assert.Contains("Launcher.OpenAsync: " + new Uri(file), printed);
        Assert.Contains("Launcher.OpenAsync: " + new Uri(folder), printed);

        // One file a page: numbering goes on from the files already in the folder, whatever their type.
        (files, printed) = await Save(NewProfile(folder, FileType.PDF, PageType.SinglePage));
        Assert.Equal(new[] { Path.Combine(folder, "Doc_2.pdf"), Path.Combine(folder, "Doc_3.pdf") }, files);
        Assert.Equal(new[] { 220 }, PdfPageHeights(files[0]));
        Assert.Equal(new[] { 300 }, PdfPageHeights(files[1]));
        Assert.DoesNotContain("Launcher", printed);

        foreach (var (type, extension) in new[] { (FileType.JPG, ".jpg"), (FileType.JPEG, ".jpeg"), (FileType.BMP, ".bmp"), (FileType.TIFF, ".tiff") })
        {
            (files, _) = await Save(NewProfile(folder, type, PageType.MultiPage), "Img" + extension.TrimStart('.'));
            Assert.Equal(2, files.Count);
            for (int i = 0; i < 2; i++)
            {
                Assert.Equal(extension, Path.GetExtension(files[i]));
                // JPEG and BMP are read back with Skia: libgdiplus's libjpeg would bind to the jpeg symbols of
                // OpenCvSharp's native library once another test has loaded it, and crash.
                if (extension == ".tiff")
                {
                    using var image = System.Drawing.Image.FromFile(files[i]);
                    Assert.Equal((900, i == 0 ? 220 : 300), (image.Width, image.Height));
                }
                else
                    Assert.Equal((900, i == 0 ? 220 : 300), (SKBitmap.DecodeBounds(files[i]).Width, SKBitmap.DecodeBounds(files[i]).Height));
            }
        }
        Directory.Delete(folder, true);
    }

    [Fact, Trait("Native", "OpenCv")]
    public async Task Save_SearchablePdfWordAndExcel_HoldTheOcrWordsInPageOrder()
    {
        string folder = NewFolder();

        var (files, _) = await Save(NewProfile(folder, FileType.SearchablePDF, PageType.MultiPage));
        string text = App.GetService<IImageEditingService>().GetTextFromPDF(Assert.Single(files), out int pages);
        Assert.Equal(2, pages);
        Assert.True(text.IndexOf("Jumbling") >= 0 && text.IndexOf("Jumbling") < text.IndexOf("Quiz"), text);
        // The history keeps the words, so the Search screen finds the scan by them.
        Assert.Contains(SearchUtility.SearchScanHistory("Jumbling", SortOption.Date), h => h.FilePath == files[0]);

        (files, _) = await Save(NewProfile(folder, FileType.DOC, PageType.MultiPage));
        Assert.Equal(".docx", Path.GetExtension(Assert.Single(files)));
        using (var word = WordprocessingDocument.Open(files[0], false))
        {
            string body = word.MainDocumentPart.Document.Body.InnerText;
            Assert.True(body.IndexOf("Jumbling") >= 0 && body.IndexOf("Jumbling") < body.IndexOf("Quiz"), body);
        }
        Assert.Contains(SearchUtility.SearchScanHistory("Quiz", SortOption.Date), h => h.FilePath == files[0]);

        (files, _) = await Save(NewProfile(folder, FileType.XLSX, PageType.MultiPage));
        using (var workbook = new XLWorkbook(Assert.Single(files)))
        {
            Assert.Equal(new[] { "Page 1", "Page 2" }, workbook.Worksheets.Select(w => w.Name));
            Assert.Contains("Jumbling", workbook.Worksheet("Page 1").Cell(1, 1).GetString());
            Assert.Contains("Quiz", workbook.Worksheet("Page 2").Cell(1, 1).GetString());
        }
        Directory.Delete(folder, true);
    }

    [Fact]
    public void GetFileName_DateStampNumberingAndPlainName()
    {
        string folder = NewFolder();
        Assert.Matches(@"^Scan_\d{4}-\d\d-\d\d \d\d \d\d \d\d\.pdf$",
            Path.GetFileName(FileUtility.GetFileName(FileType.PDF, FileNameType.DATE_TIME, DateFormatType.YYYY_MM_DD_HH_MM_SS, "Scan", folder)));
        string dated = FileUtility.GetFileName(FileType.JPG, FileNameType.DATE_TIME, DateFormatType.DD_MM_YYYY, "Scan", folder);
        Assert.Equal(Path.Combine(folder, $"Scan_{DateTime.Now:dd-MM-yyyy}.jpg"), dated);
        // A taken stamp gets a number after one more separator.
        File.WriteAllText(dated, "");
        Assert.Equal(Path.Combine(folder, $"Scan_{DateTime.Now:dd-MM-yyyy}_1.jpg"),
            FileUtility.GetFileName(FileType.JPG, FileNameType.DATE_TIME, DateFormatType.DD_MM_YYYY, "Scan", folder));

        File.WriteAllText(Path.Combine(folder, "Scan_7.tiff"), "");
        Assert.Equal(Path.Combine(folder, "Scan_8.xlsx"), FileUtility.GetFileName(FileType.XLSX, FileNameType.Numeric, DateFormatType.MM_DD_YYYY, "Scan", folder));
        Assert.Equal(Path.Combine(folder, "Scan.docx"), FileUtility.GetFileName(FileType.DOC, FileNameType.None, DateFormatType.MM_DD_YYYY, "Scan", folder));
        Directory.Delete(folder, true);
    }

    [Fact]
    public async Task Save_ICloudDestination_CopiesTheFileIntoTheAppsFolderOfICloudDrive()
    {
        // iCloud Drive is the folder under the user's folder that the iCloud client keeps in step.
        string drive = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "iCloudDrive");
        bool existed = Directory.Exists(drive);
        Directory.CreateDirectory(drive);
        string folder = NewFolder();
        try
        {
            var (files, _) = await Save(NewProfile(folder, FileType.PDF, PageType.MultiPage, DocumentDestinationType.ICloud), "Cloud");
            string copy = Path.Combine(drive, ICloudDriveConstants.ICLOUD_SERVICE_ICLOUD_PATH, Path.GetFileName(Assert.Single(files)));
            await Until(() => File.Exists(copy));
            Assert.Equal(File.ReadAllBytes(files[0]), File.ReadAllBytes(copy));
            File.Delete(copy);
        }
        finally
        {
            if (!existed)
                Directory.Delete(drive, true);
            Directory.Delete(folder, true);
        }
    }

    [Fact]
    public async Task Save_EmailDestination_ComposesAMailWithTheFiles_AndAFolderGoesAsAZip()
    {
        string folder = NewFolder();

        var (files, printed) = await Save(NewProfile(folder, FileType.JPG, PageType.SinglePage, DocumentDestinationType.Email), "Mail");
        Assert.Equal(new[] { Path.Combine(folder, "Mail_1.jpg"), Path.Combine(folder, "Mail_2.jpg") }, files);
        Assert.Contains("Email.ComposeAsync:", printed);
        Assert.Contains("  Attachment: " + files[0], printed);
        Assert.Contains("  Attachment: " + files[1], printed);

        var console = Console.Out;
        var mail = new StringWriter();
        Console.SetOut(mail);
        try { await EmailService.Default.ShareFolderInEmailWin(folder); }
        finally { Console.SetOut(console); }
        string zip = Path.Combine(Path.GetTempPath(), Path.GetFileName(folder) + ".zip");
        Assert.Contains("  Attachment: " + zip, mail.ToString());
        using (var archive = System.IO.Compression.ZipFile.OpenRead(zip))
            Assert.Equal(new[] { "Mail_1.jpg", "Mail_2.jpg" }, archive.Entries.Select(e => e.FullName).Order());
        File.Delete(zip);
        Directory.Delete(folder, true);
    }

    [Fact]
    public async Task Save_PutsTheScanInTheHistory_FoundByTheSearchScreensSearches()
    {
        string folder = NewFolder();
        string name = "Hist" + Guid.NewGuid().ToString("N")[..8];

        var (files, _) = await Save(NewProfile(folder, FileType.PDF, PageType.MultiPage), name);

        // The Search screen's searches: all dates, and the last 30 days (which reads the creation date).
        var found = Assert.Single(SearchUtility.SearchScanHistory(name, SortOption.Date), h => h.FilePath == files[0]);
        Assert.Equal(2, found.Pages);
        Assert.InRange(found.CreationDate, DateTime.Now.AddMinutes(-5), DateTime.Now);
        Assert.Single(SearchUtility.SearchScanHistoryByDateRange(name, 30), h => h.FilePath == files[0]);
        Directory.Delete(folder, true);
    }
}

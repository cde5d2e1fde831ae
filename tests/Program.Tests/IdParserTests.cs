using System.Globalization;
using System.Runtime.InteropServices;
using IdParser.Core;
using PridaLio.Aamva;
using SkiaSharp;
using ZenmeRen;
using ZXing;
using ZXing.Common;

namespace Program.Tests;

public class IdParserTests
{
    // AAMVA file: compliance indicator, "ANSI ", issuer number, version, jurisdiction version, one subfile
    // designator (type, offset, length), then the subfile, its elements one a line, ended by CR.
    private static string Aamva(string iin, string type, params string[] elements)
    {
        string subfile = type + string.Join("\n", elements) + "\r";
        string header = "@\n\u001e\rANSI " + iin + "080001" + type;
        return header + (header.Length + 8).ToString("0000") + subfile.Length.ToString("0000") + subfile;
    }

    private static readonly string[] UsLicenseElements =
    [
        "DAQD1234567", "DCSDOE", "DACJOHN", "DADQUINCY", "DAADOE,JOHN,QUINCY", "DBD01152020", "DBB06151990",
        "DBA06152028", "DBC1", "DAYBRO", "DAU070 IN", "DAW180", "DAZBLK", "DAG123 MAIN ST", "DAHAPT 4",
        "DAISACRAMENTO", "DAJCA", "DAK958140000  ", "DCF0123456789ABCD", "DCGUSA", "DCAC", "DCBB", "DCDNONE"
    ];

    private static readonly string UsLicense = Aamva("636014", "DL", UsLicenseElements);

    /// <summary>A card with the PDF417 code of the text on it.</summary>
    private static SKBitmap Pdf417Card(string text)
    {
        var writer = new BarcodeWriterPixelData
        {
            Format = BarcodeFormat.PDF_417,
            Options = new EncodingOptions { Width = 900, Height = 300, Margin = 10 }
        };
        var pixels = writer.Write(text);
        using var code = new SKBitmap(new SKImageInfo(pixels.Width, pixels.Height, SKColorType.Bgra8888, SKAlphaType.Premul));
        Marshal.Copy(pixels.Pixels, 0, code.GetPixels(), pixels.Pixels.Length);
        var card = new SKBitmap(1200, 760);
        using (var canvas = new SKCanvas(card))
        {
            canvas.Clear(new SKColor(230, 236, 245));
            canvas.DrawBitmap(code, new SKPoint(120, 380));
        }
        return card;
    }

    [Fact]
    public void ReadPdf417DriversLicenseBarcode_ReadsEveryFieldTheAppUses()
    {
        using var card = Pdf417Card(UsLicense);

        DriversLicense license = IDCardReader.ReadPdf417DriversLicenseBarcode(card);

        Assert.NotNull(license);
        Assert.Equal("0123456789ABCD", license.DocumentDiscriminator.RawValue);
        Assert.Equal("JOHN", license.FirstName.RawValue);
        Assert.Equal("DOE", license.LastName.RawValue);
        Assert.Equal(new DateTime(1990, 6, 15), license.DateOfBirth.Value);
        Assert.Equal("123 MAIN ST", license.StreetLine1.RawValue);
        Assert.Equal("APT 4", license.StreetLine2.RawValue);
        Assert.Equal("CA", license.JurisdictionCode.RawValue);
        Assert.Equal("958140000", license.PostalCode.Value);
        Assert.Equal("D1234567", license.IdNumber.Value);
        Assert.Equal(new DateTime(2028, 6, 15), license.ExpirationDate.Value);
        Assert.Equal(IdParser.Core.Sex.Male, license.Sex.Value.Value);
        Assert.Equal("070 IN", license.Height.RawValue);
        Assert.Equal("180", license.Weight.RawValue);
        Assert.Equal("BRO", license.EyeColor.RawValue);
        Assert.Equal("C", license.VehicleClass.RawValue);
        Assert.Equal("NONE", license.EndorsementCodes.RawValue);
        Assert.Equal("B", license.RestrictionCodes.RawValue);
        Assert.Equal(new DateTime(2020, 1, 15), license.IssueDate.Value);
        Assert.Equal("SACRAMENTO", license.City.RawValue);
        Assert.Equal("BLK", license.HairColor.RawValue);

        // A licence of AAMVA version 2 or later names its holder in DCS and DAC only, with no DAA.
        using var newer = Pdf417Card(Aamva("636014", "DL", UsLicenseElements.Where(e => !e.StartsWith("DAA")).ToArray()));
        DriversLicense newerLicense = IDCardReader.ReadPdf417DriversLicenseBarcode(newer);
        Assert.Equal("DOE", newerLicense?.LastName.RawValue);
        Assert.Equal("JOHN", newerLicense?.FirstName.RawValue);
    }

    [Fact]
    public void ReadDriverLicenseCard_CanadianDatesYearFirst_IdCardIsNull_BadHeaderThrows()
    {
        var license = IDCardReader.ReadDriverLicenseCard(Aamva("636012", "DL",
            "DAQT1234-56789-01234", "DCSTREMBLAY", "DACMARIE", "DBB19850320", "DBA20300320", "DBC2", "DCGCAN"));

        Assert.Equal("TREMBLAY", license.LastName.RawValue);
        Assert.Equal(new DateTime(1985, 3, 20), license.DateOfBirth.Value);
        Assert.Equal(new DateTime(2030, 3, 20), license.ExpirationDate.Value);
        Assert.Equal(IdParser.Core.Sex.Female, license.Sex.Value);

        Assert.Null(IDCardReader.ReadDriverLicenseCard(Aamva("636014", "ID", "DAQX1", "DCSDOE", "DCGUSA")));
        Assert.Throws<ArgumentException>(() => IDCardReader.ReadDriverLicenseCard(UsLicense.Substring(4)));
    }

    [Fact]
    public void AamvaParser_UsSample_NamesDatesZipHeightIssuerAndRules()
    {
        DateTime today = DateTime.Today;
        string Us(DateTime d) => d.ToString("MMddyyyy", CultureInfo.InvariantCulture);
        AamvaResult result = AamvaParser.Parse(Aamva("636014", "DL",
            "DAQD1234567", "DCSDOE", "DACJOHN", "DADQUINCY", "DCUJR", "DBB" + Us(today.AddYears(-20)),
            "DBA" + Us(today.AddDays(-1)), "DBD" + Us(new DateTime(2020, 1, 15)), "DAU070 IN", "DAK958140000  ",
            "DCGUSA", "DDAF", "DDK1", "DCAC"));

        Assert.Empty(result.ParseErrors);
        Assert.Equal("California", result.IssuerName);
        Assert.Equal(("JOHN", "QUINCY", "DOE", "JR"), (result.FirstName, result.MiddleName, result.LastName, result.NameSuffix));
        Assert.Equal("2020-01-15", result.IssueDate);
        Assert.Equal(today.AddYears(-20).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), result.DateOfBirth);
        Assert.Equal(20, result.Age);
        Assert.False(result.IsUnder18);
        Assert.True(result.IsUnder21);
        Assert.True(result.IsExpired);
        Assert.Equal("95814-0000", result.AddressZip);
        Assert.Equal("070 IN", result.Height);
        Assert.Equal("USA", result.Country);
        Assert.True(result.IsRealId);
        Assert.True(result.OrganDonor);
        Assert.Equal("C", result.VehicleClass);
        Assert.True(result.Valid);
    }

    [Fact]
    public void AamvaParser_CanadianSample_YearFirstDatesAndCombinedName()
    {
        AamvaResult result = AamvaParser.Parse(Aamva("604428", "DL",
            "DAQT1234", "DAATREMBLAY,MARIE,JOSEE", "DBB19850320", "DBA20300320", "DCGCAN", "DDAN"));

        Assert.Equal("Quebec", result.IssuerName);
        Assert.Equal("TREMBLAY", result.LastName);
        Assert.Equal("MARIE", result.FirstName);
        Assert.Equal("JOSEE", result.MiddleName);
        Assert.Equal("1985-03-20", result.DateOfBirth);
        Assert.Equal("2030-03-20", result.ExpirationDate);
        Assert.False(result.IsExpired);
        Assert.False(result.IsRealId);
    }

    [Fact]
    public void IinRegistry_MapsAamvaIssuerNumbers()
    {
        Assert.Equal("California", IinRegistry.GetIssuerName("636014"));
        Assert.Equal("Texas", IinRegistry.GetIssuerName("636015"));
        Assert.Equal("New York", IinRegistry.GetIssuerName("636001"));
        Assert.Equal("Ontario", IinRegistry.GetIssuerName("636012"));
        Assert.Equal("Alberta", IinRegistry.GetIssuerName("604432"));
        Assert.Null(IinRegistry.GetIssuerName("636014 "));
        Assert.Null(IinRegistry.GetIssuerName(null));
    }
}

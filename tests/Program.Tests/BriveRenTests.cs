using BriveRen;

namespace Program.Tests;

// The licence stand-in refuses everything, so each job is seen through what it did or left alone.
public class BriveRenTests : IDisposable
{
    private readonly string _folder = Directory.CreateTempSubdirectory("briveren-").FullName;

    private string File(string name, string text = null)
    {
        string path = Path.Combine(_folder, name);
        if (text != null) System.IO.File.WriteAllText(path, text);
        return path;
    }

    [Fact]
    public void ValidateLicense_StoredCodeIsRefusedAndKept()
    {
        string path = File("biz.lic", "STORED-CODE");

        Assert.False(LicenseComponent.ValidateLicense(path, LicenseType.BizCard, null, true));
        Assert.False(LicenseComponent.ValidateLicense(path, LicenseType.BizCard, null, false));
        Assert.False(LicenseComponent.IsBizCardReader);
        Assert.Equal("STORED-CODE", LicenseComponent.ReadSerialKeyFromFile(path));
    }

    [Fact]
    public void ValidateLicense_SerialIsTriedOnBothServersAndRefused()
    {
        string path = File("biz.lic", "OLD-SERIAL");
        LicenseComponent.licensingServerUrl = "unset";

        Assert.False(LicenseComponent.ValidateLicense(path, LicenseType.BizCard, "NEW-SERIAL", false));
        Assert.Equal("http://licensing-dev.example/Service.asmx", LicenseComponent.licensingServerUrl);
        Assert.Equal("OLD-SERIAL", LicenseComponent.ReadSerialKeyFromFile(path));
    }

    [Fact]
    public void ValidateLicense_EmptySerialAndMissingFile_RefusedBeforeAnyServer()
    {
        string path = File("missing.lic");
        LicenseComponent.licensingServerUrl = "unset";

        Assert.False(LicenseComponent.ValidateLicense(path, LicenseType.ID, "", false));
        Assert.Equal("unset", LicenseComponent.licensingServerUrl);
        Assert.Equal(string.Empty, LicenseComponent.ReadSerialKeyFromFile(path));
    }

    [Fact]
    public void RegisterAndIdKeyCheck_AreRefusedAndSaveNothing()
    {
        string path = File("id.lic");

        Assert.False(LicenseComponent.RegisterLicenseManually(path, LicenseType.Business, "MANUAL-CODE", false));
        Assert.False(LicenseComponent.ValidateIDLicenceKey(path, "MANUAL-CODE", "127.0.0.1", LicenseComponent.ValidateHardware()));
        Assert.False(System.IO.File.Exists(path));
    }

    // Each path gets its own licence: resetting the ID file after a business-card check removes the ID file alone.
    [Fact]
    public void ResetLicense_RemovesTheStoredFileOfThatPathOnly()
    {
        string biz = File("biz.lic", "BIZ"), id = File("id.lic", "ID");
        LicenseComponent.ValidateLicense(biz, LicenseType.BizCard, null, false);

        Assert.True(LicenseComponent.ResetLicense(false, id, LicenseType.DriverLicense));
        Assert.False(System.IO.File.Exists(id));
        Assert.True(System.IO.File.Exists(biz));
        Assert.False(LicenseComponent.ResetLicense(false, id, LicenseType.DriverLicense));
    }

    [Fact]
    public void MachineCode_IsStable()
    {
        string code = LicenseComponent.ValidateHardware();

        Assert.False(string.IsNullOrEmpty(code));
        Assert.Equal(code, LicenseComponent.ValidateHardware());
    }

    [Fact]
    public void EncryptString_DecryptUndoesEncrypt_AndBadTextGivesEmpty()
    {
        string encrypted = LicenseComponent.EncryptString("ABCDE12345XY", encrypt: true);

        Assert.NotEqual("ABCDE12345XY", encrypted);
        Assert.Equal("ABCDE12345XY", LicenseComponent.EncryptString(encrypted, encrypt: false));
        Assert.Equal(string.Empty, LicenseComponent.EncryptString("not base64!", encrypt: false));
    }

    public void Dispose() => Directory.Delete(_folder, true);
}

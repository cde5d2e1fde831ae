// Stand-in for LogicNP.CryptoLicensing (licence server and signed-licence validator): it reaches no server, refuses every activation and validates no licence code.
using System.Security.Cryptography;
using System.Text;

namespace LogicNP.CryptoLicensing;

public enum LicenseStatus
{
    OK,
    // Any code this stand-in can't verify: it holds no validator, so every code.
    Invalid,
    DeactivationNeeded,
    NoActivationsAvailable,
    Revoked,
}

public enum SerialValidationResult
{
    OK,
    ServerError,
    ReactivationNeeded,
}

public enum LicenseStorageMode
{
    Registry,
    LocalFile,
}

public class CryptoLicense : IDisposable
{
    public string ValidationKey { get; set; }

    public string LicenseServiceURL { get; set; }

    public string FileStoragePath { get; set; }

    // There is no registry here: registry storage is a file in the user's local data folder.
    public string RegistryStoragePath { get; set; } = Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CryptoLicensing", "registry.lic");

    public LicenseStorageMode StorageMode { get; set; }

    public string LicenseCode { get; set; } = string.Empty;

    // Checking a code's signature needs the maker's validator, which this stand-in doesn't have.
    public LicenseStatus Status => LicenseStatus.Invalid;

    // Activation counts and features come from a validated licence; none validates here.
    public bool ActivationsAreFloating => false;

    public int MaxActivations => 0;

    public string MachineCodeAsString => GetLocalMachineCodeAsString();

    private string StoragePath => StorageMode == LicenseStorageMode.Registry ? RegistryStoragePath : FileStoragePath;

    public bool Load()
    {
        if (string.IsNullOrEmpty(StoragePath) || !File.Exists(StoragePath))
        {
            return false;
        }

        LicenseCode = File.ReadAllText(StoragePath).Trim();
        return true;
    }

    public void Save()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(StoragePath)));
        File.WriteAllText(StoragePath, LicenseCode);
    }

    public bool Remove()
    {
        if (string.IsNullOrEmpty(StoragePath) || !File.Exists(StoragePath))
        {
            return false;
        }

        File.Delete(StoragePath);
        return true;
    }

    // No server is reached: nothing is deactivated, updated or activated, and no deactivation record is kept.
    public void Deactivate()
    {
    }

    public void DeleteDeactivationRecord()
    {
    }

    public void UpdateLicense(string data)
    {
    }

    public SerialValidationResult GetLicenseFromSerial(string serial) => SerialValidationResult.ServerError;

    public SerialValidationResult GetLicenseFromSerial(string serial, string userData) => SerialValidationResult.ServerError;

    public int GetCurrentActivationCount() => 0;

    public Exception GetStatusException(LicenseStatus status) => new InvalidOperationException("Licence status: " + status);

    public bool IsFeaturePresentEx(int feature) => false;

    // Stable for this machine: a hash of its machine id (its host name where it has none).
    public string GetLocalMachineCodeAsString()
    {
        string id = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
        return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(id)), 0, 10);
    }

    public void Dispose()
    {
    }
}

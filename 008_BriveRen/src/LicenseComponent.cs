/*
 * Checks, activates, stores and resets a CryptoLicense kept either in the registry or in a local
 * file, and publishes the outcome through static flags and properties. ValidateLicense loads a
 * cached instance through CreateLicense; an OK license may be refreshed online and then sets the
 * permission flags, while a non-OK file license goes to ValidateSerial for online activation with
 * a serial number and the description from GetMachineInfo. ValidateSerial tries two servers in
 * turn through SetServer and SetServerUrl, and the chosen server and URL stay in static fields
 * that later CreateLicense and ValidateLicense calls read. Most methods log exceptions through
 * LogHandler and return false or an empty value instead of throwing. EncryptString adds
 * machine-bound AES encryption keyed from ValidateHardware.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;
using LogicNP.CryptoLicensing;
using System.Reflection;
using System.Security.Cryptography;
using LanreviaLogHandler;

namespace BriveRen;

/// <summary>
/// Every member is static, so the cached licenses, flags and server choice are shared by all
/// callers in the process.
/// </summary>
public class LicenseComponent
{
    #region Fields

    /// <summary>
    /// Starts at NonConnect, the enum default, until ValidateSerial's loop sets it; ValidateLicense
    /// refreshes an OK license online only when it holds another value.
    /// </summary>
    private static Servers _server;
    /// <summary>
    /// Feature number passed to IsFeaturePresentEx; ValidateSerial accepts a serial only when the
    /// activated license has this feature.
    /// </summary>
    private const int BIZ_CARD_READER = 13;

    /// <summary>
    /// One cached instance per storage mode, filled and reused by CreateLicense and cleared by
    /// ResetLicense.
    /// </summary>
    private static CryptoLicense RegistryLicense = null;
    private static CryptoLicense FileLicense = null;
    public static Dictionary<String, string> dicConfigSettings = new Dictionary<String, string>();

    /// <summary>
    /// Rewritten by SetLicensePermissions; ValidateSerial sets it as soon as the server answers OK,
    /// before its status check decides the result.
    /// </summary>
    public static bool IsBizCardReader = false;
    public static bool IsFloatingLicense = false;
    /// <summary>
    /// Copied into each new instance by CreateLicense; once SetServerUrl replaces it, the
    /// replacement holds for every later instance.
    /// </summary>
    public static string licensingServerUrl = "http://www.licensing.example/Licensing/service.asmx";

    #endregion

    #region Properties

    /// <summary>
    /// Set only on ValidateLicense's OK path; the serial activation path leaves LicenseCode and
    /// MachineCode as they were.
    /// </summary>
    public static string LicenseCode
    {
        get;
        set;
    }

    public static string MachineCode { get; set; }

    #endregion Properties

    #region Methods

    public static bool ValidateLicense(string strSerialKeyFilePath, LicenseType licenseType, string defSerialNumber = null, bool registry = false)
    {
        try
        {
            bool blnLicense = false;
            CryptoLicense license = CreateLicense(registry, strSerialKeyFilePath);

            var licenseStatus = license.Status;
            // An OK license is accepted as loaded; a non-OK license goes to online activation only
            // in file mode, so a non-OK registry license returns false.
            if (licenseStatus == LicenseStatus.OK)
            {
                // When ValidateSerial's loop has moved on to the second server, _server is
                // ConnectDevelopment, so later checks also refresh an OK license online and reject
                // it if the refreshed status is no longer OK.
                if (_server != Servers.NonConnect)
                {
                    license.UpdateLicense(string.Empty);
                    licenseStatus = license.Status;
                    if (licenseStatus != LicenseStatus.OK)
                    {
                        return false;
                    }
                }

                IsFloatingLicense = license.ActivationsAreFloating;
                
                SetLicensePermissions(license);
                MachineCode = license.MachineCodeAsString;
                LicenseCode = license.LicenseCode.ToString();
                blnLicense = true;
            }
            else if (!registry)
            {
                var blnDeactivated = false;

                // A license awaiting deactivation makes ValidateSerial's first request send the
                // serial alone, without machine details.
                if (licenseStatus == LicenseStatus.DeactivationNeeded)
                {
                    blnDeactivated = true;
                }
                
                // A null or empty defSerialNumber makes ValidateSerial return false without
                // contacting any server.
                var blnSerialValid = ValidateSerial(license, blnDeactivated, defSerialNumber);

                // Read before the non-floating instance is disposed below.
                IsFloatingLicense = license.ActivationsAreFloating;

                if (!IsFloatingLicense)
                {
                    license.Dispose();
                }

                if (blnSerialValid)
                {
                    SetLicensePermissions(license);
                    blnLicense = true;
                }
            }

            return blnLicense;
        }
        catch (Exception ex)
        {
            // Any exception is logged and counted as an invalid license.
            LogHandler.LogError(ex);
        }

        return false;
    }

    private static bool ValidateSerial(CryptoLicense license, bool blnDeactivated, string strDefSerialNumber)
    {
        try
        {
            string strSerialNumber = string.Empty;

            if (string.IsNullOrEmpty(strDefSerialNumber))
            {
                return false;
            }

            strSerialNumber = strDefSerialNumber;

            SerialValidationResult result = SerialValidationResult.ServerError;

            // The record is removed before any request, while blnDeactivated still reflects the
            // status the caller saw at load time.
            license.DeleteDeactivationRecord();

            var machineInfo = GetMachineInfo();

            // A longer value is cut to its first 499 characters: 620 characters become 499, while
            // exactly 500 stay as they are.
            if (machineInfo.Length > 500)
            {
                machineInfo = machineInfo.Substring(0, 499);
            }

            // Option 0 then 1 maps onto the Servers values; the loop stops at the first OK,
            // leaving _server and licensingServerUrl on the server that answered, or on the second
            // after two failures.
            for (int option = 0; option < 2; option++)
            {
                SetServer(option);
                SetServerUrl();

                // Needed because CreateLicense copied the older static URL into this instance when
                // it built it.
                license.LicenseServiceURL = licensingServerUrl;

                if (!blnDeactivated)
                {
                    result = license.GetLicenseFromSerial(strSerialNumber, machineInfo);
                }
                else
                {
                    result = license.GetLicenseFromSerial(strSerialNumber);
                }

                // Whatever blnDeactivated was, a license left needing deactivation has its record
                // dropped and the request repeated once with the machine details.
                if (license.Status == LicenseStatus.DeactivationNeeded)
                {
                    license.DeleteDeactivationRecord();
                    result = license.GetLicenseFromSerial(strSerialNumber, machineInfo);
                }

                if (result == SerialValidationResult.OK)
                {
                    break;
                }
            }

            // Inside this block only a license with feature 13 whose status is OK returns true;
            // every other path ends in false, as does a loop that never got OK.
            if (result == SerialValidationResult.OK)
            {
                var code = license.LicenseCode;
                var noOfActivations = license.MaxActivations;
                var blnBizCardLicense = IsBizCardLicense(license);

                // Runs before the status check, so IsBizCardReader can be true even when this
                // method returns false.
                SetLicensePermissions(license);

                if (blnBizCardLicense)
                {
                    var licenseStatus = license.Status;
                    var iNoCount = license.GetCurrentActivationCount();

                    if (licenseStatus == LicenseStatus.OK)
                    {
                        // The serial is then kept beside the assembly for fixed activations, or at
                        // the license's FileStoragePath for floating ones.
                        license.Save();

                        if (!license.ActivationsAreFloating)
                        {
                            WriteSerialKey(strSerialNumber);
                        }
                        else
                        {
                            WriteSerialKeyToFile(strSerialNumber, license.FileStoragePath);
                        }

                        if (blnBizCardLicense && result == SerialValidationResult.OK)
                        {
                            return true;
                        }
                    }

                    if (licenseStatus == LicenseStatus.NoActivationsAvailable)
                    {
                        var statusError = license.GetStatusException(LicenseStatus.Revoked);

                        if (statusError != null)
                        {
                            return false;
                        }

                        return false;
                    }

                    return false;
                }

                if (result == SerialValidationResult.ReactivationNeeded)
                {
                    return false;
                }
                else
                {
                    var statusError = license.GetStatusException(LicenseStatus.Revoked);

                    if (statusError != null)
                    {
                        return false;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }

        return false;
    }


    public static void SetServer(int serverChoice)
    {
        // Choices other than 0 and 1 leave _server unchanged; the URL changes only when
        // SetServerUrl is called afterwards.
        switch (serverChoice)
        {
            case (int)Servers.NonConnect:
                _server = Servers.NonConnect;
                break;

            case (int)Servers.ConnectDevelopment:
                _server = Servers.ConnectDevelopment;
                break;
        }
    }

    public static void SetServerUrl()
    {
        // Only the static URL follows _server; instances already created keep their own
        // LicenseServiceURL until it is set on them.
        switch (_server)
        {
            case Servers.NonConnect:
                licensingServerUrl = WeltaTraLicenseConstants.AS_ATHENA_BASIC_LICENSE_SERVICE_URL;
                break;

            case Servers.ConnectDevelopment:
                licensingServerUrl = "http://licensing-dev.example/Service.asmx";
                break;
        }
    }

    // Machine info
    public static string GetMachineInfo()
    {
        // Falls back from the machine name to the DNS host name, then the COMPUTERNAME variable,
        // then Unknown; all three are read first, so a throwing DNS lookup makes the whole result
        // empty. A machine named PC01 gives PC01, a comma, then the interface list.
        try
        {
            string machineName = Environment.MachineName;
            string hostName = Dns.GetHostName();
            string computerName = Environment.GetEnvironmentVariable("COMPUTERNAME");

            if (string.IsNullOrEmpty(machineName))
            {
                machineName = hostName;

                if (string.IsNullOrEmpty(machineName))
                {
                    machineName = computerName;

                    if (string.IsNullOrEmpty(machineName))
                    {
                        machineName = "Unknown";
                    }
                }
            }

            return machineName + "," + ShowNetworkInterfaces();
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }

        return string.Empty;
    }

    /// <summary>
    /// Host name, domain name, then per adapter its description, type and MAC, all comma-separated;
    /// BitConverter writes the MAC as dash-separated hex pairs like 00-1A-2B-3C-4D-5E, and an
    /// adapter without an address gives an empty field.
    /// </summary>
    public static string ShowNetworkInterfaces()
    {
        StringBuilder strMac = new StringBuilder();

        try
        {
            IPGlobalProperties computerProperties = IPGlobalProperties.GetIPGlobalProperties();

            strMac.Append($"{computerProperties.HostName},{computerProperties.DomainName},");

            NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();

            // Returns before the final trim, so the text keeps its trailing comma, such as
            // host,domain,.
            if (nics == null || nics.Length < 1)
            {
                return strMac.ToString();
            }

            foreach (NetworkInterface adapter in nics)
            {
                var strDescription = adapter.Description;
                var strNICType = adapter.NetworkInterfaceType.ToString();
                var strMAC = BitConverter.ToString(adapter.GetPhysicalAddress().GetAddressBytes());

                strMac.Append($"{strDescription},{strNICType},{strMAC},");
            }
        }
        catch (Exception ex)
        {
            // The text gathered before the exception is still returned, trimmed.
            LogHandler.LogError(ex);
        }

        // TrimEnd drops every trailing comma, so an empty last field such as a blank MAC
        // disappears with it.
        return strMac.ToString().TrimEnd(',');
    }

    /// <summary>
    /// Each storage mode keeps one cached instance. Only the first call sets the key, the URL and
    /// the path and then loads. Later calls return the cached object, ignoring the current URL; file
    /// storage builds a new one for another path. Asking for file storage drops the registry
    /// instance. On an exception, a new, unconfigured license is returned.
    /// </summary>
    private static CryptoLicense CreateLicense(bool registry, string strSerialKeyFilePath)
    {
        try
        {
            if (registry)
            {
                if (RegistryLicense == null)
                {
                    RegistryLicense = new CryptoLicense();
                }
                else
                {
                    return RegistryLicense;
                }

                RegistryLicense.ValidationKey = WeltaTraLicenseConstants.VALIDATION_KEY;
                RegistryLicense.LicenseServiceURL = licensingServerUrl;
                RegistryLicense.StorageMode = LicenseStorageMode.Registry;
                RegistryLicense.Load();
                return RegistryLicense;
            }
            else
            {
                RegistryLicense = null;

                // Only one file instance is cached, so alternating between two paths reloads from
                // disk at every switch.
                if (FileLicense == null || FileLicense.FileStoragePath != strSerialKeyFilePath)
                {
                    FileLicense = new CryptoLicense();
                }
                else
                {
                    return FileLicense;
                }

                FileLicense.ValidationKey = WeltaTraLicenseConstants.VALIDATION_KEY;
                FileLicense.LicenseServiceURL = licensingServerUrl;
                FileLicense.FileStoragePath = strSerialKeyFilePath;
                FileLicense.StorageMode = LicenseStorageMode.LocalFile;
                FileLicense.Load();
                return FileLicense;
            }
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }


        // This fallback is not cached, so the next call tries to build and load again.
        return new CryptoLicense();
    }

    /// <summary>
    /// The biz-card flag is the only permission set, overwritten from the given license on each
    /// call.
    /// </summary>
    private static void SetLicensePermissions(CryptoLicense license)
    {
        SetBizCard(license);
    }

    
    private static void SetBizCard(CryptoLicense license)
    {
        IsBizCardReader = IsBizCardLicense(license);
    }

    public static bool IsBizCardLicense(CryptoLicense license)
    {
        try
        {
            // An exception from the feature check is logged and treated as the feature being
            // absent.
            return license.IsFeaturePresentEx(BIZ_CARD_READER);
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }

        return false;
    }


    public static void WriteSerialKey(string strSerialKey)
    {
        try
        {
            // The file sits in the executing assembly's folder and ends up holding the serial
            // alone, with no line ending, replacing any earlier file.
            string sPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "DoNotDelete.txt");

            if (File.Exists(sPath))
            {
                File.Delete(sPath);
            }

            using (StreamWriter sw = new StreamWriter(sPath))
            {
                sw.Write(strSerialKey);
            }
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }
    }

    public static void WriteSerialKeyToFile(string strSerialKey, string strSerialKeyFilePath)
    {
        try
        {
            // Replaces any file at the path with the serial alone; failures such as a missing
            // folder are logged, not thrown.
            if (File.Exists(strSerialKeyFilePath))
            {
                File.Delete(strSerialKeyFilePath);
            }

            using (StreamWriter locFile = new StreamWriter(strSerialKeyFilePath))
            {
                locFile.Write(strSerialKey);
                locFile.Close();
            }
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }
    }

    public static string ReadSerialKeyFromFile(string strSerialKeyFilePath)
    {
        string strSerialKey = string.Empty;

        try
        {
            if (File.Exists(strSerialKeyFilePath))
            {
                using (StreamReader locFile = new StreamReader(strSerialKeyFilePath))
                {
                    // Only the first line is read; a missing file gives an empty string, but an
                    // existing empty file gives null from ReadLine.
                    strSerialKey = locFile.ReadLine();
                    locFile.Close();
                }
            }
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }

        return strSerialKey;
    }

    public static bool ResetLicense(bool registry, string strSerialKeyFilePath, LicenseType licenseType)
    {
        try
        {
            CryptoLicense license = CreateLicense(registry, strSerialKeyFilePath);

            if (registry)
            {
                var strPath = license.RegistryStoragePath;
            }
            else
            {
                var strPath = license.FileStoragePath;
            }

            // Remove's result is what the method returns; Deactivate and DeleteDeactivationRecord
            // run regardless, and an exception in any of them returns false before the cache is
            // cleared.
            var blnRemove = license.Remove();

            license.Deactivate();

            license.DeleteDeactivationRecord();

            license.Dispose();
            license = null;

            // Clearing the cache makes the next CreateLicense build and load a fresh instance for
            // this storage mode.
            if (registry)
            {
                RegistryLicense = null;
            }
            else
            {
                FileLicense = null;
            }

            return blnRemove;
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }

        return false;
    }

    public static void DeleteSerialKeyFile(string strSerialKeyFilePath)
    {
        try
        {
            if (File.Exists(strSerialKeyFilePath))
            {
                File.Delete(strSerialKeyFilePath);
            }
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }
    }

    public static bool RegisterLicenseManually(string keyFilePath, LicenseType licenseType, string registrationKey, bool checkOnly)
    {
        try
        {
            CryptoLicense license = CreateLicense(false, keyFilePath);
            // Always file storage; the key is set on the cached instance, so it stays there even
            // when the status check fails, and later CreateLicense calls for this path return it.
            license.LicenseCode = registrationKey;

            if (license.Status == LicenseStatus.OK)
            {
                // Only an OK key is saved and updates the permission flags.
                license.Save();
                SetLicensePermissions(license);

                return true;
            }
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }

        return false;
    }

    public static string ValidateHardware()
    {
        // Reads the local machine code through a new instance, separate from the cached ones;
        // EncryptString hashes this value into its AES key.
        return new CryptoLicense().GetLocalMachineCodeAsString();
    }

    /// <summary>
    /// Accepts the key only when it validates as the licence code stored at the path and was issued
    /// for machineCode.
    /// </summary>
    public static bool ValidateIDLicenceKey(string strSerialKeyFilePath, string licenseKey, string machineIp, string machineCode)
    {
        try
        {
            CryptoLicense license = CreateLicense(false, strSerialKeyFilePath);
            // Assigns the key to the cached file license for the path, replacing any code loaded
            // there for later callers.
            license.LicenseCode = licenseKey;

            return license.Status == LicenseStatus.OK && license.MachineCodeAsString == machineCode;
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }

        return false;
    }

    /// <summary>
    /// AES with a key made from this machine's code; the random IV leads the Base64 text. With
    /// encrypt false, undoes encrypt true. A text that doesn't decrypt gives an empty string.
    /// </summary>
    public static string EncryptString(string text, bool encrypt)
    {
        try
        {
            using Aes aes = Aes.Create();
            // SHA-256 yields 32 bytes, so this is AES-256; another machine code gives another key,
            // so text encrypted on one machine fails to decrypt on another.
            aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(ValidateHardware()));

            if (encrypt)
            {
                // Layout is the 16-byte IV, then the CBC ciphertext with PKCS7 padding: hello is 5
                // bytes, padded to 16, so 32 bytes in all and 44 Base64 characters.
                return Convert.ToBase64String([.. aes.IV, .. aes.EncryptCbc(Encoding.UTF8.GetBytes(text), aes.IV)]);
            }

            byte[] data = Convert.FromBase64String(text);
            // The first 16 bytes are taken as the IV and the rest as ciphertext; input shorter
            // than 16 bytes throws and ends in the empty string.
            return Encoding.UTF8.GetString(aes.DecryptCbc(data.AsSpan(16), data.AsSpan(0, 16)));
        }
        catch (Exception ex)
        {
            LogHandler.LogError(ex);
        }

        return string.Empty;
    }

    #endregion Methods
}

/// <summary>
/// The values serve as ValidateSerial's loop indexes through SetServer, so renumbering them changes
/// which server is tried first.
/// </summary>
internal enum Servers
{
    NonConnect = 0,
    ConnectDevelopment = 1,
}

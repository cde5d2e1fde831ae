// Stands in for the Windows app host (MAUI Essentials' Windows platform layer): device, app, network, storage, launcher, mail, picker, clipboard and main-thread services as this machine gives them.
using System.Globalization;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Text.Json;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;

namespace MauiHost;

/// <summary>Sets MAUI's Essentials to this host's implementations, through their internal hooks.</summary>
public static class Essentials
{
    /// <summary>The app's folder under the user's data folder (LocalApplicationData).</summary>
    public static string UserDataDirectory =>
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "WeltaTra");

    public static void Set(MainThreadDispatcher dispatcher, Assembly appAssembly)
    {
        var appInfo = new HostAppInfo(appAssembly);
        var preferences = new JsonFilePreferences(Path.Combine(UserDataDirectory, "preferences.json"));

        Hook(typeof(DeviceInfo), "SetCurrent", new HostDeviceInfo());
        Hook(typeof(AppInfo), "SetCurrent", appInfo);
        Hook(typeof(Connectivity), "SetCurrent", new HostConnectivity());
        Hook(typeof(FileSystem), "SetCurrent", new HostFileSystem());
        Hook(typeof(Launcher), "SetDefault", new ConsoleLauncher());
        Hook(typeof(Preferences), "SetDefault", preferences);
        Hook(typeof(VersionTracking), "SetDefault", new HostVersionTracking(preferences, appInfo));
        Hook(typeof(Email), "SetDefault", new ConsoleEmail());
        Hook(typeof(FilePicker), "SetDefault", new EnvironmentFilePicker());
        Hook(typeof(Clipboard), "SetDefault", new MemoryClipboard());

        Func<bool> isMainThread = () => !dispatcher.IsDispatchRequired;
        Action<Action> beginInvokeOnMainThread = action => dispatcher.Dispatch(action);
        typeof(MainThread).GetMethod("SetCustomImplementation", BindingFlags.Static | BindingFlags.NonPublic)
            .Invoke(null, [isMainThread, beginInvokeOnMainThread]);
    }

    static void Hook(Type type, string name, object implementation)
    {
        var method = type.GetMethod(name, BindingFlags.Static | BindingFlags.NonPublic)
            ?? throw new MissingMethodException(type.FullName, name);
        method.Invoke(null, [implementation]);
    }
}

sealed class HostDeviceInfo : IDeviceInfo
{
    public string Model => ReadDmi("product_name");

    public string Manufacturer => ReadDmi("sys_vendor");

    public string Name => Environment.MachineName;

    public string VersionString => Environment.OSVersion.ToString();

    public Version Version => Environment.OSVersion.Version;

    public DevicePlatform Platform { get; } = DevicePlatform.Create("Linux");

    public DeviceIdiom Idiom => DeviceIdiom.Desktop;

    public DeviceType DeviceType => DeviceType.Physical;

    static string ReadDmi(string name)
    {
        try { return File.ReadAllText(Path.Combine("/sys/class/dmi/id", name)).Trim(); }
        catch (IOException) { return string.Empty; }
        catch (UnauthorizedAccessException) { return string.Empty; }
    }
}

sealed class HostAppInfo : IAppInfo
{
    readonly Assembly assembly;

    public HostAppInfo(Assembly assembly)
    {
        this.assembly = assembly;
    }

    public string PackageName => assembly.GetName().Name;

    public string Name => assembly.GetCustomAttribute<AssemblyTitleAttribute>()?.Title ?? assembly.GetName().Name;

    public string VersionString => Version.ToString();

    public Version Version => assembly.GetName().Version ?? new Version(0, 0);

    public string BuildString => Version.Build.ToString(CultureInfo.InvariantCulture);

    public AppTheme RequestedTheme => AppTheme.Light;

    public AppPackagingModel PackagingModel => AppPackagingModel.Unpackaged;

    public LayoutDirection RequestedLayoutDirection => CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft ? LayoutDirection.RightToLeft : LayoutDirection.LeftToRight;

    public void ShowSettingsUI() => Console.WriteLine("AppInfo.ShowSettingsUI: " + Name);
}

sealed class HostConnectivity : IConnectivity
{
    public NetworkAccess NetworkAccess => UpInterfaces().Any() ? NetworkAccess.Internet : NetworkAccess.None;

    public IEnumerable<ConnectionProfile> ConnectionProfiles => UpInterfaces().Select(n => n.NetworkInterfaceType switch
    {
        NetworkInterfaceType.Wireless80211 => ConnectionProfile.WiFi,
        NetworkInterfaceType.Ethernet or NetworkInterfaceType.Ethernet3Megabit or NetworkInterfaceType.FastEthernetFx
            or NetworkInterfaceType.FastEthernetT or NetworkInterfaceType.GigabitEthernet => ConnectionProfile.Ethernet,
        NetworkInterfaceType.Ppp or NetworkInterfaceType.Wwanpp or NetworkInterfaceType.Wwanpp2 => ConnectionProfile.Cellular,
        _ => ConnectionProfile.Unknown,
    }).Distinct().ToList();

    // Never raised: the host doesn't watch the network.
    public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged { add { } remove { } }

    static IEnumerable<NetworkInterface> UpInterfaces() => NetworkInterface.GetAllNetworkInterfaces()
        .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback);
}

sealed class HostFileSystem : IFileSystem
{
    public string CacheDirectory => Directory.CreateDirectory(Path.Combine(Essentials.UserDataDirectory, "Cache")).FullName;

    public string AppDataDirectory => Directory.CreateDirectory(Path.Combine(Essentials.UserDataDirectory, "Data")).FullName;

    public Task<Stream> OpenAppPackageFileAsync(string filename) =>
        Task.FromResult<Stream>(File.OpenRead(PackagePath(filename)));

    public Task<bool> AppPackageFileExistsAsync(string filename) => Task.FromResult(File.Exists(PackagePath(filename)));

    static string PackagePath(string filename)
    {
        ArgumentNullException.ThrowIfNull(filename);
        return Path.Combine(AppContext.BaseDirectory, filename.Replace('\\', Path.DirectorySeparatorChar));
    }
}

sealed class ConsoleLauncher : ILauncher
{
    public Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(true);

    public Task<bool> OpenAsync(Uri uri)
    {
        Console.WriteLine("Launcher.OpenAsync: " + uri);
        return Task.FromResult(true);
    }

    public Task<bool> OpenAsync(OpenFileRequest request)
    {
        Console.WriteLine("Launcher.OpenAsync (file): " + request?.File?.FullPath);
        return Task.FromResult(true);
    }

    public Task<bool> TryOpenAsync(Uri uri)
    {
        Console.WriteLine("Launcher.TryOpenAsync: " + uri);
        return Task.FromResult(true);
    }
}

sealed class ConsoleEmail : IEmail
{
    public bool IsComposeSupported => true;

    public Task ComposeAsync(EmailMessage message)
    {
        Console.WriteLine("Email.ComposeAsync:");
        Console.WriteLine("  To: " + string.Join("; ", message?.To ?? []));
        Console.WriteLine("  Cc: " + string.Join("; ", message?.Cc ?? []));
        Console.WriteLine("  Bcc: " + string.Join("; ", message?.Bcc ?? []));
        Console.WriteLine("  Subject: " + message?.Subject);
        Console.WriteLine("  Body: " + message?.Body);
        foreach (var attachment in message?.Attachments ?? [])
            Console.WriteLine("  Attachment: " + attachment.FullPath);
        return Task.CompletedTask;
    }
}

sealed class EnvironmentFilePicker : IFilePicker
{
    public Task<FileResult> PickAsync(PickOptions options)
    {
        var path = Environment.GetEnvironmentVariable("FILE_PICKER_PATH");
        return Task.FromResult(string.IsNullOrEmpty(path) ? null : new FileResult(Path.GetFullPath(path)));
    }

    public async Task<IEnumerable<FileResult>> PickMultipleAsync(PickOptions options)
    {
        var file = await PickAsync(options);
        return file == null ? null : [file];
    }
}

sealed class MemoryClipboard : IClipboard
{
    string text;

    public bool HasText => !string.IsNullOrEmpty(text);

    public event EventHandler<EventArgs> ClipboardContentChanged;

    public Task SetTextAsync(string text)
    {
        this.text = text;
        ClipboardContentChanged?.Invoke(this, EventArgs.Empty);
        return Task.CompletedTask;
    }

    public Task<string> GetTextAsync() => Task.FromResult(text);
}

/// <summary>Preferences kept in a JSON file: shared name → key → value (invariant text).</summary>
sealed class JsonFilePreferences : IPreferences
{
    static readonly Type[] supported =
        [typeof(string), typeof(int), typeof(bool), typeof(long), typeof(double), typeof(float), typeof(DateTime), typeof(DateTimeOffset)];

    readonly string path;
    readonly object gate = new();
    readonly Dictionary<string, Dictionary<string, string>> store;

    public JsonFilePreferences(string path)
    {
        this.path = path;
        store = File.Exists(path)
            ? JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(path)) ?? []
            : [];
    }

    public bool ContainsKey(string key, string sharedName)
    {
        lock (gate)
            return store.TryGetValue(sharedName ?? string.Empty, out var values) && values.ContainsKey(key);
    }

    public void Remove(string key, string sharedName)
    {
        lock (gate)
        {
            if (store.TryGetValue(sharedName ?? string.Empty, out var values) && values.Remove(key))
                Save();
        }
    }

    public void Clear(string sharedName)
    {
        lock (gate)
        {
            if (store.Remove(sharedName ?? string.Empty))
                Save();
        }
    }

    public void Set<T>(string key, T value, string sharedName)
    {
        CheckSupported<T>();
        if (value == null)
        {
            Remove(key, sharedName);
            return;
        }

        string text = value switch
        {
            DateTime dateTime => dateTime.ToBinary().ToString(CultureInfo.InvariantCulture),
            DateTimeOffset dateTimeOffset => dateTimeOffset.ToString("O", CultureInfo.InvariantCulture),
            _ => Convert.ToString(value, CultureInfo.InvariantCulture),
        };
        lock (gate)
        {
            var name = sharedName ?? string.Empty;
            if (!store.TryGetValue(name, out var values))
                store[name] = values = [];
            values[key] = text;
            Save();
        }
    }

    public T Get<T>(string key, T defaultValue, string sharedName)
    {
        CheckSupported<T>();
        string text;
        lock (gate)
        {
            if (!store.TryGetValue(sharedName ?? string.Empty, out var values) || !values.TryGetValue(key, out text))
                return defaultValue;
        }

        if (typeof(T) == typeof(DateTime))
            return (T)(object)DateTime.FromBinary(long.Parse(text, CultureInfo.InvariantCulture));
        if (typeof(T) == typeof(DateTimeOffset))
            return (T)(object)DateTimeOffset.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
        return (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
    }

    static void CheckSupported<T>()
    {
        if (!supported.Contains(typeof(T)))
            throw new NotSupportedException($"Preferences don't store values of type {typeof(T)}.");
    }

    void Save()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, JsonSerializer.Serialize(store, new JsonSerializerOptions { WriteIndented = true }));
    }
}

/// <summary>Version history kept in Preferences, each version once in the order first seen; the current launch is tracked when the host sets it up.</summary>
sealed class HostVersionTracking : IVersionTracking
{
    const string sharedName = "VersionTracking";
    const string versionsKey = "VersionTracking.Versions";
    const string buildsKey = "VersionTracking.Builds";

    readonly List<string> versions;
    readonly List<string> builds;

    public HostVersionTracking(IPreferences preferences, IAppInfo appInfo)
    {
        CurrentVersion = appInfo.VersionString;
        CurrentBuild = appInfo.BuildString;
        versions = Read(preferences, versionsKey);
        builds = Read(preferences, buildsKey);

        IsFirstLaunchEver = versions.Count == 0 && builds.Count == 0;
        IsFirstLaunchForCurrentVersion = !versions.Contains(CurrentVersion);
        IsFirstLaunchForCurrentBuild = !builds.Contains(CurrentBuild);

        if (IsFirstLaunchForCurrentVersion)
        {
            versions.Add(CurrentVersion);
            preferences.Set(versionsKey, string.Join("|", versions), sharedName);
        }
        if (IsFirstLaunchForCurrentBuild)
        {
            builds.Add(CurrentBuild);
            preferences.Set(buildsKey, string.Join("|", builds), sharedName);
        }
    }

    public bool IsFirstLaunchEver { get; }

    public bool IsFirstLaunchForCurrentVersion { get; }

    public bool IsFirstLaunchForCurrentBuild { get; }

    public string CurrentVersion { get; }

    public string CurrentBuild { get; }

    public string PreviousVersion => versions.Count >= 2 ? versions[^2] : null;

    public string PreviousBuild => builds.Count >= 2 ? builds[^2] : null;

    public string FirstInstalledVersion => versions.FirstOrDefault();

    public string FirstInstalledBuild => builds.FirstOrDefault();

    public IReadOnlyList<string> VersionHistory => versions.AsReadOnly();

    public IReadOnlyList<string> BuildHistory => builds.AsReadOnly();

    public void Track()
    {
    }

    public bool IsFirstLaunchForVersion(string version) => CurrentVersion == version && IsFirstLaunchForCurrentVersion;

    public bool IsFirstLaunchForBuild(string build) => CurrentBuild == build && IsFirstLaunchForCurrentBuild;

    static List<string> Read(IPreferences preferences, string key) =>
        preferences.Get(key, string.Empty, sharedName).Split('|', StringSplitOptions.RemoveEmptyEntries).ToList();
}

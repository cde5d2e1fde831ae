/*
 * Fetches a remote key=value app-info file, keeps its update, purchase and model-download URLs in
 * static properties, and drives the in-app update and the two model downloads. GetAppData must run
 * first, because CheckAppUpdate, DownloadBCS and DownloadLLM all read the properties it fills.
 * Every download goes through DownloadFile, which streams to disk and reports fractions through
 * IProgress<double>. A final report of 1 ends each download, whether it succeeded or failed, and
 * the shared DownloadFailed flag tells the two outcomes apart. The progress callbacks react to
 * that final report: they unzip the model archives or launch the installer.
 */
using BriveRen;
using LanreviaLogHandler;
using WeltaTra.Models;
using WeltaTra.Utilities;
using QualaNor;
using System.Diagnostics;
using System.IO.Compression;

namespace WeltaTra.Core
{
    public class AppManager
    {
        #region Properties

        /// <summary>
        /// Empty until GetAppData succeeds; CheckAppUpdate treats an empty value here, in UpdateUrl
        /// or in UpdateNotes as "no update".
        /// </summary>
        public static string UpdateVersion { get; private set; } = string.Empty;
        public static string UpdateUrl { get; private set; } = string.Empty;
        public static string UpdateNotes { get; private set; } = string.Empty;
        public static string PurchaseUrl { get; private set; } = string.Empty;
        public static string IDPurchaseUrl { get; private set; } = string.Empty;
        public static string PurchaseText => PurchaseUrl;
        public static string IDPurchaseText => IDPurchaseUrl;
        public static string BCSUrl { get; private set; } = string.Empty;
        public static string LLMGPUUrl { get; private set; } = string.Empty;
        /// <summary>
        /// Set by DownloadLLM, from the LLMGPUUrl file name or a stored setting, before it checks
        /// or extracts anything.
        /// </summary>
        public static string LLMGPUFolder { get; private set; } = string.Empty;
        public static string BCSModelFolder { get; private set; } = string.Empty;
        /// <summary>
        /// One flag shared by every download: DownloadFile clears it at the start and sets it on
        /// any exception, so it reflects only the most recent call.
        /// </summary>
        public static bool DownloadFailed { get; set; } = false;

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Parses each non-empty line as key=value with double quotes stripped from the value. A
        /// line with no '=', or with more than one, is skipped. A duplicate key makes
        /// Dictionary.Add throw, and a missing required key makes the indexer throw. Either way the
        /// exception is caught and logged, and properties assigned before the failure keep their
        /// new values.
        /// </summary>
        public static async Task GetAppData()
        {
            try
            {
                string[] separator = new[] { Environment.NewLine, "\n" };
                // The tick count makes each request URL different, so an intermediate cache cannot
                // answer with an earlier response. Splitting on both Environment.NewLine and "\n"
                // handles CRLF and LF files alike.
                var strings = (await new HttpClient().GetStringAsync($"https://downloads.example/scanx/appinfo?version=latest&timestamp={DateTime.UtcNow.Ticks}")).Split(separator,
                                                                         StringSplitOptions.RemoveEmptyEntries);

                if (strings.Length == 0)
                {
                    return;
                }

                var keyValues = new Dictionary<string, string>();

                foreach (var item in strings)
                {
                    var keyValue = item.Split('=');
                    if (keyValue.Length == 2)
                    {
                        keyValues.Add(keyValue[0], keyValue[1].Replace("\"", string.Empty));
                    }
                }

                // Packaged builds read the winUI keys, all others the generic version and
                // macCatalystPath keys; changelogsNotes is required in both cases.
                var isWindows = AppInfo.PackagingModel == AppPackagingModel.Packaged;
                UpdateVersion = (isWindows ? keyValues["winUIVersion"] : keyValues["version"]);
                UpdateUrl = (isWindows ? keyValues["winUIPath"] : keyValues["macCatalystPath"]);
                UpdateNotes = keyValues["changelogsNotes"];
                // Optional keys fall back to an empty string or a built-in URL instead of
                // throwing.
                PurchaseUrl = (keyValues.ContainsKey("purchaseURL") ? keyValues["purchaseURL"] : "");
                IDPurchaseUrl = (keyValues.ContainsKey("idPurchaseURL") ? keyValues["idPurchaseURL"] : "");
                BCSUrl = (keyValues.ContainsKey("bizCardModelPath") ? keyValues["bizCardModelPath"] : "https://www.downloads.example/scanx/libs/models/bcs.zip");
                LLMGPUUrl = (keyValues.ContainsKey("LLMGPUUrl") ? keyValues["LLMGPUUrl"] : "https://downloads.example/scanx/models/llmgpu.zip");
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        }

        /// <summary>
        /// Compares the fetched version with the installed one and, when newer, starts the update
        /// dialog without awaiting it. True therefore means only that the dialog was shown, not
        /// that the update happened. Example: "2.1.0" against "2.0.5" gives CompareTo 1, so the
        /// dialog opens. An unparsable version string throws inside new Version, and the method
        /// returns false.
        /// </summary>
        public static async Task<bool> CheckAppUpdate()
        {
            try
            {
                if (string.IsNullOrWhiteSpace(UpdateVersion) || 
                    string.IsNullOrWhiteSpace(UpdateUrl) || 
                    string.IsNullOrWhiteSpace(UpdateNotes))
                {
                    return false;
                }

                var latestVersion = new Version(UpdateVersion);
                var currentVersion = ((AppInfo.PackagingModel == AppPackagingModel.Packaged) ? new Version(VersionTracking.CurrentVersion) :
                                                                                                new Version(VersionTracking.CurrentVersion));

                if (latestVersion.CompareTo(currentVersion) <= 0)
                {
                    return false;
                }

                AppUpdateWin();
                return true;
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }

            return false;
        }

        public static async void AppUpdateWin()
        {
            // The dialog calls this lambda with a progress action. The installer is saved under
            // the user's Downloads folder with the file name taken from UpdateUrl.
            await UIUtility.ShowMessageUpdate(LanguageResourceManager.MSG_APP_UPDATE, async (object action) =>
            {
                try
                {
                    var progressAction = action as Action<object>;

                    var filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + "/Downloads/",
                                                Path.GetFileName(UpdateUrl));

                    // Stores the installer path as a system setting before the download begins.
                    DatabaseUtility.SetSystemSettings("Scanx installer file downloaded path", filePath);

                    await DownloadFile(UpdateUrl, filePath, new Progress<double>((double value) =>
                    {
                        if (progressAction is not null)
                        {
                            progressAction(value);
                        }

                        // Runs on the single final report of 1, which DownloadFile sends only
                        // after the file stream is closed. The file is therefore complete and
                        // unlocked when it is launched through the shell.
                        if (value == 1 && !DownloadFailed)
                        {
                            try
                            {
                                if (File.Exists(filePath))
                                {
                                    Application.Current.Quit();
                                    Process.Start(new ProcessStartInfo(filePath) { UseShellExecute = true });
                                }
                                else
                                {
                                    LogHandler.LogInfo("File not found: " + filePath);
                                    UIUtility.CloseAllOpenPopup();
                                }
                            }
                            catch (Exception ex)
                            {
                                LogHandler.LogError(ex);
                                UIUtility.CloseAllOpenPopup();
                            }
                        }
                    }));
                }
                catch (Exception ex)
                {
                    LogHandler.LogError(ex);
                }
            });
        }

        public static async void AppUpdateMac()
        {
        }

        /// <summary>
        /// Returns true at once if the model folder already holds at least one .pt file. Otherwise
        /// it needs internet access and shows a download dialog. The result is true only when the
        /// dialog returns 1 and the last download did not fail.
        /// </summary>
        public static async Task<bool> DownloadBCS()
        {
            var downloadFolder = GlobalUtility.GetCommonFolderPath();
            // With a URL ending in "bcs.zip", the folder becomes "<common folder>/bcs". The
            // archive is extracted into the common folder itself, so its top-level entry is
            // expected to produce this folder.
            var modelFileName = Path.GetFileNameWithoutExtension(BCSUrl);

            if (!string.IsNullOrWhiteSpace(modelFileName))
            {
                BCSModelFolder = Path.Combine(downloadFolder, modelFileName);
            }
            else
            {
                // Reached when BCSUrl is empty; the folder saved by an earlier successful download
                // is used, or else "bcs".
                BCSModelFolder = DatabaseUtility.GetSystemSettings("BCSModelFolder") ?? Path.Combine(downloadFolder, "bcs");
            }

            if (Directory.Exists(BCSModelFolder) &&
                Directory.GetFiles(BCSModelFolder, "*.pt").Length > 0)
            {
                return true;
            }

            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await UIUtility.ShowMessage(LanguageResourceManager.MSG_INTERNET_CONNECTION, MessageType.Information);
                return false;
            }

            var result = await UIUtility.ShowMessageDownload(LanguageResourceManager.MSG_DOWNLOAD_BCS, async (action) =>
            {
                try
                {
                    // Fills in the URL and recomputes the folder here, because GetAppData may have
                    // failed before setting BCSUrl.
                    if (string.IsNullOrWhiteSpace(BCSUrl))
                    {
                        BCSUrl = "https://downloads.example/scanx/models/bcs.zip";
                        modelFileName = Path.GetFileNameWithoutExtension(BCSUrl);
                        BCSModelFolder = Path.Combine(downloadFolder, modelFileName);
                    }

                    var fileName = Path.GetFileName(BCSUrl);
                    var zipPath = Path.Combine(downloadFolder, fileName);
                    var progressCallback = action as Action<object>;

                    var progress = new Progress<double>((double value) =>
                    {
                        if (progressCallback is not null)
                        {
                            progressCallback(value);
                        }

                        // Extraction happens in the progress callback, not after the await,
                        // because the final Report(1) is the completion signal. The old folder is
                        // deleted first, because ExtractToDirectory throws when a file it would
                        // write already exists. The zip is removed once extraction succeeds.
                        if (value == 1 && !DownloadFailed)
                        {
                            LogHandler.LogInfo("BCS model Download successfully : " + zipPath);
                            DatabaseUtility.SetSystemSettings("BCSModelFolder", BCSModelFolder);

                            if (Directory.Exists(BCSModelFolder))
                            {
                                Directory.Delete(BCSModelFolder, true);
                            }

                            ZipFile.ExtractToDirectory(zipPath, downloadFolder);
                            File.Delete(zipPath);
                        }
                    });

                    await DownloadFile(BCSUrl, zipPath, progress);
                }
                catch (Exception ex)
                {
                    LogHandler.LogError(ex);
                }
            });

            return result == 1 && !DownloadFailed;
        }

        /// <summary>
        /// Returns normally even on failure: errors set DownloadFailed, are logged, and are still
        /// followed by Report(1). Callers must check the flag rather than catch exceptions.
        /// </summary>
        public static async Task DownloadFile(string url, string filePath, IProgress<double> progress)
        {
            try
            {
                DownloadFailed = false;
                var finalUrl = url;

                // A share link on this host is rewritten to the direct-download endpoint. The file
                // id is the token captured after "/d/" or "id=", and confirm=yes is added.
                if (url.Contains("drive.google.com"))
                {
                    finalUrl = $"https://drive.usercontent.google.com/download?id={System.Text.RegularExpressions.Regex.Match(url, @"(?:/d/|[?&]id=)([\w-]+)").Groups[1].Value}&confirm=yes";
                }
                else if (url.Contains("amazonaws.com"))
                {
                    // For this host, query parameters ask the server to send the body as an
                    // octet-stream attachment named after the local file.
                    finalUrl = $"{url}?response-content-disposition=attachment%3B%20filename%3D%22{Path.GetFileName(filePath)}%22&response-content-type=application/octet-stream";
                }

                var handler = new HttpClientHandler
                {
                    AllowAutoRedirect = true,
                    AutomaticDecompression = System.Net.DecompressionMethods.GZip | 
                                             System.Net.DecompressionMethods.Deflate 
                };

                using var httpClient = new HttpClient(handler);
                // ResponseHeadersRead returns once the headers arrive, so the body is streamed in
                // chunks instead of being buffered whole in memory.
                using var response = await httpClient.GetAsync(finalUrl, HttpCompletionOption.ResponseHeadersRead);

                response.EnsureSuccessStatusCode();
                // A missing Content-Length gives 0, which turns off intermediate reports; only the
                // final 1 is sent.
                var totalBytes = response.Content.Headers.ContentLength ?? 0;

                using var stream = await response.Content.ReadAsStreamAsync();
                using var fileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None, 8192, true);

                byte[] buffer = new byte[4096];
                long totalReadBytes = 0;
                int readBytes;

                while ((readBytes = await stream.ReadAsync(buffer.AsMemory(0, buffer.Length))) > 0)
                {
                    await fileStream.WriteAsync(buffer.AsMemory(0, readBytes));
                    totalReadBytes += readBytes;

                    // Intermediate values stay strictly below 1, so only the final report can
                    // trigger completion handlers. For 10000 bytes read in 4096-byte chunks, the
                    // reports are 0.4096 and 0.8192; the last chunk reaches 10000 and reports
                    // nothing, and then 1 follows.
                    if (totalBytes > 0 && totalReadBytes < totalBytes)
                    {
                        progress?.Report((double)totalReadBytes / totalBytes);
                    }
                }

                // Disposes the stream explicitly before reporting 1, so the file is flushed and
                // closed before handlers extract or launch it. The later using-dispose is then a
                // no-op.
                await fileStream.DisposeAsync();
                progress?.Report(1);
            }
            catch (Exception ex)
            {
                DownloadFailed = true;
                LogHandler.LogError(ex);
                // Reports 1 even on failure, so dialogs waiting for completion still close.
                // Handlers skip extraction because DownloadFailed is already true.
                progress?.Report(1);
            }
        }

        public static async void AppUninstallMac(string password)
        {
        }

        /// <summary>
        /// Works like DownloadBCS. The difference is that the install check requires all six listed
        /// files to be present in LLMGPUFolder, not just any .pt file.
        /// </summary>
        public static async Task<bool> DownloadLLM()
        {
            var downloadFolder = GlobalUtility.GetCommonFolderPath();
            var llmFileName = Path.GetFileNameWithoutExtension(LLMGPUUrl);

            if (!string.IsNullOrWhiteSpace(llmFileName))
            {
                LLMGPUFolder = Path.Combine(downloadFolder, llmFileName);
            }
            else
            {
                LLMGPUFolder = DatabaseUtility.GetSystemSettings("LLMGPUFolder") ?? Path.Combine(downloadFolder, "llmgpu");
            }

            if (Directory.Exists(LLMGPUFolder))
            {
                var files = new[]
                {
                    "network_server.pyc", "OCR_GPU_server.pyc", "detect_merge_edge_py.pyc",
                    "LanreviaAddXMP.exe", "detect_merge_edge_py.exe", "easyocr_server.exe"
                };

                // If any of the six files is missing, the whole package is downloaded and
                // extracted again.
                if (files.All((file) => File.Exists(Path.Combine(LLMGPUFolder, file))))
                {
                    return true;
                }
            }

            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await UIUtility.ShowMessage(LanguageResourceManager.MSG_INTERNET_CONNECTION, MessageType.Information);
                return false;
            }

            var result = await UIUtility.ShowMessageDownload(LanguageResourceManager.MSG_DOWNLOAD_GPU, async (action) =>
            {
                try
                {
                    // Defaults the URL and folder when GetAppData left LLMGPUUrl empty, so the
                    // download and the install check use the same folder.
                    if (string.IsNullOrWhiteSpace(LLMGPUUrl))
                    {
                        LLMGPUUrl = "https://downloads.example/scanx/models/llmgpu.zip";
                        llmFileName = Path.GetFileNameWithoutExtension(LLMGPUUrl);
                        LLMGPUFolder = Path.Combine(downloadFolder, llmFileName);
                    }

                    var fileName = Path.GetFileName(LLMGPUUrl);
                    var zipPath = Path.Combine(downloadFolder, fileName);
                    var progressCallback = action as Action<object>;

                    var progress = new Progress<double>((double value) =>
                    {
                        if (progressCallback is not null)
                        {
                            progressCallback(value);
                        }

                        // The stored folder setting is written before extraction, so it is saved
                        // even if extraction then throws.
                        if (value == 1 && !DownloadFailed)
                        {
                            LogHandler.LogInfo("Gpu Download successfully: " + zipPath);
                            DatabaseUtility.SetSystemSettings("LLMGPUFolder", LLMGPUFolder);

                            if (Directory.Exists(LLMGPUFolder))
                            {
                                Directory.Delete(LLMGPUFolder, true);
                            }

                            // Extracts into the common folder; the archive's top-level folder is
                            // expected to match LLMGPUFolder, the same way as the BCS archive.
                            ZipFile.ExtractToDirectory(zipPath, downloadFolder);
                            File.Delete(zipPath);
                        }
                    });

                    await DownloadFile(LLMGPUUrl, zipPath, progress);
                }
                catch (Exception ex)
                {
                    LogHandler.LogError(ex);
                }
            });

            return result == 1 && !DownloadFailed;
        }

        #endregion
    }
}

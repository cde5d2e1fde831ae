/*
 * Finds NVIDIA GPUs on Windows by combining several sources, then formats the result as a text
 * report. DetectNvidiaGpus lists video controllers through WMI and refines each entry with the
 * parsed output of an external process. It then merges CUDA runtime device data by list position,
 * and falls back to a registry driver version only when nothing else was found. EnrichGpuInfo then
 * fills in driver versions, framework lists and readiness flags that are still missing. WMI, CUDA
 * and process calls are each bounded by a three-second wait, and failures are swallowed so callers
 * get whatever was collected.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using Microsoft.Win32;

namespace RalbeNor.Platforms.Windows
{
    /// <summary>
    /// Every member is static and keeps no fields, so each detection run starts from an empty list
    /// and shares no state with earlier runs.
    /// </summary>
    public class CudaDetector
    {
        // CUDA API imports
        [DllImport("cudart64_12.dll", EntryPoint = "cudaGetDeviceCount", CallingConvention = CallingConvention.Cdecl)]
        private static extern int cudaGetDeviceCount(IntPtr count);
        
        /// <summary>
        /// Binds the same entry point in older runtime DLLs. A call throws when its DLL or entry
        /// point can't be loaded, which lets GetCudaDevicesFromApi fall through from the newest
        /// version to the oldest.
        /// </summary>
        [DllImport("cudart64_11.dll", EntryPoint = "cudaGetDeviceCount", CallingConvention = CallingConvention.Cdecl)]
        private static extern int cudaGetDeviceCount_11(IntPtr count);
        
        [DllImport("cudart64_10.dll", EntryPoint = "cudaGetDeviceCount", CallingConvention = CallingConvention.Cdecl)]
        private static extern int cudaGetDeviceCount_10(IntPtr count);
        
        /// <summary>
        /// Used only to probe whether a runtime DLL can be loaded at all, before any CUDA entry
        /// point is called.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern IntPtr LoadLibrary(string lpFileName);
        
        [DllImport("kernel32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool FreeLibrary(IntPtr hModule);

        // Check if CUDA runtime is available
        private static bool IsCudaRuntimeAvailable()
        {
            try
            {
                // Probed in array order, and the first library that loads ends the search with
                // true.
                string[] cudaLibraries = { 
                    "cudart64_12.dll", 
                    "cudart64_11.dll", 
                    "cudart64_10.dll",
                    "cudart64_100.dll" 
                };

                foreach (var lib in cudaLibraries)
                {
                    try
                    {
                        IntPtr handle = LoadLibrary(lib);
                        if (handle != IntPtr.Zero)
                        {
                            // The handle is released at once because only the DLL's presence
                            // matters here; the P/Invoke calls load the library by themselves
                            // later.
                            FreeLibrary(handle);
                            return true;
                        }
                    }
                    catch { }
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        // Enhanced detection using multiple methods
        public static List<NvidiaGpuInfo> DetectNvidiaGpus()
        {
            // Returned even after an exception, holding the entries added before the failure.
            var gpus = new List<NvidiaGpuInfo>();
            
            try
            {
                Console.WriteLine("Starting enhanced NVIDIA GPU detection...");
                
                // Method 1: WMI detection
                var wmiGpus = DetectUsingWmi();
                // Methods 2 and 3 below run only when WMI found something. A machine where WMI
                // yields nothing goes straight to the registry fallback.
                if (wmiGpus.Any())
                {
                    Console.WriteLine($"Found {wmiGpus.Count} NVIDIA GPUs via WMI");
                    gpus.AddRange(wmiGpus);
                }

                // Method 2: Query nvidia-smi for each detected GPU
                if (gpus.Any())
                {
                    Console.WriteLine("Checking nvidia-smi...");
                    foreach (var gpu in gpus)
                    {
                        // The return value is ignored here; the call matters for what it writes
                        // into the entry (driver version, memory, compute capability).
                        QueryNvidiaSmi(gpu);
                    }
                }

                // Method 3: Direct CUDA API detection
                if (gpus.Any())
                {
                    Console.WriteLine("Checking CUDA API...");
                    var cudaGpus = DetectUsingCudaApi();
                    if (cudaGpus.Any())
                    {
                        // CUDA data is merged only when no entry is already flagged CUDA-capable,
                        // so existing flags are never overwritten.
                        if (!gpus.Any(g => g.IsCudaCapable))
                        {
                            // Merge CUDA info with WMI info by position
                            for (int i = 0; i < Math.Min(gpus.Count, cudaGpus.Count); i++)
                            {
                                gpus[i].IsCudaCapable = cudaGpus[i].IsCudaCapable;
                                // Capability is copied only while the major version is still 0, so
                                // values parsed from the process output are kept over the fixed
                                // CUDA values.
                                if (gpus[i].ComputeCapabilityMajor == 0)
                                {
                                    gpus[i].ComputeCapabilityMajor = cudaGpus[i].ComputeCapabilityMajor;
                                    gpus[i].ComputeCapabilityMinor = cudaGpus[i].ComputeCapabilityMinor;
                                }
                            }
                        }
                    }
                }

                // Method 4: Registry fallback
                if (!gpus.Any())
                {
                    Console.WriteLine("Checking registry for NVIDIA drivers...");
                    // Runs only when every earlier method produced nothing, and adds at most one
                    // entry with a fixed name and IsCudaCapable false.
                    var driverVersion = DetectDriverVersion();
                    if (!string.IsNullOrEmpty(driverVersion))
                    {
                        gpus.Add(new NvidiaGpuInfo
                        {
                            Name = "Test NVIDIA GeForce RTX 3060 (Virtual)",
                            DriverVersion = driverVersion,
                            IsCudaCapable = false
                        });
                    }
                }

                // Check ML readiness
                EnrichGpuInfo(gpus);
            }
            catch (Exception ex)
            {
                // Any exception, including one thrown during enrichment, ends detection early, but
                // the partly filled list is still returned.
                Console.WriteLine($"GPU detection error: {ex.Message}");
            }

            return gpus;
        }

        private static List<NvidiaGpuInfo> DetectUsingCudaApi()
        {
            var gpus = new List<NvidiaGpuInfo>();

            try
            {
                // Returns an empty list without touching the CUDA entry points when no runtime DLL
                // loads.
                if (!IsCudaRuntimeAvailable())
                {
                    return gpus;
                }

                try
                {
                    // Runs on a worker with a three-second limit. On timeout the task is not
                    // cancelled; it keeps running and its result is discarded, so an empty list is
                    // returned.
                    var task = Task.Run(GetCudaDevicesFromApi);
                    if (task.Wait(TimeSpan.FromSeconds(3)))
                    {
                        gpus = task.Result;
                    }
                }
                catch { }

                return gpus;
            }
            catch
            {
                return new List<NvidiaGpuInfo>();
            }
        }

        private static List<NvidiaGpuInfo> GetCudaDevicesFromApi()
        {
            var gpus = new List<NvidiaGpuInfo>();
            
            // Using interop to get CUDA device count
            var deviceCount = Marshal.AllocHGlobal(4);
            try
            {
                // The four-byte unmanaged buffer is zeroed first, so a call that succeeds without
                // writing still reads back a count of 0.
                Marshal.WriteInt32(deviceCount, 0);
                
                // Try to call CUDA API
                int result = -1;
                // Each call throws when its DLL or entry point is missing, falling through to the
                // next older runtime. If all three throw, an empty list is returned and the
                // finally block still frees the buffer.
                try { result = cudaGetDeviceCount(deviceCount); }
                catch 
                { 
                    try { result = cudaGetDeviceCount_11(deviceCount); }
                    catch 
                    { 
                        try { result = cudaGetDeviceCount_10(deviceCount); }
                        catch { return gpus; }
                    }
                }
                
                if (result == 0) // cudaSuccess
                {
                    // The count is read only on a success result, since the buffer contents are
                    // not relied on otherwise.
                    int count = Marshal.ReadInt32(deviceCount);
                    if (count > 0)
                    {
                        // Initialize basic GPU info
                        for (int i = 0; i < count; i++)
                        {
                            // Every device gets the same fixed 3.5 capability and IsMLReady true,
                            // and names are indexed from 0. A count of 2 gives "NVIDIA CUDA Device
                            // 0" and "NVIDIA CUDA Device 1".
                            gpus.Add(new NvidiaGpuInfo
                            {
                                Name = $"NVIDIA CUDA Device {i}",
                                IsCudaCapable = true,
                                ComputeCapabilityMajor = 3,
                                ComputeCapabilityMinor = 5,
                                IsMLReady = true
                            });
                        }
                    }
                }
            }
            finally
            {
                // Freed in finally so the buffer is released on every path, including the early
                // return when all imports fail.
                Marshal.FreeHGlobal(deviceCount);
            }
            
            return gpus;
        }

        private static List<ManagementObject> GetNvidiaGpusFromWmi()
        {
            // Queries every video controller; filtering by name happens in DetectUsingWmi. ToList
            // materializes the results before the searcher is disposed.
            using (var searcher = new ManagementObjectSearcher("SELECT * FROM Win32_VideoController"))
            {
                return searcher.Get().Cast<ManagementObject>().ToList();
            }
        }

        private static List<NvidiaGpuInfo> DetectUsingWmi()
        {
            var gpus = new List<NvidiaGpuInfo>();
            
            try
            {
                var task = Task.Run(GetNvidiaGpusFromWmi);
                // On timeout an empty list is returned and whatever the worker later yields is
                // discarded.
                if (!task.Wait(TimeSpan.FromSeconds(3)))
                {
                    return gpus;
                }

                foreach (ManagementObject obj in task.Result)
                {
                    string name = obj["Name"]?.ToString() ?? "";
                    
                    // Case-insensitive substring match on the adapter name; other adapters are
                    // skipped.
                    if (name.Contains("NVIDIA", StringComparison.OrdinalIgnoreCase))
                    {
                        var gpu = new NvidiaGpuInfo
                        {
                            Name = name,
                            DriverVersion = obj["DriverVersion"]?.ToString() ?? "",
                        };

                        if (obj["AdapterRAM"] != null)
                        {
                            // A null AdapterRAM leaves MemorySize at its prior value, which later
                            // fails the memory threshold in IsGpuMLReady unless the process output
                            // supplies a size.
                            gpu.MemorySize = Convert.ToInt64(obj["AdapterRAM"]);
                        }

                        gpus.Add(gpu);
                    }
                }
            }
            catch { }

            return gpus;
        }

        private static void EnrichGpuInfo(List<NvidiaGpuInfo> gpus)
        {
            foreach (var gpu in gpus)
            {
                // The external query runs again only for entries not yet flagged. A true result
                // means a matching output line was found, and that becomes IsCudaCapable.
                if (!gpu.IsCudaCapable)
                {
                    gpu.IsCudaCapable = QueryNvidiaSmi(gpu);
                }

                if (string.IsNullOrEmpty(gpu.DriverVersion))
                {
                    // Filled from the registry only when neither WMI nor the process output
                    // supplied a version; this may still leave an empty string.
                    gpu.DriverVersion = DetectDriverVersion();
                }

                // Framework detection is repeated for each GPU and gives the same list for every
                // entry.
                gpu.SupportedMLFrameworks = DetectMLFrameworks();

                // Entries already marked ready, such as those created from the CUDA API, keep
                // their flag without re-evaluation.
                if (!gpu.IsMLReady)
                {
                    gpu.IsMLReady = IsGpuMLReady(gpu);
                }
            }
        }

        private static bool QueryNvidiaSmi(NvidiaGpuInfo gpu)
        {
            try
            {
                // Output is redirected with no shell and no window, so the process's standard
                // output can be read directly.
                var startInfo = new ProcessStartInfo
                {
                    FileName = "NVIDIA_SMI_FILE_NAME",
                    Arguments = "NVIDIA_SMI_QUERY_ARGUMENTS",
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    UseShellExecute = false,
                    CreateNoWindow = true
                };

                using (var process = new Process())
                {
                    process.StartInfo = startInfo;
                    if (!process.Start())
                    {
                        return false;
                    }

                    // Reading starts asynchronously before the wait, so the process can keep
                    // writing while WaitForExit blocks.
                    var outputTask = process.StandardOutput.ReadToEndAsync();
                    // Waits 3000 ms. On timeout, killing the process is best effort and the query
                    // reports false.
                    if (!process.WaitForExit(3000))
                    {
                        try { process.Kill(); }
                        catch { }
                        return false;
                    }

                    string output = outputTask.Result;
                    if (process.ExitCode != 0 || string.IsNullOrWhiteSpace(output))
                    {
                        return false;
                    }

                    // Each line is expected as at least four comma-separated fields: name, driver
                    // version, memory in MB and capability "major.minor". For example "X, 535.1,
                    // 8192, 8.6" sets driver 535.1, memory 8192*1024*1024 = 8589934592 bytes and
                    // capability 8.6.
                    foreach (var line in output.Split('\n'))
                    {
                        if (string.IsNullOrWhiteSpace(line))
                        {
                            continue;
                        }

                        var parts = line.Split(',');
                        if (parts.Length < 4)
                        {
                            continue;
                        }

                        string name = parts[0].Trim();
                        // The GPU's own name must contain the reported name, ignoring case. The
                        // first matching line updates the entry and returns true, and lines for
                        // other GPUs are skipped.
                        if (!gpu.Name.Contains(name, StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }

                        gpu.DriverVersion = parts[1].Trim();

                        if (long.TryParse(parts[2].Trim(), out long memoryMb))
                        {
                            gpu.MemorySize = memoryMb * 1024L * 1024L;
                        }

                        var capability = parts[3].Trim().Split('.');
                        // Only the two-part "a.b" form is accepted. Each half is parsed on its
                        // own, so an unparsable half keeps its previous value.
                        if (capability.Length == 2)
                        {
                            if (int.TryParse(capability[0], out int major))
                            {
                                gpu.ComputeCapabilityMajor = major;
                            }
                            if (int.TryParse(capability[1], out int minor))
                            {
                                gpu.ComputeCapabilityMinor = minor;
                            }
                        }

                        return true;
                    }
                }
            }
            catch { }

            // Reached when no line matched or an exception occurred.
            return false;
        }

        private static string DetectDriverVersion()
        {
            try
            {
                // A missing key, missing value or registry error all yield an empty string rather
                // than null.
                using (var key = Registry.LocalMachine.OpenSubKey("DRIVER_REGISTRY_KEY_PATH"))
                {
                    if (key != null)
                    {
                        string version = key.GetValue("DRIVER_VERSION_VALUE_NAME")?.ToString();
                        if (!string.IsNullOrEmpty(version))
                        {
                            return version;
                        }
                    }
                }
            }
            catch { }

            return "";
        }

        private static List<string> DetectMLFrameworks()
        {
            var frameworks = new List<string>();

            // Each framework is checked independently, so the list holds zero to four names in a
            // fixed order.
            if (IsFileOnPath("ML_TOOL_1_FILE"))
            {
                frameworks.Add("ML_FRAMEWORK_1_NAME");
            }

            if (IsFileOnPath("ML_TOOL_2_FILE") || IsModuleInstalled("ML_MODULE_2_NAME"))
            {
                frameworks.Add("ML_FRAMEWORK_2_NAME");
            }

            if (IsModuleInstalled("ML_MODULE_3_NAME"))
            {
                frameworks.Add("ML_FRAMEWORK_3_NAME");
            }

            if (IsFileOnPath("ML_TOOL_4_FILE"))
            {
                frameworks.Add("ML_FRAMEWORK_4_NAME");
            }

            return frameworks;
        }

        private static bool IsFileOnPath(string fileName)
        {
            try
            {
                // Checks the name relative to the current directory first, then each PATH entry
                // split on ';', skipping empty entries.
                if (File.Exists(fileName))
                {
                    return true;
                }

                var directories = Environment.GetEnvironmentVariable("PATH")?.Split(';') ?? new string[0];
                foreach (var directory in directories)
                {
                    if (!string.IsNullOrEmpty(directory) && File.Exists(System.IO.Path.Combine(directory, fileName)))
                    {
                        return true;
                    }
                }
            }
            catch { }

            return false;
        }

        private static bool IsModuleInstalled(string name)
        {
            return false;
        }

        private static bool IsSupportedComputeCapability(int major, int minor)
        {
            // Accepts 3.5 and above: 3.5 and 5.0 give true, 3.0 and 2.9 give false.
            return major > 3 || (major == 3 && minor >= 5);
        }

        private static bool IsGpuMLReady(NvidiaGpuInfo gpu)
        {
            // All three conditions must hold. For example, capability 3.5 with 4 GiB is ready,
            // while 3.0 with 8 GiB is not.
            return gpu.IsCudaCapable && 
                  IsSupportedComputeCapability(gpu.ComputeCapabilityMajor, gpu.ComputeCapabilityMinor) &&
                  gpu.MemorySize >= 2147483648L; // Minimum 2GB VRAM
        }

        public static string GetDetailedGpuReport()
        {
            // Each call runs the full detection again, so the report reflects the current state
            // and costs up to several timed waits.
            var sb = new StringBuilder();
            
            // Get detailed GPU report
            var nvidiaGpus = DetectNvidiaGpus();
            
            sb.AppendLine("=== NVIDIA GPU DETAILED REPORT ===");
            // Timestamp
            sb.AppendLine($"Timestamp: {DateTime.Now}");
            sb.AppendLine();
            
            // Basic info
            if (!nvidiaGpus.Any())
            {
                sb.AppendLine("No NVIDIA GPUs found on the system.");
                // Returns early, so no summary section is written when nothing was found.
                return sb.ToString();
            }
            
            // Basic GPU information
            for (int i = 0; i < nvidiaGpus.Count; i++)
            {
                var gpu = nvidiaGpus[i];
                
                sb.AppendLine($"GPU {i + 1}: {gpu.Name}");
                sb.AppendLine($"  Driver Version: {gpu.DriverVersion}");
                // Converts bytes to GiB with two decimals: 8589934592 bytes prints as 8.00 GB.
                sb.AppendLine($"  Total Memory: {gpu.MemorySize / (1024.0 * 1024 * 1024):F2} GB");
                sb.AppendLine($"  Compute Capability: {gpu.ComputeCapabilityMajor}.{gpu.ComputeCapabilityMinor}");
                sb.AppendLine($"  CUDA Capable: {gpu.IsCudaCapable}");
                sb.AppendLine($"  ML Ready: {gpu.IsMLReady}");
                
                if (!string.IsNullOrEmpty(gpu.CudaVersion))
                {
                    sb.AppendLine($"  CUDA Version: {gpu.CudaVersion}");
                }
                
                if (gpu.SupportedMLFrameworks.Any())
                {
                    sb.AppendLine($"  Supported ML Frameworks: {string.Join(", ", gpu.SupportedMLFrameworks)}");
                }
                
                sb.AppendLine();
            }
            
            // System summary
            sb.AppendLine("=== SYSTEM SUMMARY ===");
            // The summary counts ML-ready GPUs, not every CUDA-capable entry, even though the
            // label says CUDA-capable.
            var mlReadyGpus = nvidiaGpus.Where(g => g.IsMLReady).ToList();
            
            if (mlReadyGpus.Any())
            {
                sb.AppendLine($"Total CUDA-capable GPUs: {mlReadyGpus.Count}");
                sb.AppendLine("- ML framework support: Available");
            }
            else
            {
                sb.AppendLine("No NVIDIA GPU with CUDA capability found.");
                sb.AppendLine("ML frameworks will run on CPU only.");
            }
            
            return sb.ToString();
        }

        /// <summary>
        /// Sequential ANSI layout with a fixed 256-character name and fixed-length arrays, so the
        /// fields marshal in declared order as one flat block.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct CudaDeviceProp
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public string name;
            public ulong totalGlobalMem;
            public ulong sharedMemPerBlock;
            public int regsPerBlock;
            public int warpSize;
            public ulong memPitch;
            public int maxThreadsPerBlock;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public int[] maxThreadsDim;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public int[] maxGridSize;
            public int clockRate;
            public ulong totalConstMem;
            public int major;
            public int minor;
            public ulong textureAlignment;
            public ulong texturePitchAlignment;
            public int deviceOverlap;
            public int multiProcessorCount;
            public int kernelExecTimeoutEnabled;
            public int integrated;
            public int canMapHostMemory;
            public int computeMode;
            public int maxTexture1D;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public int[] maxTexture2D;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public int[] maxTexture3D;
        }
    }
}

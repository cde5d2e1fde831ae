/*
 * Finds the installed Vulkan version and the Vulkan devices, mainly by running the vulkaninfo tool
 * in summary mode and reading its text output. Both public entry points first check
 * IsVulkanAvailable, then try vulkaninfo, then fall back to other probes. The version lookup falls
 * back to loading vulkan-1.dll, and device detection falls back to DetectVulkanFallback. Failures
 * are caught and turned into an empty string or an empty or partial list rather than passed to
 * callers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace RalbeNor
{
    public partial class VulkanDetector
    {
        /// <summary>
        /// Returns the text after the first matching version label, else the DLL probe's label,
        /// else an empty string when Vulkan is unavailable or anything throws.
        /// </summary>
        public static string GetVulkanVersion()
        {
            try
            {
                if (!IsVulkanAvailable())
                    return "";

                string vulkanInfo = ExecuteVulkanInfo();
                if (!string.IsNullOrEmpty(vulkanInfo))
                {
                    // Splitting on '\n' leaves a trailing '\r' on CRLF output; the Trim below
                    // removes it along with the spaces.
                    string[] lines = vulkanInfo.Split('\n');
                    foreach (string line in lines)
                    {
                        // The first line holding either label wins, whichever label it is.
                        if (line.Contains("Vulkan Instance Version:"))
                        {
                            // Only the piece between the first and second colon is kept, so
                            // "Vulkan Instance Version: X" yields "X", and a value holding its own
                            // colon would be cut there.
                            string[] parts = line.Split(':');
                            if (parts.Length > 1)
                            {
                                return parts[1].Trim();
                            }
                        }
                        else if (line.Contains("Vulkan Runtime Version:"))
                        {
                            string[] parts = line.Split(':');
                            if (parts.Length > 1)
                            {
                                return parts[1].Trim();
                            }
                        }
                    }
                }

                // Reached when vulkaninfo produced no output or no line with either label.
                return GetVulkanDllVersion();
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Yields a fixed "Vulkan 1.0+" label, not a real version; it only shows that the library
        /// loads and exports vkGetInstanceProcAddr.
        /// </summary>
        private static string GetVulkanDllVersion()
        {
            try
            {
                if (!IsVulkanLibraryLoadable())
                    return "";

                nint vulkanModule = LoadLibrary("vulkan-1.dll");
                if (vulkanModule != nint.Zero)
                {
                    try
                    {
                        nint getVersionProc = GetProcAddress(vulkanModule, "vkGetInstanceProcAddr");
                        if (getVersionProc != nint.Zero)
                        {
                            return "Vulkan 1.0+";
                        }
                    }
                    finally
                    {
                        // Runs even on the early return, so the module handle from LoadLibrary is
                        // always passed to FreeLibrary once it is non-zero.
                        FreeLibrary(vulkanModule);
                    }
                }
            }
            catch
            {
            }

            return "";
        }

        /// <summary>
        /// Never returns null; if an exception escapes after devices were added, the list is
        /// returned with what it already holds.
        /// </summary>
        public static List<VulkanDeviceInfo> DetectVulkanDevices()
        {
            var devices = new List<VulkanDeviceInfo>();

            if (!IsVulkanAvailable())
            {
                Console.WriteLine("Vulkan not available");
                return devices;
            }

            try
            {
                var vulkanDevices = EnumerateVulkanDevices();
                if (vulkanDevices.Any())
                {
                    devices.AddRange(vulkanDevices);
                }

                // The fallbacks run only when the previous step added nothing.
                if (!devices.Any())
                {
                    var fallbackDevices = DetectVulkanFallback();
                    devices.AddRange(fallbackDevices);
                }

                if (!devices.Any())
                {
                    var registryDevices = DetectVulkanFallback();
                    devices.AddRange(registryDevices);
                }

                LogVulkanDevices(devices);

            }
            catch (Exception ex)
            {
                Console.WriteLine("Vulkan detection error: " + ex.Message);
            }

            return devices;
        }

        /// <summary>
        /// Returns an empty list when vulkaninfo gives no output or when parsing throws, since the
        /// initial list is then kept.
        /// </summary>
        private static List<VulkanDeviceInfo> EnumerateVulkanDevices()
        {
            var devices = new List<VulkanDeviceInfo>();

            try
            {
                string vulkanInfo = ExecuteVulkanInfo();
                if (string.IsNullOrEmpty(vulkanInfo))
                    return devices;

                devices = ParseVulkanInfoConsole(vulkanInfo);

            }
            catch (Exception ex)
            {
                Console.WriteLine("Vulkan device enumeration failed: " + ex.Message);
            }

            return devices;
        }

        /// <summary>
        /// Returns the standard output of "vulkaninfo --summary", or an empty string if the process
        /// cannot start, runs past the timeout or throws; standard error is read but discarded.
        /// </summary>
        private static string ExecuteVulkanInfo()
        {
            try
            {
                var processInfo = new ProcessStartInfo
                {
                    FileName = "vulkaninfo",
                    Arguments = "--summary",
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    UseShellExecute = false,
                    CreateNoWindow = true
                };

                using var process = new Process();
                process.StartInfo = processInfo;

                if (!process.Start())
                    return "";

                var outputTask = process.StandardOutput.ReadToEndAsync();
                var errorTask = process.StandardError.ReadToEndAsync();

                // Waits at most 3000 ms; on timeout a kill is tried, a failed kill is ignored, and
                // any partial output is dropped.
                if (!process.WaitForExit(3000))
                {
                    try
                    {
                        process.Kill();
                    }
                    catch
                    {
                    }
                    return "";
                }

                // Both streams are drained while the process runs, so a full pipe buffer does not
                // block the tool before it exits.
                process.WaitForExit();
                errorTask.Wait();
                // The process has exited and stderr is drained, so Result returns the collected
                // text.
                return outputTask.Result;
            }
            catch
            {
                return "";
            }
        }
    }
}

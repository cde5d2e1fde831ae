/*
 * Runs a WMI query over Win32_VideoController and keeps each controller whose name passes a vendor
 * check. Each match becomes a VulkanDeviceInfo that assumes graphics and compute queues. The
 * vendor check lowercases the name and tests it against three groups of fixed substrings, and each
 * group has its own accept rule. An exception ends the loop and returns whatever devices were
 * added before it.
 */
using System.Linq;
using System.Management;

namespace RalbeNor;

/// <summary>
/// Vulkan GPU Detection – prüft ob eine Vulkan-fähige GPU verfügbar ist.
/// Nutzt vkEnumerateInstanceVersion und Windows WMI für Vulkan-GPU-Erkennung.
/// </summary>
public partial class VulkanDetector
{
    // ═══════════════════════════════════════════════════════════════════════════
    // WINDOWS: WMI-basierte GPU-Erkennung
    // ═══════════════════════════════════════════════════════════════════════════

    /// <summary>
    /// Windows WMI: Erkennt Vulkan-GPUs anhand des GPU-Namens.
    /// </summary>
    /// <returns>Liste erkannter Vulkan-GPUs oder leere Liste</returns>
    private static List<VulkanDeviceInfo> DetectWindowsVulkanGpus()
    {
        var results = new List<VulkanDeviceInfo>();
        try
        {
            // The query runs on Task.Run so that a hanging WMI call can be abandoned by the timed
            // Wait; the task itself keeps running.
            var queryTask = Task.Run(() =>
            {
                using var searcher = new ManagementObjectSearcher("SELECT * FROM Win32_VideoController");
                return searcher.Get().Cast<ManagementObject>().ToList();
            });

            // If no result arrives within 3000 ms, the still-empty list is returned.
            if (!queryTask.Wait(3000))
                return results;

            foreach (var obj in queryTask.Result)
            {
                // Missing properties become empty strings, and an empty name then fails the vendor
                // check.
                var name = obj["Name"]?.ToString() ?? "";
                var driverVersion = obj["DriverVersion"]?.ToString() ?? "";

                if (!IsVulkanCapableVendor(name))
                    continue;

                var device = new VulkanDeviceInfo
                {
                    Name = name,
                    DriverVersion = driverVersion,
                    VendorName = ExtractVendorName(name),
                    IsComputeCapable = true,
                    SupportedQueues = new List<string> { "GRAPHICS", "COMPUTE" }
                };

                // VramSize is set only when the property exists and parses as an unsigned number;
                // otherwise it keeps its default.
                if (obj[global::p.a(24067)] != null &&
                    ulong.TryParse(obj[global::p.a(24067)].ToString(), out var vramSize))
                {
                    device.VramSize = vramSize;
                }

                // A single name substring picks the type: a match means integrated, and anything
                // else is treated as discrete.
                device.DeviceType = name.Contains(global::p.a(24078), StringComparison.OrdinalIgnoreCase)
                    ? VulkanDeviceType.IntegratedGpu
                    : VulkanDeviceType.DiscreteGpu;

                results.Add(device);
            }
        }
        catch { }

        return results;
    }

    // ═══════════════════════════════════════════════════════════════════════════
    // HILFSFUNKTIONEN
    // ═══════════════════════════════════════════════════════════════════════════

    /// <summary>
    /// Prüft ob ein GPU-Hersteller Vulkan-fähig ist.
    /// </summary>
    private static bool IsVulkanCapableVendor(string gpuName)
    {
        if (string.IsNullOrEmpty(gpuName))
            return false;

        // Lowercasing once lets every following Contains test match regardless of the name's case.
        var lowerName = gpuName.ToLower();

        // In the first two groups, a matching substring accepts the GPU unless one of three
        // exclusion substrings also appears.
        if (lowerName.Contains(global::p.a(24186)) ||
            lowerName.Contains(global::p.a(24189)) ||
            lowerName.Contains(global::p.a(23917)) ||
            lowerName.Contains(global::p.a(23924)))
        {
            return !lowerName.Contains(global::p.a(23934)) &&
                   !lowerName.Contains(global::p.a(21142)) &&
                   !lowerName.Contains(global::p.a(21048));
        }

        if (lowerName.Contains(global::p.a(21053)) ||
            lowerName.Contains(global::p.a(21452)))
        {
            return !lowerName.Contains(global::p.a(21488)) &&
                   !lowerName.Contains(global::p.a(21499)) &&
                   !lowerName.Contains(global::p.a(21500));
        }

        // The third group works the other way: the name must also contain one of three further
        // substrings.
        if (lowerName.Contains(global::p.a(21249)))
        {
            return lowerName.Contains(global::p.a(21259)) ||
                   lowerName.Contains(global::p.a(21271)) ||
                   lowerName.Contains(global::p.a(21272));
        }

        // Names that match no group are rejected.
        return false;
    }
}

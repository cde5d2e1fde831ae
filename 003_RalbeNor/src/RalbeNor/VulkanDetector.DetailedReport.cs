/*
 * Builds a multi-line text report on Vulkan support, and provides a helper that looks for a
 * library file on disk. The report first asks IsVulkanAvailable and GetVulkanVersion for status,
 * then gets its device list from DetectVulkanDevices when Vulkan is available and from
 * DetectVulkanFallback otherwise. It then adds per-device details, any frameworks from
 * DetectVulkanMLFrameworks, and a compute verdict. IsLibraryAvailable checks the given path first,
 * then the Bin folder under each VULKAN_SDK entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Management;
using System.Text.Json;
using System.IO;

namespace RalbeNor
{
    public partial class VulkanDetector
    {
        public static string GetDetailedVulkanReport()
        {
            var report = new StringBuilder();

            report.AppendLine("🔎 VULKAN DETECTION REPORT");
            report.AppendLine($"📦 Vulkan Version:          {DateTime.Now}");
            report.AppendLine();
            
            // Check if Vulkan is available
            bool vulkanAvailable = IsVulkanAvailable();
            
            // Get Vulkan version
            string vulkanVersion = GetVulkanVersion();
            
            report.AppendLine($"🎯 Vulkan for LLM:            {vulkanAvailable}");
            
            if (!string.IsNullOrEmpty(vulkanVersion))
            {
                report.AppendLine($"   API Version:           {vulkanVersion}");
            }
            
            report.AppendLine();
            
            // Detect Vulkan devices
            List<VulkanDeviceInfo> vulkanDevices;
            
            // Choosing the fallback when Vulkan is unavailable still lets the report list GPUs,
            // even without a working Vulkan API.
            if (vulkanAvailable)
            {
                vulkanDevices = DetectVulkanDevices();
            }
            else
            {
                vulkanDevices = DetectVulkanFallback();
            }
            
            // An empty device list returns early, so the frameworks and capabilities sections are
            // left out entirely.
            if (!vulkanDevices.Any())
            {
                report.AppendLine("   ❌ No Vulkan-capable GPUs detected");
                return report.ToString();
            }
            
            for (int i = 0; i < vulkanDevices.Count; i++)
            {
                var device = vulkanDevices[i];
                report.AppendLine($"   Device #{i + 1}: {device.Name}");
                report.AppendLine($"     🎯 Vendor:            {device.VendorName}");
                report.AppendLine($"     🎮 Type:              {device.DeviceType}");
                // The 1024.0 literal makes this a floating-point division, so fractions survive:
                // 12884901888 bytes becomes 12.0 GB, and 4294967296 × 1.5 bytes becomes 6.0 GB.
                report.AppendLine($"     💾 VRAM:              {device.VramSize / (1024.0 * 1024 * 1024):F1} GB");
                report.AppendLine($"     🚀 Vulkan Version:    {device.VulkanVersion}");
                report.AppendLine($"     🔢 Compute:           {device.IsComputeCapable}");
                report.AppendLine($"     🤖 ML Ready:          {device.IsMLReady}");
                
                // The queues line is written only when the device reports at least one queue.
                if (device.SupportedQueues.Any())
                {
                    report.AppendLine($"     📊 Queues:            {string.Join(", ", device.SupportedQueues)}");
                }
                
                report.AppendLine();
            }
            
            // Check for LLM compatibility
            var detectedFrameworks = DetectVulkanMLFrameworks();
            
            if (detectedFrameworks.Any())
            {
                report.AppendLine("🔍 Detected ML Frameworks:");
                foreach (var framework in detectedFrameworks)
                {
                    report.AppendLine($"   ✅ {framework}");
                }
                report.AppendLine();
            }
            
            // Vulkan capabilities
            report.AppendLine("🎯 Vulkan Capabilities:");
            // The number of devices flagged IsComputeCapable decides which verdict is printed.
            // Zero gives the warning lines.
            var computeDevices = vulkanDevices.Where(d => d.IsComputeCapable).ToList();
            
            if (computeDevices.Any())
            {
                report.AppendLine($"   ✅ Compute-capable devices: {computeDevices.Count} ready");
                report.AppendLine($"   💡 Ready for ML workloads");
            }
            else
            {
                report.AppendLine($"   ❌ No compute-capable devices found");
                report.AppendLine($"   ⚠️  Vulkan might not be suitable for ML");
            }
            
            return report.ToString();
        }

        private static bool IsLibraryAvailable(string libraryPath)
        {
            try
            {
                if (File.Exists(libraryPath))
                    return true;
                
                // Check Vulkan SDK environment variable
                string vulkanSdk = Environment.GetEnvironmentVariable("VULKAN_SDK");
                
                // An unset VULKAN_SDK yields an empty array, so the Any call below returns false.
                // A value like "C:\A;C:\B" checks C:\A\Bin and C:\B\Bin in turn.
                string[] sdkPaths = vulkanSdk?.Split(';') ?? new string[0];
                
                return sdkPaths.Any(path =>
                    File.Exists(Path.Combine(path, "Bin", libraryPath)));
            }
            catch
            {
                // Any exception from the file or path calls, such as invalid path characters, is
                // reported as the library being absent.
                return false;
            }
        }
    }
}

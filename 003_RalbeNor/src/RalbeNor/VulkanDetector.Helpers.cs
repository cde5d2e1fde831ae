using System;
using System.Collections.Generic;
using LanreviaLogHandler;

namespace RalbeNor
{
    public partial class VulkanDetector
    {
        /// <summary>
        /// True when the Vulkan loader can be loaded; the handle is released at once.
        /// </summary>
        private static bool IsVulkanLibraryLoadable()
        {
            try
            {
                var vulkanLib = LoadLibrary("vulkan-1.dll");
                if (vulkanLib == IntPtr.Zero)
                    return false;
                FreeLibrary(vulkanLib);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Takes the vendor from an adapter name, e.g. "NVIDIA GeForce RTX 3060" gives "NVIDIA".
        /// </summary>
        private static string ExtractVendorName(string gpuName)
        {
            foreach (var vendor in new[] { "NVIDIA", "AMD", "Intel" })
            {
                if (gpuName.Contains(vendor, StringComparison.OrdinalIgnoreCase))
                    return vendor;
            }
            return "Unknown";
        }

        private static void LogVulkanDevices(List<VulkanDeviceInfo> devices)
        {
            LogHandler.LogInfo($"Vulkan devices found: {devices.Count}");
            foreach (var device in devices)
            {
                LogHandler.LogInfo($"Vulkan device: {device.Name} ({device.VendorName}, {device.DeviceType}, VRAM {device.VramSize} bytes, ML ready: {device.IsMLReady})");
            }
        }
    }
}

/*
 * Probes Windows for Vulkan support without calling the Vulkan API. A registry scan of driver
 * entries yields at most one generic device, and fixed System32 paths are checked for
 * Vulkan-related libraries. The static methods share no state and can run in any order.
 */
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using RalbeNor.Platforms.Windows;

namespace RalbeNor
{
    public partial class VulkanDetector
    {
        /// <summary>
        /// Maps a vendor id to a display name. An unlisted id falls back to its uppercase hex
        /// without padding, so 0x1ab becomes "Unknown (0x1AB)".
        /// </summary>
        private static string GetVendorName(uint vendorId) => vendorId switch
        {
            0x10DE => "NVIDIA",
            0x8086 => "Intel",
            0x1002 => "AMD",
            0x5143 => "Qualcomm",
            0x1010 => "ARM",
            0x13B5 => "Imagination",
            _ => $"Unknown (0x{vendorId:X})"
        };

        public static List<VulkanDeviceInfo> DetectVulkanFallback()
        {
            var devices = new List<VulkanDeviceInfo>();
            try
            {
                using var subKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Software\Vulkan\Drivers");
                if (subKey != null)
                {
                    var valueNames = subKey.GetValueNames();
                    // Value names are used as driver file paths. The first one that has data and
                    // exists on disk adds a single generic device and ends the scan, so the list
                    // holds zero or one entry.
                    for (int i = 0; i < valueNames.Length; i++)
                    {
                        var name = valueNames[i];
                        if (subKey.GetValue(name) != null)
                        {
                            if (File.Exists(name))
                            {
                                devices.Add(new VulkanDeviceInfo
                                {
                                    Name = "Generic Vulkan Device",
                                    VendorName = "Unknown",
                                    IsComputeCapable = true
                                });
                                break;
                            }
                        }
                    }
                }
            }
            catch { }
            return devices;
        }

        public static List<string> DetectVulkanMLFrameworks()
        {
            var results = new List<string>();
            if (IsLibraryAvailable(@"C:\Windows\System32\vulkan-1.dll")) results.Add("Vulkan_API_Native");
            // Validation layers count if the file exists, even when IsLibraryAvailable reports
            // false.
            if (File.Exists(@"C:\Windows\System32\VkLayer_khronos_validation.dll") || 
                IsLibraryAvailable(@"C:\Windows\System32\VkLayer_khronos_validation.dll"))
                results.Add("Vulkan_Validation_Layers");
            if (IsLibraryAvailable(@"C:\Windows\System32\arm_compute_library.dll")) results.Add("ArmNN_Compute_Library");
            return results;
        }
    }
}

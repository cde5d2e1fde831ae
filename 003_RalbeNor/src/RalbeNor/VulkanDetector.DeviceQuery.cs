/*
 * Builds a VulkanDeviceInfo summary for one Vulkan physical device by calling native Vulkan query
 * functions declared elsewhere in this partial class. QueryVulkanDevice reads the device
 * properties, sums device-local memory heaps as VRAM and scans queue families for compute and
 * graphics support. It then decodes the packed API version through GetVulkanVersionString. Any
 * exception during the query is printed to the console and becomes a null result.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text.Json;

namespace RalbeNor
{
    /// <summary>
    /// NATIVE VULKAN GPU DETECTOR VIA FREE VULKAN-1.DLL
    /// Самостоятельное определение Vulkan-совместимости и GPU-возможностей
    /// Независимо от LLamaSharp, как эталонное решение
    /// </summary>
    public partial class VulkanDetector
    {
        /// <summary>
        /// Получить полную информацию о GPU через Vulkan
        /// </summary>
        private static VulkanDeviceInfo? QueryVulkanDevice(nint physicalDevice)
        {
            try
            {
                // Получить properties устройства
                vkGetPhysicalDeviceProperties(physicalDevice, out VkPhysicalDeviceProperties props);
                
                // Получить memory properties
                vkGetPhysicalDeviceMemoryProperties(physicalDevice, out VkPhysicalDeviceMemoryProperties memProps);
                
                // Подсчитать VRAM
                ulong vram = 0;
                
                // Only device-local heaps count toward VRAM; e.g. an 8 GiB device-local heap plus
                // a 16 GiB host heap gives vram = 8 GiB.
                for (int i = 0; i < memProps.memoryHeapCount; i++)
                {
                    var heap = memProps.memoryHeaps[i];
                    if ((heap.flags & 0x00000001) != 0) // VK_MEMORY_HEAP_DEVICE_LOCAL_BIT
                    {
                        vram += heap.size;
                    }
                }

                // Проверить compute queues
                uint queueFamilyCount = 0;
                // This first call passes no array, so it only fills queueFamilyCount, which sizes
                // the buffer below.
                vkGetPhysicalDeviceQueueFamilyProperties(physicalDevice, ref queueFamilyCount, nint.Zero);
                
                bool hasCompute = false;
                bool hasGraphics = false;

                if (queueFamilyCount > 0)
                {
                    nint queueFamilyPropsPtr = Marshal.AllocHGlobal((int)queueFamilyCount * Marshal.SizeOf<VkQueueFamilyProperties>());
                    try
                    {
                        // The count is passed by ref, so the loop uses whatever value this second
                        // call leaves in it.
                        vkGetPhysicalDeviceQueueFamilyProperties(physicalDevice, ref queueFamilyCount, queueFamilyPropsPtr);
                        
                        for (int i = 0; i < queueFamilyCount; i++)
                        {
                            // Each element is read at offset i times the marshalled struct size,
                            // so the managed layout of VkQueueFamilyProperties must match the
                            // native one.
                            var qProps = Marshal.PtrToStructure<VkQueueFamilyProperties>(
                                queueFamilyPropsPtr + (i * Marshal.SizeOf<VkQueueFamilyProperties>()));
                            
                            if ((qProps.queueFlags & 0x00000002) != 0) // VK_QUEUE_COMPUTE_BIT
                                hasCompute = true;
                            if ((qProps.queueFlags & 0x00000001) != 0) // VK_QUEUE_GRAPHICS_BIT
                                hasGraphics = true;
                        }
                    }
                    finally
                    {
                        Marshal.FreeHGlobal(queueFamilyPropsPtr);
                    }
                }
                    
                // A device counts as ML-ready only with a compute queue and at least 1073741824
                // bytes (1 GiB) of device-local memory. The driver version is stored as the raw
                // number, not split into parts.
                var info = new VulkanDeviceInfo
                {
                    Name = props.deviceName ?? "Unknown",
                    VendorName = GetVendorName(props.vendorID),
                    VendorId = props.vendorID,
                    DeviceId = props.deviceID,
                    DeviceType = props.deviceType,
                    VramSize = vram,
                    VulkanVersion = GetVulkanVersionString(props.apiVersion),
                    DriverVersion = props.driverVersion.ToString(),
                    IsComputeCapable = hasCompute,
                    IsMLReady = hasCompute && vram >= 1073741824 // >= 1GB
                };

                // Graphics is added before Compute, and no other queue types are listed.
                if (hasGraphics)
                    info.SupportedQueues.Add("Graphics");
                if (hasCompute)
                    info.SupportedQueues.Add("Compute");

                return info;
            }
            catch (Exception ex)
            {
                // Callers must handle null on any failure.
                Console.WriteLine($"Vulkan query error: {ex.Message}");
                return null;
            }
        }

        /// <summary>
        /// Получить версию Vulkan
        /// </summary>
        private static string GetVulkanVersionString(uint apiVersion)
        {
            // Fields come from bit offsets 22 and 12 and the low 12 bits; e.g. apiVersion = (1 <<
            // 22) | (3 << 12) | 250 yields "1.3.250".
            uint major = (apiVersion >> 22) & 0x3FF;
            uint minor = (apiVersion >> 12) & 0x3FF;
            uint patch = apiVersion & 0xFFF;
            return $"{major}.{minor}.{patch}";
        }
    }
}

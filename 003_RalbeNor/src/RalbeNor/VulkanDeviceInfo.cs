using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace RalbeNor
{
    public class VulkanDeviceInfo
    {
        public string Name { get; set; }
        public string VendorName { get; set; }
        public uint VendorId { get; set; }
        public uint DeviceId { get; set; }
        public VulkanDeviceType DeviceType { get; set; }
        public ulong VramSize { get; set; }
        public string VulkanVersion { get; set; }
        public string DriverVersion { get; set; }
        public bool IsComputeCapable { get; set; }
        public bool IsMLReady { get; set; }
        public List<string> SupportedQueues { get; set; } = new List<string>();
    }

    // The Vulkan C API's types that VulkanDetector's imports name, laid out as the API defines them (64-bit).
    public enum VkResult { Success = 0 }

    [StructLayout(LayoutKind.Sequential)]
    public struct VkInstanceCreateInfo
    {
        public int sType;
        public IntPtr pNext;
        public uint flags;
        public IntPtr pApplicationInfo;
        public uint enabledLayerCount;
        public IntPtr ppEnabledLayerNames;
        public uint enabledExtensionCount;
        public IntPtr ppEnabledExtensionNames;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct VkPhysicalDeviceProperties
    {
        public uint apiVersion;
        public uint driverVersion;
        public uint vendorID;
        public uint deviceID;
        public VulkanDeviceType deviceType;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string deviceName;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] pipelineCacheUUID;
        // VkPhysicalDeviceLimits (4 bytes of alignment padding, then 504 bytes) and VkPhysicalDeviceSparseProperties (20 bytes, 4 of tail padding).
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 532)]
        public byte[] limitsAndSparseProperties;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct VkMemoryHeap
    {
        public ulong size;
        public uint flags;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct VkPhysicalDeviceMemoryProperties
    {
        public uint memoryTypeCount;
        // 32 VkMemoryType entries of two uints each (propertyFlags, heapIndex).
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public uint[] memoryTypes;
        public uint memoryHeapCount;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public VkMemoryHeap[] memoryHeaps;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct VkQueueFamilyProperties
    {
        public uint queueFlags;
        public uint queueCount;
        public uint timestampValidBits;
        public uint minImageTransferGranularityWidth;
        public uint minImageTransferGranularityHeight;
        public uint minImageTransferGranularityDepth;
    }
}

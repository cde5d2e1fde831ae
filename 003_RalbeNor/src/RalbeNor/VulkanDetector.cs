/*
 * Reports whether a Vulkan loader is present by trying to load the loader library through kernel32
 * and releasing it at once. If that fails, it falls back to looking for implicit layer entries
 * under three HKLM registry keys. Any exception in either check yields false rather than
 * propagating. The Vulkan entry points are stdcall P/Invoke imports of "vulkan-1", which bind only
 * when first called, so declaring them does not require the library to exist.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace RalbeNor
{
    public partial class VulkanDetector
    {
        [DllImport("vulkan-1", CallingConvention = CallingConvention.StdCall)]
        private static extern VkResult vkEnumerateInstanceVersion(out uint pApiVersion);

        [DllImport("vulkan-1", CallingConvention = CallingConvention.StdCall)]
        private static extern VkResult vkCreateInstance(ref VkInstanceCreateInfo pCreateInfo,
                                                       IntPtr pAllocator,
                                                       out IntPtr pInstance);

        [DllImport("vulkan-1", CallingConvention = CallingConvention.StdCall)]
        private static extern void vkDestroyInstance(IntPtr instance, IntPtr pAllocator);

        [DllImport("vulkan-1", CallingConvention = CallingConvention.StdCall)]
        private static extern VkResult vkEnumeratePhysicalDevices(IntPtr instance,
                                                                 ref uint pPhysicalDeviceCount,
                                                                 IntPtr pPhysicalDevices);

        [DllImport("vulkan-1", CallingConvention = CallingConvention.StdCall)]
        private static extern void vkGetPhysicalDeviceProperties(IntPtr physicalDevice,
                                                                out VkPhysicalDeviceProperties pProperties);

        [DllImport("vulkan-1", CallingConvention = CallingConvention.StdCall)]
        private static extern void vkGetPhysicalDeviceMemoryProperties(IntPtr physicalDevice,
                                                                      out VkPhysicalDeviceMemoryProperties pMemoryProperties);

        [DllImport("vulkan-1", CallingConvention = CallingConvention.StdCall)]
        private static extern void vkGetPhysicalDeviceQueueFamilyProperties(IntPtr physicalDevice,
                                                                           ref uint pQueueFamilyPropertyCount,
                                                                           IntPtr pQueueFamilyProperties);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern IntPtr GetProcAddress(IntPtr hModule, string lpProcName);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern IntPtr LoadLibrary(string lpLibFileName);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool FreeLibrary(IntPtr hModule);

        /// <summary>
        /// Each flag is a single distinct bit, so they can be combined with OR and tested with AND
        /// against a queue family's flag mask.
        /// </summary>
        public const uint VK_QUEUE_GRAPHICS_BIT = 0x00000001;
        public const uint VK_QUEUE_COMPUTE_BIT = 0x00000002;
        public const uint VK_QUEUE_TRANSFER_BIT = 0x00000004;

        public static bool IsVulkanAvailable()
        {
            try
            {
                // A nonzero handle means the library was found through the normal DLL search
                // order.
                var vulkanLib = LoadLibrary("vulkan-1.dll");
                if (vulkanLib != IntPtr.Zero)
                {
                    // Only presence matters, so the handle is released immediately to balance the
                    // load count this call added.
                    FreeLibrary(vulkanLib);
                    return true;
                }

                // Reached when the library cannot be loaded, for example when it is not on the
                // search path.
                return CheckVulkanInRegistry();
            }
            catch
            {
                // Covers failures such as kernel32 itself being unavailable on a non-Windows host.
                return false;
            }
        }

        private static bool CheckVulkanInRegistry()
        {
            try
            {
                // A key counts only if it exists and holds at least one value; an empty key is not
                // taken as evidence.
                using (var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Khronos\Vulkan\ImplicitLayers"))
                {
                    if (key != null && key.GetValueNames().Length > 0)
                        return true;
                }

                // WOW6432Node is the 32-bit registry view on 64-bit Windows, so 32-bit layer
                // registrations are checked too.
                using (var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\WOW6432Node\Khronos\Vulkan\ImplicitLayers"))
                {
                    if (key != null && key.GetValueNames().Length > 0)
                        return true;
                }

                using (var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Vulkan\Implicit Layers"))
                {
                    if (key != null && key.GetValueNames().Length > 0)
                        return true;
                }
            }
            catch
            {
            }

            // Reached when all three keys are missing or empty, or when reading the registry
            // threw.
            return false;
        }
    }
}

/*
 * Turns the text printed by a Vulkan info console tool into a list of device records. Each "Device
 * Name:" line closes the record being filled and opens a new one. The lines after it set the
 * version, vendor, device type and queue support by substring matching. The last record is added
 * after the loop, because no later header closes it.
 */
using System.Management;
using Microsoft.Win32;

namespace RalbeNor;

public partial class VulkanDetector
{
    private static List<VulkanDeviceInfo> ParseVulkanInfoConsole(string output)
    {
        var devices = new List<VulkanDeviceInfo>();
        // Trim on each line also drops the '\r' left by CRLF output after splitting on '\n'.
        var lines = output.Split('\n');
        
        bool inDeviceSection = false;
        // Until the first header, currentDevice is null, so earlier lines are ignored.
        VulkanDeviceInfo? currentDevice = null;
        
        for (int i = 0; i < lines.Length; i++)
        {
            string line = lines[i].Trim();
            
            // Начало секции устройства
            if (line.StartsWith("Device Name:") && line.Contains(":"))
            {
                // A new header closes the previous device, so it is stored before being replaced.
                if (currentDevice != null)
                {
                    devices.Add(currentDevice);
                }
                
                currentDevice = new VulkanDeviceInfo();
                inDeviceSection = true;
                
                // Only the text between the first and second colon is kept, so "Device Name: A:B"
                // yields "A".
                var parts = line.Split(':');
                if (parts.Length > 1)
                {
                    currentDevice.Name = parts[1].Trim();
                }
            }
            else if (inDeviceSection && currentDevice != null)
            {
                // Версии
                if (line.Contains("apiVersion"))
                {
                    // Takes the first dotted triple on the line, so "apiVersion = 1.3.250
                    // (4206842)" gives "1.3.250".
                    var match = System.Text.RegularExpressions.Regex.Match(line, @"(\d+\.\d+\.\d+)");
                    if (match.Success)
                    {
                        currentDevice.VulkanVersion = match.Groups[1].Value;
                    }
                }
                // Vendor ID
                else if (line.Contains("vendorID"))
                {
                    // The hex digits after "0x" are parsed as a number, so "0x1a" becomes 26. A
                    // failed parse leaves the vendor fields unchanged.
                    var match = System.Text.RegularExpressions.Regex.Match(line, @"0x([0-9A-Fa-f]+)");
                    if (match.Success && uint.TryParse(match.Groups[1].Value, 
                        System.Globalization.NumberStyles.HexNumber, null, out uint vendorId))
                    {
                        currentDevice.VendorId = vendorId;
                        currentDevice.VendorName = GetVendorName(vendorId);
                    }
                }
                // Device Type
                else if (line.Contains("deviceType"))
                {
                    // If no known type text is found, DeviceType keeps its earlier value.
                    if (line.Contains("DISCRETE_GPU"))
                    {
                        currentDevice.DeviceType = VulkanDeviceType.DiscreteGpu;
                    }
                    else if (line.Contains("INTEGRATED_GPU"))
                    {
                        currentDevice.DeviceType = VulkanDeviceType.IntegratedGpu;
                    }
                    else if (line.Contains("VIRTUAL_GPU"))
                    {
                        currentDevice.DeviceType = VulkanDeviceType.VirtualGpu;
                    }
                    else if (line.Contains("CPU"))
                    {
                        currentDevice.DeviceType = VulkanDeviceType.Cpu;
                    }
                }
                // Очереди
                else if (line.Contains("queueFlags") || line.Contains("Queue"))
                {
                    // A single line may add both queues. The Contains checks stop repeated queue
                    // families from adding duplicate entries.
                    if (line.Contains("QUEUE_GRAPHICS_BIT"))
                    {
                        if (!currentDevice.SupportedQueues.Contains("Graphics"))
                        {
                            currentDevice.SupportedQueues.Add("Graphics");
                        }
                    }
                    if (line.Contains("QUEUE_COMPUTE_BIT"))
                    {
                        if (!currentDevice.SupportedQueues.Contains("Compute"))
                        {
                            currentDevice.SupportedQueues.Add("Compute");
                        }
                        currentDevice.IsComputeCapable = true;
                    }
                }

                if (line.StartsWith("Device Name:") && line != lines[0])
                {
                    inDeviceSection = false;
                }
            }
        }
        
        // Добавляем последнее устройство
        if (currentDevice != null)
        {
            // The last device has no later header to close it, so it is added here.
            devices.Add(currentDevice);
        }
        
        return devices;
    }
}

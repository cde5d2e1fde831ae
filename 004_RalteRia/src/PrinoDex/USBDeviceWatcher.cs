/*
 * Reports whether any image scanner that Windows enumerates has a name containing the given text,
 * blocking until the lookup finishes.
 */
using System;
using System.Linq;
using Windows.Devices.Enumeration;

namespace PrinoDex
{
    public class USBDeviceWatcher
    {
        public bool IsScannerConnected(string scannerName)
        {
            // A blank name never matches, so it returns false without querying devices.
            if (string.IsNullOrWhiteSpace(scannerName))
                return false;

            var devices = DeviceInformation
                .FindAllAsync(DeviceClass.ImageScanner)
                .GetAwaiter()
                .GetResult();

            if (!devices.Any())
                return false;

            // Ordinal substring match that ignores case: "scan" matches "My Scanner".
            return devices.Any(d =>
                d.Name.Contains(scannerName, StringComparison.OrdinalIgnoreCase)
            );
        }
    }
}

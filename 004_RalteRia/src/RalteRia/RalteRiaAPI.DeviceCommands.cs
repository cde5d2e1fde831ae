/*
 * Exposes device operations, most of which hand a private routine to the dispatcher's Execute and
 * return its result. Paper sizes come from a stored list, and capability support is queried
 * directly through the TWAIN API on the device handle.
 */
using System.Drawing;

namespace RalteRia;

public partial class RalteRiaAPI
{
    public List<PaperSizeInfo>? GetAvailablePageSizes()
    {
        return paperSizes;
    }

    public List<string>? GetDPI() => dispatcher.Execute(ReadCapabilityFloatValues);

    public ActionResult<bool> Calibrate() => dispatcher.Execute(AcquireImage);

    public ActionResult<bool> Clean() => dispatcher.Execute(ShowSourceUi);

    public ActionResult<bool> NeedsCalibration() => dispatcher.Execute(ReadCapabilityValues);

    public ActionResult<bool> IsFeederLoaded() => dispatcher.Execute(IsFeederLoaded2);

    public ActionResult<List<Bitmap>> Scan() => dispatcher.Execute(AcquireImages);

    private bool IsDeviceNameMatch()
    {
        // Compares against a string-table entry, ignoring case under the current culture.
        return string.Equals(currentSourceName, StringTable.GetString(14188), StringComparison.CurrentCultureIgnoreCase);
    }

    public bool GetCustomCapNumeric(ushort capNumeric)
    {
        // With no device handle, no query is made.
        if (deviceHandle != IntPtr.Zero)
        {
            var supported = Valnodor.TwainAPI.DTWAIN_IsCapSupported(deviceHandle, capNumeric);
            // Only a result of exactly 1 counts as supported.
            return supported == 1;
        }

        return false;
    }
}

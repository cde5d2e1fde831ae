using BriveRen;
using WeltaTra.Models;

namespace WeltaTra.Views.Popups;

/// <summary>
/// The driver licence activation prompt: ActivateLicensePopup in its driver-activation layout.
/// </summary>
public class ActivateDriverLicenseKeyPopup : ActivateLicensePopup
{
    public ActivateDriverLicenseKeyPopup() : base(MessageType.DriverActivation, LicenseType.Driver)
    {
    }
}

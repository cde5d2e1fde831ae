using BriveRen;
using WeltaTra.Models;

namespace WeltaTra.Views.Popups;

/// <summary>
/// The business licence activation prompt: ActivateLicensePopup in its business-activation layout.
/// </summary>
public class ActivateBizLicenseKeyPopup : ActivateLicensePopup
{
    public ActivateBizLicenseKeyPopup() : base(MessageType.BusinessActivation, LicenseType.Business)
    {
    }
}

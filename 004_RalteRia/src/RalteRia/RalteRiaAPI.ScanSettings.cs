/*
 * Pushes the stored scan options to the device, setting resolution and paper size first, then
 * applying each optional feature only when its capability check returns true.
 */
namespace RalteRia
{
    public partial class RalteRiaAPI
    {
        private void ApplyScanSettings()
        {
            this.TrySetResolution(DPI);
            // If the requested page size is rejected, the layout falls back to LAYOUT_NONE, and
            // the result of that fallback call is ignored.
            if (!SetPaperSize(PageSize))
            {
                SetPaperSize(ScanLayout.LAYOUT_NONE);
            }
            if (this.HasAutoDeskew())
            {
                TrySetAutoDeskew(AutoDeskew);
            }
            if (this.HasAutoBorderDetection())
            {
                SetAutoBorderDetect(AutoCrop);
            }
            this.ApplyColorMode(Color);
            if (IsAutoRotateSupported())
            {
                TrySetAutoRotate(AutoRotate);
            }
            if (this.IsBlankPageDetectionEnabled())
            {
                ApplyBlankPageDetection(BlankPageRemoval);
            }
            if (IsDuplex())
            {
                EnableDuplex(Duplex);
            }
        }
    }
}

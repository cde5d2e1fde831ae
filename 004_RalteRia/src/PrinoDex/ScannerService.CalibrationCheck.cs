using RalteRia;

namespace PrinoDex
{
    public partial class ScannerService: IScannerService
    {

        public bool IsCalibrated()
        {
            try
            {
                var needsCalibration = twainApi.NeedsCalibration();
                // Answers true only when the driver query succeeds and reports that no calibration
                // is needed.
                if (needsCalibration.Success && needsCalibration.Data == false)
                {
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                // Any exception from the driver counts as not calibrated.
                return false;
            }
        }
    }
}

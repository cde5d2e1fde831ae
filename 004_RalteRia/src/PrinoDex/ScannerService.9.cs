using RalteRia;
using RalteRia.Types;

namespace PrinoDex
{
    public partial class ScannerService: IScannerService
    {
        RalteRiaAPI twainApi = null!;

        public bool IsCalibrated()
        {
            try
            {
                var needsCalibration = twainApi.NeedsCalibration();
                // Answers true only when the driver query succeeds and its flag is true; a false
                // or missing flag gives false.
                if (needsCalibration.Success && needsCalibration.Data == true)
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

/*
 * Copies the scan options onto the shared twainApi object, casting service enums to the library's
 * enums.
 */
using RalteRia;
using Valnodor.TwainDSM.Net;
using System;
namespace PrinoDex;
public partial class ScannerService : IScannerService
{
    private void ApplyScanSettings(ScanMode mode, ScanDPI dpi, PageSize pageSize, bool duplex, bool autoCrop, bool autoDeskew, bool autoRotate, bool blankRemoval, bool showUI = false)
    {
        // If a setter throws, later assignments are skipped and no error reaches the caller.
        try
        {
            // Casts keep numeric values, so these enums must match their RalteRia counterparts by
            // value.
            twainApi.Color = (RalteRia.ScanColor)mode;


            twainApi.PageSize = (ScanLayout)pageSize; ;
            twainApi.AutoCrop = autoCrop;


            twainApi.Duplex = duplex;

            twainApi.DPI = (RalteRia.ScanDPI)dpi;

            twainApi.AutoDeskew = autoDeskew;
            twainApi.AutoRotate = autoRotate;

            twainApi.ShowTwainUI = showUI;
            twainApi.BlankPageRemoval = blankRemoval;
        }
        catch (Exception)
        {
        }
    }
}

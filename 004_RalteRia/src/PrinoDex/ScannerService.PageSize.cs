using System.Drawing;
using RalteRia;

/// <summary>
/// Implementation of the IScannerService interface using TWAIN.
/// </summary>
namespace PrinoDex
{
    public partial class ScannerService : IScannerService
    {
        /// <summary>
        /// Compute the physical size of a page in device pixels 
        /// based on standard paper dimensions and DPI.
        /// 
        /// Example:
        /// - US Letter = 8.5 x 11 inches
        /// - At 300 DPI → 2550 x 3300 pixels
        /// </summary>
        public Size GetPageSize(PageSize pageSize, int dPI)
        {
            Size size = new Size(100, 100); // default

            // Each case yields hundredths of an inch, which is also the pixel count at 100 DPI.
            switch (pageSize)
            {
                case PageSize.LAYOUT_LEGAL:
                    size = new Size(850, 1400); // 8.5 in × 14 in at 100 DPI
                    break;
                case PageSize.LAYOUT_LETTER:
                    size = new Size(850, 1100); // 8.5 in × 11 in
                    break;
                case PageSize.LAYOUT_A4:
                    // At 300 DPI this gives 827*300/100 = 2481 by 1169*300/100 = 3507 pixels.
                    size = new Size(827, 1169); // ISO 216 A4 at 100 DPI
                    break;
                case PageSize.LAYOUT_ISOB5:
                    size = new Size(693, 984);
                    break;
                case PageSize.LAYOUT_A5:
                    // Integer division truncates, so at 150 DPI the width is 583*150/100 = 874,
                    // not 874.5.
                    size = new Size(583, 827);
                    break;
                case PageSize.LAYOUT_A6:
                    size = new Size(413, 583);
                    break;
                case PageSize.LAYOUT_BUS_CARD:
                    // Width exceeds height here, so the card comes out landscape, unlike the other
                    // sizes.
                    size = new Size(354, 217); // ~3.54 in × 2.17 in business card
                    break;
                // Any unlisted layout gets the business-card size.
                default:
                    size = new Size(354, 217);
                    break;
            }

            // Convert from inches*100 to device pixels
            return new Size(size.Width * dPI / 100, size.Height * dPI / 100);
        }
    }
}

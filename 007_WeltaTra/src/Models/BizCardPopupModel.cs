/*
 * Bundles the front and back SkiaSharp bitmaps of one card, its contact, and the operation to
 * perform, which defaults to None.
 */
using SkiaSharp;

namespace WeltaTra.Models;

public class BizCardPopupModel
{
    public SKBitmap? FrontImage { get; set; }
    public SKBitmap? BackImage { get; set; }
    public BizCardContactModel? BizCardContactModel { get; set; }
    public CardOperationType CardOperationType { get; set; } = CardOperationType.None;
}

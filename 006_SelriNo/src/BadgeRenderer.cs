/*
 * Renders badge, label and wristband images with SkiaSharp from a print template, a record of
 * person data and optional age rules. The public methods pick a resolution, screen at 96 dpi or
 * print at 300 dpi, and pass it to one shared routine. That routine sizes a white bitmap from the
 * template's inches, parses the template's JSON field mappings and dispatches on the template type
 * to one drawing method. Each drawing method lays out text with a running position in units scaled
 * from 96 dpi, looks up optional mappings by slot name and falls back to fixed text when a slot is
 * absent. A thin border is drawn last, and any failure yields null instead of an image.
 */
using SkiaSharp;
using QualaNor;
using SelriNo;

namespace SelriNo;

/// <summary>
/// Keeps no per-render state beyond one barcode service, so a single renderer can produce many
/// images in sequence. Each render builds its own bitmap, canvas, fonts and paints.
/// </summary>
public class BadgeRenderer
{
    /// <summary>
    /// Layout units in every drawing method are pixels at this density, so a preview uses them one
    /// to one.
    /// </summary>
    private const float SCREEN_DPI = 96f;
    /// <summary>
    /// Print output multiplies every layout unit by 300/96 = 3.125, so an 8-unit pad becomes 25
    /// pixels.
    /// </summary>
    private const float PRINT_DPI = 300f;
    /// <summary>
    /// Created once per renderer and reused for every barcode slot across all template types.
    /// </summary>
    private readonly BarcodeService _barcodeService = new();

    /// <summary>
    /// Returns a bitmap the caller must dispose, or null if rendering threw.
    /// </summary>
    public SKBitmap? RenderPreview(PrintTemplate template, BadgePrintData data, List<AgeRule>? ageRules = null)
        => RenderBadge(template, data, ageRules, SCREEN_DPI);

    /// <summary>
    /// Uses the same layout as the preview, only larger: a 3.5 by 2.25 inch template becomes 1050
    /// by 675 pixels instead of 336 by 216.
    /// </summary>
    public SKBitmap? RenderForPrint(PrintTemplate template, BadgePrintData data, List<AgeRule>? ageRules = null)
        => RenderBadge(template, data, ageRules, PRINT_DPI);

    /// <summary>
    /// Encodes the preview as PNG bytes. The bitmap, image and encoded data are all disposed before
    /// returning, so only the byte array survives.
    /// </summary>
    public byte[]? RenderPreviewPng(PrintTemplate template, BadgePrintData data, List<AgeRule>? ageRules = null)
    {
        using var bitmap = RenderPreview(template, data, ageRules);
        // A failed render comes back as null rather than as an exception.
        if (bitmap == null) return null;
        using var image = SKImage.FromBitmap(bitmap);
        using var encoded = image.Encode(SKEncodedImageFormat.Png, 100);
        return encoded.ToArray();
    }

    private SKBitmap? RenderBadge(PrintTemplate template, BadgePrintData data,
        List<AgeRule>? ageRules, float dpi)
    {
        try
        {
            // Casting truncates, so a fractional pixel is dropped: 2.1 inches at 96 dpi is 201.6
            // and becomes 201 pixels.
            int w = (int)(template.WidthInches * dpi);
            int h = (int)(template.HeightInches * dpi);

            // The bitmap is not in a using block because ownership passes to the caller on
            // success; the canvas only draws into it.
            var bitmap = new SKBitmap(w, h);
            using var canvas = new SKCanvas(bitmap);
            // Clearing to white gives every template an opaque white background beneath the
            // drawing.
            canvas.Clear(SKColors.White);

            // This is never null. A missing, empty or malformed mapping string yields an empty
            // list, which makes every slot lookup fall back to its default.
            var mappings = DeserializeFieldMappings(template.FieldMappingsJson);
            // Design units are defined at 96 dpi, so scale is 1 for a preview and 3.125 for print.
            // Every size and offset below is multiplied by it.
            float scale = dpi / SCREEN_DPI;

            // Each template type has its own drawing method; an unrecognized type falls through to
            // the visitor badge layout.
            switch (template.TemplateType)
            {
                case TemplateTypeEnum.VisitorSticker:
                    DrawVisitorBadge(canvas, w, h, scale, mappings, data, ageRules);
                    break;
                case TemplateTypeEnum.AddressLabel:
                    DrawAddressLabel(canvas, w, h, scale, mappings, data);
                    break;
                case TemplateTypeEnum.Wristband:
                    DrawWristband(canvas, w, h, scale, mappings, data);
                    break;
                case TemplateTypeEnum.EventBadge:
                    DrawEventBadge(canvas, w, h, scale, mappings, data, ageRules);
                    break;
                case TemplateTypeEnum.ConferenceBadge:
                    DrawConferenceBadge(canvas, w, h, scale, mappings, data);
                    break;
                default:
                    DrawVisitorBadge(canvas, w, h, scale, mappings, data, ageRules);
                    break;
            }

            // The border is drawn after the content so it sits on top. Skia centers the stroke on
            // the rectangle edge, so about half its width lands inside the bitmap.
            using var cutPaint = new SKPaint { Color = SKColors.Black, Style = SKPaintStyle.Stroke, StrokeWidth = 1f * scale, IsAntialias = true };
            canvas.DrawRect(0, 0, w, h, cutPaint);

            return bitmap;
        }
        catch (Exception)
        {
            // Any exception in sizing, parsing, decoding or drawing discards the partial image and
            // returns null.
            return null;
        }
    }

    // --------------------------------------------------------
    // Template 0: Visitor Badge
    // --------------------------------------------------------
    private void DrawVisitorBadge(SKCanvas canvas, int w, int h, float scale,
        List<PrintFieldMapping> mappings, BadgePrintData data, List<AgeRule>? ageRules)
    {
        // The pad serves as the top margin and later as the side margin of the barcode.
        float pad = 8f * scale;
        float y = pad;

        AgeRule? matchedRule = null;
        // A null age turns off rule matching, so neither a rule header nor a banner appears.
        int? age = data.GetAge();
        if (age.HasValue && ageRules != null)
        {
            // Rules are visited in descending threshold order, and each match overwrites the last
            // one. The enabled rule with the lowest threshold above the age therefore wins. For
            // thresholds 18 and 21 and an age of 17, both match and the 18 rule is kept. With no
            // age or no rules, nothing matches.
            foreach (var rule in ageRules.OrderByDescending(r => r.AgeThreshold))
            {
                if (rule.Enabled && age.Value < rule.AgeThreshold)
                    matchedRule = rule;
            }
        }

        // Header — configurable via Subtitle element, defaults to "VISITOR"
        string headerText = "VISITOR";
        // Slot lookups take the first mapping whose slot name matches exactly; any later mapping
        // with the same name is ignored.
        var subtitleMapping = mappings.FirstOrDefault(m => m.SlotName == "Subtitle");
        if (subtitleMapping != null) headerText = data.ResolveField(subtitleMapping);
        // Header precedence runs upward from the default: a Subtitle mapping's text replaces it,
        // and a matched age rule's header replaces both.
        if (matchedRule != null) headerText = matchedRule.HeaderText;
        SKColor banner = matchedRule != null ? SKColors.Black : SKColors.Black;
        using (var headerStyle = CreateTextPaint(8f, scale, subtitleMapping,
            color: banner, defaultBold: true))
        {
            // Text is drawn at its baseline, so y advances by the font size first and the glyphs
            // occupy the space just above the new y.
            y += headerStyle.Font.Size;
            canvas.DrawText(headerText,
                w / 2f, y, SKTextAlign.Center, headerStyle.Font, headerStyle.Paint);
            y += 6f * scale;
        }

        // Photo placeholder — configurable via Photo element
        var photoMapping = mappings.FirstOrDefault(m => m.SlotName == "Photo");
        // With no Photo mapping, or one whose mode is null, the medium size is used, so a photo
        // area appears by default; only an explicit None removes it.
        int pm = photoMapping?.PhotoMode ?? PhotoModeEnum.Medium;
        if (pm != PhotoModeEnum.None)
        {
            // Example at print scale: Large gives an area of 70 × 3.125 × 1.3 ≈ 284.4 by 80 ×
            // 3.125 × 1.3 = 325 pixels, centered horizontally.
            float photoScale = pm switch
            {
                PhotoModeEnum.Tiny => 0.6f,
                PhotoModeEnum.Small => 0.8f,
                PhotoModeEnum.Medium => 1.0f,
                PhotoModeEnum.Large => 1.3f,
                _ => 1.0f
            };
            float photoW = 70f * scale * photoScale;
            float photoH = 80f * scale * photoScale;
            float photoX = (w - photoW) / 2;

            // When photo bytes are present they take the decode path. If decoding returns null,
            // neither the photo nor the placeholder is drawn and y does not advance, so the name
            // moves up into that space.
            if (data.PhotoBytes != null && data.PhotoBytes.Length > 0)
            {
                using var photo = SKBitmap.Decode(data.PhotoBytes);
                if (photo != null)
                {
                    // This is a 4×5 color matrix. The first three rows give red, green and blue
                    // the same weighted sum of the source channels, which makes the photo gray,
                    // and the last row keeps alpha unchanged.
                    float[] grayscale = new float[]
                    {
                    0.37375f, 0.73375f, 0.1425f, 0, 0,
                    0.37375f, 0.73375f, 0.1425f, 0, 0,
                    0.37375f, 0.73375f, 0.1425f, 0, 0,
                    0, 0, 0, 1, 0
                    };
                    // The photo is stretched into the area regardless of its own aspect ratio,
                    // with linear filtering for the scaling.
                    canvas.DrawBitmap(photo, new SKRect(photoX, y, photoX + photoW, y + photoH),
                        new SKSamplingOptions(SKFilterMode.Linear, SKMipmapMode.None),
                        new SKPaint { Color = SKColors.Gray, ColorFilter = SKColorFilter.CreateColorMatrix(grayscale) });
                    y += photoH + 4 * scale;
                }
            }
            else
            {
                // Without photo bytes, a filled rectangle of the same size keeps the layout
                // identical to a badge with a photo.
                using var placeholderPaint = new SKPaint { Color = new SKColor(214, 210, 200), Style = SKPaintStyle.Fill };
                canvas.DrawRect(photoX, y, photoW, photoH, placeholderPaint);
                y += photoH + 4 * scale;
            }
        }

        // Name — configurable, defaults to first and last name
        var nameMapping = mappings.FirstOrDefault(m => m.SlotName == "Name");
        // Without a Name mapping, the name is the first and last name joined by a space.
        string name = nameMapping != null ? data.ResolveField(nameMapping) : data.FirstName + " " + data.LastName;
        using (var nameStyle = CreateTextPaint(11f, scale, nameMapping,
            color: SKColors.Black, defaultBold: true))
        {
            y += nameStyle.Font.Size;
            canvas.DrawText(name, w / 2f, y, SKTextAlign.Center, nameStyle.Font, nameStyle.Paint);
            y += 4f * scale;

            // Date — configurable, defaults to DeviceDate
            var dateMapping = mappings.FirstOrDefault(m => m.SlotName == "Date");
            // The fallback date uses the local clock and the current culture's month abbreviation,
            // so the text varies with machine settings.
            string dateText = dateMapping != null ? data.ResolveField(dateMapping) : DateTime.Now.ToString("MMM d, yyyy");
            using (var smallStyle = CreateTextPaint(8f, scale, dateMapping,
                color: new SKColor(85, 85, 85), defaultBold: false))
            {
                y += smallStyle.Font.Size;
                canvas.DrawText(dateText, w / 2f, y, SKTextAlign.Center, smallStyle.Font, smallStyle.Paint);
                y += 2f * scale;

                // City, State — hardcoded below Date, not configurable
                string cityState = $"{data.City}, {data.State}";
                // The city line shares the date's style, so a Date mapping's size and weight apply
                // here too. Its baseline is one font size below y, and empty city or state values
                // still leave the comma and space.
                canvas.DrawText(cityState, w / 2f, y + smallStyle.Font.Size, SKTextAlign.Center,
                    smallStyle.Font, smallStyle.Paint);
                // y moves past the city line plus a 4-unit gap, which places the banner or barcode
                // below it.
                y += smallStyle.Font.Size + 4f * scale;

                // Age rule banner
                if (matchedRule != null)
                {
                    // The banner spans the full bitmap width, edge to edge, and its white bold
                    // text has its baseline 2 units above the bar's bottom.
                    float bannerH = 14f * scale;
                    using var bannerPaint = new SKPaint { Color = SKColors.Black, Style = SKPaintStyle.Fill };
                    canvas.DrawRect(0, y, w, bannerH, bannerPaint);

                    using var bannerFont = new SKFont(
                        SKTypeface.FromFamilyName("Arial", SKFontStyleWeight.Bold, SKFontStyleWidth.Normal, SKFontStyleSlant.Upright),
                        10f * scale, 1f, 0f) { Edging = SKFontEdging.Antialias };
                    using var bannerTextPaint = new SKPaint { Color = SKColors.White, IsAntialias = true };
                    canvas.DrawText(matchedRule.BannerText,
                        w / 2f, y + bannerH - 2f * scale, SKTextAlign.Center,
                        bannerFont, bannerTextPaint);
                    y += bannerH + 4f * scale;
                }

                // Barcode
                var barcodeMapping = mappings.FirstOrDefault(m => m.SlotName == "Barcode");
                // A barcode is drawn only when a Barcode mapping exists, names a barcode type
                // other than None, and resolves to non-empty text.
                if (barcodeMapping != null && barcodeMapping.BarcodeType != BarcodeTypeEnum.None)
                {
                    string barcodeStr = data.ResolveField(barcodeMapping);
                    if (!string.IsNullOrEmpty(barcodeStr))
                    {
                        // The barcode spans the width minus both side pads: a 336-pixel preview
                        // gives a 320 by 16 pixel barcode.
                        float barcodeW = w - 2 * pad;
                        float barcodeH = 16f * scale;
                        // Sizes are truncated to whole pixels for generation, and the result is
                        // then drawn into the exact float rectangle. A null result leaves the
                        // space blank.
                        var barcodeBmp = _barcodeService.GenerateBarcode(barcodeStr, barcodeMapping.BarcodeType,
                            (int)barcodeW, (int)barcodeH);
                        if (barcodeBmp != null)
                        {
                            canvas.DrawBitmap(barcodeBmp,
                                new SKRect(pad, y, pad + barcodeW, y + barcodeH),
                                new SKSamplingOptions(SKFilterMode.Linear, SKMipmapMode.None));
                        }
                    }
                }
            }
        }
    }

    // --------------------------------------------------------
    // Template 1: Address Label — uses mappings
    // --------------------------------------------------------
    private void DrawAddressLabel(SKCanvas canvas, int w, int h, float scale,
        List<PrintFieldMapping> mappings, BadgePrintData data)
    {
        // Each of the three lines falls back to stored person data when its slot has no mapping.
        // The second address line defaults to city, state and zip.
        var toMapping = mappings.FirstOrDefault(m => m.SlotName == "Recipient");
        string toName = toMapping != null ? data.ResolveField(toMapping) : data.FirstName + " " + data.LastName;

        var addrMapping = mappings.FirstOrDefault(m => m.SlotName == "AddressLine1");
        string address = addrMapping != null ? data.ResolveField(addrMapping) : data.Address;

        var addr2Mapping = mappings.FirstOrDefault(m => m.SlotName == "AddressLine2");
        string cityStateZip = addr2Mapping != null ? data.ResolveField(addr2Mapping)
            : $"{data.City}, {data.State} {data.Zip}";

        // A label that is taller than it is wide is treated as a rotated landscape label, so the
        // text runs along the long side.
        bool isVertical = h > w;

        if (isVertical)
        {
            // Save and Restore bracket the rotation so that the border the caller draws afterward
            // uses the unrotated canvas.
            canvas.Save();
            // Rotating by -90 degrees about the center turns the canvas so that the text reads
            // from bottom to top.
            canvas.RotateDegrees(-90, w / 2f, h / 2f);
            float renderW = h;
            float renderH = w;
            // The h-by-w drawing frame is centered on the same point, so before rotation its
            // origin lies outside the bitmap. For w 100 and h 300, cx is -100 and cy is 100, and
            // the rotation maps that frame onto the visible area.
            float cx = (w - renderW) / 2f;
            float cy = (h - renderH) / 2f;
            float textPad = 8f * scale;
            float y = cy + textPad;
            // Only the recipient line honors its mapping's style; the two address lines use a
            // fixed 10-unit regular style whatever their mappings say.
            using (var addrTo = CreateTextPaint(11f, scale, toMapping, color: SKColors.Black, defaultBold: true))
            {
                y += addrTo.Font.Size;
                canvas.DrawText(toName, cx + textPad, y, SKTextAlign.Left, addrTo.Font, addrTo.Paint);
                y += 4f * scale;
                using var addrRest = CreateTextPaint(10f, scale, null, color: SKColors.Black);
                y += addrRest.Font.Size;
                canvas.DrawText(address, cx + textPad, y, SKTextAlign.Left, addrRest.Font, addrRest.Paint);
                y += 2f * scale;
                y += addrRest.Font.Size;
                canvas.DrawText(cityStateZip, cx + textPad, y, SKTextAlign.Left, addrRest.Font, addrRest.Paint);
            }
            canvas.Restore();
        }
        else
        {
            // The unrotated layout starts half of 31 scaled units above the vertical middle: for h
            // 300 at print scale, y is (300 − 96.875) / 2 ≈ 101.6 pixels.
            float pad = 6f * scale;
            float y = (h - 31f * scale) / 2;
            using (var addrTo = CreateTextPaint(11f, scale, toMapping, color: SKColors.Black, defaultBold: true))
            {
                y += addrTo.Font.Size;
                // Text is indented by the pad plus 4 units, 10 units in all.
                canvas.DrawText(toName, pad + 4 * scale, y, SKTextAlign.Left, addrTo.Font, addrTo.Paint);
                y += 2f * scale;
                using var addrRest = CreateTextPaint(10f, scale, null, color: SKColors.Black);
                y += addrRest.Font.Size;
                canvas.DrawText(address, pad + 4 * scale, y, SKTextAlign.Left, addrRest.Font, addrRest.Paint);
                y += 2f * scale;
                y += addrRest.Font.Size;
                canvas.DrawText(cityStateZip, pad + 4 * scale, y, SKTextAlign.Left, addrRest.Font, addrRest.Paint);
            }
        }
    }

    // --------------------------------------------------------
    // Template 2: Wristband — uses mappings
    // --------------------------------------------------------
    private void DrawWristband(SKCanvas canvas, int w, int h, float scale,
        List<PrintFieldMapping> mappings, BadgePrintData data)
    {
        // Everything is laid out in one horizontal row. x is the running left edge, and every item
        // is vertically centered on centerY.
        float pad = 8f * scale;
        float centerY = h / 2f;
        float x = pad;

        var nameMapping = mappings.FirstOrDefault(m => m.SlotName == "PatientName");
        // The default name is the last name, a comma, then the first name.
        string patientName = nameMapping != null ? data.ResolveField(nameMapping) : data.LastName + ", " + data.FirstName;

        using (var nameFont = CreateTextPaint(14f, scale, nameMapping, color: SKColors.Black, defaultBold: true))
        {
            // Adding a third of the font size to the centerline puts the baseline where the glyphs
            // sit roughly centered: a 14-unit name at preview scale has its baseline about 4.7
            // pixels below the middle.
            canvas.DrawText(patientName, x, centerY + nameFont.Font.Size / 3, SKTextAlign.Left, nameFont.Font, nameFont.Paint);
            // Each item moves x by its measured width plus a 12-unit gap, so later items shift
            // right as earlier text grows.
            x += nameFont.Font.MeasureText(patientName) + 12 * scale;

            using var detailFont = new SKFont(
                SKTypeface.FromFamilyName("Arial", SKFontStyleWeight.Normal, SKFontStyleWidth.Normal, SKFontStyleSlant.Upright),
                10f * scale, 1f, 0f) { Edging = SKFontEdging.Antialias };
            using var detailPaint = new SKPaint { Color = new SKColor(68, 68, 68), IsAntialias = true };

            var dobMapping = mappings.FirstOrDefault(m => m.SlotName == "DOB");
            string dob = dobMapping != null ? data.ResolveField(dobMapping) : data.DOB;

            var sexMapping = mappings.FirstOrDefault(m => m.SlotName == "Sex");
            string sex = "";
            // Sex appears only when its mapping exists with a source other than None and resolves
            // to non-empty text; otherwise the details show just the date of birth.
            if (sexMapping != null && sexMapping.Source != DataSource.None)
                sex = data.ResolveField(sexMapping);
            string details = string.IsNullOrEmpty(sex) ? $"DOB {dob}" : $"DOB {dob} · {sex}";
            canvas.DrawText(details, x, centerY + detailFont.Size / 3, SKTextAlign.Left, detailFont, detailPaint);
            x += detailFont.MeasureText(details) + 12 * scale;

            var idMapping = mappings.FirstOrDefault(m => m.SlotName == "IDNumber");
            // The ID and the issue date are optional. Either one is skipped entirely, with no gap,
            // when its mapping is absent or resolves to empty.
            if (idMapping != null)
            {
                string idNum = data.ResolveField(idMapping);
                if (!string.IsNullOrEmpty(idNum))
                {
                    using var idFont = CreateTextPaint(10f, scale, idMapping, new SKColor(68, 68, 68));
                    canvas.DrawText(idNum, x, centerY + idFont.Font.Size / 3, SKTextAlign.Left, idFont.Font, idFont.Paint);
                    x += idFont.Font.MeasureText(idNum) + 12 * scale;
                }
            }

            var dateMapping = mappings.FirstOrDefault(m => m.SlotName == "DateIssued");
            if (dateMapping != null)
            {
                string dateStr = data.ResolveField(dateMapping);
                if (!string.IsNullOrEmpty(dateStr))
                {
                    canvas.DrawText(dateStr, x, centerY + detailFont.Size / 3, SKTextAlign.Left, detailFont, detailPaint);
                    x += detailFont.MeasureText(dateStr) + 12 * scale;
                }
            }

            // The license number always prints, in a monospaced face; an empty number still shows
            // the DL prefix.
            using var monoFont = new SKFont(
                SKTypeface.FromFamilyName("Courier New", SKFontStyleWeight.Normal, SKFontStyleWidth.Normal, SKFontStyleSlant.Upright),
                11f * scale, 1f, 0f) { Edging = SKFontEdging.Antialias };
            using var monoPaint = new SKPaint { Color = SKColors.Black, IsAntialias = true };
            string dlNum = "DL " + data.LicenseNumber;
            canvas.DrawText(dlNum, x, centerY + monoFont.Size / 3, SKTextAlign.Left, monoFont, monoPaint);
            x += monoFont.MeasureText(dlNum) + 12 * scale;

            // Barcode
            var barcodeMapping = mappings.FirstOrDefault(m => m.SlotName == "Barcode");
            if (barcodeMapping != null && barcodeMapping.BarcodeType != BarcodeTypeEnum.None)
            {
                string barcodeStr = data.ResolveField(barcodeMapping);
                if (!string.IsNullOrEmpty(barcodeStr))
                {
                    // The barcode takes all the width left up to the right pad, and the full
                    // height minus the top and bottom pads.
                    float barcodeW = w - x - pad;
                    float barcodeH = h - 2 * pad;
                    // If the text leaves no more than 20 units, the barcode is left out rather
                    // than squeezed. That limit is 20 pixels in a preview and 62.5 in print.
                    if (barcodeW > 20 * scale)
                    {
                        var barcodeBmp = _barcodeService.GenerateBarcode(barcodeStr, barcodeMapping.BarcodeType,
                            (int)barcodeW, (int)barcodeH);
                        if (barcodeBmp != null)
                        {
                            canvas.DrawBitmap(barcodeBmp,
                                new SKRect(x, pad, x + barcodeW, pad + barcodeH),
                                new SKSamplingOptions(SKFilterMode.Linear, SKMipmapMode.None));
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Converts any color to grayscale using a luminance weighting.
    /// </summary>
    private SKColor ToGrayscale(SKColor color)
    {
        // This is a weighted sum of the channels, truncated by the byte cast. For example, (193,
        // 64, 64) gives 57.9 + 37.76 + 7.04 = 102.7, which becomes 102. Alpha is kept, so a
        // transparent input stays transparent.
        byte gray = (byte)(0.3 * color.Red + 0.59 * color.Green + 0.11 * color.Blue);
        return new SKColor(gray, gray, gray, color.Alpha);
    }

    // --------------------------------------------------------
    // Template 3: Event Badge — uses mappings + configurable ID
    // --------------------------------------------------------
    private void DrawEventBadge(SKCanvas canvas, int w, int h, float scale,
        List<PrintFieldMapping> mappings, BadgePrintData data, List<AgeRule>? ageRules)
    {
        // This badge uses a 12-unit margin, larger than the visitor badge's, and a y cursor that
        // stacks the pill, the name and the location from the top.
        float pad = 12f * scale;
        float y = pad;

        AgeRule? matchedRule = null;
        int? age = data.GetAge();
        if (age.HasValue && ageRules != null)
        {
            // This uses the same selection as the visitor badge: the enabled rule with the lowest
            // threshold above the age wins.
            foreach (var rule in ageRules.OrderByDescending(r => r.AgeThreshold))
            {
                if (rule.Enabled && age.Value < rule.AgeThreshold)
                    matchedRule = rule;
            }
        }

        using var idFont = new SKFont(
            SKTypeface.FromFamilyName("Arial", SKFontStyleWeight.Bold, SKFontStyleWidth.Normal, SKFontStyleSlant.Upright),
            9f * scale, 1f, 0f) { Edging = SKFontEdging.Antialias };
        using var idPaint = new SKPaint { Color = SKColors.White, IsAntialias = true };

        // The pill text has three cases: a matched age rule's header; a 21-plus label when no rule
        // matched and the age is at least 21; or nothing.
        string idText;
        SKColor idBg;
        if (matchedRule != null)
        {
            idText = matchedRule.HeaderText;
            idBg = new SKColor(193, 64, 64);
        }
        else if (age.HasValue && age.Value >= 21)
        {
            idText = "21+ VERIFIED";
            idBg = new SKColor(204, 102, 0);
        }
        else
        {
            idText = "";
            idBg = SKColors.Transparent;
        }
        // Every pill color passes through grayscale, so the rule color becomes gray 102 and the
        // 21-plus color becomes gray 121.
        idBg = ToGrayscale(idBg);

        // With empty text no pill is drawn and y does not advance, so the name starts higher.
        if (!string.IsNullOrEmpty(idText))
        {
            float idTextW = idFont.MeasureText(idText);
            float pillPadH = 3f * scale;
            float pillPadW = 6f * scale;
            // The pill hugs the text. Its width is the measured text plus 6 units on each side,
            // its height is the font size plus 3 units above and below, and the baseline sits 3
            // units above its bottom.
            float pillW = idTextW + 2 * pillPadW;
            float pillH = idFont.Size + 2 * pillPadH;
            using (var pillPaint = new SKPaint { Color = idBg, Style = SKPaintStyle.Fill })
            {
                canvas.DrawRoundRect(pad, y, pillW, pillH, 2 * scale, 2 * scale, pillPaint);
                canvas.DrawText(idText, pad + pillPadW, y + pillH - pillPadH, SKTextAlign.Left, idFont, idPaint);
                y += pillH + 6 * scale;
            }
        }

        var eventNameMapping = mappings.FirstOrDefault(m => m.SlotName == "Name");
        string eventName = eventNameMapping != null ? data.ResolveField(eventNameMapping) : data.FirstName + " " + data.LastName;
        using (var nameStyle = CreateTextPaint(18f, scale, eventNameMapping,
            color: SKColors.Black, defaultBold: true))
        {
            // Splitting only at the first space puts the name on at most two lines. A three-word
            // name draws its first word, then the other two words below it; a name without a space
            // stays on one line.
            string[] nameParts = eventName.Split(' ', 2);
            y += 8 * scale;
            foreach (var part in nameParts)
            {
                y += nameStyle.Font.Size;
                canvas.DrawText(part, pad, y, SKTextAlign.Left, nameStyle.Font, nameStyle.Paint);
            }
            y += 4 * scale;

            string cityStateEvent = $"{data.City}, {data.State}";
            using (var locStyle = CreateTextPaint(11f, scale, null, color: new SKColor(85, 85, 85)))
            {
                y += locStyle.Font.Size;
                canvas.DrawText(cityStateEvent, pad, y, SKTextAlign.Left, locStyle.Font, locStyle.Paint);
                y += 2 * scale;

                string dob = $"DOB {data.DOB}";
                using var subFont = new SKFont(
                    SKTypeface.FromFamilyName("Arial", SKFontStyleWeight.Normal, SKFontStyleWidth.Normal, SKFontStyleSlant.Italic),
                    10f * scale, 1f, 0f) { Edging = SKFontEdging.Antialias };
                using var subPaint = new SKPaint { Color = new SKColor(119, 119, 119), IsAntialias = true };
                y += subFont.Size;
                canvas.DrawText(dob, pad, y, SKTextAlign.Left, subFont, subPaint);

                // The footer is anchored to the bottom margin, not to the running y position.
                float footerY = h - pad;

                var dateMapping = mappings.FirstOrDefault(m => m.SlotName == "Date");
                string dateText = dateMapping != null ? data.ResolveField(dateMapping) : DateTime.Now.ToString("MMM d, yyyy");
                using var dateTextFont = new SKFont(
                    SKTypeface.FromFamilyName("Arial", SKFontStyleWeight.Normal, SKFontStyleWidth.Normal, SKFontStyleSlant.Upright),
                    9f * scale, 1f, 0f) { Edging = SKFontEdging.Antialias };
                using var dateTextPaint = new SKPaint { Color = new SKColor(85, 85, 85), IsAntialias = true };
                canvas.DrawText(dateText, w - pad, footerY, SKTextAlign.Right, dateTextFont, dateTextPaint);
                // The fixed SCANNED label sits one date-line height plus 2 units above the date,
                // and both are right-aligned to the right margin.
                canvas.DrawText("SCANNED", w - pad, footerY - dateTextFont.Size - 2 * scale,
                    SKTextAlign.Right, dateTextFont, dateTextPaint);

                var barcodeMapping = mappings.FirstOrDefault(m => m.SlotName == "Barcode");
                if (barcodeMapping != null && barcodeMapping.BarcodeType != BarcodeTypeEnum.None)
                {
                    string barcodeStr = data.ResolveField(barcodeMapping);
                    if (!string.IsNullOrEmpty(barcodeStr))
                    {
                        // The code image is a 40-unit square in the bottom-left corner, which is
                        // 125 pixels at print scale.
                        float qrSize = 40f * scale;
                        float qrY = h - pad - qrSize;
                        var qrBmp = _barcodeService.GenerateBarcode(barcodeStr, barcodeMapping.BarcodeType, (int)qrSize, (int)qrSize);
                        if (qrBmp != null)
                            canvas.DrawBitmap(qrBmp, new SKRect(pad, qrY, pad + qrSize, qrY + qrSize),
                                new SKSamplingOptions(SKFilterMode.Linear, SKMipmapMode.None));
                    }
                }
            }
        }
    }

    // --------------------------------------------------------
    // Template 4: Conference Badge — uses mappings + configurable ID
    // --------------------------------------------------------
    private void DrawConferenceBadge(SKCanvas canvas, int w, int h, float scale,
        List<PrintFieldMapping> mappings, BadgePrintData data)
    {
        // A 60-unit column on the right is reserved by photoX. The company pill, the code image
        // and the license number are all centered on that column, while the text on the left uses
        // the y cursor.
        float pad = 10f * scale;
        float photoSize = 60f * scale;
        float photoX = w - pad - photoSize;
        float y = pad;

        var subtitleMapping = mappings.FirstOrDefault(m => m.SlotName == "Subtitle");
        // Without a Subtitle mapping, the fixed DL VERIFIED text is used; whatever its source, the
        // subtitle is uppercased before drawing.
        string subtitle = subtitleMapping != null ? data.ResolveField(subtitleMapping) : "DL VERIFIED";

        using (var subtitleFont = CreateTextPaint(9f, scale, subtitleMapping,
            color: new SKColor(153, 153, 153)))
        {
            y += subtitleFont.Font.Size;
            canvas.DrawText(subtitle.ToUpperInvariant(), pad, y,
                SKTextAlign.Left, subtitleFont.Font, subtitleFont.Paint);
            y += 6 * scale;

            var nameMapping = mappings.FirstOrDefault(m => m.SlotName == "Name");
            string name = nameMapping != null ? data.ResolveField(nameMapping) : data.FirstName + " " + data.LastName;
            using (var nameStyle = CreateTextPaint(22f, scale, nameMapping,
                color: SKColors.Black, defaultBold: true))
            {
                // As on the event badge, the name breaks at the first space into at most two
                // lines.
                string[] nameParts = name.Split(' ', 2);
                foreach (var part in nameParts)
                {
                    y += nameStyle.Font.Size;
                    canvas.DrawText(part, pad, y, SKTextAlign.Left, nameStyle.Font, nameStyle.Paint);
                }
                y += 4 * scale;

                string cityState = $"{data.City}, {data.State}";
                using (var locStyle = CreateTextPaint(12f, scale, null, color: new SKColor(68, 68, 68)))
                {
                    y += locStyle.Font.Size;
                    canvas.DrawText(cityState, pad, y, SKTextAlign.Left, locStyle.Font, locStyle.Paint);
                    y += 4 * scale;

                    string dobSex = $"DOB {data.DOB}";
                    // Only the first character of sex is shown, so a value such as Female prints
                    // as F. Empty or null sex leaves just the date of birth.
                    if (!string.IsNullOrEmpty(data.Sex)) dobSex += $" · {data.Sex.Substring(0, 1)}";
                    using (var smallStyle = CreateTextPaint(10f, scale, null, color: new SKColor(119, 119, 119)))
                    {
                        y += smallStyle.Font.Size;
                        canvas.DrawText(dobSex, pad, y, SKTextAlign.Left, smallStyle.Font, smallStyle.Paint);

                        var companyMapping = mappings.FirstOrDefault(m => m.SlotName == "Company");
                        // The company pill defaults to VISITOR. Like the subtitle, the text is
                        // uppercased for both measuring and drawing, so the pill fits the text as
                        // drawn.
                        string companyText = companyMapping != null ? data.ResolveField(companyMapping) : "VISITOR";

                        using var badgeFont = new SKFont(
                            SKTypeface.FromFamilyName("Arial", SKFontStyleWeight.Bold, SKFontStyleWidth.Normal, SKFontStyleSlant.Upright),
                            8f * scale, 1f, 0f) { Edging = SKFontEdging.Antialias };
                        using var badgeTextPaint = new SKPaint { Color = SKColors.White, IsAntialias = true };
                        float badgeTextW = badgeFont.MeasureText(companyText.ToUpperInvariant());
                        float badgePadH = 6f * scale;
                        float badgePadV = 2f * scale;
                        float badgeW = badgeTextW + 2 * badgePadH;
                        float badgeH = badgeFont.Size + 2 * badgePadV;
                        // This centers the pill over the right column. A pill wider than 60 units
                        // spreads past the column by half the excess on each side, so an 80-unit
                        // pill starts 10 units left of photoX.
                        float badgeX = photoX + (photoSize - badgeW) / 2f;
                        // The green fill is reduced to gray 110 before drawing.
                        using (var badgePaint = new SKPaint { Color = ToGrayscale(new SKColor(22, 163, 74)), Style = SKPaintStyle.Fill })
                        {
                            // The pill is placed at the top margin, independent of the y cursor on
                            // the left.
                            canvas.DrawRoundRect(badgeX, pad, badgeW, badgeH, 2 * scale, 2 * scale, badgePaint);
                            canvas.DrawText(companyText.ToUpperInvariant(), badgeX + badgePadH, pad + badgeH - badgePadV,
                                SKTextAlign.Left, badgeFont, badgeTextPaint);

                            var barcodeMapping = mappings.FirstOrDefault(m => m.SlotName == "Barcode");
                            if (barcodeMapping != null && barcodeMapping.BarcodeType != BarcodeTypeEnum.None)
                            {
                                string barcodeStr = data.ResolveField(barcodeMapping);
                                if (!string.IsNullOrEmpty(barcodeStr))
                                {
                                    // A 56-unit code square is centered both within the column and
                                    // vertically on the badge.
                                    float qrSize = 56f * scale;
                                    float qrX = photoX + (photoSize - qrSize) / 2f;
                                    float qrY = (h - qrSize) / 2f;
                                    var qrBmp = _barcodeService.GenerateBarcode(barcodeStr, barcodeMapping.BarcodeType, (int)qrSize, (int)qrSize);
                                    if (qrBmp != null)
                                        canvas.DrawBitmap(qrBmp, new SKRect(qrX, qrY, qrX + qrSize, qrY + qrSize),
                                            new SKSamplingOptions(SKFilterMode.Linear, SKMipmapMode.None));
                                }
                            }

                            string dlNum = $"DL {data.LicenseNumber}";
                            using var barcodeTextFont = new SKFont(
                                SKTypeface.FromFamilyName("Arial", SKFontStyleWeight.Normal, SKFontStyleWidth.Normal, SKFontStyleSlant.Upright),
                                8f * scale, 1f, 0f) { Edging = SKFontEdging.Antialias };
                            using var barcodeTextPaint = new SKPaint { Color = new SKColor(153, 153, 153), IsAntialias = true };
                            // The license number is centered under the column, with its baseline
                            // on the bottom margin.
                            canvas.DrawText(dlNum, photoX + photoSize / 2f, h - pad,
                                SKTextAlign.Center, barcodeTextFont, barcodeTextPaint);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// The mapping's bold setting overrides defaultBold. Its size category scales the base size:
    /// Small is 0.8, Large is 1.25, XL is 1.5, and anything else is 1.0. For example, an 11-unit base at
    /// print dpi in XL gives 11 * 3.125 * 1.5 ≈ 51.6 pixels.
    /// </summary>
    private static TextStyle CreateTextPaint(float baseTextSize, float scale, PrintFieldMapping? mapping,
        SKColor? color = null, bool defaultBold = false, string fontFamily = "Arial")
    {
        bool bold = mapping?.IsBold ?? defaultBold;
        bool italic = mapping?.IsItalic ?? false;

        // Category names are matched case-sensitively, so small or xl in lowercase get the 1.0
        // multiplier.
        float multiplier = (mapping?.FontSizeCategory ?? "M") switch
        {
            "Small" => 0.8f,
            "Large" => 1.25f,
            "XL" => 1.5f,
            _ => 1.0f
        };

        var weight = bold ? SKFontStyleWeight.Bold : SKFontStyleWeight.Normal;
        var slant = italic ? SKFontStyleSlant.Italic : SKFontStyleSlant.Upright;

        // Skia resolves the typeface from the family name through the platform's font manager,
        // which may substitute another face if the family is unavailable.
        var typeface = SKTypeface.FromFamilyName(fontFamily, weight, SKFontStyleWidth.Normal, slant);

        var font = new SKFont(typeface, baseTextSize * scale * multiplier, 1f, 0f)
        {
            Edging = SKFontEdging.Antialias
        };

        var paint = new SKPaint { Color = color ?? SKColors.Black, IsAntialias = true };
        // The caller owns the returned paint and font and must dispose them, which each call site
        // does with a using block on the TextStyle.
        return new TextStyle(paint, font);
    }

    /// <summary>
    /// Pairs a paint and a font so that one using statement releases both. Because this is a
    /// struct, copies share the same two objects, so only one copy should be disposed.
    /// </summary>
    private readonly struct TextStyle : IDisposable
    {
        public SKPaint Paint { get; }
        public SKFont Font { get; }
        public TextStyle(SKPaint paint, SKFont font) { Paint = paint; Font = font; }
        public void Dispose() { Paint.Dispose(); Font.Dispose(); }
    }

    // --------------------------------------------------------
    // Helpers
    // --------------------------------------------------------
    private static List<PrintFieldMapping> DeserializeFieldMappings(string? json)
    {
        // Three kinds of input lead to an empty list: null or empty text, JSON that deserializes
        // to null such as the literal null, and text that fails to parse, which the catch absorbs.
        try
        {
            if (string.IsNullOrEmpty(json)) return new List<PrintFieldMapping>();
            return Newtonsoft.Json.JsonConvert.DeserializeObject<List<PrintFieldMapping>>(json)
                ?? new List<PrintFieldMapping>();
        }
        catch
        {
            return new List<PrintFieldMapping>();
        }
    }
}

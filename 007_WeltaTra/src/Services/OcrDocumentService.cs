using System.Globalization;
using ClosedXML.Excel;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

namespace WeltaTra.Services;

/// <summary>
/// Converts Tesseract TSV output into editable Excel (.xlsx) or Word (.docx) documents,
/// preserving the spatial layout of the original scan as closely as practically possible.
///
/// Excel: words are bucketed into a 2-D grid keyed on (row, spreadsheet-column). Column positions
/// are derived automatically from the x-coordinate distribution of all word starting positions
/// across the document, so no per-document hardcoding is required. Words within the same cell
/// are joined with a space to handle multi-word entries.
///
/// Word: words are grouped into paragraphs by Tesseract text line. Each word is preceded by
/// space characters approximating the horizontal gap to the previous word (or to the page's
/// left edge for the first word), within the limitations of Word's paragraph model.
/// </summary>
public class OcrDocumentService
{
    // ─── TSV parsing ──────────────────────────────────────────────────────────

    /// <summary>
    /// Parses Tesseract TSV output into a flat list of recognised words.
    /// Only rows with level == 5 (individual words) and non-empty text are returned.
    /// </summary>
    public List<OcrWord> ParseTsv(string tsvContent)
    {
        var words = new List<OcrWord>();

        // Tesseract TSV columns:
        // level  page_num  block_num  par_num  line_num  word_num
        // left  top  width  height  conf  text
        foreach (var line in tsvContent.Split('\n').Skip(1))
        {
            var cols = line.Split('\t');
            // Rows with fewer than 12 tab-separated fields, including a trailing blank line, are
            // skipped rather than treated as errors.
            if (cols.Length < 12) continue;
            if (cols[0] != "5") continue; // level 5 = word-level detection

            var text = cols[11].Trim();
            if (string.IsNullOrWhiteSpace(text)) continue;

            // Rows whose confidence is negative or unparseable are dropped. Parsing uses the
            // invariant culture so a decimal point reads the same under any locale.
            if (!float.TryParse(cols[10], NumberStyles.Float, CultureInfo.InvariantCulture, out var conf) || conf < 0)
                continue;

            // int.Parse throws on a non-numeric box field, so one malformed word row aborts the
            // whole parse.
            words.Add(new OcrWord(
                int.Parse(cols[6]),  // left
                int.Parse(cols[7]),  // top
                int.Parse(cols[8]),  // width
                int.Parse(cols[9]),  // height
                text
            ));
        }

        return words;
    }

    // ─── Row grouping ─────────────────────────────────────────────────────────

    /// <summary>
    /// Groups words into horizontal rows. Words whose vertical center is within
    /// <paramref name="yTolerance"/> pixels of the current row's average center are treated
    /// as belonging to the same row. Rows are returned in top-to-bottom order.
    /// </summary>
    public List<List<OcrWord>> GroupIntoRows(List<OcrWord> words, int yTolerance)
    {
        var rows = new List<List<OcrWord>>();

        // Words are visited in top-to-bottom order, so rows are created top to bottom and a later
        // word can only join a row whose average is already near it.
        foreach (var w in words.OrderBy(w => w.CenterY))
        {
            // Find the first existing row whose average center is close enough
            var row = rows.FirstOrDefault(r =>
                Math.Abs(r.Average(o => o.CenterY) - w.CenterY) <= yTolerance);

            if (row == null)
            {
                row = new List<OcrWord>();
                rows.Add(row);
            }

            row.Add(w);
        }

        return rows;
    }

    // ─── Column anchor derivation ─────────────────────────────────────────────

    /// <summary>
    /// Derives a sorted list of column anchor x-positions by clustering all unique word
    /// starting positions. Words whose left edge is within <paramref name="xTolerance"/>
    /// pixels of an existing anchor are assigned to that column; all others start a new column.
    ///
    /// This approach is document-agnostic: it derives its bins entirely from the data,
    /// requiring no hardcoded coordinates for any specific form layout.
    /// </summary>
    public List<int> DeriveColumnAnchors(List<OcrWord> words, int xTolerance)
    {
        var anchors = new List<int>();

        // Clustering needs left edges in ascending order. Duplicates are kept and pull the anchor
        // toward them.
        foreach (var x in words.Select(w => w.Left).OrderBy(x => x))
        {
            // A new left edge is compared with the current anchor, not with the cluster's first
            // value, so evenly spaced edges can chain into one column.
            if (anchors.Count == 0 || x - anchors[^1] > xTolerance)
            {
                // This x-position is far enough from the last anchor to be a new column
                anchors.Add(x);
            }
            else
            {
                // Merge into the last anchor by averaging, to track the cluster center
                anchors[^1] = (anchors[^1] + x) / 2;
            }
        }

        return anchors;
    }

    /// <summary>
    /// Returns the index of the nearest column anchor to a given word's left edge.
    /// Used to assign each word to its correct spreadsheet column.
    /// </summary>
    public int NearestColumn(int left, List<int> anchors)
    {
        // With an empty anchor list this returns 0. On equal distances the lower index wins
        // because the comparison is strict.
        int best = 0, bestDist = int.MaxValue;

        for (int i = 0; i < anchors.Count; i++)
        {
            int dist = Math.Abs(anchors[i] - left);
            if (dist < bestDist)
            {
                bestDist = dist;
                best = i;
            }
        }

        return best;
    }

    // ─── Excel output ─────────────────────────────────────────────────────────

    /// <summary>
    /// Converts TSV output to an .xlsx file. Each row of the paper document becomes one
    /// spreadsheet row. Column positions are derived from the data.
    /// </summary>
    public void ConvertToExcel(string tsvContent, string outputPath,
        int yTolerance = 10, int xTolerance = 25)
    {
        var words = ParseTsv(tsvContent);
        // With no words, no file is written.
        if (words.Count == 0) return;

        var rows    = GroupIntoRows(words, yTolerance);
        var anchors = DeriveColumnAnchors(words, xTolerance);

        using var wb = new XLWorkbook();
        var ws = wb.AddWorksheet("Sheet1");

        int sheetRow = 1;
        // Rows are re-sorted by average center so sheet rows follow the page from top to bottom.
        foreach (var row in rows.OrderBy(r => r.Average(w => w.CenterY)))
        {
            // Bucket words in this row into their nearest column
            var cells = new SortedDictionary<int, List<OcrWord>>();
            foreach (var word in row)
            {
                var col = NearestColumn(word.Left, anchors);
                if (!cells.TryGetValue(col, out var bucket))
                    cells[col] = bucket = new List<OcrWord>();
                bucket.Add(word);
            }

            foreach (var (col, words2) in cells)
            {
                // Multiple words can land in the same cell (e.g. "Jun" and "2026" both in col 0)
                var value = string.Join(" ", words2.OrderBy(w => w.Left).Select(w => w.Text));
                // ClosedXML cells are 1-based, hence col + 1.
                ws.Cell(sheetRow, col + 1).Value = value;
            }

            sheetRow++;
        }

        // Column widths are sized only after every value has been written.
        ws.Columns().AdjustToContents();
        wb.SaveAs(outputPath);
    }

    /// <summary>
    /// Merges multiple per-page TSV strings into a single .xlsx workbook, one worksheet per
    /// page in page order. Pages without recognised words get no worksheet.
    /// </summary>
    public void ConvertToExcel(List<string> tsvContents, string outputPath,
        int yTolerance = 10, int xTolerance = 25)
    {
        using var wb = new XLWorkbook();

        for (int p = 0; p < tsvContents.Count; p++)
        {
            var tsvContent = tsvContents[p];

            var words = ParseTsv(tsvContent);
            // An empty page is skipped, but later sheets keep their true page number. After
            // skipping page 2, the sheets are "Page 1" and "Page 3".
            if (words.Count == 0) continue;

            var rows    = GroupIntoRows(words, yTolerance);
            // Anchors are derived per page, so column positions can differ from one worksheet to
            // the next.
            var anchors = DeriveColumnAnchors(words, xTolerance);
            var ws      = wb.AddWorksheet($"Page {p + 1}");

            int sheetRow = 1;
            foreach (var row in rows.OrderBy(r => r.Average(w => w.CenterY)))
            {
                var cells = new SortedDictionary<int, List<OcrWord>>();
                foreach (var word in row)
                {
                    var col = NearestColumn(word.Left, anchors);
                    if (!cells.TryGetValue(col, out var bucket))
                        cells[col] = bucket = new List<OcrWord>();
                    bucket.Add(word);
                }

                foreach (var (col, words2) in cells)
                {
                    var value = string.Join(" ", words2.OrderBy(w => w.Left).Select(w => w.Text));
                    ws.Cell(sheetRow, col + 1).Value = value;
                }

                sheetRow++;
            }

            ws.Columns().AdjustToContents();
        }

        if (wb.Worksheets.Count == 0)
            wb.AddWorksheet("Sheet1");

        wb.SaveAs(outputPath);
    }

    // ─── Word output ──────────────────────────────────────────────────────────

    /// <summary>
    /// Converts TSV output to a .docx file. Each Tesseract text line becomes one Word
    /// paragraph. Each word is preceded by space characters approximating its horizontal
    /// distance from the previous word (or the page's left edge), assuming an 11pt font.
    ///
    /// imageWidthPx and imageHeightPx are the pixel dimensions of the original image at dpi,
    /// used to derive the page size in twips for the Word document.
    /// </summary>
    public void ConvertToWord(string tsvContent, string outputPath,
        int imageWidthPx, int imageHeightPx, int dpi = 300)
    {
        // The header is not skipped here. Its level field is not "5", so the level check excludes
        // it.
        var lines  = tsvContent.Split('\n');
        var words  = new List<(int block, int par, int line, int left, int top, int width, string text)>();

        foreach (var line in lines)
        {
            var cols = line.Split('\t');
            if (cols.Length < 12) continue;
            if (cols[0] != "5") continue;
            // Block, paragraph and line numbers are kept so words can be grouped into Tesseract's
            // own text lines, not by y-position.
            words.Add((int.Parse(cols[2]), int.Parse(cols[3]), int.Parse(cols[4]),
                       int.Parse(cols[6]), int.Parse(cols[7]), int.Parse(cols[8]),
                       cols[11].TrimEnd('\r')));
        }

        // Group words into Tesseract text lines (block, paragraph, line)
        var rows = words
            .GroupBy(w => (w.block, w.par, w.line))
            .Select(g => g.OrderBy(w => w.left).ToList())
            .ToList();

        // The file at outputPath is created before anything else, so a parse failure above leaves
        // no partial file.
        using var doc = WordprocessingDocument.Create(outputPath, WordprocessingDocumentType.Document);
        var mainPart = doc.AddMainDocumentPart();
        mainPart.Document = new Document(new Body());
        var body = mainPart.Document.Body!;

        // Convert image pixel positions to Word inches using the actual image DPI
        double pageWidthInch  = (double)imageWidthPx  / dpi;
        double pageHeightInch = (double)imageHeightPx / dpi;

        // Page size in twips: 1 inch = 1440 twips
        uint twipsWidth  = (uint)(pageWidthInch  * 1440);
        // Example: 2550 px at 300 dpi gives 8.5 in, which is 12240 twips. The cast truncates any
        // fraction of a twip.
        uint twipsHeight = (uint)(pageHeightInch * 1440);

        // Character width estimate: one character ≈ 50% of font size in inches
        double fontSize  = 11.0;
        // 11 / 72 * 0.5 ≈ 0.0764 in per assumed character.
        double charWidth = fontSize / 72.0 * 0.5;

        foreach (var row in rows)
        {
            var paragraph = new Paragraph(
                new ParagraphProperties(
                    new SpacingBetweenLines { Before = "0", After = "0", Line = "240", LineRule = LineSpacingRuleValues.Auto }
                )
            );

            // Starting at 0 makes the first word's gap its distance from the page's left edge.
            // Page margins are zero, so this matches the image's x-origin.
            int prevRight = 0;
            foreach (var w in row)
            {
                if (string.IsNullOrWhiteSpace(w.text)) continue;

                // Convert the gap to the previous word into space characters
                int gap = w.left - prevRight;
                double gapInch = gap / (double)dpi;
                // Example: a 69 px gap at 300 dpi is 0.23 in, and 0.23 / 0.0764 rounds to 3
                // spaces. Overlapping or touching words still get one space.
                int gapSpaces = gap <= 0 ? 1 : Math.Max(1, (int)Math.Round(gapInch / charWidth));
                // Capped at 20 spaces, so wide gaps and left indents are compressed.
                string spaces = new string(' ', Math.Min(gapSpaces, 20));

                var run = new Run(
                    new RunProperties(
                        new FontSize { Val = (fontSize * 2).ToString() } // half-points
                    ),
                    new Text(spaces + w.text) { Space = SpaceProcessingModeValues.Preserve }
                );

                paragraph.Append(run);
                // The next gap is measured from this word's right edge, not its left edge.
                prevRight = w.left + w.width;
            }

            body.Append(paragraph);
        }

        // Page setup (single section covering the whole document)
        body.Append(new SectionProperties(
            new PageSize  { Width = twipsWidth, Height = twipsHeight },
            new PageMargin { Top = 0, Bottom = 0, Left = 0, Right = 0 }
        ));

        mainPart.Document.Save();
    }

    /// <summary>
    /// Creates a .docx Word document from multiple pages, where each page becomes its own
    /// section sized to that page's image. Pages are a list of (tsvContent, widthPx, heightPx)
    /// tuples.
    /// </summary>
    public void ConvertToWord(List<(string tsvContent, int widthPx, int heightPx)> pages,
        string outputPath, int dpi = 300)
    {
        using var doc = WordprocessingDocument.Create(outputPath, WordprocessingDocumentType.Document);
        var mainPart = doc.AddMainDocumentPart();
        mainPart.Document = new Document(new Body());
        var body = mainPart.Document.Body!;

        double fontSize  = 11.0;
        // These layout constants are shared by every page. Only the page size varies per page.
        double charWidth = fontSize / 72.0 * 0.5;

        for (int p = 0; p < pages.Count; p++)
        {
            var (tsvContent, imageWidthPx, imageHeightPx) = pages[p];
            // In OOXML the final section's properties must be the body's last child. Earlier
            // sections end with a paragraph whose properties hold the section properties, so the
            // last page is handled differently.
            bool isLast = p == pages.Count - 1;

            var lines = tsvContent.Split('\n');
            var words = new List<(int block, int par, int line, int left, int top, int width, string text)>();

            foreach (var line in lines)
            {
                var cols = line.Split('\t');
                if (cols.Length < 12) continue;
                if (cols[0] != "5") continue;
                words.Add((int.Parse(cols[2]), int.Parse(cols[3]), int.Parse(cols[4]),
                           int.Parse(cols[6]), int.Parse(cols[7]), int.Parse(cols[8]),
                           cols[11].TrimEnd('\r')));
            }

            // GroupBy keeps first-appearance order, so paragraphs follow the TSV's line order.
            var rows = words
                .GroupBy(w => (w.block, w.par, w.line))
                .Select(g => g.OrderBy(w => w.left).ToList())
                .ToList();

            double pageWidthInch  = (double)imageWidthPx  / dpi;
            double pageHeightInch = (double)imageHeightPx / dpi;

            uint twipsWidth  = (uint)(pageWidthInch  * 1440);
            uint twipsHeight = (uint)(pageHeightInch * 1440);

            var paragraphs = new List<Paragraph>();

            foreach (var row in rows)
            {
                var paragraph = new Paragraph(
                    new ParagraphProperties(
                        new SpacingBetweenLines { Before = "0", After = "0", Line = "240", LineRule = LineSpacingRuleValues.Auto }
                    )
                );

                int prevRight = 0;
                foreach (var w in row)
                {
                    if (string.IsNullOrWhiteSpace(w.text)) continue;

                    int gap = w.left - prevRight;
                    double gapInch = gap / (double)dpi;
                    int gapSpaces = gap <= 0 ? 1 : Math.Max(1, (int)Math.Round(gapInch / charWidth));
                    string spaces = new string(' ', Math.Min(gapSpaces, 20));

                    var run = new Run(
                        new RunProperties(
                            new FontSize { Val = (fontSize * 2).ToString() }
                        ),
                        new Text(spaces + w.text) { Space = SpaceProcessingModeValues.Preserve }
                    );

                    paragraph.Append(run);
                    prevRight = w.left + w.width;
                }

                paragraphs.Add(paragraph);
            }

            // Ensure at least one paragraph per page so the section exists
            if (paragraphs.Count == 0)
                paragraphs.Add(new Paragraph());

            foreach (var paragraph in paragraphs)
            {
                body.Append(paragraph);
            }

            if (!isLast)
            {
                // Mid-document: a section-break paragraph carrying this page's size
                body.Append(new Paragraph(
                    new ParagraphProperties(
                        new SectionProperties(
                            new PageSize  { Width = twipsWidth, Height = twipsHeight },
                            new PageMargin { Top = 0, Bottom = 0, Left = 0, Right = 0 }
                        )
                    )
                ));
            }
            else
            {
                // Last page: section properties appended at end of body
                body.Append(new SectionProperties(
                    new PageSize  { Width = twipsWidth, Height = twipsHeight },
                    new PageMargin { Top = 0, Bottom = 0, Left = 0, Right = 0 }
                ));
            }
        }

        mainPart.Document.Save();
    }

    // ─── Data record ──────────────────────────────────────────────────────────

    /// <summary>
    /// A single word recognised by Tesseract, with its bounding box and text.
    /// </summary>
    public record OcrWord(int Left, int Top, int Width, int Height, string Text)
    {
        /// <summary>Vertical center of the word, used for row grouping.</summary>
        public int CenterY => Top + Height / 2;

        /// <summary>Right edge of the word.</summary>
        public int Right => Left + Width;
    }
}

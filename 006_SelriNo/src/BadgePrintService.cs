/*
 * Finds printers through the Windows spooler and prints rendered badges on them. The singleton
 * BadgePrintService owns one BadgeRenderer. PrintBadgeAsync renders a template and data into an
 * SKBitmap, and PrintBitmapWindowsAsync re-encodes it as PNG, loads it as a System.Drawing image
 * and sends it through a PrintDocument. Printer discovery runs the two-call EnumPrinters pattern
 * over local and connected printers, keeps names containing the three model strings, and falls
 * back to every printer when none match. Static helpers round-trip age rules as JSON with a
 * two-rule default set and lower a per-profile label counter. Most failures are logged or
 * swallowed and come back as false, defaults or an empty list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using LanreviaLogHandler;
using QualaNor;
using Newtonsoft.Json;
using SkiaSharp;

namespace SelriNo
{
    /// <summary>
    /// Badge print service.
    ///
    /// Uses the Windows spooler API (EnumPrinters) via P/Invoke to discover printers,
    /// preferring Lanrevia ID badge models (Lanrevia, LP400, LP230), and prints rendered
    /// badges through System.Drawing printing.
    /// </summary>
    public class BadgePrintService
    {
        /// <summary>
        /// Created on the first read of Instance and then reused for the life of the process.
        /// </summary>
        private static BadgePrintService? _instance;
        /// <summary>
        /// One renderer serves both the print path and the preview path.
        /// </summary>
        private readonly BadgeRenderer _renderer = new BadgeRenderer();

        public static BadgePrintService Instance => _instance ??= new BadgePrintService();

        // ── Printer info struct (Windows) ────────────

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private struct PRINTER_INFO_2
        {
            /// <summary>
            /// Field order and types must match the native PRINTER_INFO_2 layout, because entries
            /// are read out of the spooler buffer at a fixed stride of Marshal.SizeOf of this
            /// struct.
            /// </summary>
            public string? pServerName;
            public string? pPrinterName;
            public string? pShareName;
            public string? pPortName;
            public string? pDriverName;
            public string? pComment;
            public string? pLocation;
            /// <summary>
            /// Raw pointers are kept as nint and never dereferenced here; only their width matters,
            /// to keep later fields at the right offsets.
            /// </summary>
            public nint pDevMode;
            public string? pSepFile;
            public string? pPrintProcessor;
            public string? pDatatype;
            public string? pParameters;
            public nint pSecurityDescriptor;
            public uint Attributes;
            public uint Priority;
            public uint DefaultPriority;
            public uint StartTime;
            public uint UntilTime;
            /// <summary>
            /// Spooler status bit mask; the code below treats only 0 as online.
            /// </summary>
            public uint Status;
            public uint cJobs;
            public uint AveragePPM;
        }

        /// <summary>
        /// At level 2 the call fills the buffer with an array of PRINTER_INFO_2 followed by the
        /// strings those entries point to. A call with a zero-size buffer only reports the bytes
        /// needed.
        /// </summary>
        [DllImport("winspool.drv", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool EnumPrinters(uint flags, string? name, uint level,
            nint pPrinterEnum, uint cbBuf, out uint pcbNeeded, out uint pcReturned);

        [DllImport("winspool.drv", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool GetDefaultPrinter(char[] pszBuffer, ref uint size);

        // ── Public API ────────────────────────────────

        /// <summary>List available badge printers (Lanrevia models, or all printers if none found).</summary>
        public async Task<List<BadgePrinterInfo>> GetPrintersAsync()
        {
            // Starts empty, so a failed enumeration returns an empty list and never null.
            var printers = new List<BadgePrinterInfo>();
            try
            {
                printers = await GetWindowsPrintersAsync();
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
            return printers;
        }

        /// <summary>
        /// Render a badge from the <see cref="PrintTemplate"/> and data and send it to the printer.
        /// </summary>
        public async Task<bool> PrintBadgeAsync(
            QualaNor.PrintTemplate template,
            BadgePrintData data,
            string? printerName,
            int copies = 1,
            List<AgeRule>? ageRules = null)
        {
            try
            {
                // The using disposes the rendered bitmap once printing has returned.
                using var bitmap = _renderer.RenderForPrint(template, data, ageRules);
                if (bitmap == null)
                {
                    LogHandler.LogInfo("Badge render returned null - nothing to print.");
                    return false;
                }
                // The template is passed along only so the page orientation can follow its size.
                return await PrintBitmapWindowsAsync(bitmap, printerName, copies, template);
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
                return false;
            }
        }

        /// <summary>Render preview as PNG bytes for UI display.</summary>
        public byte[] GetBadgePreview(QualaNor.PrintTemplate template, BadgePrintData data,
            List<AgeRule>? ageRules = null)
            => _renderer.RenderPreviewPng(template, data, ageRules);

        /// <summary>Check whether a printer is online.</summary>
        public async Task<bool> IsPrinterOnlineAsync(string printerName)
        {
            try
            {
                // Enumerates again on each call so the status is current. That list is filtered to
                // badge models unless none exist, so a printer of another model is found here only
                // in the fallback case; a name not in the list reads as offline.
                var printers = await GetPrintersAsync();
                var printer = printers.FirstOrDefault(p =>
                    p.Name.Equals(printerName, StringComparison.OrdinalIgnoreCase));
                return printer?.IsOnline ?? false;
            }
            catch { return false; }
        }

        // ── Age rule serialization (persist between sessions) ──

        public static List<AgeRule> DeserializeAgeRules(string? json)
        {
            try
            {
                // Null or empty input, malformed JSON and a literal "null" (through the ?? and the
                // catch) all yield the default rules.
                if (string.IsNullOrEmpty(json))
                    return GetDefaultAgeRules();
                return Newtonsoft.Json.JsonConvert.DeserializeObject<List<AgeRule>>(json)
                       ?? GetDefaultAgeRules();
            }
            catch { return GetDefaultAgeRules(); }
        }

        /// <summary>
        /// The inverse of DeserializeAgeRules, used to store rules in a string between sessions.
        /// </summary>
        public static string SerializeAgeRules(List<AgeRule> rules) =>
            Newtonsoft.Json.JsonConvert.SerializeObject(rules);

        // ── Profile label counter (stored in profile settings) ──

        public static void DecrementLabelsRemaining(int profileId, int copies)
        {
            try
            {
                // The counter is stored as a string. A value that does not parse, or is zero or
                // below, leaves the setting unchanged.
                string currentStr = DatabaseUtility.GetProfileSettings("pref_id_print_labels_remaining", profileId);
                if (int.TryParse(currentStr, out int current) && current > 0)
                {
                    // Clamped at zero: current 3 with 5 copies stores 0; current 10 with 2 copies
                    // stores 8.
                    current = Math.Max(0, current - copies);
                    DatabaseUtility.SetProfileSettings("pref_id_print_labels_remaining", current.ToString(), profileId);
                }
            }
            catch { /* ignore */ }
        }

        // ══════════════════════════════════════════════════════════════════════
        //  WINDOWS badge printing
        //  Uses Windows Spooler (winspool.drv) — filters Lanrevia ID badge models.
        // ══════════════════════════════════════════════════════════════════════

        private Task<List<BadgePrinterInfo>> GetWindowsPrintersAsync()
        {
            // Task.Run keeps the blocking spooler calls off the caller's thread.
            return Task.Run(() =>
            {
                var printers = new List<BadgePrinterInfo>();

                // The flags are PRINTER_ENUM_LOCAL and PRINTER_ENUM_CONNECTIONS, and a null name
                // means this machine. With no buffer, this first call only measures.
                EnumPrinters(0x02 | 0x04, null, 2, IntPtr.Zero, 0, out uint needed, out _);
                // A zero size means there are no printers or the call failed; the method then
                // returns empty and skips the fallback as well.
                if (needed == 0) return printers;

                var buffer = Marshal.AllocHGlobal((int)needed);
                try
                {
                    // The second call fills the buffer, and pcReturned gives the entry count.
                    if (EnumPrinters(0x02 | 0x04, null, 2, buffer, needed, out _, out uint returned))
                    {
                        int size = Marshal.SizeOf<PRINTER_INFO_2>();
                        for (int i = 0; i < returned; i++)
                        {
                            // The entries' strings live inside the same buffer, so they must be
                            // marshalled before the finally frees it.
                            var info = Marshal.PtrToStructure<PRINTER_INFO_2>(buffer + i * size);
                            // Lanrevia ID badge printer filter: Lanrevia, LP400, LP230
                            bool isBadgePrinter =
                                info.pPrinterName?.IndexOf("Lanrevia",   StringComparison.OrdinalIgnoreCase) >= 0 ||
                                info.pPrinterName?.IndexOf("LP400",   StringComparison.OrdinalIgnoreCase) >= 0 ||
                                info.pPrinterName?.IndexOf("LP230",   StringComparison.OrdinalIgnoreCase) >= 0;
                            // The match is a case-insensitive substring test, so a name such as
                            // "Office lp400 Front" also counts.
                            if (isBadgePrinter)
                            {
                                // Any nonzero status bit, such as paused or error, is reported as
                                // Offline.
                                printers.Add(new BadgePrinterInfo
                                {
                                    Name     = info.pPrinterName ?? "",
                                    IsOnline = info.Status == 0,
                                    Status   = info.Status == 0 ? "Online" : "Offline"
                                });
                            }
                        }
                    }
                }
                finally { Marshal.FreeHGlobal(buffer); }

                // If no Lanrevia-model list found, also show all printers
                if (printers.Count == 0)
                {
                    // The fallback measures again instead of reusing the first size, then adds
                    // every printer without filtering.
                    EnumPrinters(0x02 | 0x04, null, 2, IntPtr.Zero, 0, out uint allNeeded, out _);
                    if (allNeeded != 0)
                    {
                        var buf2 = Marshal.AllocHGlobal((int)allNeeded);
                        try
                        {
                            if (EnumPrinters(0x02 | 0x04, null, 2, buf2, allNeeded, out _, out uint allRet))
                            {
                                int size = Marshal.SizeOf<PRINTER_INFO_2>();
                                for (int i = 0; i < allRet; i++)
                                {
                                    var info = Marshal.PtrToStructure<PRINTER_INFO_2>(buf2 + i * size);
                                    printers.Add(new BadgePrinterInfo
                                    {
                                        Name     = info.pPrinterName ?? "",
                                        IsOnline = info.Status == 0,
                                        Status   = info.Status == 0 ? "Online" : "Offline"
                                    });
                                }
                            }
                        }
                        finally { Marshal.FreeHGlobal(buf2); }
                    }
                }

                return printers;
            });
        }

        private async Task<bool> PrintBitmapWindowsAsync(
            SKBitmap bitmap,
            string? printerName,
            int copies,
            QualaNor.PrintTemplate template)
        {
            try
            {
                // Skia and System.Drawing share no bitmap type, so the image moves between them as
                // PNG bytes.
                using var image = SKImage.FromBitmap(bitmap);
                using var pngData = image.Encode(SKEncodedImageFormat.Png, 100);
                var pngBytes = pngData.ToArray();

                return await Task.Run(() =>
                {
                    // Image.FromStream needs its stream to stay open for the image's lifetime;
                    // both usings end only after Print has returned.
                    using var ms  = new MemoryStream(pngBytes);
                    using var img = Image.FromStream(ms);

                    var pd = new System.Drawing.Printing.PrintDocument();
                    pd.PrinterSettings.PrinterName = printerName;
                    pd.PrinterSettings.Copies      = (short)copies;

                    // A template wider than tall prints landscape: 3.5 by 2.25 inches gives
                    // landscape, while a square one stays portrait.
                    pd.DefaultPageSettings.Landscape = template.WidthInches > template.HeightInches;

                    pd.PrintPage += (sender, e) =>
                    {
                        // The image is stretched to MarginBounds without keeping its aspect ratio.
                        // HasMorePages is never set, so exactly one page is produced.
                        if (e.Graphics == null) return;
                        // Scale the badge image to fill the printable area
                        e.Graphics.DrawImage(img, e.MarginBounds.Left, e.MarginBounds.Top,
                                             e.MarginBounds.Width, e.MarginBounds.Height);
                    };

                    // Print blocks until the job has been handed to the spooler; true means the
                    // job was submitted, not that a badge came out.
                    pd.Print();
                    return true;
                });
            }
            catch (Exception ex)
            {
                // Encoding, loading and spooler errors all end here, and the caller sees false.
                LogHandler.LogError(ex);
                return false;
            }
        }

        // ══════════════════════════════════════════════════════════════════════
        //  Age rule defaults
        // ══════════════════════════════════════════════════════════════════════

        public static List<AgeRule> GetDefaultAgeRules() =>
            new List<AgeRule>
            {
                new AgeRule
                {
                    // A new list is built on each call, so callers can change it freely; both
                    // defaults start enabled.
                    Enabled        = true,
                    AgeThreshold   = 21,
                    HeaderText     = "UNDER 21",
                    BannerText     = "NO ALCOHOL SERVICE"
                },
                new AgeRule
                {
                    Enabled        = true,
                    AgeThreshold   = 18,
                    HeaderText     = "MINOR · UNDER 18",
                    BannerText     = "GUARDIAN REQUIRED"
                }
            };
    }
}

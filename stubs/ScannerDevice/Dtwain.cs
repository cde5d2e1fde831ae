// Stands in for the DTWAIN library, the scanner driver and the scanner: one scanner whose pages are the image files in
// the folder that the environment variable SCANNER_DEVICE_PAGES names, fed in name order.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace ScannerDevice
{
    public static class Dtwain
    {
        public const string PagesSetting = "SCANNER_DEVICE_PAGES";
        public const string ProductName = "Folder Scanner";
        public const string Manufacturer = "Stand-in Scanners";

        private static readonly nint Source = 1;
        // Paper size codes the scanner lists, as width and height in inches; NoFixedSize keeps each file's own size.
        private const int NoFixedSize = 52;
        private static readonly Dictionary<int, SizeF> PaperSizes = new Dictionary<int, SizeF>
        {
            [1] = new SizeF(8.27f, 11.69f), [3] = new SizeF(8.5f, 11f), [4] = new SizeF(8.5f, 14f),
            [5] = new SizeF(5.83f, 8.27f), [13] = new SizeF(4.13f, 5.83f), [29] = new SizeF(6.93f, 9.84f),
            [53] = new SizeF(3.5f, 2f)
        };
        private static readonly double[] Resolutions = { 75, 100, 150, 200, 300, 600 };
        // 4376 lists the resolutions; the vendor's 48640 reads whether calibration is due, writing 48641 calibrates and
        // writing 48643 runs a cleaning cycle.
        private const int XResolutionCap = 4376, NeedsCalibrationCap = 48640, CalibrateCap = 48641, CleanCap = 48643;

        private static readonly HashSet<string> fed = new HashSet<string>();
        private static bool session, sourceOpen, feeder, duplex, blankPages, needsCalibration = true;
        private static double resolution = 300;
        private static int pixelType = 2, paperSize = NoFixedSize;

        /// <summary>The scanner is attached while the setting names a folder that exists.</summary>
        public static bool IsAttached() => Directory.Exists(Environment.GetEnvironmentVariable(PagesSetting));

        public static nint DTWAIN_SysInitialize()
        {
            session = true;
            return 1;
        }

        public static int DTWAIN_StartTwainSession(nint window, string dllPath) => Answer(session);

        public static int DTWAIN_EnumSources(ref nint sources)
        {
            if (!session)
                return 0;
            sources = NewArray(IsAttached() ? new object[] { Source } : new object[0]);
            return 1;
        }

        public static int DTWAIN_GetSourceProductName(nint source, StringBuilder name, int maxLength) => Copy(source, ProductName, name);

        public static int DTWAIN_GetSourceManufacturer(nint source, StringBuilder name, int maxLength) => Copy(source, Manufacturer, name);

        public static nint DTWAIN_SelectSourceByName(string name) => session && IsAttached() && name == ProductName ? Source : 0;

        public static int DTWAIN_OpenSource(nint source)
        {
            if (source != Source || !IsAttached())
                return 0;
            sourceOpen = true;
            return 1;
        }

        public static int DTWAIN_CloseSource(nint source)
        {
            if (source != Source)
                return 0;
            sourceOpen = false;
            return 1;
        }

        public static int DTWAIN_IsDeviceOnLine(nint source) => Answer(IsOpen(source) && IsAttached());

        public static int DTWAIN_IsFeederLoaded(nint source) => Answer(IsOpen(source) && UnreadPages().Count > 0);

        public static int DTWAIN_EnableFeeder(nint source, int enable) => Set(source, () => feeder = enable == 1);

        public static int DTWAIN_EnableDuplex(nint source, int enable) => Set(source, () => duplex = enable == 1);

        public static int DTWAIN_SetBlankPageDetection(nint source, double threshold, int options, int enable) => Set(source, () => blankPages = enable == 1);

        public static int DTWAIN_GetBlankPageAutoDetection(nint source) => Answer(IsOpen(source) && blankPages);

        public static int DTWAIN_EnableIndicator(nint source, int enable) => Answer(IsOpen(source));

        public static int DTWAIN_EnableAutoDeskew(nint source, int enable) => Answer(IsOpen(source));

        public static int DTWAIN_EnableAutoRotate(nint source, int enable) => Answer(IsOpen(source));

        public static int DTWAIN_EnableAutoBorderDetect(nint source, int enable) => Answer(IsOpen(source));

        public static int DTWAIN_IsDuplexSupported(nint source) => Answer(IsOpen(source));

        public static int DTWAIN_IsAutoDeskewSupported(nint source) => Answer(IsOpen(source));

        public static int DTWAIN_IsAutoRotateSupported(nint source) => Answer(IsOpen(source));

        public static int DTWAIN_IsAutoBorderDetectSupported(nint source) => Answer(IsOpen(source));

        /// <summary>There is no driver window here: showing it succeeds on an open source.</summary>
        public static int DTWAIN_ShowUIOnly(nint source) => Answer(IsOpen(source));

        public static int DTWAIN_SetResolution(nint source, double dpi) => Resolutions.Contains(dpi) ? Set(source, () => resolution = dpi) : 0;

        public static int DTWAIN_SetPaperSize(nint source, int size, int setCurrent) =>
            PaperSizes.ContainsKey(size) || size == NoFixedSize ? Set(source, () => paperSize = size) : 0;

        public static int DTWAIN_EnumPaperSizes(nint source, ref nint sizes)
        {
            if (!IsOpen(source))
                return 0;
            sizes = NewArray(PaperSizes.Keys.Cast<object>());
            return 1;
        }

        /// <summary>Pixel types 0 black and white, 1 gray, 2 colour; the page is always made with 8 bits per channel.</summary>
        public static int DTWAIN_SetPixelType(nint source, int type, int bitDepth, int setCurrent) =>
            type >= 0 && type <= 2 ? Set(source, () => pixelType = type) : 0;

        public static int DTWAIN_IsCapSupported(nint source, int capability) =>
            Answer(IsOpen(source) && capability is XResolutionCap or NeedsCalibrationCap or CalibrateCap or CleanCap);

        public static int DTWAIN_GetCapValues(nint source, int capability, int getType, ref nint values) =>
            DTWAIN_GetCapValuesEx2(source, capability, getType, 0, 0, ref values);

        public static int DTWAIN_GetCapValuesEx2(nint source, int capability, int getType, int container, int dataType, ref nint values)
        {
            if (!IsOpen(source))
                return 0;
            if (capability == XResolutionCap)
                values = NewArray(Resolutions.Cast<object>());
            else if (capability == NeedsCalibrationCap)
                values = NewArray(new object[] { needsCalibration ? 1 : 0 });
            else
                return 0;
            return 1;
        }

        public static int DTWAIN_SetCapValuesEx2(nint source, int capability, int setType, int container, int dataType, nint values)
        {
            if (!IsOpen(source) || Convert.ToInt32(ArrayOf(values)[0]) != 1)
                return 0;
            if (capability == CalibrateCap)
                needsCalibration = false;
            else if (capability != CleanCap)
                return 0;
            return 1;
        }

        public static nint DTWAIN_ArrayCreate(int type, int count) => NewArray(Enumerable.Repeat<object>(0, count));

        public static int DTWAIN_ArrayGetCount(nint array) => ArrayOf(array)?.Count ?? -1;

        public static int DTWAIN_ArrayGetSourceAt(nint array, int index, ref nint source)
        {
            source = (nint)ArrayOf(array)[index];
            return 1;
        }

        public static int DTWAIN_ArrayGetAtLong(nint array, int index, ref int value) => GetAt(array, index, ref value, Convert.ToInt32);

        public static int DTWAIN_ArrayGetAtFloat(nint array, int index, ref double value) => GetAt(array, index, ref value, Convert.ToDouble);

        public static int DTWAIN_ArraySetAtLong(nint array, int index, int value)
        {
            ArrayOf(array)[index] = value;
            return 1;
        }

        /// <summary>
        /// Feeds the unread files: one sheet (or, with the feeder off, only the first) per file, two files per sheet in
        /// duplex, where a last sheet without a second file gets a white back. Returns one acquisition of page handles.
        /// </summary>
        public static nint DTWAIN_AcquireNative(nint source, int pixelTypeToUse, int maxPages, int showUI, int closeSource, ref int status)
        {
            var pages = new List<object>();
            List<string> files = IsOpen(source) ? UnreadPages() : new List<string>();
            int step = duplex ? 2 : 1;
            for (int i = 0; i < files.Count && (feeder || i == 0); i += step)
            {
                fed.UnionWith(files.Skip(i).Take(step));
                Bitmap front = Render(files[i]);
                pages.Add(Handle(front));
                if (duplex)
                    pages.Add(Handle(i + 1 < files.Count ? Render(files[i + 1]) : Blank(front)));
            }
            return NewArray(new object[] { NewArray(pages) });
        }

        public static int DTWAIN_GetNumAcquisitions(nint acquisitions) => DTWAIN_ArrayGetCount(acquisitions);

        public static int DTWAIN_GetNumAcquiredImages(nint acquisitions, int acquisition) =>
            DTWAIN_ArrayGetCount((nint)ArrayOf(acquisitions)[acquisition]);

        public static nint DTWAIN_GetAcquiredImage(nint acquisitions, int acquisition, int page) =>
            (nint)ArrayOf((nint)ArrayOf(acquisitions)[acquisition])[page];

        /// <summary>Frees the page handle and returns a GDI+ bitmap handle of the page.</summary>
        public static nint DTWAIN_ConvertDIBToBitmap(nint dib, nint palette)
        {
            GCHandle handle = GCHandle.FromIntPtr(dib);
            using Bitmap page = (Bitmap)handle.Target;
            handle.Free();
            return page.GetHbitmap();
        }

        private static bool IsOpen(nint source) => source == Source && sourceOpen;

        private static int Answer(bool yes) => yes ? 1 : 0;

        private static int Set(nint source, Action set)
        {
            if (!IsOpen(source))
                return 0;
            set();
            return 1;
        }

        private static int Copy(nint source, string text, StringBuilder target)
        {
            target.Clear();
            if (source != Source)
                return 0;
            target.Append(text);
            return 1;
        }

        private static nint NewArray(IEnumerable<object> items) => Handle(items.ToList());

        private static nint Handle(object item) => GCHandle.ToIntPtr(GCHandle.Alloc(item));

        private static int GetAt<T>(nint array, int index, ref T value, Func<object, T> convert)
        {
            List<object> items = ArrayOf(array);
            if (items == null || index >= items.Count)
                return 0;
            value = convert(items[index]);
            return 1;
        }

        private static List<object> ArrayOf(nint array) => array == 0 ? null : (List<object>)GCHandle.FromIntPtr(array).Target;

        private static List<string> UnreadPages()
        {
            string folder = Environment.GetEnvironmentVariable(PagesSetting);
            if (!Directory.Exists(folder))
                return new List<string>();
            return Directory.GetFiles(folder).Where(file => !fed.Contains(file)).OrderBy(file => file, StringComparer.Ordinal).ToList();
        }

        /// <summary>
        /// Scans one file as a sheet: at the paper size set (else the file's own size at its own resolution), at the
        /// resolution set, in the colour mode set.
        /// </summary>
        private static Bitmap Render(string file)
        {
            using var sheet = new Bitmap(file);
            SizeF inches = PaperSizes.TryGetValue(paperSize, out SizeF paper)
                ? paper
                : new SizeF(sheet.Width / sheet.HorizontalResolution, sheet.Height / sheet.VerticalResolution);
            var page = new Bitmap((int)Math.Round(inches.Width * resolution), (int)Math.Round(inches.Height * resolution), PixelFormat.Format24bppRgb);
            page.SetResolution((float)resolution, (float)resolution);
            using (Graphics graphics = Graphics.FromImage(page))
            {
                graphics.Clear(Color.White);
                // Paper in a feeder keeps its shape: a page of another shape lies on the paper at the paper's width,
                // white below.
                graphics.DrawImage(sheet, 0, 0, page.Width, page.Width * sheet.Height / sheet.Width);
            }
            if (pixelType < 2)
                ToGray(page, pixelType == 0);
            return page;
        }

        private static Bitmap Blank(Bitmap front)
        {
            var back = new Bitmap(front.Width, front.Height, PixelFormat.Format24bppRgb);
            back.SetResolution(front.HorizontalResolution, front.VerticalResolution);
            using Graphics graphics = Graphics.FromImage(back);
            graphics.Clear(Color.White);
            return back;
        }

        private static void ToGray(Bitmap page, bool blackAndWhite)
        {
            BitmapData data = page.LockBits(new Rectangle(0, 0, page.Width, page.Height), ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
            byte[] bytes = new byte[data.Stride * data.Height];
            Marshal.Copy(data.Scan0, bytes, 0, bytes.Length);
            for (int y = 0; y < data.Height; y++)
            {
                for (int i = y * data.Stride; i < y * data.Stride + data.Width * 3; i += 3)
                {
                    // Bytes are blue, green, red.
                    int gray = (bytes[i] * 114 + bytes[i + 1] * 587 + bytes[i + 2] * 299) / 1000;
                    if (blackAndWhite)
                        gray = gray < 128 ? 0 : 255;
                    bytes[i] = bytes[i + 1] = bytes[i + 2] = (byte)gray;
                }
            }
            Marshal.Copy(bytes, 0, data.Scan0, bytes.Length);
            page.UnlockBits(data);
        }
    }
}

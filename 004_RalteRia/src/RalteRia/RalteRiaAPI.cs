/*
 * Holds scanner settings as simple get/set properties with defaults (300 DPI, color, duplex and
 * every automatic image option off, toolkit UI hidden) and routes toolkit startup through a
 * per-instance thread dispatcher. Starting the session goes through the static
 * ToolkitState.Instance, not through any field of this object. ImageDispose is a helper for
 * releasing bitmaps a caller has finished with.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace RalteRia
{
    public partial class RalteRiaAPI
    {
        private IntPtr hostWindow;
        private string currentSourceName;
        private IntPtr deviceHandle;
        private bool duplexEnabled;
        private string lastErrorMessage;

        List<Bitmap> images = new List<Bitmap>();
        List<TwainSourceInfo> sourceInfos = new List<TwainSourceInfo>();
        Dictionary<string, string> settingsMap = new Dictionary<string, string>();

        /// <summary>
        /// Win32 import that returns the handle of the desktop window.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "GetDesktopWindow")]
        public static extern IntPtr GetDesktopWindow();
        List<PaperSizeInfo> paperSizes = new List<PaperSizeInfo>();
        public string Manufacture = string.Empty;
        public string Manufacture_Family = string.Empty;
        private ScanDPI dpi = ScanDPI.DPI_300;
        public ScanDPI DPI { get => dpi; set => dpi = value; }

        private bool autoCrop = false;
        public bool AutoCrop { get => autoCrop; set => autoCrop = value; }
        private bool autoDeskew = false;
        public bool AutoDeskew { get => autoDeskew; set => autoDeskew = value; }

        /// <summary>
        /// pageSize has no initializer, so it starts at the default value of ScanLayout.
        /// </summary>
        private ScanLayout pageSize;
        public ScanLayout PageSize { get => pageSize; set => pageSize = value; }

        private bool duplex = false;
        public bool Duplex { get => duplex; set => duplex = value; }

        private ScanColor color = ScanColor.COLOR_COLOR;
        public ScanColor Color { get => color; set => color = value; }

        private bool blankPageRemoval = false;
        public bool BlankPageRemoval { get => blankPageRemoval; set => blankPageRemoval = value; }

        private bool autoRotate = false;
        public bool AutoRotate { get => autoRotate; set => autoRotate = value; }

        private bool showTwainUi = false;
        public bool ShowTwainUI { get => showTwainUi; set => showTwainUi = value; }
        /// <summary>
        /// Each instance creates and owns its own dispatcher when the object is constructed.
        /// </summary>
        private ScannerThreadDispatcher dispatcher = new ScannerThreadDispatcher();
        public RalteRiaAPI()
        {
            currentSourceName = string.Empty;
        }

        /// <summary>
        /// Runs on the dispatcher's worker thread, so later toolkit calls stay on that one thread.
        /// The result is whether the DTWAIN session started.
        /// </summary>
        public bool InitilizeToolKit()
        {
            return this.dispatcher.Execute(() =>
            {
                return ToolkitState.Instance.TryStartSession();
            });
        }

        /// <summary>
        /// Disposes every bitmap, then clears the list, so the caller's list never keeps references
        /// to disposed images. The loop variable is typed Image, which Bitmap derives from. A null
        /// list throws when the foreach starts.
        /// </summary>
        public void ImageDispose(List<Bitmap> bitmaps)
        {
            foreach (Image bit in bitmaps)
            {
                bit.Dispose();
            }
            bitmaps.Clear();

        }

    }
}

// Part of the Emgu.CV stand-in: OpenCvSharp's native library carries its own libpng and exports it, so libraries
// loaded beside it (cairo, freetype, the system libpng that libgdiplus uses) could bind half their PNG calls to that
// copy and corrupt memory. The system libpng is put in the global scope first, so every caller binds to one libpng.
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Emgu.CV
{
    internal static class NativeSetup
    {
        private const int RTLD_NOW = 2;
        private const int RTLD_GLOBAL = 0x100;

        [ModuleInitializer]
        internal static void LoadSystemLibpng()
        {
            if (OperatingSystem.IsLinux())
                dlopen("libpng16.so.16", RTLD_NOW | RTLD_GLOBAL);
        }

        [DllImport("libc")]
        private static extern IntPtr dlopen(string file, int mode);
    }
}

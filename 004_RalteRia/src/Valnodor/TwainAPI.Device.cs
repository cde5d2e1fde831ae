// The DTWAIN binding's function piece: in place of the DTWAIN DLL, each function hands on to the scanner device stand-in (stubs/ScannerDevice).
using System.Runtime.InteropServices;
using System.Text;
using Device = ScannerDevice.Dtwain;

namespace Valnodor
{
    public partial class TwainAPI
    {
        public const int DTWAIN_ARRAYLONG = 2;
        public const int DTWAIN_CAPSET = 2;
        public const int DTWAIN_CONTONEVALUE = 32;
        public const int TWTY_BOOL = 6;

        [StructLayoutAttribute(LayoutKind.Sequential, Pack = 2)]
        public struct TW_VERSION
        {
            public ushort MajorNum;
            public ushort MinorNum;
            public ushort Language;
            public ushort Country;
            [MarshalAsAttribute(UnmanagedType.ByValTStr, SizeConst = 34)]
            public string Info;
        }

        public static nint DTWAIN_SysInitialize() => Device.DTWAIN_SysInitialize();
        public static int DTWAIN_StartTwainSession(nint window, string dllPath) => Device.DTWAIN_StartTwainSession(window, dllPath);
        public static int DTWAIN_EnumSources(ref nint sources) => Device.DTWAIN_EnumSources(ref sources);
        public static int DTWAIN_GetSourceProductName(nint source, StringBuilder name, int maxLength) => Device.DTWAIN_GetSourceProductName(source, name, maxLength);
        public static int DTWAIN_GetSourceManufacturer(nint source, StringBuilder name, int maxLength) => Device.DTWAIN_GetSourceManufacturer(source, name, maxLength);
        public static nint DTWAIN_SelectSourceByName(string name) => Device.DTWAIN_SelectSourceByName(name);
        public static int DTWAIN_OpenSource(nint source) => Device.DTWAIN_OpenSource(source);
        public static int DTWAIN_CloseSource(nint source) => Device.DTWAIN_CloseSource(source);
        public static int DTWAIN_IsDeviceOnLine(nint source) => Device.DTWAIN_IsDeviceOnLine(source);
        public static int DTWAIN_IsFeederLoaded(nint source) => Device.DTWAIN_IsFeederLoaded(source);
        public static int DTWAIN_EnableFeeder(nint source, int enable) => Device.DTWAIN_EnableFeeder(source, enable);
        public static int DTWAIN_EnableDuplex(nint source, int enable) => Device.DTWAIN_EnableDuplex(source, enable);
        public static int DTWAIN_SetBlankPageDetection(nint source, double threshold, int options, int enable) => Device.DTWAIN_SetBlankPageDetection(source, threshold, options, enable);
        public static int DTWAIN_GetBlankPageAutoDetection(nint source) => Device.DTWAIN_GetBlankPageAutoDetection(source);
        public static int DTWAIN_EnableIndicator(nint source, int enable) => Device.DTWAIN_EnableIndicator(source, enable);
        public static int DTWAIN_EnableAutoDeskew(nint source, int enable) => Device.DTWAIN_EnableAutoDeskew(source, enable);
        public static int DTWAIN_EnableAutoRotate(nint source, int enable) => Device.DTWAIN_EnableAutoRotate(source, enable);
        public static int DTWAIN_EnableAutoBorderDetect(nint source, int enable) => Device.DTWAIN_EnableAutoBorderDetect(source, enable);
        public static int DTWAIN_IsDuplexSupported(nint source) => Device.DTWAIN_IsDuplexSupported(source);
        public static int DTWAIN_IsAutoDeskewSupported(nint source) => Device.DTWAIN_IsAutoDeskewSupported(source);
        public static int DTWAIN_IsAutoRotateSupported(nint source) => Device.DTWAIN_IsAutoRotateSupported(source);
        public static int DTWAIN_IsAutoBorderDetectSupported(nint source) => Device.DTWAIN_IsAutoBorderDetectSupported(source);
        public static int DTWAIN_ShowUIOnly(nint source) => Device.DTWAIN_ShowUIOnly(source);
        public static int DTWAIN_SetResolution(nint source, double dpi) => Device.DTWAIN_SetResolution(source, dpi);
        public static int DTWAIN_SetPaperSize(nint source, int size, int setCurrent) => Device.DTWAIN_SetPaperSize(source, size, setCurrent);
        public static int DTWAIN_EnumPaperSizes(nint source, ref nint sizes) => Device.DTWAIN_EnumPaperSizes(source, ref sizes);
        public static int DTWAIN_SetPixelType(nint source, int type, int bitDepth, int setCurrent) => Device.DTWAIN_SetPixelType(source, type, bitDepth, setCurrent);
        public static int DTWAIN_IsCapSupported(nint source, int capability) => Device.DTWAIN_IsCapSupported(source, capability);
        public static int DTWAIN_GetCapValues(nint source, int capability, int getType, ref nint values) => Device.DTWAIN_GetCapValues(source, capability, getType, ref values);
        public static int DTWAIN_GetCapValuesEx2(nint source, int capability, int getType, int container, int dataType, ref nint values) => Device.DTWAIN_GetCapValuesEx2(source, capability, getType, container, dataType, ref values);
        public static int DTWAIN_SetCapValuesEx2(nint source, int capability, int setType, int container, int dataType, nint values) => Device.DTWAIN_SetCapValuesEx2(source, capability, setType, container, dataType, values);
        public static nint DTWAIN_ArrayCreate(int type, int count) => Device.DTWAIN_ArrayCreate(type, count);
        public static int DTWAIN_ArrayGetCount(nint array) => Device.DTWAIN_ArrayGetCount(array);
        public static int DTWAIN_ArrayGetSourceAt(nint array, int index, ref nint source) => Device.DTWAIN_ArrayGetSourceAt(array, index, ref source);
        public static int DTWAIN_ArrayGetAtLong(nint array, int index, ref int value) => Device.DTWAIN_ArrayGetAtLong(array, index, ref value);
        public static int DTWAIN_ArrayGetAtFloat(nint array, int index, ref double value) => Device.DTWAIN_ArrayGetAtFloat(array, index, ref value);
        public static int DTWAIN_ArraySetAtLong(nint array, int index, int value) => Device.DTWAIN_ArraySetAtLong(array, index, value);
        public static nint DTWAIN_AcquireNative(nint source, int pixelType, int maxPages, int showUI, int closeSource, ref int status) => Device.DTWAIN_AcquireNative(source, pixelType, maxPages, showUI, closeSource, ref status);
        public static int DTWAIN_GetNumAcquisitions(nint acquisitions) => Device.DTWAIN_GetNumAcquisitions(acquisitions);
        public static int DTWAIN_GetNumAcquiredImages(nint acquisitions, int acquisition) => Device.DTWAIN_GetNumAcquiredImages(acquisitions, acquisition);
        public static nint DTWAIN_GetAcquiredImage(nint acquisitions, int acquisition, int page) => Device.DTWAIN_GetAcquiredImage(acquisitions, acquisition, page);
        public static nint DTWAIN_ConvertDIBToBitmap(nint dib, nint palette) => Device.DTWAIN_ConvertDIBToBitmap(dib, palette);
    }
}

/*
 * Declares integer constants and an identity record whose fields marshal in declaration order into
 * a fixed-size native structure.
 */
using System.Runtime.InteropServices;

namespace Valnodor
{
    public partial class TwainAPI
    {
        /// <summary>
        /// Const values are copied into callers at compile time, so changing one needs callers
        /// rebuilt.
        /// </summary>
        public const int DTWAIN_FS_A10 = 25;
        public const int DTWAIN_ARRAYUINT16 = 110;
        public const int DTWAIN_CNTYINDIA = 91;
        public const int DTWAIN_CNTYIRAN = 98;
        public const int DTWAIN_CNTYPAKISTAN = 92;
        public const int DTWAIN_CONSTANT_DG = 59;
        public const int DTWAIN_CONSTANT_TWDP = 68;
        public const int DTWAIN_CONSTANT_TWDF = 70;
        public const int DTWAIN_CONSTANT_DTWAIN_TN = 73;
        public const int DTWAIN_CONSTANT_TWMF = 75;

        [StructLayoutAttribute(LayoutKind.Sequential, Pack = 2)]
        public partial class TW_IDENTITY
        {
            /// <summary>
            /// Sequential layout packed to two bytes: reordering or retyping any field shifts every
            /// later offset.
            /// </summary>
            public uint Id;
            public TW_VERSION Version;
            public ushort ProtocolMajor;
            public ushort ProtocolMinor;
            public uint SupportedGroups;

            /// <summary>
            /// Each string marshals as an inline 34-character buffer; longer text is cut to 33
            /// characters plus a null.
            /// </summary>
            [MarshalAsAttribute(UnmanagedType.ByValTStr, SizeConst = 34)]
            public string Manufacturer;

            [MarshalAsAttribute(UnmanagedType.ByValTStr, SizeConst = 34)]
            public string ProductFamily;

            [MarshalAsAttribute(UnmanagedType.ByValTStr, SizeConst = 34)]
            public string ProductName;
        }
    }
}

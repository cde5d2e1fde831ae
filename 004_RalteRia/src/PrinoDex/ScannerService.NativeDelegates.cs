/*
 * Declares the delegate signatures ScannerService uses to call native code or be called back by
 * it. Every delegate except PagesReadyHandler carries an unmanaged calling-convention attribute
 * and returns a uint status code. PagesReadyHandler is an ordinary managed delegate that hands
 * back the scanned pages as bitmaps.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;

namespace PrinoDex
{
    public partial class ScannerService : IScannerService
    {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate uint StringQueryCallback(string value);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate uint BoolQueryCallback(bool enabled);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate uint HandleQueryCallback(nint handle);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate uint StatusCallback();

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate uint ReleaseHandleCallback(nint handle);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate uint CloseHandleCallback(nint handle);

        /// <summary>
        /// The property struct is passed by ref so the native side can read and fill the same
        /// struct in place; SetPropertyCallback has the same shape.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate uint GetPropertyCallback(ref SIProperty property);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate uint SetPropertyCallback(ref SIProperty property);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate uint InitializeCallback();

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate uint ShutdownCallback();

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate uint StartCallback();

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate uint StopCallback();

        /// <summary>
        /// The char pointer is passed by ref so the callee can write the address of its error text
        /// back into the caller's variable.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate uint ErrorTextCallback(ref char* text);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate uint ResetCallback();

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate uint LoadStringCallback(string value);

        /// <summary>
        /// Unlike the other attributed delegates, this one uses StdCall. It is the type handed to
        /// ScanCallback and RegisterModeCallback, so native code calls back into managed code
        /// through it. The passed delegate must stay referenced for as long as native code may call
        /// it, or the garbage collector can reclaim it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate uint SetModeCallback(int mode);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate uint ScanCallback(uint mode, SetModeCallback callback);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate uint RegisterModeCallback(SetModeCallback callback);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate uint ConnectCallback();

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate uint DisconnectCallback();

        /// <summary>
        /// The raw buffer pointer comes with its width and height, and length is passed by ref so
        /// its value can change across the call.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate uint ScanBufferCallback(byte* buffer, uint width, uint height, ref uint length);

        /// <summary>
        /// Reports completion with a success flag and the page bitmaps; it has no
        /// calling-convention attribute because it is not an interop type.
        /// </summary>
        private delegate void PagesReadyHandler(bool success, Bitmap[] pages);
    }
}

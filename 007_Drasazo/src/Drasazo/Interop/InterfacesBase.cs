/*
 * Declares the three-slot header every function table begins with, a pair of instance and table
 * pointers, and cdecl delegate types for calling the header's slots.
 */
using System.Runtime.InteropServices;
using Drasazo.Interop;

namespace Drasazo.Interop
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct BaseVTable
    {
        public IntPtr Iid;
        public IntPtr AddReference;
        public IntPtr ReleaseReference;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct BaseInterop
    {
        public IntPtr instance;
        public IntPtr VTable;
    }

    public struct BaseMethods
    {
        /// <summary>
        /// The marshaler is found at run time from the type name in this string, so renaming
        /// Drasazo.UUIDMarshaler breaks this delegate without a compile error.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.UUIDMarshaler")]
        public delegate GuidMarshal IidDelegate();

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate uint ReferenceDelegate(IntPtr interopInstance);
    }
}

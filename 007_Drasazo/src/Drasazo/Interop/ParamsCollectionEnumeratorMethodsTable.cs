/*
 * Exposes managed IParamsCollectionEnumerator objects to native code as a table of cdecl function
 * pointers. Each delegate held in a static field becomes a pointer in interopTable, and
 * interopTablePtr pins that table so native callers get a fixed address. Every thunk takes the
 * interop pointer that native code hands back, turns it into a GCHandle, and forwards the call and
 * its error code to the enumerator that handle targets. Static fields initialize in textual order,
 * so the delegate fields must come before interopTable, and interopTable must come before
 * interopTablePtr.
 */
using System;
using System.Runtime.InteropServices;

namespace Drasazo.Interop;

public static class ParamsCollectionEnumeratorMethodsTable
{
    /// <summary>
    /// The bool is marshalled as a single byte (I1) rather than the default four-byte Win32 BOOL,
    /// so native callers read one byte.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.I1)]
    public delegate bool EofDelegate(IntPtr interop, out Errc ec);
    /// <summary>
    /// The delegates live in static fields so they stay reachable for the whole process. A pointer
    /// from GetFunctionPointerForDelegate is only valid while its delegate has not been collected.
    /// </summary>
    public static BaseMethods.IidDelegate _iid = Iid;
    public static BaseMethods.ReferenceDelegate _addReference = AddReference;
    public static BaseMethods.ReferenceDelegate _releaseReference = ReleaseReference;
    public static ParamsCollectionEnumeratorMethodsTable.FirstDelegate _first = First;
    public static ParamsCollectionEnumeratorMethodsTable.NextDelegate _next = Next;
    public static ParamsCollectionEnumeratorMethodsTable.EofDelegate _eof = Eof;
    public static ParamsCollectionEnumeratorMethodsTable.CurrentDelegate _current = Current;
    public static ParamsCollectionEnumeratorVTable interopTable = new ParamsCollectionEnumeratorVTable
    {
        baseVTable = new BaseVTable { Iid = Marshal.GetFunctionPointerForDelegate(_iid), AddReference = Marshal.GetFunctionPointerForDelegate(_addReference), ReleaseReference = Marshal.GetFunctionPointerForDelegate(_releaseReference) },
        First = Marshal.GetFunctionPointerForDelegate(_first),
        Next = Marshal.GetFunctionPointerForDelegate(_next),
        Eof = Marshal.GetFunctionPointerForDelegate(_eof),
        Current = Marshal.GetFunctionPointerForDelegate(_current)
    };
    public static IntPtr interopTablePtr = MakeTablePtr();
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void FirstDelegate(IntPtr interop, out Errc ec);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void NextDelegate(IntPtr interop, out Errc ec);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.ParamsMarshaler")]
    public delegate ParamsMarshal CurrentDelegate(IntPtr interop, out Errc ec);

    public static GuidMarshal Iid() => (GuidMarshal)IParamsCollectionEnumerator.Iid();
    public static uint AddReference(IntPtr i) => (GCHandle.FromIntPtr(i).Target as IParamsCollectionEnumerator)!.AddReference();
    public static uint ReleaseReference(IntPtr i) => (GCHandle.FromIntPtr(i).Target as IParamsCollectionEnumerator)!.ReleaseReference();
    /// <summary>
    /// Native code calls First before reading Current or Eof. The thunk does not set ec itself: the
    /// enumerator's own method fills it.
    /// </summary>
    public static void First(IntPtr i, out Errc ec) => (GCHandle.FromIntPtr(i).Target as IParamsCollectionEnumerator)!.First(out ec);
    public static void Next(IntPtr i, out Errc ec) => (GCHandle.FromIntPtr(i).Target as IParamsCollectionEnumerator)!.Next(out ec);
    public static bool Eof(IntPtr i, out Errc ec) => (GCHandle.FromIntPtr(i).Target as IParamsCollectionEnumerator)!.Eof(out ec);
    public static ParamsMarshal Current(IntPtr i, out Errc ec) => (GCHandle.FromIntPtr(i).Target as IParamsCollectionEnumerator)!.Current(out ec)!;
    /// <summary>
    /// The GCHandle is not stored, so it is never freed, and the table stays pinned at one address
    /// for as long as the process runs.
    /// </summary>
    private static IntPtr MakeTablePtr() => GCHandle.Alloc(interopTable, GCHandleType.Pinned).AddrOfPinnedObject();
}

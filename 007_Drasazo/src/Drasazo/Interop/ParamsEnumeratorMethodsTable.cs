/*
 * Publishes IParamsEnumerator objects to native code as a pinned table of cdecl function pointers.
 * The table has the base Iid and reference-count entries, then First, Next, Eof and Current. Each
 * thunk resolves the GCHandle carried in the interop pointer and forwards to the target
 * enumerator, passing the Errc out parameter straight through. Current yields a string per
 * position, converted by the StringMarshaler custom marshaler. The table is built once, during
 * static initialization.
 */
using System;
using System.Runtime.InteropServices;

namespace Drasazo.Interop;

public static class ParamsEnumeratorMethodsTable
{
    /// <summary>
    /// The marshaler named in MarshalType turns the StringMarshal returned by Current into its
    /// native form. Its code decides the encoding and ownership of the result.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.StringMarshaler")]
    public delegate StringMarshal CurrentDelegate(IntPtr interop, out Errc ec);
    public static BaseMethods.IidDelegate _iid = Iid;
    /// <summary>
    /// I1 makes Eof return a one-byte bool to native callers instead of the four-byte default.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.I1)]
    public delegate bool EofDelegate(IntPtr interop, out Errc ec);
    public static BaseMethods.ReferenceDelegate _addReference = AddReference;
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void FirstDelegate(IntPtr interop, out Errc ec);
    public static BaseMethods.ReferenceDelegate _releaseReference = ReleaseReference;
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void NextDelegate(IntPtr interop, out Errc ec);
    public static ParamsEnumeratorMethodsTable.FirstDelegate _first = First;
    public static ParamsEnumeratorMethodsTable.NextDelegate _next = Next;
    public static ParamsEnumeratorMethodsTable.EofDelegate _eof = Eof;
    public static ParamsEnumeratorMethodsTable.CurrentDelegate _current = Current;
    /// <summary>
    /// Delegate type declarations are interleaved with the fields but take no part in
    /// initialization order. Only the delegate fields, which all appear above this line, must
    /// precede this initializer.
    /// </summary>
    public static ParamsEnumeratorVTable interopTable = new ParamsEnumeratorVTable
    {
        baseVTable = new BaseVTable { Iid = Marshal.GetFunctionPointerForDelegate(_iid), AddReference = Marshal.GetFunctionPointerForDelegate(_addReference), ReleaseReference = Marshal.GetFunctionPointerForDelegate(_releaseReference) },
        First = Marshal.GetFunctionPointerForDelegate(_first),
        Next = Marshal.GetFunctionPointerForDelegate(_next),
        Eof = Marshal.GetFunctionPointerForDelegate(_eof),
        Current = Marshal.GetFunctionPointerForDelegate(_current)
    };
    public static IntPtr interopTablePtr = MakeTablePtr();

    public static GuidMarshal Iid() => (GuidMarshal)IParamsEnumerator.Iid();
    /// <summary>
    /// The interop pointer is a GCHandle converted with ToIntPtr. FromIntPtr recovers the handle,
    /// and Target gives the enumerator whose count is changed.
    /// </summary>
    public static uint AddReference(IntPtr i) => (GCHandle.FromIntPtr(i).Target as IParamsEnumerator)!.AddReference();
    public static uint ReleaseReference(IntPtr i) => (GCHandle.FromIntPtr(i).Target as IParamsEnumerator)!.ReleaseReference();
    public static void First(IntPtr i, out Errc ec) => (GCHandle.FromIntPtr(i).Target as IParamsEnumerator)!.First(out ec);
    public static void Next(IntPtr i, out Errc ec) => (GCHandle.FromIntPtr(i).Target as IParamsEnumerator)!.Next(out ec);
    public static bool Eof(IntPtr i, out Errc ec) => (GCHandle.FromIntPtr(i).Target as IParamsEnumerator)!.Eof(out ec);
    /// <summary>
    /// The "!" only suppresses the nullability warning. A null result from the enumerator still
    /// reaches the marshaler as null.
    /// </summary>
    public static StringMarshal Current(IntPtr i, out Errc ec) => (GCHandle.FromIntPtr(i).Target as IParamsEnumerator)!.Current(out ec)!;
    /// <summary>
    /// The handle is discarded, so the boxed table is never unpinned and its address stays fixed.
    /// </summary>
    private static IntPtr MakeTablePtr() => GCHandle.Alloc(interopTable, GCHandleType.Pinned).AddrOfPinnedObject();
}

/*
 * Lets native code walk an IMessageGroupCollectionEnumerator through a pinned table of Cdecl
 * function pointers. The table holds the three base entries, followed by First, Next, Eof and
 * Current. Each entry forwards to the object behind the GCHandle passed as interop and reports
 * failure through ec. Current returns its group through a custom marshaler, so native callers get
 * the marshaled form instead of a managed object.
 */
using System.Runtime.InteropServices;

namespace Drasazo.Interop;

public static class MessageGroupCollectionEnumeratorMethodsTable
{
    /// <summary>
    /// The returned group goes through Drasazo.MessageGroupMarshaler, which is found by this name
    /// at run time.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.MessageGroupMarshaler")]
    public delegate MessageGroupMarshal CurrentDelegate(nint interop, out Errc ec);

    /// <summary>
    /// I1 makes the result a one-byte value, zero for false and nonzero for true, instead of the
    /// default four-byte Win32 BOOL.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.I1)]
    public delegate bool EofDelegate(nint interop, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void FirstDelegate(nint interop, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void NextDelegate(nint interop, out Errc ec);

    public static GuidMarshal Iid()
        => (GuidMarshal) IMessageGroupCollectionEnumerator.Iid();

    public static uint AddReference(nint i)
        => (GCHandle.FromIntPtr(i).Target as IMessageGroupCollectionEnumerator)!.AddReference();

    public static uint ReleaseReference(nint i)
        => (GCHandle.FromIntPtr(i).Target as IMessageGroupCollectionEnumerator)!.ReleaseReference();

    public static void First(nint i, out Errc ec)
        => (GCHandle.FromIntPtr(i).Target as IMessageGroupCollectionEnumerator)!.First(out ec);

    public static void Next(nint i, out Errc ec)
        => (GCHandle.FromIntPtr(i).Target as IMessageGroupCollectionEnumerator)!.Next(out ec);

    public static bool Eof(nint i, out Errc ec)
        => (GCHandle.FromIntPtr(i).Target as IMessageGroupCollectionEnumerator)!.Eof(out ec);

    /// <summary>
    /// Returns the interface's MessageGroupMarshal unchanged. The conversion for the native caller
    /// is done by the custom marshaler declared on CurrentDelegate.
    /// </summary>
    public static MessageGroupMarshal Current(nint i, out Errc ec)
        => (GCHandle.FromIntPtr(i).Target as IMessageGroupCollectionEnumerator)!.Current(out ec);

    public static BaseMethods.IidDelegate _iid = Iid;

    public static BaseMethods.ReferenceDelegate _addReference = AddReference;

    public static BaseMethods.ReferenceDelegate _releaseReference = ReleaseReference;

    public static FirstDelegate _first = First!;

    public static NextDelegate _next = Next!;

    public static EofDelegate _eof = Eof!;

    public static CurrentDelegate _current = Current!;

    /// <summary>
    /// The order of assignments in this initializer sets values, not memory layout. The slot
    /// positions native code sees come from the declaration of
    /// MessageGroupCollectionEnumeratorVTable.
    /// </summary>
    public static MessageGroupCollectionEnumeratorVTable interopTable = new()
    {
        baseVTable = new()
        {
            Iid = Marshal.GetFunctionPointerForDelegate(_iid),
            AddReference = Marshal.GetFunctionPointerForDelegate(_addReference),
            ReleaseReference = Marshal.GetFunctionPointerForDelegate(_releaseReference)
        },
        First = Marshal.GetFunctionPointerForDelegate(_first),
        Next = Marshal.GetFunctionPointerForDelegate(_next),
        Eof = Marshal.GetFunctionPointerForDelegate(_eof),
        Current = Marshal.GetFunctionPointerForDelegate(_current)
    };

    static nint MakeTablePtr()
        => GCHandle.Alloc(interopTable, GCHandleType.Pinned).AddrOfPinnedObject();

    public static nint interopTablePtr = MakeTablePtr();
}

/*
 * Lets native code drive a managed IUuidCollectionEnumerator through a pinned table of cdecl
 * function pointers for First, Next, Eof and Current, plus the three base entries. The thunks
 * impose no call order of their own. Each recovers the object from the GCHandle argument, forwards
 * the call, and passes any error back through Errc.
 */
using System.Runtime.InteropServices;

// ReSharper disable once CheckNamespace
namespace Drasazo.Interop;

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

public static class UuidCollectionEnumeratorMethodsTable
{
    public static BaseMethods.IidDelegate _iid = Iid;
    public static BaseMethods.ReferenceDelegate _addReference = AddReference;
    public static BaseMethods.ReferenceDelegate _releaseReference = ReleaseReference;
    public static FirstDelegate _first = First;
    public static NextDelegate _next = Next;
    public static EofDelegate _eof = Eof;
    public static CurrentDelegate _current = Current;

    /// <summary>
    /// Static initializers run in declaration order, so this table is built after the seven
    /// delegates above it and pinned only after that.
    /// </summary>
    public static UuidCollectionEnumeratorVTable interopTable = new()
    {
        baseVTable = new BaseVTable
        {
            Iid = Marshal.GetFunctionPointerForDelegate(_iid),
            AddReference = Marshal.GetFunctionPointerForDelegate(_addReference),
            ReleaseReference = Marshal.GetFunctionPointerForDelegate(_releaseReference)
        },
        First = Marshal.GetFunctionPointerForDelegate(_first),
        Next = Marshal.GetFunctionPointerForDelegate(_next),
        Eof = Marshal.GetFunctionPointerForDelegate(_eof),
        Current = Marshal.GetFunctionPointerForDelegate(_current)
    }; // VTable interopTable
    
    public static nint interopTablePtr = MakeTablePtr();

    public static GuidMarshal Iid()
    {
        return (GuidMarshal)IUuidCollectionEnumerator.Iid();
    }

    public static uint AddReference(nint i)
    {
        return ((IUuidCollectionEnumerator)((GCHandle)i).Target!).AddReference();
    }

    public static uint ReleaseReference(nint i)
    {
        return ((IUuidCollectionEnumerator)((GCHandle)i).Target!).ReleaseReference();
    }

    public static void First(nint i, out Errc ec)
    {
        ((IUuidCollectionEnumerator)((GCHandle)i).Target!).First(out ec);
    }

    public static void Next(nint i, out Errc ec)
    {
        ((IUuidCollectionEnumerator)((GCHandle)i).Target!).Next(out ec);
    }

    public static bool Eof(nint i, out Errc ec)
    {
        return ((IUuidCollectionEnumerator)((GCHandle)i).Target!).Eof(out ec);
    }

    /// <summary>
    /// The value from Current is cast to GuidMarshal, then handed to native code through the
    /// UUIDMarshaler named on the return of CurrentDelegate.
    /// </summary>
    public static GuidMarshal Current(nint i, out Errc ec)
    {
        return (GuidMarshal)((IUuidCollectionEnumerator)((GCHandle)i).Target!).Current(out ec);
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.UUIDMarshaler")]
    public delegate GuidMarshal CurrentDelegate(nint interop, out Errc ec);

    /// <summary>
    /// I1 makes the bool a single byte, the size a C or C++ bool uses, instead of the four-byte
    /// default for bool returns.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.I1)]
    public delegate bool EofDelegate(nint interop, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void FirstDelegate(nint interop, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void NextDelegate(nint interop, out Errc ec);

    /// <summary>
    /// The returned address stays fixed because the pinning handle is never stored or freed.
    /// </summary>
    static private nint MakeTablePtr()
    {
        return GCHandle.Alloc(interopTable, GCHandleType.Pinned).AddrOfPinnedObject();
    } // nint MakeTablePtr
}
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member

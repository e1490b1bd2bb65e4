/*
 * Exposes IUuidCollection to native code as a pinned cdecl function table holding the three base
 * entries plus CreateEnumerator. Each thunk maps the GCHandle passed as its first argument back to
 * the managed collection, forwards the call, and reports errors through Errc.
 */
using System.Runtime.InteropServices;

// ReSharper disable once CheckNamespace
namespace Drasazo.Interop;

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

public static class UuidCollectionMethodsTable
{
    public static BaseMethods.IidDelegate _iid = Iid;
    public static BaseMethods.ReferenceDelegate _addReference = AddReference;
    public static BaseMethods.ReferenceDelegate _releaseReference = ReleaseReference;
    /// <summary>
    /// Held statically so the delegate, and therefore the function pointer taken from it, survives
    /// garbage collection.
    /// </summary>
    public static CreateEnumeratorDelegate _createEnumerator = CreateEnumerator;

    public static UuidCollectionVTable interopTable = new()
    {
        baseVTable = new BaseVTable
        {
            Iid = Marshal.GetFunctionPointerForDelegate(_iid),
            AddReference = Marshal.GetFunctionPointerForDelegate(_addReference),
            ReleaseReference = Marshal.GetFunctionPointerForDelegate(_releaseReference)
        },
        CreateEnumerator = Marshal.GetFunctionPointerForDelegate(_createEnumerator)
    }; // VTable interopTable
    
    public static nint interopTablePtr = MakeTablePtr();

    public static GuidMarshal Iid()
    {
        return (GuidMarshal)IUuidCollection.Iid();
    }

    public static uint AddReference(nint i)
    {
        return ((IUuidCollection)((GCHandle)i).Target!).AddReference();
    }

    public static uint ReleaseReference(nint i)
    {
        return ((IUuidCollection)((GCHandle)i).Target!).ReleaseReference();
    }

    /// <summary>
    /// The enumerator is returned as-is and converted for the native caller by the
    /// UuidCollectionEnumeratorMarshaler named on the return of the delegate. This thunk does no
    /// reference counting itself.
    /// </summary>
    public static UuidCollectionEnumeratorMarshal CreateEnumerator(nint i, out Errc ec)
    {
        return ((IUuidCollection)((GCHandle)i).Target!).CreateEnumerator(out ec);
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.UuidCollectionEnumeratorMarshaler")]
    public delegate UuidCollectionEnumeratorMarshal CreateEnumeratorDelegate(nint interop, out Errc ec);

    /// <summary>
    /// Pins the table with a handle that is never kept, so its address stays fixed permanently.
    /// </summary>
    static private nint MakeTablePtr()
    {
        return GCHandle.Alloc(interopTable, GCHandleType.Pinned).AddrOfPinnedObject();
    } // nint MakeTablePtr
}
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member

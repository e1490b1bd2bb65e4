/*
 * Publishes IMessageGroupCollection to native code as a pinned function-pointer table holding the
 * base entries plus CreateEnumerator. The native caller passes a GCHandle value as interop.
 * CreateEnumerator resolves it and returns the new enumerator through a custom marshaler, and
 * errors come back through ec.
 */
using System.Runtime.InteropServices;

namespace Drasazo.Interop;

public static class MessageGroupCollectionMethodsTable
{
    /// <summary>
    /// The marshaler is bound by name, so Drasazo.MessageGroupCollectionEnumeratorMarshaler must
    /// keep this full type name.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.MessageGroupCollectionEnumeratorMarshaler")]
    public delegate MessageGroupCollectionEnumeratorMarshal CreateEnumeratorDelegate(IntPtr interop, out Errc ec);

    public static GuidMarshal Iid()
        => (GuidMarshal) IMessageGroupCollection.Iid();

    public static uint AddReference(nint i)
        => (GCHandle.FromIntPtr(i).Target as IMessageGroupCollection)!.AddReference();

    public static uint ReleaseReference(nint i)
        => (GCHandle.FromIntPtr(i).Target as IMessageGroupCollection)!.ReleaseReference();

    /// <summary>
    /// IntPtr and nint are the same runtime type, so this signature matches
    /// CreateEnumeratorDelegate even though it is spelled differently from the base methods.
    /// </summary>
    public static MessageGroupCollectionEnumeratorMarshal CreateEnumerator(IntPtr i, out Errc ec)
        => (GCHandle.FromIntPtr(i).Target as IMessageGroupCollection)!.CreateEnumerator(out ec);

    public static BaseMethods.IidDelegate _iid = Iid;

    public static BaseMethods.ReferenceDelegate _addReference = AddReference;

    public static BaseMethods.ReferenceDelegate _releaseReference = ReleaseReference;

    /// <summary>
    /// Kept in a static field so the function pointer taken from it stays valid for as long as the
    /// class is loaded.
    /// </summary>
    public static CreateEnumeratorDelegate _createEnumerator = CreateEnumerator!;

    public static MessageGroupCollectionVTable interopTable = new()
    {
        baseVTable = new()
        {
            Iid = Marshal.GetFunctionPointerForDelegate(_iid),
            AddReference = Marshal.GetFunctionPointerForDelegate(_addReference),
            ReleaseReference = Marshal.GetFunctionPointerForDelegate(_releaseReference)
        },
        CreateEnumerator = Marshal.GetFunctionPointerForDelegate(_createEnumerator)
    };

    static nint MakeTablePtr()
        => GCHandle.Alloc(interopTable, GCHandleType.Pinned).AddrOfPinnedObject();

    public static nint interopTablePtr = MakeTablePtr();
}

using System.Runtime.InteropServices;

namespace Drasazo.Interop;

/// <summary>
/// Only CreateEnumerator is added to the base entries. It still must be assigned before
/// interopTable reads it during type initialization.
/// </summary>
public static class ComputerCollectionMethodsTable
{
    // *- INTERNAL FUNCTION -*
    // This function returns the interface identifier of a represented instance.
    public static GuidMarshal Iid()
    {
        var uuid = IComputerCollection.Iid();

        return (GuidMarshal)uuid;
    }

    // *- INTERNAL FUNCTION -*
    // This function declares that a reference to a represented instance has been added.
    public static uint AddReference(nint i)
    {
        var target = ((GCHandle)i).Target;
        var instance = (IComputerCollection)target!;
        var count = instance.AddReference();

        return count;
    }

    // *- INTERNAL FUNCTION -*
    // This function declares that a reference to a represented instance has been removed.
    public static uint ReleaseReference(nint i)
    {
        var target = ((GCHandle)i).Target;
        var instance = (IComputerCollection)target!;
        var count = instance.ReleaseReference();

        return count;
    }

    // *- INTERNAL FUNCTION -*
    // This function wraps a call to a CreateEnumerator method.
    public static ComputerCollectionEnumeratorMarshal CreateEnumerator(nint i, out Errc ec)
    {
        // The enumerator goes out through Drasazo.ComputerCollectionEnumeratorMarshaler, and
        // errors from the instance come back only through ec.
        var target = ((GCHandle)i).Target;
        var instance = (IComputerCollection)target!;
        var result = instance.CreateEnumerator(out ec);

        return result;
    }

    // *- HELPER -*
    // This method creates a pointer to a global method table.
    // This ensures memory stability of the virtual method tables.
    private static nint MakeTablePtr()
    {
        // The pinned handle is never freed, which keeps the table at a fixed address for as long
        // as native code may call through it.
        var pin = GCHandle.Alloc(interopTable, GCHandleType.Pinned);
        var ptr = pin.AddrOfPinnedObject();

        return ptr;
    }

    // This delegate conveys the method "Iid" across COM boundaries.
    public static BaseMethods.IidDelegate _iid = Iid;

    // This delegate conveys the method "AddReference" across COM boundaries.
    public static BaseMethods.ReferenceDelegate _addReference = AddReference;

    // This delegate conveys the method "ReleaseReference" across COM boundaries.
    public static BaseMethods.ReferenceDelegate _releaseReference = ReleaseReference;

    // This delegate conveys the method "CreateEnumerator" across COM boundaries.
    public static CreateEnumeratorDelegate _createEnumerator = CreateEnumerator;

    // This vtable references all of the methods for the implemented interface.
    public static ComputerCollectionVTable interopTable = new()
    {
        baseVTable = new BaseVTable
        {
            Iid = Marshal.GetFunctionPointerForDelegate<BaseMethods.IidDelegate>(_iid),
            AddReference = Marshal.GetFunctionPointerForDelegate<BaseMethods.ReferenceDelegate>(_addReference),
            ReleaseReference = Marshal.GetFunctionPointerForDelegate<BaseMethods.ReferenceDelegate>(_releaseReference),
        },
        CreateEnumerator = Marshal.GetFunctionPointerForDelegate(_createEnumerator),
    };

    // This pointer references the full vtable for the implemented interface.
    public static nint interopTablePtr = MakeTablePtr();

    /// <summary>
    /// The native pointer type must be Cdecl and take the handle address followed by a pointer to
    /// an Errc.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.ComputerCollectionEnumeratorMarshaler")]
    public delegate ComputerCollectionEnumeratorMarshal CreateEnumeratorDelegate(
        nint         interop,
        out          Errc ec
    );
}

using System.Runtime.InteropServices;

namespace Drasazo.Interop;

/// <summary>
/// The field order rule applies here too. The three method delegates must be initialized before
/// interopTable calls GetFunctionPointerForDelegate, which throws ArgumentNullException on a null
/// delegate.
/// </summary>
public static class AdditionalTableCollectionMethodsTable
{
    // *- INTERNAL FUNCTION -*
    // This function returns the interface identifier of a represented instance.
    public static GuidMarshal Iid()
    {
        var uuid = IAdditionalTableCollection.Iid();

        return (GuidMarshal)uuid;
    }

    // *- INTERNAL FUNCTION -*
    // This function declares that a reference to a represented instance has been added.
    public static uint AddReference(nint i)
    {
        var target = ((GCHandle)i).Target;
        var instance = (IAdditionalTableCollection)target!;
        var count = instance.AddReference();

        return count;
    }

    // *- INTERNAL FUNCTION -*
    // This function declares that a reference to a represented instance has been removed.
    public static uint ReleaseReference(nint i)
    {
        var target = ((GCHandle)i).Target;
        var instance = (IAdditionalTableCollection)target!;
        var count = instance.ReleaseReference();

        return count;
    }

    // *- INTERNAL FUNCTION -*
    // This function wraps a call to a CreateEnumerator method.
    public static AdditionalTableCollectionEnumeratorMarshal CreateEnumerator(nint i, out Errc ec)
    {
        // ec is whatever the instance sets. An exception from the handle cast, the interface cast
        // or the call itself is not turned into an error code.
        var target = ((GCHandle)i).Target;
        var instance = (IAdditionalTableCollection)target!;
        var result = instance.CreateEnumerator(out ec);

        return result;
    }

    // *- INTERNAL FUNCTION -*
    // This function wraps a call to a GetAdditionalTable method.
    public static ParamsCollectionMarshal GetAdditionalTable(nint i, string name, out Errc ec)
    {
        // The marshaler has already decoded name from a null-terminated UTF-8 pointer. A null
        // native pointer arrives as a null string and is forwarded unchanged.
        var target = ((GCHandle)i).Target;
        var instance = (IAdditionalTableCollection)target!;
        var result = instance.GetAdditionalTable(name, out ec);

        return result;
    }

    // *- INTERNAL FUNCTION -*
    // This function wraps a call to a CreateAdditionalTable method.
    public static ParamsCollectionMarshal CreateAdditionalTable(nint i, string name, out Errc ec)
    {
        // This shares its exact signature with GetAdditionalTable. Swapping the two entries in the
        // vtable initializer would still compile, and the native caller would silently get the
        // other behaviour.
        var target = ((GCHandle)i).Target;
        var instance = (IAdditionalTableCollection)target!;
        var result = instance.CreateAdditionalTable(name, out ec);

        return result;
    }

    // *- HELPER -*
    // This method creates a pointer to a global method table.
    // This ensures memory stability of the virtual method tables.
    private static nint MakeTablePtr()
    {
        // Only the address of the object pinned at type initialization is published. Assigning a
        // new value to interopTable later never changes what native code reads.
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

    // This delegate conveys the method "GetAdditionalTable" across COM boundaries.
    public static GetAdditionalTableDelegate _getAdditionalTable = GetAdditionalTable;

    // This delegate conveys the method "CreateAdditionalTable" across COM boundaries.
    public static CreateAdditionalTableDelegate _createAdditionalTable = CreateAdditionalTable;

    // This vtable references all of the methods for the implemented interface.
    public static AdditionalTableCollectionVTable interopTable = new()
    {
        baseVTable = new BaseVTable
        {
            Iid = Marshal.GetFunctionPointerForDelegate<BaseMethods.IidDelegate>(_iid),
            AddReference = Marshal.GetFunctionPointerForDelegate<BaseMethods.ReferenceDelegate>(_addReference),
            ReleaseReference = Marshal.GetFunctionPointerForDelegate<BaseMethods.ReferenceDelegate>(_releaseReference),
        },
        CreateEnumerator = Marshal.GetFunctionPointerForDelegate(_createEnumerator),
        GetAdditionalTable = Marshal.GetFunctionPointerForDelegate(_getAdditionalTable),
        CreateAdditionalTable = Marshal.GetFunctionPointerForDelegate(_createAdditionalTable),
    };

    // This pointer references the full vtable for the implemented interface.
    public static nint interopTablePtr = MakeTablePtr();

    /// <summary>
    /// The runtime resolves the custom marshaler from this type name when the delegate is first
    /// called. Renaming or moving that type still builds but fails at that call.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.AdditionalTableCollectionEnumeratorMarshaler")]
    public delegate AdditionalTableCollectionEnumeratorMarshal CreateEnumeratorDelegate(
        nint         interop,
        out          Errc ec
    );

    /// <summary>
    /// Every entry is Cdecl, and the native function pointer types must be declared with the same
    /// convention.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.ParamsCollectionMarshaler")]
    public delegate ParamsCollectionMarshal GetAdditionalTableDelegate(
        nint                             interop,
        [MarshalAs(UnmanagedType.LPUTF8Str)] string name,
        out                              Errc ec
    );

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.ParamsCollectionMarshaler")]
    public delegate ParamsCollectionMarshal CreateAdditionalTableDelegate(
        nint                             interop,
        [MarshalAs(UnmanagedType.LPUTF8Str)] string name,
        out                              Errc ec
    );
}

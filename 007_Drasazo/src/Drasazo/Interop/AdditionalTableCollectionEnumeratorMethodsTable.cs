using System.Runtime.InteropServices;

namespace Drasazo.Interop;

/// <summary>
/// The same order holds: the seven delegates, then interopTable, then interopTablePtr. This is
/// because initializers run top to bottom on first use of the class.
/// </summary>
public static class AdditionalTableCollectionEnumeratorMethodsTable
{
    // *- INTERNAL FUNCTION -*
    // This function returns the interface identifier of a represented instance.
    public static GuidMarshal Iid()
    {
        // No handle is passed, so every enumerator instance reports the same identifier.
        var uuid = IAdditionalTableCollectionEnumerator.Iid();

        return (GuidMarshal)uuid;
    }

    // *- INTERNAL FUNCTION -*
    // This function declares that a reference to a represented instance has been added.
    public static uint AddReference(nint i)
    {
        // The handle must target an IAdditionalTableCollectionEnumerator. A zero address or
        // another type throws here and not through ec.
        var target = ((GCHandle)i).Target;
        var instance = (IAdditionalTableCollectionEnumerator)target!;
        var count = instance.AddReference();

        return count;
    }

    // *- INTERNAL FUNCTION -*
    // This function declares that a reference to a represented instance has been removed.
    public static uint ReleaseReference(nint i)
    {
        var target = ((GCHandle)i).Target;
        var instance = (IAdditionalTableCollectionEnumerator)target!;
        var count = instance.ReleaseReference();

        return count;
    }

    // *- INTERNAL FUNCTION -*
    // This function wraps a call to a First method.
    public static void First(nint i, out Errc ec)
    {
        // First and Next return nothing but ec, so native code can see a failure to move only by
        // checking ec.
        var target = ((GCHandle)i).Target;
        var instance = (IAdditionalTableCollectionEnumerator)target!;

        instance.First(out ec);
    }

    // *- INTERNAL FUNCTION -*
    // This function wraps a call to a Next method.
    public static void Next(nint i, out Errc ec)
    {
        var target = ((GCHandle)i).Target;
        var instance = (IAdditionalTableCollectionEnumerator)target!;

        instance.Next(out ec);
    }

    // *- INTERNAL FUNCTION -*
    // This function wraps a call to an Eof method.
    public static bool Eof(nint i, out Errc ec)
    {
        // The bool result is valid only together with ec. A failing Eof still returns some value.
        var target = ((GCHandle)i).Target;
        var instance = (IAdditionalTableCollectionEnumerator)target!;
        var result = instance.Eof(out ec);

        return result;
    }

    // *- INTERNAL FUNCTION -*
    // This function wraps a call to a Current method.
    public static StringMarshal Current(nint i, out Errc ec)
    {
        // The string leaves through Drasazo.StringMarshaler, so the native side receives whatever
        // that marshaler produces.
        var target = ((GCHandle)i).Target;
        var instance = (IAdditionalTableCollectionEnumerator)target!;
        var result = instance.Current(out ec);

        return result;
    }

    // *- HELPER -*
    // This method creates a pointer to a global method table.
    // This ensures memory stability of the virtual method tables.
    private static nint MakeTablePtr()
    {
        // The pinned handle is deliberately discarded and never freed, so the table cannot move
        // while native code holds the pointer.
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

    // This delegate conveys the method "First" across COM boundaries.
    public static FirstDelegate _first = First;

    // This delegate conveys the method "Next" across COM boundaries.
    public static NextDelegate _next = Next;

    // This delegate conveys the method "Eof" across COM boundaries.
    public static EofDelegate _eof = Eof;

    // This delegate conveys the method "Current" across COM boundaries.
    public static CurrentDelegate _current = Current;

    // This vtable references all of the methods for the implemented interface.
    public static AdditionalTableCollectionEnumeratorVTable interopTable = new()
    {
        baseVTable = new BaseVTable
        {
            Iid = Marshal.GetFunctionPointerForDelegate<BaseMethods.IidDelegate>(_iid),
            AddReference = Marshal.GetFunctionPointerForDelegate<BaseMethods.ReferenceDelegate>(_addReference),
            ReleaseReference = Marshal.GetFunctionPointerForDelegate<BaseMethods.ReferenceDelegate>(_releaseReference),
        },
        First = Marshal.GetFunctionPointerForDelegate(_first),
        Next = Marshal.GetFunctionPointerForDelegate(_next),
        Eof = Marshal.GetFunctionPointerForDelegate(_eof),
        Current = Marshal.GetFunctionPointerForDelegate(_current),
    };

    // This pointer references the full vtable for the implemented interface.
    public static nint interopTablePtr = MakeTablePtr();

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void FirstDelegate(
        nint         interop,
        out          Errc ec
    );

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void NextDelegate(
        nint         interop,
        out          Errc ec
    );

    /// <summary>
    /// I1 marshals the bool as one byte. The native declaration must return a one-byte bool,
    /// because default bool marshaling is four bytes.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.I1)]
    public delegate bool EofDelegate(
        nint         interop,
        out          Errc ec
    );

    /// <summary>
    /// The marshaler is looked up by this string at run time, so renaming the type breaks this at
    /// the first call, not at build.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.StringMarshaler")]
    public delegate StringMarshal CurrentDelegate(
        nint         interop,
        out          Errc ec
    );
}

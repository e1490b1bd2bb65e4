using System.Runtime.InteropServices;

namespace Drasazo.Interop;

/// <summary>
/// The delegates must precede interopTable and interopTable must precede interopTablePtr, because
/// static initializers run top to bottom.
/// </summary>
public static class ComputerCollectionEnumeratorMethodsTable
{
    // *- INTERNAL FUNCTION -*
    // This function returns the interface identifier of a represented instance.
    public static GuidMarshal Iid()
    {
        var uuid = IComputerCollectionEnumerator.Iid();

        return (GuidMarshal)uuid;
    }

    // *- INTERNAL FUNCTION -*
    // This function declares that a reference to a represented instance has been added.
    public static uint AddReference(nint i)
    {
        // The handle must target an IComputerCollectionEnumerator. A zero address or a different
        // target type throws here rather than returning an error code.
        var target = ((GCHandle)i).Target;
        var instance = (IComputerCollectionEnumerator)target!;
        var count = instance.AddReference();

        return count;
    }

    // *- INTERNAL FUNCTION -*
    // This function declares that a reference to a represented instance has been removed.
    public static uint ReleaseReference(nint i)
    {
        var target = ((GCHandle)i).Target;
        var instance = (IComputerCollectionEnumerator)target!;
        var count = instance.ReleaseReference();

        return count;
    }

    // *- INTERNAL FUNCTION -*
    // This function wraps a call to a First method.
    public static void First(nint i, out Errc ec)
    {
        // First and Next report nothing but ec, so a failed move is visible to native code only
        // there.
        var target = ((GCHandle)i).Target;
        var instance = (IComputerCollectionEnumerator)target!;

        instance.First(out ec);
    }

    // *- INTERNAL FUNCTION -*
    // This function wraps a call to a Next method.
    public static void Next(nint i, out Errc ec)
    {
        var target = ((GCHandle)i).Target;
        var instance = (IComputerCollectionEnumerator)target!;

        instance.Next(out ec);
    }

    // *- INTERNAL FUNCTION -*
    // This function wraps a call to an Eof method.
    public static bool Eof(nint i, out Errc ec)
    {
        // The bool is one byte on the native side and is meaningful only when ec reports success.
        var target = ((GCHandle)i).Target;
        var instance = (IComputerCollectionEnumerator)target!;
        var result = instance.Eof(out ec);

        return result;
    }

    // *- INTERNAL FUNCTION -*
    // This function wraps a call to a Current method.
    public static ComputerMarshal Current(nint i, out Errc ec)
    {
        // Each computer leaves through Drasazo.ComputerMarshaler, resolved by name when this
        // entry is first called.
        var target = ((GCHandle)i).Target;
        var instance = (IComputerCollectionEnumerator)target!;
        var result = instance.Current(out ec);

        return result;
    }

    // *- HELPER -*
    // This method creates a pointer to a global method table.
    // This ensures memory stability of the virtual method tables.
    private static nint MakeTablePtr()
    {
        // GCHandle.Alloc with Pinned needs a blittable vtable type, so every field of that type
        // must stay a plain value such as nint.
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
    public static ComputerCollectionEnumeratorVTable interopTable = new()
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
    /// Without I1 the bool would be marshaled as four bytes, which would not match a native
    /// one-byte bool.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.I1)]
    public delegate bool EofDelegate(
        nint         interop,
        out          Errc ec
    );

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.ComputerMarshaler")]
    public delegate ComputerMarshal CurrentDelegate(
        nint         interop,
        out          Errc ec
    );
}

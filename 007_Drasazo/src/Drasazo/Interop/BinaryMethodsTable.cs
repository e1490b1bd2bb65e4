using System.Runtime.InteropServices;

namespace Drasazo.Interop;

/// <summary>
/// The delegates must be declared before interopTable, and interopTable before interopTablePtr. The
/// static fields keep the delegates reachable so their native pointers stay callable.
/// </summary>
public static class BinaryMethodsTable
{
    // *- INTERNAL FUNCTION -*
    // This function returns the interface identifier of a represented instance.
    public static GuidMarshal Iid()
    {
        var uuid = IBinary.Iid();

        return (GuidMarshal)uuid;
    }

    // *- INTERNAL FUNCTION -*
    // This function declares that a reference to a represented instance has been added.
    public static uint AddReference(nint i)
    {
        var target = ((GCHandle)i).Target;
        var instance = (IBinary)target!;
        var count = instance.AddReference();

        return count;
    }

    // *- INTERNAL FUNCTION -*
    // This function declares that a reference to a represented instance has been removed.
    public static uint ReleaseReference(nint i)
    {
        var target = ((GCHandle)i).Target;
        var instance = (IBinary)target!;
        var count = instance.ReleaseReference();

        return count;
    }

    // *- INTERNAL FUNCTION -*
    // This function wraps a call to a Size method.
    public static uint Size(nint i, out Errc ec)
    {
        // Size is a uint, so the largest length this table can report is uint.MaxValue bytes.
        var target = ((GCHandle)i).Target;
        var instance = (IBinary)target!;
        var result = instance.Size(out ec);

        return result;
    }

    // *- INTERNAL FUNCTION -*
    // This function wraps a call to a Read method.
    public static void Read(nint i, nint value, out Errc ec)
    {
        // Only the address reaches the instance and no length comes with it. The caller's buffer
        // must fit whatever Read writes.
        var target = ((GCHandle)i).Target;
        var instance = (IBinary)target!;

        instance.Read(value, out ec);
    }

    // *- INTERNAL FUNCTION -*
    // This function wraps a call to an Update method.
    public static void Update(nint i, nint value, uint size, out Errc ec)
    {
        // The byte count is forwarded as given. A size of 0 takes no special path here.
        var target = ((GCHandle)i).Target;
        var instance = (IBinary)target!;

        instance.Update(value, size, out ec);
    }

    // *- HELPER -*
    // This method creates a pointer to a global method table.
    // This ensures memory stability of the virtual method tables.
    private static nint MakeTablePtr()
    {
        // GCHandle.Alloc with Pinned throws ArgumentException if the vtable type ever gains a
        // non-blittable field.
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

    // This delegate conveys the method "Size" across COM boundaries.
    public static SizeDelegate _size = Size;

    // This delegate conveys the method "Read" across COM boundaries.
    public static ReadDelegate _read = Read;

    // This delegate conveys the method "Update" across COM boundaries.
    public static UpdateDelegate _update = Update;

    // This vtable references all of the methods for the implemented interface.
    public static BinaryVTable interopTable = new()
    {
        baseVTable = new BaseVTable
        {
            Iid = Marshal.GetFunctionPointerForDelegate<BaseMethods.IidDelegate>(_iid),
            AddReference = Marshal.GetFunctionPointerForDelegate<BaseMethods.ReferenceDelegate>(_addReference),
            ReleaseReference = Marshal.GetFunctionPointerForDelegate<BaseMethods.ReferenceDelegate>(_releaseReference),
        },
        Size = Marshal.GetFunctionPointerForDelegate(_size),
        Read = Marshal.GetFunctionPointerForDelegate(_read),
        Update = Marshal.GetFunctionPointerForDelegate(_update),
    };

    // This pointer references the full vtable for the implemented interface.
    public static nint interopTablePtr = MakeTablePtr();

    /// <summary>
    /// All entries use Cdecl, and the native pointer types must declare the same convention.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate uint SizeDelegate(
        nint         interop,
        out          Errc ec
    );

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void ReadDelegate(
        nint         interop,
        [Out]        nint value,
        out          Errc ec
    );

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UpdateDelegate(
        nint         interop,
        [Out]        nint value,
        uint         size,
        out          Errc ec
    );
}

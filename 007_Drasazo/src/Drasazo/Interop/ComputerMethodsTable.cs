using System.Runtime.InteropServices;

namespace Drasazo.Interop;

/// <summary>
/// Initializers run in declaration order, so the four Get delegates must precede interopTable.
/// Otherwise GetFunctionPointerForDelegate receives null and the type initializer fails.
/// </summary>
public static class ComputerMethodsTable
{
    // *- INTERNAL FUNCTION -*
    // This function returns the interface identifier of a represented instance.
    public static GuidMarshal Iid()
    {
        var uuid = IComputer.Iid();

        return (GuidMarshal)uuid;
    }

    // *- INTERNAL FUNCTION -*
    // This function declares that a reference to a represented instance has been added.
    public static uint AddReference(nint i)
    {
        // The handle must target an IComputer. A zero address throws InvalidOperationException and
        // a different target type throws InvalidCastException, neither reported through ec.
        var target = ((GCHandle)i).Target;
        var instance = (IComputer)target!;
        var count = instance.AddReference();

        return count;
    }

    // *- INTERNAL FUNCTION -*
    // This function declares that a reference to a represented instance has been removed.
    public static uint ReleaseReference(nint i)
    {
        var target = ((GCHandle)i).Target;
        var instance = (IComputer)target!;
        var count = instance.ReleaseReference();

        return count;
    }

    // *- INTERNAL FUNCTION -*
    // This function wraps a call to a GetId method.
    public static GuidMarshal GetId(nint i, out Errc ec)
    {
        // GetId's result is cast to GuidMarshal here, and Drasazo.UUIDMarshaler then converts it
        // for native code.
        var target = ((GCHandle)i).Target;
        var instance = (IComputer)target!;
        var result = instance.GetId(out ec);

        return (GuidMarshal)result;
    }

    // *- INTERNAL FUNCTION -*
    // This function wraps a call to a GetName method.
    public static StringMarshal GetName(nint i, out Errc ec)
    {
        // GetName, GetNetAddr and GetNetIface differ only in the instance method called. Each
        // string leaves through Drasazo.StringMarshaler.
        var target = ((GCHandle)i).Target;
        var instance = (IComputer)target!;
        var result = instance.GetName(out ec);

        return result;
    }

    // *- INTERNAL FUNCTION -*
    // This function wraps a call to a GetNetAddr method.
    public static StringMarshal GetNetAddr(nint i, out Errc ec)
    {
        var target = ((GCHandle)i).Target;
        var instance = (IComputer)target!;
        var result = instance.GetNetAddr(out ec);

        return result;
    }

    // *- INTERNAL FUNCTION -*
    // This function wraps a call to a GetNetIface method.
    public static StringMarshal GetNetIface(nint i, out Errc ec)
    {
        var target = ((GCHandle)i).Target;
        var instance = (IComputer)target!;
        var result = instance.GetNetIface(out ec);

        return result;
    }

    // *- HELPER -*
    // This method creates a pointer to a global method table.
    // This ensures memory stability of the virtual method tables.
    private static nint MakeTablePtr()
    {
        // Native code receives the address of the object pinned at type initialization.
        // Reassigning interopTable afterwards does not change what it reads.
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

    // This delegate conveys the method "GetId" across COM boundaries.
    public static GetIdDelegate _getId = GetId;

    // This delegate conveys the method "GetName" across COM boundaries.
    public static GetNameDelegate _getName = GetName;

    // This delegate conveys the method "GetNetAddr" across COM boundaries.
    public static GetNetAddrDelegate _getNetAddr = GetNetAddr;

    // This delegate conveys the method "GetNetIface" across COM boundaries.
    public static GetNetIfaceDelegate _getNetIface = GetNetIface;

    // This vtable references all of the methods for the implemented interface.
    public static ComputerVTable interopTable = new()
    {
        baseVTable = new BaseVTable
        {
            Iid = Marshal.GetFunctionPointerForDelegate<BaseMethods.IidDelegate>(_iid),
            AddReference = Marshal.GetFunctionPointerForDelegate<BaseMethods.ReferenceDelegate>(_addReference),
            ReleaseReference = Marshal.GetFunctionPointerForDelegate<BaseMethods.ReferenceDelegate>(_releaseReference),
        },
        GetId = Marshal.GetFunctionPointerForDelegate(_getId),
        GetName = Marshal.GetFunctionPointerForDelegate(_getName),
        GetNetAddr = Marshal.GetFunctionPointerForDelegate(_getNetAddr),
        GetNetIface = Marshal.GetFunctionPointerForDelegate(_getNetIface),
    };

    // This pointer references the full vtable for the implemented interface.
    public static nint interopTablePtr = MakeTablePtr();

    /// <summary>
    /// The marshaler names in these attributes are resolved at run time, so a renamed marshaler
    /// type builds but fails on the first native call.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.UUIDMarshaler")]
    public delegate GuidMarshal GetIdDelegate(
        nint         interop,
        out          Errc ec
    );

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.StringMarshaler")]
    public delegate StringMarshal GetNameDelegate(
        nint         interop,
        out          Errc ec
    );

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.StringMarshaler")]
    public delegate StringMarshal GetNetAddrDelegate(
        nint         interop,
        out          Errc ec
    );

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.StringMarshaler")]
    public delegate StringMarshal GetNetIfaceDelegate(
        nint         interop,
        out          Errc ec
    );
}

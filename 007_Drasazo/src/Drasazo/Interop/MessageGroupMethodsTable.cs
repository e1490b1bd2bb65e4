/*
 * Exposes an IMessageGroup's number, name, description, color and font color to native code
 * through a pinned table of Cdecl function pointers. Each entry turns its interop argument back
 * into the object with GCHandle.FromIntPtr and forwards to the matching interface getter, with ec
 * carrying the error code. The two string getters return StringMarshal values, which a custom
 * marshaler converts on the way out. The three int getters return their values unchanged.
 */
using System.Runtime.InteropServices;

namespace Drasazo.Interop;

public static class MessageGroupMethodsTable
{
    /// <summary>
    /// The int getters need no MarshalAs because a 32-bit int is blittable and passes through as
    /// is.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int GetColorDelegate(IntPtr interop, out Errc ec);

    /// <summary>
    /// The custom marshaler is found by this type name at run time. Renaming or moving
    /// Drasazo.StringMarshaler fails only when the delegate is used, not at compile time.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.StringMarshaler")]
    public delegate StringMarshal GetDescriptionDelegate(IntPtr interop, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int GetFontColorDelegate(IntPtr interop, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.StringMarshaler")]
    public delegate StringMarshal GetNameDelegate(IntPtr interop, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int GetNumberDelegate(IntPtr interop, out Errc ec);

    public static GuidMarshal Iid()
        => (GuidMarshal) IMessageGroup.Iid();

    public static uint AddReference(nint i)
        => (GCHandle.FromIntPtr(i).Target as IMessageGroup)!.AddReference();

    public static uint ReleaseReference(nint i)
        => (GCHandle.FromIntPtr(i).Target as IMessageGroup)!.ReleaseReference();

    /// <summary>
    /// A zero i makes GCHandle.FromIntPtr throw InvalidOperationException. A handle whose target
    /// does not implement IMessageGroup makes the as-cast null, and the call then throws
    /// NullReferenceException.
    /// </summary>
    public static int GetNumber(IntPtr i, out Errc ec)
        => (GCHandle.FromIntPtr(i).Target as IMessageGroup)!.GetNumber(out ec);

    public static StringMarshal GetName(IntPtr i, out Errc ec)
        => (GCHandle.FromIntPtr(i).Target as IMessageGroup)!.GetName(out ec);

    public static StringMarshal GetDescription(IntPtr i, out Errc ec)
        => (GCHandle.FromIntPtr(i).Target as IMessageGroup)!.GetDescription(out ec);

    public static int GetColor(IntPtr i, out Errc ec)
        => (GCHandle.FromIntPtr(i).Target as IMessageGroup)!.GetColor(out ec);

    public static int GetFontColor(IntPtr i, out Errc ec)
        => (GCHandle.FromIntPtr(i).Target as IMessageGroup)!.GetFontColor(out ec);

    public static BaseMethods.IidDelegate _iid = Iid;

    public static BaseMethods.ReferenceDelegate _addReference = AddReference;

    public static BaseMethods.ReferenceDelegate _releaseReference = ReleaseReference;

    public static GetNumberDelegate _getNumber = GetNumber!;

    /// <summary>
    /// GetName and GetDescription use the same StringMarshaler binding on their delegates, so both
    /// strings reach native code in the same form.
    /// </summary>
    public static GetNameDelegate _getName = GetName!;

    public static GetDescriptionDelegate _getDescription = GetDescription!;

    public static GetColorDelegate _getColor = GetColor!;

    public static GetFontColorDelegate _getFontColor = GetFontColor!;

    public static MessageGroupVTable interopTable = new()
    {
        baseVTable = new()
        {
            Iid = Marshal.GetFunctionPointerForDelegate(_iid),
            AddReference = Marshal.GetFunctionPointerForDelegate(_addReference),
            ReleaseReference = Marshal.GetFunctionPointerForDelegate(_releaseReference)
        },
        GetNumber = Marshal.GetFunctionPointerForDelegate(_getNumber),
        GetName = Marshal.GetFunctionPointerForDelegate(_getName),
        GetDescription = Marshal.GetFunctionPointerForDelegate(_getDescription),
        GetColor = Marshal.GetFunctionPointerForDelegate(_getColor),
        GetFontColor = Marshal.GetFunctionPointerForDelegate(_getFontColor)
    };

    /// <summary>
    /// GCHandleType.Pinned stops the garbage collector from moving the table, so the address
    /// returned here stays correct while native code holds it.
    /// </summary>
    static nint MakeTablePtr()
        => GCHandle.Alloc(interopTable, GCHandleType.Pinned).AddrOfPinnedObject();

    public static nint interopTablePtr = MakeTablePtr();
}

/*
 * Lets native code query a managed IStateInfo object through a pinned table of Cdecl function
 * pointers. Every entry takes the object's GCHandle as an IntPtr, resolves it, calls the matching
 * getter and passes its Errc back through the out argument. Text results travel through
 * StringMarshaler, and the importance flag travels as a single byte. As in the other method
 * tables, the delegate fields, the table and the pinned pointer must be initialized in that order.
 */
using System;
using System.Runtime.InteropServices;

namespace Drasazo.Interop;

public static class StateInfoMethodsTable
{
    /// <summary>
    /// The custom marshaler is named by a string. nameof(Drasazo) yields only "Drasazo", so the
    /// string reads "Drasazo.StringMarshaler". It stays correct only while StringMarshaler lives
    /// directly in the Drasazo namespace.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = $"{nameof(Drasazo)}.{nameof(StringMarshaler)}")]
    public delegate StringMarshal GetTypeIDelegate(IntPtr interop, out Errc ec);
    /// <summary>
    /// The state number is a 16-bit value, the same width that StatesMethodsTable uses for GetState
    /// and SetState.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate ushort GetNumberDelegate(IntPtr interop, out Errc ec);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = $"{nameof(Drasazo)}.{nameof(StringMarshaler)}")]
    public delegate StringMarshal GetImageDelegate(IntPtr interop, out Errc ec);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = $"{nameof(Drasazo)}.{nameof(StringMarshaler)}")]
    public delegate StringMarshal GetDescriptionDelegate(IntPtr interop, out Errc ec);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int GetPriorityDelegate(IntPtr interop, out Errc ec);
    /// <summary>
    /// Fill and font colors come back as raw 32-bit values, passed through without conversion.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate uint GetFillColorDelegate(IntPtr interop, out Errc ec);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate uint GetFontColorDelegate(IntPtr interop, out Errc ec);
    /// <summary>
    /// Marshaled as one byte. Without MarshalAs, the runtime would marshal bool as a four-byte
    /// Win32 BOOL, and the two sides would disagree on the size.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.I1)]
    public delegate bool IsImportantDelegate(IntPtr interop, out Errc  ec);

    /// <summary>
    /// The static fields root the delegates, so the function pointers in the table stay valid.
    /// </summary>
    public static BaseMethods.IidDelegate _iid = Iid;
    public static BaseMethods.ReferenceDelegate _addReference = AddReference;
    public static BaseMethods.ReferenceDelegate _releaseReference = ReleaseReference;
    public static GetTypeIDelegate _getType = GetTypeI;
    public static GetNumberDelegate _getNumber = GetNumber;
    public static GetImageDelegate _getImage = GetImage;
    public static GetDescriptionDelegate _getDescription = GetDescription;
    public static GetPriorityDelegate _getPriority = GetPriority;
    public static GetFillColorDelegate _getFillColor = GetFillColor;
    public static GetFontColorDelegate _getFontColor = GetFontColor;
    public static IsImportantDelegate _isImportant = IsImportant;

    /// <summary>
    /// Must be declared after the delegate fields it reads, and before interopTablePtr, which pins
    /// it.
    /// </summary>
    public static StateInfoVTable interopTable = new StateInfoVTable
    {
        baseVTable = new BaseVTable
        {
            Iid = Marshal.GetFunctionPointerForDelegate(_iid),
            AddReference = Marshal.GetFunctionPointerForDelegate(_addReference),
            ReleaseReference = Marshal.GetFunctionPointerForDelegate(_releaseReference)
        },
        GetTypeI = Marshal.GetFunctionPointerForDelegate(_getType),
        GetNumber = Marshal.GetFunctionPointerForDelegate(_getNumber),
        GetImage = Marshal.GetFunctionPointerForDelegate(_getImage),
        GetDescription = Marshal.GetFunctionPointerForDelegate(_getDescription),
        GetPriority = Marshal.GetFunctionPointerForDelegate(_getPriority),
        GetFillColor = Marshal.GetFunctionPointerForDelegate(_getFillColor),
        GetFontColor = Marshal.GetFunctionPointerForDelegate(_getFontColor),
        IsImportant = Marshal.GetFunctionPointerForDelegate(_isImportant)
    };

    public static IntPtr interopTablePtr = MakeTablePtr();

    public static GuidMarshal Iid() => (GuidMarshal)IStateInfo.Iid();
    /// <summary>
    /// If the handle's target is not an IStateInfo, the as-cast gives null and the call throws
    /// NullReferenceException.
    /// </summary>
    public static uint AddReference(IntPtr i) => (((GCHandle)i).Target as IStateInfo)!.AddReference();
    public static uint ReleaseReference(IntPtr i) => (((GCHandle)i).Target as IStateInfo)!.ReleaseReference();
    /// <summary>
    /// The StringMarshal returned here is converted for native code by StringMarshaler, as the
    /// return attribute on the delegate directs.
    /// </summary>
    public static StringMarshal GetTypeI(IntPtr i, out Errc ec) => (((GCHandle)i).Target as IStateInfo)!.GetTypeI(out ec);
    public static ushort GetNumber(IntPtr i, out Errc ec) => (((GCHandle)i).Target as IStateInfo)!.GetNumber(out ec);
    public static StringMarshal GetImage(IntPtr i, out Errc ec) => (((GCHandle)i).Target as IStateInfo)!.GetImage(out ec);
    public static StringMarshal GetDescription(IntPtr i, out Errc ec) => (((GCHandle)i).Target as IStateInfo)!.GetDescription(out ec);
    public static int GetPriority(IntPtr i, out Errc ec) => (((GCHandle)i).Target as IStateInfo)!.GetPriority(out ec);
    public static uint GetFillColor(IntPtr i, out Errc ec) => (((GCHandle)i).Target as IStateInfo)!.GetFillColor(out ec);
    public static uint GetFontColor(IntPtr i, out Errc ec) => (((GCHandle)i).Target as IStateInfo)!.GetFontColor(out ec);
    public static bool IsImportant(IntPtr i, out Errc ec) => (((GCHandle)i).Target as IStateInfo)!.IsImportant(out ec);

    private static IntPtr MakeTablePtr()
    {
        // The handle is dropped after its address is taken, so the table stays pinned for the rest
        // of the process.
        return GCHandle.Alloc(interopTable, GCHandleType.Pinned).AddrOfPinnedObject();
    }
}

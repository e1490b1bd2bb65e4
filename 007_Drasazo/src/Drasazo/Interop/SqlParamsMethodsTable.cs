/*
 * Exposes a managed ISqlParams object to native code as a table of Cdecl function pointers. Native
 * code gets interopTablePtr together with a GCHandle to the object, passed as an IntPtr. Each
 * entry turns that handle back into the object, converts the arguments and forwards the call,
 * returning any error through the out Errc. The static fields must initialize in the order
 * written: first the delegates, then the table built from them, then the pinned pointer to that
 * table.
 */
using System;
using System.Runtime.InteropServices;

namespace Drasazo.Interop;

public static class SqlParamsMethodsTable
{
    /// <summary>
    /// Each delegate fixes the native signature of one entry: Cdecl calling, a leading handle, a
    /// parameter name that arrives as a UTF-8 string, and an Errc written back through the last
    /// argument.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void SetParamInt32Delegate(IntPtr interop,[MarshalAs(UnmanagedType.LPUTF8Str)]   string name, int value, out Errc ec);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void SetParamFloat64Delegate(IntPtr interop,[MarshalAs(UnmanagedType.LPUTF8Str)]   string name, double value, out Errc ec);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void SetParamStringDelegate(IntPtr interop,[MarshalAs(UnmanagedType.LPUTF8Str)]   string name, [MarshalAs(UnmanagedType.LPUTF8Str)] string value, out Errc ec);
    /// <summary>
    /// Date-times cross the boundary as a plain 64-bit integer, and SetParamDateTime below turns
    /// that integer into a DateTime.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void SetParamDateTimeDelegate(IntPtr interop,[MarshalAs(UnmanagedType.LPUTF8Str)]   string name, long value, out Errc ec);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void ClearDelegate(IntPtr interop, out Errc ec);
    /// <summary>
    /// Binary data arrives as a raw pointer and a size rather than a marshaled array, and
    /// SetParamBinary forwards both unchanged.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void SetParamBinaryDelegate(IntPtr interop,[MarshalAs(UnmanagedType.LPUTF8Str)]   string name, [Out] IntPtr value, uint size, out Errc ec);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void SetParamUuidDelegate(IntPtr interop,[MarshalAs(UnmanagedType.LPUTF8Str)]   string name, GuidMarshal value, out Errc ec);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void SetParamInt64Delegate(IntPtr interop,[MarshalAs(UnmanagedType.LPUTF8Str)]   string name, long value, out Errc ec);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void SetParamFloat32Delegate(IntPtr interop,[MarshalAs(UnmanagedType.LPUTF8Str)]   string name, float value, out Errc ec);

    /// <summary>
    /// These static fields keep each delegate reachable, because
    /// Marshal.GetFunctionPointerForDelegate does not keep the delegate alive and a collected
    /// delegate would leave a dangling entry in the table.
    /// </summary>
    public static BaseMethods.IidDelegate _iid = Iid;
    public static BaseMethods.ReferenceDelegate _addReference = AddReference;
    public static BaseMethods.ReferenceDelegate _releaseReference = ReleaseReference;
    public static SetParamInt32Delegate _setParamInt32 = SetParamInt32;
    public static SetParamFloat64Delegate _setParamFloat64 = SetParamFloat64;
    public static SetParamStringDelegate _setParamString = SetParamString;
    public static SetParamDateTimeDelegate _setParamDateTime = SetParamDateTime;
    public static ClearDelegate _clear = Clear;
    public static SetParamBinaryDelegate _setParamBinary = SetParamBinary;
    public static SetParamUuidDelegate _setParamUuid = SetParamUuid;
    public static SetParamInt64Delegate _setParamInt64 = SetParamInt64;
    public static SetParamFloat32Delegate _setParamFloat32 = SetParamFloat32;

    /// <summary>
    /// Built from the delegate fields above, so it must stay declared after them: static
    /// initializers run in textual order, and a field read too early would still be null, which
    /// makes GetFunctionPointerForDelegate throw.
    /// </summary>
    public static SqlParamsVTable interopTable = new SqlParamsVTable
    {
        baseVTable = new BaseVTable
        {
            Iid = Marshal.GetFunctionPointerForDelegate(_iid),
            AddReference = Marshal.GetFunctionPointerForDelegate(_addReference),
            ReleaseReference = Marshal.GetFunctionPointerForDelegate(_releaseReference)
        },
        SetParamInt32 = Marshal.GetFunctionPointerForDelegate(_setParamInt32),
        SetParamFloat64 = Marshal.GetFunctionPointerForDelegate(_setParamFloat64),
        SetParamString = Marshal.GetFunctionPointerForDelegate(_setParamString),
        SetParamDateTime = Marshal.GetFunctionPointerForDelegate(_setParamDateTime),
        Clear = Marshal.GetFunctionPointerForDelegate(_clear),
        SetParamBinary = Marshal.GetFunctionPointerForDelegate(_setParamBinary),
        SetParamUuid = Marshal.GetFunctionPointerForDelegate(_setParamUuid),
        SetParamInt64 = Marshal.GetFunctionPointerForDelegate(_setParamInt64),
        SetParamFloat32 = Marshal.GetFunctionPointerForDelegate(_setParamFloat32)
    };

    public static IntPtr interopTablePtr = MakeTablePtr();

    public static GuidMarshal Iid() => (GuidMarshal)ISqlParams.Iid();
    /// <summary>
    /// The i argument is a GCHandle converted to IntPtr. If its target does not implement
    /// ISqlParams, the as-cast yields null and the call throws NullReferenceException.
    /// </summary>
    public static uint AddReference(IntPtr i) => (((GCHandle)i).Target as ISqlParams)!.AddReference();
    public static uint ReleaseReference(IntPtr i) => (((GCHandle)i).Target as ISqlParams)!.ReleaseReference();
    public static void SetParamInt32(IntPtr i, string name, int value, out Errc ec) => (((GCHandle)i).Target as ISqlParams)!.SetParamInt32(name, value, out ec);
    public static void SetParamFloat64(IntPtr i, string name, double value, out Errc ec) => (((GCHandle)i).Target as ISqlParams)!.SetParamFloat64(name, value, out ec);
    public static void SetParamString(IntPtr i, string name, string value, out Errc ec) => (((GCHandle)i).Target as ISqlParams)!.SetParamString(name, value, out ec);
    /// <summary>
    /// The integer is cast to UnixTimestamp and then to DateTime, so the conversion rules live in
    /// those casts and not here.
    /// </summary>
    public static void SetParamDateTime(IntPtr i, string name, long value, out Errc ec) => (((GCHandle)i).Target as ISqlParams)!.SetParamDateTime(name, (DateTime)(UnixTimestamp)value, out ec);
    public static void Clear(IntPtr i, out Errc ec) => (((GCHandle)i).Target as ISqlParams)!.Clear( out ec);
    public static void SetParamBinary(IntPtr i, string name, IntPtr value, uint size, out Errc ec) => (((GCHandle)i).Target as ISqlParams)!.SetParamBinary(name, value, size, out ec);
    /// <summary>
    /// The GuidMarshal value is cast to Guid before it reaches the object, the reverse of the cast
    /// that Iid applies.
    /// </summary>
    public static void SetParamUuid(IntPtr i, string name, GuidMarshal value, out Errc ec) => (((GCHandle)i).Target as ISqlParams)!.SetParamUuid(name, (Guid)value, out ec);
    public static void SetParamInt64(IntPtr i, string name, long value, out Errc ec) => (((GCHandle)i).Target as ISqlParams)!.SetParamInt64(name, value, out ec);
    public static void SetParamFloat32(IntPtr i, string name, float value, out Errc ec) => (((GCHandle)i).Target as ISqlParams)!.SetParamFloat32(name, value, out ec);

    private static IntPtr MakeTablePtr()
    {
        // The GCHandle is not kept after its address is taken, so the table stays pinned and its
        // address stays fixed for the rest of the process.
        return GCHandle.Alloc(interopTable, GCHandleType.Pinned).AddrOfPinnedObject();
    }
}

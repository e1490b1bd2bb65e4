/*
 * Maps every operation of a managed IParams object to a cdecl function pointer in one pinned
 * table. Native code reads or writes typed values by UTF-8 name, and it can also create an
 * enumerator over the object. Each thunk recovers the object from the GCHandle in its first
 * argument, converts arguments and results where the native and managed types differ, and forwards
 * the Errc out parameter unchanged. Dates cross as a long through UnixTimestamp. UUIDs cross as
 * GuidMarshal, and strings, binaries and enumerators cross through named custom marshalers.
 * Initialization order matters: every delegate field must be set before interopTable, and
 * interopTable before interopTablePtr.
 */
using System;
using System.Runtime.InteropServices;

namespace Drasazo.Interop;

public static class ParamsMethodsTable
{
    /// <summary>
    /// Each delegate is kept in a static field for the process lifetime. Without that reference the
    /// garbage collector could reclaim it, and the function pointer stored in interopTable would
    /// then be left dangling.
    /// </summary>
    public static BaseMethods.IidDelegate _iid = Iid;
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.ParamsEnumeratorMarshaler")]
    public delegate ParamsEnumeratorMarshal CreateEnumeratorDelegate(IntPtr interop, out Errc ec);
    public static BaseMethods.ReferenceDelegate _addReference = AddReference;
    /// <summary>
    /// The name arrives from native code as a null-terminated UTF-8 string. The BinaryMarshal
    /// result leaves through the BinaryMarshaler custom marshaler.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.BinaryMarshaler")]
    public delegate BinaryMarshal GetBinaryDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string name, out Errc ec);
    public static BaseMethods.ReferenceDelegate _releaseReference = ReleaseReference;
    /// <summary>
    /// [Out] on a by-value IntPtr does not change what is passed. The native pointer reaches
    /// IParams.GetBuffer as given, and that method decides what is written to the memory behind it.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void GetBufferDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string name, [Out] IntPtr value, out Errc ec);
    public static ParamsMethodsTable.CreateEnumeratorDelegate _createEnumerator = CreateEnumerator;
    /// <summary>
    /// Dates travel to native code as a 64-bit integer. GetDateTime below converts the managed
    /// DateTime through UnixTimestamp to produce it.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate long GetDateTimeDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string name, out Errc ec);
    public static ParamsMethodsTable.GetParamTypeDelegate _getParamType = GetParamType;
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate double GetFloat64Delegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string name, out Errc ec);
    public static ParamsMethodsTable.GetParamSizeDelegate _getParamSize = GetParamSize;
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int GetInt32Delegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string name, out Errc ec);
    public static ParamsMethodsTable.GetInt64Delegate _getInt64 = GetInt64;
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate long GetInt64Delegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string name, out Errc ec);
    public static ParamsMethodsTable.GetFloat64Delegate _getFloat64 = GetFloat64;
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate uint GetParamSizeDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string name, out Errc ec);
    public static ParamsMethodsTable.GetInt32Delegate _getInt32 = GetInt32;
    /// <summary>
    /// TypesT is returned by value, so the native side receives it as the plain value of that type.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate TypesT GetParamTypeDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string name, out Errc ec);
    public static ParamsMethodsTable.GetStringDelegate _getString = GetString;
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.StringMarshaler")]
    public delegate StringMarshal GetStringDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string name, out Errc ec);
    public static ParamsMethodsTable.GetUuidDelegate _getUuid = GetUuid;
    /// <summary>
    /// The UUID return uses the UUIDMarshaler custom marshaler, while SetUuidDelegate takes
    /// GuidMarshal directly by value.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.UUIDMarshaler")]
    public delegate GuidMarshal GetUuidDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string name, out Errc ec);
    public static ParamsMethodsTable.GetDateTimeDelegate _getDateTime = GetDateTime;
    /// <summary>
    /// The thunk passes the pointer and size straight to IParams.SetBuffer. The thunk itself
    /// neither reads nor copies the bytes.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void SetBufferDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string name, [Out] IntPtr value, uint size, out Errc ec);
    public static ParamsMethodsTable.GetBinaryDelegate _getBinary = GetBinary;
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void SetDateTimeDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string name, long value, out Errc ec);
    public static ParamsMethodsTable.GetBufferDelegate _getBuffer = GetBuffer;
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void SetFloat64Delegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string name, double value, out Errc ec);
    public static ParamsMethodsTable.SetInt32Delegate _setInt32 = SetInt32;
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void SetInt32Delegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string name, int value, out Errc ec);
    public static ParamsMethodsTable.SetInt64Delegate _setInt64 = SetInt64;
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void SetInt64Delegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string name, long value, out Errc ec);
    public static ParamsMethodsTable.SetFloat64Delegate _setFloat64 = SetFloat64;
    /// <summary>
    /// Both the name and the value are marshalled from native UTF-8 strings into managed strings
    /// before SetString runs.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void SetStringDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string name, [MarshalAs(UnmanagedType.LPUTF8Str)] string value, out Errc ec);
    public static ParamsMethodsTable.SetStringDelegate _setString = SetString;
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void SetUuidDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string name, GuidMarshal value, out Errc ec);
    public static ParamsMethodsTable.SetUuidDelegate _setUuid = SetUuid;
    public static ParamsMethodsTable.SetDateTimeDelegate _setDateTime = SetDateTime;
    public static ParamsMethodsTable.SetBufferDelegate _setBuffer = SetBuffer;
    /// <summary>
    /// All twenty delegate fields above feed this initializer: the three base entries and seventeen
    /// operations. Adding an entry means adding both a delegate field above this line and the
    /// matching slot here.
    /// </summary>
    public static ParamsVTable interopTable = new ParamsVTable
    {
        baseVTable = new BaseVTable { Iid = Marshal.GetFunctionPointerForDelegate(_iid), AddReference = Marshal.GetFunctionPointerForDelegate(_addReference), ReleaseReference = Marshal.GetFunctionPointerForDelegate(_releaseReference) },
        CreateEnumerator = Marshal.GetFunctionPointerForDelegate(_createEnumerator),
        GetParamType = Marshal.GetFunctionPointerForDelegate(_getParamType),
        GetParamSize = Marshal.GetFunctionPointerForDelegate(_getParamSize),
        GetInt32 = Marshal.GetFunctionPointerForDelegate(_getInt32),
        GetInt64 = Marshal.GetFunctionPointerForDelegate(_getInt64),
        GetFloat64 = Marshal.GetFunctionPointerForDelegate(_getFloat64),
        GetString = Marshal.GetFunctionPointerForDelegate(_getString),
        GetUuid = Marshal.GetFunctionPointerForDelegate(_getUuid),
        GetDateTime = Marshal.GetFunctionPointerForDelegate(_getDateTime),
        GetBinary = Marshal.GetFunctionPointerForDelegate(_getBinary),
        GetBuffer = Marshal.GetFunctionPointerForDelegate(_getBuffer),
        SetInt32 = Marshal.GetFunctionPointerForDelegate(_setInt32),
        SetInt64 = Marshal.GetFunctionPointerForDelegate(_setInt64),
        SetFloat64 = Marshal.GetFunctionPointerForDelegate(_setFloat64),
        SetString = Marshal.GetFunctionPointerForDelegate(_setString),
        SetUuid = Marshal.GetFunctionPointerForDelegate(_setUuid),
        SetDateTime = Marshal.GetFunctionPointerForDelegate(_setDateTime),
        SetBuffer = Marshal.GetFunctionPointerForDelegate(_setBuffer)
    };
    /// <summary>
    /// This must follow interopTable, because MakeTablePtr pins whatever interopTable holds at the
    /// moment it runs.
    /// </summary>
    public static IntPtr interopTablePtr = MakeTablePtr();

    public static GuidMarshal Iid() => (GuidMarshal)IParams.Iid();
    /// <summary>
    /// FromIntPtr turns the native interop pointer back into the GCHandle that owns the IParams
    /// object. A target of another type makes "as" return null, and the call then throws a
    /// NullReferenceException.
    /// </summary>
    public static uint AddReference(IntPtr i) => (GCHandle.FromIntPtr(i).Target as IParams)!.AddReference();
    public static uint ReleaseReference(IntPtr i) => (GCHandle.FromIntPtr(i).Target as IParams)!.ReleaseReference();
    public static ParamsEnumeratorMarshal CreateEnumerator(IntPtr i, out Errc ec) => (GCHandle.FromIntPtr(i).Target as IParams)!.CreateEnumerator(out ec)!;
    public static TypesT GetParamType(IntPtr i, string name, out Errc ec) => (GCHandle.FromIntPtr(i).Target as IParams)!.GetParamType(name, out ec);
    public static uint GetParamSize(IntPtr i, string name, out Errc ec) => (GCHandle.FromIntPtr(i).Target as IParams)!.GetParamSize(name, out ec);
    public static int GetInt32(IntPtr i, string name, out Errc ec) => (GCHandle.FromIntPtr(i).Target as IParams)!.GetInt32(name, out ec);
    public static long GetInt64(IntPtr i, string name, out Errc ec) => (GCHandle.FromIntPtr(i).Target as IParams)!.GetInt64(name, out ec);
    public static double GetFloat64(IntPtr i, string name, out Errc ec) => (GCHandle.FromIntPtr(i).Target as IParams)!.GetFloat64(name, out ec);
    public static StringMarshal GetString(IntPtr i, string name, out Errc ec) => (GCHandle.FromIntPtr(i).Target as IParams)!.GetString(name, out ec)!;
    /// <summary>
    /// The interface returns a managed value that is converted explicitly to GuidMarshal for the
    /// native return. Because the cast is applied to the method result, ec is already set when the
    /// conversion runs.
    /// </summary>
    public static GuidMarshal GetUuid(IntPtr i, string name, out Errc ec) => (GuidMarshal)(GCHandle.FromIntPtr(i).Target as IParams)!.GetUuid(name, out ec);
    /// <summary>
    /// The DateTime result is converted to UnixTimestamp, and that in turn to long. SetDateTime
    /// performs the reverse chain, so the two conversions must keep the same units.
    /// </summary>
    public static long GetDateTime(IntPtr i, string name, out Errc ec) => (long)(UnixTimestamp)(GCHandle.FromIntPtr(i).Target as IParams)!.GetDateTime(name, out ec);
    public static BinaryMarshal GetBinary(IntPtr i, string name, out Errc ec) => (GCHandle.FromIntPtr(i).Target as IParams)!.GetBinary(name, out ec)!;
    public static void GetBuffer(IntPtr i, string name, IntPtr value, out Errc ec) => (GCHandle.FromIntPtr(i).Target as IParams)!.GetBuffer(name, value, out ec);
    public static void SetInt32(IntPtr i, string name, int value, out Errc ec) => (GCHandle.FromIntPtr(i).Target as IParams)!.SetInt32(name, value, out ec);
    public static void SetInt64(IntPtr i, string name, long value, out Errc ec) => (GCHandle.FromIntPtr(i).Target as IParams)!.SetInt64(name, value, out ec);
    public static void SetFloat64(IntPtr i, string name, double value, out Errc ec) => (GCHandle.FromIntPtr(i).Target as IParams)!.SetFloat64(name, value, out ec);
    public static void SetString(IntPtr i, string name, string value, out Errc ec) => (GCHandle.FromIntPtr(i).Target as IParams)!.SetString(name, value, out ec);
    /// <summary>
    /// The GuidMarshal from native code is converted to Guid before it reaches the interface.
    /// </summary>
    public static void SetUuid(IntPtr i, string name, GuidMarshal value, out Errc ec) => (GCHandle.FromIntPtr(i).Target as IParams)!.SetUuid(name, (Guid)value, out ec);
    /// <summary>
    /// The native long is turned into a UnixTimestamp and then into a DateTime, mirroring
    /// GetDateTime.
    /// </summary>
    public static void SetDateTime(IntPtr i, string name, long value, out Errc ec) => (GCHandle.FromIntPtr(i).Target as IParams)!.SetDateTime(name, (DateTime)(UnixTimestamp)value, out ec);
    /// <summary>
    /// nint and IntPtr are the same type, so this method matches SetBufferDelegate's IntPtr
    /// parameter.
    /// </summary>
    public static void SetBuffer(IntPtr i, string name, nint value, uint size, out Errc ec) => (GCHandle.FromIntPtr(i).Target as IParams)!.SetBuffer(name, value, size, out ec);
    /// <summary>
    /// The GCHandle is dropped after its address is taken, so the table stays pinned permanently.
    /// </summary>
    private static IntPtr MakeTablePtr() => GCHandle.Alloc(interopTable, GCHandleType.Pinned).AddrOfPinnedObject();
}

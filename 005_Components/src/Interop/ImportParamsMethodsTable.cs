/*
 * Exposes a managed IImportParams to native code as a pinned table of cdecl function pointers.
 * Each entry recovers the IImportParams from the GCHandle passed as its first IntPtr, forwards the
 * call, and returns errors through an Errc out parameter. Names arrive as UTF-8 strings, and typed
 * getters and setters convert between native-side forms and managed ones, such as GuidMarshal and
 * Guid, or a long and DateTime through UnixTimestamp. Static initializers run in textual order:
 * delegates first, then the table of their pointers, then the pinned address in interopTablePtr.
 */
using System;
using System.Runtime.InteropServices;
using Drasazo;
using Drasazo.Interop;

namespace Components.Interop {
public static class ImportParamsMethodsTable {

/// <summary>
/// The enumerator returned by IImportParams.CreateEnumerator reaches native code through the custom
/// marshaler named here. Unlike the Drasazo marshalers below, it is named without an assembly.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="Components.ImportParamsEnumeratorMarshaler")]
 public delegate ImportParamsEnumeratorMarshal CreateEnumeratorDelegate(IntPtr interop, out Errc ec);

/// <summary>
/// Every name parameter is marshaled from a native null-terminated UTF-8 string into a managed
/// string, so native callers must pass UTF-8 and not, for example, UTF-16.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
 public delegate TypesT GetParamTypeDelegate(IntPtr interop,[MarshalAs(UnmanagedType.LPUTF8Str)] string name, out Errc ec);

[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
 public delegate uint GetParamSizeDelegate(IntPtr interop,[MarshalAs(UnmanagedType.LPUTF8Str)] string name, out Errc ec);

[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
 public delegate int GetInt32Delegate(IntPtr interop,[MarshalAs(UnmanagedType.LPUTF8Str)] string name, out Errc ec);

[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
 public delegate long GetInt64Delegate(IntPtr interop,[MarshalAs(UnmanagedType.LPUTF8Str)] string name, out Errc ec);

[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
 public delegate double GetFloat64Delegate(IntPtr interop,[MarshalAs(UnmanagedType.LPUTF8Str)] string name, out Errc ec);

[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="Drasazo.StringMarshaler, Drasazo, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
 public delegate StringMarshal GetStringDelegate(IntPtr interop,[MarshalAs(UnmanagedType.LPUTF8Str)] string name, out Errc ec);

/// <summary>
/// GetUuid returns GuidMarshal through Drasazo.UUIDMarshaler, while SetUuid below takes GuidMarshal
/// as a plain by-value parameter with no custom marshaler.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="Drasazo.UUIDMarshaler, Drasazo, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
 public delegate GuidMarshal GetUuidDelegate(IntPtr interop,[MarshalAs(UnmanagedType.LPUTF8Str)] string name, out Errc ec);

[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
 public delegate long GetDateTimeDelegate(IntPtr interop,[MarshalAs(UnmanagedType.LPUTF8Str)] string name, out Errc ec);

/// <summary>
/// GetBinary passes only a buffer pointer, while SetBinary also passes a uint size; in both, the
/// pointer itself is handed to the object unchanged.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
 public delegate void GetBinaryDelegate(IntPtr interop,[MarshalAs(UnmanagedType.LPUTF8Str)] string name,[Out] IntPtr value, out Errc ec);

[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
 public delegate void SetInt32Delegate(IntPtr interop,[MarshalAs(UnmanagedType.LPUTF8Str)] string name, int value, out Errc ec);

[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
 public delegate void SetInt64Delegate(IntPtr interop,[MarshalAs(UnmanagedType.LPUTF8Str)] string name, long value, out Errc ec);

[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
 public delegate void SetFloat64Delegate(IntPtr interop,[MarshalAs(UnmanagedType.LPUTF8Str)] string name, double value, out Errc ec);

/// <summary>
/// SetString marshals both the name and the value from UTF-8, so the object receives two managed
/// strings.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
 public delegate void SetStringDelegate(IntPtr interop,[MarshalAs(UnmanagedType.LPUTF8Str)] string name,[MarshalAs(UnmanagedType.LPUTF8Str)] string value, out Errc ec);

[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
 public delegate void SetUuidDelegate(IntPtr interop,[MarshalAs(UnmanagedType.LPUTF8Str)] string name, GuidMarshal value, out Errc ec);

[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
 public delegate void SetDateTimeDelegate(IntPtr interop,[MarshalAs(UnmanagedType.LPUTF8Str)] string name, long value, out Errc ec);

[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
 public delegate void SetBinaryDelegate(IntPtr interop,[MarshalAs(UnmanagedType.LPUTF8Str)] string name,[Out] IntPtr value, uint size, out Errc ec);

public static GuidMarshal Iid(){
	return (GuidMarshal)IImportParams.Iid();
}

public static uint AddReference(IntPtr i){
	// A target that is not an IImportParams makes obj null, and the forwarded call then throws
	// NullReferenceException.
	IImportParams obj = GCHandle.FromIntPtr(i).Target as IImportParams;
	return obj.AddReference();
}

public static uint ReleaseReference(IntPtr i){
	IImportParams obj = GCHandle.FromIntPtr(i).Target as IImportParams;
	return obj.ReleaseReference();
}

public static ImportParamsEnumeratorMarshal CreateEnumerator(IntPtr i, out Errc ec){
	IImportParams obj = GCHandle.FromIntPtr(i).Target as IImportParams;
	return obj.CreateEnumerator(out ec);
}

/// <summary>
/// GetParamType and GetParamSize forward the name untouched and return the object's TypesT and uint
/// results as they are.
/// </summary>
public static TypesT GetParamType(IntPtr i, string name, out Errc ec){
	IImportParams obj = GCHandle.FromIntPtr(i).Target as IImportParams;
	return obj.GetParamType(name, out ec);
}

public static uint GetParamSize(IntPtr i, string name, out Errc ec){
	IImportParams obj = GCHandle.FromIntPtr(i).Target as IImportParams;
	return obj.GetParamSize(name, out ec);
}

public static int GetInt32(IntPtr i, string name, out Errc ec){
	IImportParams obj = GCHandle.FromIntPtr(i).Target as IImportParams;
	return obj.GetInt32(name, out ec);
}

public static long GetInt64(IntPtr i, string name, out Errc ec){
	IImportParams obj = GCHandle.FromIntPtr(i).Target as IImportParams;
	return obj.GetInt64(name, out ec);
}

public static double GetFloat64(IntPtr i, string name, out Errc ec){
	IImportParams obj = GCHandle.FromIntPtr(i).Target as IImportParams;
	return obj.GetFloat64(name, out ec);
}

public static StringMarshal GetString(IntPtr i, string name, out Errc ec){
	IImportParams obj = GCHandle.FromIntPtr(i).Target as IImportParams;
	return obj.GetString(name, out ec);
}

/// <summary>
/// The object's result is cast explicitly to GuidMarshal before UUIDMarshaler converts it for the
/// native caller.
/// </summary>
public static GuidMarshal GetUuid(IntPtr i, string name, out Errc ec){
	IImportParams obj = GCHandle.FromIntPtr(i).Target as IImportParams;
	return (GuidMarshal)obj.GetUuid(name, out ec);
}

/// <summary>
/// Two explicit casts chain here: the object's result becomes a UnixTimestamp, which then becomes
/// the long that native code receives. SetDateTime reverses the chain, from long to UnixTimestamp
/// to DateTime.
/// </summary>
public static long GetDateTime(IntPtr i, string name, out Errc ec){
	IImportParams obj = GCHandle.FromIntPtr(i).Target as IImportParams;
	return (long)(UnixTimestamp)obj.GetDateTime(name, out ec);
}

/// <summary>
/// value is native memory passed straight through without copying, so any bytes placed there come
/// from IImportParams.GetBinary itself.
/// </summary>
public static void GetBinary(IntPtr i, string name, IntPtr value, out Errc ec){
	IImportParams obj = GCHandle.FromIntPtr(i).Target as IImportParams;
	obj.GetBinary(name, value, out ec);
}

public static void SetInt32(IntPtr i, string name, int value, out Errc ec){
	IImportParams obj = GCHandle.FromIntPtr(i).Target as IImportParams;
	obj.SetInt32(name, value, out ec);
}

public static void SetInt64(IntPtr i, string name, long value, out Errc ec){
	IImportParams obj = GCHandle.FromIntPtr(i).Target as IImportParams;
	obj.SetInt64(name, value, out ec);
}

public static void SetFloat64(IntPtr i, string name, double value, out Errc ec){
	IImportParams obj = GCHandle.FromIntPtr(i).Target as IImportParams;
	obj.SetFloat64(name, value, out ec);
}

public static void SetString(IntPtr i, string name, string value, out Errc ec){
	IImportParams obj = GCHandle.FromIntPtr(i).Target as IImportParams;
	obj.SetString(name, value, out ec);
}

public static void SetUuid(IntPtr i, string name, GuidMarshal value, out Errc ec){
	IImportParams obj = GCHandle.FromIntPtr(i).Target as IImportParams;
	// The GuidMarshal from native code is cast to System.Guid before the object sees it, so
	// IImportParams handles only managed Guids here.
	obj.SetUuid(name, (Guid)value, out ec);
}

public static void SetDateTime(IntPtr i, string name, long value, out Errc ec){
	IImportParams obj = GCHandle.FromIntPtr(i).Target as IImportParams;
	obj.SetDateTime(name, (DateTime)(UnixTimestamp)value, out ec);
}

/// <summary>
/// size and the pointer are forwarded together without being read in this method.
/// </summary>
public static void SetBinary(IntPtr i, string name, IntPtr value, uint size, out Errc ec){
	IImportParams obj = GCHandle.FromIntPtr(i).Target as IImportParams;
	obj.SetBinary(name, value, size, out ec);
}

/// <summary>
/// Every delegate is held in a static field because the unmanaged pointers made from them stay
/// valid only while the delegates are alive.
/// </summary>
public static BaseMethods.IidDelegate _iid = new BaseMethods.IidDelegate(Iid);
public static BaseMethods.ReferenceDelegate _addReference = new BaseMethods.ReferenceDelegate(AddReference);
public static BaseMethods.ReferenceDelegate _releaseReference = new BaseMethods.ReferenceDelegate(ReleaseReference);
public static CreateEnumeratorDelegate _createEnumerator = new CreateEnumeratorDelegate(CreateEnumerator);
public static GetParamTypeDelegate _getParamType = new GetParamTypeDelegate(GetParamType);
public static GetParamSizeDelegate _getParamSize = new GetParamSizeDelegate(GetParamSize);
public static GetInt32Delegate _getInt32 = new GetInt32Delegate(GetInt32);
public static GetInt64Delegate _getInt64 = new GetInt64Delegate(GetInt64);
public static GetFloat64Delegate _getFloat64 = new GetFloat64Delegate(GetFloat64);
public static GetStringDelegate _getString = new GetStringDelegate(GetString);
public static GetUuidDelegate _getUuid = new GetUuidDelegate(GetUuid);
public static GetDateTimeDelegate _getDateTime = new GetDateTimeDelegate(GetDateTime);
public static GetBinaryDelegate _getBinary = new GetBinaryDelegate(GetBinary);
public static SetInt32Delegate _setInt32 = new SetInt32Delegate(SetInt32);
public static SetInt64Delegate _setInt64 = new SetInt64Delegate(SetInt64);
public static SetFloat64Delegate _setFloat64 = new SetFloat64Delegate(SetFloat64);
public static SetStringDelegate _setString = new SetStringDelegate(SetString);
public static SetUuidDelegate _setUuid = new SetUuidDelegate(SetUuid);
public static SetDateTimeDelegate _setDateTime = new SetDateTimeDelegate(SetDateTime);
public static SetBinaryDelegate _setBinary = new SetBinaryDelegate(SetBinary);

/// <summary>
/// Each table field gets the pointer for the delegate of the same name. The order of the
/// initializer does not decide the field layout, which ImportParamsVTable and BaseVTable define.
/// </summary>
public static ImportParamsVTable interopTable = new ImportParamsVTable{ baseVTable = new BaseVTable{  Iid = Marshal.GetFunctionPointerForDelegate(_iid), AddReference = Marshal.GetFunctionPointerForDelegate(_addReference), ReleaseReference = Marshal.GetFunctionPointerForDelegate(_releaseReference) }, CreateEnumerator = Marshal.GetFunctionPointerForDelegate(_createEnumerator), GetParamType = Marshal.GetFunctionPointerForDelegate(_getParamType), GetParamSize = Marshal.GetFunctionPointerForDelegate(_getParamSize), GetInt32 = Marshal.GetFunctionPointerForDelegate(_getInt32), GetInt64 = Marshal.GetFunctionPointerForDelegate(_getInt64), GetFloat64 = Marshal.GetFunctionPointerForDelegate(_getFloat64), GetString = Marshal.GetFunctionPointerForDelegate(_getString), GetUuid = Marshal.GetFunctionPointerForDelegate(_getUuid), GetDateTime = Marshal.GetFunctionPointerForDelegate(_getDateTime), GetBinary = Marshal.GetFunctionPointerForDelegate(_getBinary), SetInt32 = Marshal.GetFunctionPointerForDelegate(_setInt32), SetInt64 = Marshal.GetFunctionPointerForDelegate(_setInt64), SetFloat64 = Marshal.GetFunctionPointerForDelegate(_setFloat64), SetString = Marshal.GetFunctionPointerForDelegate(_setString), SetUuid = Marshal.GetFunctionPointerForDelegate(_setUuid), SetDateTime = Marshal.GetFunctionPointerForDelegate(_setDateTime), SetBinary = Marshal.GetFunctionPointerForDelegate(_setBinary)};

/// <summary>
/// Pinning keeps the table at a fixed address that native code can hold. The GCHandle is discarded,
/// so the pin is never released.
/// </summary>
static IntPtr MakeTablePtr(){
	return GCHandle.Alloc(interopTable, GCHandleType.Pinned).AddrOfPinnedObject();
}
/// <summary>
/// This must stay after interopTable: moved above it, MakeTablePtr would pin a table that has not
/// yet been assigned.
/// </summary>
public static IntPtr interopTablePtr = MakeTablePtr();
}


}

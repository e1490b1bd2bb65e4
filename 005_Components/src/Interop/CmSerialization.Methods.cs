/*
 * Exposes managed serialization objects to native code. Native callers get interopTablePtr, the
 * address of a pinned copy of a table of C-callable function pointers, and call in with a GCHandle
 * as nint that each forwarder resolves to its ICmSerialization target. Getters return the source
 * type and data as StringMarshal and the source id as GuidMarshal through Drasazo custom
 * marshalers. Setters take UTF-8 text or a GuidMarshal. Errors come back through out Errc, and the
 * static fields depend on textual initialization order.
 */
using Drasazo;
using Drasazo.Interop;
using System.Runtime.InteropServices;

namespace Components.Interop;

public unsafe static class CmSerializationMethodsTable {

	/// <summary>
	/// Kept in static fields so the function pointers built from them stay valid.
	/// </summary>
	public static BaseMethods.IidDelegate _iid = Iid;
	public static BaseMethods.ReferenceDelegate _addReference = AddReference;
	public static BaseMethods.ReferenceDelegate _releaseReference = ReleaseReference;
	public static GetSourceTypeDelegate _getSourceType = GetSourceType;
	public static GetSourceIdDelegate _getSourceId = GetSourceId;
	public static GetDataDelegate _getData = GetData;
	public static SetSourceIdDelegate _setSourceId = SetSourceId;
	public static SetSourceTypeDelegate _setSourceType = SetSourceType;
	public static SetDataDelegate _setData = SetData;

	/// <summary>
	/// Must stay after the delegate fields, which static initialization has to assign first.
	/// </summary>
	public static CmSerializationVTable interopTable = new() {
		baseVTable = new() {
			Iid = Marshal.GetFunctionPointerForDelegate(_iid),
			AddReference = Marshal.GetFunctionPointerForDelegate(_addReference),
			ReleaseReference = Marshal.GetFunctionPointerForDelegate(_releaseReference)
		},
		GetSourceType = Marshal.GetFunctionPointerForDelegate(_getSourceType),
		GetSourceId = Marshal.GetFunctionPointerForDelegate(_getSourceId),
		GetData = Marshal.GetFunctionPointerForDelegate(_getData),
		SetSourceId = Marshal.GetFunctionPointerForDelegate(_setSourceId),
		SetSourceType = Marshal.GetFunctionPointerForDelegate(_setSourceType),
		SetData = Marshal.GetFunctionPointerForDelegate(_setData),
	};

	public static GuidMarshal Iid()
		=> (GuidMarshal)ICmSerialization.Iid();

	public static uint AddReference(nint i)
		=> ((ICmSerialization)GCHandle.FromIntPtr(i).Target).AddReference();

	public static uint ReleaseReference(nint i)
		=> ((ICmSerialization)GCHandle.FromIntPtr(i).Target).ReleaseReference();

	/// <summary>
	/// The marshaler is named by an assembly-qualified string. Renaming the type or the
	/// Drasazo assembly fails only when the call is marshaled, not at build time.
	/// </summary>
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.StringMarshaler, Drasazo, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
	public delegate StringMarshal GetSourceTypeDelegate(nint interop, out Errc ec);

	/// <summary>
	/// The source id is converted to native form by the Drasazo UUID marshaler, which is also named
	/// by an assembly-qualified string.
	/// </summary>
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.UUIDMarshaler, Drasazo, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
	public delegate GuidMarshal GetSourceIdDelegate(nint interop, out Errc ec);

	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.StringMarshaler, Drasazo, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
	public delegate StringMarshal GetDataDelegate(nint interop, out Errc ec);

	/// <summary>
	/// The id arrives as GuidMarshal with default marshaling and is converted to Guid before
	/// SetSourceId is called.
	/// </summary>
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate void SetSourceIdDelegate(nint interop, GuidMarshal id, out Errc ec);

	/// <summary>
	/// The source type and the data arrive as null-terminated UTF-8 strings and are marshaled into
	/// managed strings.
	/// </summary>
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate void SetSourceTypeDelegate(nint interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string text, out Errc ec);

	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate void SetDataDelegate(nint interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string data, out Errc ec);

	public static StringMarshal GetSourceType(nint i, out Errc ec)
		=> ((ICmSerialization)GCHandle.FromIntPtr(i).Target).GetSourceType(out ec);
	/// <summary>
	/// Converts the interface's result to GuidMarshal so the UUID marshaler on GetSourceIdDelegate
	/// can hand it to native code.
	/// </summary>
	public static GuidMarshal GetSourceId(nint i, out Errc ec)
		=> (GuidMarshal)((ICmSerialization)GCHandle.FromIntPtr(i).Target).GetSourceId(out ec);
	public static StringMarshal GetData(nint i, out Errc ec)
		=> ((ICmSerialization)GCHandle.FromIntPtr(i).Target).GetData(out ec);
	public static void SetSourceId(nint i, GuidMarshal id, out Errc ec)
		=> ((ICmSerialization)GCHandle.FromIntPtr(i).Target).SetSourceId((Guid)id, out ec);
	public static void SetSourceType(nint i, string text, out Errc ec)
		=> ((ICmSerialization)GCHandle.FromIntPtr(i).Target).SetSourceType(text, out ec);
	public static void SetData(nint i, string data, out Errc ec)
		=> ((ICmSerialization)GCHandle.FromIntPtr(i).Target).SetData(data, out ec);

	/// <summary>
	/// Pins a boxed copy of interopTable; because the handle isn't kept, the copy stays pinned for
	/// the process.
	/// </summary>
	private static nint MakeTablePtr()
		=> GCHandle.Alloc(interopTable, GCHandleType.Pinned).AddrOfPinnedObject();

	/// <summary>
	/// Declared last so that the pinned copy holds the filled table.
	/// </summary>
	public static nint interopTablePtr = MakeTablePtr();
}

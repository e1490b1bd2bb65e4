/*
 * Exposes managed IObjPath objects to native code through a table of Cdecl function pointers,
 * where each entry recovers the object from the GCHandle passed as its first argument and forwards
 * the call to it. Static initializers run top to bottom, so the delegates exist before
 * interopTable takes their pointers, and the table is filled before interopTablePtr pins it.
 */
using System;
using System.Runtime.InteropServices;
using Drasazo;

namespace Drasazo.Interop;

/// Marshaling for table of functions and types associated with an core ObjPath object.
/// See: IObjPath.cs.
public static class ObjPathMethodsTable {
	/// IMPLEMENTATIONS:

	public static BaseMethods.IidDelegate                _iid = new BaseMethods.IidDelegate(Iid);
	public static BaseMethods.ReferenceDelegate          _addReference = new BaseMethods.ReferenceDelegate(AddReference);
	public static BaseMethods.ReferenceDelegate          _releaseReference = new BaseMethods.ReferenceDelegate(ReleaseReference);
	/// <summary>
	/// Kept in static fields so the delegates stay reachable, because a pointer from
	/// GetFunctionPointerForDelegate does not keep its delegate alive.
	/// </summary>
	public static CreateEnumeratorDelegate               _createEnumerator = new CreateEnumeratorDelegate(CreateEnumerator);

	/// Managed-to-unmanaged interop functions.

	public static GuidMarshal Iid() => (GuidMarshal)IObjPath.Iid();
	public static uint AddReference(IntPtr i) => (((GCHandle)(i)).Target as IObjPath).AddReference();
	public static uint ReleaseReference(IntPtr i) => (((GCHandle)(i)).Target as IObjPath).ReleaseReference();
	/// <summary>
	/// The argument must be a GCHandle to an IObjPath; any other target makes the as cast yield
	/// null and the call throw.
	/// </summary>
	public static ObjPathEnumeratorMarshal CreateEnumerator(IntPtr i, out Errc ec) => (((GCHandle)(i)).Target as IObjPath).CreateEnumerator(out ec);

	/// Function structures.

	public static ObjPathVTable interopTable = new ObjPathVTable() {
		baseVTable = new BaseVTable() {
			Iid            = Marshal.GetFunctionPointerForDelegate(_iid),
			AddReference   = Marshal.GetFunctionPointerForDelegate(_addReference),
			ReleaseReference = Marshal.GetFunctionPointerForDelegate(_releaseReference),
		},
		CreateEnumerator   = Marshal.GetFunctionPointerForDelegate(_createEnumerator),
	};

	private static IntPtr MakeTablePtr() => GCHandle.Alloc(interopTable, GCHandleType.Pinned).AddrOfPinnedObject();

	public static IntPtr interopTablePtr = MakeTablePtr();

	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	[return:MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="Drasazo.ObjPathEnumeratorMarshaler")]
	public delegate ObjPathEnumeratorMarshal CreateEnumeratorDelegate(IntPtr interop, out Errc ec);
}

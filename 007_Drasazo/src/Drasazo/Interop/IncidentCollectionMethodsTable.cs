/*
 * Builds the native function table for incident collections: the three base entries shared with
 * the other tables, plus CreateEnumerator. Native callers pass a GCHandle to an
 * IIncidentCollection as an IntPtr, and each entry resolves that handle and forwards the call.
 */
using System;
using System.Runtime.InteropServices;
using MessagePack;

namespace Drasazo.Interop;

public static class IncidentCollectionMethodsTable {
	/// <summary>
	/// The returned enumerator is converted for native code by the custom marshaler named in
	/// MarshalType, which the runtime looks up by that type name.
	/// </summary>
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.IncidentCollectionEnumeratorMarshaler")]
	public delegate IncidentCollectionEnumeratorMarshal CreateEnumeratorDelegate(IntPtr interop, out Errc ec);
	public static BaseMethods.IidDelegate _iid = new BaseMethods.IidDelegate(Iid);
	public static BaseMethods.ReferenceDelegate _addReference = new BaseMethods.ReferenceDelegate(AddReference);
	public static BaseMethods.ReferenceDelegate _releaseReference = new BaseMethods.ReferenceDelegate(ReleaseReference);
	public static CreateEnumeratorDelegate _createEnumerator = new CreateEnumeratorDelegate(CreateEnumerator);

	public static GuidMarshal Iid() {
		return (GuidMarshal)IIncidentCollection.Iid();
	}

	public static uint AddReference(IntPtr i) {
		return (((GCHandle)i).Target as IIncidentCollection).AddReference();
	}

	public static uint ReleaseReference(IntPtr i) {
		return (((GCHandle)i).Target as IIncidentCollection).ReleaseReference();
	}

	public static IncidentCollectionEnumeratorMarshal CreateEnumerator(IntPtr i, out Errc ec) {
		return (((GCHandle)i).Target as IIncidentCollection).CreateEnumerator(out ec);
	}

#pragma warning disable CS0169
	public static IncidentCollectionVTable interopTable = new IncidentCollectionVTable {
		baseVTable = {
			Iid = Marshal.GetFunctionPointerForDelegate(_iid),
			AddReference = Marshal.GetFunctionPointerForDelegate(_addReference),
			ReleaseReference = Marshal.GetFunctionPointerForDelegate(_releaseReference)
		},
		CreateEnumerator = Marshal.GetFunctionPointerForDelegate(_createEnumerator)
	};
	/// <summary>
	/// The handle from GCHandle.Alloc is not stored, so the table stays pinned at one address for
	/// the rest of the process. interopTable must already hold its pointers, which the textual
	/// order of the two fields ensures.
	/// </summary>
	public static IntPtr interopTablePtr = MakeTablePtr();
	static IntPtr MakeTablePtr() {
		return GCHandle.Alloc(interopTable, GCHandleType.Pinned).AddrOfPinnedObject();
	}
}

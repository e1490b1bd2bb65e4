/*
 * Provides the native function tables for ObjectExtCollection and its enumerator, using the same
 * shape as the other interop tables. Forwarding methods recover the managed object from a
 * GCHandle, delegate fields keep the callbacks alive, and a pinned vtable exposes their pointers.
 * The collection adds AddObjectExt, the one entry here where an ObjectExtMarshal travels from
 * native code into managed code rather than out of it.
 */
using System;
using System.Runtime.InteropServices;
using Drasazo;

namespace Drasazo.Interop;

/// Marshaling for table of functions and types associated with an core ObjectExtCollection object.
/// See: IObjectExtCollection.cs.
public static class ObjectExtCollectionMethodsTable {
	/// IMPLEMENTATIONS:

	public static BaseMethods.IidDelegate                _iid = new BaseMethods.IidDelegate(Iid);
	public static BaseMethods.ReferenceDelegate          _addReference = new BaseMethods.ReferenceDelegate(AddReference);
	public static BaseMethods.ReferenceDelegate          _releaseReference = new BaseMethods.ReferenceDelegate(ReleaseReference);
	public static CreateEnumeratorDelegate               _createEnumerator = new CreateEnumeratorDelegate(CreateEnumerator);
	/// <summary>
	/// Like _createEnumerator, this delegate is created before interopTable reads it, because
	/// static fields initialize in the order they are written.
	/// </summary>
	public static AddObjectExtDelegate                   _addObjectExt = new AddObjectExtDelegate(AddObjectExt);

	/// Managed-to-unmanaged interop functions.

	public static GuidMarshal Iid() => (GuidMarshal)IObjectExtCollection.Iid();
	public static uint AddReference(IntPtr i) => (((GCHandle)(i)).Target as IObjectExtCollection).AddReference();
	public static uint ReleaseReference(IntPtr i) => (((GCHandle)(i)).Target as IObjectExtCollection).ReleaseReference();
	/// <summary>
	/// Requires the handle's target to implement IObjectExtCollection; otherwise the as cast gives
	/// null and the call throws.
	/// </summary>
	public static ObjectExtCollectionEnumeratorMarshal CreateEnumerator(IntPtr i, out Errc ec) => (((GCHandle)(i)).Target as IObjectExtCollection).CreateEnumerator(out ec);
	/// <summary>
	/// obj arrives already converted by ObjectExtMarshaler, as set on the obj parameter of
	/// AddObjectExtDelegate.
	/// </summary>
	public static void AddObjectExt(IntPtr i, ObjectExtMarshal obj, out Errc ec) => (((GCHandle)(i)).Target as IObjectExtCollection).AddObjectExt(obj, out ec);

	/// Function structures.

	public static ObjectExtCollectionVTable interopTable = new ObjectExtCollectionVTable() {
		baseVTable = new BaseVTable() {
			Iid            = Marshal.GetFunctionPointerForDelegate(_iid),
			AddReference   = Marshal.GetFunctionPointerForDelegate(_addReference),
			ReleaseReference = Marshal.GetFunctionPointerForDelegate(_releaseReference),
		},
		CreateEnumerator   = Marshal.GetFunctionPointerForDelegate(_createEnumerator),
		AddObjectExt       = Marshal.GetFunctionPointerForDelegate(_addObjectExt),
	};

	/// <summary>
	/// Pins the table permanently; the GCHandle is discarded, so it is never freed and the address
	/// never moves.
	/// </summary>
	private static IntPtr MakeTablePtr() => GCHandle.Alloc(interopTable, GCHandleType.Pinned).AddrOfPinnedObject();

	/// <summary>
	/// The first access to this class runs all its static initializers, so this address is ready as
	/// soon as the class is touched.
	/// </summary>
	public static IntPtr interopTablePtr = MakeTablePtr();

	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	[return:MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="Drasazo.ObjectExtCollectionEnumeratorMarshaler")]
	public delegate ObjectExtCollectionEnumeratorMarshal CreateEnumeratorDelegate(IntPtr interop, out Errc ec);

	/// <summary>
	/// The MarshalAs on obj applies to the incoming argument, converting the native value with
	/// ObjectExtMarshaler before AddObjectExt runs.
	/// </summary>
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate void AddObjectExtDelegate(IntPtr interop, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="Drasazo.ObjectExtMarshaler")] ObjectExtMarshal obj, out Errc ec);
}

/// Marshaling for table of functions and types associated with an core ObjectExtCollectionEnumerator object.
/// See: IObjectExtCollectionEnumerator.cs.
public static class ObjectExtCollectionEnumeratorMethodsTable {
	/// IMPLEMENTATIONS:

	public static BaseMethods.IidDelegate                _iid = new BaseMethods.IidDelegate(Iid);
	public static BaseMethods.ReferenceDelegate          _addReference = new BaseMethods.ReferenceDelegate(AddReference);
	public static BaseMethods.ReferenceDelegate          _releaseReference = new BaseMethods.ReferenceDelegate(ReleaseReference);
	public static FirstDelegate                          _first = new FirstDelegate(First);
	public static NextDelegate                           _next = new NextDelegate(Next);
	public static EofDelegate                            _eof = new EofDelegate(Eof);
	/// <summary>
	/// Current's delegate sits beside First, Next and Eof, and each of the four fills its own
	/// enumerator slot in interopTable.
	/// </summary>
	public static CurrentDelegate                        _current = new CurrentDelegate(Current);

	/// Managed-to-unmanaged interop functions.

	public static GuidMarshal Iid() => (GuidMarshal)IObjectExtCollectionEnumerator.Iid();
	public static uint AddReference(IntPtr i) => (((GCHandle)(i)).Target as IObjectExtCollectionEnumerator).AddReference();
	public static uint ReleaseReference(IntPtr i) => (((GCHandle)(i)).Target as IObjectExtCollectionEnumerator).ReleaseReference();
	public static void First(IntPtr i, out Errc ec) => (((GCHandle)(i)).Target as IObjectExtCollectionEnumerator).First(out ec);
	public static void Next(IntPtr i, out Errc ec) => (((GCHandle)(i)).Target as IObjectExtCollectionEnumerator).Next(out ec);
	/// <summary>
	/// Eof's bool is returned as one byte through the I1 return marshaling on EofDelegate.
	/// </summary>
	public static bool Eof(IntPtr i, out Errc ec) => (((GCHandle)(i)).Target as IObjectExtCollectionEnumerator).Eof(out ec);
	/// <summary>
	/// Uses the same ObjectExtMarshal type as AddObjectExt, but here the value flows out to native
	/// code through ObjectExtMarshaler.
	/// </summary>
	public static ObjectExtMarshal Current(IntPtr i, out Errc ec) => (((GCHandle)(i)).Target as IObjectExtCollectionEnumerator).Current(out ec);

	/// Function structures.

	public static ObjectExtCollectionEnumeratorVTable interopTable = new ObjectExtCollectionEnumeratorVTable() {
		baseVTable = new BaseVTable() {
			Iid            = Marshal.GetFunctionPointerForDelegate(_iid),
			AddReference   = Marshal.GetFunctionPointerForDelegate(_addReference),
			ReleaseReference = Marshal.GetFunctionPointerForDelegate(_releaseReference),
		},
		First              = Marshal.GetFunctionPointerForDelegate(_first),
		Next               = Marshal.GetFunctionPointerForDelegate(_next),
		Eof                = Marshal.GetFunctionPointerForDelegate(_eof),
		Current            = Marshal.GetFunctionPointerForDelegate(_current),
	};

	private static IntPtr MakeTablePtr() => GCHandle.Alloc(interopTable, GCHandleType.Pinned).AddrOfPinnedObject();

	public static IntPtr interopTablePtr = MakeTablePtr();

	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate void FirstDelegate(IntPtr interop, out Errc ec);

	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate void NextDelegate(IntPtr interop, out Errc ec);

	/// <summary>
	/// Without I1 the bool would be marshaled as a four-byte value, which a one-byte native bool
	/// would misread.
	/// </summary>
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	[return:MarshalAs(UnmanagedType.I1)]
	public delegate bool EofDelegate(IntPtr interop, out Errc ec);

	/// <summary>
	/// Uses the same marshaler name as the parameter of AddObjectExtDelegate, applied here to the
	/// return value.
	/// </summary>
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	[return:MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="Drasazo.ObjectExtMarshaler")]
	public delegate ObjectExtMarshal CurrentDelegate(IntPtr interop, out Errc ec);
}

/*
 * Builds the native function tables for ObjectCollection and its enumerator, with one pattern per
 * interface. Static delegates wrap static forwarding methods, their function pointers fill a
 * vtable struct, and the struct is pinned once so native code can hold its address. Every
 * forwarding method except Iid takes the object's GCHandle as an IntPtr and hands back errors
 * through an out Errc. Field order matters because static initializers run in the order they are
 * written.
 */
using System;
using System.Runtime.InteropServices;
using Drasazo;

namespace Drasazo.Interop;

/// Marshaling for table of functions and types associated with an core ObjectCollection object.
/// See: IObjectCollection.cs.
public static class ObjectCollectionMethodsTable {
	/// IMPLEMENTATIONS:

	public static BaseMethods.IidDelegate                _iid = new BaseMethods.IidDelegate(Iid);
	public static BaseMethods.ReferenceDelegate          _addReference = new BaseMethods.ReferenceDelegate(AddReference);
	public static BaseMethods.ReferenceDelegate          _releaseReference = new BaseMethods.ReferenceDelegate(ReleaseReference);
	/// <summary>
	/// Held in a static field for the life of the process, so its function pointer in interopTable
	/// never refers to a collected delegate.
	/// </summary>
	public static CreateEnumeratorDelegate               _createEnumerator = new CreateEnumeratorDelegate(CreateEnumerator);

	/// Managed-to-unmanaged interop functions.

	public static GuidMarshal Iid() => (GuidMarshal)IObjectCollection.Iid();
	public static uint AddReference(IntPtr i) => (((GCHandle)(i)).Target as IObjectCollection).AddReference();
	public static uint ReleaseReference(IntPtr i) => (((GCHandle)(i)).Target as IObjectCollection).ReleaseReference();
	/// <summary>
	/// The enumerator goes back to native code through the ObjectCollectionEnumeratorMarshaler
	/// named on CreateEnumeratorDelegate, not through default marshaling.
	/// </summary>
	public static ObjectCollectionEnumeratorMarshal CreateEnumerator(IntPtr i, out Errc ec) => (((GCHandle)(i)).Target as IObjectCollection).CreateEnumerator(out ec);

	/// Function structures.

	public static ObjectCollectionVTable interopTable = new ObjectCollectionVTable() {
		baseVTable = new BaseVTable() {
			Iid            = Marshal.GetFunctionPointerForDelegate(_iid),
			AddReference   = Marshal.GetFunctionPointerForDelegate(_addReference),
			ReleaseReference = Marshal.GetFunctionPointerForDelegate(_releaseReference),
		},
		CreateEnumerator   = Marshal.GetFunctionPointerForDelegate(_createEnumerator),
	};

	/// <summary>
	/// Allocates a pinned handle that is never stored or freed, so the table's address stays fixed
	/// and valid for the rest of the process.
	/// </summary>
	private static IntPtr MakeTablePtr() => GCHandle.Alloc(interopTable, GCHandleType.Pinned).AddrOfPinnedObject();

	/// <summary>
	/// Must stay below interopTable; if it were moved above, it would run before interopTable is
	/// assigned and would not pin the filled table.
	/// </summary>
	public static IntPtr interopTablePtr = MakeTablePtr();

	/// <summary>
	/// The custom marshaler is looked up by the type name in MarshalType at run time, so renaming
	/// that type breaks this entry without a compile error.
	/// </summary>
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	[return:MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="Drasazo.ObjectCollectionEnumeratorMarshaler")]
	public delegate ObjectCollectionEnumeratorMarshal CreateEnumeratorDelegate(IntPtr interop, out Errc ec);
}

/// Marshaling for table of functions and types associated with an core ObjectCollectionEnumerator object.
/// See: IObjectCollectionEnumerator.cs.
public static class ObjectCollectionEnumeratorMethodsTable {
	/// IMPLEMENTATIONS:

	public static BaseMethods.IidDelegate                _iid = new BaseMethods.IidDelegate(Iid);
	public static BaseMethods.ReferenceDelegate          _addReference = new BaseMethods.ReferenceDelegate(AddReference);
	public static BaseMethods.ReferenceDelegate          _releaseReference = new BaseMethods.ReferenceDelegate(ReleaseReference);
	public static FirstDelegate                          _first = new FirstDelegate(First);
	public static NextDelegate                           _next = new NextDelegate(Next);
	public static EofDelegate                            _eof = new EofDelegate(Eof);
	/// <summary>
	/// First, Next, Eof and Current go through delegate fields like the base entries, and each must
	/// outlive every native use of its pointer.
	/// </summary>
	public static CurrentDelegate                        _current = new CurrentDelegate(Current);

	/// Managed-to-unmanaged interop functions.

	public static GuidMarshal Iid() => (GuidMarshal)IObjectCollectionEnumerator.Iid();
	/// <summary>
	/// Unlike Iid, which answers for the interface as a whole, this and each later method reads its
	/// target object from the handle it is given.
	/// </summary>
	public static uint AddReference(IntPtr i) => (((GCHandle)(i)).Target as IObjectCollectionEnumerator).AddReference();
	public static uint ReleaseReference(IntPtr i) => (((GCHandle)(i)).Target as IObjectCollectionEnumerator).ReleaseReference();
	public static void First(IntPtr i, out Errc ec) => (((GCHandle)(i)).Target as IObjectCollectionEnumerator).First(out ec);
	public static void Next(IntPtr i, out Errc ec) => (((GCHandle)(i)).Target as IObjectCollectionEnumerator).Next(out ec);
	/// <summary>
	/// Returns a bool, which EofDelegate marshals as a single byte.
	/// </summary>
	public static bool Eof(IntPtr i, out Errc ec) => (((GCHandle)(i)).Target as IObjectCollectionEnumerator).Eof(out ec);
	/// <summary>
	/// Errors are reported through ec, and the returned CoreObjectMarshal reaches native code
	/// through CoreObjectMarshaler.
	/// </summary>
	public static CoreObjectMarshal Current(IntPtr i, out Errc ec) => (((GCHandle)(i)).Target as IObjectCollectionEnumerator).Current(out ec);

	/// Function structures.

	public static ObjectCollectionEnumeratorVTable interopTable = new ObjectCollectionEnumeratorVTable() {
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
	/// UnmanagedType.I1 makes the bool one byte, matching a one-byte native bool rather than the
	/// four-byte default.
	/// </summary>
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	[return:MarshalAs(UnmanagedType.I1)]
	public delegate bool EofDelegate(IntPtr interop, out Errc ec);

	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	[return:MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="Drasazo.CoreObjectMarshaler")]
	public delegate CoreObjectMarshal CurrentDelegate(IntPtr interop, out Errc ec);
}

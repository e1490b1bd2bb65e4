/*
 * Lets native code enumerate import parameters held by a managed enumerator. Native callers get
 * interopTablePtr, a pinned copy of the function pointers, and call First, Next, Eof and Current
 * with a GCHandle as nint. Each forwarder casts the handle's target to
 * IImportParamsCollectionEnumerator and delegates to it, so the enumeration position lives in that
 * object. Current's result goes through the Components custom marshaler for ImportParamsMarshal.
 */
using Drasazo;
using Drasazo.Interop;
using System.Runtime.InteropServices;

namespace Components.Interop;

public unsafe static class ImportParamsCollectionEnumeratorMethodsTable {

	public static BaseMethods.IidDelegate _iid = Iid;
	public static BaseMethods.ReferenceDelegate _addReference = AddReference;
	public static BaseMethods.ReferenceDelegate _releaseReference = ReleaseReference;
	public static FirstDelegate _first = First;
	public static NextDelegate _next = Next;
	public static EofDelegate _eof = Eof;
	public static CurrentDelegate _current = Current;

	/// <summary>
	/// Built from the delegate fields above, which must be assigned first.
	/// </summary>
	public static ImportParamsCollectionEnumeratorVTable interopTable = new() {
		baseVTable = new() {
			Iid = Marshal.GetFunctionPointerForDelegate(_iid),
			AddReference = Marshal.GetFunctionPointerForDelegate(_addReference),
			ReleaseReference =
		Marshal.GetFunctionPointerForDelegate(_releaseReference)
		},
		First = Marshal.GetFunctionPointerForDelegate(_first),
		Next = Marshal.GetFunctionPointerForDelegate(_next),
		Eof = Marshal.GetFunctionPointerForDelegate(_eof),
		Current = Marshal.GetFunctionPointerForDelegate(_current),
	};

	public static GuidMarshal Iid()
		=> (GuidMarshal)IImportParamsCollectionEnumerator.Iid();

	public static uint AddReference(nint i)
		=> ((IImportParamsCollectionEnumerator)GCHandle.FromIntPtr(i).Target).AddReference();

	public static uint ReleaseReference(nint i)
		=> ((IImportParamsCollectionEnumerator)GCHandle.FromIntPtr(i).Target).ReleaseReference();

	/// <summary>
	/// Access to data.
	/// </summary>
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate void FirstDelegate(
	nint interop, out Errc ec);

	/// <summary>
	/// Access next data.
	/// </summary>
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate void NextDelegate(
	nint interop, out Errc ec);

	/// <summary>
	/// End of enumeration.
	/// </summary>
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.I1)]
	public delegate bool EofDelegate(
	nint interop, out Errc ec);

	/// <summary>
	/// Access to data.
	/// </summary>
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Components.ImportParamsMarshaler")]
	public delegate ImportParamsMarshal CurrentDelegate(
	nint interop, out Errc ec);

	/// <summary>
	/// First and Next return only an error code, so the native side sees a change of position only
	/// through later Eof and Current calls.
	/// </summary>
	public static void First(nint i, out Errc ec)
		=> ((IImportParamsCollectionEnumerator)GCHandle.FromIntPtr(i).Target).First(out ec);
	public static void Next(nint i, out Errc ec)
		=> ((IImportParamsCollectionEnumerator)GCHandle.FromIntPtr(i).Target).Next(out ec);
	/// <summary>
	/// EofDelegate marshals this bool as a single byte (I1) rather than the default four-byte BOOL,
	/// so the native caller must read it as one byte.
	/// </summary>
	public static bool Eof(nint i, out Errc ec)
		=> ((IImportParamsCollectionEnumerator)GCHandle.FromIntPtr(i).Target).Eof(out ec);
	public static ImportParamsMarshal Current(nint i, out Errc ec)
		=> ((IImportParamsCollectionEnumerator)GCHandle.FromIntPtr(i).Target).Current(out ec);

	/// <summary>
	/// Pins a boxed copy of interopTable; because the handle isn't kept, the copy stays pinned for
	/// the process.
	/// </summary>
	private static nint MakeTablePtr()
		=> GCHandle.Alloc(interopTable, GCHandleType.Pinned).AddrOfPinnedObject();

	/// <summary>
	/// Declared after interopTable so that the pinned copy holds the filled slots.
	/// </summary>
	public static nint interopTablePtr = MakeTablePtr();
}

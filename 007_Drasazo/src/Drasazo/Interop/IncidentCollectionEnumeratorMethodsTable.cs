/*
 * Exposes managed enumerator objects to native code through a table of Cdecl function pointers. A
 * native caller passes a GCHandle to an IIncidentCollectionEnumerator as an IntPtr and calls
 * through the pinned table at interopTablePtr. Each entry resolves the handle, forwards to the
 * interface method of the same name and returns its Errc through the out parameter. The wrappers
 * keep no state, so the enumeration position lives in the target object.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using MessagePack;

namespace Drasazo.Interop;

public static class IncidentCollectionEnumeratorMethodsTable {
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate void FirstDelegate(IntPtr interop, out Errc ec);
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate void NextDelegate(IntPtr interop, out Errc ec);
	/// <summary>
	/// The return is marshaled as a one-byte bool instead of the default four-byte Win32 BOOL, so
	/// native code reads the result from a single byte.
	/// </summary>
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.I1)]
	public delegate bool EofDelegate(IntPtr interop, out Errc ec);
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.IncidentMarshaler")]
	public delegate IncidentMarshal CurrentDelegate(IntPtr interop, out Errc ec);
	/// <summary>
	/// These delegates are kept in static fields because a pointer from
	/// GetFunctionPointerForDelegate is valid only while its delegate is alive.
	/// </summary>
	public static BaseMethods.IidDelegate _iid = new BaseMethods.IidDelegate(Iid);
	public static BaseMethods.ReferenceDelegate _addReference = new BaseMethods.ReferenceDelegate(AddReference);
	public static BaseMethods.ReferenceDelegate _releaseReference = new BaseMethods.ReferenceDelegate(ReleaseReference);
	public static FirstDelegate _first = new FirstDelegate(First);
	public static NextDelegate _next = new NextDelegate(Next);
	public static EofDelegate _eof = new EofDelegate(Eof);
	public static CurrentDelegate _current = new CurrentDelegate(Current);

	public static GuidMarshal Iid() {
		return (GuidMarshal)IIncidentCollectionEnumerator.Iid();
	}

	public static uint AddReference(IntPtr i) {
		return (((GCHandle)i).Target as IIncidentCollectionEnumerator).AddReference();
	}

	public static uint ReleaseReference(IntPtr i) {
		return (((GCHandle)i).Target as IIncidentCollectionEnumerator).ReleaseReference();
	}

	public static void First(IntPtr i, out Errc ec) {
		(((GCHandle)i).Target as IIncidentCollectionEnumerator).First(out ec);
	}

	public static void Next(IntPtr i, out Errc ec) {
		(((GCHandle)i).Target as IIncidentCollectionEnumerator).Next(out ec);
	}

	public static bool Eof(IntPtr i, out Errc ec) {
		return (((GCHandle)i).Target as IIncidentCollectionEnumerator).Eof(out ec);
	}

	public static IncidentMarshal Current(IntPtr i, out Errc ec) {
		return (((GCHandle)i).Target as IIncidentCollectionEnumerator).Current(out ec);
	}

#pragma warning disable CS0169
	/// <summary>
	/// Static initializers run in textual order, so this table must stay below the delegate fields
	/// it reads. If it were moved above them, GetFunctionPointerForDelegate would get null and type
	/// initialization would fail.
	/// </summary>
	public static IncidentCollectionEnumeratorVTable interopTable = new IncidentCollectionEnumeratorVTable {
		baseVTable = {
			Iid = Marshal.GetFunctionPointerForDelegate(_iid),
			AddReference = Marshal.GetFunctionPointerForDelegate(_addReference),
			ReleaseReference = Marshal.GetFunctionPointerForDelegate(_releaseReference)
		},
		First = Marshal.GetFunctionPointerForDelegate(_first),
		Next = Marshal.GetFunctionPointerForDelegate(_next),
		Eof = Marshal.GetFunctionPointerForDelegate(_eof),
		Current = Marshal.GetFunctionPointerForDelegate(_current)
	};
	public static IntPtr interopTablePtr = MakeTablePtr();
	static IntPtr MakeTablePtr() {
		return GCHandle.Alloc(interopTable, GCHandleType.Pinned).AddrOfPinnedObject();
	}
}

/*
 * Serves an IStringCollectionEnumerator to native code through cdecl function pointers collected
 * in a pinned table. A call arrives with the object's handle pointer, the matching static method
 * looks up the handle target, and the enumerator's result and Errc are returned as they are. The
 * table, its delegates and its pinned address are all static, so there is one table for the type.
 * Only the handle pointer passed in distinguishes one enumerator object from another.
 */
using MessagePack;
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace Drasazo.Interop
{
	public static class StringCollectionEnumeratorMethodsTable
	{
		static public GuidMarshal Iid()
		{
			return IStringCollectionEnumerator.Iid();
		}

		static public uint AddReference(nint i)
		{
			// A zero pointer makes GCHandle.FromIntPtr throw InvalidOperationException before the
			// object is reached.
			return (GCHandle.FromIntPtr(i).Target as IStringCollectionEnumerator).AddReference();
		}

		static public uint ReleaseReference(nint i)
		{
			return (GCHandle.FromIntPtr(i).Target as IStringCollectionEnumerator).ReleaseReference();
		}

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void FirstDelegate(
			nint interop,
			out Errc ec
		);

		static public void First(
			nint i,
			out Errc ec
		)
		{
			(GCHandle.FromIntPtr(i).Target as IStringCollectionEnumerator)
			.First(
				out ec
			);
		}

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void NextDelegate(
			nint interop,
			out Errc ec
		);

		static public void Next(
			nint i,
			out Errc ec
		)
		{
			(GCHandle.FromIntPtr(i).Target as IStringCollectionEnumerator)
			.Next(
				out ec
			);
		}

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.I1)]
		public delegate bool EofDelegate(
			nint interop,
			out Errc ec
		);

		/// <summary>
		/// Eof's bool crosses as one byte because of the I1 attribute on EofDelegate, so native
		/// code reads a 1-byte value.
		/// </summary>
		static public bool Eof(
			nint i,
			out Errc ec
		)
		{
			return (GCHandle.FromIntPtr(i).Target as IStringCollectionEnumerator)
			.Eof(
				out ec
			);
		}

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.StringMarshaler")]
		public delegate StringMarshal CurrentDelegate(
			nint interop,
			out Errc ec
		);

		static public StringMarshal Current(
			nint i,
			out Errc ec
		)
		{
			return (GCHandle.FromIntPtr(i).Target as IStringCollectionEnumerator)
			.Current(
				out ec
			);
		}

		static public BaseMethods.IidDelegate _iid = new BaseMethods.IidDelegate(Iid);
		static public BaseMethods.ReferenceDelegate _addReference = new BaseMethods.ReferenceDelegate(AddReference);
		static public BaseMethods.ReferenceDelegate _releaseReference = new BaseMethods.ReferenceDelegate(ReleaseReference);
		static public FirstDelegate _first = new FirstDelegate(First);
		static public NextDelegate _next = new NextDelegate(Next);
		static public EofDelegate _eof = new EofDelegate(Eof);
		static public CurrentDelegate _current = new CurrentDelegate(Current);
		/// <summary>
		/// Each entry holds the pointer obtained from the delegate field of the same role. Native
		/// code calls through these pointers, which reach the static methods above by way of those
		/// delegates.
		/// </summary>
		static public StringCollectionEnumeratorVTable interopTable = new()
		{
			baseVTable = new BaseVTable()
			{
				Iid = Marshal.GetFunctionPointerForDelegate<BaseMethods.IidDelegate>(_iid),
				AddReference = Marshal.GetFunctionPointerForDelegate<BaseMethods.ReferenceDelegate>(_addReference),
				ReleaseReference = Marshal.GetFunctionPointerForDelegate<BaseMethods.ReferenceDelegate>(_releaseReference),
			},
			First = Marshal.GetFunctionPointerForDelegate<FirstDelegate>(_first),
			Next = Marshal.GetFunctionPointerForDelegate<NextDelegate>(_next),
			Eof = Marshal.GetFunctionPointerForDelegate<EofDelegate>(_eof),
			Current = Marshal.GetFunctionPointerForDelegate<CurrentDelegate>(_current),
		};

		static public nint interopTablePtr = MakeTablePtr();

		private static nint MakeTablePtr()
		{
			// The handle target is the table's field value. AddrOfPinnedObject returns the address
			// of its pinned data, which interopTablePtr publishes.
			var gch = GCHandle.Alloc(interopTable, GCHandleType.Pinned);
			return gch.AddrOfPinnedObject();
		}
	}
}

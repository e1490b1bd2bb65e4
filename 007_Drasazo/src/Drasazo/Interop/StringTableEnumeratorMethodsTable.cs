/*
 * Wraps a managed IStringTableEnumerator as native-callable function pointers in a pinned static
 * table. Every entry recovers the enumerator from the GCHandle pointer it receives and forwards
 * the call together with its out error code. Its Current entry returns a StringCollectionMarshal,
 * so each position yields a whole string collection rather than a single string. The initializers
 * at the end must run in their written order: delegates first, then the table built from them,
 * then the pinned pointer.
 */
using MessagePack;
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace Drasazo.Interop
{
	public static class StringTableEnumeratorMethodsTable
	{
		static public GuidMarshal Iid()
		{
			return IStringTableEnumerator.Iid();
		}

		static public uint AddReference(nint i)
		{
			return (GCHandle.FromIntPtr(i).Target as IStringTableEnumerator).AddReference();
		}

		/// <summary>
		/// This wrapper only forwards the release; it never frees the GCHandle itself.
		/// </summary>
		static public uint ReleaseReference(nint i)
		{
			return (GCHandle.FromIntPtr(i).Target as IStringTableEnumerator).ReleaseReference();
		}

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void FirstDelegate(
			nint interop,
			out Errc ec
		);

		/// <summary>
		/// Like every entry, this ignores no result: ec is copied back from the enumerator's own
		/// out parameter.
		/// </summary>
		static public void First(
			nint i,
			out Errc ec
		)
		{
			(GCHandle.FromIntPtr(i).Target as IStringTableEnumerator)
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
			(GCHandle.FromIntPtr(i).Target as IStringTableEnumerator)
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

		static public bool Eof(
			nint i,
			out Errc ec
		)
		{
			return (GCHandle.FromIntPtr(i).Target as IStringTableEnumerator)
			.Eof(
				out ec
			);
		}

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.StringCollectionMarshaler")]
		public delegate StringCollectionMarshal CurrentDelegate(
			nint interop,
			out Errc ec
		);

		static public StringCollectionMarshal Current(
			nint i,
			out Errc ec
		)
		{
			return (GCHandle.FromIntPtr(i).Target as IStringTableEnumerator)
			.Current(
				out ec
			);
		}

		/// <summary>
		/// Keeping the delegates in static fields prevents their collection, which would leave the
		/// table's function pointers dangling.
		/// </summary>
		static public BaseMethods.IidDelegate _iid = new BaseMethods.IidDelegate(Iid);
		static public BaseMethods.ReferenceDelegate _addReference = new BaseMethods.ReferenceDelegate(AddReference);
		static public BaseMethods.ReferenceDelegate _releaseReference = new BaseMethods.ReferenceDelegate(ReleaseReference);
		static public FirstDelegate _first = new FirstDelegate(First);
		static public NextDelegate _next = new NextDelegate(Next);
		static public EofDelegate _eof = new EofDelegate(Eof);
		static public CurrentDelegate _current = new CurrentDelegate(Current);
		static public StringTableEnumeratorVTable interopTable = new()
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

		/// <summary>
		/// Computed once during type initialization; every later read returns the same pinned
		/// address.
		/// </summary>
		static public nint interopTablePtr = MakeTablePtr();

		private static nint MakeTablePtr()
		{
			var gch = GCHandle.Alloc(interopTable, GCHandleType.Pinned);
			return gch.AddrOfPinnedObject();
		}
	}
}

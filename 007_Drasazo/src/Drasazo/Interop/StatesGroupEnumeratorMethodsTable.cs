/*
 * Lets native code call a managed IStatesGroupEnumerator through a table of cdecl function
 * pointers. Each static method takes the nint made from a GCHandle, recovers the handle's target,
 * casts it to the interface and forwards the call, passing the out error code back unchanged.
 * Delegates to these methods are kept in static fields and turned into function pointers. Those
 * pointers are packed into interopTable, which is pinned so that interopTablePtr can be handed
 * out. Static initializers run in textual order, so the delegates must stay above the table and
 * the table above the pointer.
 */
using MessagePack;
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace Drasazo.Interop
{
	public static class StatesGroupEnumeratorMethodsTable
	{
		static public GuidMarshal Iid()
		{
			return IStatesGroupEnumerator.Iid();
		}

		static public uint AddReference(nint i)
		{
			// The nint must come from GCHandle.ToIntPtr. If its target is not an
			// IStatesGroupEnumerator, the as cast yields null and the call throws
			// NullReferenceException.
			return (GCHandle.FromIntPtr(i).Target as IStatesGroupEnumerator).AddReference();
		}

		static public uint ReleaseReference(nint i)
		{
			return (GCHandle.FromIntPtr(i).Target as IStatesGroupEnumerator).ReleaseReference();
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
			(GCHandle.FromIntPtr(i).Target as IStatesGroupEnumerator)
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
			(GCHandle.FromIntPtr(i).Target as IStatesGroupEnumerator)
			.Next(
				out ec
			);
		}

		/// <summary>
		/// I1 marshals the bool as a single byte, 0 or 1, instead of the default four-byte BOOL.
		/// </summary>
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
			return (GCHandle.FromIntPtr(i).Target as IStatesGroupEnumerator)
			.Eof(
				out ec
			);
		}

		/// <summary>
		/// The returned StateInfoMarshal is converted by the custom marshaler class named in
		/// MarshalType, which is resolved from that string at run time.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.StateInfoMarshaler")]
		public delegate StateInfoMarshal CurrentDelegate(
			nint interop,
			out Errc ec
		);

		static public StateInfoMarshal Current(
			nint i,
			out Errc ec
		)
		{
			return (GCHandle.FromIntPtr(i).Target as IStatesGroupEnumerator)
			.Current(
				out ec
			);
		}

		/// <summary>
		/// These delegates are held in static fields so they stay reachable. A pointer from
		/// GetFunctionPointerForDelegate is only valid while its delegate has not been collected.
		/// </summary>
		static public BaseMethods.IidDelegate _iid = new BaseMethods.IidDelegate(Iid);
		static public BaseMethods.ReferenceDelegate _addReference = new BaseMethods.ReferenceDelegate(AddReference);
		static public BaseMethods.ReferenceDelegate _releaseReference = new BaseMethods.ReferenceDelegate(ReleaseReference);
		static public FirstDelegate _first = new FirstDelegate(First);
		static public NextDelegate _next = new NextDelegate(Next);
		static public EofDelegate _eof = new EofDelegate(Eof);
		static public CurrentDelegate _current = new CurrentDelegate(Current);
		static public StatesGroupEnumeratorVTable interopTable = new()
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
			// The handle is neither stored nor freed, so the table stays pinned and the returned
			// address stays valid for the life of the process.
			var gch = GCHandle.Alloc(interopTable, GCHandleType.Pinned);
			return gch.AddrOfPinnedObject();
		}
	}
}

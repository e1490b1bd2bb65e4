/*
 * Exposes a managed IStatesGroupsEnumerator to native callers as a pinned table of function
 * pointers. Every entry forwards to the object recovered from the GCHandle pointer given as its
 * first argument, and reports status through the out Errc parameter. The wrapper keeps no state
 * and imposes no call order of its own. First, Next, Eof and Current each make exactly one
 * forwarding call, so any sequencing rule is kept by the enumerator object.
 */
using MessagePack;
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace Drasazo.Interop
{
	public static class StatesGroupsEnumeratorMethodsTable
	{
		static public GuidMarshal Iid()
		{
			return IStatesGroupsEnumerator.Iid();
		}

		/// <summary>
		/// Reference counting is left entirely to the object; the uint returned is whatever count
		/// it reports.
		/// </summary>
		static public uint AddReference(nint i)
		{
			return (GCHandle.FromIntPtr(i).Target as IStatesGroupsEnumerator).AddReference();
		}

		static public uint ReleaseReference(nint i)
		{
			return (GCHandle.FromIntPtr(i).Target as IStatesGroupsEnumerator).ReleaseReference();
		}

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void FirstDelegate(
			nint interop,
			out Errc ec
		);

		/// <summary>
		/// Although the method returns nothing, the native caller still reads ec, which the
		/// enumerator must assign because it is an out parameter.
		/// </summary>
		static public void First(
			nint i,
			out Errc ec
		)
		{
			(GCHandle.FromIntPtr(i).Target as IStatesGroupsEnumerator)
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
			(GCHandle.FromIntPtr(i).Target as IStatesGroupsEnumerator)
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
			return (GCHandle.FromIntPtr(i).Target as IStatesGroupsEnumerator)
			.Eof(
				out ec
			);
		}

		/// <summary>
		/// The MarshalAs attribute on the delegate type, not on the method, decides how the
		/// returned StatesGroupMarshal is converted for the native caller.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.StatesGroupMarshaler")]
		public delegate StatesGroupMarshal CurrentDelegate(
			nint interop,
			out Errc ec
		);

		static public StatesGroupMarshal Current(
			nint i,
			out Errc ec
		)
		{
			return (GCHandle.FromIntPtr(i).Target as IStatesGroupsEnumerator)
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
		/// Field order matters here. The delegate fields above are initialized first, so each
		/// GetFunctionPointerForDelegate call sees a non-null delegate. Moving this table above
		/// them would pass null and fail during type initialization.
		/// </summary>
		static public StatesGroupsEnumeratorVTable interopTable = new()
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

		/// <summary>
		/// Called only from the interopTablePtr initializer, so the table is pinned a single time.
		/// </summary>
		private static nint MakeTablePtr()
		{
			var gch = GCHandle.Alloc(interopTable, GCHandleType.Pinned);
			return gch.AddrOfPinnedObject();
		}
	}
}

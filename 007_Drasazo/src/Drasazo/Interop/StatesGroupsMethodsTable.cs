/*
 * Builds the native-callable function table for a managed IStatesGroups object. Native code passes
 * the GCHandle-derived nint as the first argument of every entry, and the wrapper resolves it to
 * the object and forwards the call. Besides creating an enumerator, the entries read per-item
 * values selected by an int num and a maximum count. The three base entries are grouped in
 * baseVTable, which has the same shape in every table in this namespace. The delegate, table and
 * pointer fields must keep their textual order because static initializers run top to bottom.
 */
using MessagePack;
using System;
using System.Runtime.InteropServices;

namespace Drasazo.Interop
{
	public static class StatesGroupsMethodsTable
	{
		/// <summary>
		/// Takes no instance pointer, because the identifier comes from the interface through a
		/// static call rather than from any object.
		/// </summary>
		static public GuidMarshal Iid()
		{
			return IStatesGroups.Iid();
		}

		static public uint AddReference(nint i)
		{
			return (GCHandle.FromIntPtr(i).Target as IStatesGroups).AddReference();
		}

		static public uint ReleaseReference(nint i)
		{
			return (GCHandle.FromIntPtr(i).Target as IStatesGroups).ReleaseReference();
		}

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.StatesGroupsEnumeratorMarshaler")]
		public delegate StatesGroupsEnumeratorMarshal CreateEnumeratorDelegate(
			nint interop,
			out Errc ec
		);

		static public StatesGroupsEnumeratorMarshal CreateEnumerator(
			nint i,
			out Errc ec
		)
		{
			return (GCHandle.FromIntPtr(i).Target as IStatesGroups)
			.CreateEnumerator(
				out ec
			);
		}

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.StringMarshaler")]
		public delegate StringMarshal GetTypeIDelegate(
			nint interop,
			out Errc ec
		);

		static public StringMarshal GetTypeI(
			nint i,
			out Errc ec
		)
		{
			return (GCHandle.FromIntPtr(i).Target as IStatesGroups)
			.GetTypeI(
				out ec
			);
		}

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate int GetPriorityDelegate(
			nint interop,
			int num,
			out Errc ec
		);

		/// <summary>
		/// num is passed through unchanged with no range check in this wrapper. What an
		/// out-of-range num returns, and the ec set for it, is decided by the IStatesGroups
		/// implementation.
		/// </summary>
		static public int GetPriority(
			nint i,
			int num,
			out Errc ec
		)
		{
			return (GCHandle.FromIntPtr(i).Target as IStatesGroups)
			.GetPriority(
				num,
				out ec
			);
		}

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.StringMarshaler")]
		public delegate StringMarshal GetNameDelegate(
			nint interop,
			int num,
			out Errc ec
		);

		static public StringMarshal GetName(
			nint i,
			int num,
			out Errc ec
		)
		{
			return (GCHandle.FromIntPtr(i).Target as IStatesGroups)
			.GetName(
				num,
				out ec
			);
		}

		/// <summary>
		/// The count is declared uint, so native code receives an unsigned 32-bit value.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate uint GetMaxCountDelegate(
			nint interop,
			out Errc ec
		);

		static public uint GetMaxCount(
			nint i,
			out Errc ec
		)
		{
			return (GCHandle.FromIntPtr(i).Target as IStatesGroups)
			.GetMaxCount(
				out ec
			);
		}

		static public BaseMethods.IidDelegate _iid = new BaseMethods.IidDelegate(Iid);
		static public BaseMethods.ReferenceDelegate _addReference = new BaseMethods.ReferenceDelegate(AddReference);
		static public BaseMethods.ReferenceDelegate _releaseReference = new BaseMethods.ReferenceDelegate(ReleaseReference);
		static public CreateEnumeratorDelegate _createEnumerator = new CreateEnumeratorDelegate(CreateEnumerator);
		/// <summary>
		/// The field is named _getType but wraps GetTypeI; the GetTypeI table entry is filled from
		/// it.
		/// </summary>
		static public GetTypeIDelegate _getType = new GetTypeIDelegate(GetTypeI);
		static public GetPriorityDelegate _getPriority = new GetPriorityDelegate(GetPriority);
		static public GetNameDelegate _getName = new GetNameDelegate(GetName);
		static public GetMaxCountDelegate _getMaxCount = new GetMaxCountDelegate(GetMaxCount);
		static public StatesGroupsVTable interopTable = new()
		{
			baseVTable = new BaseVTable()
			{
				Iid = Marshal.GetFunctionPointerForDelegate<BaseMethods.IidDelegate>(_iid),
				AddReference = Marshal.GetFunctionPointerForDelegate<BaseMethods.ReferenceDelegate>(_addReference),
				ReleaseReference = Marshal.GetFunctionPointerForDelegate<BaseMethods.ReferenceDelegate>(_releaseReference),
			},
			CreateEnumerator = Marshal.GetFunctionPointerForDelegate<CreateEnumeratorDelegate>(_createEnumerator),
			GetTypeI = Marshal.GetFunctionPointerForDelegate<GetTypeIDelegate>(_getType),
			GetPriority = Marshal.GetFunctionPointerForDelegate<GetPriorityDelegate>(_getPriority),
			GetName = Marshal.GetFunctionPointerForDelegate<GetNameDelegate>(_getName),
			GetMaxCount = Marshal.GetFunctionPointerForDelegate<GetMaxCountDelegate>(_getMaxCount),
		};

		/// <summary>
		/// Initialized after interopTable in textual order, so MakeTablePtr pins the table once all
		/// its entries are set.
		/// </summary>
		static public nint interopTablePtr = MakeTablePtr();

		private static nint MakeTablePtr()
		{
			var gch = GCHandle.Alloc(interopTable, GCHandleType.Pinned);
			return gch.AddrOfPinnedObject();
		}
	}
}

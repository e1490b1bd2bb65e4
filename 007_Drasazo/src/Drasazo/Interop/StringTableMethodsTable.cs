/*
 * Provides the native function table for a managed IStringTable. Its only entry beyond the base
 * Iid and reference-count entries in baseVTable creates an enumerator. Each call resolves the
 * GCHandle pointer to the table object and forwards to it.
 */
using MessagePack;
using System;
using System.Runtime.InteropServices;

namespace Drasazo.Interop
{
	public static class StringTableMethodsTable
	{
		static public GuidMarshal Iid()
		{
			return IStringTable.Iid();
		}

		static public uint AddReference(nint i)
		{
			return (GCHandle.FromIntPtr(i).Target as IStringTable).AddReference();
		}

		static public uint ReleaseReference(nint i)
		{
			return (GCHandle.FromIntPtr(i).Target as IStringTable).ReleaseReference();
		}

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.StringTableEnumeratorMarshaler")]
		public delegate StringTableEnumeratorMarshal CreateEnumeratorDelegate(
			nint interop,
			out Errc ec
		);

		/// <summary>
		/// The enumerator is returned as a StringTableEnumeratorMarshal converted by the named
		/// marshaler, and ec is whatever the table object assigns.
		/// </summary>
		static public StringTableEnumeratorMarshal CreateEnumerator(
			nint i,
			out Errc ec
		)
		{
			return (GCHandle.FromIntPtr(i).Target as IStringTable)
			.CreateEnumerator(
				out ec
			);
		}

		/// <summary>
		/// These static fields keep the delegates alive, so the function pointers stored in
		/// interopTable stay callable.
		/// </summary>
		static public BaseMethods.IidDelegate _iid = new BaseMethods.IidDelegate(Iid);
		static public BaseMethods.ReferenceDelegate _addReference = new BaseMethods.ReferenceDelegate(AddReference);
		static public BaseMethods.ReferenceDelegate _releaseReference = new BaseMethods.ReferenceDelegate(ReleaseReference);
		static public CreateEnumeratorDelegate _createEnumerator = new CreateEnumeratorDelegate(CreateEnumerator);
		static public StringTableVTable interopTable = new()
		{
			baseVTable = new BaseVTable()
			{
				Iid = Marshal.GetFunctionPointerForDelegate<BaseMethods.IidDelegate>(_iid),
				AddReference = Marshal.GetFunctionPointerForDelegate<BaseMethods.ReferenceDelegate>(_addReference),
				ReleaseReference = Marshal.GetFunctionPointerForDelegate<BaseMethods.ReferenceDelegate>(_releaseReference),
			},
			CreateEnumerator = Marshal.GetFunctionPointerForDelegate<CreateEnumeratorDelegate>(_createEnumerator),
		};

		static public nint interopTablePtr = MakeTablePtr();

		private static nint MakeTablePtr()
		{
			// Pinning stops the garbage collector from moving the table, so the address handed to
			// native code stays fixed.
			var gch = GCHandle.Alloc(interopTable, GCHandleType.Pinned);
			return gch.AddrOfPinnedObject();
		}
	}
}

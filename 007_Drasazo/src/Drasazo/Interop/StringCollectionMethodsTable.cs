/*
 * Builds the function table through which native code reaches a managed IStringCollection. Besides
 * the three base entries, it can create an enumerator over the collection or add a string to it.
 * Each call resolves the GCHandle pointer to the collection and forwards to it.
 */
using MessagePack;
using System;
using System.Runtime.InteropServices;

namespace Drasazo.Interop
{
	public static class StringCollectionMethodsTable
	{
		static public GuidMarshal Iid()
		{
			return IStringCollection.Iid();
		}

		static public uint AddReference(nint i)
		{
			return (GCHandle.FromIntPtr(i).Target as IStringCollection).AddReference();
		}

		static public uint ReleaseReference(nint i)
		{
			return (GCHandle.FromIntPtr(i).Target as IStringCollection).ReleaseReference();
		}

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.StringCollectionEnumeratorMarshaler")]
		public delegate StringCollectionEnumeratorMarshal CreateEnumeratorDelegate(
			nint interop,
			out Errc ec
		);

		static public StringCollectionEnumeratorMarshal CreateEnumerator(
			nint i,
			out Errc ec
		)
		{
			return (GCHandle.FromIntPtr(i).Target as IStringCollection)
			.CreateEnumerator(
				out ec
			);
		}

		/// <summary>
		/// The text parameter arrives as a null-terminated UTF-8 string and is converted to a
		/// managed string before AddItem runs.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void AddItemDelegate(
			nint interop,
			[MarshalAs(UnmanagedType.LPUTF8Str)] string text,
			out Errc ec
		);

		/// <summary>
		/// The delegate has already decoded the UTF-8 text, so this method receives an ordinary
		/// managed string and passes it on unchanged.
		/// </summary>
		static public void AddItem(
			nint i,
			string text,
			out Errc ec
		)
		{
			(GCHandle.FromIntPtr(i).Target as IStringCollection)
			.AddItem(
				text,
				out ec
			);
		}

		static public BaseMethods.IidDelegate _iid = new BaseMethods.IidDelegate(Iid);
		static public BaseMethods.ReferenceDelegate _addReference = new BaseMethods.ReferenceDelegate(AddReference);
		static public BaseMethods.ReferenceDelegate _releaseReference = new BaseMethods.ReferenceDelegate(ReleaseReference);
		static public CreateEnumeratorDelegate _createEnumerator = new CreateEnumeratorDelegate(CreateEnumerator);
		static public AddItemDelegate _addItem = new AddItemDelegate(AddItem);
		/// <summary>
		/// Only two entries follow baseVTable, so native code must index this table with the
		/// StringCollectionVTable layout rather than an enumerator layout.
		/// </summary>
		static public StringCollectionVTable interopTable = new()
		{
			baseVTable = new BaseVTable()
			{
				Iid = Marshal.GetFunctionPointerForDelegate<BaseMethods.IidDelegate>(_iid),
				AddReference = Marshal.GetFunctionPointerForDelegate<BaseMethods.ReferenceDelegate>(_addReference),
				ReleaseReference = Marshal.GetFunctionPointerForDelegate<BaseMethods.ReferenceDelegate>(_releaseReference),
			},
			CreateEnumerator = Marshal.GetFunctionPointerForDelegate<CreateEnumeratorDelegate>(_createEnumerator),
			AddItem = Marshal.GetFunctionPointerForDelegate<AddItemDelegate>(_addItem),
		};

		static public nint interopTablePtr = MakeTablePtr();

		private static nint MakeTablePtr()
		{
			// The handle is discarded after this call, leaving the table pinned for as long as the
			// process runs.
			var gch = GCHandle.Alloc(interopTable, GCHandleType.Pinned);
			return gch.AddrOfPinnedObject();
		}
	}
}

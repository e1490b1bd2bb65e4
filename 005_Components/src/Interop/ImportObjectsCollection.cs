/*
 * Gives native code a function-pointer table for IImportObjectsCollection objects, holding the
 * three base slots followed by CreateEnumerator. Each static method recovers the managed
 * collection from the GCHandle IntPtr it is given and forwards the call. The delegates, the table
 * and its pinned address are built by static initializers in that textual order.
 */
using Drasazo;
using Drasazo.Interop;
using System;
using System.Runtime.InteropServices;

namespace Components.Interop
{
	/*
		Инфраструктурная часть. Обертка над нативным интерфейсом.
		------------------------------------------------------------
		Таблица методов бизнес части IImportObjectsCollection. Hаполняется на этапе инициализации библиотеки, предоставляемые бизнес методы.
	*/
	[StructLayout(LayoutKind.Sequential)]
	public struct ImportObjectsCollectionVTable
	{
		public BaseVTable					baseVTable;
		/// <summary>
		/// This slot must stay directly after baseVTable: with sequential layout its offset is
		/// fixed by that position.
		/// </summary>
		public IntPtr						CreateEnumerator;
	}

	public static class ImportObjectsCollectionMethodsTable
	{
		/// <inheritdoc cref="IImportObjectsCollection.Iid" />
		public static BaseMethods.IidDelegate _iid = Iid;
		public static Drasazo.GuidMarshal Iid() => (Drasazo.GuidMarshal)IImportObjectsCollection.Iid();

		/// <inheritdoc cref="IImportObjectsCollection.AddReference" />
		public static BaseMethods.ReferenceDelegate _addReference = AddReference;
		public static UInt32 AddReference(IntPtr i)
		{
			var obj = GCHandle.FromIntPtr(i).Target as IImportObjectsCollection;
			return obj.AddReference();
		}

		/// <inheritdoc cref="IImportObjectsCollection.ReleaseReference" />
		public static BaseMethods.ReferenceDelegate _releaseReference = ReleaseReference;
		public static UInt32 ReleaseReference(IntPtr i)
		{
			var obj = GCHandle.FromIntPtr(i).Target as IImportObjectsCollection;
			return obj.ReleaseReference();
		}

		/// <inheritdoc cref="IImportObjectsCollection.CreateEnumerator" />
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Components.ImportObjectsCollectionEnumeratorMarshaler")]
		public delegate ImportObjectsCollectionEnumeratorMarshal														CreateEnumeratorDelegate(IntPtr interop, out Drasazo.Errc ec);

		/// <summary>
		/// The static field keeps the delegate alive while native code holds its function pointer.
		/// </summary>
		public static CreateEnumeratorDelegate _createEnumerator = CreateEnumerator;
		public static ImportObjectsCollectionEnumeratorMarshal CreateEnumerator(IntPtr i, out Drasazo.Errc ec)
		{
			var obj = GCHandle.FromIntPtr(i).Target as IImportObjectsCollection;
			// The enumerator object the collection returns goes back through
			// ImportObjectsCollectionEnumeratorMarshaler, named by a string on the delegate.
			return obj.CreateEnumerator(out ec);
		}

		// Инициализируется методами выше
		public static ImportObjectsCollectionVTable interopTable = new ImportObjectsCollectionVTable
		{
			baseVTable = new BaseVTable
			{
				Iid = Marshal.GetFunctionPointerForDelegate(_iid),
				AddReference = Marshal.GetFunctionPointerForDelegate(_addReference),
				ReleaseReference = Marshal.GetFunctionPointerForDelegate(_releaseReference),
			},
			CreateEnumerator = Marshal.GetFunctionPointerForDelegate(_createEnumerator),
		};

		static IntPtr MakeTablePtr()
		{
			// Pins a boxed copy of the table permanently, so the exported address stays valid;
			// edits to interopTable after this runs are not seen through it.
			return GCHandle.Alloc(interopTable, GCHandleType.Pinned).AddrOfPinnedObject();
		}

		public static IntPtr interopTablePtr = MakeTablePtr();
	}
}

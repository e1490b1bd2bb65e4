/*
 * Publishes IImportObjectsCollectionEnumerator objects to native code as a pinned table of Cdecl
 * function pointers. The table holds the base identity and reference slots, then First, Next, Eof
 * and Current. Each wrapper turns the IntPtr it receives back into a GCHandle, takes the target as
 * the enumerator interface, and forwards the call with its out error code. Current yields
 * ImportObjectMarshal, so native code gets import objects one at a time, moving the cursor with
 * First and Next and testing Eof. The delegates, the table and the pinned pointer are built by
 * static initializers in textual order.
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

		Таблица методов бизнес части IImportObjectsCollectionEnumerator. Hаполняется на этапе инициализации библиотеки, предоставляемые бизнес методы.
	*/
	[StructLayout(LayoutKind.Sequential)]
	public struct ImportObjectsCollectionEnumeratorVTable
	{
		/// <summary>
		/// With sequential layout, field order fixes each pointer's offset; inserting or reordering
		/// fields shifts every slot after the change.
		/// </summary>
		public BaseVTable					baseVTable;
		
		/// <summary>
		/// 	Установить первый элемент
		/// </summary>
		public IntPtr						First;

		/// <summary>
		/// 	Переместить указатель
		/// </summary>
		public IntPtr						Next;

		/// <summary>
		/// 	Проверка на окончания коллекции
		/// </summary>
		public IntPtr						Eof;

		/// <summary>
		/// 	Текущий элемент
		/// </summary>
		public IntPtr						Current;
	}

	public static class ImportObjectsCollectionEnumeratorMethodsTable
	{
		/// <inheritdoc cref="IImportObjectsCollectionEnumerator.Iid" />
		public static BaseMethods.IidDelegate _iid = Iid;
		public static Drasazo.GuidMarshal Iid() => (Drasazo.GuidMarshal) IImportObjectsCollectionEnumerator.Iid();

		/// <inheritdoc cref="IImportObjectsCollectionEnumerator.AddReference" />
		public static BaseMethods.ReferenceDelegate _addReference = AddReference;
		public static UInt32 AddReference(IntPtr i)
		{
			var obj = GCHandle.FromIntPtr(i).Target as IImportObjectsCollectionEnumerator;
			return obj.AddReference();
		}

		/// <inheritdoc cref="IImportObjectsCollectionEnumerator.ReleaseReference" />
		public static BaseMethods.ReferenceDelegate _releaseReference = ReleaseReference;
		public static UInt32 ReleaseReference(IntPtr i)
		{
			var obj = GCHandle.FromIntPtr(i).Target as IImportObjectsCollectionEnumerator;
			return obj.ReleaseReference();
		}

		/// <inheritdoc cref="IImportObjectsCollectionEnumerator.First" />
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void																							FirstDelegate(IntPtr interop, out Drasazo.Errc ec);

		/// <summary>
		/// The static field holds the delegate for the life of the process, so its function pointer
		/// in the table stays callable.
		/// </summary>
		public static FirstDelegate _first = First;
		public static void First(IntPtr i, out Drasazo.Errc ec)
		{
			var obj = GCHandle.FromIntPtr(i).Target as IImportObjectsCollectionEnumerator;
			// First only moves the object's cursor; nothing comes back except the error code.
			obj.First(out ec);
		}

		/// <inheritdoc cref="IImportObjectsCollectionEnumerator.Next" />
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void																							NextDelegate(IntPtr interop, out Drasazo.Errc ec);
		public static NextDelegate _next = Next;
		public static void Next(IntPtr i, out Drasazo.Errc ec)
		{
			var obj = GCHandle.FromIntPtr(i).Target as IImportObjectsCollectionEnumerator;
			obj.Next(out ec);
		}

		/// <inheritdoc cref="IImportObjectsCollectionEnumerator.Eof" />
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.I1)]
		public delegate bool																							EofDelegate(IntPtr interop, out Drasazo.Errc ec);
		/// <summary>
		/// Eof is marshaled as I1, a single byte, instead of the default four-byte BOOL, so the
		/// native caller must read one byte.
		/// </summary>
		public static EofDelegate _eof = Eof;
		public static bool Eof(IntPtr i, out Drasazo.Errc ec)
		{
			var obj = GCHandle.FromIntPtr(i).Target as IImportObjectsCollectionEnumerator;
			return obj.Eof(out ec);
		}

		/// <inheritdoc cref="IImportObjectsCollectionEnumerator.Current" />
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Components.ImportObjectMarshaler")]
		public delegate ImportObjectMarshal																				CurrentDelegate(IntPtr interop, out Drasazo.Errc ec);
		public static CurrentDelegate _current = Current;
		/// <summary>
		/// The current element is converted by ImportObjectMarshaler, which is named by a string
		/// and so is resolved only at run time.
		/// </summary>
		public static ImportObjectMarshal Current(IntPtr i, out Drasazo.Errc ec)
		{
			var obj = GCHandle.FromIntPtr(i).Target as IImportObjectsCollectionEnumerator;
			return obj.Current(out ec);
		}

		// Инициализируется методами выше
		public static ImportObjectsCollectionEnumeratorVTable interopTable = new ImportObjectsCollectionEnumeratorVTable
		{
			baseVTable = new BaseVTable
			{
				Iid = Marshal.GetFunctionPointerForDelegate(_iid),
				AddReference = Marshal.GetFunctionPointerForDelegate(_addReference),
				ReleaseReference = Marshal.GetFunctionPointerForDelegate(_releaseReference),
			},
			First = Marshal.GetFunctionPointerForDelegate(_first),
			Next = Marshal.GetFunctionPointerForDelegate(_next),
			Eof = Marshal.GetFunctionPointerForDelegate(_eof),
			Current = Marshal.GetFunctionPointerForDelegate(_current),
		};

		static IntPtr MakeTablePtr()
		{
			// The pinned handle is never freed, so interopTablePtr stays valid for the whole
			// process; pinning requires every table field to be blittable.
			return GCHandle.Alloc(interopTable, GCHandleType.Pinned).AddrOfPinnedObject();
		}

		/// <summary>
		/// Declared after interopTable so the pinned copy already holds all seven function
		/// pointers.
		/// </summary>
		public static IntPtr interopTablePtr = MakeTablePtr();
	}
}

/*
 * Exposes managed objects that implement IImportObject to native code through a table of function
 * pointers. Each static method takes the IntPtr the native side passes in and turns it back into a
 * GCHandle. It takes the handle's target as IImportObject, forwards the call, and returns the
 * result and the out error code unchanged. Each method is wrapped in a delegate held in a static
 * field. The function pointers for those delegates fill interopTable, and a pinned copy of that
 * table is published as interopTablePtr. The returned marshal types lead on to the object's
 * parameters, additional parameters, links and child objects.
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

		Таблица методов бизнес части IImportObject. Hаполняется на этапе инициализации библиотеки, предоставляемые бизнес методы.
	*/
	[StructLayout(LayoutKind.Sequential)]
	public struct ImportObjectVTable
	{
		/// <summary>
		/// 	Базовая виртуальная таблица
		/// </summary>
		public BaseVTable					baseVTable;

		/// <summary>
		/// 	Запретить создание транспортного модуля 
		/// </summary>
		public IntPtr						DisableCreate;

		/// <summary>
		/// 	Признак можно, или нельзя создавать транспортный модуль.
		/// </summary>
		public IntPtr						CanCreate;

		/// <summary>
		/// 	Причина, по которой нельзя создавать транспортный модуль.
		/// </summary>
		public IntPtr						GetReason;

		/// <summary>
		/// 	Тип объекта
		/// </summary>
		public IntPtr						GetTypeI;
		
		/// <summary>
		/// 	Идентификатор.
		/// </summary>
		public IntPtr						GetId;

		/// <summary>
		/// 	Имя
		/// </summary>
		public IntPtr						GetName;

		/// <summary>
		/// 	Имя
		/// </summary>
		public IntPtr						SetName;

		/// <summary>
		/// 	GetParams 
		/// </summary>
		public IntPtr						GetParams;

		/// <summary>
		/// 	GetAdditionalParams 
		/// </summary>
		public IntPtr						GetAdditionalParams;

		/// <summary>
		/// 	GetLinks 
		/// </summary>
		public IntPtr						GetLinks;

		/// <summary>
		/// 	GetChildObjects
		/// </summary>
		public IntPtr						GetChildObjects;
	}

	/// <summary>
	/// Every delegate field here is static and never reassigned, so each delegate stays reachable
	/// for the life of the process; a function pointer made from a delegate is only callable while
	/// that delegate is alive.
	/// </summary>
	public static class ImportObjectMethodsTable
	{
		/// <inheritdoc cref="IImportObject.Iid" />
		public static BaseMethods.IidDelegate _iid = Iid;
		/// <summary>
		/// Takes no instance pointer: it returns the interface identifier of IImportObject itself,
		/// converted to GuidMarshal for the native caller.
		/// </summary>
		public static Drasazo.GuidMarshal Iid() => (Drasazo.GuidMarshal)IImportObject.Iid();

		/// <inheritdoc cref="IImportObject.AddReference" />
		public static BaseMethods.ReferenceDelegate _addReference = AddReference;
		/// <summary>
		/// The argument is the IntPtr form of a GCHandle whose target implements IImportObject;
		/// whatever the object returns is passed back as is.
		/// </summary>
		public static UInt32 AddReference(IntPtr i)
		{
			// If the handle's target does not implement IImportObject, the as-cast gives null and
			// the call on the next line throws NullReferenceException.
			var obj = GCHandle.FromIntPtr(i).Target as IImportObject;
			return obj.AddReference();
		}

		/// <inheritdoc cref="IImportObject.ReleaseReference" />
		public static BaseMethods.ReferenceDelegate _releaseReference = ReleaseReference;
		public static UInt32 ReleaseReference(IntPtr i)
		{
			var obj = GCHandle.FromIntPtr(i).Target as IImportObject;
			return obj.ReleaseReference();
		}

		/// <inheritdoc cref="IImportObject.DisableCreate" />
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void																							DisableCreateDelegate(IntPtr interop,
																															[MarshalAs(UnmanagedType.LPUTF8Str)] string reason,
																															UInt32 errorCode, out Drasazo.Errc ec);

		public static DisableCreateDelegate _disableCreate = DisableCreate;
		/// <summary>
		/// By the time this body runs, reason has already been decoded from a UTF-8 C string by the
		/// LPUTF8Str attribute on the delegate; errorCode is handed to the object untouched.
		/// </summary>
		public static void DisableCreate(IntPtr i, string reason, UInt32 errorCode, out Drasazo.Errc ec)
		{
			var obj = GCHandle.FromIntPtr(i).Target as IImportObject;
			// ec is exactly what the object sets; the wrapper adds no error code of its own.
			obj.DisableCreate(reason, errorCode, out ec);
		}


		/// <inheritdoc cref="IImportObject.CanCreate" />
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate UInt32																							CanCreateDelegate(IntPtr interop, out Drasazo.Errc ec);
		public static CanCreateDelegate _canCreate = CanCreate;
		/// <summary>
		/// The delegate is declared Cdecl, so native code must call through the CanCreate slot with
		/// that convention or the stack is left unbalanced.
		/// </summary>
		public static UInt32 CanCreate(IntPtr i, out Drasazo.Errc ec)
		{
			var obj = GCHandle.FromIntPtr(i).Target as IImportObject;
			return obj.CanCreate(out ec);
		}

		/// <inheritdoc cref="IImportObject.GetReason" />
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate ReasonType																						GetReasonDelegate(IntPtr interop, out Drasazo.Errc ec);
		public static GetReasonDelegate _getReason = GetReason;
		/// <summary>
		/// ReasonType goes back through default marshaling, unlike the string, id and collection
		/// results below, which each name a custom marshaler on their delegate.
		/// </summary>
		public static ReasonType GetReason(IntPtr i, out Drasazo.Errc ec)
		{
			var obj = GCHandle.FromIntPtr(i).Target as IImportObject;
			return obj.GetReason(out ec);
		}

		/// <inheritdoc cref="IImportObject.GetTypeI" />
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.StringMarshaler, Drasazo, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
		public delegate StringMarshal																					GetTypeIDelegate(IntPtr interop, out Drasazo.Errc ec);
		/// <summary>
		/// The field is named _getType while the method is GetTypeI; the table's GetTypeI slot is
		/// filled from this field.
		/// </summary>
		public static GetTypeIDelegate _getType = GetTypeI;
		/// <summary>
		/// The result goes through StringMarshaler from the Drasazo assembly, which is named
		/// by a string. Renaming or moving that type fails only at run time, not at compile time.
		/// </summary>
		public static Drasazo.StringMarshal GetTypeI(IntPtr i, out Drasazo.Errc ec)
		{
			var obj = GCHandle.FromIntPtr(i).Target as IImportObject;
			return obj.GetTypeI(out ec);
		}

		/// <inheritdoc cref="IImportObject.GetId" />
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.UUIDMarshaler, Drasazo, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
		public delegate Drasazo.GuidMarshal																			GetIdDelegate(IntPtr interop, out Drasazo.Errc ec);
		public static GetIdDelegate _getId = GetId;
		public static Drasazo.GuidMarshal GetId(IntPtr i, out Drasazo.Errc ec)
		{
			var obj = GCHandle.FromIntPtr(i).Target as IImportObject;
			// The object's id is explicitly cast to GuidMarshal, and the UUIDMarshaler named on
			// GetIdDelegate then converts that for the native caller.
			return (Drasazo.GuidMarshal) obj.GetId(out ec);
		}

		/// <inheritdoc cref="IImportObject.GetName" />
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.StringMarshaler, Drasazo, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
		public delegate StringMarshal																					GetNameDelegate(IntPtr interop, out Drasazo.Errc ec);
		public static GetNameDelegate _getName = GetName;
		public static Drasazo.StringMarshal GetName(IntPtr i, out Drasazo.Errc ec)
		{
			var obj = GCHandle.FromIntPtr(i).Target as IImportObject;
			return obj.GetName(out ec);
		}


		/// <inheritdoc cref="IImportObject.SetName" />
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void																							SetNameDelegate(IntPtr interop,
																															[MarshalAs(UnmanagedType.LPUTF8Str)] string name,
																															out Drasazo.Errc ec);
		public static SetNameDelegate _setName = SetName;
		/// <summary>
		/// name, like reason in DisableCreate, is decoded from UTF-8 before the object sees it.
		/// </summary>
		public static void SetName(IntPtr i, string name, out Drasazo.Errc ec)
		{
			var obj = GCHandle.FromIntPtr(i).Target as IImportObject;
			obj.SetName(name, out ec);
		}

		/// <inheritdoc cref="IImportObject.GetParams" />
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Components.ImportParamsMarshaler")]
		public delegate ImportParamsMarshal																				GetParamsDelegate(IntPtr interop, out Drasazo.Errc ec);
		public static GetParamsDelegate _getParams = GetParams;
		/// <summary>
		/// ImportParamsMarshaler is named only by a string on GetParamsDelegate, so renaming or
		/// moving it breaks this slot at run time rather than at build time.
		/// </summary>
		public static ImportParamsMarshal GetParams(IntPtr i, out Drasazo.Errc ec)
		{
			var obj = GCHandle.FromIntPtr(i).Target as IImportObject;
			return obj.GetParams(out ec);
		}

		/// <inheritdoc cref="IImportObject.GetAdditionalParams" />
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Components.ImportAdditionalParamsCollectionMarshaler")]
		public delegate ImportAdditionalParamsCollectionMarshal															GetAdditionalParamsDelegate(IntPtr interop, out Drasazo.Errc ec);
		public static GetAdditionalParamsDelegate _getAdditionalParams = GetAdditionalParams;
		public static ImportAdditionalParamsCollectionMarshal GetAdditionalParams(IntPtr i, out Drasazo.Errc ec)
		{
			var obj = GCHandle.FromIntPtr(i).Target as IImportObject;
			return obj.GetAdditionalParams(out ec);
		}

		/// <inheritdoc cref="IImportObject.GetLinks" />
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Components.ImportLinksCollectionMarshaler")]
		public delegate ImportLinksCollectionMarshal																	GetLinksDelegate(IntPtr interop, out Drasazo.Errc ec);
		public static GetLinksDelegate _getLinks = GetLinks;
		public static ImportLinksCollectionMarshal GetLinks(IntPtr i, out Drasazo.Errc ec)
		{
			var obj = GCHandle.FromIntPtr(i).Target as IImportObject;
			return obj.GetLinks(out ec);
		}

		/// <inheritdoc cref="IImportObject.GetChildObjects" />
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Components.ImportObjectsCollectionMarshaler")]
		public delegate ImportObjectsCollectionMarshal																	GetChildObjectsDelegate(IntPtr interop, out Drasazo.Errc ec);
		public static GetChildObjectsDelegate _getChildObjects = GetChildObjects;
		/// <summary>
		/// The result is a collection marshal. Walking it goes through the collection's
		/// CreateEnumerator and then the enumerator's Current, which yields ImportObjectMarshal
		/// again, so nested import objects are reached one level at a time.
		/// </summary>
		public static ImportObjectsCollectionMarshal GetChildObjects(IntPtr i, out Drasazo.Errc ec)
		{
			var obj = GCHandle.FromIntPtr(i).Target as IImportObject;
			return obj.GetChildObjects(out ec);
		}

		// Инициализируется методами выше
		public static ImportObjectVTable interopTable = new ImportObjectVTable
		{
			baseVTable = new BaseVTable
			{
				Iid = Marshal.GetFunctionPointerForDelegate(_iid),
				AddReference = Marshal.GetFunctionPointerForDelegate(_addReference),
				ReleaseReference = Marshal.GetFunctionPointerForDelegate(_releaseReference),
			},
			DisableCreate = Marshal.GetFunctionPointerForDelegate(_disableCreate),
			CanCreate = Marshal.GetFunctionPointerForDelegate(_canCreate),
			GetReason = Marshal.GetFunctionPointerForDelegate(_getReason),
			GetTypeI = Marshal.GetFunctionPointerForDelegate(_getType),
			GetId = Marshal.GetFunctionPointerForDelegate(_getId),
			GetName = Marshal.GetFunctionPointerForDelegate(_getName),
			SetName = Marshal.GetFunctionPointerForDelegate(_setName),
			GetParams = Marshal.GetFunctionPointerForDelegate(_getParams),
			GetAdditionalParams = Marshal.GetFunctionPointerForDelegate(_getAdditionalParams),
			GetLinks = Marshal.GetFunctionPointerForDelegate(_getLinks),
			GetChildObjects = Marshal.GetFunctionPointerForDelegate(_getChildObjects),
		};

		/// <summary>
		/// Boxes a copy of interopTable and pins it so its address never moves. The handle is never
		/// freed, so the table lives for the process. Later writes to interopTable do not reach the
		/// pinned copy.
		/// </summary>
		static IntPtr MakeTablePtr()
		{
			// Pinning throws ArgumentException unless every field of the struct is blittable,
			// which the IntPtr fields and BaseVTable must stay.
			return GCHandle.Alloc(interopTable, GCHandleType.Pinned).AddrOfPinnedObject();
		}

		/// <summary>
		/// Static initializers run in textual order, so this must follow interopTable, or it would
		/// pin a table whose pointers are not yet set. interopTable likewise needs every delegate
		/// field above it, or GetFunctionPointerForDelegate receives null and throws.
		/// </summary>
		public static IntPtr interopTablePtr = MakeTablePtr();
	}
}

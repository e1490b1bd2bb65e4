/*
 * Makes managed incidents callable from native code through a table of Cdecl function pointers.
 * The table covers identity, data, per-group state, user, timestamps, and links to objects and
 * messages. A native caller passes a GCHandle to an IIncident as an IntPtr, plus the call's
 * arguments. Each static wrapper turns the handle back into its target, casts GuidMarshal
 * arguments to Guid, and casts id and time results to GuidMarshal and long. It then forwards to
 * the interface method of the same name and returns its Errc through the out parameter. The
 * delegates, the table built from them and the pinned pointer are static fields, initialized in
 * that order.
 */
using System;
using System.Runtime.InteropServices;
using MessagePack;

namespace Drasazo.Interop;

public static class IncidentMethodsTable {
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.UUIDMarshaler")]
	public delegate GuidMarshal GetIdDelegate(IntPtr interop, out Errc ec);
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.StringMarshaler")]
	public delegate StringMarshal GetTypeIDelegate(IntPtr interop, out Errc ec);
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.StringMarshaler")]
	public delegate StringMarshal GetDataDelegate(IntPtr interop, out Errc ec);
	/// <summary>
	/// Incoming strings on this delegate and on the link delegates below are marked LPUTF8Str.
	/// Native code therefore passes null-terminated UTF-8 text, which is converted to a managed
	/// string for the call.
	/// </summary>
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate void SetDataDelegate(IntPtr interop,
		[MarshalAs(UnmanagedType.LPUTF8Str)] string data, out Errc ec);
	/// <summary>
	/// State is read and written per group: the uint group selects which state is meant, and the
	/// value is a 16-bit ushort in both directions, so 0 to 65535.
	/// </summary>
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate ushort GetStateDelegate(IntPtr interop, uint group, out Errc ec);
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate void SetStateDelegate(IntPtr interop, uint group, ushort value, out Errc ec);
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.StringMarshaler")]
	public delegate StringMarshal GetUserTypeDelegate(IntPtr interop, out Errc ec);
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.UUIDMarshaler")]
	public delegate GuidMarshal GetUserIdDelegate(IntPtr interop, out Errc ec);
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate void UpdateDelegate(IntPtr interop, out Errc ec);
	/// <summary>
	/// Object links are addressed by the pair of a type string and a GuidMarshal id. Create and
	/// update also carry a data string, while delete and the data query take only the pair.
	/// </summary>
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate void CreateObjLinkDelegate(IntPtr interop,
		[MarshalAs(UnmanagedType.LPUTF8Str)] string type,
		GuidMarshal id,
		[MarshalAs(UnmanagedType.LPUTF8Str)] string data, out Errc ec);
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate void DeleteObjLinkDelegate(IntPtr interop,
		[MarshalAs(UnmanagedType.LPUTF8Str)] string type,
		GuidMarshal id, out Errc ec);
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate void UpdateObjLinkDelegate(IntPtr interop,
		[MarshalAs(UnmanagedType.LPUTF8Str)] string type,
		GuidMarshal id,
		[MarshalAs(UnmanagedType.LPUTF8Str)] string data, out Errc ec);
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.StringMarshaler")]
	public delegate StringMarshal GetObjLinkDataDelegate(IntPtr interop,
		[MarshalAs(UnmanagedType.LPUTF8Str)] string type,
		GuidMarshal id, out Errc ec);
	/// <summary>
	/// The collections of linked objects and linked messages come back through their own custom
	/// marshalers, each named by type in MarshalType.
	/// </summary>
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.ObjectCollectionMarshaler")]
	public delegate ObjectCollectionMarshal GetLinkedObjectsDelegate(IntPtr interop, out Errc ec);
	/// <summary>
	/// Message links are addressed by a single message id with no type string; otherwise they
	/// mirror the object-link entries.
	/// </summary>
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate void CreateMsgLinkDelegate(IntPtr interop,
		GuidMarshal msgId,
		[MarshalAs(UnmanagedType.LPUTF8Str)] string data, out Errc ec);
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate void DeleteMsgLinkDelegate(IntPtr interop,
		GuidMarshal msgId, out Errc ec);
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate void UpdateMsgLinkDelegate(IntPtr interop,
		GuidMarshal msgId,
		[MarshalAs(UnmanagedType.LPUTF8Str)] string data, out Errc ec);
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.StringMarshaler")]
	public delegate StringMarshal GetMsgLinkDataDelegate(IntPtr interop,
		GuidMarshal msgId, out Errc ec);
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.ParamsCollectionMarshaler")]
	public delegate ParamsCollectionMarshal GetLinkedMessagesDelegate(IntPtr interop, out Errc ec);
	/// <summary>
	/// Both times cross the boundary as a 64-bit signed long, and the wrappers below do the
	/// conversion from the interface's result.
	/// </summary>
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate long GetCreateTimeDelegate(IntPtr interop, out Errc ec);
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate long GetUpdateTimeDelegate(IntPtr interop, out Errc ec);
	/// <summary>
	/// Every delegate field must stay reachable for as long as native code may call through
	/// interopTable, because a function pointer from GetFunctionPointerForDelegate does not keep
	/// its delegate alive by itself. Static fields keep them alive for the life of the process.
	/// </summary>
	public static BaseMethods.IidDelegate _iid = new BaseMethods.IidDelegate(Iid);
	public static BaseMethods.ReferenceDelegate _addReference = new BaseMethods.ReferenceDelegate(AddReference);
	public static BaseMethods.ReferenceDelegate _releaseReference = new BaseMethods.ReferenceDelegate(ReleaseReference);
	public static GetIdDelegate _getId = new GetIdDelegate(GetId);
	public static GetTypeIDelegate _getType = new GetTypeIDelegate(GetTypeI);
	public static GetDataDelegate _getData = new GetDataDelegate(GetData);
	public static SetDataDelegate _setData = new SetDataDelegate(SetData);
	public static GetStateDelegate _getState = new GetStateDelegate(GetState);
	public static SetStateDelegate _setState = new SetStateDelegate(SetState);
	public static GetUserTypeDelegate _getUserType = new GetUserTypeDelegate(GetUserType);
	public static GetUserIdDelegate _getUserId = new GetUserIdDelegate(GetUserId);
	public static UpdateDelegate _update = new UpdateDelegate(Update);
	public static CreateObjLinkDelegate _createObjLink = new CreateObjLinkDelegate(CreateObjLink);
	public static DeleteObjLinkDelegate _deleteObjLink = new DeleteObjLinkDelegate(DeleteObjLink);
	public static UpdateObjLinkDelegate _updateObjLink = new UpdateObjLinkDelegate(UpdateObjLink);
	public static GetObjLinkDataDelegate _getObjLinkData = new GetObjLinkDataDelegate(GetObjLinkData);
	public static GetLinkedObjectsDelegate _getLinkedObjects = new GetLinkedObjectsDelegate(GetLinkedObjects);
	public static CreateMsgLinkDelegate _createMsgLink = new CreateMsgLinkDelegate(CreateMsgLink);
	public static DeleteMsgLinkDelegate _deleteMsgLink = new DeleteMsgLinkDelegate(DeleteMsgLink);
	public static UpdateMsgLinkDelegate _updateMsgLink = new UpdateMsgLinkDelegate(UpdateMsgLink);
	public static GetMsgLinkDataDelegate _getMsgLinkData = new GetMsgLinkDataDelegate(GetMsgLinkData);
	public static GetLinkedMessagesDelegate _getLinkedMessages = new GetLinkedMessagesDelegate(GetLinkedMessages);
	public static GetCreateTimeDelegate _getCreateTime = new GetCreateTimeDelegate(GetCreateTime);
	public static GetUpdateTimeDelegate _getUpdateTime = new GetUpdateTimeDelegate(GetUpdateTime);

	/// <summary>
	/// Iid takes no handle. It reports the interface id of IIncident itself, converted to
	/// GuidMarshal, so the value is the same for every incident.
	/// </summary>
	public static GuidMarshal Iid() {
		return (GuidMarshal)IIncident.Iid();
	}

	/// <summary>
	/// The reference entries forward to the target's own count and return whatever it reports.
	/// Nothing in this table frees the GCHandle.
	/// </summary>
	public static uint AddReference(IntPtr i) {
		return (((GCHandle)i).Target as IIncident).AddReference();
	}

	public static uint ReleaseReference(IntPtr i) {
		return (((GCHandle)i).Target as IIncident).ReleaseReference();
	}

	/// <summary>
	/// Each wrapper recovers the object with the explicit IntPtr-to-GCHandle conversion, and a zero
	/// pointer makes that conversion throw. A target that is not an IIncident becomes null under
	/// as, so the call then throws NullReferenceException.
	/// </summary>
	public static GuidMarshal GetId(IntPtr i, out Errc ec) {
		return (GuidMarshal)(((GCHandle)i).Target as IIncident).GetId(out ec);
	}

	public static StringMarshal GetTypeI(IntPtr i, out Errc ec) {
		return (((GCHandle)i).Target as IIncident).GetTypeI(out ec);
	}

	public static StringMarshal GetData(IntPtr i, out Errc ec) {
		return (((GCHandle)i).Target as IIncident).GetData(out ec);
	}

	public static void SetData(IntPtr i, string data, out Errc ec) {
		(((GCHandle)i).Target as IIncident).SetData(data, out ec);
	}

	public static ushort GetState(IntPtr i, uint group, out Errc ec) {
		return (((GCHandle)i).Target as IIncident).GetState(group, out ec);
	}

	public static void SetState(IntPtr i, uint group, ushort value, out Errc ec) {
		(((GCHandle)i).Target as IIncident).SetState(group, value, out ec);
	}

	public static StringMarshal GetUserType(IntPtr i, out Errc ec) {
		return (((GCHandle)i).Target as IIncident).GetUserType(out ec);
	}

	/// <summary>
	/// GetUserId is cast to GuidMarshal in the same way as GetId, while GetTypeI and GetUserType
	/// return their StringMarshal unchanged.
	/// </summary>
	public static GuidMarshal GetUserId(IntPtr i, out Errc ec) {
		return (GuidMarshal)(((GCHandle)i).Target as IIncident).GetUserId(out ec);
	}


	public static void Update(IntPtr i, out Errc ec) {
		(((GCHandle)i).Target as IIncident).Update(out ec);
	}

	/// <summary>
	/// The native GuidMarshal id is cast to Guid before the call, and type and data arrive as
	/// managed strings.
	/// </summary>
	public static void CreateObjLink(IntPtr i, string type, GuidMarshal id, string data, out Errc ec) {
		(((GCHandle)i).Target as IIncident).CreateObjLink(type, (Guid)id, data, out ec);
	}

	public static void DeleteObjLink(IntPtr i, string type, GuidMarshal id, out Errc ec) {
		(((GCHandle)i).Target as IIncident).DeleteObjLink(type, (Guid)id, out ec);
	}

	public static void UpdateObjLink(IntPtr i, string type, GuidMarshal id, string data, out Errc ec) {
		(((GCHandle)i).Target as IIncident).UpdateObjLink(type, (Guid)id, data, out ec);
	}

	public static StringMarshal GetObjLinkData(IntPtr i, string type, GuidMarshal id, out Errc ec) {
		return (((GCHandle)i).Target as IIncident).GetObjLinkData(type, (Guid)id, out ec);
	}

	public static ObjectCollectionMarshal GetLinkedObjects(IntPtr i, out Errc ec) {
		return (((GCHandle)i).Target as IIncident).GetLinkedObjects(out ec);
	}

	/// <summary>
	/// The message-link wrappers likewise cast msgId to Guid before forwarding.
	/// </summary>
	public static void CreateMsgLink(IntPtr i, GuidMarshal msgId, string data, out Errc ec) {
		(((GCHandle)i).Target as IIncident).CreateMsgLink((Guid)msgId, data, out ec);
	}

	public static void DeleteMsgLink(IntPtr i, GuidMarshal msgId, out Errc ec) {
		(((GCHandle)i).Target as IIncident).DeleteMsgLink((Guid)msgId, out ec);
	}

	public static void UpdateMsgLink(IntPtr i, GuidMarshal msgId, string data, out Errc ec) {
		(((GCHandle)i).Target as IIncident).UpdateMsgLink((Guid)msgId, data, out ec);
	}

	public static StringMarshal GetMsgLinkData(IntPtr i, GuidMarshal msgId, out Errc ec) {
		return (((GCHandle)i).Target as IIncident).GetMsgLinkData((Guid)msgId, out ec);
	}

	public static ParamsCollectionMarshal GetLinkedMessages(IntPtr i, out Errc ec) {
		return (((GCHandle)i).Target as IIncident).GetLinkedMessages(out ec);
	}

	/// <summary>
	/// The result is cast first to UnixTimestamp and then to long, so the native caller receives
	/// the long form of that timestamp.
	/// </summary>
	public static long GetCreateTime(IntPtr i, out Errc ec) {
		return (long)(UnixTimestamp)(((GCHandle)i).Target as IIncident).GetCreateTime(out ec);
	}

	public static long GetUpdateTime(IntPtr i, out Errc ec) {
		return (long)(UnixTimestamp)(((GCHandle)i).Target as IIncident).GetUpdateTime(out ec);
	}

#pragma warning disable CS0169
	/// <summary>
	/// Slots are assigned by field name, so the order of these lines does not matter. Every
	/// delegate field above must already be initialized, though, because static initializers run in
	/// textual order and a null delegate would make GetFunctionPointerForDelegate throw during type
	/// initialization.
	/// </summary>
	public static IncidentVTable interopTable = new IncidentVTable {
		baseVTable = {
			Iid = Marshal.GetFunctionPointerForDelegate(_iid),
			AddReference = Marshal.GetFunctionPointerForDelegate(_addReference),
			ReleaseReference = Marshal.GetFunctionPointerForDelegate(_releaseReference)
		},
		GetId = Marshal.GetFunctionPointerForDelegate(_getId),
		GetTypeI = Marshal.GetFunctionPointerForDelegate(_getType),
		GetData = Marshal.GetFunctionPointerForDelegate(_getData),
		SetData = Marshal.GetFunctionPointerForDelegate(_setData),
		GetState = Marshal.GetFunctionPointerForDelegate(_getState),
		SetState = Marshal.GetFunctionPointerForDelegate(_setState),
		GetUserType = Marshal.GetFunctionPointerForDelegate(_getUserType),
		GetUserId = Marshal.GetFunctionPointerForDelegate(_getUserId),
		Update = Marshal.GetFunctionPointerForDelegate(_update),
		CreateObjLink = Marshal.GetFunctionPointerForDelegate(_createObjLink),
		DeleteObjLink = Marshal.GetFunctionPointerForDelegate(_deleteObjLink),
		UpdateObjLink = Marshal.GetFunctionPointerForDelegate(_updateObjLink),
		GetObjLinkData = Marshal.GetFunctionPointerForDelegate(_getObjLinkData),
		GetLinkedObjects = Marshal.GetFunctionPointerForDelegate(_getLinkedObjects),
		CreateMsgLink = Marshal.GetFunctionPointerForDelegate(_createMsgLink),
		DeleteMsgLink = Marshal.GetFunctionPointerForDelegate(_deleteMsgLink),
		UpdateMsgLink = Marshal.GetFunctionPointerForDelegate(_updateMsgLink),
		GetMsgLinkData = Marshal.GetFunctionPointerForDelegate(_getMsgLinkData),
		GetLinkedMessages = Marshal.GetFunctionPointerForDelegate(_getLinkedMessages),
		GetCreateTime = Marshal.GetFunctionPointerForDelegate(_getCreateTime),
		GetUpdateTime = Marshal.GetFunctionPointerForDelegate(_getUpdateTime)
	};
	/// <summary>
	/// The handle from GCHandle.Alloc is not stored, so the table stays pinned at this address for
	/// the rest of the process.
	/// </summary>
	public static IntPtr interopTablePtr = MakeTablePtr();
	static IntPtr MakeTablePtr() {
		return GCHandle.Alloc(interopTable, GCHandleType.Pinned).AddrOfPinnedObject();
	}
}

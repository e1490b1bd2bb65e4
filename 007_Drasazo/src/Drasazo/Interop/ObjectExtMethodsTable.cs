/*
 * Lets native code call into a managed IObjectExt through eleven entries: the three base ones, a
 * type query and seven On handlers, each forwarding to the object behind the GCHandle passed in.
 * Six of the handlers receive a message converted by MsgMarshaler, and OnLoad takes none. Results
 * and failures come back through an out Errc. The delegates, the vtable and the pinned pointer are
 * built in field order as static initializers.
 */
using System;
using System.Runtime.InteropServices;
using Drasazo;

namespace Drasazo.Interop;

/// Marshaling for table of functions and types associated with an core ObjectExt object.
/// See: IObjectExt.cs.
public static class ObjectExtMethodsTable {
	/// IMPLEMENTATIONS:

	public static BaseMethods.IidDelegate                _iid = new BaseMethods.IidDelegate(Iid);
	public static BaseMethods.ReferenceDelegate          _addReference = new BaseMethods.ReferenceDelegate(AddReference);
	public static BaseMethods.ReferenceDelegate          _releaseReference = new BaseMethods.ReferenceDelegate(ReleaseReference);
	/// <summary>
	/// The field is named _getType but wraps GetTypeI, and interopTable stores it in the GetTypeI
	/// slot.
	/// </summary>
	public static GetTypeIDelegate                       _getType = new GetTypeIDelegate(GetTypeI);
	public static OnMessageDelegate                      _onMessage = new OnMessageDelegate(OnMessage);
	public static OnLoadDelegate                         _onLoad = new OnLoadDelegate(OnLoad);
	public static OnCreateDelegate                       _onCreate = new OnCreateDelegate(OnCreate);
	public static OnDeleteDelegate                       _onDelete = new OnDeleteDelegate(OnDelete);
	public static OnUpdateDelegate                       _onUpdate = new OnUpdateDelegate(OnUpdate);
	public static OnUpdateRightsDelegate                 _onUpdateRights = new OnUpdateRightsDelegate(OnUpdateRights);
	/// <summary>
	/// All eleven delegate fields must stay alive for as long as native code may call through
	/// interopTable, and holding them in static fields ensures that.
	/// </summary>
	public static OnRemoteMessageDelegate                _onRemoteMessage = new OnRemoteMessageDelegate(OnRemoteMessage);

	/// Managed-to-unmanaged interop functions.

	public static GuidMarshal Iid() => (GuidMarshal)IObjectExt.Iid();
	public static uint AddReference(IntPtr i) => (((GCHandle)(i)).Target as IObjectExt).AddReference();
	public static uint ReleaseReference(IntPtr i) => (((GCHandle)(i)).Target as IObjectExt).ReleaseReference();
	/// <summary>
	/// The type string is handed back through StringMarshaler, which is named on the return of
	/// GetTypeIDelegate.
	/// </summary>
	public static StringMarshal GetTypeI(IntPtr i, out Errc ec) => (((GCHandle)(i)).Target as IObjectExt).GetTypeI(out ec);
	/// <summary>
	/// msg has already been converted from the native argument by MsgMarshaler before this runs.
	/// </summary>
	public static void OnMessage(IntPtr i, MsgMarshal msg, out Errc ec) => (((GCHandle)(i)).Target as IObjectExt).OnMessage(msg, out ec);
	/// <summary>
	/// OnLoad is the only handler with no message argument.
	/// </summary>
	public static void OnLoad(IntPtr i, out Errc ec) => (((GCHandle)(i)).Target as IObjectExt).OnLoad(out ec);
	public static void OnCreate(IntPtr i, MsgMarshal msg, out Errc ec) => (((GCHandle)(i)).Target as IObjectExt).OnCreate(msg, out ec);
	public static void OnDelete(IntPtr i, MsgMarshal msg, out Errc ec) => (((GCHandle)(i)).Target as IObjectExt).OnDelete(msg, out ec);
	public static void OnUpdate(IntPtr i, MsgMarshal msg, out Errc ec) => (((GCHandle)(i)).Target as IObjectExt).OnUpdate(msg, out ec);
	public static void OnUpdateRights(IntPtr i, MsgMarshal msg, out Errc ec) => (((GCHandle)(i)).Target as IObjectExt).OnUpdateRights(msg, out ec);
	/// <summary>
	/// Like the other handlers, it reads its target from the handle; a handle whose target is not
	/// an IObjectExt makes the as cast null and the call throw.
	/// </summary>
	public static void OnRemoteMessage(IntPtr i, MsgMarshal msg, out Errc ec) => (((GCHandle)(i)).Target as IObjectExt).OnRemoteMessage(msg, out ec);

	/// Function structures.

	public static ObjectExtVTable interopTable = new ObjectExtVTable() {
		baseVTable = new BaseVTable() {
			Iid            = Marshal.GetFunctionPointerForDelegate(_iid),
			AddReference   = Marshal.GetFunctionPointerForDelegate(_addReference),
			ReleaseReference = Marshal.GetFunctionPointerForDelegate(_releaseReference),
		},
		GetTypeI           = Marshal.GetFunctionPointerForDelegate(_getType),
		OnMessage          = Marshal.GetFunctionPointerForDelegate(_onMessage),
		OnLoad             = Marshal.GetFunctionPointerForDelegate(_onLoad),
		OnCreate           = Marshal.GetFunctionPointerForDelegate(_onCreate),
		OnDelete           = Marshal.GetFunctionPointerForDelegate(_onDelete),
		OnUpdate           = Marshal.GetFunctionPointerForDelegate(_onUpdate),
		OnUpdateRights     = Marshal.GetFunctionPointerForDelegate(_onUpdateRights),
		OnRemoteMessage    = Marshal.GetFunctionPointerForDelegate(_onRemoteMessage),
	};

	/// <summary>
	/// Pins the filled table without keeping the handle, so the address stays valid for the life of
	/// the process.
	/// </summary>
	private static IntPtr MakeTablePtr() => GCHandle.Alloc(interopTable, GCHandleType.Pinned).AddrOfPinnedObject();

	/// <summary>
	/// Kept below interopTable so the table is complete when it is pinned.
	/// </summary>
	public static IntPtr interopTablePtr = MakeTablePtr();

	/// <summary>
	/// Each delegate signature must stay compatible with the method it wraps and with the Cdecl
	/// signature the native caller expects, so a change on one side needs the same change on the
	/// other.
	/// </summary>
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	[return:MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="Drasazo.StringMarshaler")]
	public delegate StringMarshal GetTypeIDelegate(IntPtr interop, out Errc ec);

	/// <summary>
	/// The MsgMarshaler named here converts the incoming message, and the same conversion is
	/// declared on each handler delegate that takes msg.
	/// </summary>
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate void OnMessageDelegate(IntPtr interop, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="Drasazo.MsgMarshaler")] MsgMarshal msg, out Errc ec);

	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate void OnLoadDelegate(IntPtr interop, out Errc ec);

	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate void OnCreateDelegate(IntPtr interop, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="Drasazo.MsgMarshaler")] MsgMarshal msg, out Errc ec);

	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate void OnDeleteDelegate(IntPtr interop, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="Drasazo.MsgMarshaler")] MsgMarshal msg, out Errc ec);

	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate void OnUpdateDelegate(IntPtr interop, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="Drasazo.MsgMarshaler")] MsgMarshal msg, out Errc ec);

	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate void OnUpdateRightsDelegate(IntPtr interop, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="Drasazo.MsgMarshaler")] MsgMarshal msg, out Errc ec);

	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate void OnRemoteMessageDelegate(IntPtr interop, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="Drasazo.MsgMarshaler")] MsgMarshal msg, out Errc ec);
}

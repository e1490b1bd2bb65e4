/*
 * Exposes managed message, message-description and description-collection objects to native code
 * through three tables of cdecl function pointers. Native code holds a table address from
 * interopTablePtr and an IntPtr made from a GCHandle to the managed object. Each slot it calls
 * turns that IntPtr back into the handle, casts the target to the matching interface and forwards
 * the call, handing the error code back through the out Errc. In each class the delegates sit in
 * static fields, the table is then built from them, and the table is then pinned, so the textual
 * order of the static initialisers is part of the contract.
 */
#nullable disable
using System;
using System.Runtime.InteropServices;
namespace Drasazo.Interop
{
	/// <summary>
	/// Wraps IMsg for native callers: each static method matches one MsgVTable slot, and
	/// interopTablePtr is the table address handed to native code.
	/// </summary>
	public static class MsgMethodsTable
	{
		/// <summary>
		/// Kept in a static field because a pointer from GetFunctionPointerForDelegate works only
		/// while its delegate stays reachable; it is declared above interopTable because static
		/// initialisers run top to bottom, and if moved below, this field would still be null when
		/// the table is built and GetFunctionPointerForDelegate would throw ArgumentNullException.
		/// </summary>
		public static BaseMethods.IidDelegate _iid = new BaseMethods.IidDelegate(MsgMethodsTable.Iid);

		/// <summary>
		/// Takes no object handle, since it reports the interface id rather than anything about one
		/// instance; the Guid from IMsg.Iid is converted explicitly to GuidMarshal for the native
		/// side.
		/// </summary>
		public static GuidMarshal Iid()
		{
			return (GuidMarshal)IMsg.Iid();
		}

		public static BaseMethods.ReferenceDelegate _addReference = new BaseMethods.ReferenceDelegate(MsgMethodsTable.AddReference);

		/// <summary>
		/// The IntPtr is a GCHandle value; the cast recovers the handle, and its Target is cast
		/// with 'as', so a target that is not an IMsg yields null and the call throws
		/// NullReferenceException, while IntPtr.Zero makes the handle conversion throw
		/// InvalidOperationException.
		/// </summary>
		public static uint AddReference(System.IntPtr i)
		{
			return (((GCHandle)i).Target as Drasazo.IMsg).AddReference();
		}

		public static BaseMethods.ReferenceDelegate _releaseReference = new BaseMethods.ReferenceDelegate(MsgMethodsTable.ReleaseReference);

		/// <summary>
		/// Returns whatever count the object's own ReleaseReference reports; this wrapper does
		/// nothing with the handle itself once the count falls.
		/// </summary>
		public static uint ReleaseReference(System.IntPtr i)
		{
			return (((GCHandle)i).Target as Drasazo.IMsg).ReleaseReference();
		}

		public static MsgMethodsTable.ParamsDelegate _params = new MsgMethodsTable.ParamsDelegate(MsgMethodsTable.Params);

		/// <summary>
		/// The MsgParamsMarshal result is turned into its native form by MsgParamsMarshaler, as
		/// ParamsDelegate declares.
		/// </summary>
		public static MsgParamsMarshal Params(System.IntPtr i, out Errc ec)
		{
			return (((GCHandle)i).Target as Drasazo.IMsg).Params(out ec);
		}

		public static MsgMethodsTable.SetIdDelegate _setId = new MsgMethodsTable.SetIdDelegate(MsgMethodsTable.SetId);

		/// <summary>
		/// The id arrives as GuidMarshal under default marshalling, since SetIdDelegate names no
		/// marshaler for it, and is converted to a Guid before IMsg sees it.
		/// </summary>
		public static void SetId(System.IntPtr i, GuidMarshal id, out Errc ec)
		{
			(((GCHandle)i).Target as Drasazo.IMsg).SetId((Guid)id, out ec);
		}

		public static MsgMethodsTable.SetTypeDelegate _setType = new MsgMethodsTable.SetTypeDelegate(MsgMethodsTable.SetType);

		/// <summary>
		/// The native caller passes a UTF-8 string pointer; SetTypeDelegate's LPUTF8Str attribute
		/// decodes it into a managed string before this runs.
		/// </summary>
		public static void SetType(System.IntPtr i, string type, out Errc ec)
		{
			(((GCHandle)i).Target as Drasazo.IMsg).SetType(type, out ec);
		}

		public static MsgMethodsTable.SetActionDelegate _setAction = new MsgMethodsTable.SetActionDelegate(MsgMethodsTable.SetAction);

		/// <summary>
		/// The int action is passed through unchanged; any range check belongs to IMsg.SetAction.
		/// </summary>
		public static void SetAction(System.IntPtr i, int action, out Errc ec)
		{
			(((GCHandle)i).Target as Drasazo.IMsg).SetAction(action, out ec);
		}

		public static MsgMethodsTable.GetIdDelegate _getId = new MsgMethodsTable.GetIdDelegate(MsgMethodsTable.GetId);

		/// <summary>
		/// The object's Guid is wrapped in GuidMarshal here and then written out by UUIDMarshaler,
		/// as GetIdDelegate declares.
		/// </summary>
		public static GuidMarshal GetId(System.IntPtr i, out Errc ec)
		{
			return (GuidMarshal)(((GCHandle)i).Target as Drasazo.IMsg).GetId(out ec);
		}

		public static MsgMethodsTable.GetTypeIDelegate _getType = new MsgMethodsTable.GetTypeIDelegate(MsgMethodsTable.GetTypeI);

		/// <summary>
		/// Returns through StringMarshaler, so the native caller gets the string in that
		/// marshaler's format, not as a plain pointer.
		/// </summary>
		public static StringMarshal GetTypeI(System.IntPtr i, out Errc ec)
		{
			return (((GCHandle)i).Target as Drasazo.IMsg).GetTypeI(out ec);
		}

		public static MsgMethodsTable.GetActionDelegate _getAction = new MsgMethodsTable.GetActionDelegate(MsgMethodsTable.GetAction);

		/// <summary>
		/// Plain int return; failures are reported only through ec, not through the return value.
		/// </summary>
		public static int GetAction(System.IntPtr i, out Errc ec)
		{
			return (((GCHandle)i).Target as Drasazo.IMsg).GetAction(out ec);
		}

		public static MsgMethodsTable.GetMessageIdDelegate _getMessageId = new MsgMethodsTable.GetMessageIdDelegate(MsgMethodsTable.GetMessageId);

		/// <summary>
		/// Distinct from GetId: it reads IMsg.GetMessageId, a separate Guid, and returns it the
		/// same way through UUIDMarshaler.
		/// </summary>
		public static GuidMarshal GetMessageId(System.IntPtr i, out Errc ec)
		{
			return (GuidMarshal)(((GCHandle)i).Target as Drasazo.IMsg).GetMessageId(out ec);
		}

		public static MsgMethodsTable.GetStatusDelegate _getStatus = new MsgMethodsTable.GetStatusDelegate(MsgMethodsTable.GetStatus);

		/// <summary>
		/// Plain int status; SetStatus below writes the same value through IMsg.
		/// </summary>
		public static int GetStatus(System.IntPtr i, out Errc ec)
		{
			return (((GCHandle)i).Target as Drasazo.IMsg).GetStatus(out ec);
		}

		public static MsgMethodsTable.SetStatusDelegate _setStatus = new MsgMethodsTable.SetStatusDelegate(MsgMethodsTable.SetStatus);

		public static void SetStatus(System.IntPtr i, int status, out Errc ec)
		{
			(((GCHandle)i).Target as Drasazo.IMsg).SetStatus(status, out ec);
		}

		public static MsgMethodsTable.SetUserTypeDelegate _setUserType = new MsgMethodsTable.SetUserTypeDelegate(MsgMethodsTable.SetUserType);

		/// <summary>
		/// Decoded from UTF-8 like SetType, but stored through IMsg.SetUserType.
		/// </summary>
		public static void SetUserType(System.IntPtr i, string type, out Errc ec)
		{
			(((GCHandle)i).Target as Drasazo.IMsg).SetUserType(type, out ec);
		}

		public static MsgMethodsTable.GetUserTypeDelegate _getUserType = new MsgMethodsTable.GetUserTypeDelegate(MsgMethodsTable.GetUserType);

		/// <summary>
		/// Mirrors SetUserType above; the value goes back out through StringMarshaler.
		/// </summary>
		public static StringMarshal GetUserType(System.IntPtr i, out Errc ec)
		{
			return (((GCHandle)i).Target as Drasazo.IMsg).GetUserType(out ec);
		}

		public static MsgMethodsTable.GetUserIdDelegate _getUserId = new MsgMethodsTable.GetUserIdDelegate(MsgMethodsTable.GetUserId);

		/// <summary>
		/// Guid result converted to GuidMarshal and emitted through UUIDMarshaler, matching how
		/// SetUserId receives it.
		/// </summary>
		public static GuidMarshal GetUserId(System.IntPtr i, out Errc ec)
		{
			return (GuidMarshal)(((GCHandle)i).Target as Drasazo.IMsg).GetUserId(out ec);
		}

		public static MsgMethodsTable.SetUserIdDelegate _setUserId = new MsgMethodsTable.SetUserIdDelegate(MsgMethodsTable.SetUserId);

		/// <summary>
		/// Same conversion path as SetId: GuidMarshal under default marshalling, then an explicit
		/// cast to Guid.
		/// </summary>
		public static void SetUserId(System.IntPtr i, GuidMarshal userId, out Errc ec)
		{
			(((GCHandle)i).Target as Drasazo.IMsg).SetUserId((Guid)userId, out ec);
		}

		public static MsgMethodsTable.GetCompIdDelegate _getCompId = new MsgMethodsTable.GetCompIdDelegate(MsgMethodsTable.GetCompId);

		/// <summary>
		/// Read-only on this table: there is no SetCompId slot, so native code can read this id but
		/// not change it.
		/// </summary>
		public static GuidMarshal GetCompId(System.IntPtr i, out Errc ec)
		{
			return (GuidMarshal)(((GCHandle)i).Target as Drasazo.IMsg).GetCompId(out ec);
		}

		public static MsgMethodsTable.GetSrcCompIdDelegate _getSrcCompId = new MsgMethodsTable.GetSrcCompIdDelegate(MsgMethodsTable.GetSrcCompId);

		/// <summary>
		/// Also read-only here; returned through UUIDMarshaler like the other Guid getters.
		/// </summary>
		public static GuidMarshal GetSrcCompId(System.IntPtr i, out Errc ec)
		{
			return (GuidMarshal)(((GCHandle)i).Target as Drasazo.IMsg).GetSrcCompId(out ec);
		}

		public static MsgMethodsTable.GetFlagsDelegate _getFlags = new MsgMethodsTable.GetFlagsDelegate(MsgMethodsTable.GetFlags);

		/// <summary>
		/// A single byte travels to native code, so the flags fit in eight bits.
		/// </summary>
		public static byte GetFlags(System.IntPtr i, out Errc ec)
		{
			return (((GCHandle)i).Target as Drasazo.IMsg).GetFlags(out ec);
		}

		public static MsgMethodsTable.SetFlagsDelegate _setFlags = new MsgMethodsTable.SetFlagsDelegate(MsgMethodsTable.SetFlags);

		/// <summary>
		/// The byte is passed unchanged; how the bits are read is up to IMsg.SetFlags.
		/// </summary>
		public static void SetFlags(System.IntPtr i, byte flags, out Errc ec)
		{
			(((GCHandle)i).Target as Drasazo.IMsg).SetFlags(flags, out ec);
		}

		public static MsgMethodsTable.CloneDelegate _clone = new MsgMethodsTable.CloneDelegate(MsgMethodsTable.Clone);

		/// <summary>
		/// The copy made by IMsg.Clone goes back through MsgMarshaler, as CloneDelegate declares,
		/// so native code receives it in that marshaler's form.
		/// </summary>
		public static MsgMarshal Clone(System.IntPtr i, out Errc ec)
		{
			return (((GCHandle)i).Target as Drasazo.IMsg).Clone(out ec);
		}

		/// <summary>
		/// Slot positions come from the field order in MsgVTable's own declaration, not from the
		/// order of this initializer, so adding or reordering slots means changing that type to
		/// match the native layout.
		/// </summary>
		public static MsgVTable interopTable = new MsgVTable
		{
			baseVTable = new BaseVTable
			{
				Iid = Marshal.GetFunctionPointerForDelegate<BaseMethods.IidDelegate>(MsgMethodsTable._iid),
				AddReference = Marshal.GetFunctionPointerForDelegate<BaseMethods.ReferenceDelegate>(MsgMethodsTable._addReference),
				ReleaseReference = Marshal.GetFunctionPointerForDelegate<BaseMethods.ReferenceDelegate>(MsgMethodsTable._releaseReference)
			},
			Params = Marshal.GetFunctionPointerForDelegate<MsgMethodsTable.ParamsDelegate>(MsgMethodsTable._params),
			SetId = Marshal.GetFunctionPointerForDelegate<MsgMethodsTable.SetIdDelegate>(MsgMethodsTable._setId),
			SetType = Marshal.GetFunctionPointerForDelegate<MsgMethodsTable.SetTypeDelegate>(MsgMethodsTable._setType),
			SetAction = Marshal.GetFunctionPointerForDelegate<MsgMethodsTable.SetActionDelegate>(MsgMethodsTable._setAction),
			GetId = Marshal.GetFunctionPointerForDelegate<MsgMethodsTable.GetIdDelegate>(MsgMethodsTable._getId),
			GetTypeI = Marshal.GetFunctionPointerForDelegate<MsgMethodsTable.GetTypeIDelegate>(MsgMethodsTable._getType),
			GetAction = Marshal.GetFunctionPointerForDelegate<MsgMethodsTable.GetActionDelegate>(MsgMethodsTable._getAction),
			GetMessageId = Marshal.GetFunctionPointerForDelegate<MsgMethodsTable.GetMessageIdDelegate>(MsgMethodsTable._getMessageId),
			GetStatus = Marshal.GetFunctionPointerForDelegate<MsgMethodsTable.GetStatusDelegate>(MsgMethodsTable._getStatus),
			SetStatus = Marshal.GetFunctionPointerForDelegate<MsgMethodsTable.SetStatusDelegate>(MsgMethodsTable._setStatus),
			SetUserType = Marshal.GetFunctionPointerForDelegate<MsgMethodsTable.SetUserTypeDelegate>(MsgMethodsTable._setUserType),
			GetUserType = Marshal.GetFunctionPointerForDelegate<MsgMethodsTable.GetUserTypeDelegate>(MsgMethodsTable._getUserType),
			GetUserId = Marshal.GetFunctionPointerForDelegate<MsgMethodsTable.GetUserIdDelegate>(MsgMethodsTable._getUserId),
			SetUserId = Marshal.GetFunctionPointerForDelegate<MsgMethodsTable.SetUserIdDelegate>(MsgMethodsTable._setUserId),
			GetCompId = Marshal.GetFunctionPointerForDelegate<MsgMethodsTable.GetCompIdDelegate>(MsgMethodsTable._getCompId),
			GetSrcCompId = Marshal.GetFunctionPointerForDelegate<MsgMethodsTable.GetSrcCompIdDelegate>(MsgMethodsTable._getSrcCompId),
			GetFlags = Marshal.GetFunctionPointerForDelegate<MsgMethodsTable.GetFlagsDelegate>(MsgMethodsTable._getFlags),
			SetFlags = Marshal.GetFunctionPointerForDelegate<MsgMethodsTable.SetFlagsDelegate>(MsgMethodsTable._setFlags),
			Clone = Marshal.GetFunctionPointerForDelegate<MsgMethodsTable.CloneDelegate>(MsgMethodsTable._clone)
		};

		/// <summary>
		/// Pins the table so the garbage collector cannot move it while native code holds its
		/// address.
		/// </summary>
		private static IntPtr MakeTablePtr()
		{
			// The handle is a local and is never stored, so it is never freed and the table stays
			// pinned for as long as the program runs; Pinned needs a type whose layout can be
			// fixed in memory, which the IntPtr fields here allow.
			GCHandle gchandle = GCHandle.Alloc(MsgMethodsTable.interopTable, GCHandleType.Pinned);
			// AddrOfPinnedObject gives the address of the pinned table itself, not of the handle.
			return gchandle.AddrOfPinnedObject();
		}

		/// <summary>
		/// Declared after interopTable so that, by the top-to-bottom order of static initialisers,
		/// every slot is filled before the table is pinned; placed higher, it would pin the table
		/// before its slots are filled.
		/// </summary>
		public static IntPtr interopTablePtr = MsgMethodsTable.MakeTablePtr();

		/// <summary>
		/// Every delegate here uses Cdecl, so native code must call these slots with the cdecl
		/// convention; this one returns the clone through MsgMarshaler.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(MsgMarshaler))]
		public delegate MsgMarshal CloneDelegate(IntPtr interop, out Errc ec);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate int GetActionDelegate(IntPtr interop, out Errc ec);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UUIDMarshaler))]
		public delegate GuidMarshal GetCompIdDelegate(IntPtr interop, out Errc ec);

		/// <summary>
		/// Byte return with no MarshalAs, so one byte goes to native code.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate byte GetFlagsDelegate(IntPtr interop, out Errc ec);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UUIDMarshaler))]
		public delegate GuidMarshal GetIdDelegate(IntPtr interop, out Errc ec);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UUIDMarshaler))]
		public delegate GuidMarshal GetMessageIdDelegate(IntPtr interop, out Errc ec);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UUIDMarshaler))]
		public delegate GuidMarshal GetSrcCompIdDelegate(IntPtr interop, out Errc ec);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate int GetStatusDelegate(IntPtr interop, out Errc ec);

		/// <summary>
		/// Strings returned from these slots go through StringMarshaler rather than default string
		/// marshalling.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringMarshaler))]
		public delegate StringMarshal GetTypeIDelegate(IntPtr interop, out Errc ec);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UUIDMarshaler))]
		public delegate GuidMarshal GetUserIdDelegate(IntPtr interop, out Errc ec);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringMarshaler))]
		public delegate StringMarshal GetUserTypeDelegate(IntPtr interop, out Errc ec);

		/// <summary>
		/// MsgParamsMarshaler decides how the parameters object appears to native code.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(MsgParamsMarshaler))]
		public delegate MsgParamsMarshal ParamsDelegate(IntPtr interop, out Errc ec);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void SetActionDelegate(IntPtr interop, int action, out Errc ec);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void SetFlagsDelegate(IntPtr interop, byte flags, out Errc ec);

		/// <summary>
		/// No MarshalAs on the GuidMarshal argument, so its layout must match what native code
		/// passes by value.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void SetIdDelegate(IntPtr interop, GuidMarshal id, out Errc ec);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void SetStatusDelegate(IntPtr interop, int status, out Errc ec);

		/// <summary>
		/// LPUTF8Str makes the marshaler read a NUL-terminated UTF-8 buffer from native code and
		/// build a new managed string for the call.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void SetTypeDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string type, out Errc ec);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void SetUserIdDelegate(IntPtr interop, GuidMarshal userId, out Errc ec);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void SetUserTypeDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string type, out Errc ec);
	}


	/// <summary>
	/// Wraps IMsgDescription in the same way as MsgMethodsTable wraps IMsg; it has only getters and
	/// yes/no queries, no setters.
	/// </summary>
	public static class MsgDescriptionMethodsTable
	{
		/// <summary>
		/// Like every delegate field in these classes, it must be declared above interopTable so it
		/// is not null when the table reads it.
		/// </summary>
		public static BaseMethods.IidDelegate _iid = new BaseMethods.IidDelegate(MsgDescriptionMethodsTable.Iid);

		/// <summary>
		/// The interface id comes from IMsgDescription.Iid, so native code can tell this table
		/// apart from the IMsg one.
		/// </summary>
		public static GuidMarshal Iid()
		{
			return (GuidMarshal)IMsgDescription.Iid();
		}

		public static BaseMethods.ReferenceDelegate _addReference = new BaseMethods.ReferenceDelegate(MsgDescriptionMethodsTable.AddReference);

		/// <summary>
		/// Same handle recovery as the IMsg wrappers: a handle whose target is not an
		/// IMsgDescription gives null and throws NullReferenceException.
		/// </summary>
		public static uint AddReference(System.IntPtr i)
		{
			return (((GCHandle)i).Target as Drasazo.IMsgDescription).AddReference();
		}

		public static BaseMethods.ReferenceDelegate _releaseReference = new BaseMethods.ReferenceDelegate(MsgDescriptionMethodsTable.ReleaseReference);

		public static uint ReleaseReference(System.IntPtr i)
		{
			return (((GCHandle)i).Target as Drasazo.IMsgDescription).ReleaseReference();
		}

		public static MsgDescriptionMethodsTable.GetTypeIDelegate _getType = new MsgDescriptionMethodsTable.GetTypeIDelegate(MsgDescriptionMethodsTable.GetTypeI);

		/// <summary>
		/// Shares its name with MsgMethodsTable.GetTypeI but uses this class's own delegate type
		/// and forwards to IMsgDescription.
		/// </summary>
		public static StringMarshal GetTypeI(System.IntPtr i, out Errc ec)
		{
			return (((GCHandle)i).Target as Drasazo.IMsgDescription).GetTypeI(out ec);
		}

		public static MsgDescriptionMethodsTable.GetActionDelegate _getAction = new MsgDescriptionMethodsTable.GetActionDelegate(MsgDescriptionMethodsTable.GetAction);

		public static int GetAction(System.IntPtr i, out Errc ec)
		{
			return (((GCHandle)i).Target as Drasazo.IMsgDescription).GetAction(out ec);
		}

		public static MsgDescriptionMethodsTable.LogDelegate _log = new MsgDescriptionMethodsTable.LogDelegate(MsgDescriptionMethodsTable.Log);

		/// <summary>
		/// Returned as one byte because LogDelegate carries MarshalAs I1.
		/// </summary>
		public static bool Log(System.IntPtr i, out Errc ec)
		{
			return (((GCHandle)i).Target as Drasazo.IMsgDescription).Log(out ec);
		}

		public static MsgDescriptionMethodsTable.GetDescriptionDelegate _getDescription = new MsgDescriptionMethodsTable.GetDescriptionDelegate(MsgDescriptionMethodsTable.GetDescription);

		/// <summary>
		/// The description text goes out through StringMarshaler, as GetDescriptionDelegate
		/// declares.
		/// </summary>
		public static StringMarshal GetDescription(System.IntPtr i, out Errc ec)
		{
			return (((GCHandle)i).Target as Drasazo.IMsgDescription).GetDescription(out ec);
		}

		public static MsgDescriptionMethodsTable.GetFontColorDelegate _getFontColor = new MsgDescriptionMethodsTable.GetFontColorDelegate(MsgDescriptionMethodsTable.GetFontColor);

		/// <summary>
		/// Both colour getters hand the int from IMsgDescription over unchanged, with no conversion
		/// in this layer.
		/// </summary>
		public static int GetFontColor(System.IntPtr i, out Errc ec)
		{
			return (((GCHandle)i).Target as Drasazo.IMsgDescription).GetFontColor(out ec);
		}

		public static MsgDescriptionMethodsTable.GetColorDelegate _getColor = new MsgDescriptionMethodsTable.GetColorDelegate(MsgDescriptionMethodsTable.GetColor);

		public static int GetColor(System.IntPtr i, out Errc ec)
		{
			return (((GCHandle)i).Target as Drasazo.IMsgDescription).GetColor(out ec);
		}

		public static MsgDescriptionMethodsTable.GetMessageGroupNumberDelegate _getMessageGroupNumber = new MsgDescriptionMethodsTable.GetMessageGroupNumberDelegate(MsgDescriptionMethodsTable.GetMessageGroupNumber);

		/// <summary>
		/// A plain int, kept apart from GetMessageGroup, which returns a whole marshalled group
		/// object.
		/// </summary>
		public static int GetMessageGroupNumber(System.IntPtr i, out Errc ec)
		{
			return (((GCHandle)i).Target as Drasazo.IMsgDescription).GetMessageGroupNumber(out ec);
		}

		public static MsgDescriptionMethodsTable.GetMessageGroupDelegate _getMessageGroup = new MsgDescriptionMethodsTable.GetMessageGroupDelegate(MsgDescriptionMethodsTable.GetMessageGroup);

		/// <summary>
		/// MessageGroupMarshaler converts the returned MessageGroupMarshal for native code.
		/// </summary>
		public static MessageGroupMarshal GetMessageGroup(System.IntPtr i, out Errc ec)
		{
			return (((GCHandle)i).Target as Drasazo.IMsgDescription).GetMessageGroup(out ec);
		}

		public static MsgDescriptionMethodsTable.HasMsgGroupDelegate _hasMsgGroup = new MsgDescriptionMethodsTable.HasMsgGroupDelegate(MsgDescriptionMethodsTable.HasMsgGroup);

		/// <summary>
		/// One-byte bool, so native code can test it before asking for the group.
		/// </summary>
		public static bool HasMsgGroup(System.IntPtr i, out Errc ec)
		{
			return (((GCHandle)i).Target as Drasazo.IMsgDescription).HasMsgGroup(out ec);
		}

		public static MsgDescriptionMethodsTable.DbLogDelegate _dbLog = new MsgDescriptionMethodsTable.DbLogDelegate(MsgDescriptionMethodsTable.DbLog);

		/// <summary>
		/// Separate from Log: forwards to IMsgDescription.DbLog, and is also marshalled as a single
		/// byte.
		/// </summary>
		public static bool DbLog(System.IntPtr i, out Errc ec)
		{
			return (((GCHandle)i).Target as Drasazo.IMsgDescription).DbLog(out ec);
		}

		public static MsgDescriptionMethodsTable.GetIncidentTypeNumberDelegate _getIncidentTypeNumber = new MsgDescriptionMethodsTable.GetIncidentTypeNumberDelegate(MsgDescriptionMethodsTable.GetIncidentTypeNumber);

		/// <summary>
		/// Plain int passed through unchanged.
		/// </summary>
		public static int GetIncidentTypeNumber(System.IntPtr i, out Errc ec)
		{
			return (((GCHandle)i).Target as Drasazo.IMsgDescription).GetIncidentTypeNumber(out ec);
		}

		/// <summary>
		/// As with MsgVTable, the layout of MsgDescriptionVTable's declaration, not this
		/// initializer, fixes which native slot each pointer fills.
		/// </summary>
		public static MsgDescriptionVTable interopTable = new MsgDescriptionVTable
		{
			baseVTable = new BaseVTable
			{
				Iid = Marshal.GetFunctionPointerForDelegate<BaseMethods.IidDelegate>(MsgDescriptionMethodsTable._iid),
				AddReference = Marshal.GetFunctionPointerForDelegate<BaseMethods.ReferenceDelegate>(MsgDescriptionMethodsTable._addReference),
				ReleaseReference = Marshal.GetFunctionPointerForDelegate<BaseMethods.ReferenceDelegate>(MsgDescriptionMethodsTable._releaseReference)
			},
			GetTypeI = Marshal.GetFunctionPointerForDelegate<MsgDescriptionMethodsTable.GetTypeIDelegate>(MsgDescriptionMethodsTable._getType),
			GetAction = Marshal.GetFunctionPointerForDelegate<MsgDescriptionMethodsTable.GetActionDelegate>(MsgDescriptionMethodsTable._getAction),
			Log = Marshal.GetFunctionPointerForDelegate<MsgDescriptionMethodsTable.LogDelegate>(MsgDescriptionMethodsTable._log),
			GetDescription = Marshal.GetFunctionPointerForDelegate<MsgDescriptionMethodsTable.GetDescriptionDelegate>(MsgDescriptionMethodsTable._getDescription),
			GetFontColor = Marshal.GetFunctionPointerForDelegate<MsgDescriptionMethodsTable.GetFontColorDelegate>(MsgDescriptionMethodsTable._getFontColor),
			GetColor = Marshal.GetFunctionPointerForDelegate<MsgDescriptionMethodsTable.GetColorDelegate>(MsgDescriptionMethodsTable._getColor),
			GetMessageGroupNumber = Marshal.GetFunctionPointerForDelegate<MsgDescriptionMethodsTable.GetMessageGroupNumberDelegate>(MsgDescriptionMethodsTable._getMessageGroupNumber),
			GetMessageGroup = Marshal.GetFunctionPointerForDelegate<MsgDescriptionMethodsTable.GetMessageGroupDelegate>(MsgDescriptionMethodsTable._getMessageGroup),
			HasMsgGroup = Marshal.GetFunctionPointerForDelegate<MsgDescriptionMethodsTable.HasMsgGroupDelegate>(MsgDescriptionMethodsTable._hasMsgGroup),
			DbLog = Marshal.GetFunctionPointerForDelegate<MsgDescriptionMethodsTable.DbLogDelegate>(MsgDescriptionMethodsTable._dbLog),
			GetIncidentTypeNumber = Marshal.GetFunctionPointerForDelegate<MsgDescriptionMethodsTable.GetIncidentTypeNumberDelegate>(MsgDescriptionMethodsTable._getIncidentTypeNumber)
		};

		/// <summary>
		/// Pins this class's table; the handle is again not kept, so the pin is never released.
		/// </summary>
		private static IntPtr MakeTablePtr()
		{
			GCHandle gchandle = GCHandle.Alloc(MsgDescriptionMethodsTable.interopTable, GCHandleType.Pinned);
			return gchandle.AddrOfPinnedObject();
		}

		/// <summary>
		/// Must stay below interopTable so the table is built before it is pinned.
		/// </summary>
		public static IntPtr interopTablePtr = MsgDescriptionMethodsTable.MakeTablePtr();

		/// <summary>
		/// MarshalAs I1 sends a one-byte bool instead of the default four-byte Windows BOOL; native
		/// code must declare these returns as single bytes to read them correctly.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.I1)]
		public delegate bool DbLogDelegate(IntPtr interop, out Errc ec);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate int GetActionDelegate(IntPtr interop, out Errc ec);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate int GetColorDelegate(IntPtr interop, out Errc ec);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringMarshaler))]
		public delegate StringMarshal GetDescriptionDelegate(IntPtr interop, out Errc ec);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate int GetFontColorDelegate(IntPtr interop, out Errc ec);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate int GetIncidentTypeNumberDelegate(IntPtr interop, out Errc ec);

		/// <summary>
		/// The group object crosses through MessageGroupMarshaler rather than default marshalling.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(MessageGroupMarshaler))]
		public delegate MessageGroupMarshal GetMessageGroupDelegate(IntPtr interop, out Errc ec);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate int GetMessageGroupNumberDelegate(IntPtr interop, out Errc ec);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringMarshaler))]
		public delegate StringMarshal GetTypeIDelegate(IntPtr interop, out Errc ec);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.I1)]
		public delegate bool HasMsgGroupDelegate(IntPtr interop, out Errc ec);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.I1)]
		public delegate bool LogDelegate(IntPtr interop, out Errc ec);
	}


	/// <summary>
	/// Wraps IMsgDescriptionCollection with the base slots plus one slot that creates an
	/// enumerator.
	/// </summary>
	public static class MsgDescriptionCollectionMethodsTable
	{
		/// <summary>
		/// Same ordering rule as the other classes: delegate fields first, then the table, then the
		/// pinned pointer.
		/// </summary>
		public static BaseMethods.IidDelegate _iid = new BaseMethods.IidDelegate(MsgDescriptionCollectionMethodsTable.Iid);

		public static GuidMarshal Iid()
		{
			// Reports IMsgDescriptionCollection's own interface id.
			return (GuidMarshal)IMsgDescriptionCollection.Iid();
		}

		public static BaseMethods.ReferenceDelegate _addReference = new BaseMethods.ReferenceDelegate(MsgDescriptionCollectionMethodsTable.AddReference);

		public static uint AddReference(System.IntPtr i)
		{
			// The handle must point to an IMsgDescriptionCollection; any other target makes 'as'
			// return null and the call throw.
			return (((GCHandle)i).Target as Drasazo.IMsgDescriptionCollection).AddReference();
		}

		public static BaseMethods.ReferenceDelegate _releaseReference = new BaseMethods.ReferenceDelegate(MsgDescriptionCollectionMethodsTable.ReleaseReference);

		public static uint ReleaseReference(System.IntPtr i)
		{
			return (((GCHandle)i).Target as Drasazo.IMsgDescriptionCollection).ReleaseReference();
		}

		public static MsgDescriptionCollectionMethodsTable.CreateEnumeratorDelegate _createEnumerator = new MsgDescriptionCollectionMethodsTable.CreateEnumeratorDelegate(MsgDescriptionCollectionMethodsTable.CreateEnumerator);

		/// <summary>
		/// Native code walks the collection only through the enumerator returned here, converted by
		/// MsgDescriptionCollectionEnumeratorMarshaler.
		/// </summary>
		public static MsgDescriptionCollectionEnumeratorMarshal CreateEnumerator(System.IntPtr i, out Errc ec)
		{
			return (((GCHandle)i).Target as Drasazo.IMsgDescriptionCollection).CreateEnumerator(out ec);
		}

		/// <summary>
		/// The smallest of the three tables: the three base slots and CreateEnumerator.
		/// </summary>
		public static MsgDescriptionCollectionVTable interopTable = new MsgDescriptionCollectionVTable
		{
			baseVTable = new BaseVTable
			{
				Iid = Marshal.GetFunctionPointerForDelegate<BaseMethods.IidDelegate>(MsgDescriptionCollectionMethodsTable._iid),
				AddReference = Marshal.GetFunctionPointerForDelegate<BaseMethods.ReferenceDelegate>(MsgDescriptionCollectionMethodsTable._addReference),
				ReleaseReference = Marshal.GetFunctionPointerForDelegate<BaseMethods.ReferenceDelegate>(MsgDescriptionCollectionMethodsTable._releaseReference)
			},
			CreateEnumerator = Marshal.GetFunctionPointerForDelegate<MsgDescriptionCollectionMethodsTable.CreateEnumeratorDelegate>(MsgDescriptionCollectionMethodsTable._createEnumerator)
		};

		/// <summary>
		/// Pins the table for native use and drops the handle, as in the other two classes.
		/// </summary>
		private static IntPtr MakeTablePtr()
		{
			GCHandle gchandle = GCHandle.Alloc(MsgDescriptionCollectionMethodsTable.interopTable, GCHandleType.Pinned);
			return gchandle.AddrOfPinnedObject();
		}

		/// <summary>
		/// Initialised last so that it pins the fully built table.
		/// </summary>
		public static IntPtr interopTablePtr = MsgDescriptionCollectionMethodsTable.MakeTablePtr();

		/// <summary>
		/// Cdecl with a custom return marshaler; the enumerator's native form depends on
		/// MsgDescriptionCollectionEnumeratorMarshaler.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(MsgDescriptionCollectionEnumeratorMarshaler))]
		public delegate MsgDescriptionCollectionEnumeratorMarshal CreateEnumeratorDelegate(IntPtr interop, out Errc ec);
	}
}

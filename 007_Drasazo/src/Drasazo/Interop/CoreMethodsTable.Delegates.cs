/*
 * Declares the delegate types for a native function table, so native function pointers can be
 * turned into delegates and called with the right stack layout and data conversion. Every delegate
 * uses the cdecl convention, takes the IntPtr interop handle first and ends with an out Errc that
 * the native side writes, so the whole table shares one calling pattern. Input strings cross as
 * null-terminated UTF-8 through LPUTF8Str. Structured values, and every string result, go through
 * the named ICustomMarshaler types, which decide how native memory is read and whether it is
 * released. Boolean results are fixed to one byte with I1, and the CA1401 suppression lets these
 * public interop types stay visible.
 */
using System.Collections.Concurrent;
using System.Runtime.InteropServices;

#pragma warning disable CA1401

namespace Drasazo.Interop;

public static partial class CoreMethodsTable
{
    /// <summary>
    /// msg is converted by MsgMarshaler before the native call: the runtime asks that marshaler for
    /// a native pointer and passes only the pointer, so native code never sees the managed
    /// MsgMarshal object.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void SendMsgDelegate(IntPtr interop, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(MsgMarshaler))] MsgMarshal msg, out Errc ec);

    /// <summary>
    /// userType is copied into a UTF-8 buffer that lives only for this call, and a null string
    /// arrives natively as a null pointer; userId uses the default marshaling of GuidMarshal, with
    /// no attribute.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void SetAutoLoginUserDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string userType, GuidMarshal userId, out Errc ec);

    /// <summary>
    /// The comment text is re-encoded as UTF-8, so a non-ASCII character can take several bytes: a
    /// comment of "é" becomes two bytes plus the terminator, three in all.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void SetEventCommentDelegate(IntPtr interop, GuidMarshal msgId, [MarshalAs(UnmanagedType.LPUTF8Str)] string comment, out Errc ec);

    /// <summary>
    /// status is a plain 32-bit int passed by value, so any value from int.MinValue to int.MaxValue
    /// reaches native code unchanged; this declaration applies no range check.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void SetEventStatusDelegate(IntPtr interop, GuidMarshal eventId, int status, [MarshalAs(UnmanagedType.LPUTF8Str)] string userType, GuidMarshal userId, out Errc ec);

    /// <summary>
    /// Three UTF-8 strings and two GuidMarshal values are pushed in declared order, and under cdecl
    /// the caller removes them from the stack after the return, so this order must match the native
    /// prototype exactly or the arguments land in the wrong slots.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void SetLinkDataDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string linkingType, GuidMarshal linkingId, [MarshalAs(UnmanagedType.LPUTF8Str)] string linkedType, GuidMarshal linkedId, [MarshalAs(UnmanagedType.LPUTF8Str)] string data, out Errc ec);

    /// <summary>
    /// Same parameter list as SetLinkDataDelegate, yet a separate delegate type: C# will not assign
    /// an instance of one to the other, so each needs its own conversion from a function pointer.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void SetLinkDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string linkingType, GuidMarshal linkingId, [MarshalAs(UnmanagedType.LPUTF8Str)] string linkedType, GuidMarshal linkedId, [MarshalAs(UnmanagedType.LPUTF8Str)] string data, out Errc ec);

    /// <summary>
    /// objStates goes through StatesMarshaler to build its native form, and after the call the
    /// runtime gives the marshaler's cleanup method that native data.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void SetObjectStatesDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string objType, GuidMarshal id, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StatesMarshaler))] StatesMarshal objStates, out Errc ec);

    /// <summary>
    /// Adds userType and userId after the states of SetPrivateObjectStatesDelegate; delegate types
    /// cannot be overloaded by parameter list, so the suffix 1 is what keeps the two names apart.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void SetPrivateObjectStates1Delegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string objType, GuidMarshal id, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StatesMarshaler))] StatesMarshal objStates, [MarshalAs(UnmanagedType.LPUTF8Str)] string userType, GuidMarshal userId, out Errc ec);

    /// <summary>
    /// Exactly the shape of SetObjectStatesDelegate, kept as a distinct type; objStates is
    /// converted by StatesMarshaler in the same way.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void SetPrivateObjectStatesDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string objType, GuidMarshal id, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StatesMarshaler))] StatesMarshal objStates, out Errc ec);

    /// <summary>
    /// The referrer type/id pair comes before the reference pair; both pairs have the same types,
    /// so swapping them would still compile and only the argument order shows which is which.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void SetReferenceDataDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string referrerType, GuidMarshal referrerId, [MarshalAs(UnmanagedType.LPUTF8Str)] string referenceType, GuidMarshal referenceId, [MarshalAs(UnmanagedType.LPUTF8Str)] string data, out Errc ec);

    /// <summary>
    /// id comes before compName here, the reverse of the string-then-id order most setters in this
    /// table use.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void SetRootLinkDelegate(IntPtr interop, GuidMarshal id, [MarshalAs(UnmanagedType.LPUTF8Str)] string compName, out Errc ec);

    /// <summary>
    /// obj is converted through ObjectExtMarshaler for the call; subscribeType and the int
    /// subscribeAction follow it.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void Subscribe1Delegate(IntPtr interop, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(ObjectExtMarshaler))] ObjectExtMarshal obj, [MarshalAs(UnmanagedType.LPUTF8Str)] string subscribeType, int subscribeAction, out Errc ec);

    /// <summary>
    /// obj plus an int action, with no type string.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void SubscribeByActionDelegate(IntPtr interop, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(ObjectExtMarshaler))] ObjectExtMarshal obj, int action, out Errc ec);

    /// <summary>
    /// obj plus a UTF-8 subscribeType, with no action number.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void SubscribeDelegate(IntPtr interop, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(ObjectExtMarshaler))] ObjectExtMarshal obj, [MarshalAs(UnmanagedType.LPUTF8Str)] string subscribeType, out Errc ec);

    /// <summary>
    /// query reaches native code as raw UTF-8 text with no parameter object, so everything in the
    /// string is passed through exactly as written.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UnsafeExecSqlDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string query, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UnsafeExecSqlParamsDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string query, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(SqlParamsMarshaler))] SqlParamsMarshal @params, out Errc ec);

    /// <summary>
    /// Takes only the handle; the native result pointer goes to SqlParamsMarshaler's
    /// native-to-managed conversion, and that SqlParamsMarshal type is what
    /// UnsafeExecSqlParamsDelegate and UnsafeSqlQueryParamsDelegate accept.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(SqlParamsMarshaler))]
    public delegate SqlParamsMarshal UnsafeSqlCreateParamsDelegate(IntPtr interop, out Errc ec);

    /// <summary>
    /// String results do not use default string marshaling: StringMarshaler receives the native
    /// pointer, so that marshaler decides how the buffer is decoded and whether it is freed.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringMarshaler))]
    public delegate StringMarshal UnsafeSqlGetNameDbmsDelegate(IntPtr interop, out Errc ec);

    /// <summary>
    /// I1 makes the runtime read one byte: 0 gives false and any nonzero byte, such as 1 or 255,
    /// gives true. Without it the default four-byte BOOL would be read, including three bytes the
    /// native function never set.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.I1)]
    public delegate bool UnsafeSqlIsConnectedDelegate(IntPtr interop, out Errc ec);

    /// <summary>
    /// The query goes out as UTF-8 with no parameters; the native result pointer is converted by
    /// DbRecordsetMarshaler.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(DbRecordsetMarshaler))]
    public delegate DbRecordsetMarshal UnsafeSqlQueryDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string query, out Errc ec);

    /// <summary>
    /// UnsafeSqlQueryDelegate with an added SqlParamsMarshal argument, so two custom marshalers run
    /// in one call: SqlParamsMarshaler on the way in and DbRecordsetMarshaler on the way out.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(DbRecordsetMarshaler))]
    public delegate DbRecordsetMarshal UnsafeSqlQueryParamsDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string query, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(SqlParamsMarshaler))] SqlParamsMarshal @params, out Errc ec);

    /// <summary>
    /// Mirrors Subscribe1Delegate, with the same parameter types in the same order, named
    /// unsubscribeType and unsubscribeAction.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void Unsubscribe1Delegate(IntPtr interop, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(ObjectExtMarshaler))] ObjectExtMarshal obj, [MarshalAs(UnmanagedType.LPUTF8Str)] string unsubscribeType, int unsubscribeAction, out Errc ec);

    /// <summary>
    /// Mirrors SubscribeByActionDelegate: the converted obj and an int action.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UnsubscribeByActionDelegate(IntPtr interop, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(ObjectExtMarshaler))] ObjectExtMarshal obj, int action, out Errc ec);

    /// <summary>
    /// Mirrors SubscribeDelegate: the converted obj and a UTF-8 unsubscribeType.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UnsubscribeDelegate(IntPtr interop, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(ObjectExtMarshaler))] ObjectExtMarshal obj, [MarshalAs(UnmanagedType.LPUTF8Str)] string unsubscribeType, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void AddContinuousValueDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string type, GuidMarshal id, [MarshalAs(UnmanagedType.LPUTF8Str)] string tableName, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(ParamsMarshaler))] ParamsMarshal @params, out Errc ec);

    /// <summary>
    /// Same five inputs as SetReferenceDataDelegate, kept as its own delegate type.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void AddObjReferenceDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string referrerType, GuidMarshal referrerId, [MarshalAs(UnmanagedType.LPUTF8Str)] string referenceType, GuidMarshal referenceId, [MarshalAs(UnmanagedType.LPUTF8Str)] string data, out Errc ec);

    /// <summary>
    /// searchData is converted by ParamsMarshaler going in, and the result by
    /// ParamsCollectionMarshaler coming back, so one call drives both marshalers.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(ParamsCollectionMarshaler))]
    public delegate ParamsCollectionMarshal AdditionalTableSearchDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string type, [MarshalAs(UnmanagedType.LPUTF8Str)] string additionalTable, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(ParamsMarshaler))] ParamsMarshal searchData, out Errc ec);

    /// <summary>
    /// passwordHash is passed as ordinary UTF-8 text; this declaration does no hashing, so the
    /// caller supplies the finished value.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void AttachUserRightsDelegate(IntPtr interop, GuidMarshal rightsId, [MarshalAs(UnmanagedType.LPUTF8Str)] string userType, GuidMarshal userId, [MarshalAs(UnmanagedType.LPUTF8Str)] string passwordHash, out Errc ec);

    /// <summary>
    /// The bool result is read as one byte through I1; the type and id pair of the parent are
    /// followed by a childType string.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.I1)]
    public delegate bool CanCreateChildDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string parentType, GuidMarshal parentId, [MarshalAs(UnmanagedType.LPUTF8Str)] string childType, out Errc ec);

    /// <summary>
    /// userType, userId and passwordHash, in that order, with no rights id.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void ChangeCurrentUserDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string userType, GuidMarshal userId, [MarshalAs(UnmanagedType.LPUTF8Str)] string passwordHash, out Errc ec);

    /// <summary>
    /// rightsId comes first, then the user pair; unlike AttachUserRightsDelegate there is no
    /// passwordHash at the end.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void ChangeUserRightsDelegate(IntPtr interop, GuidMarshal rightsId, [MarshalAs(UnmanagedType.LPUTF8Str)] string userType, GuidMarshal userId, out Errc ec);

    /// <summary>
    /// newPassword precedes oldPassword; both are strings, so passing them in the wrong order still
    /// compiles.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void CheckAndChangePasswordUserDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string newPassword, [MarshalAs(UnmanagedType.LPUTF8Str)] string oldPassword, [MarshalAs(UnmanagedType.LPUTF8Str)] string userType, GuidMarshal userId, out Errc ec);

    /// <summary>
    /// The parent pair, then the child pair, with a one-byte bool result.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.I1)]
    public delegate bool CheckChangeParentDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string parentType, GuidMarshal parentId, [MarshalAs(UnmanagedType.LPUTF8Str)] string childType, GuidMarshal childId, out Errc ec);

    /// <summary>
    /// One-byte bool result; the three inputs are the same as those of LoginDelegate.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.I1)]
    public delegate bool CheckUserPasswordDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string userType, GuidMarshal userId, [MarshalAs(UnmanagedType.LPUTF8Str)] string passwordHash, out Errc ec);

    /// <summary>
    /// Handle-only call whose result is built by AdditionalTableCollectionMarshaler.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(AdditionalTableCollectionMarshaler))]
    public delegate AdditionalTableCollectionMarshal CreateAdditionalTableCollectionDelegate(IntPtr interop, out Errc ec);

    /// <summary>
    /// type and name go in as UTF-8; CoreObjectMarshaler converts the returned object.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(CoreObjectMarshaler))]
    public delegate CoreObjectMarshal CreateGlobalObjectDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string type, [MarshalAs(UnmanagedType.LPUTF8Str)] string name, out Errc ec);

    /// <summary>
    /// type and data go in as text; the result goes through IncidentMarshaler, the same marshaler
    /// GetIncidentDelegate uses.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(IncidentMarshaler))]
    public delegate IncidentMarshal CreateIncidentDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string type, [MarshalAs(UnmanagedType.LPUTF8Str)] string data, out Errc ec);

    /// <summary>
    /// Only chainType goes in; LinkChainMarshaler converts the result, as it does for
    /// GetLinkChainByIdDelegate.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(LinkChainMarshaler))]
    public delegate LinkChainMarshal CreateLinkChainDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string chainType, out Errc ec);

    /// <summary>
    /// Takes only the handle and returns through MsgMarshaler, the marshaler SendMsgDelegate and
    /// DispatchMsgDelegate use for their input, so a value from here is the type those two accept.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(MsgMarshaler))]
    public delegate MsgMarshal CreateMsgDelegate(IntPtr interop, out Errc ec);

    /// <summary>
    /// Handle-only; its ParamsMarshal result is the type taken by AddContinuousValueDelegate and
    /// AdditionalTableSearchDelegate.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(ParamsMarshaler))]
    public delegate ParamsMarshal CreateParamsDelegate(IntPtr interop, out Errc ec);

    /// <summary>
    /// Handle-only; its StringCollectionMarshal result is the input type of
    /// GetObjectsCount2Delegate, GetObjectsCount3Delegate and GetPathsDelegate.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringCollectionMarshaler))]
    public delegate StringCollectionMarshal CreateStringCollectionDelegate(IntPtr interop, out Errc ec);

    /// <summary>
    /// Same signature as CreateGlobalObjectDelegate, a separate type.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(CoreObjectMarshaler))]
    public delegate CoreObjectMarshal CreateSystemObjectDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string type, [MarshalAs(UnmanagedType.LPUTF8Str)] string name, out Errc ec);

    /// <summary>
    /// Only a GuidMarshal id and the status.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void DeleteIncidentDelegate(IntPtr interop, GuidMarshal id, out Errc ec);

    /// <summary>
    /// chainId is the only input besides the handle.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void DeleteLinkChainDelegate(IntPtr interop, GuidMarshal chainId, out Errc ec);

    /// <summary>
    /// Both ends are given as full type/id pairs, linking end first.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void DeleteLinkDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string linkingType, GuidMarshal linkingId, [MarshalAs(UnmanagedType.LPUTF8Str)] string linkedType, GuidMarshal linkedId, out Errc ec);

    /// <summary>
    /// Like DeleteLinkDelegate but without linkedId: only linkedType names the far end.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void DeleteLinksByTypeDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string linkingType, GuidMarshal linkingId, [MarshalAs(UnmanagedType.LPUTF8Str)] string linkedType, out Errc ec);

    /// <summary>
    /// The referrer and reference pairs of AddObjReferenceDelegate, without the data string.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void DeleteObjReferenceDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string referrerType, GuidMarshal referrerId, [MarshalAs(UnmanagedType.LPUTF8Str)] string referenceType, GuidMarshal referenceId, out Errc ec);

    /// <summary>
    /// Adds a parent type/id pair after the object's own pair; the suffix 1 separates it from
    /// DeleteObjectDelegate.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void DeleteObject1Delegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string type, GuidMarshal id, [MarshalAs(UnmanagedType.LPUTF8Str)] string parentType, GuidMarshal parentId, out Errc ec);

    /// <summary>
    /// Only the object's type and id.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void DeleteObjectDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string type, GuidMarshal id, out Errc ec);

    /// <summary>
    /// Only the user pair, with no rights id.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void DetachUserRightsDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string userType, GuidMarshal userId, out Errc ec);

    /// <summary>
    /// Same signature as SendMsgDelegate, with msg converted by MsgMarshaler.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void DispatchMsgDelegate(IntPtr interop, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(MsgMarshaler))] MsgMarshal msg, out Errc ec);

    /// <summary>
    /// value travels as an 8-byte IEEE double; the Int32 and String variants below carry the same
    /// query with a 32-bit int or a UTF-8 string instead.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(ObjectCollectionMarshaler))]
    public delegate ObjectCollectionMarshal FindObjectsByParamFloat64Delegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string type, [MarshalAs(UnmanagedType.LPUTF8Str)] string paramName, double value, out Errc ec);

    /// <summary>
    /// value is a 32-bit signed int passed by value.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(ObjectCollectionMarshaler))]
    public delegate ObjectCollectionMarshal FindObjectsByParamInt32Delegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string type, [MarshalAs(UnmanagedType.LPUTF8Str)] string paramName, int value, out Errc ec);

    /// <summary>
    /// All three inputs are UTF-8 strings.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(ObjectCollectionMarshaler))]
    public delegate ObjectCollectionMarshal FindObjectsByParamStringDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string type, [MarshalAs(UnmanagedType.LPUTF8Str)] string paramName, [MarshalAs(UnmanagedType.LPUTF8Str)] string value, out Errc ec);

    /// <summary>
    /// Same inputs as GetContinuousTableDefaultParamsDelegate; ParamsMarshaler converts the result.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(ParamsMarshaler))]
    public delegate ParamsMarshal GetAdditionalTableDefaultParamsDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string type, [MarshalAs(UnmanagedType.LPUTF8Str)] string tableName, out Errc ec);

    /// <summary>
    /// type in, string collection out through StringCollectionMarshaler.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringCollectionMarshaler))]
    public delegate StringCollectionMarshal GetAdditionalTableNamesDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string type, out Errc ec);

    /// <summary>
    /// A plain int result is blittable, so it is returned directly with no marshaler involved.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int GetAllChildrenCountDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string parentType, GuidMarshal parentId, [MarshalAs(UnmanagedType.LPUTF8Str)] string childType, out Errc ec);

    /// <summary>
    /// Handle-only; CoreObjectMarshaler converts the result, as for GetCurrentUserDelegate.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(CoreObjectMarshaler))]
    public delegate CoreObjectMarshal GetAutoLoginUserDelegate(IntPtr interop, out Errc ec);

    /// <summary>
    /// The parent pair and a childType in; LinksMarshaler converts the result.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(LinksMarshaler))]
    public delegate LinksMarshal GetChildLinksDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string parentType, GuidMarshal parentId, [MarshalAs(UnmanagedType.LPUTF8Str)] string childType, out Errc ec);

    /// <summary>
    /// A single compId in; the returned string goes through StringMarshaler.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringMarshaler))]
    public delegate StringMarshal GetCompIpDelegate(IntPtr interop, GuidMarshal compId, out Errc ec);

    /// <summary>
    /// Same input and result handling as GetCompIpDelegate.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringMarshaler))]
    public delegate StringMarshal GetCompNameDelegate(IntPtr interop, GuidMarshal compId, out Errc ec);

    /// <summary>
    /// compId in; ComputerMarshaler converts the result.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(ComputerMarshaler))]
    public delegate ComputerMarshal GetComputerDelegate(IntPtr interop, GuidMarshal compId, out Errc ec);

    /// <summary>
    /// Returns a collection through UuidCollectionMarshaler, a different marshaler from
    /// UUIDMarshaler, which handles single GuidMarshal results.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UuidCollectionMarshaler))]
    public delegate UuidCollectionMarshal GetComputerIdsDelegate(IntPtr interop, out Errc ec);

    /// <summary>
    /// Handle-only; ComputerCollectionMarshaler converts the result.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(ComputerCollectionMarshaler))]
    public delegate ComputerCollectionMarshal GetComputersDelegate(IntPtr interop, out Errc ec);

    /// <summary>
    /// Handle-only; ConfigMarshaler converts the result.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(ConfigMarshaler))]
    public delegate ConfigMarshal GetConfigDelegate(IntPtr interop, out Errc ec);

    /// <summary>
    /// type and tableName in; the result goes through ParamsMarshaler.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(ParamsMarshaler))]
    public delegate ParamsMarshal GetContinuousTableDefaultParamsDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string type, [MarshalAs(UnmanagedType.LPUTF8Str)] string tableName, out Errc ec);

    /// <summary>
    /// Returns a raw 64-bit long with no marshaler; this signature gives the number no fixed
    /// meaning.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate long GetCoreStateDelegate(IntPtr interop, out Errc ec);

    /// <summary>
    /// The uint result covers 0 to 4294967295, so a native value such as 3000000000 stays positive
    /// here rather than wrapping negative as it would in an int.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate uint GetCurrentCountDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string parentType, GuidMarshal parentId, [MarshalAs(UnmanagedType.LPUTF8Str)] string type, out Errc ec);

    /// <summary>
    /// Handle-only; CoreObjectMarshaler converts the result.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(CoreObjectMarshaler))]
    public delegate CoreObjectMarshal GetCurrentUserDelegate(IntPtr interop, out Errc ec);

    /// <summary>
    /// type in; StringMarshaler handles the result.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringMarshaler))]
    public delegate StringMarshal GetDescriptionByIncidentTypeDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string type, out Errc ec);

    /// <summary>
    /// Same shape as GetDescriptionByIncidentTypeDelegate.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringMarshaler))]
    public delegate StringMarshal GetDescriptionByTypeDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string type, out Errc ec);

    /// <summary>
    /// msgId in; the returned text goes through StringMarshaler.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringMarshaler))]
    public delegate StringMarshal GetEventCommentDelegate(IntPtr interop, GuidMarshal msgId, out Errc ec);

    /// <summary>
    /// msgId in; the result goes through ParamsMarshaler rather than a string marshaler.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(ParamsMarshaler))]
    public delegate ParamsMarshal GetEventFromProtocolDelegate(IntPtr interop, GuidMarshal msgId, out Errc ec);

    /// <summary>
    /// type in; ObjectCollectionMarshaler converts the result.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(ObjectCollectionMarshaler))]
    public delegate ObjectCollectionMarshal GetGlobalObjectsDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string type, out Errc ec);

    /// <summary>
    /// Handle-only; StringCollectionMarshaler result.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringCollectionMarshaler))]
    public delegate StringCollectionMarshal GetGlobalTypesDelegate(IntPtr interop, out Errc ec);

    /// <summary>
    /// type in, string result through StringMarshaler.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringMarshaler))]
    public delegate StringMarshal GetGroupByTypeDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string type, out Errc ec);

    /// <summary>
    /// Same shape as GetGroupByTypeDelegate.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringMarshaler))]
    public delegate StringMarshal GetImageByTypeDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string type, out Errc ec);

    /// <summary>
    /// id in; IncidentMarshaler converts the result.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(IncidentMarshaler))]
    public delegate IncidentMarshal GetIncidentDelegate(IntPtr interop, GuidMarshal id, out Errc ec);

    /// <summary>
    /// Looks up by an int number rather than by a type string; the suffix 1 separates it from
    /// GetIncidentTypeDelegate.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(IncidentTypeMarshaler))]
    public delegate IncidentTypeMarshal GetIncidentType1Delegate(IntPtr interop, int number, out Errc ec);

    /// <summary>
    /// type string in; IncidentTypeMarshaler converts the result.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(IncidentTypeMarshaler))]
    public delegate IncidentTypeMarshal GetIncidentTypeDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string type, out Errc ec);

    /// <summary>
    /// Handle-only; IncidentTypeCollectionMarshaler result.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(IncidentTypeCollectionMarshaler))]
    public delegate IncidentTypeCollectionMarshal GetIncidentTypesDelegate(IntPtr interop, out Errc ec);

    /// <summary>
    /// msgId in; IncidentCollectionMarshaler converts the result.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(IncidentCollectionMarshaler))]
    public delegate IncidentCollectionMarshal GetIncidentsByMessageDelegate(IntPtr interop, GuidMarshal msgId, out Errc ec);

    /// <summary>
    /// Object type/id pair in; same result marshaler as GetIncidentsByMessageDelegate.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(IncidentCollectionMarshaler))]
    public delegate IncidentCollectionMarshal GetIncidentsByObjectDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string objType, GuidMarshal objId, out Errc ec);

    /// <summary>
    /// type in; incident collection out.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(IncidentCollectionMarshaler))]
    public delegate IncidentCollectionMarshal GetIncidentsByTypeDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string type, out Errc ec);

    /// <summary>
    /// Handle-only; incident collection out.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(IncidentCollectionMarshaler))]
    public delegate IncidentCollectionMarshal GetIncidentsDelegate(IntPtr interop, out Errc ec);

    /// <summary>
    /// from is passed as a raw 64-bit long; this signature gives it no unit.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(IncidentCollectionMarshaler))]
    public delegate IncidentCollectionMarshal GetIncidentsFromTimeDelegate(IntPtr interop, long from, out Errc ec);

    /// <summary>
    /// chainId in; LinkChainMarshaler result.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(LinkChainMarshaler))]
    public delegate LinkChainMarshal GetLinkChainByIdDelegate(IntPtr interop, GuidMarshal chainId, out Errc ec);

    /// <summary>
    /// Object pair in; LinkChainCollectionMarshaler result.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(LinkChainCollectionMarshaler))]
    public delegate LinkChainCollectionMarshal GetLinkChainsByObjDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string objType, GuidMarshal objId, out Errc ec);

    /// <summary>
    /// chainType leads, then the object pair.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(LinkChainCollectionMarshaler))]
    public delegate LinkChainCollectionMarshal GetLinkChainsByTypeAndObjDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string chainType, [MarshalAs(UnmanagedType.LPUTF8Str)] string objType, GuidMarshal objId, out Errc ec);

    /// <summary>
    /// chainType only.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(LinkChainCollectionMarshaler))]
    public delegate LinkChainCollectionMarshal GetLinkChainsByTypeDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string chainType, out Errc ec);

    /// <summary>
    /// Both link ends in; the result string goes through StringMarshaler.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringMarshaler))]
    public delegate StringMarshal GetLinkDataDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string linkingType, GuidMarshal linkingId, [MarshalAs(UnmanagedType.LPUTF8Str)] string linkedType, GuidMarshal linkedId, out Errc ec);

    /// <summary>
    /// Two type strings in, no ids; ObjectCollectionMarshaler result.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(ObjectCollectionMarshaler))]
    public delegate ObjectCollectionMarshal GetLinkedByObjectTypesDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string linkingType, [MarshalAs(UnmanagedType.LPUTF8Str)] string linkedType, out Errc ec);

    /// <summary>
    /// The linking pair plus linkedPrototype.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(ObjectCollectionMarshaler))]
    public delegate ObjectCollectionMarshal GetLinkedObjectsByLinkingAndPrototypeDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string linkingType, GuidMarshal linkingId, [MarshalAs(UnmanagedType.LPUTF8Str)] string linkedPrototype, out Errc ec);

    /// <summary>
    /// The linking pair plus linkedType.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(ObjectCollectionMarshaler))]
    public delegate ObjectCollectionMarshal GetLinkedObjectsByLinkingAndTypeDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string linkingType, GuidMarshal linkingId, [MarshalAs(UnmanagedType.LPUTF8Str)] string linkedType, out Errc ec);

    /// <summary>
    /// Same inputs as GetLinkedByObjectTypesDelegate, a separate type.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(ObjectCollectionMarshaler))]
    public delegate ObjectCollectionMarshal GetLinkingByObjectTypesDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string linkingType, [MarshalAs(UnmanagedType.LPUTF8Str)] string linkedType, out Errc ec);

    /// <summary>
    /// The linked pair only.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(ObjectCollectionMarshaler))]
    public delegate ObjectCollectionMarshal GetLinkingDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string linkedType, GuidMarshal linkedId, out Errc ec);

    /// <summary>
    /// The linked pair plus linkingPrototype.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(ObjectCollectionMarshaler))]
    public delegate ObjectCollectionMarshal GetLinkingObjectsByLinkedAndPrototypeDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string linkedType, GuidMarshal linkedId, [MarshalAs(UnmanagedType.LPUTF8Str)] string linkingPrototype, out Errc ec);

    /// <summary>
    /// The linked pair plus linkingType; the result comes back as an object collection, not as
    /// links.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(ObjectCollectionMarshaler))]
    public delegate ObjectCollectionMarshal GetLinkingObjectsByLinkedAndTypeDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string linkedType, GuidMarshal linkedId, [MarshalAs(UnmanagedType.LPUTF8Str)] string linkingType, out Errc ec);

    /// <summary>
    /// Same inputs as GetLinkingObjectsByLinkedAndPrototypeDelegate, but returns LinksMarshal
    /// through LinksMarshaler.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(LinksMarshaler))]
    public delegate LinksMarshal GetLinksByLinkedObjectAndPrototypeDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string linkedType, GuidMarshal linkedId, [MarshalAs(UnmanagedType.LPUTF8Str)] string linkingPrototype, out Errc ec);

    /// <summary>
    /// Same inputs as GetLinkingObjectsByLinkedAndTypeDelegate, with a LinksMarshaler result.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(LinksMarshaler))]
    public delegate LinksMarshal GetLinksByLinkedObjectAndTypeDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string linkedType, GuidMarshal linkedId, [MarshalAs(UnmanagedType.LPUTF8Str)] string linkingType, out Errc ec);

    /// <summary>
    /// The linked pair only; links out.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(LinksMarshaler))]
    public delegate LinksMarshal GetLinksByLinkedObjectDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string linkedType, GuidMarshal linkedId, out Errc ec);

    /// <summary>
    /// The linking pair plus linkedPrototype; links out.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(LinksMarshaler))]
    public delegate LinksMarshal GetLinksByLinkingObjectAndPrototypeDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string linkingType, GuidMarshal linkingId, [MarshalAs(UnmanagedType.LPUTF8Str)] string linkedPrototype, out Errc ec);

    /// <summary>
    /// The linking pair plus linkedType; links out.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(LinksMarshaler))]
    public delegate LinksMarshal GetLinksByLinkingObjectAndTypeDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string linkingType, GuidMarshal linkingId, [MarshalAs(UnmanagedType.LPUTF8Str)] string linkedType, out Errc ec);

    /// <summary>
    /// The linking pair only; links out.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(LinksMarshaler))]
    public delegate LinksMarshal GetLinksByLinkingObjectDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string linkingType, GuidMarshal linkingId, out Errc ec);

    /// <summary>
    /// Two type strings, no ids; links out.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(LinksMarshaler))]
    public delegate LinksMarshal GetLinksByObjectTypesDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string linkingType, [MarshalAs(UnmanagedType.LPUTF8Str)] string linkedType, out Errc ec);

    /// <summary>
    /// Despite the Links name, the result is converted by ObjectCollectionMarshaler, not
    /// LinksMarshaler.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(ObjectCollectionMarshaler))]
    public delegate ObjectCollectionMarshal GetLinksByTypeDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string linkingType, GuidMarshal linkingId, out Errc ec);

    /// <summary>
    /// Two GuidMarshal values sit together after linkingType, linkingId then excludedLinkedId; both
    /// have the same type, so their order is not checked by the compiler.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringCollectionMarshaler))]
    public delegate StringCollectionMarshal GetLinksDataByPrototypeDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string linkingType, GuidMarshal linkingId, GuidMarshal excludedLinkedId, [MarshalAs(UnmanagedType.LPUTF8Str)] string prototype, out Errc ec);

    /// <summary>
    /// The GuidMarshal result goes through UUIDMarshaler, while GuidMarshal parameters elsewhere in
    /// this table use default marshaling with no attribute.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UUIDMarshaler))]
    public delegate GuidMarshal GetLocalCompIdDelegate(IntPtr interop, out Errc ec);

    /// <summary>
    /// Handle-only; StringMarshaler result.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringMarshaler))]
    public delegate StringMarshal GetLocalCompNameDelegate(IntPtr interop, out Errc ec);

    /// <summary>
    /// Two type strings in; plain int result.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int GetMaxChildCountByObjectsTypesDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string parentType, [MarshalAs(UnmanagedType.LPUTF8Str)] string childType, out Errc ec);

    /// <summary>
    /// type in; plain int result.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int GetMaxChildCountByTypeDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string type, out Errc ec);

    /// <summary>
    /// Same shape as GetMaxChildCountByTypeDelegate.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int GetMaxCountByTypeDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string type, out Errc ec);

    /// <summary>
    /// type and an int action in; MsgDescriptionMarshaler converts the result.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(MsgDescriptionMarshaler))]
    public delegate MsgDescriptionMarshal GetMessageDescriptionEntryDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string type, int action, out Errc ec);

    /// <summary>
    /// An int group in; MsgDescriptionCollectionMarshaler converts the result.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(MsgDescriptionCollectionMarshaler))]
    public delegate MsgDescriptionCollectionMarshal GetMessageDescriptionsByGroupDelegate(IntPtr interop, int group, out Errc ec);

    /// <summary>
    /// type in; same result marshaler as GetMessageDescriptionsByGroupDelegate.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(MsgDescriptionCollectionMarshaler))]
    public delegate MsgDescriptionCollectionMarshal GetMessageDescriptionsByTypeDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string type, out Errc ec);

    /// <summary>
    /// Both filters together: type first, then the int group.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(MsgDescriptionCollectionMarshaler))]
    public delegate MsgDescriptionCollectionMarshal GetMessageDescriptionsByTypeGroupDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string type, int group, out Errc ec);

    /// <summary>
    /// Handle-only; message description collection out.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(MsgDescriptionCollectionMarshaler))]
    public delegate MsgDescriptionCollectionMarshal GetMessageDescriptionsDelegate(IntPtr interop, out Errc ec);

    /// <summary>
    /// name in; MessageGroupMarshaler converts the result.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(MessageGroupMarshaler))]
    public delegate MessageGroupMarshal GetMessageGroupByNameDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string name, out Errc ec);

    /// <summary>
    /// An int number in place of the name; same result marshaler.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(MessageGroupMarshaler))]
    public delegate MessageGroupMarshal GetMessageGroupByNumberDelegate(IntPtr interop, int number, out Errc ec);

    /// <summary>
    /// Handle-only; MessageGroupCollectionMarshaler result.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(MessageGroupCollectionMarshaler))]
    public delegate MessageGroupCollectionMarshal GetMessageGroupsDelegate(IntPtr interop, out Errc ec);

    /// <summary>
    /// type in; ParamsCollectionMarshaler converts the result.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(ParamsCollectionMarshaler))]
    public delegate ParamsCollectionMarshal GetMessagesByTypeDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string type, out Errc ec);

    /// <summary>
    /// type in; StringMarshaler result.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringMarshaler))]
    public delegate StringMarshal GetMetaByTypeDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string type, out Errc ec);

    /// <summary>
    /// Same shape as GetMetaByTypeDelegate.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringMarshaler))]
    public delegate StringMarshal GetModuleByTypeDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string type, out Errc ec);

    /// <summary>
    /// type and an int action in; string result.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringMarshaler))]
    public delegate StringMarshal GetMsgDescriptionDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string type, int action, out Errc ec);

    /// <summary>
    /// The 8-byte double result is returned directly with no marshaler; the Int32 and String
    /// variants take the same three inputs.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate double GetMsgParamFloat64Delegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string type, int action, [MarshalAs(UnmanagedType.LPUTF8Str)] string paramName, out Errc ec);

    /// <summary>
    /// Plain int result for the same type, action and paramName inputs.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int GetMsgParamInt32Delegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string type, int action, [MarshalAs(UnmanagedType.LPUTF8Str)] string paramName, out Errc ec);

    /// <summary>
    /// The same inputs with a StringMarshaler result.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringMarshaler))]
    public delegate StringMarshal GetMsgParamStringDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string type, int action, [MarshalAs(UnmanagedType.LPUTF8Str)] string paramName, out Errc ec);

    /// <summary>
    /// type in; StringMarshaler result.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringMarshaler))]
    public delegate StringMarshal GetNameByIncidentTypeDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string type, out Errc ec);

    /// <summary>
    /// Same shape as GetNameByIncidentTypeDelegate.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringMarshaler))]
    public delegate StringMarshal GetNameByTypeDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string type, out Errc ec);

    /// <summary>
    /// Object pair in; the GuidMarshal result goes through UUIDMarshaler.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UUIDMarshaler))]
    public delegate GuidMarshal GetObjectCompIdDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string objType, GuidMarshal id, out Errc ec);

    /// <summary>
    /// type in; ParamsMarshaler result.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(ParamsMarshaler))]
    public delegate ParamsMarshal GetObjectDefaultParamsDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string type, out Errc ec);

    /// <summary>
    /// type and id in; CoreObjectMarshaler converts the result.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(CoreObjectMarshaler))]
    public delegate CoreObjectMarshal GetObjectDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string type, GuidMarshal id, out Errc ec);

    /// <summary>
    /// Object pair in; StatesMarshaler converts the result, the same marshaler the state setters
    /// use for input.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StatesMarshaler))]
    public delegate StatesMarshal GetObjectStatesDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string objType, GuidMarshal id, out Errc ec);

    /// <summary>
    /// type and compId in; object collection out.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(ObjectCollectionMarshaler))]
    public delegate ObjectCollectionMarshal GetObjectsByCompIdDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string type, GuidMarshal compId, out Errc ec);

    /// <summary>
    /// prototype only.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(ObjectCollectionMarshaler))]
    public delegate ObjectCollectionMarshal GetObjectsByPrototypeDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string prototype, out Errc ec);

    /// <summary>
    /// type plus parentType, both strings; the suffix 1 separates it from GetObjectsByTypeDelegate.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(ObjectCollectionMarshaler))]
    public delegate ObjectCollectionMarshal GetObjectsByType1Delegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string type, [MarshalAs(UnmanagedType.LPUTF8Str)] string parentType, out Errc ec);

    /// <summary>
    /// type only.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(ObjectCollectionMarshaler))]
    public delegate ObjectCollectionMarshal GetObjectsByTypeDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string type, out Errc ec);

    /// <summary>
    /// type and compId in; plain int count.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int GetObjectsCount1Delegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string type, GuidMarshal compId, out Errc ec);

    /// <summary>
    /// types is converted by StringCollectionMarshaler on the way in, so the collection's native
    /// form exists only for this call.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int GetObjectsCount2Delegate(IntPtr interop, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringCollectionMarshaler))] StringCollectionMarshal types, out Errc ec);

    /// <summary>
    /// Combines the types collection of GetObjectsCount2Delegate with a compId.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int GetObjectsCount3Delegate(IntPtr interop, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringCollectionMarshaler))] StringCollectionMarshal types, GuidMarshal compId, out Errc ec);

    /// <summary>
    /// type only; plain int result.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int GetObjectsCountDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string type, out Errc ec);

    /// <summary>
    /// Two type strings in; LinksMarshaler result.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(LinksMarshaler))]
    public delegate LinksMarshal GetParentChildLinksDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string parentType, [MarshalAs(UnmanagedType.LPUTF8Str)] string childType, out Errc ec);

    /// <summary>
    /// The child pair in; links out.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(LinksMarshaler))]
    public delegate LinksMarshal GetParentLinksDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string childType, GuidMarshal childId, out Errc ec);

    /// <summary>
    /// A StringCollectionMarshal goes in as parentTypes and ObjPathCollectionMarshaler converts the
    /// result, so two different custom marshalers run in this call.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(ObjPathCollectionMarshaler))]
    public delegate ObjPathCollectionMarshal GetPathsDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string type, GuidMarshal id, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringCollectionMarshaler))] StringCollectionMarshal parentTypes, out Errc ec);

    /// <summary>
    /// linkingType in; string collection out.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringCollectionMarshaler))]
    public delegate StringCollectionMarshal GetPossibleChildTypesDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string linkingType, out Errc ec);

    /// <summary>
    /// type in; StringTableMarshaler converts the result, the only use of that marshaler in this
    /// table.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringTableMarshaler))]
    public delegate StringTableMarshal GetPossibleLinkChainsDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string type, out Errc ec);

    /// <summary>
    /// linkedType in; string collection out.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringCollectionMarshaler))]
    public delegate StringCollectionMarshal GetPossibleLinkingTypesDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string linkedType, out Errc ec);

    /// <summary>
    /// Same shape as GetPossibleChildTypesDelegate.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringCollectionMarshaler))]
    public delegate StringCollectionMarshal GetPossibleLinksDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string linkingType, out Errc ec);

    /// <summary>
    /// type in; string collection out.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringCollectionMarshaler))]
    public delegate StringCollectionMarshal GetPossibleMasterTypesDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string type, out Errc ec);

    /// <summary>
    /// linkingType in, same shape as GetPossibleChildTypesDelegate.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringCollectionMarshaler))]
    public delegate StringCollectionMarshal GetPossibleParentTypesDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string linkingType, out Errc ec);

    /// <summary>
    /// referrerType in; string collection out.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringCollectionMarshaler))]
    public delegate StringCollectionMarshal GetPossibleReferenceTypesDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string referrerType, out Errc ec);

    /// <summary>
    /// referenceType in; string collection out.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringCollectionMarshaler))]
    public delegate StringCollectionMarshal GetPossibleReferrerTypesDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string referenceType, out Errc ec);

    /// <summary>
    /// Same shape as GetPossibleMasterTypesDelegate.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringCollectionMarshaler))]
    public delegate StringCollectionMarshal GetPossibleSlaveTypesDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string type, out Errc ec);

    /// <summary>
    /// Object pair in; StatesMarshaler result.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StatesMarshaler))]
    public delegate StatesMarshal GetPrivateObjectStatesDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string objType, GuidMarshal id, out Errc ec);

    /// <summary>
    /// stateGroup is an unsigned 32-bit value and state a 16-bit ushort, so state can range from 0
    /// to 65535 here.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int GetPrivateStatePriorityDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string type, uint stateGroup, ushort state, out Errc ec);

    /// <summary>
    /// objType in; StatesGroupsMarshaler converts the result.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StatesGroupsMarshaler))]
    public delegate StatesGroupsMarshal GetPrivateStatesGroupsDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string objType, out Errc ec);

    /// <summary>
    /// type in; string collection out.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringCollectionMarshaler))]
    public delegate StringCollectionMarshal GetPrototypesByTypeDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string type, out Errc ec);

    /// <summary>
    /// Handle-only; string collection out.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringCollectionMarshaler))]
    public delegate StringCollectionMarshal GetPrototypesDelegate(IntPtr interop, out Errc ec);

    /// <summary>
    /// Both reference pairs in; StringMarshaler result.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringMarshaler))]
    public delegate StringMarshal GetReferenceDataDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string referrerType, GuidMarshal referrerId, [MarshalAs(UnmanagedType.LPUTF8Str)] string referenceType, GuidMarshal referenceId, out Errc ec);

    /// <summary>
    /// Two type strings, no ids; links out.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(LinksMarshaler))]
    public delegate LinksMarshal GetReferenceLinksDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string referrerType, [MarshalAs(UnmanagedType.LPUTF8Str)] string referenceType, out Errc ec);

    /// <summary>
    /// The referrer pair plus referenceType; the suffix 1 separates it from
    /// GetReferencedObjectsDelegate.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(ObjectCollectionMarshaler))]
    public delegate ObjectCollectionMarshal GetReferencedObjects1Delegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string referrerType, GuidMarshal referrerId, [MarshalAs(UnmanagedType.LPUTF8Str)] string referenceType, out Errc ec);

    /// <summary>
    /// The referrer pair only.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(ObjectCollectionMarshaler))]
    public delegate ObjectCollectionMarshal GetReferencedObjectsDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string referrerType, GuidMarshal referrerId, out Errc ec);

    /// <summary>
    /// The reference pair plus referrerType.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(ObjectCollectionMarshaler))]
    public delegate ObjectCollectionMarshal GetReferrerObjects1Delegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string referenceType, GuidMarshal referenceId, [MarshalAs(UnmanagedType.LPUTF8Str)] string referrerType, out Errc ec);

    /// <summary>
    /// The reference pair only.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(ObjectCollectionMarshaler))]
    public delegate ObjectCollectionMarshal GetReferrerObjectsDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string referenceType, GuidMarshal referenceId, out Errc ec);

    /// <summary>
    /// An unsigned 32-bit result returned directly.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate uint GetRevisionDelegate(IntPtr interop, out Errc ec);

    /// <summary>
    /// id in; CoreRightsMarshaler converts the result.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(CoreRightsMarshaler))]
    public delegate CoreRightsMarshal GetRightsDelegate(IntPtr interop, GuidMarshal id, out Errc ec);

    /// <summary>
    /// id in; string collection out.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringCollectionMarshaler))]
    public delegate StringCollectionMarshal GetRootLinksDelegate(IntPtr interop, GuidMarshal id, out Errc ec);

    /// <summary>
    /// Handle-only; string collection out.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringCollectionMarshaler))]
    public delegate StringCollectionMarshal GetRootTypesDelegate(IntPtr interop, out Errc ec);

    /// <summary>
    /// type in; plain int result.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int GetSortPriorityByTypeDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string type, out Errc ec);

    /// <summary>
    /// state is a byte here, 0 to 255, while GetStatePriorityDelegate takes a 16-bit ushort; a
    /// state of 300 fits that call but not this one.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringMarshaler))]
    public delegate StringMarshal GetStateDescriptionDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string type, uint stateGroup, byte state, out Errc ec);

    /// <summary>
    /// stateGroup is a signed int here, unlike the uint of GetStateDescriptionDelegate; both are 32
    /// bits wide, so the bit pattern passed is the same.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringMarshaler))]
    public delegate StringMarshal GetStateImageDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string type, int stateGroup, byte state, out Errc ec);

    /// <summary>
    /// uint stateGroup and ushort state, the same widths as GetPrivateStatePriorityDelegate.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int GetStatePriorityDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string type, uint stateGroup, ushort state, out Errc ec);

    /// <summary>
    /// objType in; StatesGroupsMarshaler result.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StatesGroupsMarshaler))]
    public delegate StatesGroupsMarshal GetStatesGroupsDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string objType, out Errc ec);

    /// <summary>
    /// Handle-only; StringMarshaler result.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringMarshaler))]
    public delegate StringMarshal GetSubsystemDelegate(IntPtr interop, out Errc ec);

    /// <summary>
    /// paramName in; one-byte bool result through I1.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.I1)]
    public delegate bool GetSystemConfigParamBoolDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string paramName, out Errc ec);

    /// <summary>
    /// The same lookup with a plain int result.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int GetSystemConfigParamInt32Delegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string paramName, out Errc ec);

    /// <summary>
    /// The same lookup with a StringMarshaler result.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringMarshaler))]
    public delegate StringMarshal GetSystemConfigParamStringDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string paramName, out Errc ec);

    /// <summary>
    /// Handle-only; string result.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringMarshaler))]
    public delegate StringMarshal GetSystemNameDelegate(IntPtr interop, out Errc ec);

    /// <summary>
    /// compName in; string collection out.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringCollectionMarshaler))]
    public delegate StringCollectionMarshal GetSystemSchemeDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string compName, out Errc ec);

    /// <summary>
    /// Handle-only; string result.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringMarshaler))]
    public delegate StringMarshal GetSystemTypeDelegate(IntPtr interop, out Errc ec);

    /// <summary>
    /// group is passed as a UTF-8 string, not as a number.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringMarshaler))]
    public delegate StringMarshal GetTypeGroupDescriptionDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string group, out Errc ec);

    /// <summary>
    /// Same shape as GetTypeGroupDescriptionDelegate.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringMarshaler))]
    public delegate StringMarshal GetTypeGroupNameDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string group, out Errc ec);

    /// <summary>
    /// group in; plain int result.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int GetTypeGroupSortPriorityDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string group, out Errc ec);

    /// <summary>
    /// Handle-only; string collection out.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringCollectionMarshaler))]
    public delegate StringCollectionMarshal GetTypeGroupsDelegate(IntPtr interop, out Errc ec);

    /// <summary>
    /// group in; string collection out.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringCollectionMarshaler))]
    public delegate StringCollectionMarshal GetTypesByGroupDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string group, out Errc ec);

    /// <summary>
    /// platformType is an unsigned 32-bit value passed by value.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringCollectionMarshaler))]
    public delegate StringCollectionMarshal GetTypesByPlatformTypeDelegate(IntPtr interop, uint platformType, out Errc ec);

    /// <summary>
    /// prototype in; string collection out.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringCollectionMarshaler))]
    public delegate StringCollectionMarshal GetTypesByPrototypeDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string prototype, out Errc ec);

    /// <summary>
    /// Handle-only; string collection out.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringCollectionMarshaler))]
    public delegate StringCollectionMarshal GetTypesDelegate(IntPtr interop, out Errc ec);

    /// <summary>
    /// User pair in; the GuidMarshal result goes through UUIDMarshaler.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UUIDMarshaler))]
    public delegate GuidMarshal GetUserRightsIdDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string userType, GuidMarshal userId, out Errc ec);

    /// <summary>
    /// compId in; object collection out.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(ObjectCollectionMarshaler))]
    public delegate ObjectCollectionMarshal GetUsersByCompIdDelegate(IntPtr interop, GuidMarshal compId, out Errc ec);

    /// <summary>
    /// rightsId in; object collection out.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(ObjectCollectionMarshaler))]
    public delegate ObjectCollectionMarshal GetUsersByRightsDelegate(IntPtr interop, GuidMarshal rightsId, out Errc ec);

    /// <summary>
    /// Handle-only; object collection out.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(ObjectCollectionMarshaler))]
    public delegate ObjectCollectionMarshal GetUsersDelegate(IntPtr interop, out Errc ec);

    /// <summary>
    /// One-byte bool result, with the handle as the only input.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.I1)]
    public delegate bool IsDbConnectedDelegate(IntPtr interop, out Errc ec);

    /// <summary>
    /// Same shape as IsDbConnectedDelegate.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.I1)]
    public delegate bool IsDemoDelegate(IntPtr interop, out Errc ec);

    /// <summary>
    /// Same shape as IsDbConnectedDelegate.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.I1)]
    public delegate bool IsKeyDelegate(IntPtr interop, out Errc ec);

    /// <summary>
    /// sessionId and a UTF-8 data string go in, and a string comes back through StringMarshaler, so
    /// text flows in both directions in one call.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringMarshaler))]
    public delegate StringMarshal LicenseExchangeDelegate(IntPtr interop, GuidMarshal sessionId, [MarshalAs(UnmanagedType.LPUTF8Str)] string data, out Errc ec);

    /// <summary>
    /// userType, userId and passwordHash, in the same order as CheckUserPasswordDelegate, with no
    /// result value beyond the status.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void LoginDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string userType, GuidMarshal userId, [MarshalAs(UnmanagedType.LPUTF8Str)] string passwordHash, out Errc ec);

    /// <summary>
    /// Exactly the parameter list of LoginDelegate, kept as a separate delegate type.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void LogoutDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string userType, GuidMarshal userId, [MarshalAs(UnmanagedType.LPUTF8Str)] string passwordHash, out Errc ec);
}

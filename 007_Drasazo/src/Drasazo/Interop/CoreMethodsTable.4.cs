using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using OnixLabs.Core.Linq;
using OnixLabs.Core.Text;

#pragma warning disable CA1401

namespace Drasazo.Interop;

public static partial class CoreMethodsTable
{
    /// <summary>
    /// Every signature here uses Cdecl and reports failure only through the trailing out Errc, so
    /// each native entry point must match both. A calling-convention mismatch corrupts the stack on
    /// x86. The first argument is the interop handle, passed on every call.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void SendMsgDelegate(IntPtr interop, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(MsgMarshaler))] MsgMarshal msg, out Errc ec);

    /// <summary>
    /// Strings marked LPUTF8Str reach native code as null-terminated UTF-8, so a string holding a
    /// null character is cut short on the native side.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void SetAutoLoginUserDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string userType, GuidMarshal userId, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void SetEventCommentDelegate(IntPtr interop, GuidMarshal msgId, [MarshalAs(UnmanagedType.LPUTF8Str)] string comment, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void SetEventStatusDelegate(IntPtr interop, GuidMarshal eventId, int status, [MarshalAs(UnmanagedType.LPUTF8Str)] string userType, GuidMarshal userId, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void SetLinkDataDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string linkingType, GuidMarshal linkingId, [MarshalAs(UnmanagedType.LPUTF8Str)] string linkedType, GuidMarshal linkedId, [MarshalAs(UnmanagedType.LPUTF8Str)] string data, out Errc ec);

    /// <summary>
    /// Same signature as SetLinkDataDelegate. A separate delegate type keeps each native entry
    /// point bound to its own type.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void SetLinkDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string linkingType, GuidMarshal linkingId, [MarshalAs(UnmanagedType.LPUTF8Str)] string linkedType, GuidMarshal linkedId, [MarshalAs(UnmanagedType.LPUTF8Str)] string data, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void SetObjectStatesDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string objType, GuidMarshal id, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StatesMarshaler))] StatesMarshal objStates, out Errc ec);

    /// <summary>
    /// Same as SetPrivateObjectStatesDelegate, but it also passes a user type and user id.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void SetPrivateObjectStates1Delegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string objType, GuidMarshal id, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StatesMarshaler))] StatesMarshal objStates, [MarshalAs(UnmanagedType.LPUTF8Str)] string userType, GuidMarshal userId, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void SetPrivateObjectStatesDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string objType, GuidMarshal id, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StatesMarshaler))] StatesMarshal objStates, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void SetReferenceDataDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string referrerType, GuidMarshal referrerId, [MarshalAs(UnmanagedType.LPUTF8Str)] string referenceType, GuidMarshal referenceId, [MarshalAs(UnmanagedType.LPUTF8Str)] string data, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void SetRootLinkDelegate(IntPtr interop, GuidMarshal id, [MarshalAs(UnmanagedType.LPUTF8Str)] string compName, out Errc ec);

    /// <summary>
    /// Subscribe, Subscribe1 and SubscribeByAction all take the same object. They differ in passing
    /// a subscribe type, a type plus an int action, or only the action. The Unsubscribe delegates
    /// mirror this split.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void Subscribe1Delegate(IntPtr interop, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(ObjectExtMarshaler))] ObjectExtMarshal obj, [MarshalAs(UnmanagedType.LPUTF8Str)] string subscribeType, int subscribeAction, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void SubscribeByActionDelegate(IntPtr interop, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(ObjectExtMarshaler))] ObjectExtMarshal obj, int action, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void SubscribeDelegate(IntPtr interop, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(ObjectExtMarshaler))] ObjectExtMarshal obj, [MarshalAs(UnmanagedType.LPUTF8Str)] string subscribeType, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UnsafeExecSqlDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string query, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UnsafeExecSqlParamsDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string query, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(SqlParamsMarshaler))] SqlParamsMarshal @params, out Errc ec);

    /// <summary>
    /// The returned parameter set is the same type that UnsafeExecSqlParamsDelegate and
    /// UnsafeSqlQueryParamsDelegate take.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(SqlParamsMarshaler))]
    public delegate SqlParamsMarshal UnsafeSqlCreateParamsDelegate(IntPtr interop, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(StringMarshaler))]
    public delegate StringMarshal UnsafeSqlGetNameDbmsDelegate(IntPtr interop, out Errc ec);

    /// <summary>
    /// I1 makes the return a single byte. Without it the runtime reads a four-byte Win32 BOOL and
    /// can pick up stray upper bytes from a one-byte native bool.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.I1)]
    public delegate bool UnsafeSqlIsConnectedDelegate(IntPtr interop, out Errc ec);

    /// <summary>
    /// DbRecordsetMarshaler converts the native return value, so callers receive only the managed
    /// recordset.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(DbRecordsetMarshaler))]
    public delegate DbRecordsetMarshal UnsafeSqlQueryDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string query, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(DbRecordsetMarshaler))]
    public delegate DbRecordsetMarshal UnsafeSqlQueryParamsDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string query, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(SqlParamsMarshaler))] SqlParamsMarshal @params, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void Unsubscribe1Delegate(IntPtr interop, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(ObjectExtMarshaler))] ObjectExtMarshal obj, [MarshalAs(UnmanagedType.LPUTF8Str)] string unsubscribeType, int unsubscribeAction, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UnsubscribeByActionDelegate(IntPtr interop, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(ObjectExtMarshaler))] ObjectExtMarshal obj, int action, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UnsubscribeDelegate(IntPtr interop, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(ObjectExtMarshaler))] ObjectExtMarshal obj, [MarshalAs(UnmanagedType.LPUTF8Str)] string unsubscribeType, out Errc ec);
}

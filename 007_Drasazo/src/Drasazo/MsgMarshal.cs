/*
 * Wraps a native message object for C#, giving read and write access to its ids, type strings,
 * action, status, flags and parameters, plus cloning. The constructor copies the native function
 * table and binds each slot to a cached delegate; every method then passes the native instance
 * pointer and its arguments through that delegate. Each operation has an out-Errc form that hands
 * back the native error code and a throwing form that passes the code to Errc.ThrowError.
 * MsgMarshalArgExtensions repeats the calls for Arg<MsgMarshal>, and MsgMarshaler converts between
 * these objects and raw native pointers.
 */
using Drasazo.Interop;
using System;
using System.Runtime.InteropServices;

namespace Drasazo
{
    /// <summary>
    /// Setters forward values to the native object itself rather than to a managed copy; no field
    /// here caches a value, so every read goes back to native code.
    /// </summary>
    public class MsgMarshal : BaseMarshal, IMsg
    {
        /// <summary>
        /// One delegate per vtable slot, filled in the constructor; setters take the instance
        /// pointer, the new value and an out Errc, getters the instance pointer and an out Errc.
        /// </summary>
        private MsgMethodsTable.ParamsDelegate _paramsDelegate;
        private MsgMethodsTable.SetIdDelegate _setIdDelegate;
        private MsgMethodsTable.SetTypeDelegate _setTypeDelegate;
        private MsgMethodsTable.SetActionDelegate _setActionDelegate;
        private MsgMethodsTable.GetIdDelegate _getIdDelegate;
        private MsgMethodsTable.GetTypeIDelegate _getTypeDelegate;
        private MsgMethodsTable.GetActionDelegate _getActionDelegate;
        private MsgMethodsTable.GetMessageIdDelegate _getMessageIdDelegate;
        private MsgMethodsTable.GetStatusDelegate _getStatusDelegate;
        private MsgMethodsTable.SetStatusDelegate _setStatusDelegate;
        private MsgMethodsTable.SetUserTypeDelegate _setUserTypeDelegate;
        private MsgMethodsTable.GetUserTypeDelegate _getUserTypeDelegate;
        private MsgMethodsTable.GetUserIdDelegate _getUserIdDelegate;
        private MsgMethodsTable.SetUserIdDelegate _setUserIdDelegate;
        private MsgMethodsTable.GetCompIdDelegate _getCompIdDelegate;
        private MsgMethodsTable.GetSrcCompIdDelegate _getSrcCompIdDelegate;
        private MsgMethodsTable.GetFlagsDelegate _getFlagsDelegate;
        private MsgMethodsTable.SetFlagsDelegate _setFlagsDelegate;
        private MsgMethodsTable.CloneDelegate _cloneDelegate;

        /// <summary>
        /// addRef is passed unchanged to BaseMarshal; the native-to-managed path in MsgMarshaler
        /// relies on its default false.
        /// </summary>
        public MsgMarshal(nint interopPtr, bool addRef = false)
            : base(interopPtr, addRef)
        {
            // _interop must already be set by the base constructor; the vtable struct is copied
            // once here, so all delegates bind to the slots present at construction.
            var vtable = Marshal.PtrToStructure<MsgVTable>(_interop.VTable);

            // Binding order has no dependency: each line reads its own slot of the copied table,
            // and Marshal.GetDelegateForFunctionPointer rejects a zero pointer, so an empty slot
            // fails construction instead of a later call.
            _paramsDelegate = Marshal.GetDelegateForFunctionPointer<MsgMethodsTable.ParamsDelegate>(vtable.Params);
            _setIdDelegate = Marshal.GetDelegateForFunctionPointer<MsgMethodsTable.SetIdDelegate>(vtable.SetId);
            _setTypeDelegate = Marshal.GetDelegateForFunctionPointer<MsgMethodsTable.SetTypeDelegate>(vtable.SetType);
            _setActionDelegate = Marshal.GetDelegateForFunctionPointer<MsgMethodsTable.SetActionDelegate>(vtable.SetAction);
            _getIdDelegate = Marshal.GetDelegateForFunctionPointer<MsgMethodsTable.GetIdDelegate>(vtable.GetId);
            _getTypeDelegate = Marshal.GetDelegateForFunctionPointer<MsgMethodsTable.GetTypeIDelegate>(vtable.GetTypeI);
            _getActionDelegate = Marshal.GetDelegateForFunctionPointer<MsgMethodsTable.GetActionDelegate>(vtable.GetAction);
            _getMessageIdDelegate = Marshal.GetDelegateForFunctionPointer<MsgMethodsTable.GetMessageIdDelegate>(vtable.GetMessageId);
            _getStatusDelegate = Marshal.GetDelegateForFunctionPointer<MsgMethodsTable.GetStatusDelegate>(vtable.GetStatus);
            _setStatusDelegate = Marshal.GetDelegateForFunctionPointer<MsgMethodsTable.SetStatusDelegate>(vtable.SetStatus);
            _setUserTypeDelegate = Marshal.GetDelegateForFunctionPointer<MsgMethodsTable.SetUserTypeDelegate>(vtable.SetUserType);
            _getUserTypeDelegate = Marshal.GetDelegateForFunctionPointer<MsgMethodsTable.GetUserTypeDelegate>(vtable.GetUserType);
            _getUserIdDelegate = Marshal.GetDelegateForFunctionPointer<MsgMethodsTable.GetUserIdDelegate>(vtable.GetUserId);
            _setUserIdDelegate = Marshal.GetDelegateForFunctionPointer<MsgMethodsTable.SetUserIdDelegate>(vtable.SetUserId);
            _getCompIdDelegate = Marshal.GetDelegateForFunctionPointer<MsgMethodsTable.GetCompIdDelegate>(vtable.GetCompId);
            _getSrcCompIdDelegate = Marshal.GetDelegateForFunctionPointer<MsgMethodsTable.GetSrcCompIdDelegate>(vtable.GetSrcCompId);
            _getFlagsDelegate = Marshal.GetDelegateForFunctionPointer<MsgMethodsTable.GetFlagsDelegate>(vtable.GetFlags);
            _setFlagsDelegate = Marshal.GetDelegateForFunctionPointer<MsgMethodsTable.SetFlagsDelegate>(vtable.SetFlags);
            _cloneDelegate = Marshal.GetDelegateForFunctionPointer<MsgMethodsTable.CloneDelegate>(vtable.Clone);
        }

        /// <summary>
        /// Returns the parameter object produced by the native call directly; repeated calls each
        /// go back to native code rather than reusing an earlier MsgParamsMarshal.
        /// </summary>
        public MsgParamsMarshal Params(out Errc ec)
        {
            return _paramsDelegate(_interop.instance, out ec);
        }

        /// <summary>
        /// Throwing pattern used by every operation below: call the out-Errc form, pass the code to
        /// Errc.ThrowError, and only then return, so a raised error means no value is handed back.
        /// </summary>
        public MsgParamsMarshal Params()
        {       
            var ret = Params(out var _ec);
            Errc.ThrowError(_ec);
            return ret;
        }

        /// <summary>
        /// The Guid is handed to the delegate by value; how it is laid out for native code is set
        /// by the delegate type's signature.
        /// </summary>
        public void SetId(System.Guid id, out Errc ec)
        {
            _setIdDelegate(_interop.instance, id, out ec);
        }

        /// <summary>
        /// A void setter in throwing form has only the error code to report, so Errc.ThrowError is
        /// the sole managed outcome beyond the native side effect.
        /// </summary>
        public void SetId(System.Guid id)
        {       
            SetId(id, out var _ec);
            Errc.ThrowError(_ec);
        }

        /// <summary>
        /// The managed string goes straight to the delegate, whose signature decides its native
        /// encoding; no null or empty check is made here.
        /// </summary>
        public void SetType(string type, out Errc ec)
        {
            _setTypeDelegate(_interop.instance, type, out ec);
        }

        public void SetType(string type)
        {       
            SetType(type, out var _ec);
            Errc.ThrowError(_ec);
        }

        /// <summary>
        /// Action is passed and returned as a plain int with no managed range check.
        /// </summary>
        public void SetAction(int action, out Errc ec)
        {
            _setActionDelegate(_interop.instance, action, out ec);
        }

        public void SetAction(int action)
        {       
            SetAction(action, out var _ec);
            Errc.ThrowError(_ec);
        }

        /// <summary>
        /// GetId and GetMessageId read separate slots; of the Guid values, only the id and the user
        /// id have setters in this class.
        /// </summary>
        public System.Guid GetId(out Errc ec)
        {
            return _getIdDelegate(_interop.instance, out ec);
        }

        public System.Guid GetId()
        {       
            var ret = GetId(out var _ec);
            Errc.ThrowError(_ec);
            return ret;
        }

        /// <summary>
        /// Returns a StringMarshal while SetType takes a plain string, so callers reading a value
        /// back get the wrapper type.
        /// </summary>
        public StringMarshal GetTypeI(out Errc ec)
        {
            return _getTypeDelegate(_interop.instance, out ec);
        }

        public StringMarshal GetTypeI()
        {       
            var ret = GetTypeI(out var _ec);
            Errc.ThrowError(_ec);
            return ret;
        }

        public int GetAction(out Errc ec)
        {
            return _getActionDelegate(_interop.instance, out ec);
        }

        public int GetAction()
        {       
            var ret = GetAction(out var _ec);
            Errc.ThrowError(_ec);
            return ret;
        }

        /// <summary>
        /// Read-only here: no setter exists for the message id in this class.
        /// </summary>
        public System.Guid GetMessageId(out Errc ec)
        {
            return _getMessageIdDelegate(_interop.instance, out ec);
        }

        public System.Guid GetMessageId()
        {       
            var ret = GetMessageId(out var _ec);
            Errc.ThrowError(_ec);
            return ret;
        }

        /// <summary>
        /// Status pairs with SetStatus below; both use int and pass it through unchanged.
        /// </summary>
        public int GetStatus(out Errc ec)
        {
            return _getStatusDelegate(_interop.instance, out ec);
        }

        public int GetStatus()
        {       
            var ret = GetStatus(out var _ec);
            Errc.ThrowError(_ec);
            return ret;
        }

        public void SetStatus(int status, out Errc ec)
        {
            _setStatusDelegate(_interop.instance, status, out ec);
        }

        public void SetStatus(int status)
        {       
            SetStatus(status, out var _ec);
            Errc.ThrowError(_ec);
        }

        /// <summary>
        /// Same string-in, StringMarshal-out split as SetType and GetTypeI.
        /// </summary>
        public void SetUserType(string type, out Errc ec)
        {
            _setUserTypeDelegate(_interop.instance, type, out ec);
        }

        public void SetUserType(string type)
        {       
            SetUserType(type, out var _ec);
            Errc.ThrowError(_ec);
        }

        public StringMarshal GetUserType(out Errc ec)
        {
            return _getUserTypeDelegate(_interop.instance, out ec);
        }

        public StringMarshal GetUserType()
        {       
            var ret = GetUserType(out var _ec);
            Errc.ThrowError(_ec);
            return ret;
        }

        /// <summary>
        /// User id is a Guid read and written through its own slots, independent of GetId and
        /// SetId.
        /// </summary>
        public System.Guid GetUserId(out Errc ec)
        {
            return _getUserIdDelegate(_interop.instance, out ec);
        }

        public System.Guid GetUserId()
        {       
            var ret = GetUserId(out var _ec);
            Errc.ThrowError(_ec);
            return ret;
        }

        public void SetUserId(System.Guid userId, out Errc ec)
        {
            _setUserIdDelegate(_interop.instance, userId, out ec);
        }

        public void SetUserId(System.Guid userId)
        {       
            SetUserId(userId, out var _ec);
            Errc.ThrowError(_ec);
        }

        /// <summary>
        /// Component ids can only be read; this class has no setter for either.
        /// </summary>
        public System.Guid GetCompId(out Errc ec)
        {
            return _getCompIdDelegate(_interop.instance, out ec);
        }

        public System.Guid GetCompId()
        {       
            var ret = GetCompId(out var _ec);
            Errc.ThrowError(_ec);
            return ret;
        }

        /// <summary>
        /// Source component id uses its own vtable slot, distinct from GetCompId.
        /// </summary>
        public System.Guid GetSrcCompId(out Errc ec)
        {
            return _getSrcCompIdDelegate(_interop.instance, out ec);
        }

        public System.Guid GetSrcCompId()
        {       
            var ret = GetSrcCompId(out var _ec);
            Errc.ThrowError(_ec);
            return ret;
        }

        /// <summary>
        /// Flags travel as one byte, so values range from 0 to 255; no bit meanings are interpreted
        /// on the managed side.
        /// </summary>
        public byte GetFlags(out Errc ec)
        {
            return _getFlagsDelegate(_interop.instance, out ec);
        }

        public byte GetFlags()
        {       
            var ret = GetFlags(out var _ec);
            Errc.ThrowError(_ec);
            return ret;
        }

        /// <summary>
        /// Passes the whole byte in one call; no bitwise merge with the current flags happens here,
        /// so a caller changing one bit combines it first, e.g. current 0x05 | 0x02 = 0x07.
        /// </summary>
        public void SetFlags(byte flags, out Errc ec)
        {
            _setFlagsDelegate(_interop.instance, flags, out ec);
        }

        public void SetFlags(byte flags)
        {       
            SetFlags(flags, out var _ec);
            Errc.ThrowError(_ec);
        }

        /// <summary>
        /// The result comes back from the delegate already typed as MsgMarshal; that wrapper is
        /// built by the delegate's return marshaling, not by code in this method.
        /// </summary>
        public MsgMarshal Clone(out Errc ec)
        {
            return _cloneDelegate(_interop.instance, out ec);
        }

        public MsgMarshal Clone()
        {       
            var ret = Clone(out var _ec);
            Errc.ThrowError(_ec);
            return ret;
        }
    }

    /// <summary>
    /// Mirror of every MsgMarshal operation for Arg&lt;MsgMarshal&gt;, each forwarding to
    /// arg.marshalObject so wrapped and bare objects accept the same calls, in both throwing and
    /// out-Errc forms.
    /// </summary>
    public static class MsgMarshalArgExtensions
    {
        public static MsgParamsMarshal Params(this Arg<MsgMarshal> arg)
        {       
            return arg.marshalObject.Params();
        }
        public static MsgParamsMarshal Params(this Arg<MsgMarshal> arg, out Errc ec)
        {       
            return arg.marshalObject.Params(out ec);
        }

        /// <summary>
        /// Setters forward the argument unchanged; with a null arg the access to marshalObject
        /// throws NullReferenceException before native code runs.
        /// </summary>
        public static void SetId(this Arg<MsgMarshal> arg, System.Guid id)
        {       
            arg.marshalObject.SetId(id);
        }
        public static void SetId(this Arg<MsgMarshal> arg, System.Guid id, out Errc ec)
        {       
            arg.marshalObject.SetId(id, out ec);
        }

        public static void SetType(this Arg<MsgMarshal> arg, string type)
        {       
            arg.marshalObject.SetType(type);
        }
        public static void SetType(this Arg<MsgMarshal> arg, string type, out Errc ec)
        {       
            arg.marshalObject.SetType(type, out ec);
        }

        public static void SetAction(this Arg<MsgMarshal> arg, int action)
        {       
            arg.marshalObject.SetAction(action);
        }
        public static void SetAction(this Arg<MsgMarshal> arg, int action, out Errc ec)
        {       
            arg.marshalObject.SetAction(action, out ec);
        }

        public static System.Guid GetId(this Arg<MsgMarshal> arg)
        {       
            return arg.marshalObject.GetId();
        }
        public static System.Guid GetId(this Arg<MsgMarshal> arg, out Errc ec)
        {       
            return arg.marshalObject.GetId(out ec);
        }

        public static StringMarshal GetTypeI(this Arg<MsgMarshal> arg)
        {       
            return arg.marshalObject.GetTypeI();
        }
        public static StringMarshal GetTypeI(this Arg<MsgMarshal> arg, out Errc ec)
        {       
            return arg.marshalObject.GetTypeI(out ec);
        }

        public static int GetAction(this Arg<MsgMarshal> arg)
        {       
            return arg.marshalObject.GetAction();
        }
        public static int GetAction(this Arg<MsgMarshal> arg, out Errc ec)
        {       
            return arg.marshalObject.GetAction(out ec);
        }

        public static System.Guid GetMessageId(this Arg<MsgMarshal> arg)
        {       
            return arg.marshalObject.GetMessageId();
        }
        public static System.Guid GetMessageId(this Arg<MsgMarshal> arg, out Errc ec)
        {       
            return arg.marshalObject.GetMessageId(out ec);
        }

        public static int GetStatus(this Arg<MsgMarshal> arg)
        {       
            return arg.marshalObject.GetStatus();
        }
        public static int GetStatus(this Arg<MsgMarshal> arg, out Errc ec)
        {       
            return arg.marshalObject.GetStatus(out ec);
        }

        public static void SetStatus(this Arg<MsgMarshal> arg, int status)
        {       
            arg.marshalObject.SetStatus(status);
        }
        public static void SetStatus(this Arg<MsgMarshal> arg, int status, out Errc ec)
        {       
            arg.marshalObject.SetStatus(status, out ec);
        }

        public static void SetUserType(this Arg<MsgMarshal> arg, string type)
        {       
            arg.marshalObject.SetUserType(type);
        }
        public static void SetUserType(this Arg<MsgMarshal> arg, string type, out Errc ec)
        {       
            arg.marshalObject.SetUserType(type, out ec);
        }

        public static StringMarshal GetUserType(this Arg<MsgMarshal> arg)
        {       
            return arg.marshalObject.GetUserType();
        }
        public static StringMarshal GetUserType(this Arg<MsgMarshal> arg, out Errc ec)
        {       
            return arg.marshalObject.GetUserType(out ec);
        }

        public static System.Guid GetUserId(this Arg<MsgMarshal> arg)
        {       
            return arg.marshalObject.GetUserId();
        }
        public static System.Guid GetUserId(this Arg<MsgMarshal> arg, out Errc ec)
        {       
            return arg.marshalObject.GetUserId(out ec);
        }

        public static void SetUserId(this Arg<MsgMarshal> arg, System.Guid userId)
        {       
            arg.marshalObject.SetUserId(userId);
        }
        public static void SetUserId(this Arg<MsgMarshal> arg, System.Guid userId, out Errc ec)
        {       
            arg.marshalObject.SetUserId(userId, out ec);
        }

        public static System.Guid GetCompId(this Arg<MsgMarshal> arg)
        {       
            return arg.marshalObject.GetCompId();
        }
        public static System.Guid GetCompId(this Arg<MsgMarshal> arg, out Errc ec)
        {       
            return arg.marshalObject.GetCompId(out ec);
        }

        public static System.Guid GetSrcCompId(this Arg<MsgMarshal> arg)
        {       
            return arg.marshalObject.GetSrcCompId();
        }
        public static System.Guid GetSrcCompId(this Arg<MsgMarshal> arg, out Errc ec)
        {       
            return arg.marshalObject.GetSrcCompId(out ec);
        }

        public static byte GetFlags(this Arg<MsgMarshal> arg)
        {       
            return arg.marshalObject.GetFlags();
        }
        public static byte GetFlags(this Arg<MsgMarshal> arg, out Errc ec)
        {       
            return arg.marshalObject.GetFlags(out ec);
        }

        public static void SetFlags(this Arg<MsgMarshal> arg, byte flags)
        {       
            arg.marshalObject.SetFlags(flags);
        }
        public static void SetFlags(this Arg<MsgMarshal> arg, byte flags, out Errc ec)
        {       
            arg.marshalObject.SetFlags(flags, out ec);
        }

        /// <summary>
        /// Clone through the wrapper returns a bare MsgMarshal, not a new Arg.
        /// </summary>
        public static MsgMarshal Clone(this Arg<MsgMarshal> arg)
        {       
            return arg.marshalObject.Clone();
        }
        public static MsgMarshal Clone(this Arg<MsgMarshal> arg, out Errc ec)
        {       
            return arg.marshalObject.Clone(out ec);
        }

    }
    
    /// <summary>
    /// Converts MsgMarshal objects to and from raw native pointers for interop signatures that name
    /// it as their custom marshaler.
    /// </summary>
    public class MsgMarshaler : ICustomMarshaler
    {
        /// <summary>
        /// Single instance shared by every signature, since GetInstance ignores its cookie.
        /// </summary>
        private static ICustomMarshaler marshaler = new MsgMarshaler();

        /// <summary>
        /// Entry point the interop runtime calls to obtain the marshaler; returns the same object
        /// every time.
        /// </summary>
        public static ICustomMarshaler GetInstance(string cookie)
        {
            return marshaler;
        }

        /// <summary>
        /// No clean-up in either direction: MarshalManagedToNative returns an existing pointer and
        /// MarshalNativeToManaged only wraps one, so neither allocates anything to free.
        /// </summary>
        public void CleanUpManagedData(object managedObj)
        {
        }

        public void CleanUpNativeData(nint pNativeData)
        {
        }

        /// <summary>
        /// -1 because the marshaled data is a pointer to a reference object, not a fixed-size value
        /// type.
        /// </summary>
        public int GetNativeDataSize()
        {
            return -1;
        }

        public nint MarshalManagedToNative(object ManagedObj)
        {
            // Example: passing Arg<MsgMarshal> a gives a.marshalObject.InteropPtr and a MsgMarshal
            // m gives m.InteropPtr; a value of any other type throws InvalidCastException, and
            // null reaches the member access and throws NullReferenceException.
            var arg = ManagedObj as Arg<MsgMarshal>;
            return arg != null ? arg.marshalObject.InteropPtr : ((MsgMarshal)ManagedObj).InteropPtr;
        }

        /// <summary>
        /// Every pointer coming back produces a fresh MsgMarshal with addRef false, which rebinds
        /// all nineteen delegates from that object's vtable.
        /// </summary>
        public object MarshalNativeToManaged(nint pNativeData)
        {
            return new MsgMarshal(pNativeData);
        }

    }
}

/*
 * Wraps a native message-description object for C#: the constructor copies its function table and
 * binds every slot to a cached delegate, and each getter then calls through that delegate with the
 * native instance pointer. Each value comes in two forms, one returning the native error code
 * through an out Errc and one passing that code to Errc.ThrowError. Extension methods let the same
 * calls be made on an Arg<MsgDescriptionMarshal> wrapper, and MsgDescriptionMarshaler converts
 * between these objects and the raw native pointer for interop signatures that name it as their
 * custom marshaler.
 */
using Drasazo.Interop;
using System;
using System.Runtime.InteropServices;

namespace Drasazo
{
    /// <summary>
    /// Contract shared with the marshal class; only the out-Errc forms are listed here, while the
    /// throwing overloads exist solely on MsgDescriptionMarshal.
    /// </summary>
    [Guid("80CFD786-68C3-378B-BBAE-DB44AF508714")]
    public interface IMsgDescription : IBase
    {

        StringMarshal GetTypeI(out Errc ec);

        int GetAction(out Errc ec);

        bool Log(out Errc ec);

        StringMarshal GetDescription(out Errc ec);

        int GetFontColor(out Errc ec);

        int GetColor(out Errc ec);

        int GetMessageGroupNumber(out Errc ec);

        MessageGroupMarshal GetMessageGroup(out Errc ec);

        bool HasMsgGroup(out Errc ec);

        bool DbLog(out Errc ec);

        int GetIncidentTypeNumber(out Errc ec);

        /// <summary>
        /// Reads the Guid attribute placed on this interface and parses it, so the id is kept in
        /// one place; if the attribute were absent the result would be Guid.Empty rather than an
        /// exception.
        /// </summary>
        public static System.Guid Iid()
        {
            var guid = (GuidAttribute?)Attribute.GetCustomAttribute(typeof(IMsgDescription), typeof(GuidAttribute));
            return guid != null ? System.Guid.Parse(guid.Value) : System.Guid.Empty;
        }
    }
    
    /// <summary>
    /// Holds one native instance through BaseMarshal, whose _interop supplies both the vtable
    /// pointer and the instance pointer used on every call.
    /// </summary>
    public class MsgDescriptionMarshal : BaseMarshal, IMsgDescription
    {
        /// <summary>
        /// Delegates bound once in the constructor from the copied vtable; each takes the native
        /// instance pointer first and reports status through an out Errc, as the call sites below
        /// show.
        /// </summary>
        private MsgDescriptionMethodsTable.GetTypeIDelegate _getTypeDelegate;
        private MsgDescriptionMethodsTable.GetActionDelegate _getActionDelegate;
        private MsgDescriptionMethodsTable.LogDelegate _logDelegate;
        private MsgDescriptionMethodsTable.GetDescriptionDelegate _getDescriptionDelegate;
        private MsgDescriptionMethodsTable.GetFontColorDelegate _getFontColorDelegate;
        private MsgDescriptionMethodsTable.GetColorDelegate _getColorDelegate;
        private MsgDescriptionMethodsTable.GetMessageGroupNumberDelegate _getMessageGroupNumberDelegate;
        private MsgDescriptionMethodsTable.GetMessageGroupDelegate _getMessageGroupDelegate;
        private MsgDescriptionMethodsTable.HasMsgGroupDelegate _hasMsgGroupDelegate;
        private MsgDescriptionMethodsTable.DbLogDelegate _dbLogDelegate;
        private MsgDescriptionMethodsTable.GetIncidentTypeNumberDelegate _getIncidentTypeNumberDelegate;

        public MsgDescriptionMarshal(nint interopPtr, bool addRef = false)
            : base(interopPtr, addRef)
        {
            // Runs after the base constructor has set _interop, which is why the vtable can be
            // read here; Marshal.PtrToStructure copies the table into a managed struct, so the
            // delegates reflect the table as it was at construction.
            var vtable = Marshal.PtrToStructure<MsgDescriptionVTable>(_interop.VTable);

            _getTypeDelegate = Marshal.GetDelegateForFunctionPointer<MsgDescriptionMethodsTable.GetTypeIDelegate>(vtable.GetTypeI);
            _getActionDelegate = Marshal.GetDelegateForFunctionPointer<MsgDescriptionMethodsTable.GetActionDelegate>(vtable.GetAction);
            _logDelegate = Marshal.GetDelegateForFunctionPointer<MsgDescriptionMethodsTable.LogDelegate>(vtable.Log);
            _getDescriptionDelegate = Marshal.GetDelegateForFunctionPointer<MsgDescriptionMethodsTable.GetDescriptionDelegate>(vtable.GetDescription);
            _getFontColorDelegate = Marshal.GetDelegateForFunctionPointer<MsgDescriptionMethodsTable.GetFontColorDelegate>(vtable.GetFontColor);
            _getColorDelegate = Marshal.GetDelegateForFunctionPointer<MsgDescriptionMethodsTable.GetColorDelegate>(vtable.GetColor);
            _getMessageGroupNumberDelegate = Marshal.GetDelegateForFunctionPointer<MsgDescriptionMethodsTable.GetMessageGroupNumberDelegate>(vtable.GetMessageGroupNumber);
            _getMessageGroupDelegate = Marshal.GetDelegateForFunctionPointer<MsgDescriptionMethodsTable.GetMessageGroupDelegate>(vtable.GetMessageGroup);
            _hasMsgGroupDelegate = Marshal.GetDelegateForFunctionPointer<MsgDescriptionMethodsTable.HasMsgGroupDelegate>(vtable.HasMsgGroup);
            _dbLogDelegate = Marshal.GetDelegateForFunctionPointer<MsgDescriptionMethodsTable.DbLogDelegate>(vtable.DbLog);
            _getIncidentTypeNumberDelegate = Marshal.GetDelegateForFunctionPointer<MsgDescriptionMethodsTable.GetIncidentTypeNumberDelegate>(vtable.GetIncidentTypeNumber);
        }

        /// <summary>
        /// No check is made here: ec and the return value come straight from the native call, so
        /// callers using this form must inspect ec themselves before trusting the StringMarshal.
        /// </summary>
        public StringMarshal GetTypeI(out Errc ec)
        {
            return _getTypeDelegate(_interop.instance, out ec);
        }

        /// <summary>
        /// Throwing form shared by every getter below: call the out-Errc overload, hand the code to
        /// Errc.ThrowError, then return, so the value is only returned once ThrowError has come
        /// back without raising.
        /// </summary>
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
        /// The bool and ec are separate channels: false is an answer from the native object, while
        /// ec reports whether the call itself succeeded.
        /// </summary>
        public bool Log(out Errc ec)
        {
            return _logDelegate(_interop.instance, out ec);
        }

        public bool Log()
        {       
            var ret = Log(out var _ec);
            Errc.ThrowError(_ec);
            return ret;
        }

        public StringMarshal GetDescription(out Errc ec)
        {
            return _getDescriptionDelegate(_interop.instance, out ec);
        }

        public StringMarshal GetDescription()
        {       
            var ret = GetDescription(out var _ec);
            Errc.ThrowError(_ec);
            return ret;
        }

        /// <summary>
        /// Colours come back as a plain int; no conversion or range check happens on the managed
        /// side.
        /// </summary>
        public int GetFontColor(out Errc ec)
        {
            return _getFontColorDelegate(_interop.instance, out ec);
        }

        public int GetFontColor()
        {       
            var ret = GetFontColor(out var _ec);
            Errc.ThrowError(_ec);
            return ret;
        }

        public int GetColor(out Errc ec)
        {
            return _getColorDelegate(_interop.instance, out ec);
        }

        public int GetColor()
        {       
            var ret = GetColor(out var _ec);
            Errc.ThrowError(_ec);
            return ret;
        }

        public int GetMessageGroupNumber(out Errc ec)
        {
            return _getMessageGroupNumberDelegate(_interop.instance, out ec);
        }

        public int GetMessageGroupNumber()
        {       
            var ret = GetMessageGroupNumber(out var _ec);
            Errc.ThrowError(_ec);
            return ret;
        }

        /// <summary>
        /// Returned directly from the delegate, with no wrapping or null check on the managed side.
        /// </summary>
        public MessageGroupMarshal GetMessageGroup(out Errc ec)
        {
            return _getMessageGroupDelegate(_interop.instance, out ec);
        }

        public MessageGroupMarshal GetMessageGroup()
        {       
            var ret = GetMessageGroup(out var _ec);
            Errc.ThrowError(_ec);
            return ret;
        }

        public bool HasMsgGroup(out Errc ec)
        {
            return _hasMsgGroupDelegate(_interop.instance, out ec);
        }

        public bool HasMsgGroup()
        {       
            var ret = HasMsgGroup(out var _ec);
            Errc.ThrowError(_ec);
            return ret;
        }

        public bool DbLog(out Errc ec)
        {
            return _dbLogDelegate(_interop.instance, out ec);
        }

        public bool DbLog()
        {       
            var ret = DbLog(out var _ec);
            Errc.ThrowError(_ec);
            return ret;
        }

        /// <summary>
        /// Like every getter here it needs no argument beyond the instance pointer held in
        /// _interop.
        /// </summary>
        public int GetIncidentTypeNumber(out Errc ec)
        {
            return _getIncidentTypeNumberDelegate(_interop.instance, out ec);
        }

        public int GetIncidentTypeNumber()
        {       
            var ret = GetIncidentTypeNumber(out var _ec);
            Errc.ThrowError(_ec);
            return ret;
        }

    }

    /// <summary>
    /// Lets code holding an Arg&lt;MsgDescriptionMarshal&gt; call the same getters without
    /// unwrapping: each extension forwards to arg.marshalObject, keeping the choice between the
    /// throwing and out-Errc forms.
    /// </summary>
    public static class MsgDescriptionMarshalArgExtensions
    {
        /// <summary>
        /// A null arg, or one whose marshalObject is null, fails with NullReferenceException before
        /// any native call.
        /// </summary>
        public static StringMarshal GetTypeI(this Arg<MsgDescriptionMarshal> arg)
        {       
            return arg.marshalObject.GetTypeI();
        }
        public static StringMarshal GetTypeI(this Arg<MsgDescriptionMarshal> arg, out Errc ec)
        {       
            return arg.marshalObject.GetTypeI(out ec);
        }

        public static int GetAction(this Arg<MsgDescriptionMarshal> arg)
        {       
            return arg.marshalObject.GetAction();
        }
        public static int GetAction(this Arg<MsgDescriptionMarshal> arg, out Errc ec)
        {       
            return arg.marshalObject.GetAction(out ec);
        }

        public static bool Log(this Arg<MsgDescriptionMarshal> arg)
        {       
            return arg.marshalObject.Log();
        }
        public static bool Log(this Arg<MsgDescriptionMarshal> arg, out Errc ec)
        {       
            return arg.marshalObject.Log(out ec);
        }

        public static StringMarshal GetDescription(this Arg<MsgDescriptionMarshal> arg)
        {       
            return arg.marshalObject.GetDescription();
        }
        public static StringMarshal GetDescription(this Arg<MsgDescriptionMarshal> arg, out Errc ec)
        {       
            return arg.marshalObject.GetDescription(out ec);
        }

        public static int GetFontColor(this Arg<MsgDescriptionMarshal> arg)
        {       
            return arg.marshalObject.GetFontColor();
        }
        public static int GetFontColor(this Arg<MsgDescriptionMarshal> arg, out Errc ec)
        {       
            return arg.marshalObject.GetFontColor(out ec);
        }

        public static int GetColor(this Arg<MsgDescriptionMarshal> arg)
        {       
            return arg.marshalObject.GetColor();
        }
        public static int GetColor(this Arg<MsgDescriptionMarshal> arg, out Errc ec)
        {       
            return arg.marshalObject.GetColor(out ec);
        }

        public static int GetMessageGroupNumber(this Arg<MsgDescriptionMarshal> arg)
        {       
            return arg.marshalObject.GetMessageGroupNumber();
        }
        public static int GetMessageGroupNumber(this Arg<MsgDescriptionMarshal> arg, out Errc ec)
        {       
            return arg.marshalObject.GetMessageGroupNumber(out ec);
        }

        public static MessageGroupMarshal GetMessageGroup(this Arg<MsgDescriptionMarshal> arg)
        {       
            return arg.marshalObject.GetMessageGroup();
        }
        public static MessageGroupMarshal GetMessageGroup(this Arg<MsgDescriptionMarshal> arg, out Errc ec)
        {       
            return arg.marshalObject.GetMessageGroup(out ec);
        }

        public static bool HasMsgGroup(this Arg<MsgDescriptionMarshal> arg)
        {       
            return arg.marshalObject.HasMsgGroup();
        }
        public static bool HasMsgGroup(this Arg<MsgDescriptionMarshal> arg, out Errc ec)
        {       
            return arg.marshalObject.HasMsgGroup(out ec);
        }

        public static bool DbLog(this Arg<MsgDescriptionMarshal> arg)
        {       
            return arg.marshalObject.DbLog();
        }
        public static bool DbLog(this Arg<MsgDescriptionMarshal> arg, out Errc ec)
        {       
            return arg.marshalObject.DbLog(out ec);
        }

        public static int GetIncidentTypeNumber(this Arg<MsgDescriptionMarshal> arg)
        {       
            return arg.marshalObject.GetIncidentTypeNumber();
        }
        public static int GetIncidentTypeNumber(this Arg<MsgDescriptionMarshal> arg, out Errc ec)
        {       
            return arg.marshalObject.GetIncidentTypeNumber(out ec);
        }

    }
    
    /// <summary>
    /// ICustomMarshaler that passes a MsgDescriptionMarshal across the interop boundary as its raw
    /// pointer and rebuilds a wrapper from a pointer coming back.
    /// </summary>
    public class MsgDescriptionMarshaler : ICustomMarshaler
    {
        /// <summary>
        /// One shared instance, created with the class and handed out for every cookie.
        /// </summary>
        private static ICustomMarshaler marshaler = new MsgDescriptionMarshaler();

        /// <summary>
        /// The interop runtime obtains custom marshalers through this static method; the cookie is
        /// ignored.
        /// </summary>
        public static ICustomMarshaler GetInstance(string cookie)
        {
            return marshaler;
        }

        /// <summary>
        /// Both clean-up hooks do nothing because marshaling allocates nothing: the native side
        /// receives an existing pointer and the managed side a new wrapper.
        /// </summary>
        public void CleanUpManagedData(object managedObj)
        {
        }

        public void CleanUpNativeData(nint pNativeData)
        {
        }

        /// <summary>
        /// -1 tells the runtime this is not a fixed-size value type.
        /// </summary>
        public int GetNativeDataSize()
        {
            return -1;
        }

        public nint MarshalManagedToNative(object ManagedObj)
        {
            // Example: an Arg<MsgDescriptionMarshal> yields arg.marshalObject.InteropPtr and a
            // bare MsgDescriptionMarshal yields its own InteropPtr; any other type throws
            // InvalidCastException at the cast, and null throws NullReferenceException on the
            // member access.
            var arg = ManagedObj as Arg<MsgDescriptionMarshal>;
            return arg != null ? arg.marshalObject.InteropPtr : ((MsgDescriptionMarshal)ManagedObj).InteropPtr;
        }

        /// <summary>
        /// Builds a new wrapper per pointer with addRef left at its default false, which the
        /// constructor forwards unchanged to BaseMarshal.
        /// </summary>
        public object MarshalNativeToManaged(nint pNativeData)
        {
            return new MsgDescriptionMarshal(pNativeData);
        }

    }
}

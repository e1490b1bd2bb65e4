/*
 * Wraps a native computer object behind IComputer: GetId returns a Guid, while GetName, GetNetAddr
 * and GetNetIface return StringMarshal values. Each getter goes through a delegate the constructor
 * takes from the object's vtable. Each has an out-Errc form returning the native error code and a
 * plain form that sends it to Errc.ThrowError. The Arg extensions forward to the wrapped marshal,
 * and ComputerMarshaler converts between the wrapper and its raw interface pointer when the object
 * crosses a P/Invoke call.
 */
using Drasazo.Interop;
using System;
using System.Runtime.InteropServices;

namespace Drasazo
{
    [System.Runtime.InteropServices.GuidAttribute("BE4DF751-E1C0-3F4B-A3CC-93BE1D666271")]   
    public interface IComputer : IBase
    {
        Guid GetId(out Errc ec);
        StringMarshal GetName(out Errc ec);
        StringMarshal GetNetAddr(out Errc ec);
        StringMarshal GetNetIface(out Errc ec);

        /// <summary>
        /// Reflects over IComputer's own GuidAttribute on every call, yielding Guid.Empty only if
        /// that attribute were missing.
        /// </summary>
        public static new Guid Iid() {
            System.Runtime.InteropServices.GuidAttribute? attr = (System.Runtime.InteropServices.GuidAttribute?)System.Attribute.GetCustomAttribute(typeof(IComputer), typeof(System.Runtime.InteropServices.GuidAttribute));
            return attr is not null ? Guid.Parse(attr.Value) : Guid.Empty;
        }
    }

    public class ComputerMarshal : BaseMarshal, IComputer
    {
        private ComputerMethodsTable.GetIdDelegate _getIdDelegate;
        private ComputerMethodsTable.GetNameDelegate _getNameDelegate;
        private ComputerMethodsTable.GetNetAddrDelegate _getNetAddrDelegate;
        private ComputerMethodsTable.GetNetIfaceDelegate _getNetIfaceDelegate;

        /// <summary>
        /// Binds the four getter entries once, and ComputerVTable's field order must match the
        /// native table because PtrToStructure copies by layout.
        /// </summary>
        public ComputerMarshal(IntPtr interopPtr, bool addRef = false) : base(interopPtr, addRef)
        {
            ComputerVTable vTable = Marshal.PtrToStructure<ComputerVTable>(_interop.VTable);
            _getIdDelegate = Marshal.GetDelegateForFunctionPointer<ComputerMethodsTable.GetIdDelegate>(vTable.GetId);
            _getNameDelegate = Marshal.GetDelegateForFunctionPointer<ComputerMethodsTable.GetNameDelegate>(vTable.GetName);
            _getNetAddrDelegate = Marshal.GetDelegateForFunctionPointer<ComputerMethodsTable.GetNetAddrDelegate>(vTable.GetNetAddr);
            _getNetIfaceDelegate = Marshal.GetDelegateForFunctionPointer<ComputerMethodsTable.GetNetIfaceDelegate>(vTable.GetNetIface);
        }

        public Guid GetId(out Errc ec)
        {
            // The delegate result is cast explicitly to Guid, so the identifier comes back as a
            // managed value type with no native memory behind it.
            return (Guid)_getIdDelegate(_interop.instance, out ec); 
        }
        /// <summary>
        /// The Guid is returned only if Errc.ThrowError does not throw for ec.
        /// </summary>
        public Guid GetId()
        {
            Guid result = GetId(out Errc ec);
            Errc.ThrowError(ec); 
            return result;
        }

        public StringMarshal GetName(out Errc ec)
        {
            // Returns the StringMarshal wrapper as the native call produced it, not a .NET string.
            return _getNameDelegate(_interop.instance, out ec); 
        }
        public StringMarshal GetName()
        {
            StringMarshal result = GetName(out Errc ec);
            Errc.ThrowError(ec); 
            return result;
        }

        public StringMarshal GetNetAddr(out Errc ec)
        {
            return _getNetAddrDelegate(_interop.instance, out ec); 
        }
        public StringMarshal GetNetAddr()
        {
            StringMarshal result = GetNetAddr(out Errc ec);
            Errc.ThrowError(ec); 
            return result;
        }

        public StringMarshal GetNetIface(out Errc ec)
        {
            return _getNetIfaceDelegate(_interop.instance, out ec); 
        }
        public StringMarshal GetNetIface()
        {
            StringMarshal result = GetNetIface(out Errc ec);
            Errc.ThrowError(ec); 
            return result;
        }
    }

    /// <summary>
    /// Lets an Arg&lt;ComputerMarshal&gt; call the four getters directly, each forwarding to
    /// arg.marshalObject with the same throwing or out-Errc behavior.
    /// </summary>
    public static class ComputerMarshalArgExtensions
    {
        public static Guid GetId(this Arg<ComputerMarshal> arg)
        {
            return arg.marshalObject.GetId();
        }
        public static Guid GetId(this Arg<ComputerMarshal> arg, out Errc ec)
        {
            return arg.marshalObject.GetId(out ec);
        }
        public static StringMarshal GetName(this Arg<ComputerMarshal> arg)
        {
            return arg.marshalObject.GetName();
        }
        public static StringMarshal GetName(this Arg<ComputerMarshal> arg, out Errc ec)
        {
            return arg.marshalObject.GetName(out ec);
        }
        public static StringMarshal GetNetAddr(this Arg<ComputerMarshal> arg)
        {
            return arg.marshalObject.GetNetAddr();
        }
        public static StringMarshal GetNetAddr(this Arg<ComputerMarshal> arg, out Errc ec)
        {
            return arg.marshalObject.GetNetAddr(out ec);
        }
        public static StringMarshal GetNetIface(this Arg<ComputerMarshal> arg)
        {
            return arg.marshalObject.GetNetIface();
        }
        public static StringMarshal GetNetIface(this Arg<ComputerMarshal> arg, out Errc ec)
        {
            return arg.marshalObject.GetNetIface(out ec);
        }
    }

        public class ComputerMarshaler : ICustomMarshaler
    {
        private static ICustomMarshaler marshaler = new ComputerMarshaler();

        public static ICustomMarshaler GetInstance(string cookie) {
            return marshaler;
        }

        public void CleanUpManagedData(object managedObj) { }
        public void CleanUpNativeData(IntPtr pNativeData) { }
        public int GetNativeDataSize() { return -1; }
        /// <summary>
        /// An Arg wrapper or the marshal yields its InteropPtr, and any other type throws
        /// InvalidCastException.
        /// </summary>
        public IntPtr MarshalManagedToNative(object ManagedObj)
        {
            return ManagedObj is Arg<ComputerMarshal> arg ? arg.marshalObject.InteropPtr : ((ComputerMarshal)ManagedObj).InteropPtr;
        }

        /// <summary>
        /// Each call creates a new wrapper with addRef at false, so two calls with the same pointer
        /// give two distinct managed objects.
        /// </summary>
        public object MarshalNativeToManaged(IntPtr pNativeData)
        {
            return new ComputerMarshal(pNativeData);
        }
    }
}

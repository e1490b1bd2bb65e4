/*
 * Wraps a native binary object. IBinary declares Size, Read and Update with out-Errc error codes,
 * and BinaryMarshal implements them with delegates taken from the object's vtable. The throwing
 * overloads pass the code to Errc.ThrowError, the Arg extensions forward to the wrapped marshal,
 * and BinaryMarshaler converts the wrapper to and from a raw interface pointer for P/Invoke.
 */
using Drasazo.Interop;
using System;
using System.Runtime.InteropServices;

namespace Drasazo
{
    [System.Runtime.InteropServices.GuidAttribute("32417067-92A4-32F5-B485-B899936F0EA8")]   
    public interface IBinary : IBase
    {
        uint Size(out Errc ec);
        void Read(IntPtr value, out Errc ec);
        void Update(IntPtr value, uint size, out Errc ec);

        /// <summary>
        /// Reads IBinary's GuidAttribute by reflection on every call and parses it, returning
        /// Guid.Empty only if that attribute were absent.
        /// </summary>
        public static new Guid Iid() {
            System.Runtime.InteropServices.GuidAttribute? attr = (System.Runtime.InteropServices.GuidAttribute?)System.Attribute.GetCustomAttribute(typeof(IBinary), typeof(System.Runtime.InteropServices.GuidAttribute));
            return attr is not null ? Guid.Parse(attr.Value) : Guid.Empty;
        }
    }

    public class BinaryMarshal : BaseMarshal, IBinary
    {
        private BinaryMethodsTable.SizeDelegate _sizeDelegate;
        private BinaryMethodsTable.ReadDelegate _readDelegate;
        private BinaryMethodsTable.UpdateDelegate _updateDelegate;

        /// <summary>
        /// Copies the vtable struct from _interop.VTable and binds the Size, Read and Update
        /// entries to typed delegates once, so later calls reuse them.
        /// </summary>
        public BinaryMarshal(IntPtr interopPtr, bool addRef = false) : base(interopPtr, addRef)
        {
            BinaryVTable vTable = Marshal.PtrToStructure<BinaryVTable>(_interop.VTable);
            _sizeDelegate = Marshal.GetDelegateForFunctionPointer<BinaryMethodsTable.SizeDelegate>(vTable.Size);
            _readDelegate = Marshal.GetDelegateForFunctionPointer<BinaryMethodsTable.ReadDelegate>(vTable.Read);
            _updateDelegate = Marshal.GetDelegateForFunctionPointer<BinaryMethodsTable.UpdateDelegate>(vTable.Update);
        }

        public uint Size(out Errc ec)
        {
            return _sizeDelegate(_interop.instance, out ec); 
        }
        public uint Size()
        {
            uint result = Size(out Errc ec);
            Errc.ThrowError(ec); 
            return result;
        }

        /// <summary>
        /// The pointer goes to native code unchanged. This wrapper neither allocates nor inspects
        /// the memory behind it, so supplying suitable memory is left to the caller.
        /// </summary>
        public void Read(IntPtr value, out Errc ec)
        {
            _readDelegate(_interop.instance, value, out ec); 
        }
        public void Read(IntPtr value)
        {
            Read(value, out Errc ec);
            Errc.ThrowError(ec); 
        }

        /// <summary>
        /// Pointer and size are passed straight through with no check that they agree, and size is
        /// a uint, so negative lengths cannot be expressed.
        /// </summary>
        public void Update(IntPtr value, uint size, out Errc ec)
        {
            _updateDelegate(_interop.instance, value, size, out ec); 
        }
        public void Update(IntPtr value, uint size)
        {
            Update(value, size, out Errc ec);
            Errc.ThrowError(ec); 
        }
    }

    /// <summary>
    /// Forwarders that let an Arg&lt;BinaryMarshal&gt; be used like the marshal itself, each
    /// keeping the same throwing or out-Errc behavior.
    /// </summary>
    public static class BinaryMarshalArgExtensions
    {
        public static uint Size(this Arg<BinaryMarshal> arg)
        {
            return arg.marshalObject.Size();
        }
        public static uint Size(this Arg<BinaryMarshal> arg, out Errc ec)
        {
            return arg.marshalObject.Size(out ec);
        }
        public static void Read(this Arg<BinaryMarshal> arg, IntPtr value)
        {
            arg.marshalObject.Read(value);
        }
        public static void Read(this Arg<BinaryMarshal> arg, IntPtr value, out Errc ec)
        {
            arg.marshalObject.Read(value, out ec);
        }
        public static void Update(this Arg<BinaryMarshal> arg, IntPtr value, uint size)
        {
            arg.marshalObject.Update(value, size);
        }
        public static void Update(this Arg<BinaryMarshal> arg, IntPtr value, uint size, out Errc ec)
        {
            arg.marshalObject.Update(value, size, out ec);
        }
    }

        public class BinaryMarshaler : ICustomMarshaler
    {
        private static ICustomMarshaler marshaler = new BinaryMarshaler();

        public static ICustomMarshaler GetInstance(string cookie) {
            return marshaler;
        }

        public void CleanUpManagedData(object managedObj) { }
        public void CleanUpNativeData(IntPtr pNativeData) { }
        public int GetNativeDataSize() { return -1; }
        /// <summary>
        /// An Arg wrapper or a BinaryMarshal yields the underlying InteropPtr, and any other type
        /// throws on the cast.
        /// </summary>
        public IntPtr MarshalManagedToNative(object ManagedObj)
        {
            return ManagedObj is Arg<BinaryMarshal> arg ? arg.marshalObject.InteropPtr : ((BinaryMarshal)ManagedObj).InteropPtr;
        }

        public object MarshalNativeToManaged(IntPtr pNativeData)
        {
            return new BinaryMarshal(pNativeData);
        }
    }
}

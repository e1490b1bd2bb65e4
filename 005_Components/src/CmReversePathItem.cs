/*
 * Wraps a native reverse-path item so managed code can read its type string and its id. The
 * constructor turns the item's two vtable entries into delegates, and each accessor passes the
 * native instance to one of them. The accessor then either returns the error code to the caller or
 * passes it to Errc.ThrowError. Extension methods expose the same calls on Arg wrappers, and a
 * custom marshaler converts items to and from native pointers.
 */
using System;
using System.Runtime.InteropServices;

using Drasazo;
using Components.Interop;

namespace Components
{
    [Guid("949E71A2-2F2B-3409-92C1-9D7C8816E354")]
    public interface ICmReversePathItem : Drasazo.IBase
    {
        StringMarshal Type(out Errc ec);
        Guid Id(out Errc ec);

        /// <summary>
        /// Returns the Guid from this interface's own attribute, or Guid.Empty if the attribute is
        /// missing.
        /// </summary>
        public static Guid Iid()
        {
            var guidAttr = (GuidAttribute?)Attribute.GetCustomAttribute(typeof(ICmReversePathItem), typeof(GuidAttribute));
            return (guidAttr != null) ? Guid.Parse(guidAttr.Value) : Guid.Empty;
        }
    }

    public class CmReversePathItemMarshal : Drasazo.BaseMarshal, ICmReversePathItem
    {
        CmReversePathItemMethodsTable.TypeDelegate _typeDelegate;
        CmReversePathItemMethodsTable.IdDelegate _idDelegate;

        public CmReversePathItemMarshal(IntPtr interopPtr, bool addRef = false) : base(interopPtr, addRef)
        {
            // The vtable is read once and both delegates are cached, so each later Type or Id call
            // is a single delegate invocation.
            CmReversePathItemVTable vTable = Marshal.PtrToStructure<CmReversePathItemVTable>((IntPtr)_interop.VTable);
            _typeDelegate = Marshal.GetDelegateForFunctionPointer<CmReversePathItemMethodsTable.TypeDelegate>(vTable.Type);
            _idDelegate = Marshal.GetDelegateForFunctionPointer<CmReversePathItemMethodsTable.IdDelegate>(vTable.Id);
        }

        public StringMarshal Type(out Errc ec)
        {
            return _typeDelegate(_interop.instance, out ec);
        }

        public StringMarshal Type()
        {
            var ret = Type(out Errc ec);
            Errc.ThrowError(ec);
            return ret;
        }

        public Guid Id(out Errc ec)
        {
            // The delegate's result is converted with an explicit Guid cast.
            return (Guid)_idDelegate(_interop.instance, out ec);
        }

        public Guid Id()
        {
            var ret = Id(out Errc ec);
            Errc.ThrowError(ec);
            return ret;
        }

    }

    public static class CmReversePathItemMarshalArgExtensions
    {
        /// <summary>
        /// Each extension forwards to the marshal object held by the Arg and keeps the caller's
        /// choice between the out Errc form and the parameterless one.
        /// </summary>
        public static StringMarshal Type(this Arg<CmReversePathItemMarshal> arg) { return arg.marshalObject.Type(); }
        public static StringMarshal Type(this Arg<CmReversePathItemMarshal> arg, out Errc ec) { return arg.marshalObject.Type(out ec); }

        public static Guid Id(this Arg<CmReversePathItemMarshal> arg) { return arg.marshalObject.Id(); }
        public static Guid Id(this Arg<CmReversePathItemMarshal> arg, out Errc ec) { return arg.marshalObject.Id(out ec); }
    }

    public class CmReversePathItemMarshaler : ICustomMarshaler
    {
        public static ICustomMarshaler GetInstance(string cookie)
        {
            return marshaler;
        }

        private static ICustomMarshaler marshaler = new CmReversePathItemMarshaler();

        public void CleanUpManagedData(object managedObj) { }
        public void CleanUpNativeData(IntPtr pNativeData) { }
        public int GetNativeDataSize() { return -1; }

        public IntPtr MarshalManagedToNative(object ManagedObj)
        {
            // Any object that is neither the Arg wrapper nor an item marshal fails the cast.
            return (ManagedObj is Arg<CmReversePathItemMarshal> arg) ? arg.marshalObject.InteropPtr : ((CmReversePathItemMarshal)ManagedObj).InteropPtr;
        }

        public object MarshalNativeToManaged(IntPtr pNativeData)
        {
            // A new wrapper is made for each pointer, with addRef left at its default of false.
            return new CmReversePathItemMarshal(pNativeData);
        }
    }
}

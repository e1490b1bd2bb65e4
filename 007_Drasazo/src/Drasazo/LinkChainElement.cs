/*
 * Exposes a native link-chain element to managed code: its type string, two GUIDs, an associated
 * core object and a remote flag. ILinkChainElement describes the calls, and
 * LinkChainElementMarshal binds them to the native method table at construction. The Arg
 * extensions forward the same calls from an Arg wrapper to its marshalObject, and
 * LinkChainElementMarshaler converts between native pointers and wrappers. Every call has an
 * out-Errc form that returns the code and a form that passes it to Errc.ThrowError.
 */
namespace Drasazo
{
    using Drasazo.Interop;

    using System;
    using System.Runtime.InteropServices;

    [Guid("F156E709-EF14-35F0-A7B5-F8228C089D75")]
    public interface ILinkChainElement : IBase
    {
        /// <summary>
        /// Reads the GuidAttribute on ILinkChainElement by reflection and parses it; returns
        /// Guid.Empty if the attribute is absent.
        /// </summary>
        public static new Guid Iid()
        {
            GuidAttribute guidAttribute = Attribute.GetCustomAttribute(typeof(ILinkChainElement), typeof(GuidAttribute)) as GuidAttribute;
            return guidAttribute is not null ? Guid.Parse(guidAttribute.Value) : Guid.Empty;
        }

        StringMarshal GetTypeI(out Errc ec);

        Guid GetId(out Errc ec);

        Guid GetCompId(out Errc ec);

        CoreObjectMarshal GetObj(out Errc ec);

        bool IsRemote(out Errc ec);
    }

    public class LinkChainElementMarshal : BaseMarshal, ILinkChainElement
    {
        /// <summary>
        /// Typed delegates over the five native slots, created once in the constructor;
        /// _getTypeDelegate serves GetTypeI.
        /// </summary>
        LinkChainElementMethodsTable.GetTypeIDelegate _getTypeDelegate;
        LinkChainElementMethodsTable.GetIdDelegate _getIdDelegate;
        LinkChainElementMethodsTable.GetCompIdDelegate _getCompIdDelegate;
        LinkChainElementMethodsTable.GetObjDelegate _getObjDelegate;
        LinkChainElementMethodsTable.IsRemoteDelegate _isRemoteDelegate;

        public LinkChainElementMarshal(nint interopPtr, bool addRef = false)
            : base(interopPtr, addRef)
        {
            // Reads the native table struct through the pointer held by the base class and
            // converts each function pointer to the matching delegate type.
            var vTable = Marshal.PtrToStructure<LinkChainElementVTable>(_interop.VTable);

            _getTypeDelegate = Marshal.GetDelegateForFunctionPointer<LinkChainElementMethodsTable.GetTypeIDelegate>(vTable.GetTypeI);
            _getIdDelegate = Marshal.GetDelegateForFunctionPointer<LinkChainElementMethodsTable.GetIdDelegate>(vTable.GetId);
            _getCompIdDelegate = Marshal.GetDelegateForFunctionPointer<LinkChainElementMethodsTable.GetCompIdDelegate>(vTable.GetCompId);
            _getObjDelegate = Marshal.GetDelegateForFunctionPointer<LinkChainElementMethodsTable.GetObjDelegate>(vTable.GetObj);
            _isRemoteDelegate = Marshal.GetDelegateForFunctionPointer<LinkChainElementMethodsTable.IsRemoteDelegate>(vTable.IsRemote);
        }

        /// <summary>
        /// Returns the native result as it comes, together with its error code, leaving the check
        /// of ec to the caller.
        /// </summary>
        public StringMarshal GetTypeI(out Errc ec)
        {
            return _getTypeDelegate(_interop.instance, out ec);
        }

        /// <summary>
        /// Same native call as above, but the error code goes to Errc.ThrowError before the result
        /// is returned.
        /// </summary>
        public StringMarshal GetTypeI()
        {
            StringMarshal result = _getTypeDelegate(_interop.instance, out Errc ec);
            Errc.ThrowError(ec);
            return result;
        }

        public Guid GetId(out Errc ec)
        {
            return _getIdDelegate(_interop.instance, out ec);
        }

        public Guid GetId()
        {
            Guid result = _getIdDelegate(_interop.instance, out Errc ec);
            Errc.ThrowError(ec);
            return result;
        }

        public Guid GetCompId(out Errc ec)
        {
            return _getCompIdDelegate(_interop.instance, out ec);
        }

        public Guid GetCompId()
        {
            Guid result = _getCompIdDelegate(_interop.instance, out Errc ec);
            Errc.ThrowError(ec);
            return result;
        }

        /// <summary>
        /// The core object wrapper comes from the delegate's return marshaling; this method adds no
        /// wrapping of its own.
        /// </summary>
        public CoreObjectMarshal GetObj(out Errc ec)
        {
            return _getObjDelegate(_interop.instance, out ec);
        }

        public CoreObjectMarshal GetObj()
        {
            CoreObjectMarshal result = _getObjDelegate(_interop.instance, out Errc ec);
            Errc.ThrowError(ec);
            return result;
        }

        public bool IsRemote(out Errc ec)
        {
            return _isRemoteDelegate(_interop.instance, out ec);
        }

        public bool IsRemote()
        {
            bool result = _isRemoteDelegate(_interop.instance, out Errc ec);
            Errc.ThrowError(ec);
            return result;
        }
    }

    /// <summary>
    /// Lets callers holding an Arg&lt;LinkChainElementMarshal&gt; call the element methods
    /// directly; each extension forwards to arg.marshalObject with the same error-handling form.
    /// </summary>
    public static class LinkChainElementMarshalArgExtensions
    {
        public static StringMarshal GetTypeI(this Arg<LinkChainElementMarshal> arg)
        {
            return arg.marshalObject.GetTypeI();
        }

        public static StringMarshal GetTypeI(this Arg<LinkChainElementMarshal> arg, out Errc ec)
        {
            return arg.marshalObject.GetTypeI(out ec);
        }

        public static Guid GetId(this Arg<LinkChainElementMarshal> arg)
        {
            return arg.marshalObject.GetId();
        }

        public static Guid GetId(this Arg<LinkChainElementMarshal> arg, out Errc ec)
        {
            return arg.marshalObject.GetId(out ec);
        }

        public static Guid GetCompId(this Arg<LinkChainElementMarshal> arg)
        {
            return arg.marshalObject.GetCompId();
        }

        public static Guid GetCompId(this Arg<LinkChainElementMarshal> arg, out Errc ec)
        {
            return arg.marshalObject.GetCompId(out ec);
        }

        public static CoreObjectMarshal GetObj(this Arg<LinkChainElementMarshal> arg)
        {
            return arg.marshalObject.GetObj();
        }

        public static CoreObjectMarshal GetObj(this Arg<LinkChainElementMarshal> arg, out Errc ec)
        {
            return arg.marshalObject.GetObj(out ec);
        }

        public static bool IsRemote(this Arg<LinkChainElementMarshal> arg)
        {
            return arg.marshalObject.IsRemote();
        }

        public static bool IsRemote(this Arg<LinkChainElementMarshal> arg, out Errc ec)
        {
            return arg.marshalObject.IsRemote(out ec);
        }
    }

    /// <summary>
    /// Custom marshaler for element wrappers; GetInstance ignores the cookie and returns the single
    /// static instance.
    /// </summary>
    public class LinkChainElementMarshaler : ICustomMarshaler
    {
        static ICustomMarshaler marshaler = new LinkChainElementMarshaler();

        public static ICustomMarshaler GetInstance(string cookie)
        {
            return marshaler;
        }

        public void CleanUpManagedData(object managedObj)
        { }

        public void CleanUpNativeData(nint pNativeData)
        { }

        public int GetNativeDataSize()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// An Arg wrapper contributes its marshalObject's pointer; otherwise the object is cast to
        /// LinkChainElementMarshal, so a null argument throws NullReferenceException on the
        /// InteropPtr access and any other type throws InvalidCastException.
        /// </summary>
        public nint MarshalManagedToNative(object ManagedObj)
        {
            if (ManagedObj is Arg<LinkChainElementMarshal> arg)
            {
                return arg.marshalObject.InteropPtr;
            }

            return ((LinkChainElementMarshal)ManagedObj).InteropPtr;
        }

        /// <summary>
        /// Builds a new wrapper on each call, with addRef at its default of false.
        /// </summary>
        public object MarshalNativeToManaged(nint pNativeData)
        {
            return new LinkChainElementMarshal(pNativeData);
        }
    }
}

/*
 * Wraps a native enumerator over link chains and supplies custom marshalers that turn native
 * pointers into wrapper objects and wrappers back into pointers. The enumerator wrapper reads the
 * native method table once at construction, and every later call passes the native instance to a
 * cached delegate. Each operation comes in two forms: one hands the Errc back through an out
 * parameter, the other passes it to Errc.ThrowError. First clears a flag that Current sets, which
 * records whether the current element has been read since the cursor was reset.
 */
namespace Drasazo
{
    using Drasazo.Interop;

    using System;
    using System.Runtime.InteropServices;

    public class LinkChainCollectionEnumeratorMarshal : BaseMarshal, ILinkChainCollectionEnumerator
    {
        /// <summary>
        /// Delegates bound in the constructor to the First, Next, Eof and Current slots of the
        /// native table; they stay fixed for the wrapper's lifetime.
        /// </summary>
        LinkChainCollectionEnumeratorMethodsTable.FirstDelegate _firstDelegate;
        LinkChainCollectionEnumeratorMethodsTable.NextDelegate _nextDelegate;
        LinkChainCollectionEnumeratorMethodsTable.EofDelegate _eofDelegate;
        LinkChainCollectionEnumeratorMethodsTable.CurrentDelegate _currentDelegate;

        public LinkChainCollectionEnumeratorMarshal(nint interopPtr, bool addRef = false)
            : base(interopPtr, addRef)
        {
            // The native object's table pointer is read as a LinkChainCollectionEnumeratorVTable
            // struct, and its function pointers become the typed delegates below, so the struct
            // layout decides which native entry each delegate calls.
            var vTable = Marshal.PtrToStructure<LinkChainCollectionEnumeratorVTable>(_interop.VTable);

            _firstDelegate = Marshal.GetDelegateForFunctionPointer<LinkChainCollectionEnumeratorMethodsTable.FirstDelegate>(vTable.First);
            _nextDelegate = Marshal.GetDelegateForFunctionPointer<LinkChainCollectionEnumeratorMethodsTable.NextDelegate>(vTable.Next);
            _eofDelegate = Marshal.GetDelegateForFunctionPointer<LinkChainCollectionEnumeratorMethodsTable.EofDelegate>(vTable.Eof);
            _currentDelegate = Marshal.GetDelegateForFunctionPointer<LinkChainCollectionEnumeratorMethodsTable.CurrentDelegate>(vTable.Current);
        }

        /// <summary>
        /// Set to false by both First overloads and to true by both Current overloads.
        /// </summary>
        public bool _currentCalled { get; set; }

        public void First(out Errc ec)
        {
            // Cleared before the native call, so the flag is reset even when First reports an
            // error.
            _currentCalled = false;
            _firstDelegate(_interop.instance, out ec);
        }

        public void First()
        {
            _currentCalled = false;
            _firstDelegate(_interop.instance, out Errc ec);
            Errc.ThrowError(ec);
        }

        public void Next(out Errc ec)
        {
            _nextDelegate(_interop.instance, out ec);
        }

        public void Next()
        {
            _nextDelegate(_interop.instance, out Errc ec);
            Errc.ThrowError(ec);
        }

        public bool Eof(out Errc ec)
        {
            return _eofDelegate(_interop.instance, out ec);
        }

        public bool Eof()
        {
            bool result = _eofDelegate(_interop.instance, out Errc ec);
            Errc.ThrowError(ec);
            return result;
        }

        public LinkChainMarshal Current(out Errc ec)
        {
            _currentCalled = true;
            return _currentDelegate(_interop.instance, out ec);
        }

        public LinkChainMarshal Current()
        {
            _currentCalled = true;
            LinkChainMarshal result = _currentDelegate(_interop.instance, out Errc ec);
            Errc.ThrowError(ec);
            return result;
        }
    }

    /// <summary>
    /// Custom marshaler for collection wrappers; the runtime obtains it through the static
    /// GetInstance, which ignores the cookie and returns one shared instance.
    /// </summary>
    public class LinkChainCollectionMarshaler : ICustomMarshaler
    {
        static ICustomMarshaler marshaler = new LinkChainCollectionMarshaler();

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
        /// Accepts either an Arg wrapper, taking the pointer from its marshalObject, or a
        /// LinkChainCollectionMarshal itself; any other type fails the cast with
        /// InvalidCastException.
        /// </summary>
        public nint MarshalManagedToNative(object ManagedObj)
        {
            if (ManagedObj is Arg<LinkChainCollectionMarshal> arg)
            {
                return arg.marshalObject.InteropPtr;
            }

            return ((LinkChainCollectionMarshal)ManagedObj).InteropPtr;
        }

        /// <summary>
        /// Each native pointer gets a new wrapper built with addRef left false.
        /// </summary>
        public object MarshalNativeToManaged(nint pNativeData)
        {
            return new LinkChainCollectionMarshal(pNativeData);
        }
    }

    public class LinkChainCollectionEnumeratorMarshaler : ICustomMarshaler
    {
        static ICustomMarshaler marshaler = new LinkChainCollectionEnumeratorMarshaler();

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

        public nint MarshalManagedToNative(object ManagedObj)
        {
            if (ManagedObj is Arg<LinkChainCollectionEnumeratorMarshal> arg)
            {
                return arg.marshalObject.InteropPtr;
            }

            return ((LinkChainCollectionEnumeratorMarshal)ManagedObj).InteropPtr;
        }

        public object MarshalNativeToManaged(nint pNativeData)
        {
            return new LinkChainCollectionEnumeratorMarshal(pNativeData);
        }
    }
}

/*
 * Wraps a native additional-table collection object and its enumerator in managed classes that
 * call straight through each object's function table. Each constructor reads the vtable at
 * _interop.VTable once and caches one delegate per entry, and every method passes
 * _interop.instance to its delegate. Methods come in pairs: the out-Errc form hands back the
 * native error code, and the plain form sends that code to Errc.ThrowError. The ICustomMarshaler
 * classes turn these wrappers into raw pointers and back at P/Invoke boundaries, and the Arg
 * extensions let an Arg wrapper stand in for the collection.
 */
using Drasazo.Interop;
using System;
using System.Runtime.InteropServices;

namespace Drasazo
{
    /// <summary>
    /// Collection wrapper: lookup and creation take a table name and return a
    /// ParamsCollectionMarshal, while CreateEnumerator returns a separate enumerator wrapper whose
    /// Current yields StringMarshal values.
    /// </summary>
    public class AdditionalTableCollectionMarshal : BaseMarshal, IAdditionalTableCollection
    {
        private AdditionalTableCollectionMethodsTable.CreateEnumeratorDelegate _createEnumeratorDelegate;
        private AdditionalTableCollectionMethodsTable.GetAdditionalTableDelegate _getAdditionalTableDelegate;
        private AdditionalTableCollectionMethodsTable.CreateAdditionalTableDelegate _createAdditionalTableDelegate;

        /// <summary>
        /// Copies the native vtable into a struct and turns each function pointer into a typed
        /// delegate. PtrToStructure copies by layout, so the struct's field order must match the
        /// native table, or a method would call the wrong entry.
        /// </summary>
        public AdditionalTableCollectionMarshal(IntPtr interopPtr, bool addRef = false) : base(interopPtr, addRef)
        {
            AdditionalTableCollectionVTable vTable = Marshal.PtrToStructure<AdditionalTableCollectionVTable>(_interop.VTable);
            _createEnumeratorDelegate = Marshal.GetDelegateForFunctionPointer<AdditionalTableCollectionMethodsTable.CreateEnumeratorDelegate>(vTable.CreateEnumerator);
            _getAdditionalTableDelegate = Marshal.GetDelegateForFunctionPointer<AdditionalTableCollectionMethodsTable.GetAdditionalTableDelegate>(vTable.GetAdditionalTable);
            _createAdditionalTableDelegate = Marshal.GetDelegateForFunctionPointer<AdditionalTableCollectionMethodsTable.CreateAdditionalTableDelegate>(vTable.CreateAdditionalTable);
        }

        public AdditionalTableCollectionEnumeratorMarshal CreateEnumerator(out Errc ec)
        {
            return _createEnumeratorDelegate(_interop.instance, out ec); 
        }
        /// <summary>
        /// The result is returned only if Errc.ThrowError does not throw for ec.
        /// </summary>
        public AdditionalTableCollectionEnumeratorMarshal CreateEnumerator()
        {
            AdditionalTableCollectionEnumeratorMarshal result = CreateEnumerator(out Errc ec);
            Errc.ThrowError(ec); 
            return result;
        }

        /// <summary>
        /// The name is passed unchanged to the native delegate, and its text conversion is set by
        /// the delegate's declaration.
        /// </summary>
        public ParamsCollectionMarshal GetAdditionalTable(string name, out Errc ec)
        {
            return _getAdditionalTableDelegate(_interop.instance, name, out ec); 
        }
        public ParamsCollectionMarshal GetAdditionalTable(string name)
        {
            ParamsCollectionMarshal result = GetAdditionalTable(name, out Errc ec);
            Errc.ThrowError(ec); 
            return result;
        }

        public ParamsCollectionMarshal CreateAdditionalTable(string name, out Errc ec)
        {
            return _createAdditionalTableDelegate(_interop.instance, name, out ec); 
        }
        public ParamsCollectionMarshal CreateAdditionalTable(string name)
        {
            ParamsCollectionMarshal result = CreateAdditionalTable(name, out Errc ec);
            Errc.ThrowError(ec); 
            return result;
        }
    }

    /// <summary>
    /// Cursor-style wrapper with four vtable calls: First, Next, Eof, and Current, which returns a
    /// StringMarshal.
    /// </summary>
    public class AdditionalTableCollectionEnumeratorMarshal : BaseMarshal, IAdditionalTableCollectionEnumerator
    {
        private AdditionalTableCollectionEnumeratorMethodsTable.FirstDelegate  _firstDelegate;
        private AdditionalTableCollectionEnumeratorMethodsTable.NextDelegate   _nextDelegate;
        private AdditionalTableCollectionEnumeratorMethodsTable.EofDelegate    _eofDelegate;
        private AdditionalTableCollectionEnumeratorMethodsTable.CurrentDelegate _currentDelegate;

        public AdditionalTableCollectionEnumeratorMarshal(IntPtr interopPtr, bool addRef = false) : base(interopPtr, addRef)
        {
            AdditionalTableCollectionEnumeratorVTable vTable = Marshal.PtrToStructure<AdditionalTableCollectionEnumeratorVTable>(_interop.VTable);
            _firstDelegate = Marshal.GetDelegateForFunctionPointer<AdditionalTableCollectionEnumeratorMethodsTable.FirstDelegate>(vTable.First);
            _nextDelegate = Marshal.GetDelegateForFunctionPointer<AdditionalTableCollectionEnumeratorMethodsTable.NextDelegate>(vTable.Next);
            _eofDelegate = Marshal.GetDelegateForFunctionPointer<AdditionalTableCollectionEnumeratorMethodsTable.EofDelegate>(vTable.Eof);
            _currentDelegate = Marshal.GetDelegateForFunctionPointer<AdditionalTableCollectionEnumeratorMethodsTable.CurrentDelegate>(vTable.Current);
        }

        /// <summary>
        /// Public flag that First clears and Current sets, while Next and Eof leave it alone, so
        /// after First it stays false until Current is read.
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
            First(out Errc ec);
            Errc.ThrowError(ec); 
        }

        public void Next(out Errc ec)
        {
            _nextDelegate(_interop.instance, out ec); 
        }
        public void Next()
        {
            Next(out Errc ec);
            Errc.ThrowError(ec); 
        }

        public bool Eof(out Errc ec)
        {
            return _eofDelegate(_interop.instance, out ec); 
        }
        public bool Eof()
        {
            bool result = Eof(out Errc ec);
            Errc.ThrowError(ec); 
            return result;
        }

        public StringMarshal Current(out Errc ec)
        {
            // Set before the native call, so a failed read still counts as Current having been
            // called.
            _currentCalled = true;
            return _currentDelegate(_interop.instance, out ec); 
        }
        public StringMarshal Current()
        {
            StringMarshal result = Current(out Errc ec);
            Errc.ThrowError(ec); 
            return result;
        }
    }

    /// <summary>
    /// Lets code holding an Arg&lt;AdditionalTableCollectionMarshal&gt; call GetAdditionalTable and
    /// CreateAdditionalTable directly, each forwarding to arg.marshalObject with the same throwing
    /// or out-Errc behavior.
    /// </summary>
    public static class AdditionalTableCollectionMarshalArgExtensions
    {
        public static ParamsCollectionMarshal GetAdditionalTable(this Arg<AdditionalTableCollectionMarshal> arg, string name)
        {
            return arg.marshalObject.GetAdditionalTable(name);
        }
        public static ParamsCollectionMarshal GetAdditionalTable(this Arg<AdditionalTableCollectionMarshal> arg, string name, out Errc ec)
        {
            return arg.marshalObject.GetAdditionalTable(name, out ec);
        }
        public static ParamsCollectionMarshal CreateAdditionalTable(this Arg<AdditionalTableCollectionMarshal> arg, string name)
        {
            return arg.marshalObject.CreateAdditionalTable(name);
        }
        public static ParamsCollectionMarshal CreateAdditionalTable(this Arg<AdditionalTableCollectionMarshal> arg, string name, out Errc ec)
        {
            return arg.marshalObject.CreateAdditionalTable(name, out ec);
        }
    }

        /// <summary>
        /// The runtime obtains this through the static GetInstance and uses it to turn a wrapper
        /// into its InteropPtr going in and a raw pointer into a new wrapper coming out.
        /// </summary>
        public class AdditionalTableCollectionMarshaler : ICustomMarshaler
    {
        private static ICustomMarshaler marshaler = new AdditionalTableCollectionMarshaler();

        /// <summary>
        /// The cookie is ignored and the one shared instance is returned, since the marshaler keeps
        /// no per-call state.
        /// </summary>
        public static ICustomMarshaler GetInstance(string cookie) {
            return marshaler;
        }

        /// <summary>
        /// Both cleanup hooks are empty, because marshaling to native only hands over an existing
        /// pointer and allocates nothing here.
        /// </summary>
        public void CleanUpManagedData(object managedObj) { }
        public void CleanUpNativeData(IntPtr pNativeData) { }
        public int GetNativeDataSize() { return -1; }
        public IntPtr MarshalManagedToNative(object ManagedObj)
        {
            // Accepts an Arg wrapper or the marshal itself. Any other type makes the cast throw
            // InvalidCastException, and null fails the pattern, casts to null and then throws
            // NullReferenceException on InteropPtr.
            return ManagedObj is Arg<AdditionalTableCollectionMarshal> arg ? arg.marshalObject.InteropPtr : ((AdditionalTableCollectionMarshal)ManagedObj).InteropPtr;
        }

        public object MarshalNativeToManaged(IntPtr pNativeData)
        {
            // Each native pointer gets a new wrapper, with addRef left at its default of false.
            return new AdditionalTableCollectionMarshal(pNativeData);
        }
    }

    public class AdditionalTableCollectionEnumeratorMarshaler : ICustomMarshaler
    {
        private static ICustomMarshaler marshaler = new AdditionalTableCollectionEnumeratorMarshaler();

        public static ICustomMarshaler GetInstance(string cookie) {
            return marshaler;
        }

        public void CleanUpManagedData(object managedObj) { }
        public void CleanUpNativeData(IntPtr pNativeData) { }
        public int GetNativeDataSize() { return -1; }
        public IntPtr MarshalManagedToNative(object ManagedObj)
        {
            return ManagedObj is Arg<AdditionalTableCollectionEnumeratorMarshal> arg ? arg.marshalObject.InteropPtr : ((AdditionalTableCollectionEnumeratorMarshal)ManagedObj).InteropPtr;
        }

        public object MarshalNativeToManaged(IntPtr pNativeData)
        {
            return new AdditionalTableCollectionEnumeratorMarshal(pNativeData);
        }
    }
}

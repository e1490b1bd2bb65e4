/*
 * Exposes a native computer collection as a .NET sequence, so foreach and LINQ can walk it.
 * IComputerCollection supplies GetEnumerator through default interface methods that call
 * CreateEnumerator. IComputerCollectionEnumerator maps MoveNext, Current and Reset onto the native
 * First, Next, Eof and Current calls, steered by a _currentCalled flag that First clears and
 * Current sets. These enumerator-protocol members discard the native error codes, so failures
 * there never throw. The concrete marshals bind the native calls to vtable delegates, and the two
 * ICustomMarshaler classes convert them to and from raw pointers.
 */
using Drasazo.Interop;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Drasazo
{
    [System.Runtime.InteropServices.GuidAttribute("38E5D909-FD43-37EB-8DB2-88CF03835F07")]   
    public interface IComputerCollection : IBase, System.Collections.Generic.IEnumerable<ComputerMarshal>
    {
        ComputerCollectionEnumeratorMarshal CreateEnumerator(out Errc ec);

        public static new Guid Iid() {
            System.Runtime.InteropServices.GuidAttribute? attr = (System.Runtime.InteropServices.GuidAttribute?)System.Attribute.GetCustomAttribute(typeof(IComputerCollection), typeof(System.Runtime.InteropServices.GuidAttribute));
            return attr is not null ? Guid.Parse(attr.Value) : Guid.Empty;
        }

        /// <summary>
        /// Because this is a default implementation, the marshal class needs no GetEnumerator of
        /// its own. The error code from CreateEnumerator is dropped, and the returned enumerator
        /// wrapper is itself the IEnumerator.
        /// </summary>
        IEnumerator<ComputerMarshal> IEnumerable<ComputerMarshal>.GetEnumerator()
        {
            return CreateEnumerator(out Errc ec);
        }
    
        /// <summary>
        /// The unqualified call binds to the generic
        /// IEnumerable&lt;ComputerMarshal&gt;.GetEnumerator, so the non-generic path ends in the
        /// same CreateEnumerator call.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    [System.Runtime.InteropServices.GuidAttribute("9EA1CE2B-8303-3104-BB66-0437AD13C998")]   
    public interface IComputerCollectionEnumerator : IBase, System.Collections.Generic.IEnumerator<ComputerMarshal>
    {
        void First(out Errc ec);
        void Next(out Errc ec);
        bool Eof(out Errc ec);
        ComputerMarshal Current(out Errc ec);

        // for IEnumerator
        bool _currentCalled { get; set; }

        public static new Guid Iid() {
            System.Runtime.InteropServices.GuidAttribute? attr = (System.Runtime.InteropServices.GuidAttribute?)System.Attribute.GetCustomAttribute(typeof(IComputerCollectionEnumerator), typeof(System.Runtime.InteropServices.GuidAttribute));
            return attr is not null ? Guid.Parse(attr.Value) : Guid.Empty;
        }

        // IEnumerator
        ComputerMarshal IEnumerator<ComputerMarshal>.Current { get { return Current(out Errc _); } }
        /// <summary>
        /// Reading either Current property also sets _currentCalled, and the native error code is
        /// ignored.
        /// </summary>
        object IEnumerator.Current { get { return Current(out Errc _); } }

        /// <summary>
        /// Rewinds through First, which clears _currentCalled, so the next MoveNext reports the
        /// first element again without calling Next.
        /// </summary>
        void IEnumerator.Reset()
        {
            First(out Errc _);
        }

        /// <summary>
        /// Advances unless this is the first MoveNext or Current since the last First. A fresh enumerator starts
        /// on its first element, so skipping Next on the first MoveNext stops that element from
        /// being lost. With three items, the sequence MoveNext, Current, MoveNext, Current yields
        /// items 1 then 2.
        /// </summary>
        bool IEnumerator.MoveNext()
        {
            // With an empty collection, the first MoveNext skips Next, sets the flag and returns
            // false because Eof is already true. Errors from Next and Eof are discarded, so only
            // Eof's returned value decides whether the loop goes on.
            if(_currentCalled)
                Next(out Errc _);
            // Set here as well, so a loop that calls MoveNext twice without reading Current still
            // advances on the second call.
            _currentCalled = true;

            return !Eof(out Errc _);
        }
    }

    /// <summary>
    /// Binds only CreateEnumerator, and enumeration goes through the interface's default
    /// GetEnumerator.
    /// </summary>
    public class ComputerCollectionMarshal : BaseMarshal, IComputerCollection
    {
        private ComputerCollectionMethodsTable.CreateEnumeratorDelegate _createEnumeratorDelegate;

        public ComputerCollectionMarshal(IntPtr interopPtr, bool addRef = false) : base(interopPtr, addRef)
        {
            ComputerCollectionVTable vTable = Marshal.PtrToStructure<ComputerCollectionVTable>(_interop.VTable);
            _createEnumeratorDelegate = Marshal.GetDelegateForFunctionPointer<ComputerCollectionMethodsTable.CreateEnumeratorDelegate>(vTable.CreateEnumerator);
        }

        public ComputerCollectionEnumeratorMarshal CreateEnumerator(out Errc ec)
        {
            return _createEnumeratorDelegate(_interop.instance, out ec); 
        }
        public ComputerCollectionEnumeratorMarshal CreateEnumerator()
        {
            ComputerCollectionEnumeratorMarshal result = CreateEnumerator(out Errc ec);
            Errc.ThrowError(ec); 
            return result;
        }
    }

    /// <summary>
    /// Holds the native cursor, and First, Next, Eof and Current each go to their own delegate
    /// cached by the constructor.
    /// </summary>
    public class ComputerCollectionEnumeratorMarshal : BaseMarshal, IComputerCollectionEnumerator
    {
        private ComputerCollectionEnumeratorMethodsTable.FirstDelegate  _firstDelegate;
        private ComputerCollectionEnumeratorMethodsTable.NextDelegate   _nextDelegate;
        private ComputerCollectionEnumeratorMethodsTable.EofDelegate    _eofDelegate;
        private ComputerCollectionEnumeratorMethodsTable.CurrentDelegate _currentDelegate;

        public ComputerCollectionEnumeratorMarshal(IntPtr interopPtr, bool addRef = false) : base(interopPtr, addRef)
        {
            ComputerCollectionEnumeratorVTable vTable = Marshal.PtrToStructure<ComputerCollectionEnumeratorVTable>(_interop.VTable);
            _firstDelegate = Marshal.GetDelegateForFunctionPointer<ComputerCollectionEnumeratorMethodsTable.FirstDelegate>(vTable.First);
            _nextDelegate = Marshal.GetDelegateForFunctionPointer<ComputerCollectionEnumeratorMethodsTable.NextDelegate>(vTable.Next);
            _eofDelegate = Marshal.GetDelegateForFunctionPointer<ComputerCollectionEnumeratorMethodsTable.EofDelegate>(vTable.Eof);
            _currentDelegate = Marshal.GetDelegateForFunctionPointer<ComputerCollectionEnumeratorMethodsTable.CurrentDelegate>(vTable.Current);
        }

        /// <summary>
        /// Required by IComputerCollectionEnumerator, and MoveNext reads it to decide whether to
        /// call Next.
        /// </summary>
        public bool _currentCalled { get; set; }

        public void First(out Errc ec)
        {
            // Cleared before the native call, so both Reset and an explicit First restart MoveNext
            // at the first element, even when First fails.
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

        public ComputerMarshal Current(out Errc ec)
        {
            // Set before the native call, so the flag changes even when the read fails.
            _currentCalled = true;
            return _currentDelegate(_interop.instance, out ec); 
        }
        public ComputerMarshal Current()
        {
            ComputerMarshal result = Current(out Errc ec);
            Errc.ThrowError(ec); 
            return result;
        }
    }

        /// <summary>
        /// Returns one shared instance from GetInstance and converts a ComputerCollectionMarshal or
        /// its Arg wrapper to its InteropPtr. Incoming pointers become new wrappers with addRef at
        /// its default of false.
        /// </summary>
        public class ComputerCollectionMarshaler : ICustomMarshaler
    {
        private static ICustomMarshaler marshaler = new ComputerCollectionMarshaler();

        public static ICustomMarshaler GetInstance(string cookie) {
            return marshaler;
        }

        public void CleanUpManagedData(object managedObj) { }
        public void CleanUpNativeData(IntPtr pNativeData) { }
        public int GetNativeDataSize() { return -1; }
        public IntPtr MarshalManagedToNative(object ManagedObj)
        {
            return ManagedObj is Arg<ComputerCollectionMarshal> arg ? arg.marshalObject.InteropPtr : ((ComputerCollectionMarshal)ManagedObj).InteropPtr;
        }

        public object MarshalNativeToManaged(IntPtr pNativeData)
        {
            return new ComputerCollectionMarshal(pNativeData);
        }
    }

    public class ComputerCollectionEnumeratorMarshaler : ICustomMarshaler
    {
        private static ICustomMarshaler marshaler = new ComputerCollectionEnumeratorMarshaler();

        public static ICustomMarshaler GetInstance(string cookie) {
            return marshaler;
        }

        public void CleanUpManagedData(object managedObj) { }
        public void CleanUpNativeData(IntPtr pNativeData) { }
        public int GetNativeDataSize() { return -1; }
        public IntPtr MarshalManagedToNative(object ManagedObj)
        {
            return ManagedObj is Arg<ComputerCollectionEnumeratorMarshal> arg ? arg.marshalObject.InteropPtr : ((ComputerCollectionEnumeratorMarshal)ManagedObj).InteropPtr;
        }

        public object MarshalNativeToManaged(IntPtr pNativeData)
        {
            return new ComputerCollectionEnumeratorMarshal(pNativeData);
        }
    }
}

/*
 * Wraps native reverse-path collections, their enumerators and the items they yield, so managed
 * code can read a tree id and name and walk the items with foreach. Each marshal class builds
 * delegates from the native vtable once in its constructor. Every call then passes
 * _interop.instance and an out Errc to the matching delegate, and the overload without the code
 * passes it to Errc.ThrowError. The interfaces carry default members that adapt the native
 * First/Next/Eof/Current calls to IEnumerable and IEnumerator. The enumerator keeps a
 * _currentCalled flag that decides when MoveNext must advance. Custom marshalers convert all these
 * objects to and from native pointers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

using Drasazo;
using Components.Interop;
namespace Components
{
    [Guid("D60A74B4-200B-34BA-B90A-E587C62FD893")]
    public interface ICmReversePathCollection : Drasazo.IBase, IEnumerable<CmReversePathItemMarshal>
    {
        Guid GetTreeId(out Errc ec);
        StringMarshal GetTreeName(out Errc ec);
        CmReversePathCollectionEnumeratorMarshal CreateEnumerator(out Errc ec);

        /// <summary>
        /// Reads this interface's GuidAttribute through reflection and parses it. Guid.Empty is
        /// returned only when the attribute is absent, and a malformed attribute value would make
        /// Guid.Parse throw.
        /// </summary>
        public static Guid Iid()
        {
            var guidAttr = (GuidAttribute?)Attribute.GetCustomAttribute(typeof(ICmReversePathCollection), typeof(GuidAttribute));
            return (guidAttr != null) ? Guid.Parse(guidAttr.Value) : Guid.Empty;
        }

        /// <summary>
        /// A foreach over the collection lands here and gets a fresh native enumerator from
        /// CreateEnumerator each time. The error code is dropped, so a failed creation shows only
        /// through the enumerator value that comes back.
        /// </summary>
        IEnumerator<CmReversePathItemMarshal> IEnumerable<CmReversePathItemMarshal>.GetEnumerator()
        { return CreateEnumerator(out Errc ec); }

        /// <summary>
        /// The non-generic form calls the generic GetEnumerator above, so both paths go through
        /// CreateEnumerator.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        { return GetEnumerator(); }

    }

    public class CmReversePathCollectionMarshal : Drasazo.BaseMarshal, ICmReversePathCollection
    {
        CmReversePathCollectionMethodsTable.CreateEnumeratorDelegate _createEnumeratorDelegate;
        CmReversePathCollectionMethodsTable.GetTreeIdDelegate _getTreeIdDelegate;
        CmReversePathCollectionMethodsTable.GetTreeNameDelegate _getTreeNameDelegate;

        public CmReversePathCollectionMarshal(IntPtr interopPtr, bool addRef = false) : base(interopPtr, addRef) 
        {
            // The base constructor has already run and set _interop, so its VTable pointer can be
            // read here. The vtable is copied into a managed struct once, and its function
            // pointers become cached delegates, so later calls need no further lookup.
            CmReversePathCollectionVTable vTable = Marshal.PtrToStructure<CmReversePathCollectionVTable>((IntPtr)_interop.VTable);
            _createEnumeratorDelegate = Marshal.GetDelegateForFunctionPointer<CmReversePathCollectionMethodsTable.CreateEnumeratorDelegate>(vTable.CreateEnumerator);
            _getTreeIdDelegate = Marshal.GetDelegateForFunctionPointer<CmReversePathCollectionMethodsTable.GetTreeIdDelegate>(vTable.GetTreeId);
            _getTreeNameDelegate = Marshal.GetDelegateForFunctionPointer<CmReversePathCollectionMethodsTable.GetTreeNameDelegate>(vTable.GetTreeName);
        }

        public CmReversePathCollectionEnumeratorMarshal CreateEnumerator(out Errc ec)
        {
            return _createEnumeratorDelegate(_interop.instance, out ec);
        }
        /// <summary>
        /// This overload and the other parameterless ones call the out Errc form and pass the code
        /// to Errc.ThrowError before returning the value.
        /// </summary>
        public CmReversePathCollectionEnumeratorMarshal CreateEnumerator()
        {
            var ret = CreateEnumerator(out Errc ec);
            Errc.ThrowError(ec);
            return ret;
        }

        public Guid GetTreeId(out Errc ec)
        {
            // The delegate's result is cast to Guid explicitly before it is returned.
            return (Guid)_getTreeIdDelegate(_interop.instance, out ec);
        }
        public Guid GetTreeId()
        {
            var ret = GetTreeId(out Errc ec);
            Errc.ThrowError(ec);
            return ret;
        }

        public StringMarshal GetTreeName(out Errc ec)
        {
            return _getTreeNameDelegate(_interop.instance, out ec);
        }
        public StringMarshal GetTreeName()
        {
            var ret = GetTreeName(out Errc ec);
            Errc.ThrowError(ec);
            return ret;
        }
    }

    [Guid("298CBD55-784E-3E82-9CFC-17AC8FB5E1B0")]
    public interface ICmReversePathCollectionEnumerator : Drasazo.IBase, IEnumerator<CmReversePathItemMarshal>
    {
        void First(out Errc ec);
        void Next(out Errc ec);
        bool Eof(out Errc ec);
        CmReversePathItemMarshal Current(out Errc ec);

        /// <summary>
        /// State shared with MoveNext. It is false right after creation or First, is set by
        /// MoveNext and by Current, and is checked by MoveNext to decide whether Next must be
        /// called before Eof.
        /// </summary>
        bool _currentCalled { get; set; }

        public static Guid Iid()
        {
            var guidAttr = (GuidAttribute?)Attribute.GetCustomAttribute(typeof(ICmReversePathCollectionEnumerator), typeof(GuidAttribute));
            return (guidAttr != null) ? Guid.Parse(guidAttr.Value) : Guid.Empty;
        }
        /// <summary>
        /// Both Current properties call the native Current and drop the error code. The class's
        /// Current also sets _currentCalled, so reading Current before the first MoveNext makes
        /// that MoveNext call Next and pass over the first item.
        /// </summary>
        CmReversePathItemMarshal IEnumerator<CmReversePathItemMarshal>.Current
        { get { return Current(out Errc ec); } }
        object IEnumerator.Current
        { get { return Current(out Errc ec); } }
        /// <summary>
        /// Reset goes through First, which also clears _currentCalled, so the next MoveNext only
        /// checks Eof.
        /// </summary>
        void IEnumerator.Reset()
        { First(out Errc ec); }
        /// <summary>
        /// MoveNext steps on every call but the first after creation or First, which
        /// only checks Eof, so the native enumerator is expected to already sit on the first item.
        /// Example with items A and B: MoveNext gives true, Current gives A, MoveNext calls Next
        /// and gives true, Current gives B, MoveNext calls Next and gives false. Calling MoveNext
        /// repeatedly without reading Current still moves. The error codes are not inspected, so
        /// the result comes from Eof alone.
        /// </summary>
        bool IEnumerator.MoveNext()
        {
            Errc ec;
            if (_currentCalled)
                Next(out ec);
            _currentCalled = true;
            return !Eof(out ec);
        }

    }

    public class CmReversePathCollectionEnumeratorMarshal : Drasazo.BaseMarshal, ICmReversePathCollectionEnumerator
    {
        CmReversePathCollectionEnumeratorMethodsTable.FirstDelegate _firstDelegate;
        CmReversePathCollectionEnumeratorMethodsTable.NextDelegate _nextDelegate;
        CmReversePathCollectionEnumeratorMethodsTable.EofDelegate _eofDelegate;
        CmReversePathCollectionEnumeratorMethodsTable.CurrentDelegate _currentDelegate;

        public CmReversePathCollectionEnumeratorMarshal(IntPtr interopPtr, bool addRef = false) : base(interopPtr, addRef)
        {
            // Four delegates are built from the enumerator vtable, one per native step, in the
            // same way as for the collection.
            CmReversePathCollectionEnumeratorVTable vTable = Marshal.PtrToStructure<CmReversePathCollectionEnumeratorVTable>((IntPtr)_interop.VTable);
            _firstDelegate = Marshal.GetDelegateForFunctionPointer<CmReversePathCollectionEnumeratorMethodsTable.FirstDelegate>(vTable.First);
            _nextDelegate = Marshal.GetDelegateForFunctionPointer<CmReversePathCollectionEnumeratorMethodsTable.NextDelegate>(vTable.Next);
            _eofDelegate = Marshal.GetDelegateForFunctionPointer<CmReversePathCollectionEnumeratorMethodsTable.EofDelegate>(vTable.Eof);
            _currentDelegate = Marshal.GetDelegateForFunctionPointer<CmReversePathCollectionEnumeratorMethodsTable.CurrentDelegate>(vTable.Current);
        }
        /// <summary>
        /// This is public because the interface's default MoveNext reads and writes it. Changing it
        /// from outside changes whether the next MoveNext advances.
        /// </summary>
        public bool _currentCalled { get; set; }

        public void First(out Errc ec)
        {
            // Clearing the flag before the native First means the following MoveNext checks Eof
            // without stepping, so the first item is not passed over.
            _currentCalled = false;
            _firstDelegate(_interop.instance, out ec);
        }
        public void First()
        {
            First(out Errc ec);
            Errc.ThrowError(ec);
        }

        /// <summary>
        /// Next leaves _currentCalled alone; only First, Current and MoveNext change it.
        /// </summary>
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
            var ret = Eof(out Errc ec);
            Errc.ThrowError(ec);
            return ret;
        }

        public CmReversePathItemMarshal Current(out Errc ec)
        {
            // The flag is set before the native call, so the item counts as read even when that
            // call reports an error.
            _currentCalled = true;
            return _currentDelegate(_interop.instance, out ec);
        }
        public CmReversePathItemMarshal Current()
        {
            var ret = Current(out Errc ec);
            Errc.ThrowError(ec);
            return ret;
        }
    }

    /// <summary>
    /// Lets code holding an Arg&lt;CmReversePathCollectionMarshal&gt; ask for the tree id and name
    /// directly, each with and without an out Errc.
    /// </summary>
    public static class CmReversePathCollectionMarshalArgExtensions
    {
        public static Guid GetTreeId(this Arg<CmReversePathCollectionMarshal> arg) { return arg.marshalObject.GetTreeId(); }
        public static Guid GetTreeId(this Arg<CmReversePathCollectionMarshal> arg, out Errc ec) { return arg.marshalObject.GetTreeId(out ec); }

        public static StringMarshal GetTreeName(this Arg<CmReversePathCollectionMarshal> arg) { return arg.marshalObject.GetTreeName(); }
        public static StringMarshal GetTreeName(this Arg<CmReversePathCollectionMarshal> arg, out Errc ec) { return arg.marshalObject.GetTreeName(out ec); }
    }

    public class CmReversePathCollectionMarshaler : ICustomMarshaler
    {
        /// <summary>
        /// The cookie is ignored and the shared instance is returned.
        /// </summary>
        public static ICustomMarshaler GetInstance(string cookie) { return marshaler; }

        private static ICustomMarshaler marshaler = new CmReversePathCollectionMarshaler();

        public void CleanUpManagedData(object managedObj) { }
        public void CleanUpNativeData(IntPtr pNativeData) { }
        public int GetNativeDataSize() { return -1; }

        public IntPtr MarshalManagedToNative(object ManagedObj)
        {
            // Accepts the Arg wrapper or the bare collection marshal; any other type fails the
            // cast.
            return (ManagedObj is Arg<CmReversePathCollectionMarshal> arg) ? arg.marshalObject.InteropPtr : ((CmReversePathCollectionMarshal)ManagedObj).InteropPtr;
        }

        public object MarshalNativeToManaged(IntPtr pNativeData)
        {
            // The wrapper is created with addRef left at its default of false, so the base
            // constructor is not asked to add a reference for this pointer.
            return new CmReversePathCollectionMarshal(pNativeData);
        }
    }

    public class CmReversePathCollectionEnumeratorMarshaler : ICustomMarshaler
    {
        public static ICustomMarshaler GetInstance(string cookie) { return marshaler; }

        private static ICustomMarshaler marshaler = new CmReversePathCollectionEnumeratorMarshaler();

        public void CleanUpManagedData(object managedObj) { }
        public void CleanUpNativeData(IntPtr pNativeData) { }
        public int GetNativeDataSize() { return -1; }

        public IntPtr MarshalManagedToNative(object ManagedObj)
        {
            // As with the collection marshaler, any type other than the Arg wrapper or the
            // enumerator marshal fails the cast.
            return (ManagedObj is Arg<CmReversePathCollectionEnumeratorMarshal> arg) ? arg.marshalObject.InteropPtr : ((CmReversePathCollectionEnumeratorMarshal)ManagedObj).InteropPtr;
        }

        public object MarshalNativeToManaged(IntPtr pNativeData)
        {
            // Each incoming pointer gets a new enumerator wrapper with addRef left false, and
            // neither clean-up hook releases anything.
            return new CmReversePathCollectionEnumeratorMarshal(pNativeData);
        }
    }
}

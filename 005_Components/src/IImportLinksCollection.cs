/*
 * Lets managed code walk a native link collection with foreach. ImportLinksCollectionMarshal asks
 * the native side for an enumerator. ImportLinksCollectionEnumeratorMarshal then drives the native
 * cursor through First, Next, Eof and Current, while default interface members map MoveNext,
 * Current and Reset onto those calls. The _currentCalled flag is the only managed state: it
 * decides whether MoveNext advances the cursor before testing Eof. Three custom marshalers convert
 * each wrapper to and from its native pointer, in the same way as ImportLinkMarshaler.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using Drasazo;
using Components;

namespace Components
{
    [Guid("7507F38F-D82E-3764-8951-4A1043437C0C")]
    public interface IImportLinksCollection : IBase, IEnumerable<ImportLinkMarshal>
    {
        /// <summary>
        /// CreateEnumerator is the only member an implementing class must supply; both
        /// GetEnumerator forms come from the default members below.
        /// </summary>
        ImportLinksCollectionEnumeratorMarshal CreateEnumerator(out Errc ec);
        static Guid Iid()
        {
            GuidAttribute attr = (GuidAttribute)Attribute.GetCustomAttribute(typeof(IImportLinksCollection), typeof(GuidAttribute));
            return attr != null ? Guid.Parse(attr.Value) : Guid.Empty;
        }

        /// <summary>
        /// Every foreach calls CreateEnumerator again, so two loops over the same collection each
        /// start from their own returned enumerator.
        /// </summary>
        IEnumerator<ImportLinkMarshal> IEnumerable<ImportLinkMarshal>.GetEnumerator()
        {
            Errc ec;
            return CreateEnumerator(out ec);
        }

        /// <summary>
        /// The non-generic form goes through the generic one, so both paths obtain the enumerator
        /// the same way.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<ImportLinkMarshal>)this).GetEnumerator();
        }
    }

    [Guid("2CF709E6-684A-385D-A40A-CD3C6C1D3AE9")]
    public interface IImportLinksCollectionEnumerator : IBase, IEnumerator<ImportLinkMarshal>
    {
        /// <summary>
        /// These four calls map one to one onto the native cursor functions. _currentCalled sits on
        /// the interface so the default MoveNext can read and write the implementing class's flag.
        /// </summary>
        void First(out Errc ec);
        void Next(out Errc ec);
        bool Eof(out Errc ec);
        ImportLinkMarshal Current(out Errc ec);
        bool _currentCalled { get; set; }

        static Guid Iid()
        {
            GuidAttribute attr = (GuidAttribute)Attribute.GetCustomAttribute(typeof(IImportLinksCollectionEnumerator), typeof(GuidAttribute));
            return attr != null ? Guid.Parse(attr.Value) : Guid.Empty;
        }
        /// <summary>
        /// Both Current properties go through Current(out ec), which sets _currentCalled. Once it is
        /// set, by MoveNext or by a Current read, the next MoveNext advances.
        /// </summary>
        ImportLinkMarshal IEnumerator<ImportLinkMarshal>.Current
        {
            get
            {
                Errc ec;
                return Current(out ec);
            }
        }

        object System.Collections.IEnumerator.Current
        {
            get
            {
                Errc ec;
                return Current(out ec);
            }
        }

        /// <summary>
        /// Reset goes through First, which also clears _currentCalled. The next MoveNext therefore
        /// tests Eof without calling Next, just as on a new enumerator.
        /// </summary>
        void System.Collections.IEnumerator.Reset()
        {
                Errc ec;
                First(out ec);
        }

        /// <summary>
        /// The first MoveNext skips Next and only checks Eof, so the cursor is taken to already sit
        /// on the first link. Every later MoveNext calls Next, whether or not Current was read. With
        /// two links: MoveNext is true and Current gives link 1. MoveNext calls Next, is true, and
        /// gives link 2. MoveNext calls Next, Eof holds, and it returns false. With no links, the
        /// first MoveNext returns false if Eof reports true.
        /// </summary>
        bool System.Collections.IEnumerator.MoveNext()
        {
            Errc ec;
                if (_currentCalled)
                    Next(out ec);
                _currentCalled = true;
                // Eof is tested after any advance, so MoveNext returns true only while the cursor
                // sits on a link.
                return !Eof(out ec);
        }
    }

    /// <summary>
    /// Binds only the CreateEnumerator entry of its function table; all iteration logic lives in
    /// the enumerator types.
    /// </summary>
    public class ImportLinksCollectionMarshal :
        BaseMarshal,
        IImportLinksCollection
    {
        private Interop.ImportLinksCollectionMethodsTable.CreateEnumeratorDelegate _createEnumeratorDelegate;

        public ImportLinksCollectionMarshal(IntPtr interopPtr, bool addRef = false)
            : base(interopPtr, addRef)
        {
            Interop.ImportLinksCollectionVTable vTable =
                Marshal.PtrToStructure<Interop.ImportLinksCollectionVTable>(_interop.VTable);
            _createEnumeratorDelegate = Marshal.GetDelegateForFunctionPointer<Interop.ImportLinksCollectionMethodsTable.CreateEnumeratorDelegate>(vTable.CreateEnumerator);
        }

        public ImportLinksCollectionEnumeratorMarshal CreateEnumerator(out Errc ec)
        {
            return _createEnumeratorDelegate(_interop.instance, out ec);
        }

        /// <summary>
        /// This form passes ec to Errc.ThrowError before handing back the enumerator.
        /// </summary>
        public ImportLinksCollectionEnumeratorMarshal CreateEnumerator()
        {
            Errc ec;
            var ret = CreateEnumerator(out ec);
            Errc.ThrowError(ec);
            return ret;
        }
    }

    /// <summary>
    /// Holds four delegates for the native cursor plus the managed flag. A new instance starts with
    /// the flag false, the same state First leaves.
    /// </summary>
    public class ImportLinksCollectionEnumeratorMarshal :
        BaseMarshal,
        IImportLinksCollectionEnumerator
    {
        private Interop.ImportLinksCollectionEnumeratorMethodsTable.FirstDelegate _firstDelegate;
        private Interop.ImportLinksCollectionEnumeratorMethodsTable.NextDelegate _nextDelegate;
        private Interop.ImportLinksCollectionEnumeratorMethodsTable.EofDelegate _eofDelegate;
        private Interop.ImportLinksCollectionEnumeratorMethodsTable.CurrentDelegate _currentDelegate;
        /// <summary>
        /// Set by MoveNext and Current and cleared only by First. Next leaves it set, so after the
        /// first MoveNext every later MoveNext advances.
        /// </summary>
        public bool _currentCalled { get; set; }

        /// <summary>
        /// Copies the table at _interop.VTable into ImportLinksCollectionEnumeratorVTable; its
        /// field order must match the native table for each delegate to bind correctly.
        /// </summary>
        public ImportLinksCollectionEnumeratorMarshal(IntPtr interopPtr, bool addRef = false)
            : base(interopPtr, addRef)
        {
            Interop.ImportLinksCollectionEnumeratorVTable vTable =
                Marshal.PtrToStructure<Interop.ImportLinksCollectionEnumeratorVTable>(_interop.VTable);
            _firstDelegate = Marshal.GetDelegateForFunctionPointer<Interop.ImportLinksCollectionEnumeratorMethodsTable.FirstDelegate>(vTable.First);
            _nextDelegate = Marshal.GetDelegateForFunctionPointer<Interop.ImportLinksCollectionEnumeratorMethodsTable.NextDelegate>(vTable.Next);
            _eofDelegate = Marshal.GetDelegateForFunctionPointer<Interop.ImportLinksCollectionEnumeratorMethodsTable.EofDelegate>(vTable.Eof);
            _currentDelegate = Marshal.GetDelegateForFunctionPointer<Interop.ImportLinksCollectionEnumeratorMethodsTable.CurrentDelegate>(vTable.Current);
        }

        public void First(out Errc ec)
        {
            // The flag is cleared before the native call, so it stays cleared even if First
            // reports an error in ec.
            _currentCalled = false;
            _firstDelegate(_interop.instance, out ec);
        }

        public void First()
        {
            Errc ec;
            First(out ec);
            Errc.ThrowError(ec);
        }

        public void Next(out Errc ec)
        {
            _nextDelegate(_interop.instance, out ec);
        }

        public void Next()
        {
            Errc ec;
            Next(out ec);
            Errc.ThrowError(ec);
        }

        /// <summary>
        /// Only queries the native cursor and changes no managed state.
        /// </summary>
        public bool Eof(out Errc ec)
        {
            return _eofDelegate(_interop.instance, out ec);
        }

        public bool Eof()
        {
            Errc ec;
            var ret = Eof(out ec);
            Errc.ThrowError(ec);
            return ret;
        }

        public ImportLinkMarshal Current(out Errc ec)
        {
            // The flag is set before the native read, so it stays set even when the native call
            // reports an error.
            _currentCalled = true;
            return _currentDelegate(_interop.instance, out ec);
        }

        public ImportLinkMarshal Current()
        {
            Errc ec;
            var ret = Current(out ec);
            Errc.ThrowError(ec);
            return ret;
        }
    }

    /// <summary>
    /// The collection and enumerator marshalers mirror ImportLinkMarshaler: one shared instance
    /// whatever the cookie, empty cleanup, a size of -1, and a bare object or Arg wrapper accepted
    /// on the way out.
    /// </summary>
    public class ImportLinksCollectionMarshaler : System.Runtime.InteropServices.ICustomMarshaler
    {
        static System.Runtime.InteropServices.ICustomMarshaler marshaler = new ImportLinksCollectionMarshaler();

        public static System.Runtime.InteropServices.ICustomMarshaler GetInstance(string cookie)
        {
            return marshaler;
        }
        public void CleanUpManagedData(object managedObj)
        {
        }

        public void CleanUpNativeData(nint pNativeData)
        {
        }

        public int GetNativeDataSize()
        {
            return -1;
        }

        public nint MarshalManagedToNative(object ManagedObj)
        {
            if (ManagedObj is Arg<ImportLinksCollectionMarshal> arg)
                return arg.marshalObject.InteropPtr;
            else
                return ((ImportLinksCollectionMarshal)ManagedObj).InteropPtr;
        }

        public object MarshalNativeToManaged(nint pNativeData)
        {
            return new ImportLinksCollectionMarshal(pNativeData);
        }
    }

    public class ImportLinksCollectionEnumeratorMarshaler : System.Runtime.InteropServices.ICustomMarshaler
    {
        static System.Runtime.InteropServices.ICustomMarshaler marshaler = new ImportLinksCollectionEnumeratorMarshaler();

        public static System.Runtime.InteropServices.ICustomMarshaler GetInstance(string cookie)
        {
            return marshaler;
        }
        public void CleanUpManagedData(object managedObj)
        {
        }

        public void CleanUpNativeData(nint pNativeData)
        {
        }

        public int GetNativeDataSize()
        {
            return -1;
        }

        public nint MarshalManagedToNative(object ManagedObj)
        {
            if (ManagedObj is Arg<ImportLinksCollectionEnumeratorMarshal> arg)
                return arg.marshalObject.InteropPtr;
            else
                return ((ImportLinksCollectionEnumeratorMarshal)ManagedObj).InteropPtr;
        }

        /// <summary>
        /// Each incoming pointer gets a new wrapper whose _currentCalled starts false, so its first
        /// MoveNext does not advance.
        /// </summary>
        public object MarshalNativeToManaged(nint pNativeData)
        {
            return new ImportLinksCollectionEnumeratorMarshal(pNativeData);
        }
    }
}

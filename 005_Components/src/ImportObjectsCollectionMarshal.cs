/*
 * Wraps a native collection of import objects and its cursor-style enumerator so that managed code
 * can iterate them with foreach. ImportObjectsCollectionMarshal reads its native vtable once and
 * calls CreateEnumerator through a delegate. The interface's default GetEnumerator returns that
 * enumerator, and the enumerator interface's default MoveNext, Current and Reset drive the native
 * First, Next, Eof and Current calls. The enumerator class stores the _currentCalled flag that
 * links MoveNext to First and Current. Three ICustomMarshaler classes turn each wrapper, or a
 * Drasazo.Arg holding one, into its InteropPtr and wrap incoming native pointers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Components
{
    /// <summary>
    /// Default interface members supply the enumeration, so an implementing class needs only
    /// CreateEnumerator to support foreach.
    /// </summary>
    [Guid("3E2EBFD6-91EA-3C13-91A6-7347AE9C60AE")]
    public interface IImportObjectsCollection : Drasazo.IBase, IDisposable, IEnumerable<ImportObjectMarshal>
    {
        ImportObjectsCollectionEnumeratorMarshal CreateEnumerator(out Drasazo.Errc ec);

        /// <summary>
        /// Reads this interface's own GuidAttribute through reflection and parses it on every call.
        /// It returns Guid.Empty only if the attribute is missing.
        /// </summary>
        public static Guid Iid()
        {
            var gItem = (GuidAttribute)Attribute.GetCustomAttribute(typeof(IImportObjectsCollection), typeof(GuidAttribute));
            if (gItem != null)
            {
                Guid iid_test = Guid.Parse(gItem.Value);
                return iid_test;
            }
            else
            {
                return Guid.Empty;
            }
        }

        /// <summary>
        /// Every call creates a new native enumerator, so each foreach runs its own cursor.
        /// </summary>
        IEnumerator<ImportObjectMarshal> IEnumerable<ImportObjectMarshal>.GetEnumerator()
        {
            return CreateEnumerator(out Drasazo.Errc ec);
        }

        /// <summary>
        /// The non-generic form calls the generic GetEnumerator above, so both forms share one
        /// creation path.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// Adapts the native First/Next/Eof/Current cursor to IEnumerator. The first MoveNext after
    /// creation or First does not call Next, so it relies on the cursor already sitting on the first
    /// element when created or after First.
    /// </summary>
    [Guid("97B7791E-E06B-3A67-B06C-4A8D7125BB35")]
    public interface IImportObjectsCollectionEnumerator : Drasazo.IBase, IDisposable, IEnumerator<ImportObjectMarshal>
    {
        void First(out Drasazo.Errc ec);
        void Next(out Drasazo.Errc ec);
        bool Eof(out Drasazo.Errc ec);

        ImportObjectMarshal Current(out Drasazo.Errc ec);

        /// <summary>
        /// Both Current properties call the out overload and drop its error code. The class's
        /// Current(out) also sets _currentCalled, so reading Current before the first MoveNext
        /// makes that MoveNext call Next and skip the first element.
        /// </summary>
        ImportObjectMarshal IEnumerator<ImportObjectMarshal>.Current
        {
            get
            {
                return Current(out Drasazo.Errc ec);
            }
        }
        object IEnumerator.Current
        {
            get
            {
                return Current(out Drasazo.Errc ec);
            }
        }
        /// <summary>
        /// Set by Current and MoveNext and cleared only by First. MoveNext uses it to tell the
        /// first call, which must not advance, from later ones.
        /// </summary>
        public Boolean _currentCalled { get; set; }
        /// <summary>
        /// Reset goes through First, which in the class clears _currentCalled, so the next MoveNext
        /// again stays on the first element.
        /// </summary>
        void IEnumerator.Reset()
        {
            First(out Drasazo.Errc ec);
        }

        /// <summary>
        /// With two items, the sequence runs as follows. MoveNext sees Eof false and returns true,
        /// and Current gives item 0 and sets the flag. MoveNext then calls Next and returns true,
        /// and Current gives item 1. The next MoveNext calls Next, sees Eof true and returns false.
        /// Only the first MoveNext after creation or First stays on the first element; every
        /// later call advances. Error codes from Next and Eof are not checked here.
        /// </summary>
        bool IEnumerator.MoveNext()
        {
            Drasazo.Errc ec;
            if (_currentCalled == true)
            {
                Next(out ec);
            }
            _currentCalled = true;
            return !Eof(out ec);
        }

        /// <summary>
        /// Does the same reflection lookup as IImportObjectsCollection.Iid, but on this interface's
        /// own attribute.
        /// </summary>
        public static Guid Iid()
        {
            var gItem = (GuidAttribute)Attribute.GetCustomAttribute(typeof(IImportObjectsCollectionEnumerator), typeof(GuidAttribute));
            if (gItem != null)
            {
                Guid iid_test = Guid.Parse(gItem.Value);
                return iid_test;
            }
            else
            {
                return Guid.Empty;
            }
        }
    }

    /// <summary>
    /// Holds one delegate bound to the native CreateEnumerator slot. _interop, set up by
    /// Drasazo.BaseMarshal, supplies the vtable pointer and the instance passed as the first
    /// argument.
    /// </summary>
    public class ImportObjectsCollectionMarshal : Drasazo.BaseMarshal, IImportObjectsCollection
    {
        Components.Interop.ImportObjectsCollectionMethodsTable.CreateEnumeratorDelegate _createEnumeratorDelegate;
        /// <summary>
        /// The base constructor runs first, so _interop.VTable is ready here. The vtable struct is
        /// copied once and its function pointer turned into a delegate, so each later call is a
        /// single delegate invocation.
        /// </summary>
        public ImportObjectsCollectionMarshal(IntPtr interopPtr, bool addRef = false) : base(interopPtr, addRef)
        {
            Components.Interop.ImportObjectsCollectionVTable vtable = Marshal.PtrToStructure<Components.Interop.ImportObjectsCollectionVTable>(_interop.VTable);
            _createEnumeratorDelegate = Marshal.GetDelegateForFunctionPointer<Components.Interop.ImportObjectsCollectionMethodsTable.CreateEnumeratorDelegate>(vtable.CreateEnumerator);
        }
        public ImportObjectsCollectionEnumeratorMarshal CreateEnumerator(out Drasazo.Errc ec)
        {
            var result = _createEnumeratorDelegate(_interop.instance, out ec);
            return result;
        }
        /// <summary>
        /// This overload gets the result together with an error code, passes ec to
        /// Drasazo.Errc.ThrowError, and then returns the result. Every overload without ec in these
        /// wrappers follows this pattern.
        /// </summary>
        public ImportObjectsCollectionEnumeratorMarshal CreateEnumerator()
        {
            var result = CreateEnumerator(out Drasazo.Errc ec);
            Drasazo.Errc.ThrowError(ec);
            return result;
        }
    }

    /// <summary>
    /// Wraps the native cursor with four delegates read from its vtable. First and Current also
    /// update _currentCalled, which the interface's MoveNext reads.
    /// </summary>
    public class ImportObjectsCollectionEnumeratorMarshal : Drasazo.BaseMarshal, IImportObjectsCollectionEnumerator
    {
        Components.Interop.ImportObjectsCollectionEnumeratorMethodsTable.FirstDelegate _firstDelegate;
        Components.Interop.ImportObjectsCollectionEnumeratorMethodsTable.NextDelegate _nextDelegate;
        Components.Interop.ImportObjectsCollectionEnumeratorMethodsTable.EofDelegate _eofDelegate;
        Components.Interop.ImportObjectsCollectionEnumeratorMethodsTable.CurrentDelegate _currentDelegate;

        public ImportObjectsCollectionEnumeratorMarshal(IntPtr interopPtr, bool addRef = false) : base(interopPtr, addRef)
        {
            Components.Interop.ImportObjectsCollectionEnumeratorVTable vtable = Marshal.PtrToStructure<Components.Interop.ImportObjectsCollectionEnumeratorVTable>(_interop.VTable);
            _firstDelegate = Marshal.GetDelegateForFunctionPointer<Components.Interop.ImportObjectsCollectionEnumeratorMethodsTable.FirstDelegate>(vtable.First);
            _nextDelegate = Marshal.GetDelegateForFunctionPointer<Components.Interop.ImportObjectsCollectionEnumeratorMethodsTable.NextDelegate>(vtable.Next);
            _eofDelegate = Marshal.GetDelegateForFunctionPointer<Components.Interop.ImportObjectsCollectionEnumeratorMethodsTable.EofDelegate>(vtable.Eof);
            _currentDelegate = Marshal.GetDelegateForFunctionPointer<Components.Interop.ImportObjectsCollectionEnumeratorMethodsTable.CurrentDelegate>(vtable.Current);
        }
        /// <summary>
        /// Holds the interface's _currentCalled. It starts false, so the first MoveNext after
        /// construction checks Eof without calling Next.
        /// </summary>
        public Boolean _currentCalled { get; set; }
        /// <summary>
        /// Clears the flag before the native First call, so the MoveNext that follows does not
        /// advance past the element First lands on.
        /// </summary>
        public void First(out Drasazo.Errc ec)
        {
            _currentCalled = false;
            _firstDelegate(_interop.instance, out ec);
        }
        public void First()
        {
            First(out Drasazo.Errc ec);
            Drasazo.Errc.ThrowError(ec);
        }
        public void Next(out Drasazo.Errc ec)
        {
            _nextDelegate(_interop.instance, out ec);
        }
        public void Next()
        {
            Next(out Drasazo.Errc ec);
            Drasazo.Errc.ThrowError(ec);
        }
        public bool Eof(out Drasazo.Errc ec)
        {
            var result = _eofDelegate(_interop.instance, out ec);
            return result;
        }
        public bool Eof()
        {
            var result = Eof(out Drasazo.Errc ec);
            Drasazo.Errc.ThrowError(ec);
            return result;
        }
        /// <summary>
        /// Sets the flag before the native call, so it stays set even when the call returns an
        /// error code.
        /// </summary>
        public ImportObjectMarshal Current(out Drasazo.Errc ec)
        {
            _currentCalled = true;
            var result = _currentDelegate(_interop.instance, out ec);
            return result;
        }
        public ImportObjectMarshal Current()
        {
            var result = Current(out Drasazo.Errc ec);
            Drasazo.Errc.ThrowError(ec);
            return result;
        }
    }

    /// <summary>
    /// Does the same conversions as the marshaler for ImportObjectMarshal, here for the collection
    /// wrapper. The wrapper check uses Drasazo.Arg by its full name.
    /// </summary>
    public class ImportObjectsCollectionMarshaler : ICustomMarshaler
    {
        static ICustomMarshaler marshaler = new ImportObjectsCollectionMarshaler();
        public static ICustomMarshaler GetInstance(string cookie)
        {
            return marshaler;
        }

        public void CleanUpManagedData(object managedObj)
        {
            // nothing to do
        }

        public void CleanUpNativeData(IntPtr pNativeData)
        {
            // nothing to do
        }

        public int GetNativeDataSize()
        {
            throw new System.NotImplementedException();
        }

        public IntPtr MarshalManagedToNative(object ManagedObj)
        {
            Drasazo.Arg<ImportObjectsCollectionMarshal> theArg = ManagedObj as Drasazo.Arg<ImportObjectsCollectionMarshal>;
            if (theArg != null)
            {
                return theArg.marshalObject.InteropPtr;
            }
            else
            {
                return ((ImportObjectsCollectionMarshal)ManagedObj).InteropPtr;
            }
        }

        public object MarshalNativeToManaged(IntPtr pNativeData)
        {
            return new ImportObjectsCollectionMarshal(pNativeData);
        }
    }
    /// <summary>
    /// Turns enumerator wrappers, or an Arg holding one, into their InteropPtr and wraps incoming
    /// pointers in a new enumerator.
    /// </summary>
    public class ImportObjectsCollectionEnumeratorMarshaler : ICustomMarshaler
    {
        static ICustomMarshaler marshaler = new ImportObjectsCollectionEnumeratorMarshaler();
        public static ICustomMarshaler GetInstance(string cookie)
        {
            return marshaler;
        }

        public void CleanUpManagedData(object managedObj)
        {
            // nothing to do
        }

        public void CleanUpNativeData(IntPtr pNativeData)
        {
            // nothing to do
        }

        public int GetNativeDataSize()
        {
            throw new System.NotImplementedException();
        }

        public IntPtr MarshalManagedToNative(object ManagedObj)
        {
            Drasazo.Arg<ImportObjectsCollectionEnumeratorMarshal> theArg = ManagedObj as Drasazo.Arg<ImportObjectsCollectionEnumeratorMarshal>;
            if (theArg != null)
            {
                return theArg.marshalObject.InteropPtr;
            }
            else
            {
                return ((ImportObjectsCollectionEnumeratorMarshal)ManagedObj).InteropPtr;
            }
        }

        /// <summary>
        /// Each call builds a fresh enumerator whose _currentCalled starts false and whose
        /// delegates are read from the pointer's vtable.
        /// </summary>
        public object MarshalNativeToManaged(IntPtr pNativeData)
        {
            return new ImportObjectsCollectionEnumeratorMarshal(pNativeData);
        }
    }

}

/*
 * Exposes a native collection of import-parameter objects as a managed IEnumerable, using two
 * wrappers and two custom marshalers. A foreach over the collection calls CreateEnumerator on the
 * native side. Default interface members on the returned enumerator wrapper map the native
 * First/Next/Eof/Current calls onto MoveNext and Current. The _currentCalled flag is the shared
 * state that decides whether MoveNext must advance: First sets it to false, and both Current and
 * MoveNext set it to true. The marshaler classes convert between the wrappers and raw interop
 * pointers when these types cross a native call.
 */
using System;
using System.Runtime.InteropServices;
using Drasazo;
using Components;
using Components.Interop;

namespace Components {



    [Guid("7E3F0943-107D-321D-BE02-5D3EF89CD9B0")]
    public interface IImportParamsCollection : IBase, System.Collections.Generic.IEnumerable<ImportParamsMarshal> {

       /// <summary>
       /// The result arrives already wrapped; how the native pointer becomes a wrapper is set by
       /// the delegate declaration in ImportParamsCollectionMethodsTable.
       /// </summary>
       ImportParamsCollectionEnumeratorMarshal CreateEnumerator(out Errc ec);

       public static new Guid Iid() {
          GuidAttribute attr = (GuidAttribute)Attribute.GetCustomAttribute(typeof(IImportParamsCollection), typeof(GuidAttribute));
          if (attr != null) 
            return Guid.Parse(attr.Value);
          else return Guid.Empty;
       }

      /// <summary>
      /// The error code is read into __ec and not examined, so foreach receives whatever the native
      /// call returned.
      /// </summary>
      System.Collections.Generic.IEnumerator<ImportParamsMarshal> System.Collections.Generic.IEnumerable<ImportParamsMarshal>.GetEnumerator() {
          Errc __ec;
          return this.CreateEnumerator(out __ec);
      }

      /// <summary>
      /// The non-generic path forwards to the generic one, so both paths create exactly one native
      /// enumerator per call.
      /// </summary>
      System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
          return ((System.Collections.Generic.IEnumerable<ImportParamsMarshal>)this).GetEnumerator();
      }
    }
    [Guid("8C5F214F-D778-3EDC-AD4B-23965E07966A")]
    public interface IImportParamsCollectionEnumerator : IBase, System.Collections.Generic.IEnumerator<ImportParamsMarshal> {

       void First(out Errc ec);

       void Next(out Errc ec);

       bool Eof(out Errc ec);

       ImportParamsMarshal Current(out Errc ec);
       /// <summary>
       /// This is a property because interfaces cannot hold fields; each implementing class
       /// supplies the storage that MoveNext reads and writes.
       /// </summary>
       bool _currentCalled { get; set; }
          /// <summary>
          /// Each read of either Current property is a fresh native call. In the implementing class
          /// it also sets _currentCalled, and the error code is not examined.
          /// </summary>
          ImportParamsMarshal System.Collections.Generic.IEnumerator<ImportParamsMarshal>.Current {
          get {
                Errc ec;
               return Current(out ec);
          }
      }

      object System.Collections.IEnumerator.Current {
          get {
                Errc ec;
               return Current(out ec);
          }
      }

      /// <summary>
      /// Reset maps to First, which in the implementation also clears _currentCalled, so the next
      /// MoveNext checks Eof without advancing.
      /// </summary>
      void System.Collections.IEnumerator.Reset() {
          Errc ec;
          this.First(out ec);
      }

      /// <summary>
      /// MoveNext advances unless it is the first call since First. With a fresh enumerator,
      /// the first MoveNext just checks Eof, so the first item is not skipped. Example: MoveNext
      /// gives true, Current gives item 0, then the next MoveNext calls Next and checks Eof. Every
      /// later MoveNext advances, whether or not Current was read. First is never called here, so
      /// the start position comes from the native side.
      /// </summary>
      bool System.Collections.IEnumerator.MoveNext() {
          Errc ec;
          if(this._currentCalled) {
             this.Next(out ec);
          }
          this._currentCalled = true;
          // Next and Eof write to the same ec and neither value is examined; only the Eof result
          // decides what MoveNext returns.
          return !this.Eof(out ec);
      }
       public static new Guid Iid() {
          GuidAttribute attr = (GuidAttribute)Attribute.GetCustomAttribute(typeof(IImportParamsCollectionEnumerator), typeof(GuidAttribute));
          if (attr != null) 
            return Guid.Parse(attr.Value);
          else return Guid.Empty;
       }
    }

    /// <summary>
    /// Wraps the native collection and holds the only delegate it needs, which creates enumerators.
    /// </summary>
    public class ImportParamsCollectionMarshal : BaseMarshal, IImportParamsCollection { 
    
        
        ImportParamsCollectionMethodsTable.CreateEnumeratorDelegate _createEnumeratorDelegate;

        public ImportParamsCollectionMarshal(IntPtr interopPtr, bool addRef = false) : base(interopPtr, addRef) {
            var vTable = Marshal.PtrToStructure<ImportParamsCollectionVTable>(_interop.VTable);
            _createEnumeratorDelegate = Marshal.GetDelegateForFunctionPointer<ImportParamsCollectionMethodsTable.CreateEnumeratorDelegate>(vTable.CreateEnumerator);
        }

        public ImportParamsCollectionEnumeratorMarshal CreateEnumerator(out Errc ec) {
            return _createEnumeratorDelegate(_interop.instance, out ec); 
        }

        public ImportParamsCollectionEnumeratorMarshal CreateEnumerator() {
          Errc ec;
          var ret = CreateEnumerator(out ec); 
          Errc.ThrowError(ec);
          return ret; }
    
    }

    /// <summary>
    /// Supplies the storage for _currentCalled through an auto-property, so each new wrapper starts
    /// with the flag false.
    /// </summary>
    public class ImportParamsCollectionEnumeratorMarshal : BaseMarshal, IImportParamsCollectionEnumerator { 
    
        
        ImportParamsCollectionEnumeratorMethodsTable.FirstDelegate _firstDelegate;
        ImportParamsCollectionEnumeratorMethodsTable.NextDelegate _nextDelegate;
        ImportParamsCollectionEnumeratorMethodsTable.EofDelegate _eofDelegate;
        ImportParamsCollectionEnumeratorMethodsTable.CurrentDelegate _currentDelegate;

        public ImportParamsCollectionEnumeratorMarshal(IntPtr interopPtr, bool addRef = false) : base(interopPtr, addRef) {
            var vTable = Marshal.PtrToStructure<ImportParamsCollectionEnumeratorVTable>(_interop.VTable);
            _firstDelegate = Marshal.GetDelegateForFunctionPointer<ImportParamsCollectionEnumeratorMethodsTable.FirstDelegate>(vTable.First);
            _nextDelegate = Marshal.GetDelegateForFunctionPointer<ImportParamsCollectionEnumeratorMethodsTable.NextDelegate>(vTable.Next);
            _eofDelegate = Marshal.GetDelegateForFunctionPointer<ImportParamsCollectionEnumeratorMethodsTable.EofDelegate>(vTable.Eof);
            _currentDelegate = Marshal.GetDelegateForFunctionPointer<ImportParamsCollectionEnumeratorMethodsTable.CurrentDelegate>(vTable.Current);
        }

        /// <summary>
        /// Because this starts false, a wrapper fresh from CreateEnumerator does not call Next on
        /// its first MoveNext, and item 0 is not skipped.
        /// </summary>
        public bool _currentCalled { get; set; }
        public void First(out Errc ec) {
            // The flag is cleared before the native First call, so it is cleared even when First
            // reports an error, and the next MoveNext only checks Eof.
            _currentCalled = false;
            _firstDelegate(_interop.instance, out ec); 
        }

        public void First() {
          Errc ec;
          First(out ec); 
          Errc.ThrowError(ec); }


        public void Next(out Errc ec) {
            _nextDelegate(_interop.instance, out ec); 
        }

        public void Next() {
          Errc ec;
          Next(out ec); 
          Errc.ThrowError(ec); }


        public bool Eof(out Errc ec) {
            return _eofDelegate(_interop.instance, out ec); 
        }

        public bool Eof() {
          Errc ec;
          var ret = Eof(out ec); 
          Errc.ThrowError(ec);
          return ret; }


        public ImportParamsMarshal Current(out Errc ec) {
            // The flag is set before the native call, so a Current that fails still counts as read
            // for the next MoveNext.
            _currentCalled = true;
            return _currentDelegate(_interop.instance, out ec); 
        }

        public ImportParamsMarshal Current() {
          Errc ec;
          var ret = Current(out ec); 
          Errc.ThrowError(ec);
          return ret; }
    
    }
    /// <summary>
    /// The runtime calls the static GetInstance to obtain the marshaler; this one returns the same
    /// shared instance for every cookie.
    /// </summary>
    public class ImportParamsCollectionMarshaler : ICustomMarshaler {

        private static ICustomMarshaler marshaler = new ImportParamsCollectionMarshaler();

        public static ICustomMarshaler GetInstance(string cookie) {
            return marshaler;
        }
        
                /// <summary>
                /// Both cleanup methods are empty, so this marshaler frees nothing on either side.
                /// </summary>
                public void CleanUpManagedData(object managedObj) {
        }
        public void CleanUpNativeData(IntPtr pNativeData) {
        }

        /// <summary>
        /// -1 is the value the ICustomMarshaler contract uses when the native data is not a
        /// fixed-size value type.
        /// </summary>
        public int GetNativeDataSize() {
            return -1;
        }

        /// <summary>
        /// Accepts either an Arg wrapper or the marshal object itself and returns its InteropPtr.
        /// Any other type fails the cast with InvalidCastException, and null reaches InteropPtr on
        /// a null reference and throws NullReferenceException.
        /// </summary>
        public IntPtr MarshalManagedToNative(object ManagedObj) {
            var arg = ManagedObj as Arg<ImportParamsCollectionMarshal>;
            if (arg != null) return arg.marshalObject.InteropPtr;
            return ((ImportParamsCollectionMarshal)ManagedObj).InteropPtr;
        }


        /// <summary>
        /// The pointer is wrapped with addRef false, so BaseMarshal is not asked to add a reference
        /// for this wrapper.
        /// </summary>
        public object MarshalNativeToManaged(IntPtr pNativeData) {
            return new ImportParamsCollectionMarshal(pNativeData, false);
        }
    }
    /// <summary>
    /// Repeats the same marshaler pattern for ImportParamsCollectionEnumeratorMarshal, again with
    /// one shared instance and empty cleanup.
    /// </summary>
    public class ImportParamsCollectionEnumeratorMarshaler : ICustomMarshaler {

        private static ICustomMarshaler marshaler = new ImportParamsCollectionEnumeratorMarshaler();

        public static ICustomMarshaler GetInstance(string cookie) {
            return marshaler;
        }
        
                public void CleanUpManagedData(object managedObj) {
        }
        public void CleanUpNativeData(IntPtr pNativeData) {
        }

        public int GetNativeDataSize() {
            return -1;
        }

        public IntPtr MarshalManagedToNative(object ManagedObj) {
            var arg = ManagedObj as Arg<ImportParamsCollectionEnumeratorMarshal>;
            if (arg != null) return arg.marshalObject.InteropPtr;
            return ((ImportParamsCollectionEnumeratorMarshal)ManagedObj).InteropPtr;
        }


        public object MarshalNativeToManaged(IntPtr pNativeData) {
            return new ImportParamsCollectionEnumeratorMarshal(pNativeData, false);
        }
    }
}

using Drasazo;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Components.Interop;
using static System.Net.Mime.MediaTypeNames;

namespace Components
{
    /// <summary>
    /// This Guid must match the value in Iid(), which is written there without dashes.
    /// </summary>
    [Guid("594627EE-FB0B-3179-9465-ACBEC34DFE25")]
    public interface ICmwPluginsCollectionEnumerator : IBase, IDisposable, IEnumerator<CmwPluginMarshal>
    {
        void First(out Errc ec);
        void Next(out Errc ec);
        bool Eof(out Errc ec);
        CmwPluginMarshal Current(out Errc ec);
        /// <summary>
        /// Declared on the interface so the default MoveNext below can read the flag the class
        /// keeps.
        /// </summary>
        bool _currentCalled { get; set; }

         static Guid Iid()
        {
            return Guid.Parse("594627EEFB0B31799465ACBEC34DFE25");
        }

        CmwPluginMarshal IEnumerator<CmwPluginMarshal>.Current
        {
            get
            {
                Errc ec;
                var it = Current(out ec);
                return it;
            }
        }

        object IEnumerator.Current
        {
            get
            {
                Errc ec;
                var it = Current(out ec);
                return it;
            }
        }

        /// <summary>
        /// Rewinds through First, which also clears _currentCalled.
        /// </summary>
        void IEnumerator.Reset()
        {
            Errc ec;
            First(out ec);
        }

        /// <summary>
        /// This relies on the native enumerator already standing on the first item after creation
        /// or First, so the first MoveNext only checks Eof. It calls Next on every later MoveNext
        /// since the last First, or once Current has been read, so repeated MoveNext calls step
        /// through the items. Example with plugins A and B: MoveNext returns true, Current gives A.
        /// MoveNext calls Next and returns true, Current gives B. MoveNext calls Next, hits Eof and
        /// returns false.
        /// </summary>
        bool IEnumerator.MoveNext()
        {
            Errc ec;

            if (_currentCalled)
            {
                Next(out ec);
            }
            _currentCalled = true;
            return !Eof(out ec);
        }
    }

    public class CmwPluginsCollectionEnumeratorMarshal : BaseMarshal, ICmwPluginsCollectionEnumerator
    {
        CmwPluginsCollectionEnumeratorMethodsTable.FirstDelegate _firstDelegate;
        CmwPluginsCollectionEnumeratorMethodsTable.NextDelegate _nextDelegate;
        CmwPluginsCollectionEnumeratorMethodsTable.EofDelegate _eofDelegate;
        CmwPluginsCollectionEnumeratorMethodsTable.CurrentDelegate _currentDelegate;

        public CmwPluginsCollectionEnumeratorMarshal(IntPtr interopPtr, bool addRef = false) : base(interopPtr, addRef)
        {
            CmwPluginsCollectionEnumeratorVTable vt = Marshal.PtrToStructure<CmwPluginsCollectionEnumeratorVTable>(_interop.VTable);
            _firstDelegate = Marshal.GetDelegateForFunctionPointer<CmwPluginsCollectionEnumeratorMethodsTable.FirstDelegate>(vt.First);
            _nextDelegate = Marshal.GetDelegateForFunctionPointer<CmwPluginsCollectionEnumeratorMethodsTable.NextDelegate>(vt.Next);
            _eofDelegate = Marshal.GetDelegateForFunctionPointer<CmwPluginsCollectionEnumeratorMethodsTable.EofDelegate>(vt.Eof);
            _currentDelegate = Marshal.GetDelegateForFunctionPointer<CmwPluginsCollectionEnumeratorMethodsTable.CurrentDelegate>(vt.Current);
        }

        /// <summary>
        /// Current and MoveNext set this flag and only First clears it. Next leaves it set, so after
        /// the first MoveNext or read every MoveNext advances.
        /// </summary>
        public bool _currentCalled  { get; set; }

        public void First(out Errc ec)
        {
            // The flag is cleared before the native call, so after a rewind the next MoveNext does
            // not advance.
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
        public bool Eof(out Errc ec)
        {
            return _eofDelegate(_interop.instance, out ec);
        }

        public bool Eof()
        {
            Errc ec;
            var result = Eof(out ec);
            Errc.ThrowError(ec);
            return result;
        }
        public CmwPluginMarshal Current(out Errc ec)
        {
            // The flag is set before the native call, so it stays set even if reading Current
            // fails.
            _currentCalled = true;
            return _currentDelegate(_interop.instance, out ec);
        }

        public CmwPluginMarshal Current()
        {
            Errc ec;
            var result = Current(out ec);
            Errc.ThrowError(ec);
            return result;
        }
    }

    public class CmwPluginsCollectionEnumeratorMarshaler : ICustomMarshaler
    {
        private static ICustomMarshaler marshaler = new CmwPluginsCollectionEnumeratorMarshaler();

        public static ICustomMarshaler GetInstance(string cookie)
        {
            return marshaler;
        }

        public void CleanUpManagedData(object managedObj)
        {

        }

        public void CleanUpNativeData(IntPtr pNativeData)
        {
        }

        public int GetNativeDataSize()
        {
            return -1;
        }

        public IntPtr MarshalManagedToNative(object ManagedObj)
        {
            if (ManagedObj is Arg<CmwPluginsCollectionEnumeratorMarshal> argobj)
            {
                return argobj.marshalObject.InteropPtr;
            }
            else
            {
                return ((CmwPluginsCollectionEnumeratorMarshal)ManagedObj).InteropPtr;
            }
        }

        public object MarshalNativeToManaged(IntPtr pNativeData)
        {
            return new CmwPluginsCollectionEnumeratorMarshal(pNativeData, false);
        }
    }
}

/*
 * Wraps a native plugin collection so managed code can add plugins to it and walk it with foreach.
 * The constructor binds the CreateEnumerator and AddCmwPlugin vtable slots to cached delegates.
 * Each delegate is called with _interop.instance and an out Errc. Enumeration goes through default
 * methods on ICmwPluginsCollection, which ask the native side for a new
 * CmwPluginsCollectionEnumeratorMarshal each time. The Arg extensions and
 * CmwPluginsCollectionMarshaler let interop code pass either the wrapper or the object as a native
 * pointer.
 */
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
    [Guid("8280707C-411B-3D0B-822F-C5A30AF96823")]
    public interface ICmwPluginsCollection : IBase, IDisposable, IEnumerable<CmwPluginMarshal>
    {
        /// <summary>
        /// Each enumeration gets a new enumerator whose _currentCalled starts false, so the first
        /// MoveNext only checks Eof. With plugins A and B, a foreach sees A and then B. foreach
        /// disposes the enumerator afterwards, since IEnumerator&lt;T&gt; is IDisposable.
        /// </summary>
        IEnumerator<CmwPluginMarshal> IEnumerable<CmwPluginMarshal>.GetEnumerator()
        {
            Errc ec;
            var it = CreateEnumerator(out ec);
            return it;
        }

        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            // The non-generic form goes through the generic one, so both share a single creation
            // path.
            return (this as IEnumerable<CmwPluginMarshal>).GetEnumerator();
        }

        CmwPluginsCollectionEnumeratorMarshal CreateEnumerator(out Errc ec);
        void AddCmwPlugin(Arg<CmwPluginMarshal> plugin, out Errc ec);
         /// <summary>
         /// Same GUID as the Guid attribute, written in its 32-digit form.
         /// </summary>
         static Guid Iid()
        {
            return Guid.Parse("8280707C411B3D0B822FC5A30AF96823");
        }
    }

    public class CmwPluginsCollectionMarshal : BaseMarshal, ICmwPluginsCollection
    {
        CmwPluginsCollectionMethodsTable.CreateEnumeratorDelegate _createEnumeratorDelegate;
        CmwPluginsCollectionMethodsTable.AddCmwPluginDelegate _addCmwPluginDelegate;

        public CmwPluginsCollectionMarshal(IntPtr interopPtr, bool addRef = false) : base(interopPtr, addRef)
        {
            // The vtable is read once, and both delegates keep their slot addresses for every
            // later call.
            CmwPluginsCollectionVTable vt = Marshal.PtrToStructure<CmwPluginsCollectionVTable>(_interop.VTable);
            _createEnumeratorDelegate = Marshal.GetDelegateForFunctionPointer<CmwPluginsCollectionMethodsTable.CreateEnumeratorDelegate>(vt.CreateEnumerator);
            _addCmwPluginDelegate = Marshal.GetDelegateForFunctionPointer<CmwPluginsCollectionMethodsTable.AddCmwPluginDelegate>(vt.AddCmwPlugin);
        }

        public CmwPluginsCollectionEnumeratorMarshal CreateEnumerator(out Errc ec)
        {
            return _createEnumeratorDelegate(_interop.instance, out ec);
        }

        public CmwPluginsCollectionEnumeratorMarshal CreateEnumerator()
        {
            Errc ec;
            var result = CreateEnumerator(out ec);
            Errc.ThrowError(ec);
            return result;
        }
        public void AddCmwPlugin(Arg<CmwPluginMarshal> plugin, out Errc ec)
        {
            // The delegate receives the unwrapped CmwPluginMarshal, not the Arg wrapper.
            _addCmwPluginDelegate(_interop.instance, plugin.marshalObject, out ec);
        }

        public void AddCmwPlugin(Arg<CmwPluginMarshal> plugin)
        {
            Errc ec;
            AddCmwPlugin(plugin, out ec);
            // ThrowError sees the status only after the native add has already run.
            Errc.ThrowError(ec);
        }
    }

    public static class CmwPluginsCollectionMarshalArgExtensions
    {
        public static void AddCmwPlugin(this Arg<CmwPluginsCollectionMarshal> arg, Arg<CmwPluginMarshal> plugin)
        {
            arg.marshalObject.AddCmwPlugin(plugin);
        }

        public static void AddCmwPlugin(this Arg<CmwPluginsCollectionMarshal> arg, Arg<CmwPluginMarshal> plugin, out Errc ec)
        {
            arg.marshalObject.AddCmwPlugin(plugin, out ec);
        }
    }

    public class CmwPluginsCollectionMarshaler : ICustomMarshaler
    {
        /// <summary>
        /// One static instance is returned for every cookie.
        /// </summary>
        private static ICustomMarshaler marshaler = new CmwPluginsCollectionMarshaler();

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
            if (ManagedObj is Arg<CmwPluginsCollectionMarshal> argobj)
            {
                // Accepts the Arg wrapper or the bare collection; any other type fails the cast.
                return argobj.marshalObject.InteropPtr;
            }
            else
            {
                return ((CmwPluginsCollectionMarshal)ManagedObj).InteropPtr;
            }
        }

        public object MarshalNativeToManaged(IntPtr pNativeData)
        {
            // Each call wraps the pointer in a new object, with addRef false.
            return new CmwPluginsCollectionMarshal(pNativeData, false);
        }
    }
}

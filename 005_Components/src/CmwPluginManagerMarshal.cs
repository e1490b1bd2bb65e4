/*
 * Wraps a native object reached through a vtable pointer and exposes its GetPluginsCollection and
 * Size calls to managed code. The constructor binds each vtable slot to a cached delegate. Every
 * call passes _interop.instance as the first argument and gets back an out Errc status. Each call
 * has one form that returns the status and one that passes it to Errc.ThrowError.
 * CmwPluginManagerMarshalArgExtensions forwards the same calls from an Arg wrapper, and
 * CmwPluginManagerMarshaler turns a wrapper or object into its InteropPtr and wraps a native
 * pointer in a new object.
 */
using Drasazo;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Components.Interop;
using static System.Net.Mime.MediaTypeNames;

namespace Components
{
    [Guid("01565009-D565-3FA9-B2DF-5A71D0331035")]
    public interface ICmwPluginManager : IBase, IDisposable
    {
        CmwPluginsCollectionMarshal GetPluginsCollection(out Errc ec);
        uint Size(out Errc ec);
         /// <summary>
         /// Returns the same GUID as the Guid attribute, written as 32 hex digits without dashes, a
         /// form Guid.Parse accepts.
         /// </summary>
         static Guid Iid()
        {
            return Guid.Parse("01565009D5653FA9B2DF5A71D0331035");
        }
    }

    public class CmwPluginManagerMarshal : BaseMarshal, ICmwPluginManager
    {
        CmwPluginManagerMethodsTable.GetPluginsCollectionDelegate _getPluginsCollectionDelegate;
        CmwPluginManagerMethodsTable.SizeDelegate _sizeDelegate;

        public CmwPluginManagerMarshal(IntPtr interopPtr, bool addRef = false) : base(interopPtr, addRef)
        {
            // The vtable is read once here, and the delegates keep the slot addresses, so later
            // calls never read it again.
            CmwPluginManagerVTable vt = Marshal.PtrToStructure<CmwPluginManagerVTable>(_interop.VTable);
            _getPluginsCollectionDelegate = Marshal.GetDelegateForFunctionPointer<CmwPluginManagerMethodsTable.GetPluginsCollectionDelegate>(vt.GetPluginsCollection);
            _sizeDelegate = Marshal.GetDelegateForFunctionPointer<CmwPluginManagerMethodsTable.SizeDelegate>(vt.Size);
        }

        public CmwPluginsCollectionMarshal GetPluginsCollection(out Errc ec)
        {
            return _getPluginsCollectionDelegate(_interop.instance, out ec);
        }

        public CmwPluginsCollectionMarshal GetPluginsCollection()
        {
            Errc ec;
            var result = GetPluginsCollection(out ec);
            // Errc.ThrowError gets the status before the result is returned, so this form leaves
            // no status for the caller to inspect.
            Errc.ThrowError(ec);
            return result;
        }
        public uint Size(out Errc ec)
        {
            return _sizeDelegate(_interop.instance, out ec);
        }

        public uint Size()
        {
            Errc ec;
            var result = Size(out ec);
            Errc.ThrowError(ec);
            return result;
        }
    }

    public static class CmwPluginManagerMarshalArgExtensions
    {
        public static CmwPluginsCollectionMarshal GetPluginsCollection(this Arg<CmwPluginManagerMarshal> arg)
        {
            return arg.marshalObject.GetPluginsCollection();
        }

        public static CmwPluginsCollectionMarshal GetPluginsCollection(this Arg<CmwPluginManagerMarshal> arg, out Errc ec)
        {
            return arg.marshalObject.GetPluginsCollection(out ec);
        }
        public static uint Size(this Arg<CmwPluginManagerMarshal> arg)
        {
            return arg.marshalObject.Size();
        }

        public static uint Size(this Arg<CmwPluginManagerMarshal> arg, out Errc ec)
        {
            return arg.marshalObject.Size(out ec);
        }
    }

    public class CmwPluginManagerMarshaler : ICustomMarshaler
    {
        /// <summary>
        /// One static instance serves every request, whatever cookie is passed to GetInstance.
        /// </summary>
        private static ICustomMarshaler marshaler = new CmwPluginManagerMarshaler();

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
            // -1 is the value ICustomMarshaler uses when the managed type is not a value type.
            return -1;
        }

        public IntPtr MarshalManagedToNative(object ManagedObj)
        {
            // An Arg wrapper is unwrapped first; otherwise the object must be a
            // CmwPluginManagerMarshal, and any other type fails the cast with
            // InvalidCastException.
            if (ManagedObj is Arg<CmwPluginManagerMarshal> argobj)
            {
                return argobj.marshalObject.InteropPtr;
            }
            else
            {
                return ((CmwPluginManagerMarshal)ManagedObj).InteropPtr;
            }
        }

        public object MarshalNativeToManaged(IntPtr pNativeData)
        {
            // addRef is passed as false to the base constructor, and each call yields a new
            // wrapper even for a pointer seen before.
            return new CmwPluginManagerMarshal(pNativeData, false);
        }
    }
}

/*
 * Exposes a managed ICmwPluginManager object to native code through a pinned table of Cdecl
 * function pointers. Native callers pass a GCHandle, converted to an IntPtr, that refers to the
 * managed object. Each instance thunk turns that handle back into the object and forwards the
 * call, and errors come back through the Errc out parameter. The static fields have to initialise
 * in the order they are written: the thunks are wrapped in delegates, the delegates become
 * pointers in interopTable, and then the table is pinned and its address is stored in
 * interopTablePtr.
 */
using System;
using System.Runtime.InteropServices;

#nullable enable

namespace Components.Interop
{
    public static class CmwPluginManagerMethodsTable 
    {
        /// <summary>
        /// The return value passes through CmwPluginsCollectionMarshaler, so native code receives
        /// that marshaler's native form of the collection rather than the managed object.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Components.CmwPluginsCollectionMarshaler")]
        public delegate CmwPluginsCollectionMarshal GetPluginsCollectionDelegate(IntPtr interop, out Drasazo.Errc ec);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate uint SizeDelegate(IntPtr interop, out Drasazo.Errc ec);

        /// <summary>
        /// This thunk takes no handle, because the id belongs to the interface and not to an
        /// instance; the value is read from ICmwPluginManager.Iid and converted with an explicit
        /// cast.
        /// </summary>
        public static Drasazo.GuidMarshal Iid()
        {
            return (Drasazo.GuidMarshal) Components.ICmwPluginManager.Iid();
        }
        /// <summary>
        /// i must come from a live GCHandle whose target implements ICmwPluginManager; otherwise
        /// the as-cast yields null and the call throws NullReferenceException.
        /// </summary>
        public static uint AddReference(IntPtr i)
        {
            return ((GCHandle.FromIntPtr(i).Target as Components.ICmwPluginManager)!).AddReference();
        }
        public static uint ReleaseReference(IntPtr i)
        {
            return ((GCHandle.FromIntPtr(i).Target as Components.ICmwPluginManager)!).ReleaseReference();
        }
        public static CmwPluginsCollectionMarshal GetPluginsCollection(IntPtr i, out Drasazo.Errc ec)
        {
            return ((GCHandle.FromIntPtr(i).Target as Components.ICmwPluginManager)!).GetPluginsCollection(out ec);
        }
        public static uint Size(IntPtr i, out Drasazo.Errc ec)
        {
            return ((GCHandle.FromIntPtr(i).Target as Components.ICmwPluginManager)!).Size(out ec);
        }

        /// <summary>
        /// These static fields keep the delegates reachable, and a pointer from
        /// GetFunctionPointerForDelegate stays valid only while its delegate is alive.
        /// </summary>
        public static Drasazo.Interop.BaseMethods.IidDelegate _iid = new Drasazo.Interop.BaseMethods.IidDelegate(Iid);
        public static Drasazo.Interop.BaseMethods.ReferenceDelegate _addReference = new Drasazo.Interop.BaseMethods.ReferenceDelegate(AddReference);
        public static Drasazo.Interop.BaseMethods.ReferenceDelegate _releaseReference = new Drasazo.Interop.BaseMethods.ReferenceDelegate(ReleaseReference);
        public static GetPluginsCollectionDelegate _getPluginsCollection = new GetPluginsCollectionDelegate(GetPluginsCollection);
        public static SizeDelegate _size = new SizeDelegate(Size);

        /// <summary>
        /// This initialiser runs after the delegate fields because static initialisers run in text
        /// order; if it were placed earlier, those fields would still be null and
        /// GetFunctionPointerForDelegate would throw.
        /// </summary>
        public static CmwPluginManagerVTable interopTable = new CmwPluginManagerVTable() 
        {
            baseVTable = new Drasazo.Interop.BaseVTable()
            {
                Iid = Marshal.GetFunctionPointerForDelegate(_iid),
                AddReference = Marshal.GetFunctionPointerForDelegate(_addReference),
                ReleaseReference = Marshal.GetFunctionPointerForDelegate(_releaseReference),
            },
            GetPluginsCollection = Marshal.GetFunctionPointerForDelegate(_getPluginsCollection),
            Size = Marshal.GetFunctionPointerForDelegate(_size),
        };

        /// <summary>
        /// The pinned GCHandle is not kept anywhere, so nothing here can free it, and the table
        /// keeps a fixed address for the rest of the process.
        /// </summary>
        private static IntPtr MakeTablePtr()
        {
            return GCHandle.Alloc(interopTable, GCHandleType.Pinned).AddrOfPinnedObject();
        }

        /// <summary>
        /// This field is declared after interopTable so that the table is fully built before it is
        /// pinned; native code uses this address as the manager's method table.
        /// </summary>
        public static IntPtr interopTablePtr = MakeTablePtr();
    }
}

/*
 * Publishes a pinned Cdecl function table for a managed ICmwPluginsCollection, so that native code
 * can create enumerators over it and add plugins to it. Native callers pass a GCHandle as the
 * interop pointer, and each instance thunk recovers the object and forwards the call with its Errc
 * out parameter. Enumerators leave, and plugins arrive, in marshalled form through
 * CmwPluginsCollectionEnumeratorMarshaler and CmwPluginMarshaler. Initialisation runs from
 * delegates to table to pinned pointer, in text order.
 */
using System;
using System.Runtime.InteropServices;

#nullable enable

namespace Components.Interop
{
    public static class CmwPluginsCollectionMethodsTable 
    {
        /// <summary>
        /// The enumerator is handed to native code as converted by
        /// CmwPluginsCollectionEnumeratorMarshaler.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Components.CmwPluginsCollectionEnumeratorMarshaler")]
        public delegate CmwPluginsCollectionEnumeratorMarshal CreateEnumeratorDelegate(IntPtr interop, out Drasazo.Errc ec);
        /// <summary>
        /// CmwPluginMarshaler converts the incoming plugin from its native form before AddCmwPlugin
        /// runs.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void AddCmwPluginDelegate(IntPtr interop, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Components.CmwPluginMarshaler")] CmwPluginMarshal plugin, out Drasazo.Errc ec);

        /// <summary>
        /// This thunk takes no handle, because the id belongs to the interface and not to an
        /// instance.
        /// </summary>
        public static Drasazo.GuidMarshal Iid()
        {
            return (Drasazo.GuidMarshal) Components.ICmwPluginsCollection.Iid();
        }
        /// <summary>
        /// i must come from a live GCHandle whose target implements ICmwPluginsCollection;
        /// otherwise the as-cast gives null and the call throws NullReferenceException.
        /// </summary>
        public static uint AddReference(IntPtr i)
        {
            return ((GCHandle.FromIntPtr(i).Target as Components.ICmwPluginsCollection)!).AddReference();
        }
        public static uint ReleaseReference(IntPtr i)
        {
            return ((GCHandle.FromIntPtr(i).Target as Components.ICmwPluginsCollection)!).ReleaseReference();
        }
        public static CmwPluginsCollectionEnumeratorMarshal CreateEnumerator(IntPtr i, out Drasazo.Errc ec)
        {
            return ((GCHandle.FromIntPtr(i).Target as Components.ICmwPluginsCollection)!).CreateEnumerator(out ec);
        }
        public static void AddCmwPlugin(IntPtr i, CmwPluginMarshal plugin, out Drasazo.Errc ec)
        {
            ((GCHandle.FromIntPtr(i).Target as Components.ICmwPluginsCollection)!).AddCmwPlugin(plugin, out ec);
        }

        /// <summary>
        /// These static fields keep the delegates reachable so that their native pointers stay
        /// valid.
        /// </summary>
        public static Drasazo.Interop.BaseMethods.IidDelegate _iid = new Drasazo.Interop.BaseMethods.IidDelegate(Iid);
        public static Drasazo.Interop.BaseMethods.ReferenceDelegate _addReference = new Drasazo.Interop.BaseMethods.ReferenceDelegate(AddReference);
        public static Drasazo.Interop.BaseMethods.ReferenceDelegate _releaseReference = new Drasazo.Interop.BaseMethods.ReferenceDelegate(ReleaseReference);
        public static CreateEnumeratorDelegate _createEnumerator = new CreateEnumeratorDelegate(CreateEnumerator);
        public static AddCmwPluginDelegate _addCmwPlugin = new AddCmwPluginDelegate(AddCmwPlugin);

        /// <summary>
        /// This relies on the delegate fields above already being set, since static initialisers
        /// run in declaration order; a null delegate would make GetFunctionPointerForDelegate
        /// throw.
        /// </summary>
        public static CmwPluginsCollectionVTable interopTable = new CmwPluginsCollectionVTable() 
        {
            baseVTable = new Drasazo.Interop.BaseVTable()
            {
                Iid = Marshal.GetFunctionPointerForDelegate(_iid),
                AddReference = Marshal.GetFunctionPointerForDelegate(_addReference),
                ReleaseReference = Marshal.GetFunctionPointerForDelegate(_releaseReference),
            },
            CreateEnumerator = Marshal.GetFunctionPointerForDelegate(_createEnumerator),
            AddCmwPlugin = Marshal.GetFunctionPointerForDelegate(_addCmwPlugin),
        };

        /// <summary>
        /// The pinning handle is not stored, so the table keeps a fixed address for the rest of the
        /// process.
        /// </summary>
        private static IntPtr MakeTablePtr()
        {
            return GCHandle.Alloc(interopTable, GCHandleType.Pinned).AddrOfPinnedObject();
        }

        /// <summary>
        /// This field is declared after interopTable so that the table is built before it is
        /// pinned.
        /// </summary>
        public static IntPtr interopTablePtr = MakeTablePtr();
    }
}

/*
 * Exposes managed objects to native code by rewriting an unmanaged block that each object already
 * owns. Every MakeInterop overload runs the same four steps: cast the argument to
 * BaseInterfaceImpl, reuse its Interop.instance or allocate a new GCHandle when that is zero, pass
 * that value and the matching methods table pointer to SetInteropValues, then copy impl.Interop
 * into the block at InteropPtr and wrap that address in the matching marshal type. The overloads
 * differ only in the methods table they read and the wrapper they return. The argument's
 * compile-time type picks which one runs.
 */
using Drasazo;
using System.Runtime.InteropServices;

namespace Components.Interop
{
    /// <summary>
    /// Holds no state of its own: all thirty overloads are static and read or write only the
    /// BaseInterfaceImpl object they receive and the static table pointers.
    /// </summary>
    public class InteropExtensions
    {
        /// <summary>
        /// Builds the native-facing view of an ICmPlugin by refreshing the object's own block at
        /// InteropPtr in place and returning it. This method allocates no unmanaged memory itself.
        /// The only thing it may create is a GCHandle, and only when Interop.instance is still
        /// zero.
        /// </summary>
        public static CmPluginMarshal MakeInterop(ICmPlugin iface)
        {
            // This is an explicit reference cast. An argument whose class does not derive from
            // BaseInterfaceImpl throws InvalidCastException here. A null argument passes the cast
            // and then throws NullReferenceException when the next line reads impl.Interop, before
            // any handle or memory work.
            var impl = (BaseInterfaceImpl) iface;
            // A nonzero Interop.instance is reused as it stands, so a later call for the same
            // object does not allocate a second handle as long as that field is already set.
            var instance = impl.Interop.instance;
            if (instance == nint.Zero)
            {
                // GCHandle.Alloc with no type argument makes a Normal handle, which keeps iface
                // reachable by the garbage collector until Free is called on it. The explicit
                // conversion to nint gives a value that GCHandle.FromIntPtr can turn back into the
                // handle, and so back into the object.
                instance = (nint)GCHandle.Alloc(iface);
            }
            // StructureToPtr reads impl.Interop only after this call, so any change
            // SetInteropValues makes to Interop reaches native memory only because this step comes
            // first.
            impl.SetInteropValues(instance, CmPluginMethodsTable.interopTablePtr);

            // Copies the managed Interop value into the block at InteropPtr. Passing true for
            // fDeleteOld makes the marshaller first release whatever the old contents own. The
            // block must therefore already hold a valid instance of that layout, such as one
            // written by an earlier call, and not arbitrary bytes.
            Marshal.StructureToPtr(impl.Interop, impl.InteropPtr, true);
            // The wrapper is built over InteropPtr itself rather than a copy, so repeated calls
            // for one object give native code the same address each time.
            return new CmPluginMarshal(impl.InteropPtr, false);
        }
        /// <summary>
        /// Repeats the ICmPlugin steps with CmReversePathItemMethodsTable. None of the overloads
        /// calls a shared helper, so a change to the sequence must be made in each one.
        /// </summary>
        public static CmReversePathItemMarshal MakeInterop(ICmReversePathItem iface)
        {
            var impl = (BaseInterfaceImpl) iface;
            var instance = impl.Interop.instance;
            if (instance == nint.Zero)
            {
                instance = (nint)GCHandle.Alloc(iface);
            }
            impl.SetInteropValues(instance, CmReversePathItemMethodsTable.interopTablePtr);

            Marshal.StructureToPtr(impl.Interop, impl.InteropPtr, true);
            return new CmReversePathItemMarshal(impl.InteropPtr, false);
        }
        /// <summary>
        /// The overload is chosen at compile time from the argument's static type. An object passed
        /// as ICmReversePathCollection gets this table even if its class also implements other
        /// interfaces handled here.
        /// </summary>
        public static CmReversePathCollectionMarshal MakeInterop(ICmReversePathCollection iface)
        {
            var impl = (BaseInterfaceImpl) iface;
            var instance = impl.Interop.instance;
            if (instance == nint.Zero)
            {
                instance = (nint)GCHandle.Alloc(iface);
            }
            impl.SetInteropValues(instance, CmReversePathCollectionMethodsTable.interopTablePtr);

            Marshal.StructureToPtr(impl.Interop, impl.InteropPtr, true);
            return new CmReversePathCollectionMarshal(impl.InteropPtr, false);
        }
        /// <summary>
        /// On the first call with a zero instance, a handle is allocated. On later calls with a
        /// nonzero instance, the method goes straight to SetInteropValues with the stored value.
        /// </summary>
        public static CmReversePathCollectionEnumeratorMarshal MakeInterop(ICmReversePathCollectionEnumerator iface)
        {
            var impl = (BaseInterfaceImpl) iface;
            var instance = impl.Interop.instance;
            if (instance == nint.Zero)
            {
                instance = (nint)GCHandle.Alloc(iface);
            }
            impl.SetInteropValues(instance, CmReversePathCollectionEnumeratorMethodsTable.interopTablePtr);

            Marshal.StructureToPtr(impl.Interop, impl.InteropPtr, true);
            return new CmReversePathCollectionEnumeratorMarshal(impl.InteropPtr, false);
        }
        /// <summary>
        /// CmVisualActionMethodsTable.interopTablePtr is read on every call, so SetInteropValues
        /// receives whatever that static field holds at that moment.
        /// </summary>
        public static CmVisualActionMarshal MakeInterop(ICmVisualAction iface)
        {
            var impl = (BaseInterfaceImpl) iface;
            var instance = impl.Interop.instance;
            if (instance == nint.Zero)
            {
                instance = (nint)GCHandle.Alloc(iface);
            }
            impl.SetInteropValues(instance, CmVisualActionMethodsTable.interopTablePtr);

            Marshal.StructureToPtr(impl.Interop, impl.InteropPtr, true);
            return new CmVisualActionMarshal(impl.InteropPtr, false);
        }
        /// <summary>
        /// The cast needs an object derived from BaseInterfaceImpl. A class that only implements
        /// ICmVisualActionsCollection fails on the next line.
        /// </summary>
        public static CmVisualActionsCollectionMarshal MakeInterop(ICmVisualActionsCollection iface)
        {
            var impl = (BaseInterfaceImpl) iface;
            var instance = impl.Interop.instance;
            if (instance == nint.Zero)
            {
                instance = (nint)GCHandle.Alloc(iface);
            }
            impl.SetInteropValues(instance, CmVisualActionsCollectionMethodsTable.interopTablePtr);

            Marshal.StructureToPtr(impl.Interop, impl.InteropPtr, true);
            return new CmVisualActionsCollectionMarshal(impl.InteropPtr, false);
        }
        /// <summary>
        /// The handle value from a first call is passed only to SetInteropValues. This method keeps
        /// no copy of it and never frees it.
        /// </summary>
        public static CmVisualActionsCollectionEnumeratorMarshal MakeInterop(ICmVisualActionsCollectionEnumerator iface)
        {
            var impl = (BaseInterfaceImpl) iface;
            var instance = impl.Interop.instance;
            if (instance == nint.Zero)
            {
                instance = (nint)GCHandle.Alloc(iface);
            }
            impl.SetInteropValues(instance, CmVisualActionsCollectionEnumeratorMethodsTable.interopTablePtr);

            Marshal.StructureToPtr(impl.Interop, impl.InteropPtr, true);
            return new CmVisualActionsCollectionEnumeratorMarshal(impl.InteropPtr, false);
        }
        /// <summary>
        /// The returned CmPluginsCollectionMarshal wraps the object's InteropPtr, not the methods
        /// table pointer. The table pointer reaches native memory only if SetInteropValues places
        /// it in Interop.
        /// </summary>
        public static CmPluginsCollectionMarshal MakeInterop(ICmPluginsCollection iface)
        {
            var impl = (BaseInterfaceImpl) iface;
            var instance = impl.Interop.instance;
            if (instance == nint.Zero)
            {
                instance = (nint)GCHandle.Alloc(iface);
            }
            impl.SetInteropValues(instance, CmPluginsCollectionMethodsTable.interopTablePtr);

            Marshal.StructureToPtr(impl.Interop, impl.InteropPtr, true);
            return new CmPluginsCollectionMarshal(impl.InteropPtr, false);
        }
        /// <summary>
        /// Each call rewrites the whole block, so native reads made after this call see
        /// impl.Interop as it stood when this call copied it.
        /// </summary>
        public static CmPluginsCollectionEnumeratorMarshal MakeInterop(ICmPluginsCollectionEnumerator iface)
        {
            var impl = (BaseInterfaceImpl) iface;
            var instance = impl.Interop.instance;
            if (instance == nint.Zero)
            {
                instance = (nint)GCHandle.Alloc(iface);
            }
            impl.SetInteropValues(instance, CmPluginsCollectionEnumeratorMethodsTable.interopTablePtr);

            Marshal.StructureToPtr(impl.Interop, impl.InteropPtr, true);
            return new CmPluginsCollectionEnumeratorMarshal(impl.InteropPtr, false);
        }
        /// <summary>
        /// Same steps with CmPluginVisualMethodsTable. The table used depends only on which
        /// overload runs, never on the object's runtime class.
        /// </summary>
        public static CmPluginVisualMarshal MakeInterop(ICmPluginVisual iface)
        {
            var impl = (BaseInterfaceImpl) iface;
            var instance = impl.Interop.instance;
            if (instance == nint.Zero)
            {
                instance = (nint)GCHandle.Alloc(iface);
            }
            impl.SetInteropValues(instance, CmPluginVisualMethodsTable.interopTablePtr);

            Marshal.StructureToPtr(impl.Interop, impl.InteropPtr, true);
            return new CmPluginVisualMarshal(impl.InteropPtr, false);
        }
        /// <summary>
        /// The five Cmw overloads, from here through ICmwPluginVisual, read their own Cmw methods
        /// tables, separate from the Cm tables above, but the steps are unchanged.
        /// </summary>
        public static CmwPluginMarshal MakeInterop(ICmwPlugin iface)
        {
            var impl = (BaseInterfaceImpl) iface;
            var instance = impl.Interop.instance;
            if (instance == nint.Zero)
            {
                instance = (nint)GCHandle.Alloc(iface);
            }
            impl.SetInteropValues(instance, CmwPluginMethodsTable.interopTablePtr);

            Marshal.StructureToPtr(impl.Interop, impl.InteropPtr, true);
            return new CmwPluginMarshal(impl.InteropPtr, false);
        }
        /// <summary>
        /// Calling this twice for one manager reuses the nonzero instance, passes it to
        /// SetInteropValues again, rewrites the block and returns a second wrapper over the same
        /// InteropPtr.
        /// </summary>
        public static CmwPluginManagerMarshal MakeInterop(ICmwPluginManager iface)
        {
            var impl = (BaseInterfaceImpl) iface;
            var instance = impl.Interop.instance;
            if (instance == nint.Zero)
            {
                instance = (nint)GCHandle.Alloc(iface);
            }
            impl.SetInteropValues(instance, CmwPluginManagerMethodsTable.interopTablePtr);

            Marshal.StructureToPtr(impl.Interop, impl.InteropPtr, true);
            return new CmwPluginManagerMarshal(impl.InteropPtr, false);
        }
        /// <summary>
        /// Worked trace: a collection with Interop.instance equal to 0 gets a new handle value h.
        /// SetInteropValues receives h and CmwPluginsCollectionMethodsTable.interopTablePtr. The
        /// block at InteropPtr is then rewritten, and a wrapper over that address is returned.
        /// </summary>
        public static CmwPluginsCollectionMarshal MakeInterop(ICmwPluginsCollection iface)
        {
            var impl = (BaseInterfaceImpl) iface;
            var instance = impl.Interop.instance;
            if (instance == nint.Zero)
            {
                instance = (nint)GCHandle.Alloc(iface);
            }
            impl.SetInteropValues(instance, CmwPluginsCollectionMethodsTable.interopTablePtr);

            Marshal.StructureToPtr(impl.Interop, impl.InteropPtr, true);
            return new CmwPluginsCollectionMarshal(impl.InteropPtr, false);
        }
        /// <summary>
        /// Enumerator variant for the Cmw plugins collection. Its preconditions match the others: a
        /// non-null BaseInterfaceImpl and a block at InteropPtr that already holds valid data.
        /// </summary>
        public static CmwPluginsCollectionEnumeratorMarshal MakeInterop(ICmwPluginsCollectionEnumerator iface)
        {
            var impl = (BaseInterfaceImpl) iface;
            var instance = impl.Interop.instance;
            if (instance == nint.Zero)
            {
                instance = (nint)GCHandle.Alloc(iface);
            }
            impl.SetInteropValues(instance, CmwPluginsCollectionEnumeratorMethodsTable.interopTablePtr);

            Marshal.StructureToPtr(impl.Interop, impl.InteropPtr, true);
            return new CmwPluginsCollectionEnumeratorMarshal(impl.InteropPtr, false);
        }
        /// <summary>
        /// Same sequence with CmwPluginVisualMethodsTable and CmwPluginVisualMarshal. Nothing else
        /// differs from the ICmwPlugin overload.
        /// </summary>
        public static CmwPluginVisualMarshal MakeInterop(ICmwPluginVisual iface)
        {
            var impl = (BaseInterfaceImpl) iface;
            var instance = impl.Interop.instance;
            if (instance == nint.Zero)
            {
                instance = (nint)GCHandle.Alloc(iface);
            }
            impl.SetInteropValues(instance, CmwPluginVisualMethodsTable.interopTablePtr);

            Marshal.StructureToPtr(impl.Interop, impl.InteropPtr, true);
            return new CmwPluginVisualMarshal(impl.InteropPtr, false);
        }
        /// <summary>
        /// The config manager takes the same path. No lookup keyed by object is involved, so the
        /// only per-object state used is impl.Interop and impl.InteropPtr.
        /// </summary>
        public static ConfigManagerMarshal MakeInterop(IConfigManager iface)
        {
            var impl = (BaseInterfaceImpl) iface;
            var instance = impl.Interop.instance;
            if (instance == nint.Zero)
            {
                instance = (nint)GCHandle.Alloc(iface);
            }
            impl.SetInteropValues(instance, ConfigManagerMethodsTable.interopTablePtr);

            Marshal.StructureToPtr(impl.Interop, impl.InteropPtr, true);
            return new ConfigManagerMarshal(impl.InteropPtr, false);
        }
        /// <summary>
        /// The Import overloads, from here through IImportParamsCollectionEnumerator, each pair
        /// their interface with the methods table of the same stem and follow the same four steps.
        /// </summary>
        public static ImportAdditionalParamsCollectionMarshal MakeInterop(IImportAdditionalParamsCollection iface)
        {
            var impl = (BaseInterfaceImpl) iface;
            var instance = impl.Interop.instance;
            if (instance == nint.Zero)
            {
                instance = (nint)GCHandle.Alloc(iface);
            }
            impl.SetInteropValues(instance, ImportAdditionalParamsCollectionMethodsTable.interopTablePtr);

            Marshal.StructureToPtr(impl.Interop, impl.InteropPtr, true);
            return new ImportAdditionalParamsCollectionMarshal(impl.InteropPtr, false);
        }
        public static ImportAdditionalParamsCollectionEnumeratorMarshal MakeInterop(IImportAdditionalParamsCollectionEnumerator iface)
        {
            var impl = (BaseInterfaceImpl) iface;
            var instance = impl.Interop.instance;
            if (instance == nint.Zero)
            {
                instance = (nint)GCHandle.Alloc(iface);
            }
            impl.SetInteropValues(instance, ImportAdditionalParamsCollectionEnumeratorMethodsTable.interopTablePtr);

            Marshal.StructureToPtr(impl.Interop, impl.InteropPtr, true);
            return new ImportAdditionalParamsCollectionEnumeratorMarshal(impl.InteropPtr, false);
        }
        /// <summary>
        /// A link object passed as IImportLink gets ImportLinkMethodsTable, even if the same object
        /// is passed elsewhere under another interface.
        /// </summary>
        public static ImportLinkMarshal MakeInterop(IImportLink iface)
        {
            var impl = (BaseInterfaceImpl) iface;
            var instance = impl.Interop.instance;
            if (instance == nint.Zero)
            {
                instance = (nint)GCHandle.Alloc(iface);
            }
            impl.SetInteropValues(instance, ImportLinkMethodsTable.interopTablePtr);

            Marshal.StructureToPtr(impl.Interop, impl.InteropPtr, true);
            return new ImportLinkMarshal(impl.InteropPtr, false);
        }
        public static ImportLinksCollectionMarshal MakeInterop(IImportLinksCollection iface)
        {
            var impl = (BaseInterfaceImpl) iface;
            var instance = impl.Interop.instance;
            if (instance == nint.Zero)
            {
                instance = (nint)GCHandle.Alloc(iface);
            }
            impl.SetInteropValues(instance, ImportLinksCollectionMethodsTable.interopTablePtr);

            Marshal.StructureToPtr(impl.Interop, impl.InteropPtr, true);
            return new ImportLinksCollectionMarshal(impl.InteropPtr, false);
        }
        public static ImportLinksCollectionEnumeratorMarshal MakeInterop(IImportLinksCollectionEnumerator iface)
        {
            var impl = (BaseInterfaceImpl) iface;
            var instance = impl.Interop.instance;
            if (instance == nint.Zero)
            {
                instance = (nint)GCHandle.Alloc(iface);
            }
            impl.SetInteropValues(instance, ImportLinksCollectionEnumeratorMethodsTable.interopTablePtr);

            Marshal.StructureToPtr(impl.Interop, impl.InteropPtr, true);
            return new ImportLinksCollectionEnumeratorMarshal(impl.InteropPtr, false);
        }
        /// <summary>
        /// Same steps with ImportObjectMethodsTable. An object whose instance is already set skips
        /// allocation, so a handle for one object is made at most once by these methods.
        /// </summary>
        public static ImportObjectMarshal MakeInterop(IImportObject iface)
        {
            var impl = (BaseInterfaceImpl) iface;
            var instance = impl.Interop.instance;
            if (instance == nint.Zero)
            {
                instance = (nint)GCHandle.Alloc(iface);
            }
            impl.SetInteropValues(instance, ImportObjectMethodsTable.interopTablePtr);

            Marshal.StructureToPtr(impl.Interop, impl.InteropPtr, true);
            return new ImportObjectMarshal(impl.InteropPtr, false);
        }
        public static ImportObjectsCollectionMarshal MakeInterop(IImportObjectsCollection iface)
        {
            var impl = (BaseInterfaceImpl) iface;
            var instance = impl.Interop.instance;
            if (instance == nint.Zero)
            {
                instance = (nint)GCHandle.Alloc(iface);
            }
            impl.SetInteropValues(instance, ImportObjectsCollectionMethodsTable.interopTablePtr);

            Marshal.StructureToPtr(impl.Interop, impl.InteropPtr, true);
            return new ImportObjectsCollectionMarshal(impl.InteropPtr, false);
        }
        public static ImportObjectsCollectionEnumeratorMarshal MakeInterop(IImportObjectsCollectionEnumerator iface)
        {
            var impl = (BaseInterfaceImpl) iface;
            var instance = impl.Interop.instance;
            if (instance == nint.Zero)
            {
                instance = (nint)GCHandle.Alloc(iface);
            }
            impl.SetInteropValues(instance, ImportObjectsCollectionEnumeratorMethodsTable.interopTablePtr);

            Marshal.StructureToPtr(impl.Interop, impl.InteropPtr, true);
            return new ImportObjectsCollectionEnumeratorMarshal(impl.InteropPtr, false);
        }
        /// <summary>
        /// The parameter-set overload reads ImportParamsMethodsTable. Its enumerator and collection
        /// variants follow in the overloads below with their own tables.
        /// </summary>
        public static ImportParamsMarshal MakeInterop(IImportParams iface)
        {
            var impl = (BaseInterfaceImpl) iface;
            var instance = impl.Interop.instance;
            if (instance == nint.Zero)
            {
                instance = (nint)GCHandle.Alloc(iface);
            }
            impl.SetInteropValues(instance, ImportParamsMethodsTable.interopTablePtr);

            Marshal.StructureToPtr(impl.Interop, impl.InteropPtr, true);
            return new ImportParamsMarshal(impl.InteropPtr, false);
        }
        public static ImportParamsEnumeratorMarshal MakeInterop(IImportParamsEnumerator iface)
        {
            var impl = (BaseInterfaceImpl) iface;
            var instance = impl.Interop.instance;
            if (instance == nint.Zero)
            {
                instance = (nint)GCHandle.Alloc(iface);
            }
            impl.SetInteropValues(instance, ImportParamsEnumeratorMethodsTable.interopTablePtr);

            Marshal.StructureToPtr(impl.Interop, impl.InteropPtr, true);
            return new ImportParamsEnumeratorMarshal(impl.InteropPtr, false);
        }
        public static ImportParamsCollectionMarshal MakeInterop(IImportParamsCollection iface)
        {
            var impl = (BaseInterfaceImpl) iface;
            var instance = impl.Interop.instance;
            if (instance == nint.Zero)
            {
                instance = (nint)GCHandle.Alloc(iface);
            }
            impl.SetInteropValues(instance, ImportParamsCollectionMethodsTable.interopTablePtr);

            Marshal.StructureToPtr(impl.Interop, impl.InteropPtr, true);
            return new ImportParamsCollectionMarshal(impl.InteropPtr, false);
        }
        /// <summary>
        /// This is the last of the Import overloads and is unchanged from the others: cast, reuse
        /// or allocate the handle, SetInteropValues, copy, wrap.
        /// </summary>
        public static ImportParamsCollectionEnumeratorMarshal MakeInterop(IImportParamsCollectionEnumerator iface)
        {
            var impl = (BaseInterfaceImpl) iface;
            var instance = impl.Interop.instance;
            if (instance == nint.Zero)
            {
                instance = (nint)GCHandle.Alloc(iface);
            }
            impl.SetInteropValues(instance, ImportParamsCollectionEnumeratorMethodsTable.interopTablePtr);

            Marshal.StructureToPtr(impl.Interop, impl.InteropPtr, true);
            return new ImportParamsCollectionEnumeratorMarshal(impl.InteropPtr, false);
        }
        /// <summary>
        /// Progress dialog objects are handled like every other type here. The wrapper returned
        /// shares InteropPtr with any wrapper made earlier for the same object.
        /// </summary>
        public static CmProgressDialogMarshal MakeInterop(ICmProgressDialog iface)
        {
            var impl = (BaseInterfaceImpl) iface;
            var instance = impl.Interop.instance;
            if (instance == nint.Zero)
            {
                instance = (nint)GCHandle.Alloc(iface);
            }
            impl.SetInteropValues(instance, CmProgressDialogMethodsTable.interopTablePtr);

            Marshal.StructureToPtr(impl.Interop, impl.InteropPtr, true);
            return new CmProgressDialogMarshal(impl.InteropPtr, false);
        }
        /// <summary>
        /// Serialization objects go through the same sequence with CmSerializationMethodsTable. As
        /// in every overload, the block is copied only after SetInteropValues returns, so native
        /// code never sees a half-updated state from this call.
        /// </summary>
        public static CmSerializationMarshal MakeInterop(ICmSerialization iface)
        {
            var impl = (BaseInterfaceImpl) iface;
            var instance = impl.Interop.instance;
            if (instance == nint.Zero)
            {
                instance = (nint)GCHandle.Alloc(iface);
            }
            impl.SetInteropValues(instance, CmSerializationMethodsTable.interopTablePtr);

            Marshal.StructureToPtr(impl.Interop, impl.InteropPtr, true);
            return new CmSerializationMarshal(impl.InteropPtr, false);
        }
    }
}

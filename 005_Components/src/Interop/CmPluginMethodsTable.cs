/*
 * Exposes a managed ICmPlugin to native code as a table of C-callable function pointers. Every
 * entry except Iid takes an IntPtr that must come from a live GCHandle whose target is the plugin.
 * The entry turns that pointer back into the object, casts it to ICmPlugin and forwards the call,
 * returning the plugin's error code through out Errc. Static initializers run in textual order:
 * the delegate fields are built first, then interopTable converts them to pointers, then
 * MakeTablePtr pins the table and publishes its address in interopTablePtr for native callers.
 */
using System;
using System.Runtime.InteropServices;

using Drasazo;
using Drasazo.Interop;

using CmPluginVisualMarshaler = Components.CmPluginVisualMarshaler;
using CmReversePathCollectionMarshaler = Components.CmReversePathCollectionMarshaler;
using CmVisualActionsCollectionMarshaler = Components.CmVisualActionsCollectionMarshaler;
using ConfigManagerMarshaler = Components.ConfigManagerMarshaler;
using ImportObjectsCollectionMarshaler = Components.ImportObjectsCollectionMarshaler;

namespace Components.Interop {
    /// <summary>
    /// Stateless forwarding layer, so the same pinned table is shared by every plugin instance.
    /// Native code tells instances apart only by the handle pointer it passes as the first argument
    /// of each entry.
    /// </summary>
    public static class CmPluginMethodsTable {
        // We must save these delegates to prevent garbage collecting of un-managed callers
        public static BaseMethods.IidDelegate _iid = Iid;
        public static BaseMethods.ReferenceDelegate _addReference = AddReference;
        public static BaseMethods.ReferenceDelegate _releaseReference = ReleaseReference;
        public static GetTypeIDelegate _getType = GetTypeI;
        public static OnInitPluginDelegate _onInitPlugin = OnInitPlugin;
        public static OnPluginMessageDelegate _onPluginMessage = OnPluginMessage;
        public static OnInitVisualDelegate _onInitVisual = OnInitVisual;
        public static OnInitParamsVisualDelegate _onInitParamsVisual = OnInitParamsVisual;
        public static OnObjectCreatedDelegate _onObjectCreated = OnObjectCreated;
        public static OnQueryCreateChildDelegate _onQueryCreateChild = OnQueryCreateChild;
        public static OnQueryDeleteObjectDelegate _onQueryDeleteObject = OnQueryDeleteObject;
        public static OnQueryRemoveObjectDelegate _onQueryRemoveObject = OnQueryRemoveObject;
        public static OnQueryChangeParentObjectDelegate _onQueryChangeParentObject = OnQueryChangeParentObject;
        public static OnQueryImportChildrenDelegate _onQueryImportChildren = OnQueryImportChildren;
        public static OnPreParentChangedDelegate _onPreParentChanged = OnPreParentChanged;
        public static OnParentChangedDelegate _onParentChanged = OnParentChanged;
        public static IsSupportFeatureDelegate _isSupportFeature = IsSupportFeature;
        public static GetDefaultNewObjectParamsDelegate _getDefaultNewObjectParams = GetDefaultNewObjectParams;
        public static OnCommandDelegate _onCommand = OnCommand;
        public static GetAdditionalIconsDelegate _getAdditionalIcons = GetAdditionalIcons;
        public static GetAdditionalNameDelegate _getAdditionalName = GetAdditionalName;
        public static OverrideMainIconDelegate _overrideMainIcon = OverrideMainIcon;
        public static GetAdditionalContextMenuDelegate _getAdditionalContextMenu = GetAdditionalContextMenu;
        public static GetSortNameDelegate _getSortName = GetSortName;
        /// <summary>
        /// Each slot holds the native thunk for the matching stored delegate. The base entries
        /// (Iid, AddReference, ReleaseReference) go in a nested BaseVTable, and the plugin-specific
        /// entries follow. A thunk stays callable only while its delegate is reachable, which the
        /// static fields above guarantee for the life of the process.
        /// </summary>
        public static CmPluginVTable interopTable = new CmPluginVTable {
            baseVTable = new BaseVTable {
                Iid = Marshal.GetFunctionPointerForDelegate(_iid),
                AddReference = Marshal.GetFunctionPointerForDelegate(_addReference),
                ReleaseReference = Marshal.GetFunctionPointerForDelegate(_releaseReference) },
            GetTypeI = Marshal.GetFunctionPointerForDelegate(_getType),
            OnInitPlugin = Marshal.GetFunctionPointerForDelegate(_onInitPlugin),
            OnPluginMessage = Marshal.GetFunctionPointerForDelegate(_onPluginMessage),
            OnInitVisual = Marshal.GetFunctionPointerForDelegate(_onInitVisual),
            OnInitParamsVisual = Marshal.GetFunctionPointerForDelegate(_onInitParamsVisual),
            OnObjectCreated = Marshal.GetFunctionPointerForDelegate(_onObjectCreated),
            OnQueryCreateChild = Marshal.GetFunctionPointerForDelegate(_onQueryCreateChild),
            OnQueryDeleteObject = Marshal.GetFunctionPointerForDelegate(_onQueryDeleteObject),
            OnQueryRemoveObject = Marshal.GetFunctionPointerForDelegate(_onQueryRemoveObject),
            OnQueryChangeParentObject = Marshal.GetFunctionPointerForDelegate(_onQueryChangeParentObject),
            OnQueryImportChildren = Marshal.GetFunctionPointerForDelegate(_onQueryImportChildren),
            OnPreParentChanged = Marshal.GetFunctionPointerForDelegate(_onPreParentChanged),
            OnParentChanged = Marshal.GetFunctionPointerForDelegate(_onParentChanged),
            IsSupportFeature = Marshal.GetFunctionPointerForDelegate(_isSupportFeature),
            GetDefaultNewObjectParams = Marshal.GetFunctionPointerForDelegate(_getDefaultNewObjectParams),
            OnCommand = Marshal.GetFunctionPointerForDelegate(_onCommand),
            GetAdditionalIcons = Marshal.GetFunctionPointerForDelegate(_getAdditionalIcons),
            GetAdditionalName = Marshal.GetFunctionPointerForDelegate(_getAdditionalName),
            OverrideMainIcon = Marshal.GetFunctionPointerForDelegate(_overrideMainIcon),
            GetAdditionalContextMenu = Marshal.GetFunctionPointerForDelegate(_getAdditionalContextMenu),
            GetSortName = Marshal.GetFunctionPointerForDelegate(_getSortName)
        };

        /// <summary>
        /// Native code reads the table through this address. MakeTablePtr does not keep its
        /// GCHandle, so nothing ever releases the pin, and the address stays fixed for as long as
        /// the process runs.
        /// </summary>
        public static IntPtr interopTablePtr = MakeTablePtr();

        /// <summary>
        /// This is the only entry that takes no handle. It reports the interface id from ICmPlugin
        /// itself and does not depend on any particular instance.
        /// </summary>
        public static GuidMarshal Iid() => ICmPlugin.Iid();
        /// <summary>
        /// GCHandle.FromIntPtr throws if i is zero. If the target is not an ICmPlugin, the as cast
        /// yields null and the ! only silences the compiler, so the call would then throw. The same
        /// pattern applies to every wrapper below. The reference count comes entirely from the
        /// plugin's own AddReference and ReleaseReference.
        /// </summary>
        public static uint AddReference(IntPtr i) => (GCHandle.FromIntPtr(i).Target as ICmPlugin)!.AddReference();
        public static uint ReleaseReference(IntPtr i) => (GCHandle.FromIntPtr(i).Target as ICmPlugin)!.ReleaseReference();

        /// <summary>
        /// Every entry uses Cdecl, so native code must declare matching function pointer types. A
        /// managed exception thrown inside these wrappers is not turned into an Errc here, so
        /// failures should be reported through ec.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(StringMarshaler))]
        public delegate StringMarshal GetTypeIDelegate(IntPtr interop, out Errc ec);
        /// <summary>
        /// The plugin's string result goes back to native code through StringMarshaler, per the
        /// return attribute on the delegate.
        /// </summary>
        public static StringMarshal GetTypeI(IntPtr i, out Errc ec) => (GCHandle.FromIntPtr(i).Target as ICmPlugin)!.GetTypeI(out ec);

        /// <summary>
        /// The config manager argument names its marshaler by string through MarshalType, so the
        /// name is resolved at run time and must match the type's full name exactly. The core
        /// argument uses MarshalTypeRef, which is checked when the code is compiled.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void OnInitPluginDelegate(IntPtr interop, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Components.ConfigManagerMarshaler")] ConfigManagerMarshal cm, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(CoreMarshaler))] CoreMarshal systemCore, GuidMarshal currentUserId, out Errc ec);
        /// <summary>
        /// The plugin receives the config manager, the system core and the current user's
        /// GuidMarshal together in one call, exactly as native code passes them.
        /// </summary>
        public static void OnInitPlugin(IntPtr i, ConfigManagerMarshal cm, CoreMarshal systemCore, GuidMarshal currentUserId, out Errc ec) => (GCHandle.FromIntPtr(i).Target as ICmPlugin)!.OnInitPlugin(cm, systemCore, currentUserId, out ec);

        /// <summary>
        /// The incoming message is converted by MsgMarshaler before the plugin sees it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void OnPluginMessageDelegate(IntPtr interop, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(MsgMarshaler))] MsgMarshal msg, out Errc ec);
        public static void OnPluginMessage(IntPtr i, MsgMarshal msg, out Errc ec) => (GCHandle.FromIntPtr(i).Target as ICmPlugin)!.OnPluginMessage(msg, out ec);

        /// <summary>
        /// Both visual entries return a CmPluginVisualMarshal that CmPluginVisualMarshaler converts
        /// for native code. This one also receives an object id, VisualParams passed by default
        /// marshaling, and a reverse path collection.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(CmPluginVisualMarshaler))]
        public delegate CmPluginVisualMarshal OnInitVisualDelegate(IntPtr interop, GuidMarshal id, VisualParams @params, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(CmReversePathCollectionMarshaler))] CmReversePathCollectionMarshal pathReverseColl, out Errc ec);
        public static CmPluginVisualMarshal OnInitVisual(IntPtr i, GuidMarshal id, VisualParams @params, CmReversePathCollectionMarshal pathReverseColl, out Errc ec) => (GCHandle.FromIntPtr(i).Target as ICmPlugin)!.OnInitVisual(id, @params, pathReverseColl, out ec);

        /// <summary>
        /// This entry has the same return marshaling as OnInitVisual but takes no arguments besides
        /// the handle.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(CmPluginVisualMarshaler))]
        public delegate CmPluginVisualMarshal OnInitParamsVisualDelegate(IntPtr interop, out Errc ec);
        public static CmPluginVisualMarshal OnInitParamsVisual(IntPtr i, out Errc ec) => (GCHandle.FromIntPtr(i).Target as ICmPlugin)!.OnInitParamsVisual(out ec);

        /// <summary>
        /// The created object arrives through CoreObjectMarshaler. The reverse path collection here
        /// uses the string-named marshaler form, whereas OnInitVisual names the same marshaler by
        /// type.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void OnObjectCreatedDelegate(IntPtr interop, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(CoreObjectMarshaler))] CoreObjectMarshal @object, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Components.CmReversePathCollectionMarshaler")] CmReversePathCollectionMarshal pathReverseColl, out Errc ec);
        public static void OnObjectCreated(IntPtr i, CoreObjectMarshal @object, CmReversePathCollectionMarshal pathReverseColl, out Errc ec) => (GCHandle.FromIntPtr(i).Target as ICmPlugin)!.OnObjectCreated(@object, pathReverseColl, out ec);

        /// <summary>
        /// The bool result is marshaled as a single byte (UnmanagedType.I1) rather than the default
        /// four-byte form, so native code must read exactly one byte. The child type name arrives
        /// as a UTF-8 C string and is converted to a managed string before the plugin is called.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public delegate bool OnQueryCreateChildDelegate(IntPtr interop, GuidMarshal id, [MarshalAs(UnmanagedType.LPUTF8Str)] string newChildType, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="Components.CmReversePathCollectionMarshaler")] CmReversePathCollectionMarshal pathReverseColl, out Errc ec);
        public static bool OnQueryCreateChild(IntPtr i, GuidMarshal id, string newChildType, CmReversePathCollectionMarshal pathReverseColl, out Errc ec) => (GCHandle.FromIntPtr(i).Target as ICmPlugin)!.OnQueryCreateChild(id, newChildType, pathReverseColl, out ec);

        /// <summary>
        /// The enum result has no MarshalAs, so it crosses with its underlying integer type by
        /// default marshaling.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate QueryUserDelete OnQueryDeleteObjectDelegate(IntPtr interop, GuidMarshal id, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="Components.CmReversePathCollectionMarshaler")] CmReversePathCollectionMarshal pathReverseColl, out Errc ec);
        public static QueryUserDelete OnQueryDeleteObject(IntPtr i, GuidMarshal id, CmReversePathCollectionMarshal pathReverseColl, out Errc ec) => (GCHandle.FromIntPtr(i).Target as ICmPlugin)!.OnQueryDeleteObject(id, pathReverseColl, out ec);

        /// <summary>
        /// Like OnQueryCreateChild, the bool result is one byte. The plugin's answer is passed
        /// through unchanged.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public delegate bool OnQueryRemoveObjectDelegate(IntPtr interop, GuidMarshal id, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="Components.CmReversePathCollectionMarshaler")] CmReversePathCollectionMarshal pathReverseColl, out Errc ec);
        public static bool OnQueryRemoveObject(IntPtr i, GuidMarshal id, CmReversePathCollectionMarshal pathReverseColl, out Errc ec) => (GCHandle.FromIntPtr(i).Target as ICmPlugin)!.OnQueryRemoveObject(id, pathReverseColl, out ec);

        /// <summary>
        /// Carries both the new parent's type as a UTF-8 string and its id, plus the reverse path
        /// collection for the object being moved.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public delegate bool OnQueryChangeParentObjectDelegate(IntPtr interop, GuidMarshal id, [MarshalAs(UnmanagedType.LPUTF8Str)] string parentType, GuidMarshal parentId, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="Components.CmReversePathCollectionMarshaler")] CmReversePathCollectionMarshal pathReverseColl, out Errc ec);
        public static bool OnQueryChangeParentObject(IntPtr i, GuidMarshal id, string parentType, GuidMarshal parentId, CmReversePathCollectionMarshal pathReverseColl, out Errc ec) => (GCHandle.FromIntPtr(i).Target as ICmPlugin)!.OnQueryChangeParentObject(id, parentType, parentId, pathReverseColl, out ec);

        /// <summary>
        /// The collection is converted by ImportObjectsCollectionMarshaler, which the string
        /// MarshalType names. The parameter name pathReverseColl is kept as it stands.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void OnQueryImportChildrenDelegate(IntPtr interop, GuidMarshal id, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="Components.ImportObjectsCollectionMarshaler")] ImportObjectsCollectionMarshal pathReverseColl, out Errc ec);
        public static void OnQueryImportChildren(IntPtr i, GuidMarshal id, ImportObjectsCollectionMarshal pathReverseColl, out Errc ec) => (GCHandle.FromIntPtr(i).Target as ICmPlugin)!.OnQueryImportChildren(id, pathReverseColl, out ec);

        /// <summary>
        /// The pre- and post-change notifications share one shape but need separate delegate types,
        /// because each delegate field and its thunk are paired one-to-one in the table.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void OnPreParentChangedDelegate(IntPtr interop, GuidMarshal id, [MarshalAs(UnmanagedType.LPUTF8Str)] string parentType, GuidMarshal parentId, out Errc ec);
        public static void OnPreParentChanged(IntPtr i, GuidMarshal id, string parentType, GuidMarshal parentId, out Errc ec) => (GCHandle.FromIntPtr(i).Target as ICmPlugin)!.OnPreParentChanged(id, parentType, parentId, out ec);

        /// <summary>
        /// Takes the same arguments as OnPreParentChanged. Each call is forwarded to its own plugin
        /// method, so the two hooks cannot be swapped without changing behavior.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void OnParentChangedDelegate(IntPtr interop, GuidMarshal id, [MarshalAs(UnmanagedType.LPUTF8Str)] string parentType, GuidMarshal parentId, out Errc ec);
        public static void OnParentChanged(IntPtr i, GuidMarshal id, string parentType, GuidMarshal parentId, out Errc ec) => (GCHandle.FromIntPtr(i).Target as ICmPlugin)!.OnParentChanged(id, parentType, parentId, out ec);

        /// <summary>
        /// The SupportedFeatures value crosses with default enum marshaling, and the answer comes
        /// back as a one-byte bool.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public delegate bool IsSupportFeatureDelegate(IntPtr interop, GuidMarshal id, SupportedFeatures feature, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="Components.CmReversePathCollectionMarshaler")] CmReversePathCollectionMarshal pathReverseColl, out Errc ec);
        public static bool IsSupportFeature(IntPtr i, GuidMarshal id, SupportedFeatures feature, CmReversePathCollectionMarshal pathReverseColl, out Errc ec) => (GCHandle.FromIntPtr(i).Target as ICmPlugin)!.IsSupportFeature(id, feature, pathReverseColl, out ec);

        /// <summary>
        /// Both parentType and name are UTF-8 strings from native code. The params object is
        /// created by ParamsMarshaler and handed to the plugin, and the wrapper returns nothing.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void GetDefaultNewObjectParamsDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string parentType, GuidMarshal parentId, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(ParamsMarshaler))] ParamsMarshal @params, [MarshalAs(UnmanagedType.LPUTF8Str)] string name, out Errc ec);
        public static void GetDefaultNewObjectParams(IntPtr i, string parentType, GuidMarshal parentId, ParamsMarshal @params, string name, out Errc ec) => (GCHandle.FromIntPtr(i).Target as ICmPlugin)!.GetDefaultNewObjectParams(parentType, parentId, @params, name, out ec);

        /// <summary>
        /// The command is a plain int passed through unchanged. Its meaning is decided entirely by
        /// the plugin.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void OnCommandDelegate(IntPtr interop, GuidMarshal id, int command, out Errc ec);
        public static void OnCommand(IntPtr i, GuidMarshal id, int command, out Errc ec) => (GCHandle.FromIntPtr(i).Target as ICmPlugin)!.OnCommand(id, command, out ec);

        /// <summary>
        /// The plugin returns a string collection, which StringCollectionMarshaler converts when
        /// handing it to native code.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(StringCollectionMarshaler))]
        public delegate StringCollectionMarshal GetAdditionalIconsDelegate(IntPtr interop, GuidMarshal id, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(CmReversePathCollectionMarshaler))] CmReversePathCollectionMarshal pathReverseColl, out Errc ec);
        public static StringCollectionMarshal GetAdditionalIcons(IntPtr i, GuidMarshal id, CmReversePathCollectionMarshal pathReverseColl, out Errc ec) => (GCHandle.FromIntPtr(i).Target as ICmPlugin)!.GetAdditionalIcons(id, pathReverseColl, out ec);

        /// <summary>
        /// This entry has the same argument shape as GetAdditionalIcons but returns a single string
        /// through StringMarshaler.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(StringMarshaler))]
        public delegate StringMarshal GetAdditionalNameDelegate(IntPtr interop, GuidMarshal id, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(CmReversePathCollectionMarshaler))] CmReversePathCollectionMarshal pathReverseColl, out Errc ec);
        public static StringMarshal GetAdditionalName(IntPtr i, GuidMarshal id, CmReversePathCollectionMarshal pathReverseColl, out Errc ec) => (GCHandle.FromIntPtr(i).Target as ICmPlugin)!.GetAdditionalName(id, pathReverseColl, out ec);

        /// <summary>
        /// Unlike GetAdditionalName, this entry takes no reverse path collection, only the object
        /// id.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(StringMarshaler))]
        public delegate StringMarshal OverrideMainIconDelegate(IntPtr interop, GuidMarshal id, out Errc ec);
        public static StringMarshal OverrideMainIcon(IntPtr i, GuidMarshal id, out Errc ec) => (GCHandle.FromIntPtr(i).Target as ICmPlugin)!.OverrideMainIcon(id, out ec);

        /// <summary>
        /// The returned actions collection is converted by CmVisualActionsCollectionMarshaler,
        /// which is referenced through the alias declared at the top of the file.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(CmVisualActionsCollectionMarshaler))]
        public delegate CmVisualActionsCollectionMarshal GetAdditionalContextMenuDelegate(IntPtr interop, GuidMarshal id, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(CmReversePathCollectionMarshaler))] CmReversePathCollectionMarshal pathReverseColl, out Errc ec);
        public static CmVisualActionsCollectionMarshal GetAdditionalContextMenu(IntPtr i, GuidMarshal id, CmReversePathCollectionMarshal pathReverseColl, out Errc ec) => (GCHandle.FromIntPtr(i).Target as ICmPlugin)!.GetAdditionalContextMenu(id, pathReverseColl, out ec);

        /// <summary>
        /// This is the last table entry. It has the same shape as OverrideMainIcon: an id in, a
        /// string out through StringMarshaler.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(StringMarshaler))]
        public delegate StringMarshal GetSortNameDelegate(IntPtr interop, GuidMarshal id, out Errc ec);
        public static StringMarshal GetSortName(IntPtr i, GuidMarshal id, out Errc ec) => (GCHandle.FromIntPtr(i).Target as ICmPlugin)!.GetSortName(id, out ec);

        /// <summary>
        /// This method runs only once, from the interopTablePtr initializer, and that initializer
        /// sits after interopTable so the table is already built when it is pinned.
        /// </summary>
        static IntPtr MakeTablePtr() {
            // A Pinned handle stops the garbage collector from moving the object, so the address
            // returned below stays valid for native callers.
            GCHandle h = GCHandle.Alloc(interopTable, GCHandleType.Pinned);
            return h.AddrOfPinnedObject();
        }

    }
}

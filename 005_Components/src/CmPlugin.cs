/*
 * Lets managed code call a native plugin object held in an Arg<CmPluginMarshal> as if the plugin's
 * methods were on the Arg itself. It also supplies the custom marshaler that converts plugin
 * objects to and from native pointers. Each extension reads arg.marshalObject and forwards every
 * argument unchanged to the same-named method on CmPluginMarshal, so the wrapper adds no logic of
 * its own. The marshaler works at the interop boundary: outgoing, it accepts either the Arg or the
 * bare CmPluginMarshal and sends its InteropPtr; incoming, it wraps the native pointer in a new
 * CmPluginMarshal.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

using Drasazo;
using Components.Interop;

namespace Components
{
    /// <summary>
    /// Extension methods come in pairs. The overload without an Errc calls CmPluginMarshal's form
    /// that has no out code. The overload ending in out Errc hands the code back to the caller, who
    /// must then check it.
    /// </summary>
    public static class CmPluginMarshalArgExtensions
    {
        /// <summary>
        /// Forwarding only reads arg.marshalObject, so the Arg must already hold a plugin object.
        /// The string wrapper the plugin returns is passed straight back to the caller.
        /// </summary>
        public static Drasazo.StringMarshal GetTypeI(this Arg<CmPluginMarshal> arg) { return arg.marshalObject.GetTypeI(); }
        public static Drasazo.StringMarshal GetTypeI(this Arg<CmPluginMarshal> arg, out Errc ec) { return arg.marshalObject.GetTypeI(out ec); }

        /// <summary>
        /// Arguments that are themselves Arg wrappers, here cm and systemCore, are forwarded still
        /// wrapped rather than unwrapped to their marshal objects. The CmPluginMarshal method
        /// therefore receives exactly what the caller passed.
        /// </summary>
        public static void OnInitPlugin(this Arg<CmPluginMarshal> arg, Arg<ConfigManagerMarshal> cm, Arg<CoreMarshal> systemCore, Guid currentUserId) { arg.marshalObject.OnInitPlugin(cm, systemCore, currentUserId); }
        public static void OnInitPlugin(this Arg<CmPluginMarshal> arg, Arg<ConfigManagerMarshal> cm, Arg<CoreMarshal> systemCore, Guid currentUserId, out Errc ec) { arg.marshalObject.OnInitPlugin(cm, systemCore, currentUserId, out ec); }
        public static void OnPluginMessage(this Arg<CmPluginMarshal> arg, Arg<MsgMarshal> msg) { arg.marshalObject.OnPluginMessage(msg); }
        public static void OnPluginMessage(this Arg<CmPluginMarshal> arg, Arg<MsgMarshal> msg, out Errc ec) { arg.marshalObject.OnPluginMessage(msg, out ec); }

        /// <summary>
        /// The visual marshal created on the plugin side is returned as it is. This layer does not
        /// store it or do anything else with it.
        /// </summary>
        public static CmPluginVisualMarshal OnInitVisual(this Arg<CmPluginMarshal> arg, Guid id, VisualParams @params, Arg<CmReversePathCollectionMarshal> pathReverseColl) { return arg.marshalObject.OnInitVisual(id, @params, pathReverseColl); }
        public static CmPluginVisualMarshal OnInitVisual(this Arg<CmPluginMarshal> arg, Guid id, VisualParams @params, Arg<CmReversePathCollectionMarshal> pathReverseColl, out Errc ec) { return arg.marshalObject.OnInitVisual(id, @params, pathReverseColl, out ec); }
        public static CmPluginVisualMarshal OnInitParamsVisual(this Arg<CmPluginMarshal> arg) { return arg.marshalObject.OnInitParamsVisual(); }
        public static CmPluginVisualMarshal OnInitParamsVisual(this Arg<CmPluginMarshal> arg, out Errc ec) { return arg.marshalObject.OnInitParamsVisual(out ec); }
        public static void OnObjectCreated(this Arg<CmPluginMarshal> arg, Arg<CoreObjectMarshal> @object, Arg<CmReversePathCollectionMarshal> pathReverseColl) { arg.marshalObject.OnObjectCreated(@object, pathReverseColl); }
        public static void OnObjectCreated(this Arg<CmPluginMarshal> arg, Arg<CoreObjectMarshal> @object, Arg<CmReversePathCollectionMarshal> pathReverseColl, out Errc ec) { arg.marshalObject.OnObjectCreated(@object, pathReverseColl, out ec); }

        /// <summary>
        /// The query methods return whatever answer CmPluginMarshal gives, a bool here, without
        /// changing or defaulting it. With the out Errc overload, the caller should read ec before
        /// relying on the result.
        /// </summary>
        public static bool OnQueryCreateChild(this Arg<CmPluginMarshal> arg, Guid id, string newChildType, Arg<CmReversePathCollectionMarshal> pathReverseColl) { return arg.marshalObject.OnQueryCreateChild(id, newChildType, pathReverseColl); }
        public static bool OnQueryCreateChild(this Arg<CmPluginMarshal> arg, Guid id, string newChildType, Arg<CmReversePathCollectionMarshal> pathReverseColl, out Errc ec) { return arg.marshalObject.OnQueryCreateChild(id, newChildType, pathReverseColl, out ec); }
        /// <summary>
        /// Unlike the other queries, the delete query returns a QueryUserDelete value rather than a
        /// bool, and the value is passed through unchanged.
        /// </summary>
        public static QueryUserDelete OnQueryDeleteObject(this Arg<CmPluginMarshal> arg, Guid id, Arg<CmReversePathCollectionMarshal> pathReverseColl) { return arg.marshalObject.OnQueryDeleteObject(id, pathReverseColl); }
        public static QueryUserDelete OnQueryDeleteObject(this Arg<CmPluginMarshal> arg, Guid id, Arg<CmReversePathCollectionMarshal> pathReverseColl, out Errc ec) { return arg.marshalObject.OnQueryDeleteObject(id, pathReverseColl, out ec); }
        public static bool OnQueryRemoveObject(this Arg<CmPluginMarshal> arg, Guid id, Arg<CmReversePathCollectionMarshal> pathReverseColl) { return arg.marshalObject.OnQueryRemoveObject(id, pathReverseColl); }
        public static bool OnQueryRemoveObject(this Arg<CmPluginMarshal> arg, Guid id, Arg<CmReversePathCollectionMarshal> pathReverseColl, out Errc ec) { return arg.marshalObject.OnQueryRemoveObject(id, pathReverseColl, out ec); }
        public static bool OnQueryChangeParentObject(this Arg<CmPluginMarshal> arg, Guid id, string parentType, Guid parentId, Arg<CmReversePathCollectionMarshal> pathReverseColl) { return arg.marshalObject.OnQueryChangeParentObject(id, parentType, parentId, pathReverseColl); }
        public static bool OnQueryChangeParentObject(this Arg<CmPluginMarshal> arg, Guid id, string parentType, Guid parentId, Arg<CmReversePathCollectionMarshal> pathReverseColl, out Errc ec) { return arg.marshalObject.OnQueryChangeParentObject(id, parentType, parentId, pathReverseColl, out ec); }
        /// <summary>
        /// The parameter named pathReverseColl here is an ImportObjectsCollectionMarshal, not a
        /// reverse path collection. It is forwarded under that name as it stands.
        /// </summary>
        public static void OnQueryImportChildren(this Arg<CmPluginMarshal> arg, Guid id, Arg<ImportObjectsCollectionMarshal> pathReverseColl) { arg.marshalObject.OnQueryImportChildren(id, pathReverseColl); }
        public static void OnQueryImportChildren(this Arg<CmPluginMarshal> arg, Guid id, Arg<ImportObjectsCollectionMarshal> pathReverseColl, out Errc ec) { arg.marshalObject.OnQueryImportChildren(id, pathReverseColl, out ec); }    
        /// <summary>
        /// OnPreParentChanged and OnParentChanged take the same arguments and forward them in the
        /// same order: id, parentType, parentId. These extensions do not enforce which of the two
        /// is called first.
        /// </summary>
        public static void OnPreParentChanged(this Arg<CmPluginMarshal> arg, Guid id, string parentType, Guid parentId) { arg.marshalObject.OnPreParentChanged(id, parentType, parentId); }
        public static void OnPreParentChanged(this Arg<CmPluginMarshal> arg, Guid id, string parentType, Guid parentId, out Errc ec) { arg.marshalObject.OnPreParentChanged(id, parentType, parentId, out ec); }
        public static void OnParentChanged(this Arg<CmPluginMarshal> arg, Guid id, string parentType, Guid parentId) { arg.marshalObject.OnParentChanged(id, parentType, parentId); }
        public static void OnParentChanged(this Arg<CmPluginMarshal> arg, Guid id, string parentType, Guid parentId, out Errc ec) { arg.marshalObject.OnParentChanged(id, parentType, parentId, out ec); }

        /// <summary>
        /// The feature flag is forwarded as the SupportedFeatures value given, with no range check
        /// at this layer.
        /// </summary>
        public static bool IsSupportFeature(this Arg<CmPluginMarshal> arg, Guid id, SupportedFeatures feature, Arg<CmReversePathCollectionMarshal> pathReverseColl) { return arg.marshalObject.IsSupportFeature(id, feature, pathReverseColl); }
        public static bool IsSupportFeature(this Arg<CmPluginMarshal> arg, Guid id, SupportedFeatures feature, Arg<CmReversePathCollectionMarshal> pathReverseColl, out Errc ec) { return arg.marshalObject.IsSupportFeature(id, feature, pathReverseColl, out ec); }

        /// <summary>
        /// Nothing is returned here, and params is forwarded inside its Arg wrapper exactly as
        /// given.
        /// </summary>
        public static void GetDefaultNewObjectParams(this Arg<CmPluginMarshal> arg, string parentType, Guid parentId, Arg<ParamsMarshal> @params, string name) { arg.marshalObject.GetDefaultNewObjectParams(parentType, parentId, @params, name); }
        public static void GetDefaultNewObjectParams(this Arg<CmPluginMarshal> arg, string parentType, Guid parentId, Arg<ParamsMarshal> @params, string name, out Errc ec) { arg.marshalObject.GetDefaultNewObjectParams(parentType, parentId, @params, name, out ec); }

        /// <summary>
        /// The command is a plain int forwarded as given; this layer does no mapping of it.
        /// </summary>
        public static void OnCommand(this Arg<CmPluginMarshal> arg, Guid id, int command) { arg.marshalObject.OnCommand(id, command); }
        public static void OnCommand(this Arg<CmPluginMarshal> arg, Guid id, int command, out Errc ec) { arg.marshalObject.OnCommand(id, command, out ec); }

        /// <summary>
        /// Icon collections and name strings come back as the plugin's own marshal objects, and no
        /// managed copy is built here.
        /// </summary>
        public static Drasazo.StringCollectionMarshal GetAdditionalIcons(this Arg<CmPluginMarshal> arg, Guid id, Arg<CmReversePathCollectionMarshal> pathReverseColl) {return arg.marshalObject.GetAdditionalIcons(id, pathReverseColl);}
        public static Drasazo.StringCollectionMarshal GetAdditionalIcons(this Arg<CmPluginMarshal> arg, Guid id, Arg<CmReversePathCollectionMarshal> pathReverseColl, out Errc ec) { return arg.marshalObject.GetAdditionalIcons(id, pathReverseColl, out ec); }

        public static Drasazo.StringMarshal GetAdditionalName(this Arg<CmPluginMarshal> arg, Guid id, Arg<CmReversePathCollectionMarshal> pathReverseColl) { return arg.marshalObject.GetAdditionalName(id, pathReverseColl); }
        public static Drasazo.StringMarshal GetAdditionalName(this Arg<CmPluginMarshal> arg, Guid id, Arg<CmReversePathCollectionMarshal> pathReverseColl, out Errc ec) { return arg.marshalObject.GetAdditionalName(id, pathReverseColl, out ec); }

        public static Drasazo.StringMarshal OverrideMainIcon(this Arg<CmPluginMarshal> arg, Guid id) { return arg.marshalObject.OverrideMainIcon(id); }
        public static Drasazo.StringMarshal OverrideMainIcon(this Arg<CmPluginMarshal> arg, Guid id, out Errc ec) { return arg.marshalObject.OverrideMainIcon(id, out ec); }

        /// <summary>
        /// Context menu entries come back as a CmVisualActionsCollectionMarshal and are passed
        /// through untouched.
        /// </summary>
        public static CmVisualActionsCollectionMarshal GetAdditionalContextMenu(this Arg<CmPluginMarshal> arg, Guid id, Arg<CmReversePathCollectionMarshal> pathReverseColl) { return arg.marshalObject.GetAdditionalContextMenu(id, pathReverseColl); }
        public static CmVisualActionsCollectionMarshal GetAdditionalContextMenu(this Arg<CmPluginMarshal> arg, Guid id, Arg<CmReversePathCollectionMarshal> pathReverseColl, out Errc ec) { return arg.marshalObject.GetAdditionalContextMenu(id, pathReverseColl, out ec); }
        public static Drasazo.StringMarshal GetSortName(this Arg<CmPluginMarshal> arg, Guid id) { return arg.marshalObject.GetSortName(id); }
        public static Drasazo.StringMarshal GetSortName(this Arg<CmPluginMarshal> arg, Guid id, out Errc ec) { return arg.marshalObject.GetSortName(id, out ec); }
    }

    /// <summary>
    /// Custom marshaler for CmPluginMarshal, so that plugin objects cross the native boundary as
    /// bare interface pointers.
    /// </summary>
    public class CmPluginMarshaler : ICustomMarshaler
    {
        /// <summary>
        /// The runtime obtains the marshaler through this static method. The cookie is ignored, and
        /// the one shared instance is returned every time.
        /// </summary>
        public static ICustomMarshaler GetInstance(string cookie)
        {
            return marshaler;
        }

        /// <summary>
        /// One instance serves all conversions, since none of the methods keeps data between calls.
        /// </summary>
        private static ICustomMarshaler marshaler = new CmPluginMarshaler();

        /// <summary>
        /// Both clean-up hooks do nothing, so this marshaler releases nothing on either side after
        /// a call.
        /// </summary>
        public void CleanUpManagedData(object managedObj) { }
        public void CleanUpNativeData(IntPtr pNativeData) { }
        /// <summary>
        /// Returning -1 reports no fixed native size; what crosses the boundary is a pointer.
        /// </summary>
        public int GetNativeDataSize() { return -1; }

        /// <summary>
        /// Accepts either an Arg&lt;CmPluginMarshal&gt; or a bare CmPluginMarshal and sends its
        /// InteropPtr. Any other object type fails the cast with InvalidCastException. A null
        /// object passes the cast and then fails when InteropPtr is read.
        /// </summary>
        public IntPtr MarshalManagedToNative(object ManagedObj)
        {
            return (ManagedObj is Arg<CmPluginMarshal> arg) ? arg.marshalObject.InteropPtr : ((CmPluginMarshal)ManagedObj).InteropPtr;
        }

        /// <summary>
        /// Each incoming pointer gets a fresh CmPluginMarshal; no earlier wrapper for the same
        /// pointer is looked up or reused.
        /// </summary>
        public object MarshalNativeToManaged(IntPtr pNativeData)
        {
            return new CmPluginMarshal(pNativeData);
        }
    }
}

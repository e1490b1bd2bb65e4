/*
 * Wraps a native plugin object and exposes each entry of its function table as a C# method of
 * ICmPlugin. The constructor copies the table that _interop.VTable points to into a CmPluginVTable
 * struct and turns each function pointer into a managed delegate kept in a field. Every later call
 * goes through one of those delegates and always passes the native instance pointer from _interop
 * as the first argument. Each operation comes as a pair: one overload hands the native error code
 * back through an out Errc, and the other calls it and then passes that code to Errc.ThrowError.
 * Arguments wrapped in Arg<T> are forwarded as their marshalObject.
 */
using System;
using System.Runtime.InteropServices;
using Drasazo;
using Components.Interop;

namespace Components {
    /// <summary>
    /// Beyond the delegates below, the class keeps no state of its own; _interop is inherited from
    /// BaseMarshal and is read only after the base constructor has run.
    /// </summary>
    public class CmPluginMarshal : BaseMarshal, global::Drasazo.IBase, ICmPlugin {
        /// <summary>
        /// One delegate per native table entry, created once in the constructor and reused on every
        /// call. The field names follow the table entries, except this one, which serves the
        /// GetTypeI entry.
        /// </summary>
        private CmPluginMethodsTable.GetTypeIDelegate _getTypeDelegate;
        private CmPluginMethodsTable.OnInitPluginDelegate _onInitPluginDelegate;
        private CmPluginMethodsTable.OnPluginMessageDelegate _onPluginMessageDelegate;
        private CmPluginMethodsTable.OnInitVisualDelegate _onInitVisualDelegate;
        private CmPluginMethodsTable.OnInitParamsVisualDelegate _onInitParamsVisualDelegate;
        private CmPluginMethodsTable.OnObjectCreatedDelegate _onObjectCreatedDelegate;
        private CmPluginMethodsTable.OnQueryCreateChildDelegate _onQueryCreateChildDelegate;
        private CmPluginMethodsTable.OnQueryDeleteObjectDelegate _onQueryDeleteObjectDelegate;
        private CmPluginMethodsTable.OnQueryRemoveObjectDelegate _onQueryRemoveObjectDelegate;
        private CmPluginMethodsTable.OnQueryChangeParentObjectDelegate _onQueryChangeParentObjectDelegate;
        private CmPluginMethodsTable.OnQueryImportChildrenDelegate _onQueryImportChildrenDelegate;
        private CmPluginMethodsTable.OnPreParentChangedDelegate _onPreParentChangedDelegate;
        private CmPluginMethodsTable.OnParentChangedDelegate _onParentChangedDelegate;
        private CmPluginMethodsTable.IsSupportFeatureDelegate _isSupportFeatureDelegate;
        private CmPluginMethodsTable.GetDefaultNewObjectParamsDelegate _getDefaultNewObjectParamsDelegate;
        private CmPluginMethodsTable.OnCommandDelegate _onCommandDelegate;
        private CmPluginMethodsTable.GetAdditionalIconsDelegate _getAdditionalIconsDelegate;
        private CmPluginMethodsTable.GetAdditionalNameDelegate _getAdditionalNameDelegate;
        private CmPluginMethodsTable.OverrideMainIconDelegate _overrideMainIconDelegate;
        private CmPluginMethodsTable.GetAdditionalContextMenuDelegate _getAdditionalContextMenuDelegate;
        private CmPluginMethodsTable.GetSortNameDelegate _getSortNameDelegate;

        /// <summary>
        /// interopPtr and addRef go straight to BaseMarshal, and the base constructor runs before
        /// this body reads _interop.
        /// </summary>
        public CmPluginMarshal(IntPtr interopPtr, bool addRef = false) : base(interopPtr, addRef) {
            // Marshal.PtrToStructure copies the table into a managed struct, so the function
            // pointers are read once here. Later changes to the native table are not seen by this
            // wrapper.
            var vTable = Marshal.PtrToStructure<CmPluginVTable>(_interop.VTable);
            // GetDelegateForFunctionPointer takes the call signature from the CmPluginMethodsTable
            // delegate type and does not check it against the native function. Each vTable field
            // must therefore be paired with its own delegate type, as on every line of this block.
            _getTypeDelegate = Marshal.GetDelegateForFunctionPointer<CmPluginMethodsTable.GetTypeIDelegate>(vTable.GetTypeI);
            _onInitPluginDelegate = Marshal.GetDelegateForFunctionPointer<CmPluginMethodsTable.OnInitPluginDelegate>(vTable.OnInitPlugin);
            _onPluginMessageDelegate = Marshal.GetDelegateForFunctionPointer<CmPluginMethodsTable.OnPluginMessageDelegate>(vTable.OnPluginMessage);
            _onInitVisualDelegate = Marshal.GetDelegateForFunctionPointer<CmPluginMethodsTable.OnInitVisualDelegate>(vTable.OnInitVisual);
            _onInitParamsVisualDelegate = Marshal.GetDelegateForFunctionPointer<CmPluginMethodsTable.OnInitParamsVisualDelegate>(vTable.OnInitParamsVisual);
            _onObjectCreatedDelegate = Marshal.GetDelegateForFunctionPointer<CmPluginMethodsTable.OnObjectCreatedDelegate>(vTable.OnObjectCreated);
            _onQueryCreateChildDelegate = Marshal.GetDelegateForFunctionPointer<CmPluginMethodsTable.OnQueryCreateChildDelegate>(vTable.OnQueryCreateChild);
            _onQueryDeleteObjectDelegate = Marshal.GetDelegateForFunctionPointer<CmPluginMethodsTable.OnQueryDeleteObjectDelegate>(vTable.OnQueryDeleteObject);
            _onQueryRemoveObjectDelegate = Marshal.GetDelegateForFunctionPointer<CmPluginMethodsTable.OnQueryRemoveObjectDelegate>(vTable.OnQueryRemoveObject);
            _onQueryChangeParentObjectDelegate = Marshal.GetDelegateForFunctionPointer<CmPluginMethodsTable.OnQueryChangeParentObjectDelegate>(vTable.OnQueryChangeParentObject);
            _onQueryImportChildrenDelegate = Marshal.GetDelegateForFunctionPointer<CmPluginMethodsTable.OnQueryImportChildrenDelegate>(vTable.OnQueryImportChildren);
            _onPreParentChangedDelegate = Marshal.GetDelegateForFunctionPointer<CmPluginMethodsTable.OnPreParentChangedDelegate>(vTable.OnPreParentChanged);
            _onParentChangedDelegate = Marshal.GetDelegateForFunctionPointer<CmPluginMethodsTable.OnParentChangedDelegate>(vTable.OnParentChanged);
            _isSupportFeatureDelegate = Marshal.GetDelegateForFunctionPointer<CmPluginMethodsTable.IsSupportFeatureDelegate>(vTable.IsSupportFeature);
            _getDefaultNewObjectParamsDelegate = Marshal.GetDelegateForFunctionPointer<CmPluginMethodsTable.GetDefaultNewObjectParamsDelegate>(vTable.GetDefaultNewObjectParams);
            _onCommandDelegate = Marshal.GetDelegateForFunctionPointer<CmPluginMethodsTable.OnCommandDelegate>(vTable.OnCommand);
            _getAdditionalIconsDelegate = Marshal.GetDelegateForFunctionPointer<CmPluginMethodsTable.GetAdditionalIconsDelegate>(vTable.GetAdditionalIcons);
            _getAdditionalNameDelegate = Marshal.GetDelegateForFunctionPointer<CmPluginMethodsTable.GetAdditionalNameDelegate>(vTable.GetAdditionalName);
            _overrideMainIconDelegate = Marshal.GetDelegateForFunctionPointer<CmPluginMethodsTable.OverrideMainIconDelegate>(vTable.OverrideMainIcon);
            _getAdditionalContextMenuDelegate = Marshal.GetDelegateForFunctionPointer<CmPluginMethodsTable.GetAdditionalContextMenuDelegate>(vTable.GetAdditionalContextMenu);
            // All twenty-one entries are bound eagerly. A zero pointer in any of them makes
            // GetDelegateForFunctionPointer throw, so construction fails instead of failing later
            // at first use.
            _getSortNameDelegate = Marshal.GetDelegateForFunctionPointer<CmPluginMethodsTable.GetSortNameDelegate>(vTable.GetSortName);
        }

        /// <summary>
        /// Returns whatever StringMarshal the native entry produces and leaves the error code in
        /// ec; nothing here checks it.
        /// </summary>
        public StringMarshal GetTypeI(out Errc ec) {
            return _getTypeDelegate(_interop.instance, out ec);
        }

        /// <summary>
        /// Throwing form of the call above. The result reaches the caller only if
        /// Errc.ThrowError(ec) returns normally, so a caller that wants the value regardless of ec
        /// must use the out overload.
        /// </summary>
        public StringMarshal GetTypeI() {
            Errc ec;
            var res = GetTypeI(out ec);
            Errc.ThrowError(ec);
            return res;
        }

        /// <summary>
        /// cm and systemCore are unwrapped to their marshalObject, and currentUserId is passed by
        /// value after them, in the delegate's parameter order.
        /// </summary>
        public void OnInitPlugin(Arg<ConfigManagerMarshal> cm, Arg<CoreMarshal> systemCore, Guid currentUserId, out Errc ec) {
            _onInitPluginDelegate(_interop.instance, cm.marshalObject, systemCore.marshalObject, currentUserId, out ec);
        }

        /// <summary>
        /// Same two-step pattern as every throwing overload: declare ec, call the out form, then
        /// hand ec to Errc.ThrowError.
        /// </summary>
        public void OnInitPlugin(Arg<ConfigManagerMarshal> cm, Arg<CoreMarshal> systemCore, Guid currentUserId) {
            Errc ec;
            OnInitPlugin(cm, systemCore, currentUserId, out ec);
            Errc.ThrowError(ec);
        }

        /// <summary>
        /// msg is forwarded as its marshalObject; the call returns nothing, so ec is its only
        /// output.
        /// </summary>
        public void OnPluginMessage(Arg<MsgMarshal> msg, out Errc ec) {
            _onPluginMessageDelegate(_interop.instance, msg.marshalObject, out ec);
        }

        public void OnPluginMessage(Arg<MsgMarshal> msg) {
            Errc ec;
            OnPluginMessage(msg, out ec);
            Errc.ThrowError(ec);
        }

        public CmPluginVisualMarshal OnInitVisual(Guid id, VisualParams @params, Arg<CmReversePathCollectionMarshal> pathReverseColl, out Errc ec) {
            return _onInitVisualDelegate(_interop.instance, id, @params, pathReverseColl.marshalObject, out ec);
        }

        public CmPluginVisualMarshal OnInitVisual(Guid id, VisualParams @params, Arg<CmReversePathCollectionMarshal> pathReverseColl) {
            Errc ec;
            var res = OnInitVisual(id, @params, pathReverseColl, out ec);
            Errc.ThrowError(ec);
            return res;
        }

        /// <summary>
        /// Takes nothing besides the instance pointer, unlike OnInitVisual, which also needs an id,
        /// parameters and a path collection.
        /// </summary>
        public CmPluginVisualMarshal OnInitParamsVisual(out Errc ec) {
            return _onInitParamsVisualDelegate(_interop.instance, out ec);
        }

        public CmPluginVisualMarshal OnInitParamsVisual() {
            Errc ec;
            var res = OnInitParamsVisual(out ec);
            Errc.ThrowError(ec);
            return res;
        }

        /// <summary>
        /// Both Arg values are unwrapped in the order the delegate declares them: the object first,
        /// then the reverse path collection.
        /// </summary>
        public void OnObjectCreated(Arg<CoreObjectMarshal> @object, Arg<CmReversePathCollectionMarshal> pathReverseColl, out Errc ec) {
            _onObjectCreatedDelegate(_interop.instance, @object.marshalObject, pathReverseColl.marshalObject, out ec);
        }

        public void OnObjectCreated(Arg<CoreObjectMarshal> @object, Arg<CmReversePathCollectionMarshal> pathReverseColl) {
            Errc ec;
            OnObjectCreated(@object, pathReverseColl, out ec);
            Errc.ThrowError(ec);
        }

        /// <summary>
        /// newChildType is a managed string passed straight to the delegate. How it crosses to
        /// native code is set by the delegate type in CmPluginMethodsTable. The bool result is
        /// whatever the native call returns.
        /// </summary>
        public bool OnQueryCreateChild(Guid id, String newChildType, Arg<CmReversePathCollectionMarshal> pathReverseColl, out Errc ec) {
            return _onQueryCreateChildDelegate(_interop.instance, id, newChildType, pathReverseColl.marshalObject, out ec);
        }

        public bool OnQueryCreateChild(Guid id, String newChildType, Arg<CmReversePathCollectionMarshal> pathReverseColl) {
            Errc ec;
            var res = OnQueryCreateChild(id, newChildType, pathReverseColl, out ec);
            Errc.ThrowError(ec);
            return res;
        }

        /// <summary>
        /// Returns a QueryUserDelete value rather than the bool that OnQueryCreateChild,
        /// OnQueryRemoveObject and OnQueryChangeParentObject return.
        /// </summary>
        public QueryUserDelete OnQueryDeleteObject(Guid id, Arg<CmReversePathCollectionMarshal> pathReverseColl, out Errc ec) {
            return _onQueryDeleteObjectDelegate(_interop.instance, id, pathReverseColl.marshalObject, out ec);
        }

        public QueryUserDelete OnQueryDeleteObject(Guid id, Arg<CmReversePathCollectionMarshal> pathReverseColl) {
            Errc ec;
            var res = OnQueryDeleteObject(id, pathReverseColl, out ec);
            Errc.ThrowError(ec);
            return res;
        }

        /// <summary>
        /// Same argument shape as OnQueryDeleteObject, an id and a path collection, but the native
        /// result here is a bool.
        /// </summary>
        public bool OnQueryRemoveObject(Guid id, Arg<CmReversePathCollectionMarshal> pathReverseColl, out Errc ec) {
            return _onQueryRemoveObjectDelegate(_interop.instance, id, pathReverseColl.marshalObject, out ec);
        }

        public bool OnQueryRemoveObject(Guid id, Arg<CmReversePathCollectionMarshal> pathReverseColl) {
            Errc ec;
            var res = OnQueryRemoveObject(id, pathReverseColl, out ec);
            Errc.ThrowError(ec);
            return res;
        }

        /// <summary>
        /// parentType and parentId sit between the object id and the path collection, matching the
        /// delegate's parameter order. Swapping them at the call site would not be caught here.
        /// </summary>
        public bool OnQueryChangeParentObject(Guid id, String parentType, Guid parentId, Arg<CmReversePathCollectionMarshal> pathReverseColl, out Errc ec) {
            return _onQueryChangeParentObjectDelegate(_interop.instance, id, parentType, parentId, pathReverseColl.marshalObject, out ec);
        }

        public bool OnQueryChangeParentObject(Guid id, String parentType, Guid parentId, Arg<CmReversePathCollectionMarshal> pathReverseColl) {
            Errc ec;
            var res = OnQueryChangeParentObject(id, parentType, parentId, pathReverseColl, out ec);
            Errc.ThrowError(ec);
            return res;
        }

        /// <summary>
        /// This entry takes an ImportObjectsCollectionMarshal, unwrapped through marshalObject, and
        /// returns no value.
        /// </summary>
        public void OnQueryImportChildren(Guid id, Arg<ImportObjectsCollectionMarshal> pathReverseColl, out Errc ec) {
            _onQueryImportChildrenDelegate(_interop.instance, id, pathReverseColl.marshalObject, out ec);
        }

        public void OnQueryImportChildren(Guid id, Arg<ImportObjectsCollectionMarshal> pathReverseColl) {
            Errc ec;
            OnQueryImportChildren(id, pathReverseColl, out ec);
            Errc.ThrowError(ec);
        }

        /// <summary>
        /// OnPreParentChanged and OnParentChanged take the same arguments and no path collection.
        /// This wrapper imposes no order between them; any sequencing is left to the caller.
        /// </summary>
        public void OnPreParentChanged(Guid id, String parentType, Guid parentId, out Errc ec) {
            _onPreParentChangedDelegate(_interop.instance, id, parentType, parentId, out ec);
        }

        public void OnPreParentChanged(Guid id, String parentType, Guid parentId) {
            Errc ec;
            OnPreParentChanged(id, parentType, parentId, out ec);
            Errc.ThrowError(ec);
        }

        /// <summary>
        /// Identical forwarding to OnPreParentChanged, but through the separate OnParentChanged
        /// table entry.
        /// </summary>
        public void OnParentChanged(Guid id, String parentType, Guid parentId, out Errc ec) {
            _onParentChangedDelegate(_interop.instance, id, parentType, parentId, out ec);
        }

        public void OnParentChanged(Guid id, String parentType, Guid parentId) {
            Errc ec;
            OnParentChanged(id, parentType, parentId, out ec);
            Errc.ThrowError(ec);
        }

        /// <summary>
        /// feature is passed as a SupportedFeatures value, next to the object id and path
        /// collection. The bool answer comes from the native side.
        /// </summary>
        public bool IsSupportFeature(Guid id, SupportedFeatures feature, Arg<CmReversePathCollectionMarshal> pathReverseColl, out Errc ec) {
            return _isSupportFeatureDelegate(_interop.instance, id, feature, pathReverseColl.marshalObject, out ec);
        }

        public bool IsSupportFeature(Guid id, SupportedFeatures feature, Arg<CmReversePathCollectionMarshal> pathReverseColl) {
            Errc ec;
            var res = IsSupportFeature(id, feature, pathReverseColl, out ec);
            Errc.ThrowError(ec);
            return res;
        }

        public void GetDefaultNewObjectParams(String parentType, Guid parentId, Arg<ParamsMarshal> @params, String name, out Errc ec) {
            _getDefaultNewObjectParamsDelegate(_interop.instance, parentType, parentId, @params.marshalObject, name, out ec);
        }

        public void GetDefaultNewObjectParams(String parentType, Guid parentId, Arg<ParamsMarshal> @params, String name) {
            Errc ec;
            GetDefaultNewObjectParams(parentType, parentId, @params, name, out ec);
            Errc.ThrowError(ec);
        }

        /// <summary>
        /// command is a plain int forwarded unchanged; this wrapper gives it no meaning and does no
        /// range check.
        /// </summary>
        public void OnCommand(Guid id, int command, out Errc ec) {
            _onCommandDelegate(_interop.instance, id, command, out ec);
        }

        public void OnCommand(Guid id, int command) {
            Errc ec;
            OnCommand(id, command, out ec);
            Errc.ThrowError(ec);
        }

        /// <summary>
        /// Returns a StringCollectionMarshal produced by the native call, with the error left in
        /// ec.
        /// </summary>
        public StringCollectionMarshal GetAdditionalIcons(Guid id, Arg<CmReversePathCollectionMarshal> pathReverseColl, out Errc ec) {
            return _getAdditionalIconsDelegate(_interop.instance, id, pathReverseColl.marshalObject, out ec);
        }

        public StringCollectionMarshal GetAdditionalIcons(Guid id, Arg<CmReversePathCollectionMarshal> pathReverseColl) {
            Errc ec;
            var res = GetAdditionalIcons(id, pathReverseColl, out ec);
            Errc.ThrowError(ec);
            return res;
        }

        /// <summary>
        /// Same arguments as GetAdditionalIcons, but the result is a single StringMarshal.
        /// </summary>
        public StringMarshal GetAdditionalName(Guid id, Arg<CmReversePathCollectionMarshal> pathReverseColl, out Errc ec) {
            return _getAdditionalNameDelegate(_interop.instance, id, pathReverseColl.marshalObject, out ec);
        }

        public StringMarshal GetAdditionalName(Guid id, Arg<CmReversePathCollectionMarshal> pathReverseColl) {
            Errc ec;
            var res = GetAdditionalName(id, pathReverseColl, out ec);
            Errc.ThrowError(ec);
            return res;
        }

        /// <summary>
        /// Only the object id is passed, with no path collection, unlike GetAdditionalName and
        /// GetAdditionalIcons.
        /// </summary>
        public StringMarshal OverrideMainIcon(Guid id, out Errc ec) {
            return _overrideMainIconDelegate(_interop.instance, id, out ec);
        }

        public StringMarshal OverrideMainIcon(Guid id) {
            Errc ec;
            var res = OverrideMainIcon(id, out ec);
            Errc.ThrowError(ec);
            return res;
        }

        /// <summary>
        /// Returns the CmVisualActionsCollectionMarshal built by the native entry for this id and
        /// path collection.
        /// </summary>
        public CmVisualActionsCollectionMarshal GetAdditionalContextMenu(Guid id, Arg<CmReversePathCollectionMarshal> pathReverseColl, out Errc ec) {
            return _getAdditionalContextMenuDelegate(_interop.instance, id, pathReverseColl.marshalObject, out ec);
        }

        public CmVisualActionsCollectionMarshal GetAdditionalContextMenu(Guid id, Arg<CmReversePathCollectionMarshal> pathReverseColl) {
            Errc ec;
            var res = GetAdditionalContextMenu(id, pathReverseColl, out ec);
            Errc.ThrowError(ec);
            return res;
        }

        /// <summary>
        /// Takes the object id alone, like OverrideMainIcon, and returns the native StringMarshal.
        /// </summary>
        public StringMarshal GetSortName(Guid id, out Errc ec) {
            return _getSortNameDelegate(_interop.instance, id, out ec);
        }

        /// <summary>
        /// The last pair follows the same rule as the rest: the throwing form returns res only
        /// after Errc.ThrowError(ec) has returned.
        /// </summary>
        public StringMarshal GetSortName(Guid id) {
            Errc ec;
            var res = GetSortName(id, out ec);
            Errc.ThrowError(ec);
            return res;
        }
    }
}

/*
 * Wraps a native plugin object that is reached through a table of function pointers, so that
 * managed code can call it as an ICmwPlugin. The constructor reads the table that BaseMarshal's
 * _interop.VTable points at, turns the 21 slot pointers into typed delegates and keeps them in
 * fields, so later calls never read the table again. Each operation comes as a pair of overloads.
 * The overload with out Errc invokes the cached delegate with _interop.instance as the first
 * argument and returns the native result unchanged. The overload without it calls the first one
 * and then passes ec to Errc.ThrowError before it returns anything. Arg wrappers are reduced to
 * their marshalObject at the point of the call.
 */
using System;
using Drasazo;
using System.Runtime.InteropServices;
using Components.Interop;

namespace Components
{
    /// <summary>
    /// Implements ICmwPlugin over an unmanaged object. BaseMasrhal supplies _interop: its VTable is
    /// read once in the constructor, and its instance is sent as the first argument of every native
    /// call below.
    /// </summary>
    public class CmwPluginMarshal
            : BaseMarshal
            , ICmwPlugin
    {
        /// <summary>
        /// There is one cached delegate per table slot. All of them are assigned only in the
        /// constructor, so by the time any wrapper method runs, its delegate is already set.
        /// </summary>
        private CmwPluginMethodsTable.GetTypeIDelegate _getTypeDelegate;
        private CmwPluginMethodsTable.OnInitPluginDelegate _onInitPluginDelegate;
        private CmwPluginMethodsTable.OnPluginMessageDelegate _onPluginMessageDelegate;
        private CmwPluginMethodsTable.OnInitVisualDelegate _onInitVisualDelegate;
        private CmwPluginMethodsTable.OnInitParamsVisualDelegate _onInitParamsVisualDelegate;
        private CmwPluginMethodsTable.OnObjectCreatedDelegate _onObjectCreatedDelegate;
        private CmwPluginMethodsTable.OnQueryCreateChildDelegate _onQueryCreateChildDelegate;
        private CmwPluginMethodsTable.OnQueryDeleteObjectDelegate _onQueryDeleteObjectDelegate;
        private CmwPluginMethodsTable.OnQueryRemoveObjectDelegate _onQueryRemoveObjectDelegate;
        private CmwPluginMethodsTable.OnQueryChangeParentObjectDelegate _onQueryChangeParentObjectDelegate;
        private CmwPluginMethodsTable.OnQueryImportChildrenDelegate _onQueryImportChildrenDelegate;
        private CmwPluginMethodsTable.OnPreParentChangedDelegate _onPreParentChangedDelegate;
        private CmwPluginMethodsTable.OnParentChangedDelegate _onParentChangedDelegate;
        /// <summary>
        /// Backs IsSupportFeature, the only operation here that takes a SupportedFeatures value.
        /// </summary>
        private CmwPluginMethodsTable.IsSupportFeatureDelegate _isSupportFeatureDelegate;
        private CmwPluginMethodsTable.GetDefaultNewObjectParamsDelegate _getDefaultNewObjectParamsDelegate;
        /// <summary>
        /// Backs OnCommand, whose command is a plain int that goes to native code without any
        /// conversion.
        /// </summary>
        private CmwPluginMethodsTable.OnCommandDelegate _onCommandDelegate;
        private CmwPluginMethodsTable.GetAdditionalIconsDelegate _getAdditionalIconsDelegate;
        private CmwPluginMethodsTable.GetAdditionalNameDelegate _getAdditionalNameDelegate;
        private CmwPluginMethodsTable.OverrideMainIconDelegate _overrideMainIconDelegate;
        private CmwPluginMethodsTable.GetAdditionalContextMenuDelegate _getAdditionalContextMenuDelegate;
        private CmwPluginMethodsTable.GetSortNameDelegate _getSortNameDelegate;

        /// <summary>
        /// interopPtr and addRef go straight to BaseMarshal. Because the base constructor runs
        /// before this body, _interop is already set when the table is read below. The pointer must
        /// lead to a valid table, since the body reads it without any check of its own.
        /// </summary>
        public CmwPluginMarshal(
		IntPtr interopPtr,
		bool addRef = false)
                : base(
                        interopPtr,
                        addRef)
        {
            // Populate the delegates
            var vtbl =
                    Marshal.PtrToStructure<CmwPluginVTable>(
                            _interop.VTable);
            // PtrToStructure copies the native table into a managed CmwPluginVTable. Each
            // assignment then wraps one slot's function pointer in a delegate type from
            // CmwPluginMethodsTable, and that generic type argument fixes the signature and
            // argument conversion used by every later call through the field.
            _getTypeDelegate = Marshal
                .GetDelegateForFunctionPointer<CmwPluginMethodsTable.GetTypeIDelegate>(
                        vtbl.GetTypeI);
            // Each delegate is picked by field name from the copied struct, not by position, so
            // these assignments do not depend on one another and their order is free.
            _onInitPluginDelegate = Marshal
                .GetDelegateForFunctionPointer<CmwPluginMethodsTable.OnInitPluginDelegate>(
                        vtbl.OnInitPlugin);
            _onPluginMessageDelegate = Marshal
                .GetDelegateForFunctionPointer<CmwPluginMethodsTable.OnPluginMessageDelegate>(
                        vtbl.OnPluginMessage);
            _onInitVisualDelegate = Marshal
                .GetDelegateForFunctionPointer<CmwPluginMethodsTable.OnInitVisualDelegate>(
                        vtbl.OnInitVisual);
            _onInitParamsVisualDelegate = Marshal
                .GetDelegateForFunctionPointer<CmwPluginMethodsTable.OnInitParamsVisualDelegate>(
                        vtbl.OnInitParamsVisual);
            _onObjectCreatedDelegate = Marshal
                .GetDelegateForFunctionPointer<CmwPluginMethodsTable.OnObjectCreatedDelegate>(
                        vtbl.OnObjectCreated);
            _onQueryCreateChildDelegate = Marshal
                .GetDelegateForFunctionPointer<CmwPluginMethodsTable.OnQueryCreateChildDelegate>(
                        vtbl.OnQueryCreateChild);
            _onQueryDeleteObjectDelegate = Marshal
                .GetDelegateForFunctionPointer<CmwPluginMethodsTable.OnQueryDeleteObjectDelegate>(
                        vtbl.OnQueryDeleteObject);
            _onQueryRemoveObjectDelegate = Marshal
                .GetDelegateForFunctionPointer<CmwPluginMethodsTable.OnQueryRemoveObjectDelegate>(
                        vtbl.OnQueryRemoveObject);
            _onQueryChangeParentObjectDelegate = Marshal
                .GetDelegateForFunctionPointer<CmwPluginMethodsTable.OnQueryChangeParentObjectDelegate>(
                        vtbl.OnQueryChangeParentObject);
            _onQueryImportChildrenDelegate = Marshal
                .GetDelegateForFunctionPointer<CmwPluginMethodsTable.OnQueryImportChildrenDelegate>(
                        vtbl.OnQueryImportChildren);
            _onPreParentChangedDelegate = Marshal
                .GetDelegateForFunctionPointer<CmwPluginMethodsTable.OnPreParentChangedDelegate>(
                        vtbl.OnPreParentChanged);
            _onParentChangedDelegate = Marshal
                .GetDelegateForFunctionPointer<CmwPluginMethodsTable.OnParentChangedDelegate>(
                        vtbl.OnParentChanged);
            _isSupportFeatureDelegate = Marshal
                .GetDelegateForFunctionPointer<CmwPluginMethodsTable.IsSupportFeatureDelegate>(
                        vtbl.IsSupportFeature);
            _getDefaultNewObjectParamsDelegate = Marshal
                .GetDelegateForFunctionPointer<CmwPluginMethodsTable.GetDefaultNewObjectParamsDelegate>(
                        vtbl.GetDefaultNewObjectParams);
            _onCommandDelegate = Marshal
                .GetDelegateForFunctionPointer<CmwPluginMethodsTable.OnCommandDelegate>(
                        vtbl.OnCommand);
            _getAdditionalIconsDelegate = Marshal
                .GetDelegateForFunctionPointer<CmwPluginMethodsTable.GetAdditionalIconsDelegate>(
                        vtbl.GetAdditionalIcons);
            _getAdditionalNameDelegate = Marshal
                .GetDelegateForFunctionPointer<CmwPluginMethodsTable.GetAdditionalNameDelegate>(
                        vtbl.GetAdditionalName);
            _overrideMainIconDelegate = Marshal
                .GetDelegateForFunctionPointer<CmwPluginMethodsTable.OverrideMainIconDelegate>(
                        vtbl.OverrideMainIcon);
            _getAdditionalContextMenuDelegate = Marshal
                .GetDelegateForFunctionPointer<CmwPluginMethodsTable.GetAdditionalContextMenuDelegate>(
                        vtbl.GetAdditionalContextMenu);
            // This is the last of the 21 slots; from here on every wrapper method below has the
            // delegate it invokes.
            _getSortNameDelegate = Marshal
                .GetDelegateForFunctionPointer<CmwPluginMethodsTable.GetSortNameDelegate>(
                        vtbl.GetSortName);
        }

        /// <summary>
        /// Reads the plugin's type through the GetTypeI slot. The StringMarshal comes straight from
        /// the delegate, and ec is left for the caller to inspect.
        /// </summary>
        public StringMarshal GetTypeI(out Errc ec)
        => _getTypeDelegate.Invoke(
                _interop.instance,
                out ec);

        /// <summary>
        /// The value is taken into rv first, then Errc.ThrowError receives ec, so rv reaches the
        /// caller only if ThrowError returns normally.
        /// </summary>
        public StringMarshal GetTypeI()
        {
            Errc ec;
            var rv = GetTypeI(out ec);
            Errc.ThrowError(ec);
            return rv;
        }

        /// <summary>
        /// Passes cm and systemCore as their marshalObject values and currentUserId as a Guid, in
        /// that order after the instance.
        /// </summary>
        public void OnInitPlugin(
                Arg<ConfigManagerMarshal> cm,
                Arg<CoreMarshal> systemCore,
                Guid currentUserId,
                out Errc ec)
        => _onInitPluginDelegate.Invoke(
                _interop.instance,
                cm.marshalObject,
                systemCore.marshalObject,
                currentUserId,
                out ec);
        /// <summary>
        /// There is no result to hold back, so ThrowError is the final step, after the native init
        /// call has already run.
        /// </summary>
        public void OnInitPlugin(
                Arg<ConfigManagerMarshal> cm,
                Arg<CoreMarshal> systemCore,
                Guid currentUserId)
        {
            Errc ec;
            OnInitPlugin(
                    cm,
                    systemCore,
                    currentUserId,
                    out ec);
            Errc.ThrowError(ec);
        }

        /// <summary>
        /// Delivers one message to the plugin; only msg.marshalObject crosses into native code, not
        /// the Arg wrapper itself.
        /// </summary>
        public void OnPluginMessage(
                Arg<MsgMarshal> msg,
                out Errc ec)
        => _onPluginMessageDelegate.Invoke(
                _interop.instance,
                msg.marshalObject,
                out ec);
        /// <summary>
        /// The message is sent first and ec is checked afterwards, so a reported error does not
        /// undo the delivery.
        /// </summary>
        public void OnPluginMessage(
                Arg<MsgMarshal> msg)
        {
            Errc ec;
            OnPluginMessage(
                    msg,
                    out ec);
            Errc.ThrowError(ec);
        }

        public CmwPluginVisualMarshal OnInitVisual(
                Guid id,
                VisualParams @params,
                Arg<CmReversePathCollectionMarshal> pathReverseColl,
                SpecPtr sp,
                out Errc ec)
        => _onInitVisualDelegate.Invoke(
                _interop.instance,
                id,
                @params,
                pathReverseColl.marshalObject,
                sp,
                out ec);
        /// <summary>
        /// The visual is held in rv until ThrowError has seen ec, so a caller that receives rv has
        /// also passed the error check.
        /// </summary>
        public CmwPluginVisualMarshal OnInitVisual(
                Guid id,
                VisualParams @params,
                Arg<CmReversePathCollectionMarshal> pathReverseColl,
                SpecPtr sp)
        {
            Errc ec;
            var rv = OnInitVisual(
                    id,
                    @params,
                    pathReverseColl,
                    sp,
                    out ec);
            Errc.ThrowError(ec);
            return rv;
        }

        /// <summary>
        /// Only sp is passed besides the instance; unlike OnInitVisual, there is no object id and
        /// no path collection.
        /// </summary>
        public CmwPluginVisualMarshal OnInitParamsVisual(
                SpecPtr sp,
                out Errc ec)
        => _onInitParamsVisualDelegate.Invoke(
                _interop.instance,
                sp,
                out ec);
        /// <summary>
        /// Follows the same order as the other value-returning forms: make the call, hand ec to
        /// ThrowError, then return.
        /// </summary>
        public CmwPluginVisualMarshal OnInitParamsVisual(
                SpecPtr sp)
        {
            Errc ec;
            var rv = OnInitParamsVisual(
                    sp,
                    out ec);
            Errc.ThrowError(ec);
            return rv;
        }

        /// <summary>
        /// Notifies the plugin of a created object. Both Arg parameters are reduced to their
        /// marshalObject before the call.
        /// </summary>
        public void OnObjectCreated(
                Arg<CoreObjectMarshal> @object,
                Arg<CmReversePathCollectionMarshal> pathReverseColl,
                out Errc ec)
        => _onObjectCreatedDelegate.Invoke(
                _interop.instance,
                @object.marshalObject,
                pathReverseColl.marshalObject,
                out ec);
        /// <summary>
        /// Nothing is returned, so ec is the only feedback. ThrowError receives it after the
        /// notification has already reached native code.
        /// </summary>
        public void OnObjectCreated(
                Arg<CoreObjectMarshal> @object,
                Arg<CmReversePathCollectionMarshal> pathReverseColl)
        {
            Errc ec;
            OnObjectCreated(
                    @object,
                    pathReverseColl,
                    out ec);
            Errc.ThrowError(ec);
        }

        /// <summary>
        /// Returns the plugin's bool answer on whether a child of newChildType may be created under
        /// id. newChildType is converted to a native string at the delegate call, according to how
        /// that delegate type declares the parameter.
        /// </summary>
        public bool OnQueryCreateChild(
                Guid id,
                [MarshalAs(UnmanagedType.LPStr)] string newChildType,
                Arg<CmReversePathCollectionMarshal> pathReverseColl,
                out Errc ec)
        => _onQueryCreateChildDelegate.Invoke(
                _interop.instance,
                id,
                newChildType,
                pathReverseColl.marshalObject,
                out ec);
        /// <summary>
        /// A false result reaches the caller only on the path where ThrowError has returned, so it
        /// is the plugin's answer and not a leftover value from an error.
        /// </summary>
        public bool OnQueryCreateChild(
                Guid id,
                [MarshalAs(UnmanagedType.LPStr)] string newChildType,
                Arg<CmReversePathCollectionMarshal> pathReverseColl)
        {
            Errc ec;
            var rv = OnQueryCreateChild(
                    id,
                    newChildType,
                    pathReverseColl,
                    out ec);
            Errc.ThrowError(ec);
            return rv;
        }

        /// <summary>
        /// Returns a QueryUserDelete value taken as is from the delegate, where the similar
        /// OnQueryRemoveObject returns a bool.
        /// </summary>
        public QueryUserDelete OnQueryDeleteObject(
                Guid id,
                Arg<CmReversePathCollectionMarshal> pathReverseColl,
                out Errc ec)
        => _onQueryDeleteObjectDelegate.Invoke(
                _interop.instance,
                id,
                pathReverseColl.marshalObject,
                out ec);
        /// <summary>
        /// Throwing form of OnQueryDeleteObject; the QueryUserDelete value is returned only after
        /// ec has been passed to ThrowError.
        /// </summary>
        public QueryUserDelete OnQueryDeleteObject(
                Guid id,
                Arg<CmReversePathCollectionMarshal> pathReverseColl)
        {
            Errc ec;
            var rv = OnQueryDeleteObject(
                    id,
                    pathReverseColl,
                    out ec);
            Errc.ThrowError(ec);
            return rv;
        }

        /// <summary>
        /// Takes the same arguments as OnQueryDeleteObject, but the plugin's answer comes back as a
        /// bool.
        /// </summary>
        public bool OnQueryRemoveObject(
                Guid id,
                Arg<CmReversePathCollectionMarshal> pathReverseColl,
                out Errc ec)
        => _onQueryRemoveObjectDelegate.Invoke(
                _interop.instance,
                id,
                pathReverseColl.marshalObject,
                out ec);
        /// <summary>
        /// Throwing form of OnQueryRemoveObject, in the same order: call, check, return.
        /// </summary>
        public bool OnQueryRemoveObject(
                Guid id,
                Arg<CmReversePathCollectionMarshal> pathReverseColl)
        {
            Errc ec;
            var rv = OnQueryRemoveObject(
                    id,
                    pathReverseColl,
                    out ec);
            Errc.ThrowError(ec);
            return rv;
        }

        /// <summary>
        /// Carries the proposed parent's type string and its Guid, plus the path collection. After
        /// the instance, the argument order is id, parentType, parentId, then the collection's
        /// marshalObject.
        /// </summary>
        public bool OnQueryChangeParentObject(
                Guid id,
                [MarshalAs(UnmanagedType.LPStr)] string parentType,
                Guid parentId,
                Arg<CmReversePathCollectionMarshal> pathReverseColl,
                out Errc ec)
        => _onQueryChangeParentObjectDelegate.Invoke(
                _interop.instance,
                id,
                parentType,
                parentId,
                pathReverseColl.marshalObject,
                out ec);
        /// <summary>
        /// Keeps the four arguments in the same order as the out form and returns the bool only
        /// after ThrowError has seen ec.
        /// </summary>
        public bool OnQueryChangeParentObject(
                Guid id,
                [MarshalAs(UnmanagedType.LPStr)] string parentType,
                Guid parentId,
                Arg<CmReversePathCollectionMarshal> pathReverseColl)
        {
            Errc ec;
            var rv = OnQueryChangeParentObject(
                    id,
                    parentType,
                    parentId,
                    pathReverseColl,
                    out ec);
            Errc.ThrowError(ec);
            return rv;
        }

        /// <summary>
        /// The second parameter is named pathReverseColl but has the type
        /// ImportObjectsCollectionMarshal. Only its marshalObject is passed, and apart from ec
        /// nothing comes back.
        /// </summary>
        public void OnQueryImportChildren(
                Guid id,
                Arg<ImportObjectsCollectionMarshal> pathReverseColl,
                out Errc ec)
        => _onQueryImportChildrenDelegate.Invoke(
                _interop.instance,
                id,
                pathReverseColl.marshalObject,
                out ec);
        /// <summary>
        /// Void throwing form, with ThrowError as the last step after the import query has run.
        /// </summary>
        public void OnQueryImportChildren(
                Guid id,
                Arg<ImportObjectsCollectionMarshal> pathReverseColl)
        {
            Errc ec;
            OnQueryImportChildren(
                    id,
                    pathReverseColl,
                    out ec);
            Errc.ThrowError(ec);
        }

        /// <summary>
        /// Takes the same id, parentType and parentId as OnParentChanged but uses its own table
        /// slot. This class does not order the two calls, so the caller decides which comes first.
        /// </summary>
        public void OnPreParentChanged(
                Guid id,
                [MarshalAs(UnmanagedType.LPStr)] string parentType,
                Guid parentId,
                out Errc ec)
        => _onPreParentChangedDelegate.Invoke(
                _interop.instance,
                id,
                parentType,
                parentId,
                out ec);
        /// <summary>
        /// Throwing form of OnPreParentChanged; ec is checked after the native notification has
        /// run.
        /// </summary>
        public void OnPreParentChanged(
                Guid id,
                [MarshalAs(UnmanagedType.LPStr)] string parentType,
                Guid parentId)
        {
            Errc ec;
            OnPreParentChanged(
                    id,
                    parentType,
                    parentId,
                    out ec);
            Errc.ThrowError(ec);
        }

        /// <summary>
        /// Uses a separate slot from OnPreParentChanged with the same arguments, and unlike
        /// OnQueryChangeParentObject it passes no path collection.
        /// </summary>
        public void OnParentChanged(
                Guid id,
                [MarshalAs(UnmanagedType.LPStr)] string parentType,
                Guid parentId,
                out Errc ec)
        => _onParentChangedDelegate.Invoke(
                _interop.instance,
                id,
                parentType,
                parentId,
                out ec);
        /// <summary>
        /// Throwing form of OnParentChanged, in the same order as OnPreParentChanged above.
        /// </summary>
        public void OnParentChanged(
                Guid id,
                [MarshalAs(UnmanagedType.LPStr)] string parentType,
                Guid parentId)
        {
            Errc ec;
            OnParentChanged(
                    id,
                    parentType,
                    parentId,
                    out ec);
            Errc.ThrowError(ec);
        }

        /// <summary>
        /// The SupportedFeatures value goes through unchanged and the bool comes from the plugin.
        /// This class caches nothing, so every query is a new native call.
        /// </summary>
        public bool IsSupportFeature(
                Guid id,
                SupportedFeatures feature,
                Arg<CmReversePathCollectionMarshal> pathReverseColl,
                out Errc ec)
        => _isSupportFeatureDelegate.Invoke(
                _interop.instance,
                id,
                feature,
                pathReverseColl.marshalObject,
                out ec);
        /// <summary>
        /// The answer is returned only once ThrowError has accepted ec.
        /// </summary>
        public bool IsSupportFeature(
                Guid id,
                SupportedFeatures feature,
                Arg<CmReversePathCollectionMarshal> pathReverseColl)
        {
            Errc ec;
            var rv = IsSupportFeature(
                    id,
                    feature,
                    pathReverseColl,
                    out ec);
            Errc.ThrowError(ec);
            return rv;
        }

        public void GetDefaultNewObjectParams(
                [MarshalAs(UnmanagedType.LPStr)] string parentType,
                Guid parentId,
                Arg<ParamsMarshal> @params,
                [MarshalAs(UnmanagedType.LPStr)] string name,
                out Errc ec)
        => _getDefaultNewObjectParamsDelegate.Invoke(
                _interop.instance,
                parentType,
                parentId,
                @params.marshalObject,
                name,
                out ec);
        /// <summary>
        /// Forwards all four arguments in the same order, then hands ec to ThrowError.
        /// </summary>
        public void GetDefaultNewObjectParams(
                [MarshalAs(UnmanagedType.LPStr)] string parentType,
                Guid parentId,
                Arg<ParamsMarshal> @params,
                [MarshalAs(UnmanagedType.LPStr)] string name)
        {
            Errc ec;
            GetDefaultNewObjectParams(
                    parentType,
                    parentId,
                    @params,
                    name,
                    out ec);
            Errc.ThrowError(ec);
        }

        /// <summary>
        /// Passes the object id and the int command straight to the plugin; no range check is made
        /// on command here.
        /// </summary>
        public void OnCommand(
                Guid id,
                int command,
                out Errc ec)
        => _onCommandDelegate.Invoke(
                _interop.instance,
                id,
                command,
                out ec);
        /// <summary>
        /// Throwing form of OnCommand; the command has already run by the time ec is checked.
        /// </summary>
        public void OnCommand(
                Guid id,
                int command)
        {
            Errc ec;
            OnCommand(
                    id,
                    command,
                    out ec);
            Errc.ThrowError(ec);
        }

        /// <summary>
        /// Returns the StringCollectionMarshal produced by the delegate for object id; this class
        /// neither stores nor copies it.
        /// </summary>
        public StringCollectionMarshal GetAdditionalIcons(
                Guid id,
                Arg<CmReversePathCollectionMarshal> pathReverseColl,
                out Errc ec)
        => _getAdditionalIconsDelegate.Invoke(
                _interop.instance,
                id,
                pathReverseColl.marshalObject,
                out ec);
        /// <summary>
        /// The collection is held in rv until ThrowError has seen ec.
        /// </summary>
        public StringCollectionMarshal GetAdditionalIcons(
                Guid id,
                Arg<CmReversePathCollectionMarshal> pathReverseColl)
        {
            Errc ec;
            var rv = GetAdditionalIcons(
                    id,
                    pathReverseColl,
                    out ec);
            Errc.ThrowError(ec);
            return rv;
        }

        /// <summary>
        /// Takes the same arguments as GetAdditionalIcons but returns a single StringMarshal from
        /// its own slot.
        /// </summary>
        public StringMarshal GetAdditionalName(
                Guid id,
                Arg<CmReversePathCollectionMarshal> pathReverseColl,
                out Errc ec)
        => _getAdditionalNameDelegate.Invoke(
                _interop.instance,
                id,
                pathReverseColl.marshalObject,
                out ec);
        /// <summary>
        /// Throwing form of GetAdditionalName, in the same call, check and return order.
        /// </summary>
        public StringMarshal GetAdditionalName(
                Guid id,
                Arg<CmReversePathCollectionMarshal> pathReverseColl)
        {
            Errc ec;
            var rv = GetAdditionalName(
                    id,
                    pathReverseColl,
                    out ec);
            Errc.ThrowError(ec);
            return rv;
        }

        /// <summary>
        /// Only id is passed here, with no path collection, unlike GetAdditionalName.
        /// </summary>
        public StringMarshal OverrideMainIcon(
                Guid id,
                out Errc ec)
        => _overrideMainIconDelegate.Invoke(
                _interop.instance,
                id,
                out ec);
        /// <summary>
        /// Throwing form of OverrideMainIcon; the StringMarshal is returned only after the error
        /// check.
        /// </summary>
        public StringMarshal OverrideMainIcon(
                Guid id)
        {
            Errc ec;
            var rv = OverrideMainIcon(
                    id,
                    out ec);
            Errc.ThrowError(ec);
            return rv;
        }

        /// <summary>
        /// Returns the plugin's CmVisualActionsCollectionMarshal for id as is, after reducing
        /// pathReverseColl to its marshalObject.
        /// </summary>
        public CmVisualActionsCollectionMarshal GetAdditionalContextMenu(
                Guid id,
                Arg<CmReversePathCollectionMarshal> pathReverseColl,
                out Errc ec)
        => _getAdditionalContextMenuDelegate.Invoke(
                _interop.instance,
                id,
                pathReverseColl.marshalObject,
                out ec);
        /// <summary>
        /// The returned menu collection reaches the caller only once ThrowError has returned.
        /// </summary>
        public CmVisualActionsCollectionMarshal GetAdditionalContextMenu(
                Guid id,
                Arg<CmReversePathCollectionMarshal> pathReverseColl)
        {
            Errc ec;
            var rv = GetAdditionalContextMenu(
                    id,
                    pathReverseColl,
                    out ec);
            Errc.ThrowError(ec);
            return rv;
        }


        /// <summary>
        /// Reads a sort name for id through the last table slot, passing only the instance and id.
        /// </summary>
        public StringMarshal GetSortName(
                Guid id,
                out Errc ec)
        => _getSortNameDelegate.Invoke(
                _interop.instance,
                id,
                out ec);
        /// <summary>
        /// Throwing form of GetSortName; as with the other value-returning pairs, rv is returned
        /// after ThrowError has seen ec.
        /// </summary>
        public StringMarshal GetSortName(
                Guid id)
        {
            Errc ec;
            var rv = GetSortName(
                    id,
                    out ec);
            Errc.ThrowError(ec);
            return rv;
        }
    }
}

/*
 * Wraps a native core object, reached through a table of function pointers, in managed methods
 * that implement ICore. The constructor copies that table from the address in the inherited
 * _interop.VTable and turns every slot into a typed delegate kept in a private field. These fields
 * are the only state the class adds, and no method reassigns them. Each operation comes as a pair:
 * an overload ending in out Errc forwards _interop.instance and its arguments to one delegate and
 * returns both the native result and the error code, and an overload without it calls that one and
 * then passes the code to Errc.ThrowError. Results come back as marshal wrapper types such as
 * StringMarshal or ObjectCollectionMarshal, and arguments wrapped in Arg<T> are sent as their
 * marshalObject.
 */
using System;
using System.Runtime.InteropServices;
using Drasazo.Interop;

namespace Drasazo;

/// <summary>
/// Adds nothing to BaseMarshal except the cached delegates. The constructor body reads _interop, so
/// it relies on the base constructor, which C# runs first, to have set _interop up before any slot
/// is resolved.
/// </summary>
public class CoreMarshal : BaseMarshal, ICore
{
    /// <summary>
    /// Each field below holds the delegate for exactly one slot of the native table. Each is
    /// assigned once in the constructor, in the same order as declared, and is only invoked
    /// afterwards. The delegate type fixes the native signature, so a field, its CoreMethodsTable
    /// declaration and its CoreVTable slot have to change together. Keeping the delegates in fields
    /// means each native wrapper is built once per instance rather than once per call.
    /// </summary>
    private CoreMethodsTable.GetRevisionDelegate _getRevisionDelegate;
    private CoreMethodsTable.SetRootLinkDelegate _setRootLinkDelegate;
    private CoreMethodsTable.GetRootLinksDelegate _getRootLinksDelegate;
    private CoreMethodsTable.CreateSystemObjectDelegate _createSystemObjectDelegate;
    private CoreMethodsTable.GetObjectDelegate _getObjectDelegate;
    private CoreMethodsTable.GetObjectsByTypeDelegate _getObjectsByTypeDelegate;
    private CoreMethodsTable.GetObjectsByPrototypeDelegate _getObjectsByPrototypeDelegate;
    private CoreMethodsTable.GetTypesDelegate _getTypesDelegate;
    private CoreMethodsTable.GetTypesByPrototypeDelegate _getTypesByPrototypeDelegate;
    private CoreMethodsTable.GetPrototypesDelegate _getPrototypesDelegate;
    private CoreMethodsTable.SetLinkDelegate _setLinkDelegate;
    private CoreMethodsTable.GetLinksByTypeDelegate _getLinksByTypeDelegate;
    private CoreMethodsTable.GetPossibleLinksDelegate _getPossibleLinksDelegate;
    private CoreMethodsTable.GetPossibleChildTypesDelegate _getPossibleChildTypesDelegate;
    private CoreMethodsTable.GetPossibleParentTypesDelegate _getPossibleParentTypesDelegate;
    private CoreMethodsTable.DeleteObjectDelegate _deleteObjectDelegate;
    private CoreMethodsTable.GetLocalCompNameDelegate _getLocalCompNameDelegate;
    private CoreMethodsTable.GetLocalCompIdDelegate _getLocalCompIdDelegate;
    private CoreMethodsTable.GetSystemSchemeDelegate _getSystemSchemeDelegate;
    /// <summary>
    /// CreateMsg yields the MsgMarshal that both SendMsg and DispatchMsg accept through
    /// Arg&lt;MsgMarshal&gt;. The three are separate slots, and sending and dispatching go to
    /// different native entries.
    /// </summary>
    private CoreMethodsTable.CreateMsgDelegate _createMsgDelegate;
    private CoreMethodsTable.SendMsgDelegate _sendMsgDelegate;
    private CoreMethodsTable.SubscribeDelegate _subscribeDelegate;
    private CoreMethodsTable.UnsubscribeDelegate _unsubscribeDelegate;
    private CoreMethodsTable.GetImageByTypeDelegate _getImageByTypeDelegate;
    private CoreMethodsTable.GetModuleByTypeDelegate _getModuleByTypeDelegate;
    private CoreMethodsTable.GetPrototypesByTypeDelegate _getPrototypesByTypeDelegate;
    private CoreMethodsTable.GetNameByTypeDelegate _getNameByTypeDelegate;
    private CoreMethodsTable.GetDescriptionByTypeDelegate _getDescriptionByTypeDelegate;
    private CoreMethodsTable.GetMaxCountByTypeDelegate _getMaxCountByTypeDelegate;
    private CoreMethodsTable.GetMaxChildCountByTypeDelegate _getMaxChildCountByTypeDelegate;
    private CoreMethodsTable.GetObjectsByCompIdDelegate _getObjectsByCompIdDelegate;
    private CoreMethodsTable.IsDbConnectedDelegate _isDbConnectedDelegate;
    private CoreMethodsTable.GetMsgDescriptionDelegate _getMsgDescriptionDelegate;
    private CoreMethodsTable.GetLinkDataDelegate _getLinkDataDelegate;
    private CoreMethodsTable.DeleteLinkDelegate _deleteLinkDelegate;
    private CoreMethodsTable.FindObjectsByParamInt32Delegate _findObjectsByParamInt32Delegate;
    private CoreMethodsTable.FindObjectsByParamStringDelegate _findObjectsByParamStringDelegate;
    private CoreMethodsTable.FindObjectsByParamFloat64Delegate _findObjectsByParamFloat64Delegate;
    private CoreMethodsTable.GetRightsDelegate _getRightsDelegate;
    private CoreMethodsTable.AttachUserRightsDelegate _attachUserRightsDelegate;
    private CoreMethodsTable.CheckUserPasswordDelegate _checkUserPasswordDelegate;
    private CoreMethodsTable.DetachUserRightsDelegate _detachUserRightsDelegate;
    private CoreMethodsTable.ChangeUserRightsDelegate _changeUserRightsDelegate;
    private CoreMethodsTable.GetUserRightsIdDelegate _getUserRightsIdDelegate;
    private CoreMethodsTable.GetMsgParamStringDelegate _getMsgParamStringDelegate;
    private CoreMethodsTable.GetMsgParamInt32Delegate _getMsgParamInt32Delegate;
    private CoreMethodsTable.GetMsgParamFloat64Delegate _getMsgParamFloat64Delegate;
    private CoreMethodsTable.CheckChangeParentDelegate _checkChangeParentDelegate;
    private CoreMethodsTable.GetLinkingDelegate _getLinkingDelegate;
    private CoreMethodsTable.GetCurrentCountDelegate _getCurrentCountDelegate;
    private CoreMethodsTable.SetEventStatusDelegate _setEventStatusDelegate;
    private CoreMethodsTable.SubscribeByActionDelegate _subscribeByActionDelegate;
    private CoreMethodsTable.UnsubscribeByActionDelegate _unsubscribeByActionDelegate;
    /// <summary>
    /// These six fields serve the Unsafe-named methods, which pass SQL text, and optionally a
    /// SqlParamsMarshal, to the delegate unchanged. UnsafeSqlGetNameDbms further down belongs to
    /// the same family but is declared apart from this block.
    /// </summary>
    private CoreMethodsTable.UnsafeExecSqlDelegate _unsafeExecSqlDelegate;
    private CoreMethodsTable.UnsafeSqlQueryDelegate _unsafeSqlQueryDelegate;
    private CoreMethodsTable.UnsafeSqlCreateParamsDelegate _unsafeSqlCreateParamsDelegate;
    private CoreMethodsTable.UnsafeExecSqlParamsDelegate _unsafeExecSqlParamsDelegate;
    private CoreMethodsTable.UnsafeSqlQueryParamsDelegate _unsafeSqlQueryParamsDelegate;
    private CoreMethodsTable.UnsafeSqlIsConnectedDelegate _unsafeSqlIsConnectedDelegate;
    private CoreMethodsTable.GetStateImageDelegate _getStateImageDelegate;
    private CoreMethodsTable.DeleteLinksByTypeDelegate _deleteLinksByTypeDelegate;
    private CoreMethodsTable.GetLinkingByObjectTypesDelegate _getLinkingByObjectTypesDelegate;
    private CoreMethodsTable.GetLinkedByObjectTypesDelegate _getLinkedByObjectTypesDelegate;
    private CoreMethodsTable.GetEventFromProtocolDelegate _getEventFromProtocolDelegate;
    private CoreMethodsTable.GetMessagesByTypeDelegate _getMessagesByTypeDelegate;
    private CoreMethodsTable.SetLinkDataDelegate _setLinkDataDelegate;
    private CoreMethodsTable.CheckAndChangePasswordUserDelegate _checkAndChangePasswordUserDelegate;
    private CoreMethodsTable.LoginDelegate _loginDelegate;
    private CoreMethodsTable.GetCurrentUserDelegate _getCurrentUserDelegate;
    private CoreMethodsTable.GetStateDescriptionDelegate _getStateDescriptionDelegate;
    private CoreMethodsTable.LogoutDelegate _logoutDelegate;
    private CoreMethodsTable.GetUsersByRightsDelegate _getUsersByRightsDelegate;
    private CoreMethodsTable.GetObjectStatesDelegate _getObjectStatesDelegate;
    private CoreMethodsTable.SetObjectStatesDelegate _setObjectStatesDelegate;
    private CoreMethodsTable.GetStatesGroupsDelegate _getStatesGroupsDelegate;
    /// <summary>
    /// CreateParams supplies the ParamsMarshal that AddContinuousValue and AdditionalTableSearch
    /// accept through Arg&lt;ParamsMarshal&gt;.
    /// </summary>
    private CoreMethodsTable.CreateParamsDelegate _createParamsDelegate;
    private CoreMethodsTable.GetLinksDataByPrototypeDelegate _getLinksDataByPrototypeDelegate;
    private CoreMethodsTable.GetSubsystemDelegate _getSubsystemDelegate;
    private CoreMethodsTable.GetLinksByLinkingObjectDelegate _getLinksByLinkingObjectDelegate;
    private CoreMethodsTable.GetLinksByLinkedObjectDelegate _getLinksByLinkedObjectDelegate;
    private CoreMethodsTable.GetMaxChildCountByObjectsTypesDelegate _getMaxChildCountByObjectsTypesDelegate;
    private CoreMethodsTable.CanCreateChildDelegate _canCreateChildDelegate;
    private CoreMethodsTable.GetAllChildrenCountDelegate _getAllChildrenCountDelegate;
    private CoreMethodsTable.GetAdditionalTableNamesDelegate _getAdditionalTableNamesDelegate;
    private CoreMethodsTable.GetRootTypesDelegate _getRootTypesDelegate;
    private CoreMethodsTable.GetPossibleLinkingTypesDelegate _getPossibleLinkingTypesDelegate;
    private CoreMethodsTable.GetLinkedObjectsByLinkingAndTypeDelegate _getLinkedObjectsByLinkingAndTypeDelegate;
    private CoreMethodsTable.GetLinkingObjectsByLinkedAndTypeDelegate _getLinkingObjectsByLinkedAndTypeDelegate;
    private CoreMethodsTable.GetLinkedObjectsByLinkingAndPrototypeDelegate _getLinkedObjectsByLinkingAndPrototypeDelegate;
    private CoreMethodsTable.GetLinkingObjectsByLinkedAndPrototypeDelegate _getLinkingObjectsByLinkedAndPrototypeDelegate;
    private CoreMethodsTable.GetLinksByLinkingObjectAndTypeDelegate _getLinksByLinkingObjectAndTypeDelegate;
    private CoreMethodsTable.GetLinksByLinkedObjectAndTypeDelegate _getLinksByLinkedObjectAndTypeDelegate;
    private CoreMethodsTable.GetLinksByLinkingObjectAndPrototypeDelegate _getLinksByLinkingObjectAndPrototypeDelegate;
    private CoreMethodsTable.GetLinksByLinkedObjectAndPrototypeDelegate _getLinksByLinkedObjectAndPrototypeDelegate;
    private CoreMethodsTable.GetSystemConfigParamBoolDelegate _getSystemConfigParamBoolDelegate;
    private CoreMethodsTable.GetSystemConfigParamInt32Delegate _getSystemConfigParamInt32Delegate;
    private CoreMethodsTable.GetSystemConfigParamStringDelegate _getSystemConfigParamStringDelegate;
    private CoreMethodsTable.GetAutoLoginUserDelegate _getAutoLoginUserDelegate;
    private CoreMethodsTable.SetAutoLoginUserDelegate _setAutoLoginUserDelegate;
    private CoreMethodsTable.ChangeCurrentUserDelegate _changeCurrentUserDelegate;
    private CoreMethodsTable.AddContinuousValueDelegate _addContinuousValueDelegate;
    private CoreMethodsTable.GetObjectCompIdDelegate _getObjectCompIdDelegate;
    private CoreMethodsTable.GetUsersByCompIdDelegate _getUsersByCompIdDelegate;
    private CoreMethodsTable.GetUsersDelegate _getUsersDelegate;
    private CoreMethodsTable.UnsafeSqlGetNameDbmsDelegate _unsafeSqlGetNameDbmsDelegate;
    private CoreMethodsTable.GetCompNameDelegate _getCompNameDelegate;
    private CoreMethodsTable.GetCompIpDelegate _getCompIpDelegate;
    private CoreMethodsTable.GetMetaByTypeDelegate _getMetaByTypeDelegate;
    private CoreMethodsTable.CreateGlobalObjectDelegate _createGlobalObjectDelegate;
    private CoreMethodsTable.AddObjReferenceDelegate _addObjReferenceDelegate;
    private CoreMethodsTable.DeleteObjReferenceDelegate _deleteObjReferenceDelegate;
    private CoreMethodsTable.GetReferencedObjectsDelegate _getReferencedObjectsDelegate;
    private CoreMethodsTable.GetReferrerObjectsDelegate _getReferrerObjectsDelegate;
    private CoreMethodsTable.GetPossibleReferenceTypesDelegate _getPossibleReferenceTypesDelegate;
    private CoreMethodsTable.GetPossibleReferrerTypesDelegate _getPossibleReferrerTypesDelegate;
    private CoreMethodsTable.GetReferenceDataDelegate _getReferenceDataDelegate;
    private CoreMethodsTable.SetReferenceDataDelegate _setReferenceDataDelegate;
    private CoreMethodsTable.GetStatePriorityDelegate _getStatePriorityDelegate;
    private CoreMethodsTable.GetGlobalObjectsDelegate _getGlobalObjectsDelegate;
    private CoreMethodsTable.GetGlobalTypesDelegate _getGlobalTypesDelegate;
    private CoreMethodsTable.GetComputerIdsDelegate _getComputerIdsDelegate;
    /// <summary>
    /// The link chain slots run from here to _getLinkChainsByTypeAndObjDelegate. One creates a
    /// chain from a chain type, one deletes by chain id, and four look chains up by id, type,
    /// object, or type and object together.
    /// </summary>
    private CoreMethodsTable.CreateLinkChainDelegate _createLinkChainDelegate;
    private CoreMethodsTable.DeleteLinkChainDelegate _deleteLinkChainDelegate;
    private CoreMethodsTable.GetLinkChainByIdDelegate _getLinkChainByIdDelegate;
    private CoreMethodsTable.GetLinkChainsByTypeDelegate _getLinkChainsByTypeDelegate;
    private CoreMethodsTable.GetLinkChainsByObjDelegate _getLinkChainsByObjDelegate;
    private CoreMethodsTable.GetLinkChainsByTypeAndObjDelegate _getLinkChainsByTypeAndObjDelegate;
    /// <summary>
    /// CreateStringCollection returns the StringCollectionMarshal type that GetPaths and two of the
    /// GetObjectsCount overloads take through Arg&lt;StringCollectionMarshal&gt;.
    /// </summary>
    private CoreMethodsTable.CreateStringCollectionDelegate _createStringCollectionDelegate;
    private CoreMethodsTable.GetPossibleLinkChainsDelegate _getPossibleLinkChainsDelegate;
    private CoreMethodsTable.GetTypesByPlatformTypeDelegate _getTypesByPlatformTypeDelegate;
    /// <summary>
    /// A trailing 1, 2 or 3 marks a separate native slot that backs a C# overload with the same
    /// public name. For example, GetReferencedObjects with a third referenceType argument calls
    /// this field, not _getReferencedObjectsDelegate.
    /// </summary>
    private CoreMethodsTable.GetReferencedObjects1Delegate _getReferencedObjects1Delegate;
    private CoreMethodsTable.GetReferrerObjects1Delegate _getReferrerObjects1Delegate;
    private CoreMethodsTable.LicenseExchangeDelegate _licenseExchangeDelegate;
    private CoreMethodsTable.GetIncidentTypesDelegate _getIncidentTypesDelegate;
    private CoreMethodsTable.GetNameByIncidentTypeDelegate _getNameByIncidentTypeDelegate;
    private CoreMethodsTable.GetDescriptionByIncidentTypeDelegate _getDescriptionByIncidentTypeDelegate;
    /// <summary>
    /// The incident slots cover creating an incident from a type and a data string, deleting and
    /// fetching it by Guid, and listing incidents in total, by type, by object, by message or from
    /// a point in time.
    /// </summary>
    private CoreMethodsTable.CreateIncidentDelegate _createIncidentDelegate;
    private CoreMethodsTable.DeleteIncidentDelegate _deleteIncidentDelegate;
    private CoreMethodsTable.GetIncidentDelegate _getIncidentDelegate;
    private CoreMethodsTable.GetIncidentsByTypeDelegate _getIncidentsByTypeDelegate;
    private CoreMethodsTable.GetIncidentsDelegate _getIncidentsDelegate;
    /// <summary>
    /// These back the overloads that add a parent to the plain calls. GetObjectsByType gains
    /// parentType, and DeleteObject gains both parentType and parentId.
    /// </summary>
    private CoreMethodsTable.GetObjectsByType1Delegate _getObjectsByType1Delegate;
    private CoreMethodsTable.DeleteObject1Delegate _deleteObject1Delegate;
    private CoreMethodsTable.GetIncidentsByObjectDelegate _getIncidentsByObjectDelegate;
    private CoreMethodsTable.GetIncidentsByMessageDelegate _getIncidentsByMessageDelegate;
    private CoreMethodsTable.GetPrivateObjectStatesDelegate _getPrivateObjectStatesDelegate;
    private CoreMethodsTable.SetPrivateObjectStatesDelegate _setPrivateObjectStatesDelegate;
    private CoreMethodsTable.GetPrivateStatesGroupsDelegate _getPrivateStatesGroupsDelegate;
    private CoreMethodsTable.GetPrivateStatePriorityDelegate _getPrivateStatePriorityDelegate;
    private CoreMethodsTable.GetMessageGroupsDelegate _getMessageGroupsDelegate;
    private CoreMethodsTable.GetMessageGroupByNumberDelegate _getMessageGroupByNumberDelegate;
    private CoreMethodsTable.GetMessageGroupByNameDelegate _getMessageGroupByNameDelegate;
    private CoreMethodsTable.GetMessageDescriptionsDelegate _getMessageDescriptionsDelegate;
    private CoreMethodsTable.GetMessageDescriptionsByTypeDelegate _getMessageDescriptionsByTypeDelegate;
    private CoreMethodsTable.GetMessageDescriptionsByGroupDelegate _getMessageDescriptionsByGroupDelegate;
    private CoreMethodsTable.GetMessageDescriptionsByTypeGroupDelegate _getMessageDescriptionsByTypeGroupDelegate;
    private CoreMethodsTable.GetMessageDescriptionEntryDelegate _getMessageDescriptionEntryDelegate;
    private CoreMethodsTable.SetEventCommentDelegate _setEventCommentDelegate;
    private CoreMethodsTable.GetEventCommentDelegate _getEventCommentDelegate;
    private CoreMethodsTable.GetSortPriorityByTypeDelegate _getSortPriorityByTypeDelegate;
    private CoreMethodsTable.GetIncidentTypeDelegate _getIncidentTypeDelegate;
    /// <summary>
    /// Backs the GetIncidentType overload that takes an int number. The field above serves the
    /// overload that takes a string type.
    /// </summary>
    private CoreMethodsTable.GetIncidentType1Delegate _getIncidentType1Delegate;
    private CoreMethodsTable.GetIncidentsFromTimeDelegate _getIncidentsFromTimeDelegate;
    private CoreMethodsTable.GetSystemTypeDelegate _getSystemTypeDelegate;
    private CoreMethodsTable.GetSystemNameDelegate _getSystemNameDelegate;
    private CoreMethodsTable.GetPossibleSlaveTypesDelegate _getPossibleSlaveTypesDelegate;
    private CoreMethodsTable.GetPossibleMasterTypesDelegate _getPossibleMasterTypesDelegate;
    private CoreMethodsTable.GetPathsDelegate _getPathsDelegate;
    private CoreMethodsTable.IsKeyDelegate _isKeyDelegate;
    private CoreMethodsTable.IsDemoDelegate _isDemoDelegate;
    private CoreMethodsTable.DispatchMsgDelegate _dispatchMsgDelegate;
    private CoreMethodsTable.AdditionalTableSearchDelegate _additionalTableSearchDelegate;
    private CoreMethodsTable.GetCoreStateDelegate _getCoreStateDelegate;
    /// <summary>
    /// These back the Subscribe and Unsubscribe overloads that add an int action after the type
    /// string.
    /// </summary>
    private CoreMethodsTable.Subscribe1Delegate _subscribe1Delegate;
    private CoreMethodsTable.Unsubscribe1Delegate _unsubscribe1Delegate;
    /// <summary>
    /// There are four counting slots. The plain one takes a type, 1 adds a compId, 2 takes a string
    /// collection of types, and 3 takes that collection plus a compId.
    /// </summary>
    private CoreMethodsTable.GetObjectsCountDelegate _getObjectsCountDelegate;
    private CoreMethodsTable.GetObjectsCount1Delegate _getObjectsCount1Delegate;
    private CoreMethodsTable.GetObjectsCount2Delegate _getObjectsCount2Delegate;
    private CoreMethodsTable.GetObjectsCount3Delegate _getObjectsCount3Delegate;
    private CoreMethodsTable.GetLinksByObjectTypesDelegate _getLinksByObjectTypesDelegate;
    /// <summary>
    /// Backs the SetPrivateObjectStates overload that also carries userType and userId after the
    /// states argument.
    /// </summary>
    private CoreMethodsTable.SetPrivateObjectStates1Delegate _setPrivateObjectStates1Delegate;
    private CoreMethodsTable.GetGroupByTypeDelegate _getGroupByTypeDelegate;
    private CoreMethodsTable.GetTypesByGroupDelegate _getTypesByGroupDelegate;
    private CoreMethodsTable.GetTypeGroupNameDelegate _getTypeGroupNameDelegate;
    private CoreMethodsTable.GetTypeGroupSortPriorityDelegate _getTypeGroupSortPriorityDelegate;
    private CoreMethodsTable.GetTypeGroupsDelegate _getTypeGroupsDelegate;
    private CoreMethodsTable.GetChildLinksDelegate _getChildLinksDelegate;
    private CoreMethodsTable.GetParentLinksDelegate _getParentLinksDelegate;
    private CoreMethodsTable.GetParentChildLinksDelegate _getParentChildLinksDelegate;
    private CoreMethodsTable.GetComputerDelegate _getComputerDelegate;
    private CoreMethodsTable.GetComputersDelegate _getComputersDelegate;
    private CoreMethodsTable.GetReferenceLinksDelegate _getReferenceLinksDelegate;
    private CoreMethodsTable.GetObjectDefaultParamsDelegate _getObjectDefaultParamsDelegate;
    private CoreMethodsTable.GetAdditionalTableDefaultParamsDelegate _getAdditionalTableDefaultParamsDelegate;
    private CoreMethodsTable.GetContinuousTableDefaultParamsDelegate _getContinuousTableDefaultParamsDelegate;
    private CoreMethodsTable.CreateAdditionalTableCollectionDelegate _createAdditionalTableCollectionDelegate;
    private CoreMethodsTable.GetTypeGroupDescriptionDelegate _getTypeGroupDescriptionDelegate;
    /// <summary>
    /// This is the last slot copied from the table. A new native entry needs a field here, a
    /// CoreVTable slot, an assignment in the constructor and a method pair below.
    /// </summary>
    private CoreMethodsTable.GetConfigDelegate _getConfigDelegate;

    /// <summary>
    /// addRef is handed unchanged to BaseMarshal, which decides what it means. The constructor body
    /// itself only resolves delegates and has no other side effects.
    /// </summary>
    public CoreMarshal(nint interopPtr, bool addRef = false) : base(interopPtr, addRef)
    {
        // Marshal.PtrToStructure copies the native table from the address in _interop.VTable into
        // a managed CoreVTable value, so every delegate below is built from that one snapshot.
        // Slots changed in native memory afterwards are not seen by this instance. CoreVTable must
        // match the native layout slot for slot, or every later field reads a neighbouring
        // pointer.
        var vTable = Marshal.PtrToStructure<CoreVTable>(_interop.VTable);
        // GetDelegateForFunctionPointer wraps a raw slot in the delegate type that describes its
        // signature. A zero pointer makes it throw ArgumentNullException, so one empty slot aborts
        // the whole constructor. Each assignment after this repeats the same step for one field.
        _getRevisionDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetRevisionDelegate>(vTable.GetRevision);
        _setRootLinkDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.SetRootLinkDelegate>(vTable.SetRootLink);
        _getRootLinksDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetRootLinksDelegate>(vTable.GetRootLinks);
        _createSystemObjectDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.CreateSystemObjectDelegate>(vTable.CreateSystemObject);
        _getObjectDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetObjectDelegate>(vTable.GetObject);
        _getObjectsByTypeDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetObjectsByTypeDelegate>(vTable.GetObjectsByType);
        _getObjectsByPrototypeDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetObjectsByPrototypeDelegate>(vTable.GetObjectsByPrototype);
        _getTypesDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetTypesDelegate>(vTable.GetTypes);
        _getTypesByPrototypeDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetTypesByPrototypeDelegate>(vTable.GetTypesByPrototype);
        _getPrototypesDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetPrototypesDelegate>(vTable.GetPrototypes);
        _setLinkDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.SetLinkDelegate>(vTable.SetLink);
        _getLinksByTypeDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetLinksByTypeDelegate>(vTable.GetLinksByType);
        _getPossibleLinksDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetPossibleLinksDelegate>(vTable.GetPossibleLinks);
        _getPossibleChildTypesDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetPossibleChildTypesDelegate>(vTable.GetPossibleChildTypes);
        _getPossibleParentTypesDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetPossibleParentTypesDelegate>(vTable.GetPossibleParentTypes);
        _deleteObjectDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.DeleteObjectDelegate>(vTable.DeleteObject);
        _getLocalCompNameDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetLocalCompNameDelegate>(vTable.GetLocalCompName);
        _getLocalCompIdDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetLocalCompIdDelegate>(vTable.GetLocalCompId);
        _getSystemSchemeDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetSystemSchemeDelegate>(vTable.GetSystemScheme);
        // Message creation and sending are resolved next to each other here, but DispatchMsg is
        // read from its own slot much further down.
        _createMsgDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.CreateMsgDelegate>(vTable.CreateMsg);
        _sendMsgDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.SendMsgDelegate>(vTable.SendMsg);
        _subscribeDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.SubscribeDelegate>(vTable.Subscribe);
        _unsubscribeDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.UnsubscribeDelegate>(vTable.Unsubscribe);
        _getImageByTypeDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetImageByTypeDelegate>(vTable.GetImageByType);
        _getModuleByTypeDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetModuleByTypeDelegate>(vTable.GetModuleByType);
        _getPrototypesByTypeDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetPrototypesByTypeDelegate>(vTable.GetPrototypesByType);
        _getNameByTypeDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetNameByTypeDelegate>(vTable.GetNameByType);
        _getDescriptionByTypeDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetDescriptionByTypeDelegate>(vTable.GetDescriptionByType);
        _getMaxCountByTypeDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetMaxCountByTypeDelegate>(vTable.GetMaxCountByType);
        _getMaxChildCountByTypeDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetMaxChildCountByTypeDelegate>(vTable.GetMaxChildCountByType);
        _getObjectsByCompIdDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetObjectsByCompIdDelegate>(vTable.GetObjectsByCompId);
        _isDbConnectedDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.IsDbConnectedDelegate>(vTable.IsDbConnected);
        _getMsgDescriptionDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetMsgDescriptionDelegate>(vTable.GetMsgDescription);
        _getLinkDataDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetLinkDataDelegate>(vTable.GetLinkData);
        _deleteLinkDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.DeleteLinkDelegate>(vTable.DeleteLink);
        _findObjectsByParamInt32Delegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.FindObjectsByParamInt32Delegate>(vTable.FindObjectsByParamInt32);
        _findObjectsByParamStringDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.FindObjectsByParamStringDelegate>(vTable.FindObjectsByParamString);
        _findObjectsByParamFloat64Delegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.FindObjectsByParamFloat64Delegate>(vTable.FindObjectsByParamFloat64);
        _getRightsDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetRightsDelegate>(vTable.GetRights);
        _attachUserRightsDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.AttachUserRightsDelegate>(vTable.AttachUserRights);
        _checkUserPasswordDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.CheckUserPasswordDelegate>(vTable.CheckUserPassword);
        _detachUserRightsDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.DetachUserRightsDelegate>(vTable.DetachUserRights);
        _changeUserRightsDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.ChangeUserRightsDelegate>(vTable.ChangeUserRights);
        _getUserRightsIdDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetUserRightsIdDelegate>(vTable.GetUserRightsId);
        _getMsgParamStringDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetMsgParamStringDelegate>(vTable.GetMsgParamString);
        _getMsgParamInt32Delegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetMsgParamInt32Delegate>(vTable.GetMsgParamInt32);
        _getMsgParamFloat64Delegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetMsgParamFloat64Delegate>(vTable.GetMsgParamFloat64);
        _checkChangeParentDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.CheckChangeParentDelegate>(vTable.CheckChangeParent);
        _getLinkingDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetLinkingDelegate>(vTable.GetLinking);
        _getCurrentCountDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetCurrentCountDelegate>(vTable.GetCurrentCount);
        _setEventStatusDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.SetEventStatusDelegate>(vTable.SetEventStatus);
        _subscribeByActionDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.SubscribeByActionDelegate>(vTable.SubscribeByAction);
        _unsubscribeByActionDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.UnsubscribeByActionDelegate>(vTable.UnsubscribeByAction);
        // The SQL slots are resolved at construction like every other slot, whether or not any SQL
        // method is ever called.
        _unsafeExecSqlDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.UnsafeExecSqlDelegate>(vTable.UnsafeExecSql);
        _unsafeSqlQueryDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.UnsafeSqlQueryDelegate>(vTable.UnsafeSqlQuery);
        _unsafeSqlCreateParamsDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.UnsafeSqlCreateParamsDelegate>(vTable.UnsafeSqlCreateParams);
        _unsafeExecSqlParamsDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.UnsafeExecSqlParamsDelegate>(vTable.UnsafeExecSqlParams);
        _unsafeSqlQueryParamsDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.UnsafeSqlQueryParamsDelegate>(vTable.UnsafeSqlQueryParams);
        _unsafeSqlIsConnectedDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.UnsafeSqlIsConnectedDelegate>(vTable.UnsafeSqlIsConnected);
        _getStateImageDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetStateImageDelegate>(vTable.GetStateImage);
        _deleteLinksByTypeDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.DeleteLinksByTypeDelegate>(vTable.DeleteLinksByType);
        _getLinkingByObjectTypesDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetLinkingByObjectTypesDelegate>(vTable.GetLinkingByObjectTypes);
        _getLinkedByObjectTypesDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetLinkedByObjectTypesDelegate>(vTable.GetLinkedByObjectTypes);
        _getEventFromProtocolDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetEventFromProtocolDelegate>(vTable.GetEventFromProtocol);
        _getMessagesByTypeDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetMessagesByTypeDelegate>(vTable.GetMessagesByType);
        _setLinkDataDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.SetLinkDataDelegate>(vTable.SetLinkData);
        _checkAndChangePasswordUserDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.CheckAndChangePasswordUserDelegate>(vTable.CheckAndChangePasswordUser);
        _loginDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.LoginDelegate>(vTable.Login);
        _getCurrentUserDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetCurrentUserDelegate>(vTable.GetCurrentUser);
        _getStateDescriptionDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetStateDescriptionDelegate>(vTable.GetStateDescription);
        _logoutDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.LogoutDelegate>(vTable.Logout);
        _getUsersByRightsDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetUsersByRightsDelegate>(vTable.GetUsersByRights);
        _getObjectStatesDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetObjectStatesDelegate>(vTable.GetObjectStates);
        _setObjectStatesDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.SetObjectStatesDelegate>(vTable.SetObjectStates);
        _getStatesGroupsDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetStatesGroupsDelegate>(vTable.GetStatesGroups);
        // The ParamsMarshal factory is taken from its own slot. Nothing in this class builds a
        // ParamsMarshal in managed code.
        _createParamsDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.CreateParamsDelegate>(vTable.CreateParams);
        _getLinksDataByPrototypeDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetLinksDataByPrototypeDelegate>(vTable.GetLinksDataByPrototype);
        _getSubsystemDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetSubsystemDelegate>(vTable.GetSubsystem);
        _getLinksByLinkingObjectDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetLinksByLinkingObjectDelegate>(vTable.GetLinksByLinkingObject);
        _getLinksByLinkedObjectDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetLinksByLinkedObjectDelegate>(vTable.GetLinksByLinkedObject);
        _getMaxChildCountByObjectsTypesDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetMaxChildCountByObjectsTypesDelegate>(vTable.GetMaxChildCountByObjectsTypes);
        _canCreateChildDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.CanCreateChildDelegate>(vTable.CanCreateChild);
        _getAllChildrenCountDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetAllChildrenCountDelegate>(vTable.GetAllChildrenCount);
        _getAdditionalTableNamesDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetAdditionalTableNamesDelegate>(vTable.GetAdditionalTableNames);
        _getRootTypesDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetRootTypesDelegate>(vTable.GetRootTypes);
        _getPossibleLinkingTypesDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetPossibleLinkingTypesDelegate>(vTable.GetPossibleLinkingTypes);
        _getLinkedObjectsByLinkingAndTypeDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetLinkedObjectsByLinkingAndTypeDelegate>(vTable.GetLinkedObjectsByLinkingAndType);
        _getLinkingObjectsByLinkedAndTypeDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetLinkingObjectsByLinkedAndTypeDelegate>(vTable.GetLinkingObjectsByLinkedAndType);
        _getLinkedObjectsByLinkingAndPrototypeDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetLinkedObjectsByLinkingAndPrototypeDelegate>(vTable.GetLinkedObjectsByLinkingAndPrototype);
        _getLinkingObjectsByLinkedAndPrototypeDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetLinkingObjectsByLinkedAndPrototypeDelegate>(vTable.GetLinkingObjectsByLinkedAndPrototype);
        _getLinksByLinkingObjectAndTypeDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetLinksByLinkingObjectAndTypeDelegate>(vTable.GetLinksByLinkingObjectAndType);
        _getLinksByLinkedObjectAndTypeDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetLinksByLinkedObjectAndTypeDelegate>(vTable.GetLinksByLinkedObjectAndType);
        _getLinksByLinkingObjectAndPrototypeDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetLinksByLinkingObjectAndPrototypeDelegate>(vTable.GetLinksByLinkingObjectAndPrototype);
        _getLinksByLinkedObjectAndPrototypeDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetLinksByLinkedObjectAndPrototypeDelegate>(vTable.GetLinksByLinkedObjectAndPrototype);
        _getSystemConfigParamBoolDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetSystemConfigParamBoolDelegate>(vTable.GetSystemConfigParamBool);
        _getSystemConfigParamInt32Delegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetSystemConfigParamInt32Delegate>(vTable.GetSystemConfigParamInt32);
        _getSystemConfigParamStringDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetSystemConfigParamStringDelegate>(vTable.GetSystemConfigParamString);
        _getAutoLoginUserDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetAutoLoginUserDelegate>(vTable.GetAutoLoginUser);
        _setAutoLoginUserDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.SetAutoLoginUserDelegate>(vTable.SetAutoLoginUser);
        _changeCurrentUserDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.ChangeCurrentUserDelegate>(vTable.ChangeCurrentUser);
        _addContinuousValueDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.AddContinuousValueDelegate>(vTable.AddContinuousValue);
        _getObjectCompIdDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetObjectCompIdDelegate>(vTable.GetObjectCompId);
        _getUsersByCompIdDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetUsersByCompIdDelegate>(vTable.GetUsersByCompId);
        _getUsersDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetUsersDelegate>(vTable.GetUsers);
        _unsafeSqlGetNameDbmsDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.UnsafeSqlGetNameDbmsDelegate>(vTable.UnsafeSqlGetNameDbms);
        _getCompNameDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetCompNameDelegate>(vTable.GetCompName);
        _getCompIpDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetCompIpDelegate>(vTable.GetCompIp);
        _getMetaByTypeDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetMetaByTypeDelegate>(vTable.GetMetaByType);
        _createGlobalObjectDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.CreateGlobalObjectDelegate>(vTable.CreateGlobalObject);
        _addObjReferenceDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.AddObjReferenceDelegate>(vTable.AddObjReference);
        _deleteObjReferenceDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.DeleteObjReferenceDelegate>(vTable.DeleteObjReference);
        _getReferencedObjectsDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetReferencedObjectsDelegate>(vTable.GetReferencedObjects);
        _getReferrerObjectsDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetReferrerObjectsDelegate>(vTable.GetReferrerObjects);
        _getPossibleReferenceTypesDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetPossibleReferenceTypesDelegate>(vTable.GetPossibleReferenceTypes);
        _getPossibleReferrerTypesDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetPossibleReferrerTypesDelegate>(vTable.GetPossibleReferrerTypes);
        _getReferenceDataDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetReferenceDataDelegate>(vTable.GetReferenceData);
        _setReferenceDataDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.SetReferenceDataDelegate>(vTable.SetReferenceData);
        _getStatePriorityDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetStatePriorityDelegate>(vTable.GetStatePriority);
        _getGlobalObjectsDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetGlobalObjectsDelegate>(vTable.GetGlobalObjects);
        _getGlobalTypesDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetGlobalTypesDelegate>(vTable.GetGlobalTypes);
        _getComputerIdsDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetComputerIdsDelegate>(vTable.GetComputerIds);
        // The link chain block is resolved in the same order as its fields.
        _createLinkChainDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.CreateLinkChainDelegate>(vTable.CreateLinkChain);
        _deleteLinkChainDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.DeleteLinkChainDelegate>(vTable.DeleteLinkChain);
        _getLinkChainByIdDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetLinkChainByIdDelegate>(vTable.GetLinkChainById);
        _getLinkChainsByTypeDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetLinkChainsByTypeDelegate>(vTable.GetLinkChainsByType);
        _getLinkChainsByObjDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetLinkChainsByObjDelegate>(vTable.GetLinkChainsByObj);
        _getLinkChainsByTypeAndObjDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetLinkChainsByTypeAndObjDelegate>(vTable.GetLinkChainsByTypeAndObj);
        // This factory is resolved on its own. The string collections returned by lookup methods
        // come from their own native calls, not from this slot.
        _createStringCollectionDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.CreateStringCollectionDelegate>(vTable.CreateStringCollection);
        _getPossibleLinkChainsDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetPossibleLinkChainsDelegate>(vTable.GetPossibleLinkChains);
        _getTypesByPlatformTypeDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetTypesByPlatformTypeDelegate>(vTable.GetTypesByPlatformType);
        // The numbered slots are read from their own CoreVTable fields and are not aliases of the
        // unnumbered ones. Mixing them up would silently send calls with extra arguments to an
        // entry expecting fewer.
        _getReferencedObjects1Delegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetReferencedObjects1Delegate>(vTable.GetReferencedObjects1);
        _getReferrerObjects1Delegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetReferrerObjects1Delegate>(vTable.GetReferrerObjects1);
        _licenseExchangeDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.LicenseExchangeDelegate>(vTable.LicenseExchange);
        // The incident block starts here and is interrupted by GetObjectsByType1 and
        // DeleteObject1, which follow the table order rather than topic.
        _getIncidentTypesDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetIncidentTypesDelegate>(vTable.GetIncidentTypes);
        _getNameByIncidentTypeDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetNameByIncidentTypeDelegate>(vTable.GetNameByIncidentType);
        _getDescriptionByIncidentTypeDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetDescriptionByIncidentTypeDelegate>(vTable.GetDescriptionByIncidentType);
        _createIncidentDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.CreateIncidentDelegate>(vTable.CreateIncident);
        _deleteIncidentDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.DeleteIncidentDelegate>(vTable.DeleteIncident);
        _getIncidentDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetIncidentDelegate>(vTable.GetIncident);
        _getIncidentsByTypeDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetIncidentsByTypeDelegate>(vTable.GetIncidentsByType);
        _getIncidentsDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetIncidentsDelegate>(vTable.GetIncidents);
        // These two numbered slots sit inside the incident block because the assignments follow
        // CoreVTable order.
        _getObjectsByType1Delegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetObjectsByType1Delegate>(vTable.GetObjectsByType1);
        _deleteObject1Delegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.DeleteObject1Delegate>(vTable.DeleteObject1);
        _getIncidentsByObjectDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetIncidentsByObjectDelegate>(vTable.GetIncidentsByObject);
        _getIncidentsByMessageDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetIncidentsByMessageDelegate>(vTable.GetIncidentsByMessage);
        _getPrivateObjectStatesDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetPrivateObjectStatesDelegate>(vTable.GetPrivateObjectStates);
        _setPrivateObjectStatesDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.SetPrivateObjectStatesDelegate>(vTable.SetPrivateObjectStates);
        _getPrivateStatesGroupsDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetPrivateStatesGroupsDelegate>(vTable.GetPrivateStatesGroups);
        _getPrivateStatePriorityDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetPrivateStatePriorityDelegate>(vTable.GetPrivateStatePriority);
        _getMessageGroupsDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetMessageGroupsDelegate>(vTable.GetMessageGroups);
        _getMessageGroupByNumberDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetMessageGroupByNumberDelegate>(vTable.GetMessageGroupByNumber);
        _getMessageGroupByNameDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetMessageGroupByNameDelegate>(vTable.GetMessageGroupByName);
        _getMessageDescriptionsDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetMessageDescriptionsDelegate>(vTable.GetMessageDescriptions);
        _getMessageDescriptionsByTypeDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetMessageDescriptionsByTypeDelegate>(vTable.GetMessageDescriptionsByType);
        _getMessageDescriptionsByGroupDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetMessageDescriptionsByGroupDelegate>(vTable.GetMessageDescriptionsByGroup);
        _getMessageDescriptionsByTypeGroupDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetMessageDescriptionsByTypeGroupDelegate>(vTable.GetMessageDescriptionsByTypeGroup);
        _getMessageDescriptionEntryDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetMessageDescriptionEntryDelegate>(vTable.GetMessageDescriptionEntry);
        _setEventCommentDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.SetEventCommentDelegate>(vTable.SetEventComment);
        _getEventCommentDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetEventCommentDelegate>(vTable.GetEventComment);
        _getSortPriorityByTypeDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetSortPriorityByTypeDelegate>(vTable.GetSortPriorityByType);
        _getIncidentTypeDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetIncidentTypeDelegate>(vTable.GetIncidentType);
        // This slot serves the int-number lookup, and the line above serves the string-type lookup
        // of the same public method name.
        _getIncidentType1Delegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetIncidentType1Delegate>(vTable.GetIncidentType1);
        _getIncidentsFromTimeDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetIncidentsFromTimeDelegate>(vTable.GetIncidentsFromTime);
        _getSystemTypeDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetSystemTypeDelegate>(vTable.GetSystemType);
        _getSystemNameDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetSystemNameDelegate>(vTable.GetSystemName);
        _getPossibleSlaveTypesDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetPossibleSlaveTypesDelegate>(vTable.GetPossibleSlaveTypes);
        _getPossibleMasterTypesDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetPossibleMasterTypesDelegate>(vTable.GetPossibleMasterTypes);
        _getPathsDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetPathsDelegate>(vTable.GetPaths);
        _isKeyDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.IsKeyDelegate>(vTable.IsKey);
        _isDemoDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.IsDemoDelegate>(vTable.IsDemo);
        _dispatchMsgDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.DispatchMsgDelegate>(vTable.DispatchMsg);
        _additionalTableSearchDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.AdditionalTableSearchDelegate>(vTable.AdditionalTableSearch);
        _getCoreStateDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetCoreStateDelegate>(vTable.GetCoreState);
        // Subscribe1 and Unsubscribe1 are resolved here, far from the unnumbered Subscribe and
        // Unsubscribe slots near the top.
        _subscribe1Delegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.Subscribe1Delegate>(vTable.Subscribe1);
        _unsubscribe1Delegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.Unsubscribe1Delegate>(vTable.Unsubscribe1);
        // The four counting slots are resolved in order. Which one runs is decided by the C#
        // overload picked at the call site.
        _getObjectsCountDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetObjectsCountDelegate>(vTable.GetObjectsCount);
        _getObjectsCount1Delegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetObjectsCount1Delegate>(vTable.GetObjectsCount1);
        _getObjectsCount2Delegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetObjectsCount2Delegate>(vTable.GetObjectsCount2);
        _getObjectsCount3Delegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetObjectsCount3Delegate>(vTable.GetObjectsCount3);
        _getLinksByObjectTypesDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetLinksByObjectTypesDelegate>(vTable.GetLinksByObjectTypes);
        // This numbered SetPrivateObjectStates slot is resolved far from the unnumbered one, again
        // following the table order.
        _setPrivateObjectStates1Delegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.SetPrivateObjectStates1Delegate>(vTable.SetPrivateObjectStates1);
        _getGroupByTypeDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetGroupByTypeDelegate>(vTable.GetGroupByType);
        _getTypesByGroupDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetTypesByGroupDelegate>(vTable.GetTypesByGroup);
        _getTypeGroupNameDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetTypeGroupNameDelegate>(vTable.GetTypeGroupName);
        _getTypeGroupSortPriorityDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetTypeGroupSortPriorityDelegate>(vTable.GetTypeGroupSortPriority);
        _getTypeGroupsDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetTypeGroupsDelegate>(vTable.GetTypeGroups);
        _getChildLinksDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetChildLinksDelegate>(vTable.GetChildLinks);
        _getParentLinksDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetParentLinksDelegate>(vTable.GetParentLinks);
        _getParentChildLinksDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetParentChildLinksDelegate>(vTable.GetParentChildLinks);
        _getComputerDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetComputerDelegate>(vTable.GetComputer);
        _getComputersDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetComputersDelegate>(vTable.GetComputers);
        _getReferenceLinksDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetReferenceLinksDelegate>(vTable.GetReferenceLinks);
        _getObjectDefaultParamsDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetObjectDefaultParamsDelegate>(vTable.GetObjectDefaultParams);
        _getAdditionalTableDefaultParamsDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetAdditionalTableDefaultParamsDelegate>(vTable.GetAdditionalTableDefaultParams);
        _getContinuousTableDefaultParamsDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetContinuousTableDefaultParamsDelegate>(vTable.GetContinuousTableDefaultParams);
        _createAdditionalTableCollectionDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.CreateAdditionalTableCollectionDelegate>(vTable.CreateAdditionalTableCollection);
        _getTypeGroupDescriptionDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetTypeGroupDescriptionDelegate>(vTable.GetTypeGroupDescription);
        // After this line every field is set, so any method may be called. The methods invoke
        // their delegate directly and do not test it for null.
        _getConfigDelegate = Marshal.GetDelegateForFunctionPointer<CoreMethodsTable.GetConfigDelegate>(vTable.GetConfig);
    }

    /// <summary>
    /// Passes _interop.instance as the first native argument, as every method in this class does.
    /// It returns the revision together with the native error code and never looks at ec, so the
    /// value comes back even when ec reports failure. Callers of this form must check ec
    /// themselves.
    /// </summary>
    public uint GetRevision(out Errc ec) =>
        _getRevisionDelegate(_interop.instance, out ec);

    /// <summary>
    /// Throwing form. The result is read first, then Errc.ThrowError receives the code, and the
    /// result is returned only if that call comes back normally. Every overload without an out Errc
    /// in this class follows these three steps.
    /// </summary>
    public uint GetRevision()
    {
        var result = GetRevision(out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Returns nothing, so ec is the only outcome a caller of this form sees. The id comes first
    /// and compName second, matching the delegate.
    /// </summary>
    public void SetRootLink(Guid id, string compName, out Errc ec) =>
        _setRootLinkDelegate(_interop.instance, id, compName, out ec);

    /// <summary>
    /// With no return value, this overload's only added work is handing the code to
    /// Errc.ThrowError.
    /// </summary>
    public void SetRootLink(Guid id, string compName)
    {
        SetRootLink(id, compName, out var ec);
        Errc.ThrowError(ec);
    }

    /// <summary>
    /// Looks up by id alone and hands back the native string collection for it as a
    /// StringCollectionMarshal.
    /// </summary>
    public StringCollectionMarshal GetRootLinks(Guid id, out Errc ec) =>
        _getRootLinksDelegate(_interop.instance, id, out ec);

    public StringCollectionMarshal GetRootLinks(Guid id)
    {
        var result = GetRootLinks(id, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Sends the type string first and the name second. The new object arrives as a
    /// CoreObjectMarshal. CreateGlobalObject has the same signature but calls a different slot.
    /// </summary>
    public CoreObjectMarshal CreateSystemObject(string type, string name, out Errc ec) =>
        _createSystemObjectDelegate(_interop.instance, type, name, out ec);

    public CoreObjectMarshal CreateSystemObject(string type, string name)
    {
        var result = CreateSystemObject(type, name, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Type comes before id here. The same (type, Guid) order appears in DeleteObject,
    /// GetObjectStates and GetObjectCompId.
    /// </summary>
    public CoreObjectMarshal GetObject(string type, Guid id, out Errc ec) =>
        _getObjectDelegate(_interop.instance, type, id, out ec);

    public CoreObjectMarshal GetObject(string type, Guid id)
    {
        var result = GetObject(type, id, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// This single-argument form uses _getObjectsByTypeDelegate. Adding a parentType string selects
    /// the GetObjectsByType1 slot instead.
    /// </summary>
    public ObjectCollectionMarshal GetObjectsByType(string type, out Errc ec) =>
        _getObjectsByTypeDelegate(_interop.instance, type, out ec);

    public ObjectCollectionMarshal GetObjectsByType(string type)
    {
        var result = GetObjectsByType(type, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Filters by a prototype string rather than a type. The result has the same
    /// ObjectCollectionMarshal type as GetObjectsByType.
    /// </summary>
    public ObjectCollectionMarshal GetObjectsByPrototype(string prototype, out Errc ec) =>
        _getObjectsByPrototypeDelegate(_interop.instance, prototype, out ec);

    public ObjectCollectionMarshal GetObjectsByPrototype(string prototype)
    {
        var result = GetObjectsByPrototype(prototype, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Takes no input besides the instance and returns the full type list as strings.
    /// </summary>
    public StringCollectionMarshal GetTypes(out Errc ec) =>
        _getTypesDelegate(_interop.instance, out ec);

    public StringCollectionMarshal GetTypes()
    {
        var result = GetTypes(out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Takes a prototype and returns type strings. GetPrototypesByType further down goes the other
    /// way, from a type to prototype strings.
    /// </summary>
    public StringCollectionMarshal GetTypesByPrototype(string prototype, out Errc ec) =>
        _getTypesByPrototypeDelegate(_interop.instance, prototype, out ec);

    public StringCollectionMarshal GetTypesByPrototype(string prototype)
    {
        var result = GetTypesByPrototype(prototype, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Returns every prototype as a StringCollectionMarshal, with no filter.
    /// </summary>
    public StringCollectionMarshal GetPrototypes(out Errc ec) =>
        _getPrototypesDelegate(_interop.instance, out ec);

    public StringCollectionMarshal GetPrototypes()
    {
        var result = GetPrototypes(out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Sends five values in a fixed order: linkingType, linkingId, linkedType, linkedId and a data
    /// string. SetLinkData takes the same list but uses its own slot, so the two are not
    /// interchangeable.
    /// </summary>
    public void SetLink(string linkingType, Guid linkingId, string linkedType, Guid linkedId, string data, out Errc ec) =>
        _setLinkDelegate(_interop.instance, linkingType, linkingId, linkedType, linkedId, data, out ec);

    /// <summary>
    /// Swapping the linking and linked pairs still compiles because both are (string, Guid), so the
    /// order at the call site must be kept by hand.
    /// </summary>
    public void SetLink(string linkingType, Guid linkingId, string linkedType, Guid linkedId, string data)
    {
        SetLink(linkingType, linkingId, linkedType, linkedId, data, out var ec);
        Errc.ThrowError(ec);
    }

    /// <summary>
    /// Returns an ObjectCollectionMarshal, not the LinksMarshal returned by the
    /// GetLinksByLinkingObject family, even though both start from a linking type and id.
    /// </summary>
    public ObjectCollectionMarshal GetLinksByType(string linkingType, Guid linkingId, out Errc ec) =>
        _getLinksByTypeDelegate(_interop.instance, linkingType, linkingId, out ec);

    public ObjectCollectionMarshal GetLinksByType(string linkingType, Guid linkingId)
    {
        var result = GetLinksByType(linkingType, linkingId, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Takes only a type string and returns strings. No object id is involved, so the answer
    /// depends on type alone.
    /// </summary>
    public StringCollectionMarshal GetPossibleLinks(string linkingType, out Errc ec) =>
        _getPossibleLinksDelegate(_interop.instance, linkingType, out ec);

    public StringCollectionMarshal GetPossibleLinks(string linkingType)
    {
        var result = GetPossibleLinks(linkingType, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// The parameter is named linkingType, but it is passed to the child-types slot. The result is
    /// a collection of type strings.
    /// </summary>
    public StringCollectionMarshal GetPossibleChildTypes(string linkingType, out Errc ec) =>
        _getPossibleChildTypesDelegate(_interop.instance, linkingType, out ec);

    public StringCollectionMarshal GetPossibleChildTypes(string linkingType)
    {
        var result = GetPossibleChildTypes(linkingType, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Mirrors GetPossibleChildTypes through its own slot, with the same single string argument.
    /// </summary>
    public StringCollectionMarshal GetPossibleParentTypes(string linkingType, out Errc ec) =>
        _getPossibleParentTypesDelegate(_interop.instance, linkingType, out ec);

    public StringCollectionMarshal GetPossibleParentTypes(string linkingType)
    {
        var result = GetPossibleParentTypes(linkingType, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Two-argument delete through _deleteObjectDelegate. The four-argument overload with
    /// parentType and parentId goes to _deleteObject1Delegate.
    /// </summary>
    public void DeleteObject(string type, Guid id, out Errc ec) =>
        _deleteObjectDelegate(_interop.instance, type, id, out ec);

    public void DeleteObject(string type, Guid id)
    {
        DeleteObject(type, id, out var ec);
        Errc.ThrowError(ec);
    }

    /// <summary>
    /// Takes no input and returns the local computer name as a StringMarshal, not a managed string.
    /// </summary>
    public StringMarshal GetLocalCompName(out Errc ec) =>
        _getLocalCompNameDelegate(_interop.instance, out ec);

    public StringMarshal GetLocalCompName()
    {
        var result = GetLocalCompName(out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Returns a Guid, a value type, so in this out Errc form a failed call still yields some Guid.
    /// The caller should read ec before using it.
    /// </summary>
    public Guid GetLocalCompId(out Errc ec) =>
        _getLocalCompIdDelegate(_interop.instance, out ec);

    public Guid GetLocalCompId()
    {
        var result = GetLocalCompId(out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Takes a computer name, not an id, and returns a string collection.
    /// </summary>
    public StringCollectionMarshal GetSystemScheme(string compName, out Errc ec) =>
        _getSystemSchemeDelegate(_interop.instance, compName, out ec);

    public StringCollectionMarshal GetSystemScheme(string compName)
    {
        var result = GetSystemScheme(compName, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Factory for MsgMarshal. Its result is the usual input to SendMsg or DispatchMsg.
    /// </summary>
    public MsgMarshal CreateMsg(out Errc ec) =>
        _createMsgDelegate(_interop.instance, out ec);

    public MsgMarshal CreateMsg()
    {
        var result = CreateMsg(out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Sends msg.marshalObject, the wrapped marshal object, rather than the Arg itself.
    /// </summary>
    public void SendMsg(Arg<MsgMarshal> msg, out Errc ec) =>
        _sendMsgDelegate(_interop.instance, msg.marshalObject, out ec);

    public void SendMsg(Arg<MsgMarshal> msg)
    {
        SendMsg(msg, out var ec);
        Errc.ThrowError(ec);
    }

    /// <summary>
    /// Sends the wrapped object and a type string. The overload with an extra int action uses the
    /// Subscribe1 slot.
    /// </summary>
    public void Subscribe(Arg<ObjectExtMarshal> obj, string subscribeType, out Errc ec) =>
        _subscribeDelegate(_interop.instance, obj.marshalObject, subscribeType, out ec);

    public void Subscribe(Arg<ObjectExtMarshal> obj, string subscribeType)
    {
        Subscribe(obj, subscribeType, out var ec);
        Errc.ThrowError(ec);
    }

    /// <summary>
    /// Counterpart to the two-argument Subscribe through its own slot. The action-taking overload
    /// lower down uses Unsubscribe1.
    /// </summary>
    public void Unsubscribe(Arg<ObjectExtMarshal> obj, string unsubscribeType, out Errc ec) =>
        _unsubscribeDelegate(_interop.instance, obj.marshalObject, unsubscribeType, out ec);

    public void Unsubscribe(Arg<ObjectExtMarshal> obj, string unsubscribeType)
    {
        Unsubscribe(obj, unsubscribeType, out var ec);
        Errc.ThrowError(ec);
    }

    /// <summary>
    /// Returns the image string for a type as a StringMarshal. GetStateImage narrows the same
    /// lookup by state group and state.
    /// </summary>
    public StringMarshal GetImageByType(string type, out Errc ec) =>
        _getImageByTypeDelegate(_interop.instance, type, out ec);

    public StringMarshal GetImageByType(string type)
    {
        var result = GetImageByType(type, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Type in, StringMarshal out, with no conversion in managed code.
    /// </summary>
    public StringMarshal GetModuleByType(string type, out Errc ec) =>
        _getModuleByTypeDelegate(_interop.instance, type, out ec);

    public StringMarshal GetModuleByType(string type)
    {
        var result = GetModuleByType(type, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Type in, collection of prototype strings out. This is the reverse direction of
    /// GetTypesByPrototype.
    /// </summary>
    public StringCollectionMarshal GetPrototypesByType(string type, out Errc ec) =>
        _getPrototypesByTypeDelegate(_interop.instance, type, out ec);

    public StringCollectionMarshal GetPrototypesByType(string type)
    {
        var result = GetPrototypesByType(type, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// GetNameByType and GetDescriptionByType share their shape but use separate slots.
    /// </summary>
    public StringMarshal GetNameByType(string type, out Errc ec) =>
        _getNameByTypeDelegate(_interop.instance, type, out ec);

    public StringMarshal GetNameByType(string type)
    {
        var result = GetNameByType(type, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    public StringMarshal GetDescriptionByType(string type, out Errc ec) =>
        _getDescriptionByTypeDelegate(_interop.instance, type, out ec);

    public StringMarshal GetDescriptionByType(string type)
    {
        var result = GetDescriptionByType(type, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Returns a plain int straight from native code. No range is checked here, so a negative or
    /// zero value is passed through as it is.
    /// </summary>
    public int GetMaxCountByType(string type, out Errc ec) =>
        _getMaxCountByTypeDelegate(_interop.instance, type, out ec);

    public int GetMaxCountByType(string type)
    {
        var result = GetMaxCountByType(type, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Takes one type and returns an int. GetMaxChildCountByObjectsTypes takes a parent and a child
    /// type instead.
    /// </summary>
    public int GetMaxChildCountByType(string type, out Errc ec) =>
        _getMaxChildCountByTypeDelegate(_interop.instance, type, out ec);

    public int GetMaxChildCountByType(string type)
    {
        var result = GetMaxChildCountByType(type, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Filters objects of a type by a computer id. The Guid goes second, after the type.
    /// </summary>
    public ObjectCollectionMarshal GetObjectsByCompId(string type, Guid compId, out Errc ec) =>
        _getObjectsByCompIdDelegate(_interop.instance, type, compId, out ec);

    public ObjectCollectionMarshal GetObjectsByCompId(string type, Guid compId)
    {
        var result = GetObjectsByCompId(type, compId, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Returns a bool. In this form a failure is reported only through ec, never folded into false.
    /// </summary>
    public bool IsDbConnected(out Errc ec) =>
        _isDbConnectedDelegate(_interop.instance, out ec);

    /// <summary>
    /// A failure code reaches Errc.ThrowError here, so callers of this form cannot confuse an error
    /// with a disconnected result.
    /// </summary>
    public bool IsDbConnected()
    {
        var result = IsDbConnected(out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Takes a type and an int action and returns a StringMarshal. GetMessageDescriptionEntry takes
    /// the same pair but returns an MsgDescriptionMarshal.
    /// </summary>
    public StringMarshal GetMsgDescription(string type, int action, out Errc ec) =>
        _getMsgDescriptionDelegate(_interop.instance, type, action, out ec);

    public StringMarshal GetMsgDescription(string type, int action)
    {
        var result = GetMsgDescription(type, action, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Identifies the link by the same four values, in the same order, as SetLink and DeleteLink,
    /// and returns the stored data as a StringMarshal.
    /// </summary>
    public StringMarshal GetLinkData(string linkingType, Guid linkingId, string linkedType, Guid linkedId, out Errc ec) =>
        _getLinkDataDelegate(_interop.instance, linkingType, linkingId, linkedType, linkedId, out ec);

    public StringMarshal GetLinkData(string linkingType, Guid linkingId, string linkedType, Guid linkedId)
    {
        var result = GetLinkData(linkingType, linkingId, linkedType, linkedId, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Uses the same four-value key as GetLinkData but returns nothing. DeleteLinksByType takes
    /// only the linked type and no linked id.
    /// </summary>
    public void DeleteLink(string linkingType, Guid linkingId, string linkedType, Guid linkedId, out Errc ec) =>
        _deleteLinkDelegate(_interop.instance, linkingType, linkingId, linkedType, linkedId, out ec);

    public void DeleteLink(string linkingType, Guid linkingId, string linkedType, Guid linkedId)
    {
        DeleteLink(linkingType, linkingId, linkedType, linkedId, out var ec);
        Errc.ThrowError(ec);
    }

    /// <summary>
    /// One of three typed searches. The value's C# type picks the method, here int and the Int32
    /// slot.
    /// </summary>
    public ObjectCollectionMarshal FindObjectsByParamInt32(string type, string paramName, int value, out Errc ec) =>
        _findObjectsByParamInt32Delegate(_interop.instance, type, paramName, value, out ec);

    public ObjectCollectionMarshal FindObjectsByParamInt32(string type, string paramName, int value)
    {
        var result = FindObjectsByParamInt32(type, paramName, value, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// String-valued search through its own slot. The value is a third string argument after type
    /// and paramName.
    /// </summary>
    public ObjectCollectionMarshal FindObjectsByParamString(string type, string paramName, string value, out Errc ec) =>
        _findObjectsByParamStringDelegate(_interop.instance, type, paramName, value, out ec);

    public ObjectCollectionMarshal FindObjectsByParamString(string type, string paramName, string value)
    {
        var result = FindObjectsByParamString(type, paramName, value, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// The double value selects the Float64 slot.
    /// </summary>
    public ObjectCollectionMarshal FindObjectsByParamFloat64(string type, string paramName, double value, out Errc ec) =>
        _findObjectsByParamFloat64Delegate(_interop.instance, type, paramName, value, out ec);

    public ObjectCollectionMarshal FindObjectsByParamFloat64(string type, string paramName, double value)
    {
        var result = FindObjectsByParamFloat64(type, paramName, value, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Takes a rights Guid and returns a CoreRightsMarshal.
    /// </summary>
    public CoreRightsMarshal GetRights(Guid id, out Errc ec) =>
        _getRightsDelegate(_interop.instance, id, out ec);

    public CoreRightsMarshal GetRights(Guid id)
    {
        var result = GetRights(id, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// rightsId comes first, then the user type and id, then passwordHash. The hash string is
    /// forwarded as given, because nothing in this class computes or checks a hash.
    /// </summary>
    public void AttachUserRights(Guid rightsId, string userType, Guid userId, string passwordHash, out Errc ec) =>
        _attachUserRightsDelegate(_interop.instance, rightsId, userType, userId, passwordHash, out ec);

    public void AttachUserRights(Guid rightsId, string userType, Guid userId, string passwordHash)
    {
        AttachUserRights(rightsId, userType, userId, passwordHash, out var ec);
        Errc.ThrowError(ec);
    }

    /// <summary>
    /// Returns a bool. In this form a false answer and an error are separated only by ec.
    /// </summary>
    public bool CheckUserPassword(string userType, Guid userId, string passwordHash, out Errc ec) =>
        _checkUserPasswordDelegate(_interop.instance, userType, userId, passwordHash, out ec);

    public bool CheckUserPassword(string userType, Guid userId, string passwordHash)
    {
        var result = CheckUserPassword(userType, userId, passwordHash, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Takes just the user type and id. No rights id is needed to detach, unlike AttachUserRights
    /// and ChangeUserRights.
    /// </summary>
    public void DetachUserRights(string userType, Guid userId, out Errc ec) =>
        _detachUserRightsDelegate(_interop.instance, userType, userId, out ec);

    public void DetachUserRights(string userType, Guid userId)
    {
        DetachUserRights(userType, userId, out var ec);
        Errc.ThrowError(ec);
    }

    /// <summary>
    /// rightsId leads, then userType and userId. This is the same order as AttachUserRights without
    /// the password.
    /// </summary>
    public void ChangeUserRights(Guid rightsId, string userType, Guid userId, out Errc ec) =>
        _changeUserRightsDelegate(_interop.instance, rightsId, userType, userId, out ec);

    public void ChangeUserRights(Guid rightsId, string userType, Guid userId)
    {
        ChangeUserRights(rightsId, userType, userId, out var ec);
        Errc.ThrowError(ec);
    }

    /// <summary>
    /// Returns a Guid. As with other Guid results, a failed call in this form still returns a
    /// value, so check ec first.
    /// </summary>
    public Guid GetUserRightsId(string userType, Guid userId, out Errc ec) =>
        _getUserRightsIdDelegate(_interop.instance, userType, userId, out ec);

    public Guid GetUserRightsId(string userType, Guid userId)
    {
        var result = GetUserRightsId(userType, userId, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// The three GetMsgParam methods share (type, action, paramName) and differ only in result type
    /// and slot. This one returns a StringMarshal.
    /// </summary>
    public StringMarshal GetMsgParamString(string type, int action, string paramName, out Errc ec) =>
        _getMsgParamStringDelegate(_interop.instance, type, action, paramName, out ec);

    public StringMarshal GetMsgParamString(string type, int action, string paramName)
    {
        var result = GetMsgParamString(type, action, paramName, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Returns the parameter as an int through the Int32 slot.
    /// </summary>
    public int GetMsgParamInt32(string type, int action, string paramName, out Errc ec) =>
        _getMsgParamInt32Delegate(_interop.instance, type, action, paramName, out ec);

    public int GetMsgParamInt32(string type, int action, string paramName)
    {
        var result = GetMsgParamInt32(type, action, paramName, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Returns the parameter as a double through the Float64 slot.
    /// </summary>
    public double GetMsgParamFloat64(string type, int action, string paramName, out Errc ec) =>
        _getMsgParamFloat64Delegate(_interop.instance, type, action, paramName, out ec);

    public double GetMsgParamFloat64(string type, int action, string paramName)
    {
        var result = GetMsgParamFloat64(type, action, paramName, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Parent pair first, then child pair. Both are (string, Guid), so swapping them compiles
    /// without complaint.
    /// </summary>
    public bool CheckChangeParent(string parentType, Guid parentId, string childType, Guid childId, out Errc ec) =>
        _checkChangeParentDelegate(_interop.instance, parentType, parentId, childType, childId, out ec);

    public bool CheckChangeParent(string parentType, Guid parentId, string childType, Guid childId)
    {
        var result = CheckChangeParent(parentType, parentId, childType, childId, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Starts from the linked side (linkedType, linkedId) and returns an ObjectCollectionMarshal.
    /// </summary>
    public ObjectCollectionMarshal GetLinking(string linkedType, Guid linkedId, out Errc ec) =>
        _getLinkingDelegate(_interop.instance, linkedType, linkedId, out ec);

    public ObjectCollectionMarshal GetLinking(string linkedType, Guid linkedId)
    {
        var result = GetLinking(linkedType, linkedId, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Returns uint, while most other counts here are int. The result width has to match the
    /// delegate.
    /// </summary>
    public uint GetCurrentCount(string parentType, Guid parentId, string type, out Errc ec) =>
        _getCurrentCountDelegate(_interop.instance, parentType, parentId, type, out ec);

    public uint GetCurrentCount(string parentType, Guid parentId, string type)
    {
        var result = GetCurrentCount(parentType, parentId, type, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// eventId first, then an int status, then the user type and id.
    /// </summary>
    public void SetEventStatus(Guid eventId, int status, string userType, Guid userId, out Errc ec) =>
        _setEventStatusDelegate(_interop.instance, eventId, status, userType, userId, out ec);

    public void SetEventStatus(Guid eventId, int status, string userType, Guid userId)
    {
        SetEventStatus(eventId, status, userType, userId, out var ec);
        Errc.ThrowError(ec);
    }

    /// <summary>
    /// Subscribes by an int action alone, with no type string. The type-plus-action form is the
    /// Subscribe overload with three arguments.
    /// </summary>
    public void SubscribeByAction(Arg<ObjectExtMarshal> obj, int action, out Errc ec) =>
        _subscribeByActionDelegate(_interop.instance, obj.marshalObject, action, out ec);

    public void SubscribeByAction(Arg<ObjectExtMarshal> obj, int action)
    {
        SubscribeByAction(obj, action, out var ec);
        Errc.ThrowError(ec);
    }

    /// <summary>
    /// Counterpart to SubscribeByAction through its own slot.
    /// </summary>
    public void UnsubscribeByAction(Arg<ObjectExtMarshal> obj, int action, out Errc ec) =>
        _unsubscribeByActionDelegate(_interop.instance, obj.marshalObject, action, out ec);

    public void UnsubscribeByAction(Arg<ObjectExtMarshal> obj, int action)
    {
        UnsubscribeByAction(obj, action, out var ec);
        Errc.ThrowError(ec);
    }

    /// <summary>
    /// Passes the query text unchanged and returns nothing, so ec is the only result.
    /// UnsafeSqlQuery is the form that returns rows.
    /// </summary>
    public void UnsafeExecSql(string query, out Errc ec) =>
        _unsafeExecSqlDelegate(_interop.instance, query, out ec);

    public void UnsafeExecSql(string query)
    {
        UnsafeExecSql(query, out var ec);
        Errc.ThrowError(ec);
    }

    /// <summary>
    /// Returns a DbRecordsetMarshal for the query text.
    /// </summary>
    public DbRecordsetMarshal UnsafeSqlQuery(string query, out Errc ec) =>
        _unsafeSqlQueryDelegate(_interop.instance, query, out ec);

    public DbRecordsetMarshal UnsafeSqlQuery(string query)
    {
        var result = UnsafeSqlQuery(query, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Produces the SqlParamsMarshal type that UnsafeExecSqlParams and UnsafeSqlQueryParams accept
    /// through Arg&lt;SqlParamsMarshal&gt;.
    /// </summary>
    public SqlParamsMarshal UnsafeSqlCreateParams(out Errc ec) =>
        _unsafeSqlCreateParamsDelegate(_interop.instance, out ec);

    public SqlParamsMarshal UnsafeSqlCreateParams()
    {
        var result = UnsafeSqlCreateParams(out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    public void UnsafeExecSqlParams(string query, Arg<SqlParamsMarshal> @params, out Errc ec) =>
        _unsafeExecSqlParamsDelegate(_interop.instance, query, @params.marshalObject, out ec);

    public void UnsafeExecSqlParams(string query, Arg<SqlParamsMarshal> @params)
    {
        UnsafeExecSqlParams(query, @params, out var ec);
        Errc.ThrowError(ec);
    }

    /// <summary>
    /// Same inputs as UnsafeExecSqlParams, but through the query slot, and it returns a
    /// DbRecordsetMarshal.
    /// </summary>
    public DbRecordsetMarshal UnsafeSqlQueryParams(string query, Arg<SqlParamsMarshal> @params, out Errc ec) =>
        _unsafeSqlQueryParamsDelegate(_interop.instance, query, @params.marshalObject, out ec);

    public DbRecordsetMarshal UnsafeSqlQueryParams(string query, Arg<SqlParamsMarshal> @params)
    {
        var result = UnsafeSqlQueryParams(query, @params, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// A separate slot from IsDbConnected, though both return a bool with no arguments.
    /// </summary>
    public bool UnsafeSqlIsConnected(out Errc ec) =>
        _unsafeSqlIsConnectedDelegate(_interop.instance, out ec);

    public bool UnsafeSqlIsConnected()
    {
        var result = UnsafeSqlIsConnected(out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// stateGroup is an int and state is a byte here. GetStateDescription uses a uint group and
    /// GetStatePriority a ushort state, so each wrapper must keep its own delegate's widths.
    /// </summary>
    public StringMarshal GetStateImage(string type, int stateGroup, byte state, out Errc ec) =>
        _getStateImageDelegate(_interop.instance, type, stateGroup, state, out ec);

    public StringMarshal GetStateImage(string type, int stateGroup, byte state)
    {
        var result = GetStateImage(type, stateGroup, state, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Sends linkingType, linkingId and linkedType. There is no linked id, unlike DeleteLink.
    /// </summary>
    public void DeleteLinksByType(string linkingType, Guid linkingId, string linkedType, out Errc ec) =>
        _deleteLinksByTypeDelegate(_interop.instance, linkingType, linkingId, linkedType, out ec);

    public void DeleteLinksByType(string linkingType, Guid linkingId, string linkedType)
    {
        DeleteLinksByType(linkingType, linkingId, linkedType, out var ec);
        Errc.ThrowError(ec);
    }

    /// <summary>
    /// Takes two type strings and no ids. GetLinkedByObjectTypes has the same parameters but its
    /// own slot.
    /// </summary>
    public ObjectCollectionMarshal GetLinkingByObjectTypes(string linkingType, string linkedType, out Errc ec) =>
        _getLinkingByObjectTypesDelegate(_interop.instance, linkingType, linkedType, out ec);

    public ObjectCollectionMarshal GetLinkingByObjectTypes(string linkingType, string linkedType)
    {
        var result = GetLinkingByObjectTypes(linkingType, linkedType, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Same argument order as GetLinkingByObjectTypes, with linkingType first, through the linked
    /// slot.
    /// </summary>
    public ObjectCollectionMarshal GetLinkedByObjectTypes(string linkingType, string linkedType, out Errc ec) =>
        _getLinkedByObjectTypesDelegate(_interop.instance, linkingType, linkedType, out ec);

    public ObjectCollectionMarshal GetLinkedByObjectTypes(string linkingType, string linkedType)
    {
        var result = GetLinkedByObjectTypes(linkingType, linkedType, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Takes a message Guid and returns a ParamsMarshal.
    /// </summary>
    public ParamsMarshal GetEventFromProtocol(Guid msgId, out Errc ec) =>
        _getEventFromProtocolDelegate(_interop.instance, msgId, out ec);

    public ParamsMarshal GetEventFromProtocol(Guid msgId)
    {
        var result = GetEventFromProtocol(msgId, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Type in, ParamsCollectionMarshal out.
    /// </summary>
    public ParamsCollectionMarshal GetMessagesByType(string type, out Errc ec) =>
        _getMessagesByTypeDelegate(_interop.instance, type, out ec);

    public ParamsCollectionMarshal GetMessagesByType(string type)
    {
        var result = GetMessagesByType(type, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Same five arguments as SetLink in the same order, but through the SetLinkData slot.
    /// </summary>
    public void SetLinkData(string linkingType, Guid linkingId, string linkedType, Guid linkedId, string data, out Errc ec) =>
        _setLinkDataDelegate(_interop.instance, linkingType, linkingId, linkedType, linkedId, data, out ec);

    public void SetLinkData(string linkingType, Guid linkingId, string linkedType, Guid linkedId, string data)
    {
        SetLinkData(linkingType, linkingId, linkedType, linkedId, data, out var ec);
        Errc.ThrowError(ec);
    }

    /// <summary>
    /// newPassword comes before oldPassword. Both are strings, so swapping them at a call site
    /// compiles without complaint.
    /// </summary>
    public void CheckAndChangePasswordUser(string newPassword, string oldPassword, string userType, Guid userId, out Errc ec) =>
        _checkAndChangePasswordUserDelegate(_interop.instance, newPassword, oldPassword, userType, userId, out ec);

    public void CheckAndChangePasswordUser(string newPassword, string oldPassword, string userType, Guid userId)
    {
        CheckAndChangePasswordUser(newPassword, oldPassword, userType, userId, out var ec);
        Errc.ThrowError(ec);
    }

    /// <summary>
    /// Takes the user type, id and passwordHash. Logout has exactly the same parameter list but
    /// uses its own slot.
    /// </summary>
    public void Login(string userType, Guid userId, string passwordHash, out Errc ec) =>
        _loginDelegate(_interop.instance, userType, userId, passwordHash, out ec);

    public void Login(string userType, Guid userId, string passwordHash)
    {
        Login(userType, userId, passwordHash, out var ec);
        Errc.ThrowError(ec);
    }

    /// <summary>
    /// No input. The current user comes back as a CoreObjectMarshal.
    /// </summary>
    public CoreObjectMarshal GetCurrentUser(out Errc ec) =>
        _getCurrentUserDelegate(_interop.instance, out ec);

    public CoreObjectMarshal GetCurrentUser()
    {
        var result = GetCurrentUser(out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Uses a uint stateGroup and a byte state, unlike GetStateImage's int group.
    /// </summary>
    public StringMarshal GetStateDescription(string type, uint stateGroup, byte state, out Errc ec) =>
        _getStateDescriptionDelegate(_interop.instance, type, stateGroup, state, out ec);

    public StringMarshal GetStateDescription(string type, uint stateGroup, byte state)
    {
        var result = GetStateDescription(type, stateGroup, state, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Same parameters as Login, forwarded to the logout slot.
    /// </summary>
    public void Logout(string userType, Guid userId, string passwordHash, out Errc ec) =>
        _logoutDelegate(_interop.instance, userType, userId, passwordHash, out ec);

    public void Logout(string userType, Guid userId, string passwordHash)
    {
        Logout(userType, userId, passwordHash, out var ec);
        Errc.ThrowError(ec);
    }

    /// <summary>
    /// Rights Guid in, collection of user objects out.
    /// </summary>
    public ObjectCollectionMarshal GetUsersByRights(Guid rightsId, out Errc ec) =>
        _getUsersByRightsDelegate(_interop.instance, rightsId, out ec);

    public ObjectCollectionMarshal GetUsersByRights(Guid rightsId)
    {
        var result = GetUsersByRights(rightsId, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Returns a StatesMarshal. SetObjectStates accepts the same type through
    /// Arg&lt;StatesMarshal&gt;, so a read-modify-write cycle fits these two calls.
    /// </summary>
    public StatesMarshal GetObjectStates(string objType, Guid id, out Errc ec) =>
        _getObjectStatesDelegate(_interop.instance, objType, id, out ec);

    public StatesMarshal GetObjectStates(string objType, Guid id)
    {
        var result = GetObjectStates(objType, id, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Sends objType, id and the wrapped states object, in that order.
    /// </summary>
    public void SetObjectStates(string objType, Guid id, Arg<StatesMarshal> objStates, out Errc ec) =>
        _setObjectStatesDelegate(_interop.instance, objType, id, objStates.marshalObject, out ec);

    public void SetObjectStates(string objType, Guid id, Arg<StatesMarshal> objStates)
    {
        SetObjectStates(objType, id, objStates, out var ec);
        Errc.ThrowError(ec);
    }

    /// <summary>
    /// Takes only objType and returns a StatesGroupsMarshal.
    /// </summary>
    public StatesGroupsMarshal GetStatesGroups(string objType, out Errc ec) =>
        _getStatesGroupsDelegate(_interop.instance, objType, out ec);

    public StatesGroupsMarshal GetStatesGroups(string objType)
    {
        var result = GetStatesGroups(objType, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Factory for an empty-or-default ParamsMarshal from native code. Whatever it contains is
    /// decided on the native side.
    /// </summary>
    public ParamsMarshal CreateParams(out Errc ec) =>
        _createParamsDelegate(_interop.instance, out ec);

    public ParamsMarshal CreateParams()
    {
        var result = CreateParams(out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// excludedLinkedId comes third, between linkingId and prototype. It is a Guid, so it cannot be
    /// confused with the string arguments.
    /// </summary>
    public StringCollectionMarshal GetLinksDataByPrototype(string linkingType, Guid linkingId, Guid excludedLinkedId, string prototype, out Errc ec) =>
        _getLinksDataByPrototypeDelegate(_interop.instance, linkingType, linkingId, excludedLinkedId, prototype, out ec);

    public StringCollectionMarshal GetLinksDataByPrototype(string linkingType, Guid linkingId, Guid excludedLinkedId, string prototype)
    {
        var result = GetLinksDataByPrototype(linkingType, linkingId, excludedLinkedId, prototype, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// No input. Returns a StringMarshal.
    /// </summary>
    public StringMarshal GetSubsystem(out Errc ec) =>
        _getSubsystemDelegate(_interop.instance, out ec);

    public StringMarshal GetSubsystem()
    {
        var result = GetSubsystem(out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Returns a LinksMarshal, unlike GetLinksByType, which takes the same two arguments and
    /// returns an ObjectCollectionMarshal.
    /// </summary>
    public LinksMarshal GetLinksByLinkingObject(string linkingType, Guid linkingId, out Errc ec) =>
        _getLinksByLinkingObjectDelegate(_interop.instance, linkingType, linkingId, out ec);

    public LinksMarshal GetLinksByLinkingObject(string linkingType, Guid linkingId)
    {
        var result = GetLinksByLinkingObject(linkingType, linkingId, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Mirror of GetLinksByLinkingObject from the linked side, with its own slot.
    /// </summary>
    public LinksMarshal GetLinksByLinkedObject(string linkedType, Guid linkedId, out Errc ec) =>
        _getLinksByLinkedObjectDelegate(_interop.instance, linkedType, linkedId, out ec);

    public LinksMarshal GetLinksByLinkedObject(string linkedType, Guid linkedId)
    {
        var result = GetLinksByLinkedObject(linkedType, linkedId, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Parent type first, child type second. Only types are involved, with no ids.
    /// </summary>
    public int GetMaxChildCountByObjectsTypes(string parentType, string childType, out Errc ec) =>
        _getMaxChildCountByObjectsTypesDelegate(_interop.instance, parentType, childType, out ec);

    public int GetMaxChildCountByObjectsTypes(string parentType, string childType)
    {
        var result = GetMaxChildCountByObjectsTypes(parentType, childType, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Sends parentType, parentId and childType. Returns a bool whose failure in this form is
    /// reported only through ec.
    /// </summary>
    public bool CanCreateChild(string parentType, Guid parentId, string childType, out Errc ec) =>
        _canCreateChildDelegate(_interop.instance, parentType, parentId, childType, out ec);

    public bool CanCreateChild(string parentType, Guid parentId, string childType)
    {
        var result = CanCreateChild(parentType, parentId, childType, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Same arguments as CanCreateChild, but returns an int.
    /// </summary>
    public int GetAllChildrenCount(string parentType, Guid parentId, string childType, out Errc ec) =>
        _getAllChildrenCountDelegate(_interop.instance, parentType, parentId, childType, out ec);

    public int GetAllChildrenCount(string parentType, Guid parentId, string childType)
    {
        var result = GetAllChildrenCount(parentType, parentId, childType, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Type in, additional table names out as a StringCollectionMarshal.
    /// </summary>
    public StringCollectionMarshal GetAdditionalTableNames(string type, out Errc ec) =>
        _getAdditionalTableNamesDelegate(_interop.instance, type, out ec);

    public StringCollectionMarshal GetAdditionalTableNames(string type)
    {
        var result = GetAdditionalTableNames(type, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// No input. Returns the root types.
    /// </summary>
    public StringCollectionMarshal GetRootTypes(out Errc ec) =>
        _getRootTypesDelegate(_interop.instance, out ec);

    public StringCollectionMarshal GetRootTypes()
    {
        var result = GetRootTypes(out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Takes a linked type and returns the linking types as strings.
    /// </summary>
    public StringCollectionMarshal GetPossibleLinkingTypes(string linkedType, out Errc ec) =>
        _getPossibleLinkingTypesDelegate(_interop.instance, linkedType, out ec);

    public StringCollectionMarshal GetPossibleLinkingTypes(string linkedType)
    {
        var result = GetPossibleLinkingTypes(linkedType, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// The four methods from here start from one object and filter the other side. Those beginning
    /// with the linked object take linkedType and linkedId first and the linking filter last.
    /// </summary>
    public ObjectCollectionMarshal GetLinkedObjectsByLinkingAndType(string linkingType, Guid linkingId, string linkedType, out Errc ec) =>
        _getLinkedObjectsByLinkingAndTypeDelegate(_interop.instance, linkingType, linkingId, linkedType, out ec);

    public ObjectCollectionMarshal GetLinkedObjectsByLinkingAndType(string linkingType, Guid linkingId, string linkedType)
    {
        var result = GetLinkedObjectsByLinkingAndType(linkingType, linkingId, linkedType, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// linkedType and linkedId come first here, then linkingType, which is the reverse of the
    /// method above.
    /// </summary>
    public ObjectCollectionMarshal GetLinkingObjectsByLinkedAndType(string linkedType, Guid linkedId, string linkingType, out Errc ec) =>
        _getLinkingObjectsByLinkedAndTypeDelegate(_interop.instance, linkedType, linkedId, linkingType, out ec);

    public ObjectCollectionMarshal GetLinkingObjectsByLinkedAndType(string linkedType, Guid linkedId, string linkingType)
    {
        var result = GetLinkingObjectsByLinkedAndType(linkedType, linkedId, linkingType, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Filters by linkedPrototype instead of a type. The order is linkingType, linkingId, then
    /// prototype.
    /// </summary>
    public ObjectCollectionMarshal GetLinkedObjectsByLinkingAndPrototype(string linkingType, Guid linkingId, string linkedPrototype, out Errc ec) =>
        _getLinkedObjectsByLinkingAndPrototypeDelegate(_interop.instance, linkingType, linkingId, linkedPrototype, out ec);

    public ObjectCollectionMarshal GetLinkedObjectsByLinkingAndPrototype(string linkingType, Guid linkingId, string linkedPrototype)
    {
        var result = GetLinkedObjectsByLinkingAndPrototype(linkingType, linkingId, linkedPrototype, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// linkedType and linkedId first, then linkingPrototype.
    /// </summary>
    public ObjectCollectionMarshal GetLinkingObjectsByLinkedAndPrototype(string linkedType, Guid linkedId, string linkingPrototype, out Errc ec) =>
        _getLinkingObjectsByLinkedAndPrototypeDelegate(_interop.instance, linkedType, linkedId, linkingPrototype, out ec);

    public ObjectCollectionMarshal GetLinkingObjectsByLinkedAndPrototype(string linkedType, Guid linkedId, string linkingPrototype)
    {
        var result = GetLinkingObjectsByLinkedAndPrototype(linkedType, linkedId, linkingPrototype, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Same argument shape as GetLinkedObjectsByLinkingAndType, but returns a LinksMarshal.
    /// </summary>
    public LinksMarshal GetLinksByLinkingObjectAndType(string linkingType, Guid linkingId, string linkedType, out Errc ec) =>
        _getLinksByLinkingObjectAndTypeDelegate(_interop.instance, linkingType, linkingId, linkedType, out ec);

    public LinksMarshal GetLinksByLinkingObjectAndType(string linkingType, Guid linkingId, string linkedType)
    {
        var result = GetLinksByLinkingObjectAndType(linkingType, linkingId, linkedType, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Linked pair first, then linkingType, returning a LinksMarshal.
    /// </summary>
    public LinksMarshal GetLinksByLinkedObjectAndType(string linkedType, Guid linkedId, string linkingType, out Errc ec) =>
        _getLinksByLinkedObjectAndTypeDelegate(_interop.instance, linkedType, linkedId, linkingType, out ec);

    public LinksMarshal GetLinksByLinkedObjectAndType(string linkedType, Guid linkedId, string linkingType)
    {
        var result = GetLinksByLinkedObjectAndType(linkedType, linkedId, linkingType, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Linking pair first, then linkedPrototype.
    /// </summary>
    public LinksMarshal GetLinksByLinkingObjectAndPrototype(string linkingType, Guid linkingId, string linkedPrototype, out Errc ec) =>
        _getLinksByLinkingObjectAndPrototypeDelegate(_interop.instance, linkingType, linkingId, linkedPrototype, out ec);

    public LinksMarshal GetLinksByLinkingObjectAndPrototype(string linkingType, Guid linkingId, string linkedPrototype)
    {
        var result = GetLinksByLinkingObjectAndPrototype(linkingType, linkingId, linkedPrototype, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Linked pair first, then linkingPrototype.
    /// </summary>
    public LinksMarshal GetLinksByLinkedObjectAndPrototype(string linkedType, Guid linkedId, string linkingPrototype, out Errc ec) =>
        _getLinksByLinkedObjectAndPrototypeDelegate(_interop.instance, linkedType, linkedId, linkingPrototype, out ec);

    public LinksMarshal GetLinksByLinkedObjectAndPrototype(string linkedType, Guid linkedId, string linkingPrototype)
    {
        var result = GetLinksByLinkedObjectAndPrototype(linkedType, linkedId, linkingPrototype, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// The three GetSystemConfigParam methods share a paramName argument and differ by result type.
    /// This one returns a bool, and in this form a failure is not the same as false.
    /// </summary>
    public bool GetSystemConfigParamBool(string paramName, out Errc ec) =>
        _getSystemConfigParamBoolDelegate(_interop.instance, paramName, out ec);

    public bool GetSystemConfigParamBool(string paramName)
    {
        var result = GetSystemConfigParamBool(paramName, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Returns the config value as an int.
    /// </summary>
    public int GetSystemConfigParamInt32(string paramName, out Errc ec) =>
        _getSystemConfigParamInt32Delegate(_interop.instance, paramName, out ec);

    public int GetSystemConfigParamInt32(string paramName)
    {
        var result = GetSystemConfigParamInt32(paramName, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Returns the config value as a StringMarshal.
    /// </summary>
    public StringMarshal GetSystemConfigParamString(string paramName, out Errc ec) =>
        _getSystemConfigParamStringDelegate(_interop.instance, paramName, out ec);

    public StringMarshal GetSystemConfigParamString(string paramName)
    {
        var result = GetSystemConfigParamString(paramName, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// No input. The auto-login user comes back as a CoreObjectMarshal.
    /// </summary>
    public CoreObjectMarshal GetAutoLoginUser(out Errc ec) =>
        _getAutoLoginUserDelegate(_interop.instance, out ec);

    public CoreObjectMarshal GetAutoLoginUser()
    {
        var result = GetAutoLoginUser(out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Takes the user type and id. No password is sent, unlike ChangeCurrentUser.
    /// </summary>
    public void SetAutoLoginUser(string userType, Guid userId, out Errc ec) =>
        _setAutoLoginUserDelegate(_interop.instance, userType, userId, out ec);

    public void SetAutoLoginUser(string userType, Guid userId)
    {
        SetAutoLoginUser(userType, userId, out var ec);
        Errc.ThrowError(ec);
    }

    /// <summary>
    /// Same parameter list as Login and Logout, but a separate slot.
    /// </summary>
    public void ChangeCurrentUser(string userType, Guid userId, string passwordHash, out Errc ec) =>
        _changeCurrentUserDelegate(_interop.instance, userType, userId, passwordHash, out ec);

    public void ChangeCurrentUser(string userType, Guid userId, string passwordHash)
    {
        ChangeCurrentUser(userType, userId, passwordHash, out var ec);
        Errc.ThrowError(ec);
    }

    /// <summary>
    /// Sends type, id, tableName and the wrapped params. GetContinuousTableDefaultParams returns a
    /// ParamsMarshal that fits this argument.
    /// </summary>
    public void AddContinuousValue(string type, Guid id, string tableName, Arg<ParamsMarshal> @params, out Errc ec) =>
        _addContinuousValueDelegate(_interop.instance, type, id, tableName, @params.marshalObject, out ec);

    public void AddContinuousValue(string type, Guid id, string tableName, Arg<ParamsMarshal> @params)
    {
        AddContinuousValue(type, id, tableName, @params, out var ec);
        Errc.ThrowError(ec);
    }

    /// <summary>
    /// Returns a Guid. The same caution applies: check ec before trusting it in this form.
    /// </summary>
    public Guid GetObjectCompId(string objType, Guid id, out Errc ec) =>
        _getObjectCompIdDelegate(_interop.instance, objType, id, out ec);

    public Guid GetObjectCompId(string objType, Guid id)
    {
        var result = GetObjectCompId(objType, id, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Computer Guid in, user objects out.
    /// </summary>
    public ObjectCollectionMarshal GetUsersByCompId(Guid compId, out Errc ec) =>
        _getUsersByCompIdDelegate(_interop.instance, compId, out ec);

    public ObjectCollectionMarshal GetUsersByCompId(Guid compId)
    {
        var result = GetUsersByCompId(compId, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// No filter. Returns every user the native side reports.
    /// </summary>
    public ObjectCollectionMarshal GetUsers(out Errc ec) =>
        _getUsersDelegate(_interop.instance, out ec);

    public ObjectCollectionMarshal GetUsers()
    {
        var result = GetUsers(out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// No input. Returns a StringMarshal.
    /// </summary>
    public StringMarshal UnsafeSqlGetNameDbms(out Errc ec) =>
        _unsafeSqlGetNameDbmsDelegate(_interop.instance, out ec);

    public StringMarshal UnsafeSqlGetNameDbms()
    {
        var result = UnsafeSqlGetNameDbms(out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// GetCompName and GetCompIp both take a compId and return a StringMarshal, through different
    /// slots.
    /// </summary>
    public StringMarshal GetCompName(Guid compId, out Errc ec) =>
        _getCompNameDelegate(_interop.instance, compId, out ec);

    public StringMarshal GetCompName(Guid compId)
    {
        var result = GetCompName(compId, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    public StringMarshal GetCompIp(Guid compId, out Errc ec) =>
        _getCompIpDelegate(_interop.instance, compId, out ec);

    public StringMarshal GetCompIp(Guid compId)
    {
        var result = GetCompIp(compId, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Type in, StringMarshal out.
    /// </summary>
    public StringMarshal GetMetaByType(string type, out Errc ec) =>
        _getMetaByTypeDelegate(_interop.instance, type, out ec);

    public StringMarshal GetMetaByType(string type)
    {
        var result = GetMetaByType(type, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Same (type, name) signature as CreateSystemObject but a separate slot.
    /// </summary>
    public CoreObjectMarshal CreateGlobalObject(string type, string name, out Errc ec) =>
        _createGlobalObjectDelegate(_interop.instance, type, name, out ec);

    public CoreObjectMarshal CreateGlobalObject(string type, string name)
    {
        var result = CreateGlobalObject(type, name, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Referrer pair first, then reference pair, then data. SetReferenceData uses the same order.
    /// </summary>
    public void AddObjReference(string referrerType, Guid referrerId, string referenceType, Guid referenceId, string data, out Errc ec) =>
        _addObjReferenceDelegate(_interop.instance, referrerType, referrerId, referenceType, referenceId, data, out ec);

    public void AddObjReference(string referrerType, Guid referrerId, string referenceType, Guid referenceId, string data)
    {
        AddObjReference(referrerType, referrerId, referenceType, referenceId, data, out var ec);
        Errc.ThrowError(ec);
    }

    /// <summary>
    /// Same four-value key as GetReferenceData, with no data argument.
    /// </summary>
    public void DeleteObjReference(string referrerType, Guid referrerId, string referenceType, Guid referenceId, out Errc ec) =>
        _deleteObjReferenceDelegate(_interop.instance, referrerType, referrerId, referenceType, referenceId, out ec);

    public void DeleteObjReference(string referrerType, Guid referrerId, string referenceType, Guid referenceId)
    {
        DeleteObjReference(referrerType, referrerId, referenceType, referenceId, out var ec);
        Errc.ThrowError(ec);
    }

    /// <summary>
    /// Two-argument lookup through _getReferencedObjectsDelegate. Adding a referenceType selects
    /// the numbered slot instead.
    /// </summary>
    public ObjectCollectionMarshal GetReferencedObjects(string referrerType, Guid referrerId, out Errc ec) =>
        _getReferencedObjectsDelegate(_interop.instance, referrerType, referrerId, out ec);

    public ObjectCollectionMarshal GetReferencedObjects(string referrerType, Guid referrerId)
    {
        var result = GetReferencedObjects(referrerType, referrerId, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Starts from the reference side. The three-argument overload further down adds referrerType
    /// as a filter.
    /// </summary>
    public ObjectCollectionMarshal GetReferrerObjects(string referenceType, Guid referenceId, out Errc ec) =>
        _getReferrerObjectsDelegate(_interop.instance, referenceType, referenceId, out ec);

    public ObjectCollectionMarshal GetReferrerObjects(string referenceType, Guid referenceId)
    {
        var result = GetReferrerObjects(referenceType, referenceId, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Referrer type in, possible reference types out.
    /// </summary>
    public StringCollectionMarshal GetPossibleReferenceTypes(string referrerType, out Errc ec) =>
        _getPossibleReferenceTypesDelegate(_interop.instance, referrerType, out ec);

    public StringCollectionMarshal GetPossibleReferenceTypes(string referrerType)
    {
        var result = GetPossibleReferenceTypes(referrerType, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Reference type in, possible referrer types out.
    /// </summary>
    public StringCollectionMarshal GetPossibleReferrerTypes(string referenceType, out Errc ec) =>
        _getPossibleReferrerTypesDelegate(_interop.instance, referenceType, out ec);

    public StringCollectionMarshal GetPossibleReferrerTypes(string referenceType)
    {
        var result = GetPossibleReferrerTypes(referenceType, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Returns the data stored for one referrer and reference pair as a StringMarshal.
    /// </summary>
    public StringMarshal GetReferenceData(string referrerType, Guid referrerId, string referenceType, Guid referenceId, out Errc ec) =>
        _getReferenceDataDelegate(_interop.instance, referrerType, referrerId, referenceType, referenceId, out ec);

    public StringMarshal GetReferenceData(string referrerType, Guid referrerId, string referenceType, Guid referenceId)
    {
        var result = GetReferenceData(referrerType, referrerId, referenceType, referenceId, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Same order as AddObjReference, but this call updates through its own slot.
    /// </summary>
    public void SetReferenceData(string referrerType, Guid referrerId, string referenceType, Guid referenceId, string data, out Errc ec) =>
        _setReferenceDataDelegate(_interop.instance, referrerType, referrerId, referenceType, referenceId, data, out ec);

    public void SetReferenceData(string referrerType, Guid referrerId, string referenceType, Guid referenceId, string data)
    {
        SetReferenceData(referrerType, referrerId, referenceType, referenceId, data, out var ec);
        Errc.ThrowError(ec);
    }

    /// <summary>
    /// Takes a uint stateGroup and a ushort state. The byte state used by GetStateImage would widen
    /// implicitly if passed here.
    /// </summary>
    public int GetStatePriority(string type, uint stateGroup, ushort state, out Errc ec) =>
        _getStatePriorityDelegate(_interop.instance, type, stateGroup, state, out ec);

    public int GetStatePriority(string type, uint stateGroup, ushort state)
    {
        var result = GetStatePriority(type, stateGroup, state, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Type in, global objects out. CreateGlobalObject makes objects of that kind.
    /// </summary>
    public ObjectCollectionMarshal GetGlobalObjects(string type, out Errc ec) =>
        _getGlobalObjectsDelegate(_interop.instance, type, out ec);

    public ObjectCollectionMarshal GetGlobalObjects(string type)
    {
        var result = GetGlobalObjects(type, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// No input. Returns the global types.
    /// </summary>
    public StringCollectionMarshal GetGlobalTypes(out Errc ec) =>
        _getGlobalTypesDelegate(_interop.instance, out ec);

    public StringCollectionMarshal GetGlobalTypes()
    {
        var result = GetGlobalTypes(out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Returns a UuidCollectionMarshal of computer Guids, not computer objects. GetComputers
    /// returns those.
    /// </summary>
    public UuidCollectionMarshal GetComputerIds(out Errc ec) =>
        _getComputerIdsDelegate(_interop.instance, out ec);

    public UuidCollectionMarshal GetComputerIds()
    {
        var result = GetComputerIds(out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Chain type in, new LinkChainMarshal out.
    /// </summary>
    public LinkChainMarshal CreateLinkChain(string chainType, out Errc ec) =>
        _createLinkChainDelegate(_interop.instance, chainType, out ec);

    public LinkChainMarshal CreateLinkChain(string chainType)
    {
        var result = CreateLinkChain(chainType, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Deletes by chain id alone. Nothing is returned besides ec.
    /// </summary>
    public void DeleteLinkChain(Guid chainId, out Errc ec) =>
        _deleteLinkChainDelegate(_interop.instance, chainId, out ec);

    public void DeleteLinkChain(Guid chainId)
    {
        DeleteLinkChain(chainId, out var ec);
        Errc.ThrowError(ec);
    }

    /// <summary>
    /// Chain id in, a single LinkChainMarshal out.
    /// </summary>
    public LinkChainMarshal GetLinkChainById(Guid chainId, out Errc ec) =>
        _getLinkChainByIdDelegate(_interop.instance, chainId, out ec);

    public LinkChainMarshal GetLinkChainById(Guid chainId)
    {
        var result = GetLinkChainById(chainId, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// The three lookups return a LinkChainCollectionMarshal and filter by chain type, by object,
    /// or by both.
    /// </summary>
    public LinkChainCollectionMarshal GetLinkChainsByType(string chainType, out Errc ec) =>
        _getLinkChainsByTypeDelegate(_interop.instance, chainType, out ec);

    public LinkChainCollectionMarshal GetLinkChainsByType(string chainType)
    {
        var result = GetLinkChainsByType(chainType, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Object type and id, with no chain type.
    /// </summary>
    public LinkChainCollectionMarshal GetLinkChainsByObj(string objType, Guid objId, out Errc ec) =>
        _getLinkChainsByObjDelegate(_interop.instance, objType, objId, out ec);

    public LinkChainCollectionMarshal GetLinkChainsByObj(string objType, Guid objId)
    {
        var result = GetLinkChainsByObj(objType, objId, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// chainType first, then the object pair.
    /// </summary>
    public LinkChainCollectionMarshal GetLinkChainsByTypeAndObj(string chainType, string objType, Guid objId, out Errc ec) =>
        _getLinkChainsByTypeAndObjDelegate(_interop.instance, chainType, objType, objId, out ec);

    public LinkChainCollectionMarshal GetLinkChainsByTypeAndObj(string chainType, string objType, Guid objId)
    {
        var result = GetLinkChainsByTypeAndObj(chainType, objType, objId, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Returns an empty-or-native-initialised StringCollectionMarshal that callers can pass to
    /// GetPaths or GetObjectsCount.
    /// </summary>
    public StringCollectionMarshal CreateStringCollection(out Errc ec) =>
        _createStringCollectionDelegate(_interop.instance, out ec);

    public StringCollectionMarshal CreateStringCollection()
    {
        var result = CreateStringCollection(out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Returns a StringTableMarshal, the only method here with that result type.
    /// </summary>
    public StringTableMarshal GetPossibleLinkChains(string type, out Errc ec) =>
        _getPossibleLinkChainsDelegate(_interop.instance, type, out ec);

    public StringTableMarshal GetPossibleLinkChains(string type)
    {
        var result = GetPossibleLinkChains(type, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Takes a uint platform type, not a string.
    /// </summary>
    public StringCollectionMarshal GetTypesByPlatformType(uint platformType, out Errc ec) =>
        _getTypesByPlatformTypeDelegate(_interop.instance, platformType, out ec);

    public StringCollectionMarshal GetTypesByPlatformType(uint platformType)
    {
        var result = GetTypesByPlatformType(platformType, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Three-argument overload through _getReferencedObjects1Delegate. referenceType narrows the
    /// result. Because it is a string, it cannot be confused with the out form, which needs the out
    /// keyword.
    /// </summary>
    public ObjectCollectionMarshal GetReferencedObjects(string referrerType, Guid referrerId, string referenceType, out Errc ec) =>
        _getReferencedObjects1Delegate(_interop.instance, referrerType, referrerId, referenceType, out ec);

    public ObjectCollectionMarshal GetReferencedObjects(string referrerType, Guid referrerId, string referenceType)
    {
        var result = GetReferencedObjects(referrerType, referrerId, referenceType, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Reference pair first, then the referrerType filter, through the numbered slot.
    /// </summary>
    public ObjectCollectionMarshal GetReferrerObjects(string referenceType, Guid referenceId, string referrerType, out Errc ec) =>
        _getReferrerObjects1Delegate(_interop.instance, referenceType, referenceId, referrerType, out ec);

    public ObjectCollectionMarshal GetReferrerObjects(string referenceType, Guid referenceId, string referrerType)
    {
        var result = GetReferrerObjects(referenceType, referenceId, referrerType, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Sends a session Guid and a data string and returns the reply as a StringMarshal.
    /// </summary>
    public StringMarshal LicenseExchange(Guid sessionId, string data, out Errc ec) =>
        _licenseExchangeDelegate(_interop.instance, sessionId, data, out ec);

    public StringMarshal LicenseExchange(Guid sessionId, string data)
    {
        var result = LicenseExchange(sessionId, data, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// No input. Returns an IncidentTypeCollectionMarshal.
    /// </summary>
    public IncidentTypeCollectionMarshal GetIncidentTypes(out Errc ec) =>
        _getIncidentTypesDelegate(_interop.instance, out ec);

    public IncidentTypeCollectionMarshal GetIncidentTypes()
    {
        var result = GetIncidentTypes(out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Incident type string in, name out.
    /// </summary>
    public StringMarshal GetNameByIncidentType(string type, out Errc ec) =>
        _getNameByIncidentTypeDelegate(_interop.instance, type, out ec);

    public StringMarshal GetNameByIncidentType(string type)
    {
        var result = GetNameByIncidentType(type, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Incident type string in, description out.
    /// </summary>
    public StringMarshal GetDescriptionByIncidentType(string type, out Errc ec) =>
        _getDescriptionByIncidentTypeDelegate(_interop.instance, type, out ec);

    public StringMarshal GetDescriptionByIncidentType(string type)
    {
        var result = GetDescriptionByIncidentType(type, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Type and data string in, new IncidentMarshal out.
    /// </summary>
    public IncidentMarshal CreateIncident(string type, string data, out Errc ec) =>
        _createIncidentDelegate(_interop.instance, type, data, out ec);

    public IncidentMarshal CreateIncident(string type, string data)
    {
        var result = CreateIncident(type, data, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Incident Guid in. Returns nothing besides ec.
    /// </summary>
    public void DeleteIncident(Guid id, out Errc ec) =>
        _deleteIncidentDelegate(_interop.instance, id, out ec);

    public void DeleteIncident(Guid id)
    {
        DeleteIncident(id, out var ec);
        Errc.ThrowError(ec);
    }

    /// <summary>
    /// Incident Guid in, single IncidentMarshal out.
    /// </summary>
    public IncidentMarshal GetIncident(Guid id, out Errc ec) =>
        _getIncidentDelegate(_interop.instance, id, out ec);

    public IncidentMarshal GetIncident(Guid id)
    {
        var result = GetIncident(id, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Filters incidents by a type string.
    /// </summary>
    public IncidentCollectionMarshal GetIncidentsByType(string type, out Errc ec) =>
        _getIncidentsByTypeDelegate(_interop.instance, type, out ec);

    public IncidentCollectionMarshal GetIncidentsByType(string type)
    {
        var result = GetIncidentsByType(type, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// No filter. Returns every incident the native side reports.
    /// </summary>
    public IncidentCollectionMarshal GetIncidents(out Errc ec) =>
        _getIncidentsDelegate(_interop.instance, out ec);

    public IncidentCollectionMarshal GetIncidents()
    {
        var result = GetIncidents(out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// The parentType overload goes to _getObjectsByType1Delegate. A call with two strings picks
    /// this one.
    /// </summary>
    public ObjectCollectionMarshal GetObjectsByType(string type, string parentType, out Errc ec) =>
        _getObjectsByType1Delegate(_interop.instance, type, parentType, out ec);

    public ObjectCollectionMarshal GetObjectsByType(string type, string parentType)
    {
        var result = GetObjectsByType(type, parentType, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Four-argument delete through _deleteObject1Delegate. The object pair comes first, then the
    /// parent pair.
    /// </summary>
    public void DeleteObject(string type, Guid id, string parentType, Guid parentId, out Errc ec) =>
        _deleteObject1Delegate(_interop.instance, type, id, parentType, parentId, out ec);

    public void DeleteObject(string type, Guid id, string parentType, Guid parentId)
    {
        DeleteObject(type, id, parentType, parentId, out var ec);
        Errc.ThrowError(ec);
    }

    /// <summary>
    /// Object type and id in, incidents for that object out.
    /// </summary>
    public IncidentCollectionMarshal GetIncidentsByObject(string objType, Guid objId, out Errc ec) =>
        _getIncidentsByObjectDelegate(_interop.instance, objType, objId, out ec);

    public IncidentCollectionMarshal GetIncidentsByObject(string objType, Guid objId)
    {
        var result = GetIncidentsByObject(objType, objId, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Message Guid in, incidents for that message out.
    /// </summary>
    public IncidentCollectionMarshal GetIncidentsByMessage(Guid msgId, out Errc ec) =>
        _getIncidentsByMessageDelegate(_interop.instance, msgId, out ec);

    public IncidentCollectionMarshal GetIncidentsByMessage(Guid msgId)
    {
        var result = GetIncidentsByMessage(msgId, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// The private-state methods mirror GetObjectStates and SetObjectStates through separate slots
    /// and use the same StatesMarshal type.
    /// </summary>
    public StatesMarshal GetPrivateObjectStates(string objType, Guid id, out Errc ec) =>
        _getPrivateObjectStatesDelegate(_interop.instance, objType, id, out ec);

    public StatesMarshal GetPrivateObjectStates(string objType, Guid id)
    {
        var result = GetPrivateObjectStates(objType, id, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Three-argument form without a user. The overload with userType and userId uses the numbered
    /// slot.
    /// </summary>
    public void SetPrivateObjectStates(string objType, Guid id, Arg<StatesMarshal> objStates, out Errc ec) =>
        _setPrivateObjectStatesDelegate(_interop.instance, objType, id, objStates.marshalObject, out ec);

    public void SetPrivateObjectStates(string objType, Guid id, Arg<StatesMarshal> objStates)
    {
        SetPrivateObjectStates(objType, id, objStates, out var ec);
        Errc.ThrowError(ec);
    }

    /// <summary>
    /// Private counterpart of GetStatesGroups.
    /// </summary>
    public StatesGroupsMarshal GetPrivateStatesGroups(string objType, out Errc ec) =>
        _getPrivateStatesGroupsDelegate(_interop.instance, objType, out ec);

    public StatesGroupsMarshal GetPrivateStatesGroups(string objType)
    {
        var result = GetPrivateStatesGroups(objType, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Same widths as GetStatePriority, a uint group and a ushort state, through the private slot.
    /// </summary>
    public int GetPrivateStatePriority(string type, uint stateGroup, ushort state, out Errc ec) =>
        _getPrivateStatePriorityDelegate(_interop.instance, type, stateGroup, state, out ec);

    public int GetPrivateStatePriority(string type, uint stateGroup, ushort state)
    {
        var result = GetPrivateStatePriority(type, stateGroup, state, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// No input. Returns every message group.
    /// </summary>
    public MessageGroupCollectionMarshal GetMessageGroups(out Errc ec) =>
        _getMessageGroupsDelegate(_interop.instance, out ec);

    public MessageGroupCollectionMarshal GetMessageGroups()
    {
        var result = GetMessageGroups(out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Looks a group up by int number. The name-based lookup below has its own slot.
    /// </summary>
    public MessageGroupMarshal GetMessageGroupByNumber(int number, out Errc ec) =>
        _getMessageGroupByNumberDelegate(_interop.instance, number, out ec);

    public MessageGroupMarshal GetMessageGroupByNumber(int number)
    {
        var result = GetMessageGroupByNumber(number, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Looks a group up by name string.
    /// </summary>
    public MessageGroupMarshal GetMessageGroupByName(string name, out Errc ec) =>
        _getMessageGroupByNameDelegate(_interop.instance, name, out ec);

    public MessageGroupMarshal GetMessageGroupByName(string name)
    {
        var result = GetMessageGroupByName(name, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// The four description lookups share the MsgDescriptionCollectionMarshal result and filter by
    /// nothing, type, int group, or type and group.
    /// </summary>
    public MsgDescriptionCollectionMarshal GetMessageDescriptions(out Errc ec) =>
        _getMessageDescriptionsDelegate(_interop.instance, out ec);

    public MsgDescriptionCollectionMarshal GetMessageDescriptions()
    {
        var result = GetMessageDescriptions(out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Filters by type string.
    /// </summary>
    public MsgDescriptionCollectionMarshal GetMessageDescriptionsByType(string type, out Errc ec) =>
        _getMessageDescriptionsByTypeDelegate(_interop.instance, type, out ec);

    public MsgDescriptionCollectionMarshal GetMessageDescriptionsByType(string type)
    {
        var result = GetMessageDescriptionsByType(type, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Filters by int group.
    /// </summary>
    public MsgDescriptionCollectionMarshal GetMessageDescriptionsByGroup(int group, out Errc ec) =>
        _getMessageDescriptionsByGroupDelegate(_interop.instance, group, out ec);

    public MsgDescriptionCollectionMarshal GetMessageDescriptionsByGroup(int group)
    {
        var result = GetMessageDescriptionsByGroup(group, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Type string first, then int group.
    /// </summary>
    public MsgDescriptionCollectionMarshal GetMessageDescriptionsByTypeGroup(string type, int group, out Errc ec) =>
        _getMessageDescriptionsByTypeGroupDelegate(_interop.instance, type, group, out ec);

    public MsgDescriptionCollectionMarshal GetMessageDescriptionsByTypeGroup(string type, int group)
    {
        var result = GetMessageDescriptionsByTypeGroup(type, group, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Takes the same (type, action) pair as GetMsgDescription, but returns a full
    /// MsgDescriptionMarshal rather than a string.
    /// </summary>
    public MsgDescriptionMarshal GetMessageDescriptionEntry(string type, int action, out Errc ec) =>
        _getMessageDescriptionEntryDelegate(_interop.instance, type, action, out ec);

    public MsgDescriptionMarshal GetMessageDescriptionEntry(string type, int action)
    {
        var result = GetMessageDescriptionEntry(type, action, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Message Guid and comment in. GetEventComment reads it back.
    /// </summary>
    public void SetEventComment(Guid msgId, string comment, out Errc ec) =>
        _setEventCommentDelegate(_interop.instance, msgId, comment, out ec);

    public void SetEventComment(Guid msgId, string comment)
    {
        SetEventComment(msgId, comment, out var ec);
        Errc.ThrowError(ec);
    }

    /// <summary>
    /// Message Guid in, comment out as a StringMarshal.
    /// </summary>
    public StringMarshal GetEventComment(Guid msgId, out Errc ec) =>
        _getEventCommentDelegate(_interop.instance, msgId, out ec);

    public StringMarshal GetEventComment(Guid msgId)
    {
        var result = GetEventComment(msgId, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Type in, int priority out. GetTypeGroupSortPriority does the same for a group.
    /// </summary>
    public int GetSortPriorityByType(string type, out Errc ec) =>
        _getSortPriorityByTypeDelegate(_interop.instance, type, out ec);

    public int GetSortPriorityByType(string type)
    {
        var result = GetSortPriorityByType(type, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// String overload. A null literal argument binds here because null converts to string but not
    /// to int.
    /// </summary>
    public IncidentTypeMarshal GetIncidentType(string type, out Errc ec) =>
        _getIncidentTypeDelegate(_interop.instance, type, out ec);

    public IncidentTypeMarshal GetIncidentType(string type)
    {
        var result = GetIncidentType(type, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// The int overload uses _getIncidentType1Delegate. For example, GetIncidentType(3) picks this
    /// slot and GetIncidentType("3") picks the string slot.
    /// </summary>
    public IncidentTypeMarshal GetIncidentType(int number, out Errc ec) =>
        _getIncidentType1Delegate(_interop.instance, number, out ec);

    public IncidentTypeMarshal GetIncidentType(int number)
    {
        var result = GetIncidentType(number, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// The DateTime is converted by the explicit cast to UnixTimestamp and then to long before
    /// crossing the boundary. Any handling of the DateTime's kind happens inside that conversion,
    /// not here.
    /// </summary>
    public IncidentCollectionMarshal GetIncidentsFromTime(DateTime from, out Errc ec) =>
        _getIncidentsFromTimeDelegate(_interop.instance, (long)(UnixTimestamp)from, out ec);

    /// <summary>
    /// The conversion runs inside the out form, so a failure raised by the UnixTimestamp cast
    /// surfaces before any native call.
    /// </summary>
    public IncidentCollectionMarshal GetIncidentsFromTime(DateTime from)
    {
        var result = GetIncidentsFromTime(from, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// GetSystemType and GetSystemName take no input and return a StringMarshal through separate
    /// slots.
    /// </summary>
    public StringMarshal GetSystemType(out Errc ec) =>
        _getSystemTypeDelegate(_interop.instance, out ec);

    public StringMarshal GetSystemType()
    {
        var result = GetSystemType(out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    public StringMarshal GetSystemName(out Errc ec) =>
        _getSystemNameDelegate(_interop.instance, out ec);

    public StringMarshal GetSystemName()
    {
        var result = GetSystemName(out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Type in, possible slave types out. GetPossibleMasterTypes uses the same shape.
    /// </summary>
    public StringCollectionMarshal GetPossibleSlaveTypes(string type, out Errc ec) =>
        _getPossibleSlaveTypesDelegate(_interop.instance, type, out ec);

    public StringCollectionMarshal GetPossibleSlaveTypes(string type)
    {
        var result = GetPossibleSlaveTypes(type, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Type in, possible master types out.
    /// </summary>
    public StringCollectionMarshal GetPossibleMasterTypes(string type, out Errc ec) =>
        _getPossibleMasterTypesDelegate(_interop.instance, type, out ec);

    public StringCollectionMarshal GetPossibleMasterTypes(string type)
    {
        var result = GetPossibleMasterTypes(type, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Sends type, id and the wrapped collection of parent types, and returns an
    /// ObjPathCollectionMarshal.
    /// </summary>
    public ObjPathCollectionMarshal GetPaths(string type, Guid id, Arg<StringCollectionMarshal> parentTypes, out Errc ec) =>
        _getPathsDelegate(_interop.instance, type, id, parentTypes.marshalObject, out ec);

    public ObjPathCollectionMarshal GetPaths(string type, Guid id, Arg<StringCollectionMarshal> parentTypes)
    {
        var result = GetPaths(type, id, parentTypes, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// IsKey and IsDemo are no-argument bool queries. In this form an error is reported only
    /// through ec.
    /// </summary>
    public bool IsKey(out Errc ec) =>
        _isKeyDelegate(_interop.instance, out ec);

    public bool IsKey()
    {
        var result = IsKey(out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    public bool IsDemo(out Errc ec) =>
        _isDemoDelegate(_interop.instance, out ec);

    public bool IsDemo()
    {
        var result = IsDemo(out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Same argument as SendMsg but the dispatch slot.
    /// </summary>
    public void DispatchMsg(Arg<MsgMarshal> msg, out Errc ec) =>
        _dispatchMsgDelegate(_interop.instance, msg.marshalObject, out ec);

    public void DispatchMsg(Arg<MsgMarshal> msg)
    {
        DispatchMsg(msg, out var ec);
        Errc.ThrowError(ec);
    }

    /// <summary>
    /// Sends type, additional table name and wrapped search data, and returns a
    /// ParamsCollectionMarshal.
    /// </summary>
    public ParamsCollectionMarshal AdditionalTableSearch(string type, string additionalTable, Arg<ParamsMarshal> searchData, out Errc ec) =>
        _additionalTableSearchDelegate(_interop.instance, type, additionalTable, searchData.marshalObject, out ec);

    public ParamsCollectionMarshal AdditionalTableSearch(string type, string additionalTable, Arg<ParamsMarshal> searchData)
    {
        var result = AdditionalTableSearch(type, additionalTable, searchData, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Returns a long state value straight from native code, with no interpretation here.
    /// </summary>
    public long GetCoreState(out Errc ec) =>
        _getCoreStateDelegate(_interop.instance, out ec);

    public long GetCoreState()
    {
        var result = GetCoreState(out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Four-argument overload through _subscribe1Delegate. The int action follows the type string.
    /// </summary>
    public void Subscribe(Arg<ObjectExtMarshal> obj, string subscribeType, int subscribeAction, out Errc ec) =>
        _subscribe1Delegate(_interop.instance, obj.marshalObject, subscribeType, subscribeAction, out ec);

    public void Subscribe(Arg<ObjectExtMarshal> obj, string subscribeType, int subscribeAction)
    {
        Subscribe(obj, subscribeType, subscribeAction, out var ec);
        Errc.ThrowError(ec);
    }

    /// <summary>
    /// Action-taking unsubscribe through _unsubscribe1Delegate.
    /// </summary>
    public void Unsubscribe(Arg<ObjectExtMarshal> obj, string unsubscribeType, int unsubscribeAction, out Errc ec) =>
        _unsubscribe1Delegate(_interop.instance, obj.marshalObject, unsubscribeType, unsubscribeAction, out ec);

    public void Unsubscribe(Arg<ObjectExtMarshal> obj, string unsubscribeType, int unsubscribeAction)
    {
        Unsubscribe(obj, unsubscribeType, unsubscribeAction, out var ec);
        Errc.ThrowError(ec);
    }

    /// <summary>
    /// The four GetObjectsCount overloads are told apart by argument types. (string) uses the plain
    /// slot, (string, Guid) uses 1, (collection) uses 2, and (collection, Guid) uses 3.
    /// </summary>
    public int GetObjectsCount(string type, out Errc ec) =>
        _getObjectsCountDelegate(_interop.instance, type, out ec);

    public int GetObjectsCount(string type)
    {
        var result = GetObjectsCount(type, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Adds a compId after a single type and uses _getObjectsCount1Delegate.
    /// </summary>
    public int GetObjectsCount(string type, Guid compId, out Errc ec) =>
        _getObjectsCount1Delegate(_interop.instance, type, compId, out ec);

    public int GetObjectsCount(string type, Guid compId)
    {
        var result = GetObjectsCount(type, compId, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Takes a wrapped string collection of types and uses _getObjectsCount2Delegate.
    /// </summary>
    public int GetObjectsCount(Arg<StringCollectionMarshal> types, out Errc ec) =>
        _getObjectsCount2Delegate(_interop.instance, types.marshalObject, out ec);

    public int GetObjectsCount(Arg<StringCollectionMarshal> types)
    {
        var result = GetObjectsCount(types, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Collection plus compId uses _getObjectsCount3Delegate.
    /// </summary>
    public int GetObjectsCount(Arg<StringCollectionMarshal> types, Guid compId, out Errc ec) =>
        _getObjectsCount3Delegate(_interop.instance, types.marshalObject, compId, out ec);

    public int GetObjectsCount(Arg<StringCollectionMarshal> types, Guid compId)
    {
        var result = GetObjectsCount(types, compId, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Same two type strings as GetLinkingByObjectTypes, but returns a LinksMarshal through its own
    /// slot.
    /// </summary>
    public LinksMarshal GetLinksByObjectTypes(string linkingType, string linkedType, out Errc ec) =>
        _getLinksByObjectTypesDelegate(_interop.instance, linkingType, linkedType, out ec);

    public LinksMarshal GetLinksByObjectTypes(string linkingType, string linkedType)
    {
        var result = GetLinksByObjectTypes(linkingType, linkedType, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Adds userType and userId after the states and uses _setPrivateObjectStates1Delegate.
    /// </summary>
    public void SetPrivateObjectStates(string objType, Guid id, Arg<StatesMarshal> objStates, string userType, Guid userId, out Errc ec) =>
        _setPrivateObjectStates1Delegate(_interop.instance, objType, id, objStates.marshalObject, userType, userId, out ec);

    public void SetPrivateObjectStates(string objType, Guid id, Arg<StatesMarshal> objStates, string userType, Guid userId)
    {
        SetPrivateObjectStates(objType, id, objStates, userType, userId, out var ec);
        Errc.ThrowError(ec);
    }

    /// <summary>
    /// Type in, group string out. GetTypesByGroup goes the other way.
    /// </summary>
    public StringMarshal GetGroupByType(string type, out Errc ec) =>
        _getGroupByTypeDelegate(_interop.instance, type, out ec);

    public StringMarshal GetGroupByType(string type)
    {
        var result = GetGroupByType(type, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Group string in, member types out.
    /// </summary>
    public StringCollectionMarshal GetTypesByGroup(string group, out Errc ec) =>
        _getTypesByGroupDelegate(_interop.instance, group, out ec);

    public StringCollectionMarshal GetTypesByGroup(string group)
    {
        var result = GetTypesByGroup(group, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Group in, name out as a StringMarshal.
    /// </summary>
    public StringMarshal GetTypeGroupName(string group, out Errc ec) =>
        _getTypeGroupNameDelegate(_interop.instance, group, out ec);

    public StringMarshal GetTypeGroupName(string group)
    {
        var result = GetTypeGroupName(group, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Group in, int sort priority out.
    /// </summary>
    public int GetTypeGroupSortPriority(string group, out Errc ec) =>
        _getTypeGroupSortPriorityDelegate(_interop.instance, group, out ec);

    public int GetTypeGroupSortPriority(string group)
    {
        var result = GetTypeGroupSortPriority(group, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// No input. Returns the group strings.
    /// </summary>
    public StringCollectionMarshal GetTypeGroups(out Errc ec) =>
        _getTypeGroupsDelegate(_interop.instance, out ec);

    public StringCollectionMarshal GetTypeGroups()
    {
        var result = GetTypeGroups(out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Parent pair and childType in, LinksMarshal out.
    /// </summary>
    public LinksMarshal GetChildLinks(string parentType, Guid parentId, string childType, out Errc ec) =>
        _getChildLinksDelegate(_interop.instance, parentType, parentId, childType, out ec);

    public LinksMarshal GetChildLinks(string parentType, Guid parentId, string childType)
    {
        var result = GetChildLinks(parentType, parentId, childType, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Child pair in, parent links out. No parent type filter is sent.
    /// </summary>
    public LinksMarshal GetParentLinks(string childType, Guid childId, out Errc ec) =>
        _getParentLinksDelegate(_interop.instance, childType, childId, out ec);

    public LinksMarshal GetParentLinks(string childType, Guid childId)
    {
        var result = GetParentLinks(childType, childId, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Two type strings and no ids, returning a LinksMarshal.
    /// </summary>
    public LinksMarshal GetParentChildLinks(string parentType, string childType, out Errc ec) =>
        _getParentChildLinksDelegate(_interop.instance, parentType, childType, out ec);

    public LinksMarshal GetParentChildLinks(string parentType, string childType)
    {
        var result = GetParentChildLinks(parentType, childType, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Computer Guid in, single ComputerMarshal out.
    /// </summary>
    public ComputerMarshal GetComputer(Guid compId, out Errc ec) =>
        _getComputerDelegate(_interop.instance, compId, out ec);

    public ComputerMarshal GetComputer(Guid compId)
    {
        var result = GetComputer(compId, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// No input. Returns a ComputerCollectionMarshal.
    /// </summary>
    public ComputerCollectionMarshal GetComputers(out Errc ec) =>
        _getComputersDelegate(_interop.instance, out ec);

    public ComputerCollectionMarshal GetComputers()
    {
        var result = GetComputers(out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Referrer type first, then reference type, with no ids.
    /// </summary>
    public LinksMarshal GetReferenceLinks(string referrerType, string referenceType, out Errc ec) =>
        _getReferenceLinksDelegate(_interop.instance, referrerType, referenceType, out ec);

    public LinksMarshal GetReferenceLinks(string referrerType, string referenceType)
    {
        var result = GetReferenceLinks(referrerType, referenceType, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Type in, default ParamsMarshal out.
    /// </summary>
    public ParamsMarshal GetObjectDefaultParams(string type, out Errc ec) =>
        _getObjectDefaultParamsDelegate(_interop.instance, type, out ec);

    public ParamsMarshal GetObjectDefaultParams(string type)
    {
        var result = GetObjectDefaultParams(type, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Type and table name in. GetContinuousTableDefaultParams has the same shape through another
    /// slot.
    /// </summary>
    public ParamsMarshal GetAdditionalTableDefaultParams(string type, string tableName, out Errc ec) =>
        _getAdditionalTableDefaultParamsDelegate(_interop.instance, type, tableName, out ec);

    public ParamsMarshal GetAdditionalTableDefaultParams(string type, string tableName)
    {
        var result = GetAdditionalTableDefaultParams(type, tableName, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Its ParamsMarshal result fits the params argument of AddContinuousValue for the same type
    /// and table.
    /// </summary>
    public ParamsMarshal GetContinuousTableDefaultParams(string type, string tableName, out Errc ec) =>
        _getContinuousTableDefaultParamsDelegate(_interop.instance, type, tableName, out ec);

    public ParamsMarshal GetContinuousTableDefaultParams(string type, string tableName)
    {
        var result = GetContinuousTableDefaultParams(type, tableName, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// No input. Returns a new AdditionalTableCollectionMarshal.
    /// </summary>
    public AdditionalTableCollectionMarshal CreateAdditionalTableCollection(out Errc ec) =>
        _createAdditionalTableCollectionDelegate(_interop.instance, out ec);

    public AdditionalTableCollectionMarshal CreateAdditionalTableCollection()
    {
        var result = CreateAdditionalTableCollection(out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// Group in, description out as a StringMarshal.
    /// </summary>
    public StringMarshal GetTypeGroupDescription(string group, out Errc ec) =>
        _getTypeGroupDescriptionDelegate(_interop.instance, group, out ec);

    public StringMarshal GetTypeGroupDescription(string group)
    {
        var result = GetTypeGroupDescription(group, out var ec);
        Errc.ThrowError(ec);
        return result;
    }

    /// <summary>
    /// No input. Returns a ConfigMarshal. This is the last pair, resolved from the last slot.
    /// </summary>
    public ConfigMarshal GetConfig(out Errc ec) =>
        _getConfigDelegate(_interop.instance, out ec);

    public ConfigMarshal GetConfig()
    {
        var result = GetConfig(out var ec);
        Errc.ThrowError(ec);
        return result;
    }
}

/*
 * Exposes the managed implementations of the core methods to native callers as one table of
 * function pointers. Each method is first wrapped in a delegate held in a public static field.
 * Each delegate is then turned into an unmanaged entry point with
 * Marshal.GetFunctionPointerForDelegate and stored in a CoreVTable, whose three base entries sit
 * in a nested BaseVTable. All of this runs once, in the type initializer, in declaration order:
 * the delegate fields first, then interopTable, then interopTablePtr from MakeTablePtr. The static
 * fields are what keep the delegates reachable, so each pointer stays callable only while its
 * field still holds the delegate the pointer was made from.
 */
using System.Runtime.InteropServices;

namespace Drasazo.Interop;

public static partial class CoreMethodsTable
{
    /// <summary>
    /// A function pointer from Marshal.GetFunctionPointerForDelegate does not keep its delegate
    /// alive. Storing the delegate in a static field roots it for the lifetime of the app domain,
    /// so native code can keep calling the pointer. Iid is converted as a method group to
    /// BaseMethods.IidDelegate, so the compiler requires an Iid in this class whose signature fits
    /// that delegate type. That delegate type's signature and marshaling attributes also decide how
    /// arguments cross the boundary.
    /// </summary>
    public static BaseMethods.IidDelegate _iid = Iid;

    /// <summary>
    /// AddReference and ReleaseReference share BaseMethods.ReferenceDelegate, so both methods must
    /// keep one common signature. Changing the parameters of one means changing both, or giving one
    /// its own delegate type and updating its field and table line. The two fields still hold
    /// separate delegate instances and so yield two separate function pointers.
    /// </summary>
    public static BaseMethods.ReferenceDelegate _addReference = AddReference;

    public static BaseMethods.ReferenceDelegate _releaseReference = ReleaseReference;

    /// <summary>
    /// Each field from here on pairs a delegate type declared for one core method with that method.
    /// The field name, without its underscore and with its first letter capitalized, is the slot
    /// name it fills in interopTable. Keeping that naming is what lets the two long lists be
    /// checked against each other line by line.
    /// </summary>
    public static GetRevisionDelegate _getRevision = GetRevision;

    /// <summary>
    /// SetRootLink and GetRootLinks, like the other Set and Get pairs in this list, are independent
    /// slots with independent delegate types. Nothing here ties a setter to its getter, so a
    /// signature change on one leaves the other untouched.
    /// </summary>
    public static SetRootLinkDelegate _setRootLink = SetRootLink;

    public static GetRootLinksDelegate _getRootLinks = GetRootLinks;

    /// <summary>
    /// CoreMethodsTable is a static class, so every method bound here is static. Each delegate
    /// therefore has no target object, and the field alone is enough to keep the callable alive.
    /// Each method runs on whatever native thread calls its pointer. An exception escaping one of
    /// these methods unwinds into native frames, which .NET does not reliably support and which
    /// ends the process on non-Windows platforms.
    /// </summary>
    public static CreateSystemObjectDelegate _createSystemObject = CreateSystemObject;

    public static GetObjectDelegate _getObject = GetObject;

    /// <summary>
    /// GetObjectsByType is bound again further down as _getObjectsByType1 with a different delegate
    /// type. For each field, the compiler chooses the GetObjectsByType overload whose parameters
    /// fit that field's delegate type. A native caller picks the variant by slot, because a
    /// function-pointer table has no overloading.
    /// </summary>
    public static GetObjectsByTypeDelegate _getObjectsByType = GetObjectsByType;

    public static GetObjectsByPrototypeDelegate _getObjectsByPrototype = GetObjectsByPrototype;

    /// <summary>
    /// Every delegate type used in this list must be a non-generic type declared for the purpose.
    /// Marshal.GetFunctionPointerForDelegate rejects generic delegates such as Func or Action with
    /// ArgumentException, and here that would abort type initialization for the whole class.
    /// </summary>
    public static GetTypesDelegate _getTypes = GetTypes;

    public static GetTypesByPrototypeDelegate _getTypesByPrototype = GetTypesByPrototype;

    public static GetPrototypesDelegate _getPrototypes = GetPrototypes;

    public static SetLinkDelegate _setLink = SetLink;

    public static GetLinksByTypeDelegate _getLinksByType = GetLinksByType;

    public static GetPossibleLinksDelegate _getPossibleLinks = GetPossibleLinks;

    public static GetPossibleChildTypesDelegate _getPossibleChildTypes = GetPossibleChildTypes;

    public static GetPossibleParentTypesDelegate _getPossibleParentTypes = GetPossibleParentTypes;

    /// <summary>
    /// DeleteObject is bound twice, here and as _deleteObject1. Each field holds its own delegate
    /// instance, so the two slots are distinct pointers even when both fields resolve to the same
    /// overload.
    /// </summary>
    public static DeleteObjectDelegate _deleteObject = DeleteObject;

    public static GetLocalCompNameDelegate _getLocalCompName = GetLocalCompName;

    public static GetLocalCompIdDelegate _getLocalCompId = GetLocalCompId;

    public static GetSystemSchemeDelegate _getSystemScheme = GetSystemScheme;

    public static CreateMsgDelegate _createMsg = CreateMsg;

    public static SendMsgDelegate _sendMsg = SendMsg;

    public static SubscribeDelegate _subscribe = Subscribe;

    public static UnsubscribeDelegate _unsubscribe = Unsubscribe;

    public static GetImageByTypeDelegate _getImageByType = GetImageByType;

    public static GetModuleByTypeDelegate _getModuleByType = GetModuleByType;

    public static GetPrototypesByTypeDelegate _getPrototypesByType = GetPrototypesByType;

    public static GetNameByTypeDelegate _getNameByType = GetNameByType;

    public static GetDescriptionByTypeDelegate _getDescriptionByType = GetDescriptionByType;

    public static GetMaxCountByTypeDelegate _getMaxCountByType = GetMaxCountByType;

    public static GetMaxChildCountByTypeDelegate _getMaxChildCountByType = GetMaxChildCountByType;

    public static GetObjectsByCompIdDelegate _getObjectsByCompId = GetObjectsByCompId;

    public static IsDbConnectedDelegate _isDbConnected = IsDbConnected;

    public static GetMsgDescriptionDelegate _getMsgDescription = GetMsgDescription;

    public static GetLinkDataDelegate _getLinkData = GetLinkData;

    public static DeleteLinkDelegate _deleteLink = DeleteLink;

    /// <summary>
    /// A native slot has exactly one signature, so the same search over Int32, String and Float64
    /// values needs three delegate types, three fields and three table slots instead of one
    /// overloaded method. A caller searching by a string value must call the String slot. Calling
    /// the Int32 slot with a string value would make the managed side misread the arguments,
    /// because nothing checks types at the pointer.
    /// </summary>
    public static FindObjectsByParamInt32Delegate _findObjectsByParamInt32 = FindObjectsByParamInt32;

    public static FindObjectsByParamStringDelegate _findObjectsByParamString = FindObjectsByParamString;

    public static FindObjectsByParamFloat64Delegate _findObjectsByParamFloat64 = FindObjectsByParamFloat64;

    public static GetRightsDelegate _getRights = GetRights;

    public static AttachUserRightsDelegate _attachUserRights = AttachUserRights;

    public static CheckUserPasswordDelegate _checkUserPassword = CheckUserPassword;

    public static DetachUserRightsDelegate _detachUserRights = DetachUserRights;

    public static ChangeUserRightsDelegate _changeUserRights = ChangeUserRights;

    public static GetUserRightsIdDelegate _getUserRightsId = GetUserRightsId;

    /// <summary>
    /// The message-parameter getters use the same one-slot-per-value-type scheme as
    /// FindObjectsByParam. Supporting another value type means a new delegate type, a new field
    /// here, a new CoreVTable slot and a new table line, never an overload behind an existing slot.
    /// </summary>
    public static GetMsgParamStringDelegate _getMsgParamString = GetMsgParamString;

    public static GetMsgParamInt32Delegate _getMsgParamInt32 = GetMsgParamInt32;

    public static GetMsgParamFloat64Delegate _getMsgParamFloat64 = GetMsgParamFloat64;

    public static CheckChangeParentDelegate _checkChangeParent = CheckChangeParent;

    public static GetLinkingDelegate _getLinking = GetLinking;

    public static GetCurrentCountDelegate _getCurrentCount = GetCurrentCount;

    public static SetEventStatusDelegate _setEventStatus = SetEventStatus;

    public static SubscribeByActionDelegate _subscribeByAction = SubscribeByAction;

    public static UnsubscribeByActionDelegate _unsubscribeByAction = UnsubscribeByAction;

    /// <summary>
    /// The Unsafe-prefixed entries are bound exactly like the others. The prefix is only part of
    /// the method names and is not the C# unsafe modifier, which this file never uses, so
    /// marshaling for these slots is governed by their delegate types alone.
    /// </summary>
    public static UnsafeExecSqlDelegate _unsafeExecSql = UnsafeExecSql;

    public static UnsafeSqlQueryDelegate _unsafeSqlQuery = UnsafeSqlQuery;

    public static UnsafeSqlCreateParamsDelegate _unsafeSqlCreateParams = UnsafeSqlCreateParams;

    public static UnsafeExecSqlParamsDelegate _unsafeExecSqlParams = UnsafeExecSqlParams;

    public static UnsafeSqlQueryParamsDelegate _unsafeSqlQueryParams = UnsafeSqlQueryParams;

    public static UnsafeSqlIsConnectedDelegate _unsafeSqlIsConnected = UnsafeSqlIsConnected;

    public static GetStateImageDelegate _getStateImage = GetStateImage;

    public static DeleteLinksByTypeDelegate _deleteLinksByType = DeleteLinksByType;

    /// <summary>
    /// GetLinkingByObjectTypes and GetLinkedByObjectTypes differ by a single word, like the other
    /// Linking and Linked pairs below. If their delegate types happen to share a signature,
    /// swapping the two method names here would still compile and silently exchange the native
    /// entry points.
    /// </summary>
    public static GetLinkingByObjectTypesDelegate _getLinkingByObjectTypes = GetLinkingByObjectTypes;

    public static GetLinkedByObjectTypesDelegate _getLinkedByObjectTypes = GetLinkedByObjectTypes;

    public static GetEventFromProtocolDelegate _getEventFromProtocol = GetEventFromProtocol;

    public static GetMessagesByTypeDelegate _getMessagesByType = GetMessagesByType;

    public static SetLinkDataDelegate _setLinkData = SetLinkData;

    public static CheckAndChangePasswordUserDelegate _checkAndChangePasswordUser = CheckAndChangePasswordUser;

    public static LoginDelegate _login = Login;

    public static GetCurrentUserDelegate _getCurrentUser = GetCurrentUser;

    public static GetStateDescriptionDelegate _getStateDescription = GetStateDescription;

    public static LogoutDelegate _logout = Logout;

    public static GetUsersByRightsDelegate _getUsersByRights = GetUsersByRights;

    public static GetObjectStatesDelegate _getObjectStates = GetObjectStates;

    public static SetObjectStatesDelegate _setObjectStates = SetObjectStates;

    public static GetStatesGroupsDelegate _getStatesGroups = GetStatesGroups;

    public static CreateParamsDelegate _createParams = CreateParams;

    public static GetLinksDataByPrototypeDelegate _getLinksDataByPrototype = GetLinksDataByPrototype;

    public static GetSubsystemDelegate _getSubsystem = GetSubsystem;

    public static GetLinksByLinkingObjectDelegate _getLinksByLinkingObject = GetLinksByLinkingObject;

    public static GetLinksByLinkedObjectDelegate _getLinksByLinkedObject = GetLinksByLinkedObject;

    public static GetMaxChildCountByObjectsTypesDelegate _getMaxChildCountByObjectsTypes = GetMaxChildCountByObjectsTypes;

    public static CanCreateChildDelegate _canCreateChild = CanCreateChild;

    public static GetAllChildrenCountDelegate _getAllChildrenCount = GetAllChildrenCount;

    public static GetAdditionalTableNamesDelegate _getAdditionalTableNames = GetAdditionalTableNames;

    public static GetRootTypesDelegate _getRootTypes = GetRootTypes;

    public static GetPossibleLinkingTypesDelegate _getPossibleLinkingTypes = GetPossibleLinkingTypes;

    /// <summary>
    /// The next four fields form two mirrored pairs, Linked and Linking crossed with Type, and the
    /// four after them repeat the pattern for Prototype. When editing one member, check its
    /// mirror's field and its mirror's table line as well, since a crossed pair compiles without
    /// complaint.
    /// </summary>
    public static GetLinkedObjectsByLinkingAndTypeDelegate _getLinkedObjectsByLinkingAndType = GetLinkedObjectsByLinkingAndType;

    public static GetLinkingObjectsByLinkedAndTypeDelegate _getLinkingObjectsByLinkedAndType = GetLinkingObjectsByLinkedAndType;

    public static GetLinkedObjectsByLinkingAndPrototypeDelegate _getLinkedObjectsByLinkingAndPrototype = GetLinkedObjectsByLinkingAndPrototype;

    public static GetLinkingObjectsByLinkedAndPrototypeDelegate _getLinkingObjectsByLinkedAndPrototype = GetLinkingObjectsByLinkedAndPrototype;

    public static GetLinksByLinkingObjectAndTypeDelegate _getLinksByLinkingObjectAndType = GetLinksByLinkingObjectAndType;

    public static GetLinksByLinkedObjectAndTypeDelegate _getLinksByLinkedObjectAndType = GetLinksByLinkedObjectAndType;

    public static GetLinksByLinkingObjectAndPrototypeDelegate _getLinksByLinkingObjectAndPrototype = GetLinksByLinkingObjectAndPrototype;

    public static GetLinksByLinkedObjectAndPrototypeDelegate _getLinksByLinkedObjectAndPrototype = GetLinksByLinkedObjectAndPrototype;

    /// <summary>
    /// Same per-value-type split as above, here for bool, Int32 and string. Unless a delegate type
    /// declares otherwise, a bool crossing the boundary through it is marshaled as a 4-byte Win32
    /// BOOL. The native declaration of such a slot must use a 4-byte value, not a 1-byte one.
    /// </summary>
    public static GetSystemConfigParamBoolDelegate _getSystemConfigParamBool = GetSystemConfigParamBool;

    public static GetSystemConfigParamInt32Delegate _getSystemConfigParamInt32 = GetSystemConfigParamInt32;

    public static GetSystemConfigParamStringDelegate _getSystemConfigParamString = GetSystemConfigParamString;

    public static GetAutoLoginUserDelegate _getAutoLoginUser = GetAutoLoginUser;

    public static SetAutoLoginUserDelegate _setAutoLoginUser = SetAutoLoginUser;

    public static ChangeCurrentUserDelegate _changeCurrentUser = ChangeCurrentUser;

    public static AddContinuousValueDelegate _addContinuousValue = AddContinuousValue;

    public static GetObjectCompIdDelegate _getObjectCompId = GetObjectCompId;

    public static GetUsersByCompIdDelegate _getUsersByCompId = GetUsersByCompId;

    public static GetUsersDelegate _getUsers = GetUsers;

    public static UnsafeSqlGetNameDbmsDelegate _unsafeSqlGetNameDbms = UnsafeSqlGetNameDbms;

    public static GetCompNameDelegate _getCompName = GetCompName;

    public static GetCompIpDelegate _getCompIp = GetCompIp;

    public static GetMetaByTypeDelegate _getMetaByType = GetMetaByType;

    public static CreateGlobalObjectDelegate _createGlobalObject = CreateGlobalObject;

    /// <summary>
    /// _addObjReference is separate from the base _addReference slot above. It uses a different
    /// delegate type and a different method, so the two are never interchangeable on the native
    /// side.
    /// </summary>
    public static AddObjReferenceDelegate _addObjReference = AddObjReference;

    public static DeleteObjReferenceDelegate _deleteObjReference = DeleteObjReference;

    public static GetReferencedObjectsDelegate _getReferencedObjects = GetReferencedObjects;

    public static GetReferrerObjectsDelegate _getReferrerObjects = GetReferrerObjects;

    public static GetPossibleReferenceTypesDelegate _getPossibleReferenceTypes = GetPossibleReferenceTypes;

    public static GetPossibleReferrerTypesDelegate _getPossibleReferrerTypes = GetPossibleReferrerTypes;

    public static GetReferenceDataDelegate _getReferenceData = GetReferenceData;

    public static SetReferenceDataDelegate _setReferenceData = SetReferenceData;

    public static GetStatePriorityDelegate _getStatePriority = GetStatePriority;

    public static GetGlobalObjectsDelegate _getGlobalObjects = GetGlobalObjects;

    public static GetGlobalTypesDelegate _getGlobalTypes = GetGlobalTypes;

    public static GetComputerIdsDelegate _getComputerIds = GetComputerIds;

    public static CreateLinkChainDelegate _createLinkChain = CreateLinkChain;

    public static DeleteLinkChainDelegate _deleteLinkChain = DeleteLinkChain;

    public static GetLinkChainByIdDelegate _getLinkChainById = GetLinkChainById;

    public static GetLinkChainsByTypeDelegate _getLinkChainsByType = GetLinkChainsByType;

    public static GetLinkChainsByObjDelegate _getLinkChainsByObj = GetLinkChainsByObj;

    public static GetLinkChainsByTypeAndObjDelegate _getLinkChainsByTypeAndObj = GetLinkChainsByTypeAndObj;

    public static CreateStringCollectionDelegate _createStringCollection = CreateStringCollection;

    public static GetPossibleLinkChainsDelegate _getPossibleLinkChains = GetPossibleLinkChains;

    public static GetTypesByPlatformTypeDelegate _getTypesByPlatformType = GetTypesByPlatformType;

    /// <summary>
    /// The method name is the same as for _getReferencedObjects, and only the delegate type
    /// differs. That type decides which GetReferencedObjects overload this field binds. The
    /// trailing 1 exists because the field, the delegate type and the table slot all need names
    /// distinct from the first variant's. _getReferrerObjects1 below follows the same rule.
    /// </summary>
    public static GetReferencedObjects1Delegate _getReferencedObjects1 = GetReferencedObjects;

    public static GetReferrerObjects1Delegate _getReferrerObjects1 = GetReferrerObjects;

    public static LicenseExchangeDelegate _licenseExchange = LicenseExchange;

    public static GetIncidentTypesDelegate _getIncidentTypes = GetIncidentTypes;

    public static GetNameByIncidentTypeDelegate _getNameByIncidentType = GetNameByIncidentType;

    public static GetDescriptionByIncidentTypeDelegate _getDescriptionByIncidentType = GetDescriptionByIncidentType;

    public static CreateIncidentDelegate _createIncident = CreateIncident;

    public static DeleteIncidentDelegate _deleteIncident = DeleteIncident;

    public static GetIncidentDelegate _getIncident = GetIncident;

    public static GetIncidentsByTypeDelegate _getIncidentsByType = GetIncidentsByType;

    public static GetIncidentsDelegate _getIncidents = GetIncidents;

    public static GetObjectsByType1Delegate _getObjectsByType1 = GetObjectsByType;

    public static DeleteObject1Delegate _deleteObject1 = DeleteObject;

    public static GetIncidentsByObjectDelegate _getIncidentsByObject = GetIncidentsByObject;

    public static GetIncidentsByMessageDelegate _getIncidentsByMessage = GetIncidentsByMessage;

    public static GetPrivateObjectStatesDelegate _getPrivateObjectStates = GetPrivateObjectStates;

    public static SetPrivateObjectStatesDelegate _setPrivateObjectStates = SetPrivateObjectStates;

    public static GetPrivateStatesGroupsDelegate _getPrivateStatesGroups = GetPrivateStatesGroups;

    public static GetPrivateStatePriorityDelegate _getPrivateStatePriority = GetPrivateStatePriority;

    public static GetMessageGroupsDelegate _getMessageGroups = GetMessageGroups;

    public static GetMessageGroupByNumberDelegate _getMessageGroupByNumber = GetMessageGroupByNumber;

    public static GetMessageGroupByNameDelegate _getMessageGroupByName = GetMessageGroupByName;

    public static GetMessageDescriptionsDelegate _getMessageDescriptions = GetMessageDescriptions;

    public static GetMessageDescriptionsByTypeDelegate _getMessageDescriptionsByType = GetMessageDescriptionsByType;

    public static GetMessageDescriptionsByGroupDelegate _getMessageDescriptionsByGroup = GetMessageDescriptionsByGroup;

    public static GetMessageDescriptionsByTypeGroupDelegate _getMessageDescriptionsByTypeGroup = GetMessageDescriptionsByTypeGroup;

    public static GetMessageDescriptionEntryDelegate _getMessageDescriptionEntry = GetMessageDescriptionEntry;

    public static SetEventCommentDelegate _setEventComment = SetEventComment;

    public static GetEventCommentDelegate _getEventComment = GetEventComment;

    public static GetSortPriorityByTypeDelegate _getSortPriorityByType = GetSortPriorityByType;

    public static GetIncidentTypeDelegate _getIncidentType = GetIncidentType;

    /// <summary>
    /// _getIncidentType and _getIncidentType1 bind one method name through two delegate types. The
    /// native side reaches the second overload only through the GetIncidentType1 slot.
    /// </summary>
    public static GetIncidentType1Delegate _getIncidentType1 = GetIncidentType;

    public static GetIncidentsFromTimeDelegate _getIncidentsFromTime = GetIncidentsFromTime;

    public static GetSystemTypeDelegate _getSystemType = GetSystemType;

    public static GetSystemNameDelegate _getSystemName = GetSystemName;

    public static GetPossibleSlaveTypesDelegate _getPossibleSlaveTypes = GetPossibleSlaveTypes;

    public static GetPossibleMasterTypesDelegate _getPossibleMasterTypes = GetPossibleMasterTypes;

    public static GetPathsDelegate _getPaths = GetPaths;

    public static IsKeyDelegate _isKey = IsKey;

    public static IsDemoDelegate _isDemo = IsDemo;

    public static DispatchMsgDelegate _dispatchMsg = DispatchMsg;

    public static AdditionalTableSearchDelegate _additionalTableSearch = AdditionalTableSearch;

    public static GetCoreStateDelegate _getCoreState = GetCoreState;

    /// <summary>
    /// Subscribe and Unsubscribe are bound here a second time, each through a new delegate type.
    /// Each of these fields selects the overload fitting its own delegate type, independent of the
    /// fields _subscribe and _unsubscribe above.
    /// </summary>
    public static Subscribe1Delegate _subscribe1 = Subscribe;

    public static Unsubscribe1Delegate _unsubscribe1 = Unsubscribe;

    /// <summary>
    /// Four fields bind the one name GetObjectsCount through four delegate types, one overload
    /// each, and fill four slots, GetObjectsCount through GetObjectsCount3. A native caller chooses
    /// the variant by slot, never by argument types. Each slot's native declaration must therefore
    /// match its delegate type exactly. If it does not, the call still goes through, but the
    /// managed side reads arguments laid out for another overload.
    /// </summary>
    public static GetObjectsCountDelegate _getObjectsCount = GetObjectsCount;

    public static GetObjectsCount1Delegate _getObjectsCount1 = GetObjectsCount;

    public static GetObjectsCount2Delegate _getObjectsCount2 = GetObjectsCount;

    public static GetObjectsCount3Delegate _getObjectsCount3 = GetObjectsCount;

    public static GetLinksByObjectTypesDelegate _getLinksByObjectTypes = GetLinksByObjectTypes;

    /// <summary>
    /// SetPrivateObjectStates is bound here a second time, to whichever overload fits
    /// SetPrivateObjectStates1Delegate, and fills its own slot SetPrivateObjectStates1.
    /// </summary>
    public static SetPrivateObjectStates1Delegate _setPrivateObjectStates1 = SetPrivateObjectStates;

    public static GetGroupByTypeDelegate _getGroupByType = GetGroupByType;

    public static GetTypesByGroupDelegate _getTypesByGroup = GetTypesByGroup;

    public static GetTypeGroupNameDelegate _getTypeGroupName = GetTypeGroupName;

    public static GetTypeGroupSortPriorityDelegate _getTypeGroupSortPriority = GetTypeGroupSortPriority;

    public static GetTypeGroupsDelegate _getTypeGroups = GetTypeGroups;

    public static GetChildLinksDelegate _getChildLinks = GetChildLinks;

    public static GetParentLinksDelegate _getParentLinks = GetParentLinks;

    public static GetParentChildLinksDelegate _getParentChildLinks = GetParentChildLinks;

    public static GetComputerDelegate _getComputer = GetComputer;

    public static GetComputersDelegate _getComputers = GetComputers;

    public static GetReferenceLinksDelegate _getReferenceLinks = GetReferenceLinks;

    public static GetObjectDefaultParamsDelegate _getObjectDefaultParams = GetObjectDefaultParams;

    public static GetAdditionalTableDefaultParamsDelegate _getAdditionalTableDefaultParams = GetAdditionalTableDefaultParams;

    public static GetContinuousTableDefaultParamsDelegate _getContinuousTableDefaultParams = GetContinuousTableDefaultParams;

    public static CreateAdditionalTableCollectionDelegate _createAdditionalTableCollection = CreateAdditionalTableCollection;

    public static GetTypeGroupDescriptionDelegate _getTypeGroupDescription = GetTypeGroupDescription;

    /// <summary>
    /// _getConfig is the last delegate field and must stay above interopTable. Static field
    /// initializers in one file run top to bottom, so a delegate field declared below interopTable
    /// would still be null when read. Marshal.GetFunctionPointerForDelegate would then throw
    /// ArgumentNullException during type initialization.
    /// </summary>
    public static GetConfigDelegate _getConfig = GetConfig;

    /// <summary>
    /// Built once, while CoreVTable is still typed only as IntPtr slots, so the compiler cannot
    /// catch a slot fed from the wrong field. Assignment order in this initializer does not decide
    /// where an entry sits in memory; the declarations of CoreVTable and BaseVTable fix that
    /// layout. Adding a method therefore takes a delegate field above, a slot in CoreVTable at the
    /// position the native side expects, and a line here. A slot left out keeps its default of
    /// zero. If any conversion throws, every later use of CoreMethodsTable raises
    /// TypeInitializationException.
    /// </summary>
    public static CoreVTable interopTable = new CoreVTable
    {
        baseVTable = new BaseVTable
        {
            Iid = Marshal.GetFunctionPointerForDelegate(_iid), 
            AddReference = Marshal.GetFunctionPointerForDelegate(_addReference), 
            ReleaseReference = Marshal.GetFunctionPointerForDelegate(_releaseReference)
        }, 
        GetRevision = Marshal.GetFunctionPointerForDelegate(_getRevision), 
        SetRootLink = Marshal.GetFunctionPointerForDelegate(_setRootLink), 
        GetRootLinks = Marshal.GetFunctionPointerForDelegate(_getRootLinks), 
        CreateSystemObject = Marshal.GetFunctionPointerForDelegate(_createSystemObject), 
        GetObject = Marshal.GetFunctionPointerForDelegate(_getObject), 
        GetObjectsByType = Marshal.GetFunctionPointerForDelegate(_getObjectsByType), 
        GetObjectsByPrototype = Marshal.GetFunctionPointerForDelegate(_getObjectsByPrototype), 
        GetTypes = Marshal.GetFunctionPointerForDelegate(_getTypes), 
        GetTypesByPrototype = Marshal.GetFunctionPointerForDelegate(_getTypesByPrototype), 
        GetPrototypes = Marshal.GetFunctionPointerForDelegate(_getPrototypes), 
        SetLink = Marshal.GetFunctionPointerForDelegate(_setLink), 
        GetLinksByType = Marshal.GetFunctionPointerForDelegate(_getLinksByType), 
        GetPossibleLinks = Marshal.GetFunctionPointerForDelegate(_getPossibleLinks), 
        GetPossibleChildTypes = Marshal.GetFunctionPointerForDelegate(_getPossibleChildTypes), 
        GetPossibleParentTypes = Marshal.GetFunctionPointerForDelegate(_getPossibleParentTypes), 
        DeleteObject = Marshal.GetFunctionPointerForDelegate(_deleteObject), 
        GetLocalCompName = Marshal.GetFunctionPointerForDelegate(_getLocalCompName), 
        GetLocalCompId = Marshal.GetFunctionPointerForDelegate(_getLocalCompId), 
        GetSystemScheme = Marshal.GetFunctionPointerForDelegate(_getSystemScheme), 
        CreateMsg = Marshal.GetFunctionPointerForDelegate(_createMsg), 
        SendMsg = Marshal.GetFunctionPointerForDelegate(_sendMsg), 
        Subscribe = Marshal.GetFunctionPointerForDelegate(_subscribe), 
        Unsubscribe = Marshal.GetFunctionPointerForDelegate(_unsubscribe), 
        GetImageByType = Marshal.GetFunctionPointerForDelegate(_getImageByType), 
        GetModuleByType = Marshal.GetFunctionPointerForDelegate(_getModuleByType), 
        GetPrototypesByType = Marshal.GetFunctionPointerForDelegate(_getPrototypesByType), 
        GetNameByType = Marshal.GetFunctionPointerForDelegate(_getNameByType), 
        GetDescriptionByType = Marshal.GetFunctionPointerForDelegate(_getDescriptionByType), 
        GetMaxCountByType = Marshal.GetFunctionPointerForDelegate(_getMaxCountByType), 
        GetMaxChildCountByType = Marshal.GetFunctionPointerForDelegate(_getMaxChildCountByType), 
        GetObjectsByCompId = Marshal.GetFunctionPointerForDelegate(_getObjectsByCompId), 
        IsDbConnected = Marshal.GetFunctionPointerForDelegate(_isDbConnected), 
        GetMsgDescription = Marshal.GetFunctionPointerForDelegate(_getMsgDescription), 
        GetLinkData = Marshal.GetFunctionPointerForDelegate(_getLinkData), 
        DeleteLink = Marshal.GetFunctionPointerForDelegate(_deleteLink), 
        FindObjectsByParamInt32 = Marshal.GetFunctionPointerForDelegate(_findObjectsByParamInt32), 
        FindObjectsByParamString = Marshal.GetFunctionPointerForDelegate(_findObjectsByParamString), 
        FindObjectsByParamFloat64 = Marshal.GetFunctionPointerForDelegate(_findObjectsByParamFloat64), 
        GetRights = Marshal.GetFunctionPointerForDelegate(_getRights), 
        AttachUserRights = Marshal.GetFunctionPointerForDelegate(_attachUserRights), 
        CheckUserPassword = Marshal.GetFunctionPointerForDelegate(_checkUserPassword), 
        DetachUserRights = Marshal.GetFunctionPointerForDelegate(_detachUserRights), 
        ChangeUserRights = Marshal.GetFunctionPointerForDelegate(_changeUserRights), 
        GetUserRightsId = Marshal.GetFunctionPointerForDelegate(_getUserRightsId), 
        GetMsgParamString = Marshal.GetFunctionPointerForDelegate(_getMsgParamString), 
        GetMsgParamInt32 = Marshal.GetFunctionPointerForDelegate(_getMsgParamInt32), 
        GetMsgParamFloat64 = Marshal.GetFunctionPointerForDelegate(_getMsgParamFloat64), 
        CheckChangeParent = Marshal.GetFunctionPointerForDelegate(_checkChangeParent), 
        GetLinking = Marshal.GetFunctionPointerForDelegate(_getLinking), 
        GetCurrentCount = Marshal.GetFunctionPointerForDelegate(_getCurrentCount), 
        SetEventStatus = Marshal.GetFunctionPointerForDelegate(_setEventStatus), 
        SubscribeByAction = Marshal.GetFunctionPointerForDelegate(_subscribeByAction), 
        UnsubscribeByAction = Marshal.GetFunctionPointerForDelegate(_unsubscribeByAction), 
        UnsafeExecSql = Marshal.GetFunctionPointerForDelegate(_unsafeExecSql), 
        UnsafeSqlQuery = Marshal.GetFunctionPointerForDelegate(_unsafeSqlQuery), 
        UnsafeSqlCreateParams = Marshal.GetFunctionPointerForDelegate(_unsafeSqlCreateParams), 
        UnsafeExecSqlParams = Marshal.GetFunctionPointerForDelegate(_unsafeExecSqlParams), 
        UnsafeSqlQueryParams = Marshal.GetFunctionPointerForDelegate(_unsafeSqlQueryParams), 
        UnsafeSqlIsConnected = Marshal.GetFunctionPointerForDelegate(_unsafeSqlIsConnected), 
        GetStateImage = Marshal.GetFunctionPointerForDelegate(_getStateImage), 
        DeleteLinksByType = Marshal.GetFunctionPointerForDelegate(_deleteLinksByType), 
        GetLinkingByObjectTypes = Marshal.GetFunctionPointerForDelegate(_getLinkingByObjectTypes), 
        GetLinkedByObjectTypes = Marshal.GetFunctionPointerForDelegate(_getLinkedByObjectTypes), 
        GetEventFromProtocol = Marshal.GetFunctionPointerForDelegate(_getEventFromProtocol), 
        GetMessagesByType = Marshal.GetFunctionPointerForDelegate(_getMessagesByType), 
        SetLinkData = Marshal.GetFunctionPointerForDelegate(_setLinkData), 
        CheckAndChangePasswordUser = Marshal.GetFunctionPointerForDelegate(_checkAndChangePasswordUser), 
        Login = Marshal.GetFunctionPointerForDelegate(_login), 
        GetCurrentUser = Marshal.GetFunctionPointerForDelegate(_getCurrentUser), 
        GetStateDescription = Marshal.GetFunctionPointerForDelegate(_getStateDescription), 
        Logout = Marshal.GetFunctionPointerForDelegate(_logout), 
        GetUsersByRights = Marshal.GetFunctionPointerForDelegate(_getUsersByRights), 
        GetObjectStates = Marshal.GetFunctionPointerForDelegate(_getObjectStates), 
        SetObjectStates = Marshal.GetFunctionPointerForDelegate(_setObjectStates), 
        GetStatesGroups = Marshal.GetFunctionPointerForDelegate(_getStatesGroups), 
        CreateParams = Marshal.GetFunctionPointerForDelegate(_createParams), 
        GetLinksDataByPrototype = Marshal.GetFunctionPointerForDelegate(_getLinksDataByPrototype), 
        GetSubsystem = Marshal.GetFunctionPointerForDelegate(_getSubsystem), 
        GetLinksByLinkingObject = Marshal.GetFunctionPointerForDelegate(_getLinksByLinkingObject), 
        GetLinksByLinkedObject = Marshal.GetFunctionPointerForDelegate(_getLinksByLinkedObject), 
        GetMaxChildCountByObjectsTypes = Marshal.GetFunctionPointerForDelegate(_getMaxChildCountByObjectsTypes), 
        CanCreateChild = Marshal.GetFunctionPointerForDelegate(_canCreateChild), 
        GetAllChildrenCount = Marshal.GetFunctionPointerForDelegate(_getAllChildrenCount), 
        GetAdditionalTableNames = Marshal.GetFunctionPointerForDelegate(_getAdditionalTableNames), 
        GetRootTypes = Marshal.GetFunctionPointerForDelegate(_getRootTypes), 
        GetPossibleLinkingTypes = Marshal.GetFunctionPointerForDelegate(_getPossibleLinkingTypes), 
        GetLinkedObjectsByLinkingAndType = Marshal.GetFunctionPointerForDelegate(_getLinkedObjectsByLinkingAndType), 
        GetLinkingObjectsByLinkedAndType = Marshal.GetFunctionPointerForDelegate(_getLinkingObjectsByLinkedAndType), 
        GetLinkedObjectsByLinkingAndPrototype = Marshal.GetFunctionPointerForDelegate(_getLinkedObjectsByLinkingAndPrototype), 
        GetLinkingObjectsByLinkedAndPrototype = Marshal.GetFunctionPointerForDelegate(_getLinkingObjectsByLinkedAndPrototype), 
        GetLinksByLinkingObjectAndType = Marshal.GetFunctionPointerForDelegate(_getLinksByLinkingObjectAndType), 
        GetLinksByLinkedObjectAndType = Marshal.GetFunctionPointerForDelegate(_getLinksByLinkedObjectAndType), 
        GetLinksByLinkingObjectAndPrototype = Marshal.GetFunctionPointerForDelegate(_getLinksByLinkingObjectAndPrototype), 
        GetLinksByLinkedObjectAndPrototype = Marshal.GetFunctionPointerForDelegate(_getLinksByLinkedObjectAndPrototype), 
        GetSystemConfigParamBool = Marshal.GetFunctionPointerForDelegate(_getSystemConfigParamBool), 
        GetSystemConfigParamInt32 = Marshal.GetFunctionPointerForDelegate(_getSystemConfigParamInt32), 
        GetSystemConfigParamString = Marshal.GetFunctionPointerForDelegate(_getSystemConfigParamString), 
        GetAutoLoginUser = Marshal.GetFunctionPointerForDelegate(_getAutoLoginUser), 
        SetAutoLoginUser = Marshal.GetFunctionPointerForDelegate(_setAutoLoginUser), 
        ChangeCurrentUser = Marshal.GetFunctionPointerForDelegate(_changeCurrentUser), 
        AddContinuousValue = Marshal.GetFunctionPointerForDelegate(_addContinuousValue), 
        GetObjectCompId = Marshal.GetFunctionPointerForDelegate(_getObjectCompId), 
        GetUsersByCompId = Marshal.GetFunctionPointerForDelegate(_getUsersByCompId), 
        GetUsers = Marshal.GetFunctionPointerForDelegate(_getUsers), 
        UnsafeSqlGetNameDbms = Marshal.GetFunctionPointerForDelegate(_unsafeSqlGetNameDbms), 
        GetCompName = Marshal.GetFunctionPointerForDelegate(_getCompName), 
        GetCompIp = Marshal.GetFunctionPointerForDelegate(_getCompIp), 
        GetMetaByType = Marshal.GetFunctionPointerForDelegate(_getMetaByType), 
        CreateGlobalObject = Marshal.GetFunctionPointerForDelegate(_createGlobalObject), 
        AddObjReference = Marshal.GetFunctionPointerForDelegate(_addObjReference), 
        DeleteObjReference = Marshal.GetFunctionPointerForDelegate(_deleteObjReference), 
        GetReferencedObjects = Marshal.GetFunctionPointerForDelegate(_getReferencedObjects), 
        GetReferrerObjects = Marshal.GetFunctionPointerForDelegate(_getReferrerObjects), 
        GetPossibleReferenceTypes = Marshal.GetFunctionPointerForDelegate(_getPossibleReferenceTypes), 
        GetPossibleReferrerTypes = Marshal.GetFunctionPointerForDelegate(_getPossibleReferrerTypes), 
        GetReferenceData = Marshal.GetFunctionPointerForDelegate(_getReferenceData), 
        SetReferenceData = Marshal.GetFunctionPointerForDelegate(_setReferenceData), 
        GetStatePriority = Marshal.GetFunctionPointerForDelegate(_getStatePriority), 
        GetGlobalObjects = Marshal.GetFunctionPointerForDelegate(_getGlobalObjects), 
        GetGlobalTypes = Marshal.GetFunctionPointerForDelegate(_getGlobalTypes), 
        GetComputerIds = Marshal.GetFunctionPointerForDelegate(_getComputerIds), 
        CreateLinkChain = Marshal.GetFunctionPointerForDelegate(_createLinkChain), 
        DeleteLinkChain = Marshal.GetFunctionPointerForDelegate(_deleteLinkChain), 
        GetLinkChainById = Marshal.GetFunctionPointerForDelegate(_getLinkChainById), 
        GetLinkChainsByType = Marshal.GetFunctionPointerForDelegate(_getLinkChainsByType), 
        GetLinkChainsByObj = Marshal.GetFunctionPointerForDelegate(_getLinkChainsByObj), 
        GetLinkChainsByTypeAndObj = Marshal.GetFunctionPointerForDelegate(_getLinkChainsByTypeAndObj), 
        CreateStringCollection = Marshal.GetFunctionPointerForDelegate(_createStringCollection), 
        GetPossibleLinkChains = Marshal.GetFunctionPointerForDelegate(_getPossibleLinkChains), 
        GetTypesByPlatformType = Marshal.GetFunctionPointerForDelegate(_getTypesByPlatformType), 
        GetReferencedObjects1 = Marshal.GetFunctionPointerForDelegate(_getReferencedObjects1), 
        GetReferrerObjects1 = Marshal.GetFunctionPointerForDelegate(_getReferrerObjects1), 
        LicenseExchange = Marshal.GetFunctionPointerForDelegate(_licenseExchange), 
        GetIncidentTypes = Marshal.GetFunctionPointerForDelegate(_getIncidentTypes), 
        GetNameByIncidentType = Marshal.GetFunctionPointerForDelegate(_getNameByIncidentType), 
        GetDescriptionByIncidentType = Marshal.GetFunctionPointerForDelegate(_getDescriptionByIncidentType), 
        CreateIncident = Marshal.GetFunctionPointerForDelegate(_createIncident), 
        DeleteIncident = Marshal.GetFunctionPointerForDelegate(_deleteIncident), 
        GetIncident = Marshal.GetFunctionPointerForDelegate(_getIncident), 
        GetIncidentsByType = Marshal.GetFunctionPointerForDelegate(_getIncidentsByType), 
        GetIncidents = Marshal.GetFunctionPointerForDelegate(_getIncidents), 
        GetObjectsByType1 = Marshal.GetFunctionPointerForDelegate(_getObjectsByType1), 
        DeleteObject1 = Marshal.GetFunctionPointerForDelegate(_deleteObject1), 
        GetIncidentsByObject = Marshal.GetFunctionPointerForDelegate(_getIncidentsByObject), 
        GetIncidentsByMessage = Marshal.GetFunctionPointerForDelegate(_getIncidentsByMessage), 
        GetPrivateObjectStates = Marshal.GetFunctionPointerForDelegate(_getPrivateObjectStates), 
        SetPrivateObjectStates = Marshal.GetFunctionPointerForDelegate(_setPrivateObjectStates), 
        GetPrivateStatesGroups = Marshal.GetFunctionPointerForDelegate(_getPrivateStatesGroups), 
        GetPrivateStatePriority = Marshal.GetFunctionPointerForDelegate(_getPrivateStatePriority), 
        GetMessageGroups = Marshal.GetFunctionPointerForDelegate(_getMessageGroups), 
        GetMessageGroupByNumber = Marshal.GetFunctionPointerForDelegate(_getMessageGroupByNumber), 
        GetMessageGroupByName = Marshal.GetFunctionPointerForDelegate(_getMessageGroupByName), 
        GetMessageDescriptions = Marshal.GetFunctionPointerForDelegate(_getMessageDescriptions), 
        GetMessageDescriptionsByType = Marshal.GetFunctionPointerForDelegate(_getMessageDescriptionsByType), 
        GetMessageDescriptionsByGroup = Marshal.GetFunctionPointerForDelegate(_getMessageDescriptionsByGroup), 
        GetMessageDescriptionsByTypeGroup = Marshal.GetFunctionPointerForDelegate(_getMessageDescriptionsByTypeGroup), 
        GetMessageDescriptionEntry = Marshal.GetFunctionPointerForDelegate(_getMessageDescriptionEntry), 
        SetEventComment = Marshal.GetFunctionPointerForDelegate(_setEventComment), 
        GetEventComment = Marshal.GetFunctionPointerForDelegate(_getEventComment), 
        GetSortPriorityByType = Marshal.GetFunctionPointerForDelegate(_getSortPriorityByType), 
        GetIncidentType = Marshal.GetFunctionPointerForDelegate(_getIncidentType), 
        GetIncidentType1 = Marshal.GetFunctionPointerForDelegate(_getIncidentType1), 
        GetIncidentsFromTime = Marshal.GetFunctionPointerForDelegate(_getIncidentsFromTime), 
        GetSystemType = Marshal.GetFunctionPointerForDelegate(_getSystemType), 
        GetSystemName = Marshal.GetFunctionPointerForDelegate(_getSystemName), 
        GetPossibleSlaveTypes = Marshal.GetFunctionPointerForDelegate(_getPossibleSlaveTypes), 
        GetPossibleMasterTypes = Marshal.GetFunctionPointerForDelegate(_getPossibleMasterTypes), 
        GetPaths = Marshal.GetFunctionPointerForDelegate(_getPaths), 
        IsKey = Marshal.GetFunctionPointerForDelegate(_isKey), 
        IsDemo = Marshal.GetFunctionPointerForDelegate(_isDemo), 
        DispatchMsg = Marshal.GetFunctionPointerForDelegate(_dispatchMsg), 
        AdditionalTableSearch = Marshal.GetFunctionPointerForDelegate(_additionalTableSearch), 
        GetCoreState = Marshal.GetFunctionPointerForDelegate(_getCoreState), 
        Subscribe1 = Marshal.GetFunctionPointerForDelegate(_subscribe1), 
        Unsubscribe1 = Marshal.GetFunctionPointerForDelegate(_unsubscribe1), 
        GetObjectsCount = Marshal.GetFunctionPointerForDelegate(_getObjectsCount), 
        GetObjectsCount1 = Marshal.GetFunctionPointerForDelegate(_getObjectsCount1), 
        GetObjectsCount2 = Marshal.GetFunctionPointerForDelegate(_getObjectsCount2), 
        GetObjectsCount3 = Marshal.GetFunctionPointerForDelegate(_getObjectsCount3), 
        GetLinksByObjectTypes = Marshal.GetFunctionPointerForDelegate(_getLinksByObjectTypes), 
        SetPrivateObjectStates1 = Marshal.GetFunctionPointerForDelegate(_setPrivateObjectStates1), 
        GetGroupByType = Marshal.GetFunctionPointerForDelegate(_getGroupByType), 
        GetTypesByGroup = Marshal.GetFunctionPointerForDelegate(_getTypesByGroup), 
        GetTypeGroupName = Marshal.GetFunctionPointerForDelegate(_getTypeGroupName), 
        GetTypeGroupSortPriority = Marshal.GetFunctionPointerForDelegate(_getTypeGroupSortPriority), 
        GetTypeGroups = Marshal.GetFunctionPointerForDelegate(_getTypeGroups), 
        GetChildLinks = Marshal.GetFunctionPointerForDelegate(_getChildLinks), 
        GetParentLinks = Marshal.GetFunctionPointerForDelegate(_getParentLinks), 
        GetParentChildLinks = Marshal.GetFunctionPointerForDelegate(_getParentChildLinks), 
        GetComputer = Marshal.GetFunctionPointerForDelegate(_getComputer), 
        GetComputers = Marshal.GetFunctionPointerForDelegate(_getComputers), 
        GetReferenceLinks = Marshal.GetFunctionPointerForDelegate(_getReferenceLinks), 
        GetObjectDefaultParams = Marshal.GetFunctionPointerForDelegate(_getObjectDefaultParams), 
        GetAdditionalTableDefaultParams = Marshal.GetFunctionPointerForDelegate(_getAdditionalTableDefaultParams), 
        GetContinuousTableDefaultParams = Marshal.GetFunctionPointerForDelegate(_getContinuousTableDefaultParams), 
        CreateAdditionalTableCollection = Marshal.GetFunctionPointerForDelegate(_createAdditionalTableCollection), 
        GetTypeGroupDescription = Marshal.GetFunctionPointerForDelegate(_getTypeGroupDescription), 
        GetConfig = Marshal.GetFunctionPointerForDelegate(_getConfig)
    };

    /// <summary>
    /// Initialized last. Within this file, static initializers run in declaration order, so by the
    /// time MakeTablePtr runs, every delegate field and interopTable already hold their values. The
    /// runtime runs the type initializer once, even when several threads touch the class first.
    /// Field initializers in other parts of this partial class have no guaranteed order relative to
    /// these ones, so their initializers should not read interopTablePtr or interopTable.
    /// </summary>
    public static nint interopTablePtr = MakeTablePtr();
}

// Stand-in for the host's client library/core (called members only): the members of the core
// interfaces that no code of the project calls. They answer not_implemented (or throw, for the
// overloads without an Errc).
using Drasazo.Interop;
using static Drasazo.StandIn.Calls;

namespace Drasazo.StandIn;

partial class Core
{
    public uint GetRevision(out Errc ec) { ec = NotImplemented; return default; }
    public void SetRootLink(Guid id, string compName, out Errc ec) { ec = NotImplemented; }
    public StringCollectionMarshal GetRootLinks(Guid id, out Errc ec) { ec = NotImplemented; return default; }
    public CoreObjectMarshal CreateSystemObject(string type, string name, out Errc ec) { ec = NotImplemented; return default; }
    public StringCollectionMarshal GetTypesByPrototype(string prototype, out Errc ec) { ec = NotImplemented; return default; }
    public StringCollectionMarshal GetPrototypes(out Errc ec) { ec = NotImplemented; return default; }
    public void SetLink(string linkingType, Guid linkingId, string linkedType, Guid linkedId, string data, out Errc ec) { ec = NotImplemented; }
    public ObjectCollectionMarshal GetLinksByType(string linkingType, Guid linkingId, out Errc ec) { ec = NotImplemented; return default; }
    public StringCollectionMarshal GetPossibleLinks(string linkingType, out Errc ec) { ec = NotImplemented; return default; }
    public StringCollectionMarshal GetPossibleChildTypes(string linkingType, out Errc ec) { ec = NotImplemented; return default; }
    public StringCollectionMarshal GetPossibleParentTypes(string linkingType, out Errc ec) { ec = NotImplemented; return default; }
    public StringMarshal GetLocalCompName(out Errc ec) { ec = NotImplemented; return default; }
    public StringCollectionMarshal GetSystemScheme(string compName, out Errc ec) { ec = NotImplemented; return default; }
    public void Subscribe(Arg<ObjectExtMarshal> obj, string subscribeType, out Errc ec) { ec = NotImplemented; }
    public void Unsubscribe(Arg<ObjectExtMarshal> obj, string unsubscribeType, out Errc ec) { ec = NotImplemented; }
    public StringMarshal GetModuleByType(string type, out Errc ec) { ec = NotImplemented; return default; }
    public StringCollectionMarshal GetPrototypesByType(string type, out Errc ec) { ec = NotImplemented; return default; }
    public StringMarshal GetNameByType(string type, out Errc ec) { ec = NotImplemented; return default; }
    public StringMarshal GetDescriptionByType(string type, out Errc ec) { ec = NotImplemented; return default; }
    public int GetMaxCountByType(string type, out Errc ec) { ec = NotImplemented; return default; }
    public int GetMaxChildCountByType(string type, out Errc ec) { ec = NotImplemented; return default; }
    public ObjectCollectionMarshal GetObjectsByCompId(string type, Guid compId, out Errc ec) { ec = NotImplemented; return default; }
    public bool IsDbConnected(out Errc ec) { ec = NotImplemented; return default; }
    public StringMarshal GetMsgDescription(string type, int action, out Errc ec) { ec = NotImplemented; return default; }
    public StringMarshal GetLinkData(string linkingType, Guid linkingId, string linkedType, Guid linkedId, out Errc ec) { ec = NotImplemented; return default; }
    public void DeleteLink(string linkingType, Guid linkingId, string linkedType, Guid linkedId, out Errc ec) { ec = NotImplemented; }
    public ObjectCollectionMarshal FindObjectsByParamInt32(string type, string paramName, int value, out Errc ec) { ec = NotImplemented; return default; }
    public ObjectCollectionMarshal FindObjectsByParamString(string type, string paramName, string value, out Errc ec) { ec = NotImplemented; return default; }
    public ObjectCollectionMarshal FindObjectsByParamFloat64(string type, string paramName, double value, out Errc ec) { ec = NotImplemented; return default; }
    public void AttachUserRights(Guid rightsId, string userType, Guid userId, string passwordHash, out Errc ec) { ec = NotImplemented; }
    public void DetachUserRights(string userType, Guid userId, out Errc ec) { ec = NotImplemented; }
    public void ChangeUserRights(Guid rightsId, string userType, Guid userId, out Errc ec) { ec = NotImplemented; }
    public StringMarshal GetMsgParamString(string type, int action, string paramName, out Errc ec) { ec = NotImplemented; return default; }
    public int GetMsgParamInt32(string type, int action, string paramName, out Errc ec) { ec = NotImplemented; return default; }
    public double GetMsgParamFloat64(string type, int action, string paramName, out Errc ec) { ec = NotImplemented; return default; }
    public bool CheckChangeParent(string parentType, Guid parentId, string childType, Guid childId, out Errc ec) { ec = NotImplemented; return default; }
    public ObjectCollectionMarshal GetLinking(string linkedType, Guid linkedId, out Errc ec) { ec = NotImplemented; return default; }
    public uint GetCurrentCount(string parentType, Guid parentId, string type, out Errc ec) { ec = NotImplemented; return default; }
    public void SetEventStatus(Guid eventId, int status, string userType, Guid userId, out Errc ec) { ec = NotImplemented; }
    public void SubscribeByAction(Arg<ObjectExtMarshal> obj, int action, out Errc ec) { ec = NotImplemented; }
    public void UnsubscribeByAction(Arg<ObjectExtMarshal> obj, int action, out Errc ec) { ec = NotImplemented; }
    public void UnsafeExecSql(string query, out Errc ec) { ec = NotImplemented; }
    public void UnsafeExecSqlParams(string query, Arg<SqlParamsMarshal> @params, out Errc ec) { ec = NotImplemented; }
    public bool UnsafeSqlIsConnected(out Errc ec) { ec = NotImplemented; return default; }
    public StringMarshal GetStateImage(string type, int stateGroup, byte state, out Errc ec) { ec = NotImplemented; return default; }
    public void DeleteLinksByType(string linkingType, Guid linkingId, string linkedType, out Errc ec) { ec = NotImplemented; }
    public ObjectCollectionMarshal GetLinkingByObjectTypes(string linkingType, string linkedType, out Errc ec) { ec = NotImplemented; return default; }
    public ObjectCollectionMarshal GetLinkedByObjectTypes(string linkingType, string linkedType, out Errc ec) { ec = NotImplemented; return default; }
    public ParamsMarshal GetEventFromProtocol(Guid msgId, out Errc ec) { ec = NotImplemented; return default; }
    public ParamsCollectionMarshal GetMessagesByType(string type, out Errc ec) { ec = NotImplemented; return default; }
    public void SetLinkData(string linkingType, Guid linkingId, string linkedType, Guid linkedId, string data, out Errc ec) { ec = NotImplemented; }
    public void CheckAndChangePasswordUser(string newPassword, string oldPassword, string userType, Guid userId, out Errc ec) { ec = NotImplemented; }
    public StringMarshal GetStateDescription(string type, uint stateGroup, byte state, out Errc ec) { ec = NotImplemented; return default; }
    public void Logout(string userType, Guid userId, string passwordHash, out Errc ec) { ec = NotImplemented; }
    public ObjectCollectionMarshal GetUsersByRights(Guid rightsId, out Errc ec) { ec = NotImplemented; return default; }
    public StatesMarshal GetObjectStates(string objType, Guid id, out Errc ec) { ec = NotImplemented; return default; }
    public void SetObjectStates(string objType, Guid id, Arg<StatesMarshal> objStates, out Errc ec) { ec = NotImplemented; }
    public StatesGroupsMarshal GetStatesGroups(string objType, out Errc ec) { ec = NotImplemented; return default; }
    public StringCollectionMarshal GetLinksDataByPrototype(string linkingType, Guid linkingId, Guid excludedLinkedId, string prototype, out Errc ec) { ec = NotImplemented; return default; }
    public StringMarshal GetSubsystem(out Errc ec) { ec = NotImplemented; return default; }
    public LinksMarshal GetLinksByLinkedObject(string linkedType, Guid linkedId, out Errc ec) { ec = NotImplemented; return default; }
    public int GetMaxChildCountByObjectsTypes(string parentType, string childType, out Errc ec) { ec = NotImplemented; return default; }
    public bool CanCreateChild(string parentType, Guid parentId, string childType, out Errc ec) { ec = NotImplemented; return default; }
    public int GetAllChildrenCount(string parentType, Guid parentId, string childType, out Errc ec) { ec = NotImplemented; return default; }
    public StringCollectionMarshal GetAdditionalTableNames(string type, out Errc ec) { ec = NotImplemented; return default; }
    public StringCollectionMarshal GetRootTypes(out Errc ec) { ec = NotImplemented; return default; }
    public StringCollectionMarshal GetPossibleLinkingTypes(string linkedType, out Errc ec) { ec = NotImplemented; return default; }
    public ObjectCollectionMarshal GetLinkedObjectsByLinkingAndType(string linkingType, Guid linkingId, string linkedType, out Errc ec) { ec = NotImplemented; return default; }
    public ObjectCollectionMarshal GetLinkingObjectsByLinkedAndType(string linkedType, Guid linkedId, string linkingType, out Errc ec) { ec = NotImplemented; return default; }
    public ObjectCollectionMarshal GetLinkedObjectsByLinkingAndPrototype(string linkingType, Guid linkingId, string linkedPrototype, out Errc ec) { ec = NotImplemented; return default; }
    public ObjectCollectionMarshal GetLinkingObjectsByLinkedAndPrototype(string linkedType, Guid linkedId, string linkingPrototype, out Errc ec) { ec = NotImplemented; return default; }
    public LinksMarshal GetLinksByLinkingObjectAndType(string linkingType, Guid linkingId, string linkedType, out Errc ec) { ec = NotImplemented; return default; }
    public LinksMarshal GetLinksByLinkedObjectAndType(string linkedType, Guid linkedId, string linkingType, out Errc ec) { ec = NotImplemented; return default; }
    public LinksMarshal GetLinksByLinkingObjectAndPrototype(string linkingType, Guid linkingId, string linkedPrototype, out Errc ec) { ec = NotImplemented; return default; }
    public LinksMarshal GetLinksByLinkedObjectAndPrototype(string linkedType, Guid linkedId, string linkingPrototype, out Errc ec) { ec = NotImplemented; return default; }
    public bool GetSystemConfigParamBool(string paramName, out Errc ec) { ec = NotImplemented; return default; }
    public int GetSystemConfigParamInt32(string paramName, out Errc ec) { ec = NotImplemented; return default; }
    public StringMarshal GetSystemConfigParamString(string paramName, out Errc ec) { ec = NotImplemented; return default; }
    public CoreObjectMarshal GetAutoLoginUser(out Errc ec) { ec = NotImplemented; return default; }
    public void SetAutoLoginUser(string userType, Guid userId, out Errc ec) { ec = NotImplemented; }
    public void ChangeCurrentUser(string userType, Guid userId, string passwordHash, out Errc ec) { ec = NotImplemented; }
    public void AddContinuousValue(string type, Guid id, string tableName, Arg<ParamsMarshal> @params, out Errc ec) { ec = NotImplemented; }
    public Guid GetObjectCompId(string objType, Guid id, out Errc ec) { ec = NotImplemented; return default; }
    public ObjectCollectionMarshal GetUsers(out Errc ec) { ec = NotImplemented; return default; }
    public StringMarshal UnsafeSqlGetNameDbms(out Errc ec) { ec = NotImplemented; return default; }
    public StringMarshal GetCompName(Guid compId, out Errc ec) { ec = NotImplemented; return default; }
    public StringMarshal GetCompIp(Guid compId, out Errc ec) { ec = NotImplemented; return default; }
    public StringMarshal GetMetaByType(string type, out Errc ec) { ec = NotImplemented; return default; }
    public CoreObjectMarshal CreateGlobalObject(string type, string name, out Errc ec) { ec = NotImplemented; return default; }
    public void AddObjReference(string referrerType, Guid referrerId, string referenceType, Guid referenceId, string data, out Errc ec) { ec = NotImplemented; }
    public void DeleteObjReference(string referrerType, Guid referrerId, string referenceType, Guid referenceId, out Errc ec) { ec = NotImplemented; }
    public ObjectCollectionMarshal GetReferrerObjects(string referenceType, Guid referenceId, out Errc ec) { ec = NotImplemented; return default; }
    public StringCollectionMarshal GetPossibleReferenceTypes(string referrerType, out Errc ec) { ec = NotImplemented; return default; }
    public StringCollectionMarshal GetPossibleReferrerTypes(string referenceType, out Errc ec) { ec = NotImplemented; return default; }
    public StringMarshal GetReferenceData(string referrerType, Guid referrerId, string referenceType, Guid referenceId, out Errc ec) { ec = NotImplemented; return default; }
    public void SetReferenceData(string referrerType, Guid referrerId, string referenceType, Guid referenceId, string data, out Errc ec) { ec = NotImplemented; }
    public int GetStatePriority(string type, uint stateGroup, ushort state, out Errc ec) { ec = NotImplemented; return default; }
    public ObjectCollectionMarshal GetGlobalObjects(string type, out Errc ec) { ec = NotImplemented; return default; }
    public StringCollectionMarshal GetGlobalTypes(out Errc ec) { ec = NotImplemented; return default; }
    public UuidCollectionMarshal GetComputerIds(out Errc ec) { ec = NotImplemented; return default; }
    public LinkChainMarshal CreateLinkChain(string chainType, out Errc ec) { ec = NotImplemented; return default; }
    public void DeleteLinkChain(Guid chainId, out Errc ec) { ec = NotImplemented; }
    public LinkChainMarshal GetLinkChainById(Guid chainId, out Errc ec) { ec = NotImplemented; return default; }
    public LinkChainCollectionMarshal GetLinkChainsByType(string chainType, out Errc ec) { ec = NotImplemented; return default; }
    public LinkChainCollectionMarshal GetLinkChainsByObj(string objType, Guid objId, out Errc ec) { ec = NotImplemented; return default; }
    public LinkChainCollectionMarshal GetLinkChainsByTypeAndObj(string chainType, string objType, Guid objId, out Errc ec) { ec = NotImplemented; return default; }
    public StringCollectionMarshal CreateStringCollection(out Errc ec) { ec = NotImplemented; return default; }
    public StringTableMarshal GetPossibleLinkChains(string type, out Errc ec) { ec = NotImplemented; return default; }
    public StringCollectionMarshal GetTypesByPlatformType(uint platformType, out Errc ec) { ec = NotImplemented; return default; }
    public ObjectCollectionMarshal GetReferencedObjects(string referrerType, Guid referrerId, string referenceType, out Errc ec) { ec = NotImplemented; return default; }
    public ObjectCollectionMarshal GetReferrerObjects(string referenceType, Guid referenceId, string referrerType, out Errc ec) { ec = NotImplemented; return default; }
    public StringMarshal LicenseExchange(Guid sessionId, string data, out Errc ec) { ec = NotImplemented; return default; }
    public IncidentTypeCollectionMarshal GetIncidentTypes(out Errc ec) { ec = NotImplemented; return default; }
    public StringMarshal GetNameByIncidentType(string type, out Errc ec) { ec = NotImplemented; return default; }
    public StringMarshal GetDescriptionByIncidentType(string type, out Errc ec) { ec = NotImplemented; return default; }
    public IncidentMarshal CreateIncident(string type, string data, out Errc ec) { ec = NotImplemented; return default; }
    public void DeleteIncident(Guid id, out Errc ec) { ec = NotImplemented; }
    public IncidentMarshal GetIncident(Guid id, out Errc ec) { ec = NotImplemented; return default; }
    public IncidentCollectionMarshal GetIncidentsByType(string type, out Errc ec) { ec = NotImplemented; return default; }
    public IncidentCollectionMarshal GetIncidents(out Errc ec) { ec = NotImplemented; return default; }
    public ObjectCollectionMarshal GetObjectsByType(string type, string parentType, out Errc ec) { ec = NotImplemented; return default; }
    public void DeleteObject(string type, Guid id, string parentType, Guid parentId, out Errc ec) { ec = NotImplemented; }
    public IncidentCollectionMarshal GetIncidentsByObject(string objType, Guid objId, out Errc ec) { ec = NotImplemented; return default; }
    public IncidentCollectionMarshal GetIncidentsByMessage(Guid msgId, out Errc ec) { ec = NotImplemented; return default; }
    public StatesMarshal GetPrivateObjectStates(string objType, Guid id, out Errc ec) { ec = NotImplemented; return default; }
    public void SetPrivateObjectStates(string objType, Guid id, Arg<StatesMarshal> objStates, out Errc ec) { ec = NotImplemented; }
    public StatesGroupsMarshal GetPrivateStatesGroups(string objType, out Errc ec) { ec = NotImplemented; return default; }
    public int GetPrivateStatePriority(string type, uint stateGroup, ushort state, out Errc ec) { ec = NotImplemented; return default; }
    public MessageGroupCollectionMarshal GetMessageGroups(out Errc ec) { ec = NotImplemented; return default; }
    public MessageGroupMarshal GetMessageGroupByNumber(int number, out Errc ec) { ec = NotImplemented; return default; }
    public MessageGroupMarshal GetMessageGroupByName(string name, out Errc ec) { ec = NotImplemented; return default; }
    public MsgDescriptionCollectionMarshal GetMessageDescriptions(out Errc ec) { ec = NotImplemented; return default; }
    public MsgDescriptionCollectionMarshal GetMessageDescriptionsByType(string type, out Errc ec) { ec = NotImplemented; return default; }
    public MsgDescriptionCollectionMarshal GetMessageDescriptionsByGroup(int group, out Errc ec) { ec = NotImplemented; return default; }
    public MsgDescriptionCollectionMarshal GetMessageDescriptionsByTypeGroup(string type, int group, out Errc ec) { ec = NotImplemented; return default; }
    public MsgDescriptionMarshal GetMessageDescriptionEntry(string type, int action, out Errc ec) { ec = NotImplemented; return default; }
    public void SetEventComment(Guid msgId, string comment, out Errc ec) { ec = NotImplemented; }
    public StringMarshal GetEventComment(Guid msgId, out Errc ec) { ec = NotImplemented; return default; }
    public IncidentTypeMarshal GetIncidentType(string type, out Errc ec) { ec = NotImplemented; return default; }
    public IncidentTypeMarshal GetIncidentType(int number, out Errc ec) { ec = NotImplemented; return default; }
    public IncidentCollectionMarshal GetIncidentsFromTime(DateTime from, out Errc ec) { ec = NotImplemented; return default; }
    public StringMarshal GetSystemType(out Errc ec) { ec = NotImplemented; return default; }
    public StringMarshal GetSystemName(out Errc ec) { ec = NotImplemented; return default; }
    public StringCollectionMarshal GetPossibleSlaveTypes(string type, out Errc ec) { ec = NotImplemented; return default; }
    public StringCollectionMarshal GetPossibleMasterTypes(string type, out Errc ec) { ec = NotImplemented; return default; }
    public ObjPathCollectionMarshal GetPaths(string type, Guid id, Arg<StringCollectionMarshal> parentTypes, out Errc ec) { ec = NotImplemented; return default; }
    public bool IsDemo(out Errc ec) { ec = NotImplemented; return default; }
    public void DispatchMsg(Arg<MsgMarshal> msg, out Errc ec) { ec = NotImplemented; }
    public ParamsCollectionMarshal AdditionalTableSearch(string type, string additionalTable, Arg<ParamsMarshal> searchData, out Errc ec) { ec = NotImplemented; return default; }
    public long GetCoreState(out Errc ec) { ec = NotImplemented; return default; }
    public void Subscribe(Arg<ObjectExtMarshal> obj, string subscribeType, int subscribeAction, out Errc ec) { ec = NotImplemented; }
    public void Unsubscribe(Arg<ObjectExtMarshal> obj, string unsubscribeType, int unsubscribeAction, out Errc ec) { ec = NotImplemented; }
    public int GetObjectsCount(string type, out Errc ec) { ec = NotImplemented; return default; }
    public int GetObjectsCount(string type, Guid compId, out Errc ec) { ec = NotImplemented; return default; }
    public int GetObjectsCount(Arg<StringCollectionMarshal> types, out Errc ec) { ec = NotImplemented; return default; }
    public int GetObjectsCount(Arg<StringCollectionMarshal> types, Guid compId, out Errc ec) { ec = NotImplemented; return default; }
    public LinksMarshal GetLinksByObjectTypes(string linkingType, string linkedType, out Errc ec) { ec = NotImplemented; return default; }
    public void SetPrivateObjectStates(string objType, Guid id, Arg<StatesMarshal> objStates, string userType, Guid userId, out Errc ec) { ec = NotImplemented; }
    public StringMarshal GetGroupByType(string type, out Errc ec) { ec = NotImplemented; return default; }
    public StringCollectionMarshal GetTypesByGroup(string group, out Errc ec) { ec = NotImplemented; return default; }
    public StringMarshal GetTypeGroupName(string group, out Errc ec) { ec = NotImplemented; return default; }
    public int GetTypeGroupSortPriority(string group, out Errc ec) { ec = NotImplemented; return default; }
    public StringCollectionMarshal GetTypeGroups(out Errc ec) { ec = NotImplemented; return default; }
    public LinksMarshal GetChildLinks(string parentType, Guid parentId, string childType, out Errc ec) { ec = NotImplemented; return default; }
    public LinksMarshal GetParentLinks(string childType, Guid childId, out Errc ec) { ec = NotImplemented; return default; }
    public LinksMarshal GetParentChildLinks(string parentType, string childType, out Errc ec) { ec = NotImplemented; return default; }
    public ComputerMarshal GetComputer(Guid compId, out Errc ec) { ec = NotImplemented; return default; }
    public ComputerCollectionMarshal GetComputers(out Errc ec) { ec = NotImplemented; return default; }
    public LinksMarshal GetReferenceLinks(string referrerType, string referenceType, out Errc ec) { ec = NotImplemented; return default; }
    public ParamsMarshal GetObjectDefaultParams(string type, out Errc ec) { ec = NotImplemented; return default; }
    public ParamsMarshal GetAdditionalTableDefaultParams(string type, string tableName, out Errc ec) { ec = NotImplemented; return default; }
    public ParamsMarshal GetContinuousTableDefaultParams(string type, string tableName, out Errc ec) { ec = NotImplemented; return default; }
    public AdditionalTableCollectionMarshal CreateAdditionalTableCollection(out Errc ec) { ec = NotImplemented; return default; }
    public StringMarshal GetTypeGroupDescription(string group, out Errc ec) { ec = NotImplemented; return default; }
    public ConfigMarshal GetConfig(out Errc ec) { ec = NotImplemented; return default; }
}

partial class CoreObject
{
    public ParamsCollectionMarshal GetAdditionalTable(string tableName, out Errc ec) { ec = NotImplemented; return default; }
    public ObjectCollectionMarshal GetChildObjects(string type, out Errc ec) { ec = NotImplemented; return default; }
    public CoreObjectMarshal CreateChildObject(string type, string name, out Errc ec) { ec = NotImplemented; return default; }
    public void ChangeParent(string type, Guid id, out Errc ec) { ec = NotImplemented; }
    public CoreObjectMarshal GetRootObject(out Errc ec) { ec = NotImplemented; return default; }
    public StatesMarshal GetStates(out Errc ec) { ec = NotImplemented; return default; }
    public ObjectCollectionMarshal GetAllChildObjects(string type, out Errc ec) { ec = NotImplemented; return default; }
    public CoreObjectMarshal CreateChildObjectWParams(string type, string name, Arg<ParamsMarshal> objParams, out Errc ec) { ec = NotImplemented; return default; }
    public CoreObjectMarshal CreateChildObjectWParamsExt(string type, string name, Arg<ParamsMarshal> objParams, Arg<ParamsMarshal> msgParams, out Errc ec) { ec = NotImplemented; return default; }
    public void SetStates(Arg<StatesMarshal> states, out Errc ec) { ec = NotImplemented; }
    public Guid GetCompId(out Errc ec) { ec = NotImplemented; return default; }
    public CoreObjectMarshal CreateSlaveObject(string type, string name, out Errc ec) { ec = NotImplemented; return default; }
    public CoreObjectMarshal CreateSlaveObjectWParamsExt(string type, string name, Arg<ParamsMarshal> objParams, Arg<ParamsMarshal> msgParams, out Errc ec) { ec = NotImplemented; return default; }
    public ObjectCollectionMarshal GetSlaveObjectsNoType(out Errc ec) { ec = NotImplemented; return default; }
    public ObjectCollectionMarshal GetParents(out Errc ec) { ec = NotImplemented; return default; }
    public void SetParent(string type, Guid id, out Errc ec) { ec = NotImplemented; }
    public StatesMarshal GetPrivateStates(out Errc ec) { ec = NotImplemented; return default; }
    public void SetPrivateStates(Arg<StatesMarshal> states, out Errc ec) { ec = NotImplemented; }
    public void ChangeParent(string newParentType, Guid newParentId, string oldParentType, Guid oldParentId, out Errc ec) { ec = NotImplemented; }
    public ObjectCollectionMarshal GetChildObjectsByPrototype(string prototype, out Errc ec) { ec = NotImplemented; return default; }
    public void SetPrivateStates(Arg<StatesMarshal> states, string userType, Guid userId, out Errc ec) { ec = NotImplemented; }
    public CoreObjectMarshal CreateChildObject(string type, string name, Arg<ParamsMarshal> objParams, Arg<AdditionalTableCollectionMarshal> addTables, out Errc ec) { ec = NotImplemented; return default; }
    public CoreObjectMarshal CreateSlaveObject(string type, string name, Arg<ParamsMarshal> objParams, Arg<AdditionalTableCollectionMarshal> addTables, out Errc ec) { ec = NotImplemented; return default; }
    public CoreObjectMarshal CreateChildObject(string type, string name, Arg<ParamsMarshal> objParams, Arg<AdditionalTableCollectionMarshal> addTables, Arg<ParamsMarshal> msgParams, out Errc ec) { ec = NotImplemented; return default; }
    public CoreObjectMarshal CreateSlaveObject(string type, string name, Arg<ParamsMarshal> objParams, Arg<AdditionalTableCollectionMarshal> addTables, Arg<ParamsMarshal> msgParams, out Errc ec) { ec = NotImplemented; return default; }
}

partial class Params
{
    public ParamsEnumeratorMarshal CreateEnumerator() => throw new NotImplementedException();
    public TypesT GetParamType(string name, out Errc ec) { ec = NotImplemented; return default; }
    public TypesT GetParamType(string name) => throw new NotImplementedException();
    public uint GetParamSize(string name, out Errc ec) { ec = NotImplemented; return default; }
    public uint GetParamSize(string name) => throw new NotImplementedException();
    public int GetInt32(string name) => throw new NotImplementedException();
    public long GetInt64(string name, out Errc ec) { ec = NotImplemented; return default; }
    public long GetInt64(string name) => throw new NotImplementedException();
    public double GetFloat64(string name, out Errc ec) { ec = NotImplemented; return default; }
    public double GetFloat64(string name) => throw new NotImplementedException();
    public StringMarshal GetString(string name) => throw new NotImplementedException();
    public Guid GetUuid(string name) => throw new NotImplementedException();
    public DateTime GetDateTime(string name) => throw new NotImplementedException();
    public BinaryMarshal GetBinary(string name, out Errc ec) { ec = NotImplemented; return default; }
    public BinaryMarshal GetBinary(string name) => throw new NotImplementedException();
    public void GetBuffer(string name, IntPtr value, out Errc ec) { ec = NotImplemented; }
    public void GetBuffer(string name, IntPtr value) => throw new NotImplementedException();
    public void SetInt32(string name, int value) => throw new NotImplementedException();
    public void SetInt64(string name, long value, out Errc ec) { ec = NotImplemented; }
    public void SetInt64(string name, long value) => throw new NotImplementedException();
    public void SetFloat64(string name, double value, out Errc ec) { ec = NotImplemented; }
    public void SetFloat64(string name, double value) => throw new NotImplementedException();
    public void SetString(string name, string value) => throw new NotImplementedException();
    public void SetUuid(string name, Guid value) => throw new NotImplementedException();
    public void SetDateTime(string name, DateTime value) => throw new NotImplementedException();
    public void SetBuffer(string name, IntPtr value, uint size, out Errc ec) { ec = NotImplemented; }
    public void SetBuffer(string name, IntPtr value, uint size) => throw new NotImplementedException();
}

partial class StringCollection
{
    public void AddItem(string text, out Errc ec) { ec = NotImplemented; }
}

partial class Msg
{
    public void SetId(Guid id, out Errc ec) { ec = NotImplemented; }
    public Guid GetId(out Errc ec) { ec = NotImplemented; return default; }
    public StringMarshal GetTypeI(out Errc ec) { ec = NotImplemented; return default; }
    public int GetAction(out Errc ec) { ec = NotImplemented; return default; }
    public Guid GetMessageId(out Errc ec) { ec = NotImplemented; return default; }
    public int GetStatus(out Errc ec) { ec = NotImplemented; return default; }
    public void SetStatus(int status, out Errc ec) { ec = NotImplemented; }
    public StringMarshal GetUserType(out Errc ec) { ec = NotImplemented; return default; }
    public Guid GetUserId(out Errc ec) { ec = NotImplemented; return default; }
    public Guid GetCompId(out Errc ec) { ec = NotImplemented; return default; }
    public Guid GetSrcCompId(out Errc ec) { ec = NotImplemented; return default; }
    public byte GetFlags(out Errc ec) { ec = NotImplemented; return default; }
    public void SetFlags(byte flags, out Errc ec) { ec = NotImplemented; }
    public MsgMarshal Clone(out Errc ec) { ec = NotImplemented; return default; }
}

partial class MsgParams
{
    public TypesT GetParamType(int index, out Errc ec) { ec = NotImplemented; return default; }
    public uint GetParamSize(int index, out Errc ec) { ec = NotImplemented; return default; }
    public int GetInt32(int index, out Errc ec) { ec = NotImplemented; return default; }
    public long GetInt64(int index, out Errc ec) { ec = NotImplemented; return default; }
    public double GetFloat64(int index, out Errc ec) { ec = NotImplemented; return default; }
    public StringMarshal GetString(int index, out Errc ec) { ec = NotImplemented; return default; }
    public Guid GetUuid(int index, out Errc ec) { ec = NotImplemented; return default; }
    public void GetBuffer(int index, nint value, out Errc ec) { ec = NotImplemented; }
    public DateTime GetDateTime(int index, out Errc ec) { ec = NotImplemented; return default; }
    public void SetInt32(int index, int value, out Errc ec) { ec = NotImplemented; }
    public void SetInt64(int index, long value, out Errc ec) { ec = NotImplemented; }
    public void SetFloat64(int index, double value, out Errc ec) { ec = NotImplemented; }
    public void SetUuid(int index, Guid value, out Errc ec) { ec = NotImplemented; }
    public void SetBuffer(int index, nint value, uint size, out Errc ec) { ec = NotImplemented; }
    public void SetDateTime(int index, DateTime value, out Errc ec) { ec = NotImplemented; }
    public bool Exists(int index, out Errc ec) { ec = NotImplemented; return default; }
    public void Clear(out Errc ec) { ec = NotImplemented; }
    public MsgParamsEnumeratorMarshal CreateEnumerator(out Errc ec) { ec = NotImplemented; return default; }
}

partial class CoreRights
{
    public void SetPermissions(string perms, out Errc ec) { ec = NotImplemented; }
    public void Update(out Errc ec) { ec = NotImplemented; }
    public CoreObjectMarshal GetOwner(out Errc ec) { ec = NotImplemented; return default; }
}

partial class Link
{
    public StringMarshal GetLinkingType(out Errc ec) { ec = NotImplemented; return default; }
    public Guid GetLinkingId(out Errc ec) { ec = NotImplemented; return default; }
    public StringMarshal GetLinkedType(out Errc ec) { ec = NotImplemented; return default; }
    public Guid GetLinkingCompId(out Errc ec) { ec = NotImplemented; return default; }
    public Guid GetLinkedCompId(out Errc ec) { ec = NotImplemented; return default; }
}

partial class DbRecordset
{
    public bool IsFieldExist(string name, out Errc ec) { ec = NotImplemented; return default; }
    public TypesT GetFieldTypeByName(string name, out Errc ec) { ec = NotImplemented; return default; }
    public uint GetFieldSize(string name, out Errc ec) { ec = NotImplemented; return default; }
    public uint GetFieldSizeByIndex(uint index, out Errc ec) { ec = NotImplemented; return default; }
    public int GetInt32(string name, out Errc ec) { ec = NotImplemented; return default; }
    public double GetFloat64(string name, out Errc ec) { ec = NotImplemented; return default; }
    public StringMarshal GetString(string name, out Errc ec) { ec = NotImplemented; return default; }
    public Guid GetUuid(string name, out Errc ec) { ec = NotImplemented; return default; }
    public void GetBinary(string name, nint binary, out Errc ec) { ec = NotImplemented; }
    public float GetFloat32(string name, out Errc ec) { ec = NotImplemented; return default; }
    public Guid GetUuidByIndex(uint index, out Errc ec) { ec = NotImplemented; return default; }
    public void GetBinaryByIndex(uint index, nint binary, out Errc ec) { ec = NotImplemented; }
    public DateTime GetDateTimeByIndex(uint index, out Errc ec) { ec = NotImplemented; return default; }
    public void Update(out Errc ec) { ec = NotImplemented; }
}

partial class SqlParams
{
    public void SetParamInt32(string name, int value, out Errc ec) { ec = NotImplemented; }
    public void SetParamFloat64(string name, double value, out Errc ec) { ec = NotImplemented; }
    public void SetParamString(string name, string value, out Errc ec) { ec = NotImplemented; }
    public void Clear(out Errc ec) { ec = NotImplemented; }
    public void SetParamBinary(string name, nint value, uint size, out Errc ec) { ec = NotImplemented; }
    public void SetParamUuid(string name, Guid value, out Errc ec) { ec = NotImplemented; }
    public void SetParamInt64(string name, long value, out Errc ec) { ec = NotImplemented; }
    public void SetParamFloat32(string name, float value, out Errc ec) { ec = NotImplemented; }
}

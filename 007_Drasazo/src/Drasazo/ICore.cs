/*
 * Declares the managed contract for a native core interface identified by the GUID on the
 * interface, covering object and type lookup, links and references, messages and subscriptions,
 * users and rights, states, incidents, SQL access and configuration. Every instance member reports
 * its outcome through an out Errc parameter. Objects are addressed by a string type name paired
 * with a Guid id. Results come back as objects whose type names end in Marshal, and inputs that
 * are themselves such objects are passed wrapped in Arg<T>. Only the static Iid has a body; it
 * reads the interface's own GuidAttribute.
 */
namespace Drasazo;
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Represents an interface for interacting with the `ICore` native COM interface, enabling marshalling operations.
/// This interface serves as a contract for handling various core functionalities, including object management, messaging, event handling,
/// and more. It provides methods for system configuration, user and event management, and object relationship handling.
/// </summary>
[Guid("565108E5-78BE-3028-A9BA-B8104F001425")]
public interface ICore : IBase, IDisposable
{
    /// <summary>
    /// Every member from here on reports its status in ec, so a caller checks ec after each call
    /// before relying on the returned value.
    /// </summary>
    uint GetRevision(out Errc ec);
    void SetRootLink(Guid id, string compName, out Errc ec);
    StringCollectionMarshal GetRootLinks(Guid id, out Errc ec);
    /// <summary>
    /// CreateSystemObject and the later CreateGlobalObject share one shape, a type and a name in
    /// and the new object's wrapper out; the caller never supplies the id.
    /// </summary>
    CoreObjectMarshal CreateSystemObject(string type, string name, out Errc ec);
    CoreObjectMarshal GetObject(string type, Guid id, out Errc ec);
    /// <summary>
    /// GetObjectsByType has a second overload further down that also takes a parentType;
    /// GetObjectsByPrototype selects by prototype name instead of type.
    /// </summary>
    ObjectCollectionMarshal GetObjectsByType(string type, out Errc ec);
    ObjectCollectionMarshal GetObjectsByPrototype(string prototype, out Errc ec);
    StringCollectionMarshal GetTypes(out Errc ec);
    StringCollectionMarshal GetTypesByPrototype(string prototype, out Errc ec);
    StringCollectionMarshal GetPrototypes(out Errc ec);
    /// <summary>
    /// A link is keyed by four values, the linking type and id plus the linked type and id.
    /// SetLink, GetLinkData, SetLinkData and DeleteLink all take this quadruple in the same order,
    /// and the two setters add a data string.
    /// </summary>
    void SetLink(string linkingType, Guid linkingId, string linkedType, Guid linkedId, string data, out Errc ec);
    ObjectCollectionMarshal GetLinksByType(string linkingType, Guid linkingId, out Errc ec);
    StringCollectionMarshal GetPossibleLinks(string linkingType, out Errc ec);
    StringCollectionMarshal GetPossibleChildTypes(string linkingType, out Errc ec);
    StringCollectionMarshal GetPossibleParentTypes(string linkingType, out Errc ec);
    /// <summary>
    /// DeleteObject has an overload further down that also names the parent by its type and id.
    /// </summary>
    void DeleteObject(string type, Guid id, out Errc ec);
    StringMarshal GetLocalCompName(out Errc ec);
    Guid GetLocalCompId(out Errc ec);
    StringCollectionMarshal GetSystemScheme(string compName, out Errc ec);
    /// <summary>
    /// CreateMsg yields a MsgMarshal, the type that SendMsg and DispatchMsg accept wrapped in
    /// Arg&lt;MsgMarshal&gt;.
    /// </summary>
    MsgMarshal CreateMsg(out Errc ec);
    void SendMsg(Arg<MsgMarshal> msg, out Errc ec);
    /// <summary>
    /// Subscriptions come in matching pairs: by type here, by action in SubscribeByAction and
    /// UnsubscribeByAction, and by type plus action in the later overloads. Each takes the
    /// subscriber as Arg&lt;ObjectExtMarshal&gt;, so undoing one goes through the counterpart of
    /// the same shape.
    /// </summary>
    void Subscribe(Arg<ObjectExtMarshal> obj, string subscribeType, out Errc ec);
    void Unsubscribe(Arg<ObjectExtMarshal> obj, string unsubscribeType, out Errc ec);
    StringMarshal GetImageByType(string type, out Errc ec);
    StringMarshal GetModuleByType(string type, out Errc ec);
    StringCollectionMarshal GetPrototypesByType(string type, out Errc ec);
    StringMarshal GetNameByType(string type, out Errc ec);
    StringMarshal GetDescriptionByType(string type, out Errc ec);
    int GetMaxCountByType(string type, out Errc ec);
    int GetMaxChildCountByType(string type, out Errc ec);
    ObjectCollectionMarshal GetObjectsByCompId(string type, Guid compId, out Errc ec);
    bool IsDbConnected(out Errc ec);
    /// <summary>
    /// Message descriptions and message parameters are keyed by a type name together with an int
    /// action, here and in GetMsgParamString, GetMsgParamInt32, GetMsgParamFloat64 and
    /// GetMessageDescriptionEntry.
    /// </summary>
    StringMarshal GetMsgDescription(string type, int action, out Errc ec);
    StringMarshal GetLinkData(string linkingType, Guid linkingId, string linkedType, Guid linkedId, out Errc ec);
    void DeleteLink(string linkingType, Guid linkingId, string linkedType, Guid linkedId, out Errc ec);
    /// <summary>
    /// The three FindObjectsByParam variants differ only in the value's type, Int32, String or
    /// Float64, and each searches objects of one type by a parameter name and that value.
    /// </summary>
    ObjectCollectionMarshal FindObjectsByParamInt32(string type, string paramName, int value, out Errc ec);
    ObjectCollectionMarshal FindObjectsByParamString(string type, string paramName, string value, out Errc ec);
    ObjectCollectionMarshal FindObjectsByParamFloat64(string type, string paramName, double value, out Errc ec);
    /// <summary>
    /// Users are addressed like objects, by userType plus userId. AttachUserRights,
    /// CheckUserPassword, Login, Logout and ChangeCurrentUser take a passwordHash string, while
    /// ChangeUserRights and DetachUserRights do not.
    /// </summary>
    CoreRightsMarshal GetRights(Guid id, out Errc ec);
    void AttachUserRights(Guid rightsId, string userType, Guid userId, string passwordHash, out Errc ec);
    bool CheckUserPassword(string userType, Guid userId, string passwordHash, out Errc ec);
    void DetachUserRights(string userType, Guid userId, out Errc ec);
    void ChangeUserRights(Guid rightsId, string userType, Guid userId, out Errc ec);
    Guid GetUserRightsId(string userType, Guid userId, out Errc ec);
    StringMarshal GetMsgParamString(string type, int action, string paramName, out Errc ec);
    int GetMsgParamInt32(string type, int action, string paramName, out Errc ec);
    double GetMsgParamFloat64(string type, int action, string paramName, out Errc ec);
    bool CheckChangeParent(string parentType, Guid parentId, string childType, Guid childId, out Errc ec);
    ObjectCollectionMarshal GetLinking(string linkedType, Guid linkedId, out Errc ec);
    /// <summary>
    /// GetCurrentCount returns uint while GetAllChildrenCount and the GetMaxCount members return
    /// int, so callers comparing these counts must convert between the two.
    /// </summary>
    uint GetCurrentCount(string parentType, Guid parentId, string type, out Errc ec);
    void SetEventStatus(Guid eventId, int status, string userType, Guid userId, out Errc ec);
    void SubscribeByAction(Arg<ObjectExtMarshal> obj, int action, out Errc ec);
    void UnsubscribeByAction(Arg<ObjectExtMarshal> obj, int action, out Errc ec);
    /// <summary>
    /// These Unsafe-prefixed members take query text as one string. The Params forms pair it with
    /// an SqlParamsMarshal, which UnsafeSqlCreateParams supplies, passed in as
    /// Arg&lt;SqlParamsMarshal&gt;. Query forms return a DbRecordsetMarshal, and Exec forms return
    /// nothing.
    /// </summary>
    void UnsafeExecSql(string query, out Errc ec);
    DbRecordsetMarshal UnsafeSqlQuery(string query, out Errc ec);
    SqlParamsMarshal UnsafeSqlCreateParams(out Errc ec);
    /// <summary>
    /// The @ lets the C# keyword params serve as a parameter name here and in the other members
    /// that use it.
    /// </summary>
    void UnsafeExecSqlParams(string query, Arg<SqlParamsMarshal> @params, out Errc ec);
    DbRecordsetMarshal UnsafeSqlQueryParams(string query, Arg<SqlParamsMarshal> @params, out Errc ec);
    bool UnsafeSqlIsConnected(out Errc ec);
    /// <summary>
    /// State widths differ between members: GetStateImage takes an int group and a byte state,
    /// GetStateDescription a uint group and a byte state, and both priority getters a uint group
    /// and a ushort state. A ushort state above 255 therefore cannot be passed to the byte-taking
    /// members.
    /// </summary>
    StringMarshal GetStateImage(string type, int stateGroup, byte state, out Errc ec);
    void DeleteLinksByType(string linkingType, Guid linkingId, string linkedType, out Errc ec);
    ObjectCollectionMarshal GetLinkingByObjectTypes(string linkingType, string linkedType, out Errc ec);
    ObjectCollectionMarshal GetLinkedByObjectTypes(string linkingType, string linkedType, out Errc ec);
    ParamsMarshal GetEventFromProtocol(Guid msgId, out Errc ec);
    ParamsCollectionMarshal GetMessagesByType(string type, out Errc ec);
    void SetLinkData(string linkingType, Guid linkingId, string linkedType, Guid linkedId, string data, out Errc ec);
    /// <summary>
    /// The new password comes before the old one. Both are strings, so swapping them still
    /// compiles.
    /// </summary>
    void CheckAndChangePasswordUser(string newPassword, string oldPassword, string userType, Guid userId, out Errc ec);
    void Login(string userType, Guid userId, string passwordHash, out Errc ec);
    /// <summary>
    /// GetCurrentUser takes no arguments and returns the user as a CoreObjectMarshal, the same
    /// wrapper type that object lookups return.
    /// </summary>
    CoreObjectMarshal GetCurrentUser(out Errc ec);
    StringMarshal GetStateDescription(string type, uint stateGroup, byte state, out Errc ec);
    void Logout(string userType, Guid userId, string passwordHash, out Errc ec);
    ObjectCollectionMarshal GetUsersByRights(Guid rightsId, out Errc ec);
    /// <summary>
    /// The public states pair here is mirrored by GetPrivateObjectStates and
    /// SetPrivateObjectStates, and the private setter also has an overload that adds a user type
    /// and id.
    /// </summary>
    StatesMarshal GetObjectStates(string objType, Guid id, out Errc ec);
    void SetObjectStates(string objType, Guid id, Arg<StatesMarshal> objStates, out Errc ec);
    StatesGroupsMarshal GetStatesGroups(string objType, out Errc ec);
    /// <summary>
    /// CreateParams returns a ParamsMarshal, the type that AddContinuousValue and
    /// AdditionalTableSearch accept wrapped in Arg&lt;ParamsMarshal&gt;.
    /// </summary>
    ParamsMarshal CreateParams(out Errc ec);
    /// <summary>
    /// excludedLinkedId names one linked object whose data is left out of the result, alongside the
    /// prototype filter.
    /// </summary>
    StringCollectionMarshal GetLinksDataByPrototype(string linkingType, Guid linkingId, Guid excludedLinkedId, string prototype, out Errc ec);
    StringMarshal GetSubsystem(out Errc ec);
    /// <summary>
    /// These two differ only in which end of the link is given: the linking object or the linked
    /// object.
    /// </summary>
    LinksMarshal GetLinksByLinkingObject(string linkingType, Guid linkingId, out Errc ec);
    LinksMarshal GetLinksByLinkedObject(string linkedType, Guid linkedId, out Errc ec);
    int GetMaxChildCountByObjectsTypes(string parentType, string childType, out Errc ec);
    bool CanCreateChild(string parentType, Guid parentId, string childType, out Errc ec);
    int GetAllChildrenCount(string parentType, Guid parentId, string childType, out Errc ec);
    StringCollectionMarshal GetAdditionalTableNames(string type, out Errc ec);
    StringCollectionMarshal GetRootTypes(out Errc ec);
    StringCollectionMarshal GetPossibleLinkingTypes(string linkedType, out Errc ec);
    /// <summary>
    /// The next eight lookups cross two choices: which end is known, linking or linked, and whether
    /// the other end is filtered by type or by prototype. The first four return objects, and the
    /// last four return LinksMarshal results.
    /// </summary>
    ObjectCollectionMarshal GetLinkedObjectsByLinkingAndType(string linkingType, Guid linkingId, string linkedType, out Errc ec);
    ObjectCollectionMarshal GetLinkingObjectsByLinkedAndType(string linkedType, Guid linkedId, string linkingType, out Errc ec);
    ObjectCollectionMarshal GetLinkedObjectsByLinkingAndPrototype(string linkingType, Guid linkingId, string linkedPrototype, out Errc ec);
    ObjectCollectionMarshal GetLinkingObjectsByLinkedAndPrototype(string linkedType, Guid linkedId, string linkingPrototype, out Errc ec);
    LinksMarshal GetLinksByLinkingObjectAndType(string linkingType, Guid linkingId, string linkedType, out Errc ec);
    LinksMarshal GetLinksByLinkedObjectAndType(string linkedType, Guid linkedId, string linkingType, out Errc ec);
    LinksMarshal GetLinksByLinkingObjectAndPrototype(string linkingType, Guid linkingId, string linkedPrototype, out Errc ec);
    LinksMarshal GetLinksByLinkedObjectAndPrototype(string linkedType, Guid linkedId, string linkingPrototype, out Errc ec);
    /// <summary>
    /// System configuration parameters are read by name in three typed forms; the caller must pick
    /// the getter whose type matches the parameter.
    /// </summary>
    bool GetSystemConfigParamBool(string paramName, out Errc ec);
    int GetSystemConfigParamInt32(string paramName, out Errc ec);
    StringMarshal GetSystemConfigParamString(string paramName, out Errc ec);
    CoreObjectMarshal GetAutoLoginUser(out Errc ec);
    void SetAutoLoginUser(string userType, Guid userId, out Errc ec);
    void ChangeCurrentUser(string userType, Guid userId, string passwordHash, out Errc ec);
    /// <summary>
    /// AddContinuousValue targets one object by type and id plus a named table, with the row values
    /// supplied as Arg&lt;ParamsMarshal&gt;.
    /// </summary>
    void AddContinuousValue(string type, Guid id, string tableName, Arg<ParamsMarshal> @params, out Errc ec);
    Guid GetObjectCompId(string objType, Guid id, out Errc ec);
    ObjectCollectionMarshal GetUsersByCompId(Guid compId, out Errc ec);
    ObjectCollectionMarshal GetUsers(out Errc ec);
    StringMarshal UnsafeSqlGetNameDbms(out Errc ec);
    StringMarshal GetCompName(Guid compId, out Errc ec);
    StringMarshal GetCompIp(Guid compId, out Errc ec);
    StringMarshal GetMetaByType(string type, out Errc ec);
    CoreObjectMarshal CreateGlobalObject(string type, string name, out Errc ec);
    /// <summary>
    /// References follow the same shape as links, with referrer and reference in place of linking
    /// and linked. AddObjReference, DeleteObjReference, GetReferenceData and SetReferenceData take
    /// the same type-and-id quadruple.
    /// </summary>
    void AddObjReference(string referrerType, Guid referrerId, string referenceType, Guid referenceId, string data, out Errc ec);
    void DeleteObjReference(string referrerType, Guid referrerId, string referenceType, Guid referenceId, out Errc ec);
    /// <summary>
    /// GetReferencedObjects and GetReferrerObjects each have a three-argument overload further down
    /// that narrows the other end by type.
    /// </summary>
    ObjectCollectionMarshal GetReferencedObjects(string referrerType, Guid referrerId, out Errc ec);
    ObjectCollectionMarshal GetReferrerObjects(string referenceType, Guid referenceId, out Errc ec);
    StringCollectionMarshal GetPossibleReferenceTypes(string referrerType, out Errc ec);
    StringCollectionMarshal GetPossibleReferrerTypes(string referenceType, out Errc ec);
    StringMarshal GetReferenceData(string referrerType, Guid referrerId, string referenceType, Guid referenceId, out Errc ec);
    void SetReferenceData(string referrerType, Guid referrerId, string referenceType, Guid referenceId, string data, out Errc ec);
    int GetStatePriority(string type, uint stateGroup, ushort state, out Errc ec);
    ObjectCollectionMarshal GetGlobalObjects(string type, out Errc ec);
    StringCollectionMarshal GetGlobalTypes(out Errc ec);
    UuidCollectionMarshal GetComputerIds(out Errc ec);
    /// <summary>
    /// A link chain is created from a chain type and afterwards addressed by its Guid in
    /// GetLinkChainById and DeleteLinkChain. The collection lookups filter by chain type, by
    /// object, or by both.
    /// </summary>
    LinkChainMarshal CreateLinkChain(string chainType, out Errc ec);
    void DeleteLinkChain(Guid chainId, out Errc ec);
    LinkChainMarshal GetLinkChainById(Guid chainId, out Errc ec);
    LinkChainCollectionMarshal GetLinkChainsByType(string chainType, out Errc ec);
    LinkChainCollectionMarshal GetLinkChainsByObj(string objType, Guid objId, out Errc ec);
    LinkChainCollectionMarshal GetLinkChainsByTypeAndObj(string chainType, string objType, Guid objId, out Errc ec);
    /// <summary>
    /// CreateStringCollection returns the StringCollectionMarshal type that GetPaths and the
    /// collection-taking GetObjectsCount overloads accept wrapped in
    /// Arg&lt;StringCollectionMarshal&gt;.
    /// </summary>
    StringCollectionMarshal CreateStringCollection(out Errc ec);
    StringTableMarshal GetPossibleLinkChains(string type, out Errc ec);
    StringCollectionMarshal GetTypesByPlatformType(uint platformType, out Errc ec);
    ObjectCollectionMarshal GetReferencedObjects(string referrerType, Guid referrerId, string referenceType, out Errc ec);
    ObjectCollectionMarshal GetReferrerObjects(string referenceType, Guid referenceId, string referrerType, out Errc ec);
    StringMarshal LicenseExchange(Guid sessionId, string data, out Errc ec);
    IncidentTypeCollectionMarshal GetIncidentTypes(out Errc ec);
    StringMarshal GetNameByIncidentType(string type, out Errc ec);
    StringMarshal GetDescriptionByIncidentType(string type, out Errc ec);
    /// <summary>
    /// An incident is created from a type and a data string. It is then addressed by its Guid in
    /// GetIncident and DeleteIncident, and the collection getters select by type, object, message
    /// or start time.
    /// </summary>
    IncidentMarshal CreateIncident(string type, string data, out Errc ec);
    void DeleteIncident(Guid id, out Errc ec);
    IncidentMarshal GetIncident(Guid id, out Errc ec);
    IncidentCollectionMarshal GetIncidentsByType(string type, out Errc ec);
    IncidentCollectionMarshal GetIncidents(out Errc ec);
    ObjectCollectionMarshal GetObjectsByType(string type, string parentType, out Errc ec);
    void DeleteObject(string type, Guid id, string parentType, Guid parentId, out Errc ec);
    IncidentCollectionMarshal GetIncidentsByObject(string objType, Guid objId, out Errc ec);
    IncidentCollectionMarshal GetIncidentsByMessage(Guid msgId, out Errc ec);
    StatesMarshal GetPrivateObjectStates(string objType, Guid id, out Errc ec);
    void SetPrivateObjectStates(string objType, Guid id, Arg<StatesMarshal> objStates, out Errc ec);
    StatesGroupsMarshal GetPrivateStatesGroups(string objType, out Errc ec);
    int GetPrivateStatePriority(string type, uint stateGroup, ushort state, out Errc ec);
    MessageGroupCollectionMarshal GetMessageGroups(out Errc ec);
    /// <summary>
    /// Message groups can be fetched by int number or by name, and the description collections
    /// filter by type, by group number, or by both.
    /// </summary>
    MessageGroupMarshal GetMessageGroupByNumber(int number, out Errc ec);
    MessageGroupMarshal GetMessageGroupByName(string name, out Errc ec);
    MsgDescriptionCollectionMarshal GetMessageDescriptions(out Errc ec);
    MsgDescriptionCollectionMarshal GetMessageDescriptionsByType(string type, out Errc ec);
    MsgDescriptionCollectionMarshal GetMessageDescriptionsByGroup(int group, out Errc ec);
    MsgDescriptionCollectionMarshal GetMessageDescriptionsByTypeGroup(string type, int group, out Errc ec);
    MsgDescriptionMarshal GetMessageDescriptionEntry(string type, int action, out Errc ec);
    void SetEventComment(Guid msgId, string comment, out Errc ec);
    StringMarshal GetEventComment(Guid msgId, out Errc ec);
    int GetSortPriorityByType(string type, out Errc ec);
    IncidentTypeMarshal GetIncidentType(string type, out Errc ec);
    /// <summary>
    /// GetIncidentType is overloaded on a string type and an int number, so an int argument selects
    /// this overload.
    /// </summary>
    IncidentTypeMarshal GetIncidentType(int number, out Errc ec);
    IncidentCollectionMarshal GetIncidentsFromTime(DateTime from, out Errc ec);
    StringMarshal GetSystemType(out Errc ec);
    StringMarshal GetSystemName(out Errc ec);
    StringCollectionMarshal GetPossibleSlaveTypes(string type, out Errc ec);
    StringCollectionMarshal GetPossibleMasterTypes(string type, out Errc ec);
    /// <summary>
    /// The parent types to consider are passed as a string collection, such as one from
    /// CreateStringCollection.
    /// </summary>
    ObjPathCollectionMarshal GetPaths(string type, Guid id, Arg<StringCollectionMarshal> parentTypes, out Errc ec);
    bool IsKey(out Errc ec);
    bool IsDemo(out Errc ec);
    void DispatchMsg(Arg<MsgMarshal> msg, out Errc ec);
    ParamsCollectionMarshal AdditionalTableSearch(string type, string additionalTable, Arg<ParamsMarshal> searchData, out Errc ec);
    long GetCoreState(out Errc ec);
    void Subscribe(Arg<ObjectExtMarshal> obj, string subscribeType, int subscribeAction, out Errc ec);
    void Unsubscribe(Arg<ObjectExtMarshal> obj, string unsubscribeType, int unsubscribeAction, out Errc ec);
    /// <summary>
    /// GetObjectsCount has four overloads: a single type or a collection of types, each with or
    /// without a computer id. A string argument selects the single-type forms.
    /// </summary>
    int GetObjectsCount(string type, out Errc ec);
    int GetObjectsCount(string type, Guid compId, out Errc ec);
    int GetObjectsCount(Arg<StringCollectionMarshal> types, out Errc ec);
    int GetObjectsCount(Arg<StringCollectionMarshal> types, Guid compId, out Errc ec);
    LinksMarshal GetLinksByObjectTypes(string linkingType, string linkedType, out Errc ec);
    /// <summary>
    /// This overload of SetPrivateObjectStates adds a user type and id to the private state update.
    /// </summary>
    void SetPrivateObjectStates(string objType, Guid id, Arg<StatesMarshal> objStates, string userType, Guid userId, out Errc ec);
    StringMarshal GetGroupByType(string type, out Errc ec);
    StringCollectionMarshal GetTypesByGroup(string group, out Errc ec);
    StringMarshal GetTypeGroupName(string group, out Errc ec);
    int GetTypeGroupSortPriority(string group, out Errc ec);
    StringCollectionMarshal GetTypeGroups(out Errc ec);
    /// <summary>
    /// Child links are looked up from a parent and a child type, and parent links from a child.
    /// GetParentChildLinks takes only the two type names.
    /// </summary>
    LinksMarshal GetChildLinks(string parentType, Guid parentId, string childType, out Errc ec);
    LinksMarshal GetParentLinks(string childType, Guid childId, out Errc ec);
    LinksMarshal GetParentChildLinks(string parentType, string childType, out Errc ec);
    ComputerMarshal GetComputer(Guid compId, out Errc ec);
    ComputerCollectionMarshal GetComputers(out Errc ec);
    LinksMarshal GetReferenceLinks(string referrerType, string referenceType, out Errc ec);
    /// <summary>
    /// Default parameter sets come back as ParamsMarshal, for an object type or for a named
    /// additional or continuous table of that type.
    /// </summary>
    ParamsMarshal GetObjectDefaultParams(string type, out Errc ec);
    ParamsMarshal GetAdditionalTableDefaultParams(string type, string tableName, out Errc ec);
    ParamsMarshal GetContinuousTableDefaultParams(string type, string tableName, out Errc ec);
    AdditionalTableCollectionMarshal CreateAdditionalTableCollection(out Errc ec);
    StringMarshal GetTypeGroupDescription(string group, out Errc ec);
    /// <summary>
    /// Returns the ConfigMarshal type that ConfigMarshaler converts to and from native pointers.
    /// </summary>
    ConfigMarshal GetConfig(out Errc ec);
    /// <summary>
    /// The new modifier hides an inherited static Iid. The value is read from ICore's GuidAttribute
    /// by reflection on each call rather than cached.
    /// </summary>
    public static new Guid Iid()
    {
        // GetCustomAttribute returns null when no GuidAttribute is present, and the next line maps
        // that case to Guid.Empty instead of throwing.
        var attribute = (GuidAttribute)System.Attribute.GetCustomAttribute(typeof(ICore), typeof(GuidAttribute));
        return attribute != null ? Guid.Parse(attribute.Value) : Guid.Empty;
    }
}

/*
 * Turns each incoming call, which carries a pointer-sized handle, back into the managed object
 * behind it and forwards the call there. Every method except Iid passes i to GCHandle.FromIntPtr,
 * reads Target, casts it to ICore with as, and calls the ICore member of the same name with the
 * remaining arguments in the same order. Return values and the out Errc come straight from that
 * member. Nothing is stored, converted or validated here, so the class holds no state and needs no
 * call order of its own. The caller must have allocated the handle around an ICore instance
 * beforehand.
 */
using System.Runtime.InteropServices;

namespace Drasazo.Interop
{
    public static partial class CoreMethodsTable
    {
        /// <summary>
        /// This is the only member that takes no handle. It calls the static ICore.Iid, so it needs
        /// no ICore instance to exist and does not depend on any object.
        /// </summary>
        public static GuidMarshal Iid()
        {
            return ICore.Iid();
        }

        /// <summary>
        /// The count comes from the target's own AddReference. This wrapper keeps no counter, so
        /// the value returned is exactly what the target reports after its increment.
        /// </summary>
        public static uint AddReference(nint i)
        {
            // GCHandle.FromIntPtr throws InvalidOperationException for a zero handle. If the
            // handle's target is not an ICore, as yields null and the member call throws
            // NullReferenceException rather than setting an Errc. Every handle-taking method in
            // this class resolves its target the same way and shares this behaviour.
            return (GCHandle.FromIntPtr(i).Target as ICore).AddReference();
        }

        /// <summary>
        /// This is the counterpart of AddReference, and the returned uint is the target's count
        /// after its decrement. Nothing in this method touches the GCHandle itself, so what a count
        /// of zero leads to is decided by the target alone.
        /// </summary>
        public static uint ReleaseReference(nint i)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).ReleaseReference();
        }

        /// <summary>
        /// C# requires an out parameter to be assigned before a method returns normally. Here that
        /// duty passes to the target, because ec goes straight into the target's own out parameter.
        /// After a normal return, ec therefore always holds the value the target set.
        /// </summary>
        public static uint GetRevision(nint i, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetRevision(out ec);
        }

        /// <summary>
        /// Void wrappers like this one report their outcome only through ec. A caller that ignores
        /// ec cannot tell whether the root link was stored for this id and compName.
        /// </summary>
        public static void SetRootLink(nint i, GuidMarshal id, string compName, out Errc ec)
        {
            (GCHandle.FromIntPtr(i).Target as ICore).SetRootLink(id, compName, out ec);
        }

        /// <summary>
        /// This takes the same GuidMarshal id that SetRootLink receives, without compName. The
        /// returned string collection is whatever marshal value the target built.
        /// </summary>
        public static StringCollectionMarshal GetRootLinks(nint i, GuidMarshal id, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetRootLinks(id, out ec);
        }

        /// <summary>
        /// CreateGlobalObject takes the same type and name arguments and is forwarded identically.
        /// Any difference between system and global objects lies entirely in the target.
        /// </summary>
        public static CoreObjectMarshal CreateSystemObject(nint i, string type, string name, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).CreateSystemObject(type, name, out ec);
        }

        /// <summary>
        /// An object is addressed by a type string plus a GuidMarshal id, and both are passed
        /// unchanged. Whether a wrong type for a valid id is an error is decided by the target and
        /// reported in ec.
        /// </summary>
        public static CoreObjectMarshal GetObject(nint i, string type, GuidMarshal id, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetObject(type, id, out ec);
        }

        public static ObjectCollectionMarshal GetObjectsByType(nint i, string type, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetObjectsByType(type, out ec);
        }

        /// <summary>
        /// Prototype-based queries take a prototype string where type-based ones take a type.
        /// GetTypesByPrototype and GetPrototypesByType form the same pair in the other direction.
        /// </summary>
        public static ObjectCollectionMarshal GetObjectsByPrototype(nint i, string prototype, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetObjectsByPrototype(prototype, out ec);
        }

        public static StringCollectionMarshal GetTypes(nint i, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetTypes(out ec);
        }

        public static StringCollectionMarshal GetTypesByPrototype(nint i, string prototype, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetTypesByPrototype(prototype, out ec);
        }

        public static StringCollectionMarshal GetPrototypes(nint i, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetPrototypes(out ec);
        }

        /// <summary>
        /// A link is identified by four values in a fixed order: linkingType, linkingId,
        /// linkedType, linkedId. GetLinkData, DeleteLink and SetLinkData take the same four in the
        /// same order, and data is the text payload passed along with them.
        /// </summary>
        public static void SetLink(nint i, string linkingType, GuidMarshal linkingId, string linkedType, GuidMarshal linkedId, string data, out Errc ec)
        {
            (GCHandle.FromIntPtr(i).Target as ICore).SetLink(linkingType, linkingId, linkedType, linkedId, data, out ec);
        }

        public static ObjectCollectionMarshal GetLinksByType(nint i, string linkingType, GuidMarshal linkingId, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetLinksByType(linkingType, linkingId, out ec);
        }

        /// <summary>
        /// The next three queries take only a linkingType and return type names, not objects.
        /// Schema-level questions about which types may link need no object id.
        /// </summary>
        public static StringCollectionMarshal GetPossibleLinks(nint i, string linkingType, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetPossibleLinks(linkingType, out ec);
        }

        public static StringCollectionMarshal GetPossibleChildTypes(nint i, string linkingType, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetPossibleChildTypes(linkingType, out ec);
        }

        public static StringCollectionMarshal GetPossibleParentTypes(nint i, string linkingType, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetPossibleParentTypes(linkingType, out ec);
        }

        /// <summary>
        /// Deletion is addressed the same way as GetObject, by type and id, and the outcome is
        /// reported only through ec.
        /// </summary>
        public static void DeleteObject(nint i, string type, GuidMarshal id, out Errc ec)
        {
            (GCHandle.FromIntPtr(i).Target as ICore).DeleteObject(type, id, out ec);
        }

        /// <summary>
        /// The local computer's name and id come back as separate StringMarshal and GuidMarshal
        /// values. GetCompName and GetCompIp further down look up other computers by a GuidMarshal
        /// compId instead.
        /// </summary>
        public static StringMarshal GetLocalCompName(nint i, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetLocalCompName(out ec);
        }

        public static GuidMarshal GetLocalCompId(nint i, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetLocalCompId(out ec);
        }

        public static StringCollectionMarshal GetSystemScheme(nint i, string compName, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetSystemScheme(compName, out ec);
        }

        /// <summary>
        /// SendMsg accepts a MsgMarshal, the same type this method returns. The message value
        /// passes through this class both times without being inspected.
        /// </summary>
        public static MsgMarshal CreateMsg(nint i, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).CreateMsg(out ec);
        }

        public static void SendMsg(nint i, MsgMarshal msg, out Errc ec)
        {
            (GCHandle.FromIntPtr(i).Target as ICore).SendMsg(msg, out ec);
        }

        /// <summary>
        /// The subscriber is given as an ObjectExtMarshal, and the subscription kind here is a
        /// string. SubscribeByAction and UnsubscribeByAction select by an int action instead.
        /// </summary>
        public static void Subscribe(nint i, ObjectExtMarshal obj, string subscribeType, out Errc ec)
        {
            (GCHandle.FromIntPtr(i).Target as ICore).Subscribe(obj, subscribeType, out ec);
        }

        public static void Unsubscribe(nint i, ObjectExtMarshal obj, string unsubscribeType, out Errc ec)
        {
            (GCHandle.FromIntPtr(i).Target as ICore).Unsubscribe(obj, unsubscribeType, out ec);
        }

        public static StringMarshal GetImageByType(nint i, string type, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetImageByType(type, out ec);
        }

        public static StringMarshal GetModuleByType(nint i, string type, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetModuleByType(type, out ec);
        }

        public static StringCollectionMarshal GetPrototypesByType(nint i, string type, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetPrototypesByType(type, out ec);
        }

        public static StringMarshal GetNameByType(nint i, string type, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetNameByType(type, out ec);
        }

        public static StringMarshal GetDescriptionByType(nint i, string type, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetDescriptionByType(type, out ec);
        }

        /// <summary>
        /// Maximum counts are returned as int here. GetCurrentCount returns uint while
        /// GetAllChildrenCount returns int, and each is forwarded with its own declared type, with
        /// no conversion in this class.
        /// </summary>
        public static int GetMaxCountByType(nint i, string type, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetMaxCountByType(type, out ec);
        }

        public static int GetMaxChildCountByType(nint i, string type, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetMaxChildCountByType(type, out ec);
        }

        /// <summary>
        /// This filters objects of one type by the GuidMarshal of the computer they belong to.
        /// GetObjectCompId goes the other way, from an object to that id.
        /// </summary>
        public static ObjectCollectionMarshal GetObjectsByCompId(nint i, string type, GuidMarshal compId, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetObjectsByCompId(type, compId, out ec);
        }

        public static bool IsDbConnected(nint i, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).IsDbConnected(out ec);
        }

        /// <summary>
        /// A message kind is selected by the type string plus an int action. The GetMsgParam
        /// methods below add a paramName to the same pair and return a string, int or double.
        /// </summary>
        public static StringMarshal GetMsgDescription(nint i, string type, int action, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetMsgDescription(type, action, out ec);
        }

        public static StringMarshal GetLinkData(nint i, string linkingType, GuidMarshal linkingId, string linkedType, GuidMarshal linkedId, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetLinkData(linkingType, linkingId, linkedType, linkedId, out ec);
        }

        public static void DeleteLink(nint i, string linkingType, GuidMarshal linkingId, string linkedType, GuidMarshal linkedId, out Errc ec)
        {
            (GCHandle.FromIntPtr(i).Target as ICore).DeleteLink(linkingType, linkingId, linkedType, linkedId, out ec);
        }

        /// <summary>
        /// The three FindObjectsByParam methods differ only in the C# type of value: int, string or
        /// double. Each is routed to the ICore method of the same name, so the caller chooses the
        /// comparison type by choosing the method.
        /// </summary>
        public static ObjectCollectionMarshal FindObjectsByParamInt32(nint i, string type, string paramName, int value, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).FindObjectsByParamInt32(type, paramName, value, out ec);
        }

        public static ObjectCollectionMarshal FindObjectsByParamString(nint i, string type, string paramName, string value, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).FindObjectsByParamString(type, paramName, value, out ec);
        }

        public static ObjectCollectionMarshal FindObjectsByParamFloat64(nint i, string type, string paramName, double value, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).FindObjectsByParamFloat64(type, paramName, value, out ec);
        }

        /// <summary>
        /// The rights object is looked up by its own GuidMarshal id. The user-rights methods below
        /// instead pair a rightsId with a userType and userId.
        /// </summary>
        public static CoreRightsMarshal GetRights(nint i, GuidMarshal id, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetRights(id, out ec);
        }

        /// <summary>
        /// passwordHash is forwarded as the string received, with no hashing or transformation in
        /// this wrapper, so callers must supply whatever form the target expects.
        /// </summary>
        public static void AttachUserRights(nint i, GuidMarshal rightsId, string userType, GuidMarshal userId, string passwordHash, out Errc ec)
        {
            (GCHandle.FromIntPtr(i).Target as ICore).AttachUserRights(rightsId, userType, userId, passwordHash, out ec);
        }

        /// <summary>
        /// The bool answer and the error code are independent outputs. A false return with a
        /// failing ec is different from a false return with a successful ec, so callers should
        /// check both.
        /// </summary>
        public static bool CheckUserPassword(nint i, string userType, GuidMarshal userId, string passwordHash, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).CheckUserPassword(userType, userId, passwordHash, out ec);
        }

        public static void DetachUserRights(nint i, string userType, GuidMarshal userId, out Errc ec)
        {
            (GCHandle.FromIntPtr(i).Target as ICore).DetachUserRights(userType, userId, out ec);
        }

        public static void ChangeUserRights(nint i, GuidMarshal rightsId, string userType, GuidMarshal userId, out Errc ec)
        {
            (GCHandle.FromIntPtr(i).Target as ICore).ChangeUserRights(rightsId, userType, userId, out ec);
        }

        /// <summary>
        /// This returns the rights id for a user, which is the value AttachUserRights and
        /// ChangeUserRights take as rightsId.
        /// </summary>
        public static GuidMarshal GetUserRightsId(nint i, string userType, GuidMarshal userId, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetUserRightsId(userType, userId, out ec);
        }

        public static StringMarshal GetMsgParamString(nint i, string type, int action, string paramName, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetMsgParamString(type, action, paramName, out ec);
        }

        public static int GetMsgParamInt32(nint i, string type, int action, string paramName, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetMsgParamInt32(type, action, paramName, out ec);
        }

        public static double GetMsgParamFloat64(nint i, string type, int action, string paramName, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetMsgParamFloat64(type, action, paramName, out ec);
        }

        /// <summary>
        /// The bool is the target's verdict on moving the child under the given parent. No link is
        /// changed by this call as forwarded here.
        /// </summary>
        public static bool CheckChangeParent(nint i, string parentType, GuidMarshal parentId, string childType, GuidMarshal childId, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).CheckChangeParent(parentType, parentId, childType, childId, out ec);
        }

        public static ObjectCollectionMarshal GetLinking(nint i, string linkedType, GuidMarshal linkedId, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetLinking(linkedType, linkedId, out ec);
        }

        /// <summary>
        /// The count returned here is a uint, unlike the int counts elsewhere. The value is passed
        /// back unchanged, so callers must use the width declared here.
        /// </summary>
        public static uint GetCurrentCount(nint i, string parentType, GuidMarshal parentId, string type, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetCurrentCount(parentType, parentId, type, out ec);
        }

        /// <summary>
        /// status is a plain int, and the user performing the change is passed as a userType and
        /// userId pair.
        /// </summary>
        public static void SetEventStatus(nint i, GuidMarshal eventId, int status, string userType, GuidMarshal userId, out Errc ec)
        {
            (GCHandle.FromIntPtr(i).Target as ICore).SetEventStatus(eventId, status, userType, userId, out ec);
        }

        public static void SubscribeByAction(nint i, ObjectExtMarshal obj, int action, out Errc ec)
        {
            (GCHandle.FromIntPtr(i).Target as ICore).SubscribeByAction(obj, action, out ec);
        }

        public static void UnsubscribeByAction(nint i, ObjectExtMarshal obj, int action, out Errc ec)
        {
            (GCHandle.FromIntPtr(i).Target as ICore).UnsubscribeByAction(obj, action, out ec);
        }

        /// <summary>
        /// The query text reaches the target exactly as received. Results of this variant come back
        /// only through ec, while UnsafeSqlQuery returns a DbRecordset.
        /// </summary>
        public static void UnsafeExecSql(nint i, string query, out Errc ec)
        {
            (GCHandle.FromIntPtr(i).Target as ICore).UnsafeExecSql(query, out ec);
        }

        public static DbRecordsetMarshal UnsafeSqlQuery(nint i, string query, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).UnsafeSqlQuery(query, out ec);
        }

        public static SqlParamsMarshal UnsafeSqlCreateParams(nint i, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).UnsafeSqlCreateParams(out ec);
        }

        public static void UnsafeExecSqlParams(nint i, string query, SqlParamsMarshal @params, out Errc ec)
        {
            (GCHandle.FromIntPtr(i).Target as ICore).UnsafeExecSqlParams(query, @params, out ec);
        }

        public static DbRecordsetMarshal UnsafeSqlQueryParams(nint i, string query, SqlParamsMarshal @params, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).UnsafeSqlQueryParams(query, @params, out ec);
        }

        public static bool UnsafeSqlIsConnected(nint i, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).UnsafeSqlIsConnected(out ec);
        }

        /// <summary>
        /// Here stateGroup is an int and state is a byte. GetStateDescription uses uint for
        /// stateGroup, and GetStatePriority uses uint and ushort. Each is forwarded with its
        /// declared width, and this class does no conversion between them.
        /// </summary>
        public static StringMarshal GetStateImage(nint i, string type, int stateGroup, byte state, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetStateImage(type, stateGroup, state, out ec);
        }

        /// <summary>
        /// Unlike DeleteLink, this takes no linkedId. The target receives only linkingType,
        /// linkingId and linkedType to choose which links to delete.
        /// </summary>
        public static void DeleteLinksByType(nint i, string linkingType, GuidMarshal linkingId, string linkedType, out Errc ec)
        {
            (GCHandle.FromIntPtr(i).Target as ICore).DeleteLinksByType(linkingType, linkingId, linkedType, out ec);
        }

        /// <summary>
        /// These two calls take only type names, one for each side of a link. One returns the
        /// linking-side objects and the other the linked-side objects for the pair.
        /// </summary>
        public static ObjectCollectionMarshal GetLinkingByObjectTypes(nint i, string linkingType, string linkedType, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetLinkingByObjectTypes(linkingType, linkedType, out ec);
        }

        public static ObjectCollectionMarshal GetLinkedByObjectTypes(nint i, string linkingType, string linkedType, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetLinkedByObjectTypes(linkingType, linkedType, out ec);
        }

        /// <summary>
        /// An event is fetched by the GuidMarshal of its message and returned as a ParamsMarshal.
        /// GetMessagesByType returns a collection of such parameter sets for a type.
        /// </summary>
        public static ParamsMarshal GetEventFromProtocol(nint i, GuidMarshal msgId, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetEventFromProtocol(msgId, out ec);
        }

        public static ParamsCollectionMarshal GetMessagesByType(nint i, string type, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetMessagesByType(type, out ec);
        }

        public static void SetLinkData(nint i, string linkingType, GuidMarshal linkingId, string linkedType, GuidMarshal linkedId, string data, out Errc ec)
        {
            (GCHandle.FromIntPtr(i).Target as ICore).SetLinkData(linkingType, linkingId, linkedType, linkedId, data, out ec);
        }

        /// <summary>
        /// The new password comes before the old one, and both are strings. Swapping them would
        /// compile and be forwarded unchanged, so argument order matters at the call site.
        /// </summary>
        public static void CheckAndChangePasswordUser(nint i, string newPassword, string oldPassword, string userType, GuidMarshal userId, out Errc ec)
        {
            (GCHandle.FromIntPtr(i).Target as ICore).CheckAndChangePasswordUser(newPassword, oldPassword, userType, userId, out ec);
        }

        /// <summary>
        /// Login, Logout and ChangeCurrentUser all take the same userType, userId and passwordHash
        /// triple. GetCurrentUser then returns the user as a CoreObjectMarshal.
        /// </summary>
        public static void Login(nint i, string userType, GuidMarshal userId, string passwordHash, out Errc ec)
        {
            (GCHandle.FromIntPtr(i).Target as ICore).Login(userType, userId, passwordHash, out ec);
        }

        public static CoreObjectMarshal GetCurrentUser(nint i, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetCurrentUser(out ec);
        }

        public static StringMarshal GetStateDescription(nint i, string type, uint stateGroup, byte state, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetStateDescription(type, stateGroup, state, out ec);
        }

        public static void Logout(nint i, string userType, GuidMarshal userId, string passwordHash, out Errc ec)
        {
            (GCHandle.FromIntPtr(i).Target as ICore).Logout(userType, userId, passwordHash, out ec);
        }

        public static ObjectCollectionMarshal GetUsersByRights(nint i, GuidMarshal rightsId, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetUsersByRights(rightsId, out ec);
        }

        /// <summary>
        /// GetObjectStates and SetObjectStates use the same StatesMarshal type. A value read from
        /// one can be passed back to the other for the same objType and id.
        /// </summary>
        public static StatesMarshal GetObjectStates(nint i, string objType, GuidMarshal id, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetObjectStates(objType, id, out ec);
        }

        public static void SetObjectStates(nint i, string objType, GuidMarshal id, StatesMarshal objStates, out Errc ec)
        {
            (GCHandle.FromIntPtr(i).Target as ICore).SetObjectStates(objType, id, objStates, out ec);
        }

        public static StatesGroupsMarshal GetStatesGroups(nint i, string objType, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetStatesGroups(objType, out ec);
        }

        public static ParamsMarshal CreateParams(nint i, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).CreateParams(out ec);
        }

        /// <summary>
        /// This differs from the other link queries by also taking excludedLinkedId, which is
        /// passed alongside the prototype filter. It returns link data strings, not objects.
        /// </summary>
        public static StringCollectionMarshal GetLinksDataByPrototype(nint i, string linkingType, GuidMarshal linkingId, GuidMarshal excludedLinkedId, string prototype, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetLinksDataByPrototype(linkingType, linkingId, excludedLinkedId, prototype, out ec);
        }

        public static StringMarshal GetSubsystem(nint i, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetSubsystem(out ec);
        }

        /// <summary>
        /// The link family below is named by which side is known. ByLinkingObject methods take the
        /// linking type and id first, and ByLinkedObject methods take the linked type and id first.
        /// Any type or prototype filter comes last; for example, GetLinksByLinkedObjectAndType
        /// receives linkedType, linkedId, linkingType in that order.
        /// </summary>
        public static LinksMarshal GetLinksByLinkingObject(nint i, string linkingType, GuidMarshal linkingId, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetLinksByLinkingObject(linkingType, linkingId, out ec);
        }

        public static LinksMarshal GetLinksByLinkedObject(nint i, string linkedType, GuidMarshal linkedId, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetLinksByLinkedObject(linkedType, linkedId, out ec);
        }

        /// <summary>
        /// This works purely on type names and answers for a parent and child type pair.
        /// CanCreateChild and GetAllChildrenCount below also take a parentId for a specific parent
        /// object.
        /// </summary>
        public static int GetMaxChildCountByObjectsTypes(nint i, string parentType, string childType, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetMaxChildCountByObjectsTypes(parentType, childType, out ec);
        }

        public static bool CanCreateChild(nint i, string parentType, GuidMarshal parentId, string childType, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).CanCreateChild(parentType, parentId, childType, out ec);
        }

        public static int GetAllChildrenCount(nint i, string parentType, GuidMarshal parentId, string childType, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetAllChildrenCount(parentType, parentId, childType, out ec);
        }

        public static StringCollectionMarshal GetAdditionalTableNames(nint i, string type, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetAdditionalTableNames(type, out ec);
        }

        public static StringCollectionMarshal GetRootTypes(nint i, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetRootTypes(out ec);
        }

        public static StringCollectionMarshal GetPossibleLinkingTypes(nint i, string linkedType, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetPossibleLinkingTypes(linkedType, out ec);
        }

        /// <summary>
        /// The ObjectCollection variants return the objects on the other side of matching links.
        /// The LinksMarshal variants further down take identical arguments but return the links
        /// themselves.
        /// </summary>
        public static ObjectCollectionMarshal GetLinkedObjectsByLinkingAndType(nint i, string linkingType, GuidMarshal linkingId, string linkedType, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetLinkedObjectsByLinkingAndType(linkingType, linkingId, linkedType, out ec);
        }

        public static ObjectCollectionMarshal GetLinkingObjectsByLinkedAndType(nint i, string linkedType, GuidMarshal linkedId, string linkingType, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetLinkingObjectsByLinkedAndType(linkedType, linkedId, linkingType, out ec);
        }

        public static ObjectCollectionMarshal GetLinkedObjectsByLinkingAndPrototype(nint i, string linkingType, GuidMarshal linkingId, string linkedPrototype, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetLinkedObjectsByLinkingAndPrototype(linkingType, linkingId, linkedPrototype, out ec);
        }

        public static ObjectCollectionMarshal GetLinkingObjectsByLinkedAndPrototype(nint i, string linkedType, GuidMarshal linkedId, string linkingPrototype, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetLinkingObjectsByLinkedAndPrototype(linkedType, linkedId, linkingPrototype, out ec);
        }

        public static LinksMarshal GetLinksByLinkingObjectAndType(nint i, string linkingType, GuidMarshal linkingId, string linkedType, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetLinksByLinkingObjectAndType(linkingType, linkingId, linkedType, out ec);
        }

        public static LinksMarshal GetLinksByLinkedObjectAndType(nint i, string linkedType, GuidMarshal linkedId, string linkingType, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetLinksByLinkedObjectAndType(linkedType, linkedId, linkingType, out ec);
        }

        public static LinksMarshal GetLinksByLinkingObjectAndPrototype(nint i, string linkingType, GuidMarshal linkingId, string linkedPrototype, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetLinksByLinkingObjectAndPrototype(linkingType, linkingId, linkedPrototype, out ec);
        }

        public static LinksMarshal GetLinksByLinkedObjectAndPrototype(nint i, string linkedType, GuidMarshal linkedId, string linkingPrototype, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetLinksByLinkedObjectAndPrototype(linkedType, linkedId, linkingPrototype, out ec);
        }

        /// <summary>
        /// System configuration values are read by paramName through three typed getters, each
        /// forwarded to the matching ICore method. The string variant returns a StringMarshal
        /// rather than a managed string.
        /// </summary>
        public static bool GetSystemConfigParamBool(nint i, string paramName, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetSystemConfigParamBool(paramName, out ec);
        }

        public static int GetSystemConfigParamInt32(nint i, string paramName, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetSystemConfigParamInt32(paramName, out ec);
        }

        public static StringMarshal GetSystemConfigParamString(nint i, string paramName, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetSystemConfigParamString(paramName, out ec);
        }

        /// <summary>
        /// GetAutoLoginUser returns a CoreObjectMarshal, while SetAutoLoginUser takes the userType
        /// and userId pair, so reading and writing use different shapes.
        /// </summary>
        public static CoreObjectMarshal GetAutoLoginUser(nint i, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetAutoLoginUser(out ec);
        }

        public static void SetAutoLoginUser(nint i, string userType, GuidMarshal userId, out Errc ec)
        {
            (GCHandle.FromIntPtr(i).Target as ICore).SetAutoLoginUser(userType, userId, out ec);
        }

        public static void ChangeCurrentUser(nint i, string userType, GuidMarshal userId, string passwordHash, out Errc ec)
        {
            (GCHandle.FromIntPtr(i).Target as ICore).ChangeCurrentUser(userType, userId, passwordHash, out ec);
        }

        /// <summary>
        /// The values to store are carried in a ParamsMarshal, the type CreateParams returns, and
        /// tableName selects where the target records them.
        /// </summary>
        public static void AddContinuousValue(nint i, string type, GuidMarshal id, string tableName, ParamsMarshal @params, out Errc ec)
        {
            (GCHandle.FromIntPtr(i).Target as ICore).AddContinuousValue(type, id, tableName, @params, out ec);
        }

        public static GuidMarshal GetObjectCompId(nint i, string objType, GuidMarshal id, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetObjectCompId(objType, id, out ec);
        }

        public static ObjectCollectionMarshal GetUsersByCompId(nint i, GuidMarshal compId, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetUsersByCompId(compId, out ec);
        }

        public static ObjectCollectionMarshal GetUsers(nint i, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetUsers(out ec);
        }

        /// <summary>
        /// This returns the database system's name as a StringMarshal, alongside the other Unsafe
        /// SQL calls that share the same handle.
        /// </summary>
        public static StringMarshal UnsafeSqlGetNameDbms(nint i, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).UnsafeSqlGetNameDbms(out ec);
        }

        public static StringMarshal GetCompName(nint i, GuidMarshal compId, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetCompName(compId, out ec);
        }

        public static StringMarshal GetCompIp(nint i, GuidMarshal compId, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetCompIp(compId, out ec);
        }

        public static StringMarshal GetMetaByType(nint i, string type, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetMetaByType(type, out ec);
        }

        public static CoreObjectMarshal CreateGlobalObject(nint i, string type, string name, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).CreateGlobalObject(type, name, out ec);
        }

        /// <summary>
        /// Object references mirror links, with referrerType and referrerId first, then
        /// referenceType and referenceId, then data. GetReferenceData, SetReferenceData and
        /// DeleteObjReference take the same four identifiers in the same order.
        /// </summary>
        public static void AddObjReference(nint i, string referrerType, GuidMarshal referrerId, string referenceType, GuidMarshal referenceId, string data, out Errc ec)
        {
            (GCHandle.FromIntPtr(i).Target as ICore).AddObjReference(referrerType, referrerId, referenceType, referenceId, data, out ec);
        }

        public static void DeleteObjReference(nint i, string referrerType, GuidMarshal referrerId, string referenceType, GuidMarshal referenceId, out Errc ec)
        {
            (GCHandle.FromIntPtr(i).Target as ICore).DeleteObjReference(referrerType, referrerId, referenceType, referenceId, out ec);
        }

        /// <summary>
        /// GetReferencedObjects starts from the referrer side and GetReferrerObjects from the
        /// reference side. The two GetPossible methods answer the same questions at the level of
        /// type names.
        /// </summary>
        public static ObjectCollectionMarshal GetReferencedObjects(nint i, string referrerType, GuidMarshal referrerId, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetReferencedObjects(referrerType, referrerId, out ec);
        }

        public static ObjectCollectionMarshal GetReferrerObjects(nint i, string referenceType, GuidMarshal referenceId, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetReferrerObjects(referenceType, referenceId, out ec);
        }

        public static StringCollectionMarshal GetPossibleReferenceTypes(nint i, string referrerType, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetPossibleReferenceTypes(referrerType, out ec);
        }

        public static StringCollectionMarshal GetPossibleReferrerTypes(nint i, string referenceType, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetPossibleReferrerTypes(referenceType, out ec);
        }

        public static StringMarshal GetReferenceData(nint i, string referrerType, GuidMarshal referrerId, string referenceType, GuidMarshal referenceId, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetReferenceData(referrerType, referrerId, referenceType, referenceId, out ec);
        }

        public static void SetReferenceData(nint i, string referrerType, GuidMarshal referrerId, string referenceType, GuidMarshal referenceId, string data, out Errc ec)
        {
            (GCHandle.FromIntPtr(i).Target as ICore).SetReferenceData(referrerType, referrerId, referenceType, referenceId, data, out ec);
        }

        /// <summary>
        /// Here state is a ushort, while the image and description lookups take a byte. The int
        /// priority is the target's value, returned unchanged.
        /// </summary>
        public static int GetStatePriority(nint i, string type, uint stateGroup, ushort state, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetStatePriority(type, stateGroup, state, out ec);
        }

        /// <summary>
        /// Global objects are listed per type, and GetGlobalTypes lists the type names, which
        /// correspond to what CreateGlobalObject accepts.
        /// </summary>
        public static ObjectCollectionMarshal GetGlobalObjects(nint i, string type, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetGlobalObjects(type, out ec);
        }

        public static StringCollectionMarshal GetGlobalTypes(nint i, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetGlobalTypes(out ec);
        }

        /// <summary>
        /// Computer ids come back as a UuidCollectionMarshal, not as a collection of GuidMarshal
        /// values like the single-id methods return.
        /// </summary>
        public static UuidCollectionMarshal GetComputerIds(nint i, out Errc ec)
        {
            return (GCHandle.FromIntPtr(i).Target as ICore).GetComputerIds(out ec);
        }
    }
}

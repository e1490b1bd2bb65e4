/*
 * Gives code that holds an Arg<CoreMarshal> direct method syntax for the operations of the
 * CoreMarshal object it wraps. Each extension method reads arg.marshalObject and calls the method
 * of the same name on it, passing the same arguments in the same order and returning the result
 * unchanged. Every operation comes as a pair of overloads: one plain, and one ending in out Errc
 * ec that passes ec straight through. No method here checks arguments, catches exceptions or keeps
 * state. Several results feed later calls, but creators such as CreateMsg, CreateParams and
 * GetObjectStates return bare marshal objects, while their consumers take Arg-wrapped ones.
 */
namespace Drasazo
{
    /// <summary>
    /// The class is static and holds only extension methods, so its members show up on an
    /// Arg&lt;CoreMarshal&gt; wherever the Drasazo namespace is in scope. Adding an operation means
    /// adding both overloads, each a one-line call to the matching CoreMarshal method; the pairing
    /// lets callers choose whether to receive a result code.
    /// </summary>
    public static class CoreMarshalArgExtensions
    {
        /// <summary>
        /// The revision is a uint, so it can never be negative. Subtracting two revisions in an
        /// unchecked context wraps instead of going negative: for example, 2u - 5u gives
        /// 4294967293, not -3.
        /// </summary>
        public static uint GetRevision(this Arg<CoreMarshal> arg)
        { return arg.marshalObject.GetRevision(); }
        /// <summary>
        /// This overload is chosen only when the caller writes out for the last argument. ec is
        /// definitely assigned because the language requires the inner parameter to be out as well.
        /// The wrapper never reads or changes the code it receives.
        /// </summary>
        public static uint GetRevision(this Arg<CoreMarshal> arg, out Errc ec)
        { return arg.marshalObject.GetRevision(out ec); }
        /// <summary>
        /// Returns nothing, so a caller of this overload gets no result to inspect. The id and
        /// compName are passed as given, including null or an empty Guid.
        /// </summary>
        public static void SetRootLink(this Arg<CoreMarshal> arg, System.Guid id, string compName)
        { arg.marshalObject.SetRootLink(id, compName); }
        /// <summary>
        /// Only here does the caller get a code for the root-link write. The code is whatever
        /// CoreMarshal.SetRootLink assigned.
        /// </summary>
        public static void SetRootLink(this Arg<CoreMarshal> arg, System.Guid id, string compName, out Errc ec)
        { arg.marshalObject.SetRootLink(id, compName, out ec); }
        /// <summary>
        /// Takes only the Guid; there is no compName parameter. The returned collection may be
        /// empty or null, and it is handed back exactly as CoreMarshal built it.
        /// </summary>
        public static StringCollectionMarshal GetRootLinks(this Arg<CoreMarshal> arg, System.Guid id)
        { return arg.marshalObject.GetRootLinks(id); }
        public static StringCollectionMarshal GetRootLinks(this Arg<CoreMarshal> arg, System.Guid id, out Errc ec)
        { return arg.marshalObject.GetRootLinks(id, out ec); }
        public static CoreObjectMarshal CreateSystemObject(this Arg<CoreMarshal> arg, string type, string name)
        { return arg.marshalObject.CreateSystemObject(type, name); }
        public static CoreObjectMarshal CreateSystemObject(this Arg<CoreMarshal> arg, string type, string name, out Errc ec)
        { return arg.marshalObject.CreateSystemObject(type, name, out ec); }
        /// <summary>
        /// The object is looked up by the type string together with the Guid. The wrapper does not
        /// derive one from the other, so the caller must supply both.
        /// </summary>
        public static CoreObjectMarshal GetObject(this Arg<CoreMarshal> arg, string type, System.Guid id)
        { return arg.marshalObject.GetObject(type, id); }
        public static CoreObjectMarshal GetObject(this Arg<CoreMarshal> arg, string type, System.Guid id, out Errc ec)
        { return arg.marshalObject.GetObject(type, id, out ec); }
        public static ObjectCollectionMarshal GetObjectsByType(this Arg<CoreMarshal> arg, string type)
        { return arg.marshalObject.GetObjectsByType(type); }
        public static ObjectCollectionMarshal GetObjectsByType(this Arg<CoreMarshal> arg, string type, out Errc ec)
        { return arg.marshalObject.GetObjectsByType(type, out ec); }
        /// <summary>
        /// Filters by a prototype string rather than a type. GetTypesByPrototype and
        /// GetPrototypesByType below map between the two kinds of key.
        /// </summary>
        public static ObjectCollectionMarshal GetObjectsByPrototype(this Arg<CoreMarshal> arg, string prototype)
        { return arg.marshalObject.GetObjectsByPrototype(prototype); }
        public static ObjectCollectionMarshal GetObjectsByPrototype(this Arg<CoreMarshal> arg, string prototype, out Errc ec)
        { return arg.marshalObject.GetObjectsByPrototype(prototype, out ec); }
        /// <summary>
        /// Takes no arguments beyond the receiver. An empty or null collection from CoreMarshal
        /// reaches the caller unchanged.
        /// </summary>
        public static StringCollectionMarshal GetTypes(this Arg<CoreMarshal> arg)
        { return arg.marshalObject.GetTypes(); }
        public static StringCollectionMarshal GetTypes(this Arg<CoreMarshal> arg, out Errc ec)
        { return arg.marshalObject.GetTypes(out ec); }
        public static StringCollectionMarshal GetTypesByPrototype(this Arg<CoreMarshal> arg, string prototype)
        { return arg.marshalObject.GetTypesByPrototype(prototype); }
        public static StringCollectionMarshal GetTypesByPrototype(this Arg<CoreMarshal> arg, string prototype, out Errc ec)
        { return arg.marshalObject.GetTypesByPrototype(prototype, out ec); }
        /// <summary>
        /// Lists prototype strings with no filter. It pairs with GetTypes above, which lists type
        /// strings.
        /// </summary>
        public static StringCollectionMarshal GetPrototypes(this Arg<CoreMarshal> arg)
        { return arg.marshalObject.GetPrototypes(); }
        public static StringCollectionMarshal GetPrototypes(this Arg<CoreMarshal> arg, out Errc ec)
        { return arg.marshalObject.GetPrototypes(out ec); }
        public static void SetLink(this Arg<CoreMarshal> arg, string linkingType, System.Guid linkingId, string linkedType, System.Guid linkedId, string data)
        { arg.marshalObject.SetLink(linkingType, linkingId, linkedType, linkedId, data); }
        /// <summary>
        /// The code in ec is the only result the link write returns to the caller; this void method
        /// has no return value.
        /// </summary>
        public static void SetLink(this Arg<CoreMarshal> arg, string linkingType, System.Guid linkingId, string linkedType, System.Guid linkedId, string data, out Errc ec)
        { arg.marshalObject.SetLink(linkingType, linkingId, linkedType, linkedId, data, out ec); }
        public static ObjectCollectionMarshal GetLinksByType(this Arg<CoreMarshal> arg, string linkingType, System.Guid linkingId)
        { return arg.marshalObject.GetLinksByType(linkingType, linkingId); }
        public static ObjectCollectionMarshal GetLinksByType(this Arg<CoreMarshal> arg, string linkingType, System.Guid linkingId, out Errc ec)
        { return arg.marshalObject.GetLinksByType(linkingType, linkingId, out ec); }
        public static StringCollectionMarshal GetPossibleLinks(this Arg<CoreMarshal> arg, string linkingType)
        { return arg.marshalObject.GetPossibleLinks(linkingType); }
        public static StringCollectionMarshal GetPossibleLinks(this Arg<CoreMarshal> arg, string linkingType, out Errc ec)
        { return arg.marshalObject.GetPossibleLinks(linkingType, out ec); }
        /// <summary>
        /// The parameter is named linkingType here, as in GetPossibleParentTypes below, even though
        /// the two calls ask opposite questions. Only the method name selects which one runs.
        /// </summary>
        public static StringCollectionMarshal GetPossibleChildTypes(this Arg<CoreMarshal> arg, string linkingType)
        { return arg.marshalObject.GetPossibleChildTypes(linkingType); }
        public static StringCollectionMarshal GetPossibleChildTypes(this Arg<CoreMarshal> arg, string linkingType, out Errc ec)
        { return arg.marshalObject.GetPossibleChildTypes(linkingType, out ec); }
        /// <summary>
        /// Has the same single string argument as GetPossibleChildTypes. Because the argument shape
        /// is identical, swapping the two method names would still compile.
        /// </summary>
        public static StringCollectionMarshal GetPossibleParentTypes(this Arg<CoreMarshal> arg, string linkingType)
        { return arg.marshalObject.GetPossibleParentTypes(linkingType); }
        public static StringCollectionMarshal GetPossibleParentTypes(this Arg<CoreMarshal> arg, string linkingType, out Errc ec)
        { return arg.marshalObject.GetPossibleParentTypes(linkingType, out ec); }
        public static void DeleteObject(this Arg<CoreMarshal> arg, string type, System.Guid id)
        { arg.marshalObject.DeleteObject(type, id); }
        public static void DeleteObject(this Arg<CoreMarshal> arg, string type, System.Guid id, out Errc ec)
        { arg.marshalObject.DeleteObject(type, id, out ec); }
        /// <summary>
        /// Returns a StringMarshal, not a System.String, so callers read the text through that
        /// type.
        /// </summary>
        public static StringMarshal GetLocalCompName(this Arg<CoreMarshal> arg)
        { return arg.marshalObject.GetLocalCompName(); }
        public static StringMarshal GetLocalCompName(this Arg<CoreMarshal> arg, out Errc ec)
        { return arg.marshalObject.GetLocalCompName(out ec); }
        /// <summary>
        /// Returns the Guid by value. A Guid.Empty result is passed through as is; the wrapper does
        /// not treat it differently.
        /// </summary>
        public static System.Guid GetLocalCompId(this Arg<CoreMarshal> arg)
        { return arg.marshalObject.GetLocalCompId(); }
        public static System.Guid GetLocalCompId(this Arg<CoreMarshal> arg, out Errc ec)
        { return arg.marshalObject.GetLocalCompId(out ec); }
        /// <summary>
        /// Keyed by a compName string, unlike GetCompName, GetCompIp and GetComputer further down,
        /// which take a Guid compId.
        /// </summary>
        public static StringCollectionMarshal GetSystemScheme(this Arg<CoreMarshal> arg, string compName)
        { return arg.marshalObject.GetSystemScheme(compName); }
        public static StringCollectionMarshal GetSystemScheme(this Arg<CoreMarshal> arg, string compName, out Errc ec)
        { return arg.marshalObject.GetSystemScheme(compName, out ec); }
        /// <summary>
        /// The MsgMarshal returned here is bare, while SendMsg and DispatchMsg take
        /// Arg&lt;MsgMarshal&gt;. A newly created message therefore has to be wrapped in an Arg
        /// before it can be sent; this class does no such conversion.
        /// </summary>
        public static MsgMarshal CreateMsg(this Arg<CoreMarshal> arg)
        { return arg.marshalObject.CreateMsg(); }
        public static MsgMarshal CreateMsg(this Arg<CoreMarshal> arg, out Errc ec)
        { return arg.marshalObject.CreateMsg(out ec); }
        public static void SendMsg(this Arg<CoreMarshal> arg, Arg<MsgMarshal> msg)
        { arg.marshalObject.SendMsg(msg); }
        public static void SendMsg(this Arg<CoreMarshal> arg, Arg<MsgMarshal> msg, out Errc ec)
        { arg.marshalObject.SendMsg(msg, out ec); }
        public static void Subscribe(this Arg<CoreMarshal> arg, Arg<ObjectExtMarshal> obj, string subscribeType)
        { arg.marshalObject.Subscribe(obj, subscribeType); }
        public static void Subscribe(this Arg<CoreMarshal> arg, Arg<ObjectExtMarshal> obj, string subscribeType, out Errc ec)
        { arg.marshalObject.Subscribe(obj, subscribeType, out ec); }
        public static void Unsubscribe(this Arg<CoreMarshal> arg, Arg<ObjectExtMarshal> obj, string unsubscribeType)
        { arg.marshalObject.Unsubscribe(obj, unsubscribeType); }
        public static void Unsubscribe(this Arg<CoreMarshal> arg, Arg<ObjectExtMarshal> obj, string unsubscribeType, out Errc ec)
        { arg.marshalObject.Unsubscribe(obj, unsubscribeType, out ec); }
        /// <summary>
        /// This and the next few lookups all take one type string. They differ only in the
        /// CoreMarshal method they reach and in the kind of result returned.
        /// </summary>
        public static StringMarshal GetImageByType(this Arg<CoreMarshal> arg, string type)
        { return arg.marshalObject.GetImageByType(type); }
        public static StringMarshal GetImageByType(this Arg<CoreMarshal> arg, string type, out Errc ec)
        { return arg.marshalObject.GetImageByType(type, out ec); }
        /// <summary>
        /// Returns a StringMarshal keyed by type, passed through unchanged, exactly like
        /// GetImageByType above.
        /// </summary>
        public static StringMarshal GetModuleByType(this Arg<CoreMarshal> arg, string type)
        { return arg.marshalObject.GetModuleByType(type); }
        public static StringMarshal GetModuleByType(this Arg<CoreMarshal> arg, string type, out Errc ec)
        { return arg.marshalObject.GetModuleByType(type, out ec); }
        /// <summary>
        /// The only per-type lookup in this group that returns a collection instead of a single
        /// StringMarshal.
        /// </summary>
        public static StringCollectionMarshal GetPrototypesByType(this Arg<CoreMarshal> arg, string type)
        { return arg.marshalObject.GetPrototypesByType(type); }
        public static StringCollectionMarshal GetPrototypesByType(this Arg<CoreMarshal> arg, string type, out Errc ec)
        { return arg.marshalObject.GetPrototypesByType(type, out ec); }
        /// <summary>
        /// Same argument and result types as GetDescriptionByType below, so choosing the right
        /// method name is the caller's only safeguard.
        /// </summary>
        public static StringMarshal GetNameByType(this Arg<CoreMarshal> arg, string type)
        { return arg.marshalObject.GetNameByType(type); }
        public static StringMarshal GetNameByType(this Arg<CoreMarshal> arg, string type, out Errc ec)
        { return arg.marshalObject.GetNameByType(type, out ec); }
        public static StringMarshal GetDescriptionByType(this Arg<CoreMarshal> arg, string type)
        { return arg.marshalObject.GetDescriptionByType(type); }
        public static StringMarshal GetDescriptionByType(this Arg<CoreMarshal> arg, string type, out Errc ec)
        { return arg.marshalObject.GetDescriptionByType(type, out ec); }
        /// <summary>
        /// Returns an int, while GetCurrentCount returns a uint. When the two are compared, C#
        /// promotes both to long, so a maximum of -1 against a count of 3 evaluates as 3 &gt; -1
        /// with no wraparound.
        /// </summary>
        public static int GetMaxCountByType(this Arg<CoreMarshal> arg, string type)
        { return arg.marshalObject.GetMaxCountByType(type); }
        public static int GetMaxCountByType(this Arg<CoreMarshal> arg, string type, out Errc ec)
        { return arg.marshalObject.GetMaxCountByType(type, out ec); }
        public static int GetMaxChildCountByType(this Arg<CoreMarshal> arg, string type)
        { return arg.marshalObject.GetMaxChildCountByType(type); }
        public static int GetMaxChildCountByType(this Arg<CoreMarshal> arg, string type, out Errc ec)
        { return arg.marshalObject.GetMaxChildCountByType(type, out ec); }
        public static ObjectCollectionMarshal GetObjectsByCompId(this Arg<CoreMarshal> arg, string type, System.Guid compId)
        { return arg.marshalObject.GetObjectsByCompId(type, compId); }
        public static ObjectCollectionMarshal GetObjectsByCompId(this Arg<CoreMarshal> arg, string type, System.Guid compId, out Errc ec)
        { return arg.marshalObject.GetObjectsByCompId(type, compId, out ec); }
        public static bool IsDbConnected(this Arg<CoreMarshal> arg)
        { return arg.marshalObject.IsDbConnected(); }
        /// <summary>
        /// Both the bool and ec come from the same inner call. The wrapper combines neither into
        /// the other.
        /// </summary>
        public static bool IsDbConnected(this Arg<CoreMarshal> arg, out Errc ec)
        { return arg.marshalObject.IsDbConnected(out ec); }
        public static StringMarshal GetMsgDescription(this Arg<CoreMarshal> arg, string type, int action)
        { return arg.marshalObject.GetMsgDescription(type, action); }
        public static StringMarshal GetMsgDescription(this Arg<CoreMarshal> arg, string type, int action, out Errc ec)
        { return arg.marshalObject.GetMsgDescription(type, action, out ec); }
        /// <summary>
        /// The four keys are in the order used by SetLink and SetLinkData, minus the data string. A
        /// read after a write must therefore pass the ids in the same order.
        /// </summary>
        public static StringMarshal GetLinkData(this Arg<CoreMarshal> arg, string linkingType, System.Guid linkingId, string linkedType, System.Guid linkedId)
        { return arg.marshalObject.GetLinkData(linkingType, linkingId, linkedType, linkedId); }
        public static StringMarshal GetLinkData(this Arg<CoreMarshal> arg, string linkingType, System.Guid linkingId, string linkedType, System.Guid linkedId, out Errc ec)
        { return arg.marshalObject.GetLinkData(linkingType, linkingId, linkedType, linkedId, out ec); }
        public static void DeleteLink(this Arg<CoreMarshal> arg, string linkingType, System.Guid linkingId, string linkedType, System.Guid linkedId)
        { arg.marshalObject.DeleteLink(linkingType, linkingId, linkedType, linkedId); }
        public static void DeleteLink(this Arg<CoreMarshal> arg, string linkingType, System.Guid linkingId, string linkedType, System.Guid linkedId, out Errc ec)
        { arg.marshalObject.DeleteLink(linkingType, linkingId, linkedType, linkedId, out ec); }
        /// <summary>
        /// Each FindObjectsByParam variant has its own name per value type, so no overload
        /// ambiguity arises between them. The int value reaches CoreMarshal unchanged.
        /// </summary>
        public static ObjectCollectionMarshal FindObjectsByParamInt32(this Arg<CoreMarshal> arg, string type, string paramName, int value)
        { return arg.marshalObject.FindObjectsByParamInt32(type, paramName, value); }
        public static ObjectCollectionMarshal FindObjectsByParamInt32(this Arg<CoreMarshal> arg, string type, string paramName, int value, out Errc ec)
        { return arg.marshalObject.FindObjectsByParamInt32(type, paramName, value, out ec); }
        /// <summary>
        /// The string value is passed as given, with no trimming or case change in this layer.
        /// </summary>
        public static ObjectCollectionMarshal FindObjectsByParamString(this Arg<CoreMarshal> arg, string type, string paramName, string value)
        { return arg.marshalObject.FindObjectsByParamString(type, paramName, value); }
        public static ObjectCollectionMarshal FindObjectsByParamString(this Arg<CoreMarshal> arg, string type, string paramName, string value, out Errc ec)
        { return arg.marshalObject.FindObjectsByParamString(type, paramName, value, out ec); }
        /// <summary>
        /// Because the name differs from the Int32 variant, an int argument here converts
        /// implicitly to double; for example, 5 arrives as 5.0.
        /// </summary>
        public static ObjectCollectionMarshal FindObjectsByParamFloat64(this Arg<CoreMarshal> arg, string type, string paramName, double value)
        { return arg.marshalObject.FindObjectsByParamFloat64(type, paramName, value); }
        public static ObjectCollectionMarshal FindObjectsByParamFloat64(this Arg<CoreMarshal> arg, string type, string paramName, double value, out Errc ec)
        { return arg.marshalObject.FindObjectsByParamFloat64(type, paramName, value, out ec); }
        /// <summary>
        /// Takes a rights id Guid and returns a CoreRightsMarshal as built by CoreMarshal.
        /// </summary>
        public static CoreRightsMarshal GetRights(this Arg<CoreMarshal> arg, System.Guid id)
        { return arg.marshalObject.GetRights(id); }
        public static CoreRightsMarshal GetRights(this Arg<CoreMarshal> arg, System.Guid id, out Errc ec)
        { return arg.marshalObject.GetRights(id, out ec); }
        /// <summary>
        /// rightsId comes first, then userType, userId and passwordHash. rightsId and userId are
        /// both Guids, so exchanging them compiles silently. The hash string is forwarded as given.
        /// </summary>
        public static void AttachUserRights(this Arg<CoreMarshal> arg, System.Guid rightsId, string userType, System.Guid userId, string passwordHash)
        { arg.marshalObject.AttachUserRights(rightsId, userType, userId, passwordHash); }
        public static void AttachUserRights(this Arg<CoreMarshal> arg, System.Guid rightsId, string userType, System.Guid userId, string passwordHash, out Errc ec)
        { arg.marshalObject.AttachUserRights(rightsId, userType, userId, passwordHash, out ec); }
        /// <summary>
        /// Returns the inner bool as is. In the out overload below, the bool and ec come from the
        /// same call.
        /// </summary>
        public static bool CheckUserPassword(this Arg<CoreMarshal> arg, string userType, System.Guid userId, string passwordHash)
        { return arg.marshalObject.CheckUserPassword(userType, userId, passwordHash); }
        public static bool CheckUserPassword(this Arg<CoreMarshal> arg, string userType, System.Guid userId, string passwordHash, out Errc ec)
        { return arg.marshalObject.CheckUserPassword(userType, userId, passwordHash, out ec); }
        /// <summary>
        /// Takes only the user pair, with no rightsId, unlike Attach and Change.
        /// </summary>
        public static void DetachUserRights(this Arg<CoreMarshal> arg, string userType, System.Guid userId)
        { arg.marshalObject.DetachUserRights(userType, userId); }
        public static void DetachUserRights(this Arg<CoreMarshal> arg, string userType, System.Guid userId, out Errc ec)
        { arg.marshalObject.DetachUserRights(userType, userId, out ec); }
        /// <summary>
        /// Same order as AttachUserRights but without passwordHash: rightsId, userType, userId.
        /// </summary>
        public static void ChangeUserRights(this Arg<CoreMarshal> arg, System.Guid rightsId, string userType, System.Guid userId)
        { arg.marshalObject.ChangeUserRights(rightsId, userType, userId); }
        public static void ChangeUserRights(this Arg<CoreMarshal> arg, System.Guid rightsId, string userType, System.Guid userId, out Errc ec)
        { arg.marshalObject.ChangeUserRights(rightsId, userType, userId, out ec); }
        /// <summary>
        /// Returns the rights Guid for a user pair. It is the lookup counterpart of the rightsId
        /// passed to AttachUserRights and ChangeUserRights.
        /// </summary>
        public static System.Guid GetUserRightsId(this Arg<CoreMarshal> arg, string userType, System.Guid userId)
        { return arg.marshalObject.GetUserRightsId(userType, userId); }
        public static System.Guid GetUserRightsId(this Arg<CoreMarshal> arg, string userType, System.Guid userId, out Errc ec)
        { return arg.marshalObject.GetUserRightsId(userType, userId, out ec); }
        /// <summary>
        /// The three GetMsgParam variants share the key (type, action, paramName) and differ only
        /// in return type. Choosing the wrong one still compiles.
        /// </summary>
        public static StringMarshal GetMsgParamString(this Arg<CoreMarshal> arg, string type, int action, string paramName)
        { return arg.marshalObject.GetMsgParamString(type, action, paramName); }
        public static StringMarshal GetMsgParamString(this Arg<CoreMarshal> arg, string type, int action, string paramName, out Errc ec)
        { return arg.marshalObject.GetMsgParamString(type, action, paramName, out ec); }
        /// <summary>
        /// Returns an int straight from CoreMarshal. No conversion from the String or Float64
        /// variants happens here.
        /// </summary>
        public static int GetMsgParamInt32(this Arg<CoreMarshal> arg, string type, int action, string paramName)
        { return arg.marshalObject.GetMsgParamInt32(type, action, paramName); }
        public static int GetMsgParamInt32(this Arg<CoreMarshal> arg, string type, int action, string paramName, out Errc ec)
        { return arg.marshalObject.GetMsgParamInt32(type, action, paramName, out ec); }
        /// <summary>
        /// Returns a double. Reading an int-valued parameter through this variant is whatever
        /// CoreMarshal makes of it.
        /// </summary>
        public static double GetMsgParamFloat64(this Arg<CoreMarshal> arg, string type, int action, string paramName)
        { return arg.marshalObject.GetMsgParamFloat64(type, action, paramName); }
        public static double GetMsgParamFloat64(this Arg<CoreMarshal> arg, string type, int action, string paramName, out Errc ec)
        { return arg.marshalObject.GetMsgParamFloat64(type, action, paramName, out ec); }
        /// <summary>
        /// The parent pair (type, id) comes before the child pair. Both ids are Guids, so a
        /// reversed call compiles.
        /// </summary>
        public static bool CheckChangeParent(this Arg<CoreMarshal> arg, string parentType, System.Guid parentId, string childType, System.Guid childId)
        { return arg.marshalObject.CheckChangeParent(parentType, parentId, childType, childId); }
        public static bool CheckChangeParent(this Arg<CoreMarshal> arg, string parentType, System.Guid parentId, string childType, System.Guid childId, out Errc ec)
        { return arg.marshalObject.CheckChangeParent(parentType, parentId, childType, childId, out ec); }
        public static ObjectCollectionMarshal GetLinking(this Arg<CoreMarshal> arg, string linkedType, System.Guid linkedId)
        { return arg.marshalObject.GetLinking(linkedType, linkedId); }
        public static ObjectCollectionMarshal GetLinking(this Arg<CoreMarshal> arg, string linkedType, System.Guid linkedId, out Errc ec)
        { return arg.marshalObject.GetLinking(linkedType, linkedId, out ec); }
        public static uint GetCurrentCount(this Arg<CoreMarshal> arg, string parentType, System.Guid parentId, string type)
        { return arg.marshalObject.GetCurrentCount(parentType, parentId, type); }
        public static uint GetCurrentCount(this Arg<CoreMarshal> arg, string parentType, System.Guid parentId, string type, out Errc ec)
        { return arg.marshalObject.GetCurrentCount(parentType, parentId, type, out ec); }
        /// <summary>
        /// eventId comes first, then an int status and the user pair. The status int is forwarded
        /// with no range check.
        /// </summary>
        public static void SetEventStatus(this Arg<CoreMarshal> arg, System.Guid eventId, int status, string userType, System.Guid userId)
        { arg.marshalObject.SetEventStatus(eventId, status, userType, userId); }
        public static void SetEventStatus(this Arg<CoreMarshal> arg, System.Guid eventId, int status, string userType, System.Guid userId, out Errc ec)
        { arg.marshalObject.SetEventStatus(eventId, status, userType, userId, out ec); }
        /// <summary>
        /// Subscribes by action alone, with no type string. obj is forwarded still wrapped.
        /// </summary>
        public static void SubscribeByAction(this Arg<CoreMarshal> arg, Arg<ObjectExtMarshal> obj, int action)
        { arg.marshalObject.SubscribeByAction(obj, action); }
        public static void SubscribeByAction(this Arg<CoreMarshal> arg, Arg<ObjectExtMarshal> obj, int action, out Errc ec)
        { arg.marshalObject.SubscribeByAction(obj, action, out ec); }
        /// <summary>
        /// The action-only counterpart to SubscribeByAction, taking the same two arguments.
        /// </summary>
        public static void UnsubscribeByAction(this Arg<CoreMarshal> arg, Arg<ObjectExtMarshal> obj, int action)
        { arg.marshalObject.UnsubscribeByAction(obj, action); }
        public static void UnsubscribeByAction(this Arg<CoreMarshal> arg, Arg<ObjectExtMarshal> obj, int action, out Errc ec)
        { arg.marshalObject.UnsubscribeByAction(obj, action, out ec); }
        /// <summary>
        /// Returns nothing; UnsafeSqlQuery below returns a DbRecordsetMarshal. The query text is
        /// forwarded exactly as given.
        /// </summary>
        public static void UnsafeExecSql(this Arg<CoreMarshal> arg, string query)
        { arg.marshalObject.UnsafeExecSql(query); }
        /// <summary>
        /// The only result of a statement run through this path is the code written to ec.
        /// </summary>
        public static void UnsafeExecSql(this Arg<CoreMarshal> arg, string query, out Errc ec)
        { arg.marshalObject.UnsafeExecSql(query, out ec); }
        /// <summary>
        /// The recordset comes back exactly as CoreMarshal returns it, possibly null or empty.
        /// </summary>
        public static DbRecordsetMarshal UnsafeSqlQuery(this Arg<CoreMarshal> arg, string query)
        { return arg.marshalObject.UnsafeSqlQuery(query); }
        public static DbRecordsetMarshal UnsafeSqlQuery(this Arg<CoreMarshal> arg, string query, out Errc ec)
        { return arg.marshalObject.UnsafeSqlQuery(query, out ec); }
        /// <summary>
        /// Returns a bare SqlParamsMarshal, while UnsafeExecSqlParams and UnsafeSqlQueryParams take
        /// Arg&lt;SqlParamsMarshal&gt;. This class does not convert between the two.
        /// </summary>
        public static SqlParamsMarshal UnsafeSqlCreateParams(this Arg<CoreMarshal> arg)
        { return arg.marshalObject.UnsafeSqlCreateParams(); }
        public static SqlParamsMarshal UnsafeSqlCreateParams(this Arg<CoreMarshal> arg, out Errc ec)
        { return arg.marshalObject.UnsafeSqlCreateParams(out ec); }
        /// <summary>
        /// The @ prefix lets the C# keyword params serve as a parameter name. The Arg wrapper is
        /// passed on without being unwrapped.
        /// </summary>
        public static void UnsafeExecSqlParams(this Arg<CoreMarshal> arg, string query, Arg<SqlParamsMarshal> @params)
        { arg.marshalObject.UnsafeExecSqlParams(query, @params); }
        public static void UnsafeExecSqlParams(this Arg<CoreMarshal> arg, string query, Arg<SqlParamsMarshal> @params, out Errc ec)
        { arg.marshalObject.UnsafeExecSqlParams(query, @params, out ec); }
        /// <summary>
        /// Has the same argument shape as UnsafeExecSqlParams but returns a DbRecordsetMarshal.
        /// </summary>
        public static DbRecordsetMarshal UnsafeSqlQueryParams(this Arg<CoreMarshal> arg, string query, Arg<SqlParamsMarshal> @params)
        { return arg.marshalObject.UnsafeSqlQueryParams(query, @params); }
        public static DbRecordsetMarshal UnsafeSqlQueryParams(this Arg<CoreMarshal> arg, string query, Arg<SqlParamsMarshal> @params, out Errc ec)
        { return arg.marshalObject.UnsafeSqlQueryParams(query, @params, out ec); }
        /// <summary>
        /// Checked separately from IsDbConnected. The two bools can be read independently.
        /// </summary>
        public static bool UnsafeSqlIsConnected(this Arg<CoreMarshal> arg)
        { return arg.marshalObject.UnsafeSqlIsConnected(); }
        public static bool UnsafeSqlIsConnected(this Arg<CoreMarshal> arg, out Errc ec)
        { return arg.marshalObject.UnsafeSqlIsConnected(out ec); }
        /// <summary>
        /// stateGroup is an int here, but a uint in GetStateDescription and GetStatePriority. state
        /// is a byte here, but a ushort in GetStatePriority. An int variable holding 300 cast to
        /// byte becomes 44 in an unchecked context.
        /// </summary>
        public static StringMarshal GetStateImage(this Arg<CoreMarshal> arg, string type, int stateGroup, byte state)
        { return arg.marshalObject.GetStateImage(type, stateGroup, state); }
        public static StringMarshal GetStateImage(this Arg<CoreMarshal> arg, string type, int stateGroup, byte state, out Errc ec)
        { return arg.marshalObject.GetStateImage(type, stateGroup, state, out ec); }
        /// <summary>
        /// Omits linkedId, so this call addresses links by linkedType alone instead of by a single
        /// link.
        /// </summary>
        public static void DeleteLinksByType(this Arg<CoreMarshal> arg, string linkingType, System.Guid linkingId, string linkedType)
        { arg.marshalObject.DeleteLinksByType(linkingType, linkingId, linkedType); }
        public static void DeleteLinksByType(this Arg<CoreMarshal> arg, string linkingType, System.Guid linkingId, string linkedType, out Errc ec)
        { arg.marshalObject.DeleteLinksByType(linkingType, linkingId, linkedType, out ec); }
        /// <summary>
        /// Takes the same two strings in the same order as GetLinkedByObjectTypes below. Only the
        /// method name decides which CoreMarshal call runs.
        /// </summary>
        public static ObjectCollectionMarshal GetLinkingByObjectTypes(this Arg<CoreMarshal> arg, string linkingType, string linkedType)
        { return arg.marshalObject.GetLinkingByObjectTypes(linkingType, linkedType); }
        public static ObjectCollectionMarshal GetLinkingByObjectTypes(this Arg<CoreMarshal> arg, string linkingType, string linkedType, out Errc ec)
        { return arg.marshalObject.GetLinkingByObjectTypes(linkingType, linkedType, out ec); }
        /// <summary>
        /// Argument order is linkingType then linkedType, matching GetLinkingByObjectTypes above.
        /// </summary>
        public static ObjectCollectionMarshal GetLinkedByObjectTypes(this Arg<CoreMarshal> arg, string linkingType, string linkedType)
        { return arg.marshalObject.GetLinkedByObjectTypes(linkingType, linkedType); }
        public static ObjectCollectionMarshal GetLinkedByObjectTypes(this Arg<CoreMarshal> arg, string linkingType, string linkedType, out Errc ec)
        { return arg.marshalObject.GetLinkedByObjectTypes(linkingType, linkedType, out ec); }
        /// <summary>
        /// Keyed by a message Guid and returning a ParamsMarshal, the same Guid kind used by
        /// SetEventComment and GetIncidentsByMessage.
        /// </summary>
        public static ParamsMarshal GetEventFromProtocol(this Arg<CoreMarshal> arg, System.Guid msgId)
        { return arg.marshalObject.GetEventFromProtocol(msgId); }
        public static ParamsMarshal GetEventFromProtocol(this Arg<CoreMarshal> arg, System.Guid msgId, out Errc ec)
        { return arg.marshalObject.GetEventFromProtocol(msgId, out ec); }
        /// <summary>
        /// Returns a ParamsCollectionMarshal for a type string, as given by CoreMarshal.
        /// </summary>
        public static ParamsCollectionMarshal GetMessagesByType(this Arg<CoreMarshal> arg, string type)
        { return arg.marshalObject.GetMessagesByType(type); }
        public static ParamsCollectionMarshal GetMessagesByType(this Arg<CoreMarshal> arg, string type, out Errc ec)
        { return arg.marshalObject.GetMessagesByType(type, out ec); }
        /// <summary>
        /// Has the same five-argument layout as SetLink, so a call meant for one compiles against
        /// the other. The forwarder routes by name only.
        /// </summary>
        public static void SetLinkData(this Arg<CoreMarshal> arg, string linkingType, System.Guid linkingId, string linkedType, System.Guid linkedId, string data)
        { arg.marshalObject.SetLinkData(linkingType, linkingId, linkedType, linkedId, data); }
        public static void SetLinkData(this Arg<CoreMarshal> arg, string linkingType, System.Guid linkingId, string linkedType, System.Guid linkedId, string data, out Errc ec)
        { arg.marshalObject.SetLinkData(linkingType, linkingId, linkedType, linkedId, data, out ec); }
        /// <summary>
        /// newPassword comes before oldPassword. Both are strings, so reversing them compiles and
        /// reaches CoreMarshal with the roles swapped.
        /// </summary>
        public static void CheckAndChangePasswordUser(this Arg<CoreMarshal> arg, string newPassword, string oldPassword, string userType, System.Guid userId)
        { arg.marshalObject.CheckAndChangePasswordUser(newPassword, oldPassword, userType, userId); }
        public static void CheckAndChangePasswordUser(this Arg<CoreMarshal> arg, string newPassword, string oldPassword, string userType, System.Guid userId, out Errc ec)
        { arg.marshalObject.CheckAndChangePasswordUser(newPassword, oldPassword, userType, userId, out ec); }
        public static void Login(this Arg<CoreMarshal> arg, string userType, System.Guid userId, string passwordHash)
        { arg.marshalObject.Login(userType, userId, passwordHash); }
        public static void Login(this Arg<CoreMarshal> arg, string userType, System.Guid userId, string passwordHash, out Errc ec)
        { arg.marshalObject.Login(userType, userId, passwordHash, out ec); }
        /// <summary>
        /// Takes no arguments. The user object, or null, is whatever CoreMarshal returns.
        /// </summary>
        public static CoreObjectMarshal GetCurrentUser(this Arg<CoreMarshal> arg)
        { return arg.marshalObject.GetCurrentUser(); }
        public static CoreObjectMarshal GetCurrentUser(this Arg<CoreMarshal> arg, out Errc ec)
        { return arg.marshalObject.GetCurrentUser(out ec); }
        /// <summary>
        /// stateGroup is a uint here; a negative int variable needs an explicit cast to be passed.
        /// </summary>
        public static StringMarshal GetStateDescription(this Arg<CoreMarshal> arg, string type, uint stateGroup, byte state)
        { return arg.marshalObject.GetStateDescription(type, stateGroup, state); }
        public static StringMarshal GetStateDescription(this Arg<CoreMarshal> arg, string type, uint stateGroup, byte state, out Errc ec)
        { return arg.marshalObject.GetStateDescription(type, stateGroup, state, out ec); }
        /// <summary>
        /// Same parameters as Login, including passwordHash, all forwarded unchanged.
        /// </summary>
        public static void Logout(this Arg<CoreMarshal> arg, string userType, System.Guid userId, string passwordHash)
        { arg.marshalObject.Logout(userType, userId, passwordHash); }
        public static void Logout(this Arg<CoreMarshal> arg, string userType, System.Guid userId, string passwordHash, out Errc ec)
        { arg.marshalObject.Logout(userType, userId, passwordHash, out ec); }
        /// <summary>
        /// Goes from a rights id to the users holding it, the reverse of GetUserRightsId.
        /// </summary>
        public static ObjectCollectionMarshal GetUsersByRights(this Arg<CoreMarshal> arg, System.Guid rightsId)
        { return arg.marshalObject.GetUsersByRights(rightsId); }
        public static ObjectCollectionMarshal GetUsersByRights(this Arg<CoreMarshal> arg, System.Guid rightsId, out Errc ec)
        { return arg.marshalObject.GetUsersByRights(rightsId, out ec); }
        /// <summary>
        /// Returns a bare StatesMarshal, while SetObjectStates takes Arg&lt;StatesMarshal&gt;. A
        /// read-modify-write cycle needs the result wrapped before it goes back.
        /// </summary>
        public static StatesMarshal GetObjectStates(this Arg<CoreMarshal> arg, string objType, System.Guid id)
        { return arg.marshalObject.GetObjectStates(objType, id); }
        public static StatesMarshal GetObjectStates(this Arg<CoreMarshal> arg, string objType, System.Guid id, out Errc ec)
        { return arg.marshalObject.GetObjectStates(objType, id, out ec); }
        /// <summary>
        /// objStates is forwarded still inside its Arg.
        /// </summary>
        public static void SetObjectStates(this Arg<CoreMarshal> arg, string objType, System.Guid id, Arg<StatesMarshal> objStates)
        { arg.marshalObject.SetObjectStates(objType, id, objStates); }
        public static void SetObjectStates(this Arg<CoreMarshal> arg, string objType, System.Guid id, Arg<StatesMarshal> objStates, out Errc ec)
        { arg.marshalObject.SetObjectStates(objType, id, objStates, out ec); }
        public static StatesGroupsMarshal GetStatesGroups(this Arg<CoreMarshal> arg, string objType)
        { return arg.marshalObject.GetStatesGroups(objType); }
        public static StatesGroupsMarshal GetStatesGroups(this Arg<CoreMarshal> arg, string objType, out Errc ec)
        { return arg.marshalObject.GetStatesGroups(objType, out ec); }
        /// <summary>
        /// The bare ParamsMarshal returned here is consumed in Arg form by AddContinuousValue and
        /// AdditionalTableSearch.
        /// </summary>
        public static ParamsMarshal CreateParams(this Arg<CoreMarshal> arg)
        { return arg.marshalObject.CreateParams(); }
        public static ParamsMarshal CreateParams(this Arg<CoreMarshal> arg, out Errc ec)
        { return arg.marshalObject.CreateParams(out ec); }
        /// <summary>
        /// linkingId and excludedLinkedId are adjacent Guids, so exchanging them compiles without
        /// warning. prototype comes last.
        /// </summary>
        public static StringCollectionMarshal GetLinksDataByPrototype(this Arg<CoreMarshal> arg, string linkingType, System.Guid linkingId, System.Guid excludedLinkedId, string prototype)
        { return arg.marshalObject.GetLinksDataByPrototype(linkingType, linkingId, excludedLinkedId, prototype); }
        public static StringCollectionMarshal GetLinksDataByPrototype(this Arg<CoreMarshal> arg, string linkingType, System.Guid linkingId, System.Guid excludedLinkedId, string prototype, out Errc ec)
        { return arg.marshalObject.GetLinksDataByPrototype(linkingType, linkingId, excludedLinkedId, prototype, out ec); }
        /// <summary>
        /// Takes no arguments and returns a StringMarshal as given.
        /// </summary>
        public static StringMarshal GetSubsystem(this Arg<CoreMarshal> arg)
        { return arg.marshalObject.GetSubsystem(); }
        public static StringMarshal GetSubsystem(this Arg<CoreMarshal> arg, out Errc ec)
        { return arg.marshalObject.GetSubsystem(out ec); }
        /// <summary>
        /// Returns a LinksMarshal rather than the ObjectCollectionMarshal that GetLinksByType gives
        /// for the same two arguments.
        /// </summary>
        public static LinksMarshal GetLinksByLinkingObject(this Arg<CoreMarshal> arg, string linkingType, System.Guid linkingId)
        { return arg.marshalObject.GetLinksByLinkingObject(linkingType, linkingId); }
        public static LinksMarshal GetLinksByLinkingObject(this Arg<CoreMarshal> arg, string linkingType, System.Guid linkingId, out Errc ec)
        { return arg.marshalObject.GetLinksByLinkingObject(linkingType, linkingId, out ec); }
        /// <summary>
        /// The linked-side mirror of GetLinksByLinkingObject, with the same argument shape.
        /// </summary>
        public static LinksMarshal GetLinksByLinkedObject(this Arg<CoreMarshal> arg, string linkedType, System.Guid linkedId)
        { return arg.marshalObject.GetLinksByLinkedObject(linkedType, linkedId); }
        public static LinksMarshal GetLinksByLinkedObject(this Arg<CoreMarshal> arg, string linkedType, System.Guid linkedId, out Errc ec)
        { return arg.marshalObject.GetLinksByLinkedObject(linkedType, linkedId, out ec); }
        /// <summary>
        /// The parent type comes first, then the child type. Both are strings, so reversing them
        /// compiles.
        /// </summary>
        public static int GetMaxChildCountByObjectsTypes(this Arg<CoreMarshal> arg, string parentType, string childType)
        { return arg.marshalObject.GetMaxChildCountByObjectsTypes(parentType, childType); }
        public static int GetMaxChildCountByObjectsTypes(this Arg<CoreMarshal> arg, string parentType, string childType, out Errc ec)
        { return arg.marshalObject.GetMaxChildCountByObjectsTypes(parentType, childType, out ec); }
        /// <summary>
        /// Has the same argument shape as GetCurrentCount and GetAllChildrenCount. The bool comes
        /// from CoreMarshal and is not computed from those counts here.
        /// </summary>
        public static bool CanCreateChild(this Arg<CoreMarshal> arg, string parentType, System.Guid parentId, string childType)
        { return arg.marshalObject.CanCreateChild(parentType, parentId, childType); }
        public static bool CanCreateChild(this Arg<CoreMarshal> arg, string parentType, System.Guid parentId, string childType, out Errc ec)
        { return arg.marshalObject.CanCreateChild(parentType, parentId, childType, out ec); }
        /// <summary>
        /// Returns an int for the same arguments that GetCurrentCount answers with a uint.
        /// </summary>
        public static int GetAllChildrenCount(this Arg<CoreMarshal> arg, string parentType, System.Guid parentId, string childType)
        { return arg.marshalObject.GetAllChildrenCount(parentType, parentId, childType); }
        public static int GetAllChildrenCount(this Arg<CoreMarshal> arg, string parentType, System.Guid parentId, string childType, out Errc ec)
        { return arg.marshalObject.GetAllChildrenCount(parentType, parentId, childType, out ec); }
        /// <summary>
        /// The table names it returns are the values expected as tableName or additionalTable by
        /// GetAdditionalTableDefaultParams and AdditionalTableSearch.
        /// </summary>
        public static StringCollectionMarshal GetAdditionalTableNames(this Arg<CoreMarshal> arg, string type)
        { return arg.marshalObject.GetAdditionalTableNames(type); }
        public static StringCollectionMarshal GetAdditionalTableNames(this Arg<CoreMarshal> arg, string type, out Errc ec)
        { return arg.marshalObject.GetAdditionalTableNames(type, out ec); }
        /// <summary>
        /// Takes no arguments and returns a string collection.
        /// </summary>
        public static StringCollectionMarshal GetRootTypes(this Arg<CoreMarshal> arg)
        { return arg.marshalObject.GetRootTypes(); }
        public static StringCollectionMarshal GetRootTypes(this Arg<CoreMarshal> arg, out Errc ec)
        { return arg.marshalObject.GetRootTypes(out ec); }
        /// <summary>
        /// Starts from linkedType, the reverse direction of GetPossibleLinks.
        /// </summary>
        public static StringCollectionMarshal GetPossibleLinkingTypes(this Arg<CoreMarshal> arg, string linkedType)
        { return arg.marshalObject.GetPossibleLinkingTypes(linkedType); }
        public static StringCollectionMarshal GetPossibleLinkingTypes(this Arg<CoreMarshal> arg, string linkedType, out Errc ec)
        { return arg.marshalObject.GetPossibleLinkingTypes(linkedType, out ec); }
        /// <summary>
        /// The linking pair comes first, then the linked type. The mirror method below takes the
        /// linked pair first, so copying a call between the two without reordering the arguments
        /// still compiles.
        /// </summary>
        public static ObjectCollectionMarshal GetLinkedObjectsByLinkingAndType(this Arg<CoreMarshal> arg, string linkingType, System.Guid linkingId, string linkedType)
        { return arg.marshalObject.GetLinkedObjectsByLinkingAndType(linkingType, linkingId, linkedType); }
        public static ObjectCollectionMarshal GetLinkedObjectsByLinkingAndType(this Arg<CoreMarshal> arg, string linkingType, System.Guid linkingId, string linkedType, out Errc ec)
        { return arg.marshalObject.GetLinkedObjectsByLinkingAndType(linkingType, linkingId, linkedType, out ec); }
        /// <summary>
        /// Argument order is linkedType, linkedId, linkingType, which is the reverse of
        /// GetLinkedObjectsByLinkingAndType.
        /// </summary>
        public static ObjectCollectionMarshal GetLinkingObjectsByLinkedAndType(this Arg<CoreMarshal> arg, string linkedType, System.Guid linkedId, string linkingType)
        { return arg.marshalObject.GetLinkingObjectsByLinkedAndType(linkedType, linkedId, linkingType); }
        public static ObjectCollectionMarshal GetLinkingObjectsByLinkedAndType(this Arg<CoreMarshal> arg, string linkedType, System.Guid linkedId, string linkingType, out Errc ec)
        { return arg.marshalObject.GetLinkingObjectsByLinkedAndType(linkedType, linkedId, linkingType, out ec); }
        public static ObjectCollectionMarshal GetLinkedObjectsByLinkingAndPrototype(this Arg<CoreMarshal> arg, string linkingType, System.Guid linkingId, string linkedPrototype)
        { return arg.marshalObject.GetLinkedObjectsByLinkingAndPrototype(linkingType, linkingId, linkedPrototype); }
        public static ObjectCollectionMarshal GetLinkedObjectsByLinkingAndPrototype(this Arg<CoreMarshal> arg, string linkingType, System.Guid linkingId, string linkedPrototype, out Errc ec)
        { return arg.marshalObject.GetLinkedObjectsByLinkingAndPrototype(linkingType, linkingId, linkedPrototype, out ec); }
        /// <summary>
        /// Linked pair first, then a linking prototype string.
        /// </summary>
        public static ObjectCollectionMarshal GetLinkingObjectsByLinkedAndPrototype(this Arg<CoreMarshal> arg, string linkedType, System.Guid linkedId, string linkingPrototype)
        { return arg.marshalObject.GetLinkingObjectsByLinkedAndPrototype(linkedType, linkedId, linkingPrototype); }
        public static ObjectCollectionMarshal GetLinkingObjectsByLinkedAndPrototype(this Arg<CoreMarshal> arg, string linkedType, System.Guid linkedId, string linkingPrototype, out Errc ec)
        { return arg.marshalObject.GetLinkingObjectsByLinkedAndPrototype(linkedType, linkedId, linkingPrototype, out ec); }
        /// <summary>
        /// Returns a LinksMarshal for the same arguments that GetLinkedObjectsByLinkingAndType
        /// answers with an ObjectCollectionMarshal.
        /// </summary>
        public static LinksMarshal GetLinksByLinkingObjectAndType(this Arg<CoreMarshal> arg, string linkingType, System.Guid linkingId, string linkedType)
        { return arg.marshalObject.GetLinksByLinkingObjectAndType(linkingType, linkingId, linkedType); }
        public static LinksMarshal GetLinksByLinkingObjectAndType(this Arg<CoreMarshal> arg, string linkingType, System.Guid linkingId, string linkedType, out Errc ec)
        { return arg.marshalObject.GetLinksByLinkingObjectAndType(linkingType, linkingId, linkedType, out ec); }
        /// <summary>
        /// Linked pair first, matching GetLinkingObjectsByLinkedAndType.
        /// </summary>
        public static LinksMarshal GetLinksByLinkedObjectAndType(this Arg<CoreMarshal> arg, string linkedType, System.Guid linkedId, string linkingType)
        { return arg.marshalObject.GetLinksByLinkedObjectAndType(linkedType, linkedId, linkingType); }
        public static LinksMarshal GetLinksByLinkedObjectAndType(this Arg<CoreMarshal> arg, string linkedType, System.Guid linkedId, string linkingType, out Errc ec)
        { return arg.marshalObject.GetLinksByLinkedObjectAndType(linkedType, linkedId, linkingType, out ec); }
        /// <summary>
        /// Filters by prototype; the key order matches GetLinksByLinkingObjectAndType.
        /// </summary>
        public static LinksMarshal GetLinksByLinkingObjectAndPrototype(this Arg<CoreMarshal> arg, string linkingType, System.Guid linkingId, string linkedPrototype)
        { return arg.marshalObject.GetLinksByLinkingObjectAndPrototype(linkingType, linkingId, linkedPrototype); }
        public static LinksMarshal GetLinksByLinkingObjectAndPrototype(this Arg<CoreMarshal> arg, string linkingType, System.Guid linkingId, string linkedPrototype, out Errc ec)
        { return arg.marshalObject.GetLinksByLinkingObjectAndPrototype(linkingType, linkingId, linkedPrototype, out ec); }
        /// <summary>
        /// Linked pair first, then a linking prototype.
        /// </summary>
        public static LinksMarshal GetLinksByLinkedObjectAndPrototype(this Arg<CoreMarshal> arg, string linkedType, System.Guid linkedId, string linkingPrototype)
        { return arg.marshalObject.GetLinksByLinkedObjectAndPrototype(linkedType, linkedId, linkingPrototype); }
        public static LinksMarshal GetLinksByLinkedObjectAndPrototype(this Arg<CoreMarshal> arg, string linkedType, System.Guid linkedId, string linkingPrototype, out Errc ec)
        { return arg.marshalObject.GetLinksByLinkedObjectAndPrototype(linkedType, linkedId, linkingPrototype, out ec); }
        /// <summary>
        /// The Bool, Int32 and String config readers share paramName and differ only in result
        /// type. Reading a name through the wrong variant still compiles.
        /// </summary>
        public static bool GetSystemConfigParamBool(this Arg<CoreMarshal> arg, string paramName)
        { return arg.marshalObject.GetSystemConfigParamBool(paramName); }
        public static bool GetSystemConfigParamBool(this Arg<CoreMarshal> arg, string paramName, out Errc ec)
        { return arg.marshalObject.GetSystemConfigParamBool(paramName, out ec); }
        /// <summary>
        /// Returns an int directly from CoreMarshal.
        /// </summary>
        public static int GetSystemConfigParamInt32(this Arg<CoreMarshal> arg, string paramName)
        { return arg.marshalObject.GetSystemConfigParamInt32(paramName); }
        public static int GetSystemConfigParamInt32(this Arg<CoreMarshal> arg, string paramName, out Errc ec)
        { return arg.marshalObject.GetSystemConfigParamInt32(paramName, out ec); }
        /// <summary>
        /// Returns a StringMarshal rather than a System.String.
        /// </summary>
        public static StringMarshal GetSystemConfigParamString(this Arg<CoreMarshal> arg, string paramName)
        { return arg.marshalObject.GetSystemConfigParamString(paramName); }
        public static StringMarshal GetSystemConfigParamString(this Arg<CoreMarshal> arg, string paramName, out Errc ec)
        { return arg.marshalObject.GetSystemConfigParamString(paramName, out ec); }
        public static CoreObjectMarshal GetAutoLoginUser(this Arg<CoreMarshal> arg)
        { return arg.marshalObject.GetAutoLoginUser(); }
        public static CoreObjectMarshal GetAutoLoginUser(this Arg<CoreMarshal> arg, out Errc ec)
        { return arg.marshalObject.GetAutoLoginUser(out ec); }
        /// <summary>
        /// Takes a user pair with no password.
        /// </summary>
        public static void SetAutoLoginUser(this Arg<CoreMarshal> arg, string userType, System.Guid userId)
        { arg.marshalObject.SetAutoLoginUser(userType, userId); }
        public static void SetAutoLoginUser(this Arg<CoreMarshal> arg, string userType, System.Guid userId, out Errc ec)
        { arg.marshalObject.SetAutoLoginUser(userType, userId, out ec); }
        /// <summary>
        /// Same three arguments as Login.
        /// </summary>
        public static void ChangeCurrentUser(this Arg<CoreMarshal> arg, string userType, System.Guid userId, string passwordHash)
        { arg.marshalObject.ChangeCurrentUser(userType, userId, passwordHash); }
        public static void ChangeCurrentUser(this Arg<CoreMarshal> arg, string userType, System.Guid userId, string passwordHash, out Errc ec)
        { arg.marshalObject.ChangeCurrentUser(userType, userId, passwordHash, out ec); }
        public static void AddContinuousValue(this Arg<CoreMarshal> arg, string type, System.Guid id, string tableName, Arg<ParamsMarshal> @params)
        { arg.marshalObject.AddContinuousValue(type, id, tableName, @params); }
        public static void AddContinuousValue(this Arg<CoreMarshal> arg, string type, System.Guid id, string tableName, Arg<ParamsMarshal> @params, out Errc ec)
        { arg.marshalObject.AddContinuousValue(type, id, tableName, @params, out ec); }
        /// <summary>
        /// Returns the compId Guid of one object, which can then key GetCompName, GetCompIp or
        /// GetComputer.
        /// </summary>
        public static System.Guid GetObjectCompId(this Arg<CoreMarshal> arg, string objType, System.Guid id)
        { return arg.marshalObject.GetObjectCompId(objType, id); }
        public static System.Guid GetObjectCompId(this Arg<CoreMarshal> arg, string objType, System.Guid id, out Errc ec)
        { return arg.marshalObject.GetObjectCompId(objType, id, out ec); }
        /// <summary>
        /// Filters users by a compId Guid. GetUsers below has no filter.
        /// </summary>
        public static ObjectCollectionMarshal GetUsersByCompId(this Arg<CoreMarshal> arg, System.Guid compId)
        { return arg.marshalObject.GetUsersByCompId(compId); }
        public static ObjectCollectionMarshal GetUsersByCompId(this Arg<CoreMarshal> arg, System.Guid compId, out Errc ec)
        { return arg.marshalObject.GetUsersByCompId(compId, out ec); }
        /// <summary>
        /// Takes no arguments and returns an ObjectCollectionMarshal.
        /// </summary>
        public static ObjectCollectionMarshal GetUsers(this Arg<CoreMarshal> arg)
        { return arg.marshalObject.GetUsers(); }
        public static ObjectCollectionMarshal GetUsers(this Arg<CoreMarshal> arg, out Errc ec)
        { return arg.marshalObject.GetUsers(out ec); }
        /// <summary>
        /// Returns a StringMarshal as given by CoreMarshal.
        /// </summary>
        public static StringMarshal UnsafeSqlGetNameDbms(this Arg<CoreMarshal> arg)
        { return arg.marshalObject.UnsafeSqlGetNameDbms(); }
        public static StringMarshal UnsafeSqlGetNameDbms(this Arg<CoreMarshal> arg, out Errc ec)
        { return arg.marshalObject.UnsafeSqlGetNameDbms(out ec); }
        /// <summary>
        /// Keyed by a Guid compId and returning a StringMarshal, like GetCompIp below.
        /// </summary>
        public static StringMarshal GetCompName(this Arg<CoreMarshal> arg, System.Guid compId)
        { return arg.marshalObject.GetCompName(compId); }
        public static StringMarshal GetCompName(this Arg<CoreMarshal> arg, System.Guid compId, out Errc ec)
        { return arg.marshalObject.GetCompName(compId, out ec); }
        public static StringMarshal GetCompIp(this Arg<CoreMarshal> arg, System.Guid compId)
        { return arg.marshalObject.GetCompIp(compId); }
        public static StringMarshal GetCompIp(this Arg<CoreMarshal> arg, System.Guid compId, out Errc ec)
        { return arg.marshalObject.GetCompIp(compId, out ec); }
        /// <summary>
        /// Takes a type string and returns a StringMarshal, unchanged.
        /// </summary>
        public static StringMarshal GetMetaByType(this Arg<CoreMarshal> arg, string type)
        { return arg.marshalObject.GetMetaByType(type); }
        public static StringMarshal GetMetaByType(this Arg<CoreMarshal> arg, string type, out Errc ec)
        { return arg.marshalObject.GetMetaByType(type, out ec); }
        /// <summary>
        /// Same argument order as CreateSystemObject: type, then name.
        /// </summary>
        public static CoreObjectMarshal CreateGlobalObject(this Arg<CoreMarshal> arg, string type, string name)
        { return arg.marshalObject.CreateGlobalObject(type, name); }
        public static CoreObjectMarshal CreateGlobalObject(this Arg<CoreMarshal> arg, string type, string name, out Errc ec)
        { return arg.marshalObject.CreateGlobalObject(type, name, out ec); }
        /// <summary>
        /// The referrer pair comes first, then the reference pair, then data, matching SetLink's
        /// layout. The two Guids can be swapped without a compile error.
        /// </summary>
        public static void AddObjReference(this Arg<CoreMarshal> arg, string referrerType, System.Guid referrerId, string referenceType, System.Guid referenceId, string data)
        { arg.marshalObject.AddObjReference(referrerType, referrerId, referenceType, referenceId, data); }
        public static void AddObjReference(this Arg<CoreMarshal> arg, string referrerType, System.Guid referrerId, string referenceType, System.Guid referenceId, string data, out Errc ec)
        { arg.marshalObject.AddObjReference(referrerType, referrerId, referenceType, referenceId, data, out ec); }
        /// <summary>
        /// Same four keys as AddObjReference, without data.
        /// </summary>
        public static void DeleteObjReference(this Arg<CoreMarshal> arg, string referrerType, System.Guid referrerId, string referenceType, System.Guid referenceId)
        { arg.marshalObject.DeleteObjReference(referrerType, referrerId, referenceType, referenceId); }
        public static void DeleteObjReference(this Arg<CoreMarshal> arg, string referrerType, System.Guid referrerId, string referenceType, System.Guid referenceId, out Errc ec)
        { arg.marshalObject.DeleteObjReference(referrerType, referrerId, referenceType, referenceId, out ec); }
        public static ObjectCollectionMarshal GetReferencedObjects(this Arg<CoreMarshal> arg, string referrerType, System.Guid referrerId)
        { return arg.marshalObject.GetReferencedObjects(referrerType, referrerId); }
        public static ObjectCollectionMarshal GetReferencedObjects(this Arg<CoreMarshal> arg, string referrerType, System.Guid referrerId, out Errc ec)
        { return arg.marshalObject.GetReferencedObjects(referrerType, referrerId, out ec); }
        public static ObjectCollectionMarshal GetReferrerObjects(this Arg<CoreMarshal> arg, string referenceType, System.Guid referenceId)
        { return arg.marshalObject.GetReferrerObjects(referenceType, referenceId); }
        public static ObjectCollectionMarshal GetReferrerObjects(this Arg<CoreMarshal> arg, string referenceType, System.Guid referenceId, out Errc ec)
        { return arg.marshalObject.GetReferrerObjects(referenceType, referenceId, out ec); }
        /// <summary>
        /// The referrer type yields the possible reference types; the method below goes the other
        /// way.
        /// </summary>
        public static StringCollectionMarshal GetPossibleReferenceTypes(this Arg<CoreMarshal> arg, string referrerType)
        { return arg.marshalObject.GetPossibleReferenceTypes(referrerType); }
        public static StringCollectionMarshal GetPossibleReferenceTypes(this Arg<CoreMarshal> arg, string referrerType, out Errc ec)
        { return arg.marshalObject.GetPossibleReferenceTypes(referrerType, out ec); }
        public static StringCollectionMarshal GetPossibleReferrerTypes(this Arg<CoreMarshal> arg, string referenceType)
        { return arg.marshalObject.GetPossibleReferrerTypes(referenceType); }
        public static StringCollectionMarshal GetPossibleReferrerTypes(this Arg<CoreMarshal> arg, string referenceType, out Errc ec)
        { return arg.marshalObject.GetPossibleReferrerTypes(referenceType, out ec); }
        /// <summary>
        /// Same four keys as DeleteObjReference, returning the data string.
        /// </summary>
        public static StringMarshal GetReferenceData(this Arg<CoreMarshal> arg, string referrerType, System.Guid referrerId, string referenceType, System.Guid referenceId)
        { return arg.marshalObject.GetReferenceData(referrerType, referrerId, referenceType, referenceId); }
        public static StringMarshal GetReferenceData(this Arg<CoreMarshal> arg, string referrerType, System.Guid referrerId, string referenceType, System.Guid referenceId, out Errc ec)
        { return arg.marshalObject.GetReferenceData(referrerType, referrerId, referenceType, referenceId, out ec); }
        /// <summary>
        /// Has the same layout as AddObjReference, so a call meant for one compiles against the
        /// other.
        /// </summary>
        public static void SetReferenceData(this Arg<CoreMarshal> arg, string referrerType, System.Guid referrerId, string referenceType, System.Guid referenceId, string data)
        { arg.marshalObject.SetReferenceData(referrerType, referrerId, referenceType, referenceId, data); }
        public static void SetReferenceData(this Arg<CoreMarshal> arg, string referrerType, System.Guid referrerId, string referenceType, System.Guid referenceId, string data, out Errc ec)
        { arg.marshalObject.SetReferenceData(referrerType, referrerId, referenceType, referenceId, data, out ec); }
        /// <summary>
        /// state is a ushort here, while GetStateImage and GetStateDescription take a byte. A byte
        /// argument widens implicitly, but a ushort needs a cast to go the other way.
        /// </summary>
        public static int GetStatePriority(this Arg<CoreMarshal> arg, string type, uint stateGroup, ushort state)
        { return arg.marshalObject.GetStatePriority(type, stateGroup, state); }
        public static int GetStatePriority(this Arg<CoreMarshal> arg, string type, uint stateGroup, ushort state, out Errc ec)
        { return arg.marshalObject.GetStatePriority(type, stateGroup, state, out ec); }
        /// <summary>
        /// Takes a type string and returns an ObjectCollectionMarshal.
        /// </summary>
        public static ObjectCollectionMarshal GetGlobalObjects(this Arg<CoreMarshal> arg, string type)
        { return arg.marshalObject.GetGlobalObjects(type); }
        public static ObjectCollectionMarshal GetGlobalObjects(this Arg<CoreMarshal> arg, string type, out Errc ec)
        { return arg.marshalObject.GetGlobalObjects(type, out ec); }
        /// <summary>
        /// Takes no arguments.
        /// </summary>
        public static StringCollectionMarshal GetGlobalTypes(this Arg<CoreMarshal> arg)
        { return arg.marshalObject.GetGlobalTypes(); }
        public static StringCollectionMarshal GetGlobalTypes(this Arg<CoreMarshal> arg, out Errc ec)
        { return arg.marshalObject.GetGlobalTypes(out ec); }
        public static UuidCollectionMarshal GetComputerIds(this Arg<CoreMarshal> arg)
        { return arg.marshalObject.GetComputerIds(); }
        public static UuidCollectionMarshal GetComputerIds(this Arg<CoreMarshal> arg, out Errc ec)
        { return arg.marshalObject.GetComputerIds(out ec); }
        /// <summary>
        /// Creates a chain from a type string. The returned LinkChainMarshal is bare.
        /// </summary>
        public static LinkChainMarshal CreateLinkChain(this Arg<CoreMarshal> arg, string chainType)
        { return arg.marshalObject.CreateLinkChain(chainType); }
        public static LinkChainMarshal CreateLinkChain(this Arg<CoreMarshal> arg, string chainType, out Errc ec)
        { return arg.marshalObject.CreateLinkChain(chainType, out ec); }
        /// <summary>
        /// Deletes by chain Guid only; the type is not passed.
        /// </summary>
        public static void DeleteLinkChain(this Arg<CoreMarshal> arg, System.Guid chainId)
        { arg.marshalObject.DeleteLinkChain(chainId); }
        public static void DeleteLinkChain(this Arg<CoreMarshal> arg, System.Guid chainId, out Errc ec)
        { arg.marshalObject.DeleteLinkChain(chainId, out ec); }
        /// <summary>
        /// Looks a chain up by Guid.
        /// </summary>
        public static LinkChainMarshal GetLinkChainById(this Arg<CoreMarshal> arg, System.Guid chainId)
        { return arg.marshalObject.GetLinkChainById(chainId); }
        public static LinkChainMarshal GetLinkChainById(this Arg<CoreMarshal> arg, System.Guid chainId, out Errc ec)
        { return arg.marshalObject.GetLinkChainById(chainId, out ec); }
        /// <summary>
        /// Returns every chain of one type as a collection.
        /// </summary>
        public static LinkChainCollectionMarshal GetLinkChainsByType(this Arg<CoreMarshal> arg, string chainType)
        { return arg.marshalObject.GetLinkChainsByType(chainType); }
        public static LinkChainCollectionMarshal GetLinkChainsByType(this Arg<CoreMarshal> arg, string chainType, out Errc ec)
        { return arg.marshalObject.GetLinkChainsByType(chainType, out ec); }
        /// <summary>
        /// The object pair is forwarded as type then Guid.
        /// </summary>
        public static LinkChainCollectionMarshal GetLinkChainsByObj(this Arg<CoreMarshal> arg, string objType, System.Guid objId)
        { return arg.marshalObject.GetLinkChainsByObj(objType, objId); }
        public static LinkChainCollectionMarshal GetLinkChainsByObj(this Arg<CoreMarshal> arg, string objType, System.Guid objId, out Errc ec)
        { return arg.marshalObject.GetLinkChainsByObj(objType, objId, out ec); }
        /// <summary>
        /// chainType comes first, then the object pair.
        /// </summary>
        public static LinkChainCollectionMarshal GetLinkChainsByTypeAndObj(this Arg<CoreMarshal> arg, string chainType, string objType, System.Guid objId)
        { return arg.marshalObject.GetLinkChainsByTypeAndObj(chainType, objType, objId); }
        public static LinkChainCollectionMarshal GetLinkChainsByTypeAndObj(this Arg<CoreMarshal> arg, string chainType, string objType, System.Guid objId, out Errc ec)
        { return arg.marshalObject.GetLinkChainsByTypeAndObj(chainType, objType, objId, out ec); }
        /// <summary>
        /// The bare StringCollectionMarshal returned here must be wrapped in an Arg before GetPaths
        /// or the GetObjectsCount overloads will take it.
        /// </summary>
        public static StringCollectionMarshal CreateStringCollection(this Arg<CoreMarshal> arg)
        { return arg.marshalObject.CreateStringCollection(); }
        public static StringCollectionMarshal CreateStringCollection(this Arg<CoreMarshal> arg, out Errc ec)
        { return arg.marshalObject.CreateStringCollection(out ec); }
        /// <summary>
        /// Returns a StringTableMarshal, the only use of that type in this class.
        /// </summary>
        public static StringTableMarshal GetPossibleLinkChains(this Arg<CoreMarshal> arg, string type)
        { return arg.marshalObject.GetPossibleLinkChains(type); }
        public static StringTableMarshal GetPossibleLinkChains(this Arg<CoreMarshal> arg, string type, out Errc ec)
        { return arg.marshalObject.GetPossibleLinkChains(type, out ec); }
        /// <summary>
        /// Takes a uint platformType, so an int variable needs a cast to be passed.
        /// </summary>
        public static StringCollectionMarshal GetTypesByPlatformType(this Arg<CoreMarshal> arg, uint platformType)
        { return arg.marshalObject.GetTypesByPlatformType(platformType); }
        public static StringCollectionMarshal GetTypesByPlatformType(this Arg<CoreMarshal> arg, uint platformType, out Errc ec)
        { return arg.marshalObject.GetTypesByPlatformType(platformType, out ec); }
        /// <summary>
        /// The third string narrows the result by referenceType.
        /// </summary>
        public static ObjectCollectionMarshal GetReferencedObjects(this Arg<CoreMarshal> arg, string referrerType, System.Guid referrerId, string referenceType)
        { return arg.marshalObject.GetReferencedObjects(referrerType, referrerId, referenceType); }
        public static ObjectCollectionMarshal GetReferencedObjects(this Arg<CoreMarshal> arg, string referrerType, System.Guid referrerId, string referenceType, out Errc ec)
        { return arg.marshalObject.GetReferencedObjects(referrerType, referrerId, referenceType, out ec); }
        /// <summary>
        /// The third string here is referrerType, which is last in the argument order.
        /// </summary>
        public static ObjectCollectionMarshal GetReferrerObjects(this Arg<CoreMarshal> arg, string referenceType, System.Guid referenceId, string referrerType)
        { return arg.marshalObject.GetReferrerObjects(referenceType, referenceId, referrerType); }
        public static ObjectCollectionMarshal GetReferrerObjects(this Arg<CoreMarshal> arg, string referenceType, System.Guid referenceId, string referrerType, out Errc ec)
        { return arg.marshalObject.GetReferrerObjects(referenceType, referenceId, referrerType, out ec); }
        /// <summary>
        /// sessionId and data are forwarded, and the reply is a StringMarshal.
        /// </summary>
        public static StringMarshal LicenseExchange(this Arg<CoreMarshal> arg, System.Guid sessionId, string data)
        { return arg.marshalObject.LicenseExchange(sessionId, data); }
        public static StringMarshal LicenseExchange(this Arg<CoreMarshal> arg, System.Guid sessionId, string data, out Errc ec)
        { return arg.marshalObject.LicenseExchange(sessionId, data, out ec); }
        /// <summary>
        /// Takes no arguments and returns an IncidentTypeCollectionMarshal.
        /// </summary>
        public static IncidentTypeCollectionMarshal GetIncidentTypes(this Arg<CoreMarshal> arg)
        { return arg.marshalObject.GetIncidentTypes(); }
        public static IncidentTypeCollectionMarshal GetIncidentTypes(this Arg<CoreMarshal> arg, out Errc ec)
        { return arg.marshalObject.GetIncidentTypes(out ec); }
        /// <summary>
        /// Keyed by an incident type string, not an object type.
        /// </summary>
        public static StringMarshal GetNameByIncidentType(this Arg<CoreMarshal> arg, string type)
        { return arg.marshalObject.GetNameByIncidentType(type); }
        public static StringMarshal GetNameByIncidentType(this Arg<CoreMarshal> arg, string type, out Errc ec)
        { return arg.marshalObject.GetNameByIncidentType(type, out ec); }
        public static StringMarshal GetDescriptionByIncidentType(this Arg<CoreMarshal> arg, string type)
        { return arg.marshalObject.GetDescriptionByIncidentType(type); }
        public static StringMarshal GetDescriptionByIncidentType(this Arg<CoreMarshal> arg, string type, out Errc ec)
        { return arg.marshalObject.GetDescriptionByIncidentType(type, out ec); }
        /// <summary>
        /// type comes before data; both are strings, so swapping them compiles.
        /// </summary>
        public static IncidentMarshal CreateIncident(this Arg<CoreMarshal> arg, string type, string data)
        { return arg.marshalObject.CreateIncident(type, data); }
        public static IncidentMarshal CreateIncident(this Arg<CoreMarshal> arg, string type, string data, out Errc ec)
        { return arg.marshalObject.CreateIncident(type, data, out ec); }
        /// <summary>
        /// Deletes by incident Guid alone.
        /// </summary>
        public static void DeleteIncident(this Arg<CoreMarshal> arg, System.Guid id)
        { arg.marshalObject.DeleteIncident(id); }
        public static void DeleteIncident(this Arg<CoreMarshal> arg, System.Guid id, out Errc ec)
        { arg.marshalObject.DeleteIncident(id, out ec); }
        public static IncidentMarshal GetIncident(this Arg<CoreMarshal> arg, System.Guid id)
        { return arg.marshalObject.GetIncident(id); }
        public static IncidentMarshal GetIncident(this Arg<CoreMarshal> arg, System.Guid id, out Errc ec)
        { return arg.marshalObject.GetIncident(id, out ec); }
        /// <summary>
        /// Filters incidents by a type string; GetIncidents below has no filter.
        /// </summary>
        public static IncidentCollectionMarshal GetIncidentsByType(this Arg<CoreMarshal> arg, string type)
        { return arg.marshalObject.GetIncidentsByType(type); }
        public static IncidentCollectionMarshal GetIncidentsByType(this Arg<CoreMarshal> arg, string type, out Errc ec)
        { return arg.marshalObject.GetIncidentsByType(type, out ec); }
        public static IncidentCollectionMarshal GetIncidents(this Arg<CoreMarshal> arg)
        { return arg.marshalObject.GetIncidents(); }
        public static IncidentCollectionMarshal GetIncidents(this Arg<CoreMarshal> arg, out Errc ec)
        { return arg.marshalObject.GetIncidents(out ec); }
        public static ObjectCollectionMarshal GetObjectsByType(this Arg<CoreMarshal> arg, string type, string parentType)
        { return arg.marshalObject.GetObjectsByType(type, parentType); }
        public static ObjectCollectionMarshal GetObjectsByType(this Arg<CoreMarshal> arg, string type, string parentType, out Errc ec)
        { return arg.marshalObject.GetObjectsByType(type, parentType, out ec); }
        /// <summary>
        /// Forwards the parent pair after the object pair.
        /// </summary>
        public static void DeleteObject(this Arg<CoreMarshal> arg, string type, System.Guid id, string parentType, System.Guid parentId)
        { arg.marshalObject.DeleteObject(type, id, parentType, parentId); }
        public static void DeleteObject(this Arg<CoreMarshal> arg, string type, System.Guid id, string parentType, System.Guid parentId, out Errc ec)
        { arg.marshalObject.DeleteObject(type, id, parentType, parentId, out ec); }
        /// <summary>
        /// Filters incidents by an object pair.
        /// </summary>
        public static IncidentCollectionMarshal GetIncidentsByObject(this Arg<CoreMarshal> arg, string objType, System.Guid objId)
        { return arg.marshalObject.GetIncidentsByObject(objType, objId); }
        public static IncidentCollectionMarshal GetIncidentsByObject(this Arg<CoreMarshal> arg, string objType, System.Guid objId, out Errc ec)
        { return arg.marshalObject.GetIncidentsByObject(objType, objId, out ec); }
        /// <summary>
        /// Filters incidents by a message Guid.
        /// </summary>
        public static IncidentCollectionMarshal GetIncidentsByMessage(this Arg<CoreMarshal> arg, System.Guid msgId)
        { return arg.marshalObject.GetIncidentsByMessage(msgId); }
        public static IncidentCollectionMarshal GetIncidentsByMessage(this Arg<CoreMarshal> arg, System.Guid msgId, out Errc ec)
        { return arg.marshalObject.GetIncidentsByMessage(msgId, out ec); }
        /// <summary>
        /// The private-state mirror of GetObjectStates, with the same shape.
        /// </summary>
        public static StatesMarshal GetPrivateObjectStates(this Arg<CoreMarshal> arg, string objType, System.Guid id)
        { return arg.marshalObject.GetPrivateObjectStates(objType, id); }
        public static StatesMarshal GetPrivateObjectStates(this Arg<CoreMarshal> arg, string objType, System.Guid id, out Errc ec)
        { return arg.marshalObject.GetPrivateObjectStates(objType, id, out ec); }
        public static void SetPrivateObjectStates(this Arg<CoreMarshal> arg, string objType, System.Guid id, Arg<StatesMarshal> objStates)
        { arg.marshalObject.SetPrivateObjectStates(objType, id, objStates); }
        public static void SetPrivateObjectStates(this Arg<CoreMarshal> arg, string objType, System.Guid id, Arg<StatesMarshal> objStates, out Errc ec)
        { arg.marshalObject.SetPrivateObjectStates(objType, id, objStates, out ec); }
        /// <summary>
        /// The private-state counterpart of GetStatesGroups.
        /// </summary>
        public static StatesGroupsMarshal GetPrivateStatesGroups(this Arg<CoreMarshal> arg, string objType)
        { return arg.marshalObject.GetPrivateStatesGroups(objType); }
        public static StatesGroupsMarshal GetPrivateStatesGroups(this Arg<CoreMarshal> arg, string objType, out Errc ec)
        { return arg.marshalObject.GetPrivateStatesGroups(objType, out ec); }
        /// <summary>
        /// Uses the same uint and ushort types as GetStatePriority.
        /// </summary>
        public static int GetPrivateStatePriority(this Arg<CoreMarshal> arg, string type, uint stateGroup, ushort state)
        { return arg.marshalObject.GetPrivateStatePriority(type, stateGroup, state); }
        public static int GetPrivateStatePriority(this Arg<CoreMarshal> arg, string type, uint stateGroup, ushort state, out Errc ec)
        { return arg.marshalObject.GetPrivateStatePriority(type, stateGroup, state, out ec); }
        /// <summary>
        /// Takes no arguments.
        /// </summary>
        public static MessageGroupCollectionMarshal GetMessageGroups(this Arg<CoreMarshal> arg)
        { return arg.marshalObject.GetMessageGroups(); }
        public static MessageGroupCollectionMarshal GetMessageGroups(this Arg<CoreMarshal> arg, out Errc ec)
        { return arg.marshalObject.GetMessageGroups(out ec); }
        /// <summary>
        /// Keyed by an int number. The name lookup below takes a string, so the two methods never
        /// compete in overload resolution.
        /// </summary>
        public static MessageGroupMarshal GetMessageGroupByNumber(this Arg<CoreMarshal> arg, int number)
        { return arg.marshalObject.GetMessageGroupByNumber(number); }
        public static MessageGroupMarshal GetMessageGroupByNumber(this Arg<CoreMarshal> arg, int number, out Errc ec)
        { return arg.marshalObject.GetMessageGroupByNumber(number, out ec); }
        public static MessageGroupMarshal GetMessageGroupByName(this Arg<CoreMarshal> arg, string name)
        { return arg.marshalObject.GetMessageGroupByName(name); }
        public static MessageGroupMarshal GetMessageGroupByName(this Arg<CoreMarshal> arg, string name, out Errc ec)
        { return arg.marshalObject.GetMessageGroupByName(name, out ec); }
        /// <summary>
        /// This and the next three methods all return a MsgDescriptionCollectionMarshal: unfiltered
        /// here, then filtered by type, by group, and by both.
        /// </summary>
        public static MsgDescriptionCollectionMarshal GetMessageDescriptions(this Arg<CoreMarshal> arg)
        { return arg.marshalObject.GetMessageDescriptions(); }
        public static MsgDescriptionCollectionMarshal GetMessageDescriptions(this Arg<CoreMarshal> arg, out Errc ec)
        { return arg.marshalObject.GetMessageDescriptions(out ec); }
        public static MsgDescriptionCollectionMarshal GetMessageDescriptionsByType(this Arg<CoreMarshal> arg, string type)
        { return arg.marshalObject.GetMessageDescriptionsByType(type); }
        public static MsgDescriptionCollectionMarshal GetMessageDescriptionsByType(this Arg<CoreMarshal> arg, string type, out Errc ec)
        { return arg.marshalObject.GetMessageDescriptionsByType(type, out ec); }
        /// <summary>
        /// group is an int here, while the type-group methods further down take group as a string.
        /// </summary>
        public static MsgDescriptionCollectionMarshal GetMessageDescriptionsByGroup(this Arg<CoreMarshal> arg, int group)
        { return arg.marshalObject.GetMessageDescriptionsByGroup(group); }
        public static MsgDescriptionCollectionMarshal GetMessageDescriptionsByGroup(this Arg<CoreMarshal> arg, int group, out Errc ec)
        { return arg.marshalObject.GetMessageDescriptionsByGroup(group, out ec); }
        /// <summary>
        /// type comes first, then the int group.
        /// </summary>
        public static MsgDescriptionCollectionMarshal GetMessageDescriptionsByTypeGroup(this Arg<CoreMarshal> arg, string type, int group)
        { return arg.marshalObject.GetMessageDescriptionsByTypeGroup(type, group); }
        public static MsgDescriptionCollectionMarshal GetMessageDescriptionsByTypeGroup(this Arg<CoreMarshal> arg, string type, int group, out Errc ec)
        { return arg.marshalObject.GetMessageDescriptionsByTypeGroup(type, group, out ec); }
        /// <summary>
        /// Keyed by type and action like GetMsgDescription, but it returns a MsgDescriptionMarshal.
        /// </summary>
        public static MsgDescriptionMarshal GetMessageDescriptionEntry(this Arg<CoreMarshal> arg, string type, int action)
        { return arg.marshalObject.GetMessageDescriptionEntry(type, action); }
        public static MsgDescriptionMarshal GetMessageDescriptionEntry(this Arg<CoreMarshal> arg, string type, int action, out Errc ec)
        { return arg.marshalObject.GetMessageDescriptionEntry(type, action, out ec); }
        /// <summary>
        /// Keyed by msgId, while SetEventStatus takes an eventId.
        /// </summary>
        public static void SetEventComment(this Arg<CoreMarshal> arg, System.Guid msgId, string comment)
        { arg.marshalObject.SetEventComment(msgId, comment); }
        public static void SetEventComment(this Arg<CoreMarshal> arg, System.Guid msgId, string comment, out Errc ec)
        { arg.marshalObject.SetEventComment(msgId, comment, out ec); }
        public static StringMarshal GetEventComment(this Arg<CoreMarshal> arg, System.Guid msgId)
        { return arg.marshalObject.GetEventComment(msgId); }
        public static StringMarshal GetEventComment(this Arg<CoreMarshal> arg, System.Guid msgId, out Errc ec)
        { return arg.marshalObject.GetEventComment(msgId, out ec); }
        /// <summary>
        /// Returns an int priority for a type string.
        /// </summary>
        public static int GetSortPriorityByType(this Arg<CoreMarshal> arg, string type)
        { return arg.marshalObject.GetSortPriorityByType(type); }
        public static int GetSortPriorityByType(this Arg<CoreMarshal> arg, string type, out Errc ec)
        { return arg.marshalObject.GetSortPriorityByType(type, out ec); }
        public static IncidentTypeMarshal GetIncidentType(this Arg<CoreMarshal> arg, string type)
        { return arg.marshalObject.GetIncidentType(type); }
        public static IncidentTypeMarshal GetIncidentType(this Arg<CoreMarshal> arg, string type, out Errc ec)
        { return arg.marshalObject.GetIncidentType(type, out ec); }
        /// <summary>
        /// The int overload; a literal such as 3 binds here.
        /// </summary>
        public static IncidentTypeMarshal GetIncidentType(this Arg<CoreMarshal> arg, int number)
        { return arg.marshalObject.GetIncidentType(number); }
        public static IncidentTypeMarshal GetIncidentType(this Arg<CoreMarshal> arg, int number, out Errc ec)
        { return arg.marshalObject.GetIncidentType(number, out ec); }
        /// <summary>
        /// The DateTime is forwarded as a value, with its Kind unchanged.
        /// </summary>
        public static IncidentCollectionMarshal GetIncidentsFromTime(this Arg<CoreMarshal> arg, System.DateTime from)
        { return arg.marshalObject.GetIncidentsFromTime(from); }
        public static IncidentCollectionMarshal GetIncidentsFromTime(this Arg<CoreMarshal> arg, System.DateTime from, out Errc ec)
        { return arg.marshalObject.GetIncidentsFromTime(from, out ec); }
        /// <summary>
        /// Takes no arguments; GetSystemName below has the same shape.
        /// </summary>
        public static StringMarshal GetSystemType(this Arg<CoreMarshal> arg)
        { return arg.marshalObject.GetSystemType(); }
        public static StringMarshal GetSystemType(this Arg<CoreMarshal> arg, out Errc ec)
        { return arg.marshalObject.GetSystemType(out ec); }
        public static StringMarshal GetSystemName(this Arg<CoreMarshal> arg)
        { return arg.marshalObject.GetSystemName(); }
        public static StringMarshal GetSystemName(this Arg<CoreMarshal> arg, out Errc ec)
        { return arg.marshalObject.GetSystemName(out ec); }
        /// <summary>
        /// Slave and master types are each looked up from one type string.
        /// </summary>
        public static StringCollectionMarshal GetPossibleSlaveTypes(this Arg<CoreMarshal> arg, string type)
        { return arg.marshalObject.GetPossibleSlaveTypes(type); }
        public static StringCollectionMarshal GetPossibleSlaveTypes(this Arg<CoreMarshal> arg, string type, out Errc ec)
        { return arg.marshalObject.GetPossibleSlaveTypes(type, out ec); }
        public static StringCollectionMarshal GetPossibleMasterTypes(this Arg<CoreMarshal> arg, string type)
        { return arg.marshalObject.GetPossibleMasterTypes(type); }
        public static StringCollectionMarshal GetPossibleMasterTypes(this Arg<CoreMarshal> arg, string type, out Errc ec)
        { return arg.marshalObject.GetPossibleMasterTypes(type, out ec); }
        /// <summary>
        /// parentTypes is forwarded as an Arg&lt;StringCollectionMarshal&gt;, which a bare
        /// CreateStringCollection result is not.
        /// </summary>
        public static ObjPathCollectionMarshal GetPaths(this Arg<CoreMarshal> arg, string type, System.Guid id, Arg<StringCollectionMarshal> parentTypes)
        { return arg.marshalObject.GetPaths(type, id, parentTypes); }
        public static ObjPathCollectionMarshal GetPaths(this Arg<CoreMarshal> arg, string type, System.Guid id, Arg<StringCollectionMarshal> parentTypes, out Errc ec)
        { return arg.marshalObject.GetPaths(type, id, parentTypes, out ec); }
        /// <summary>
        /// Both IsKey and IsDemo take no arguments and return a bool.
        /// </summary>
        public static bool IsKey(this Arg<CoreMarshal> arg)
        { return arg.marshalObject.IsKey(); }
        public static bool IsKey(this Arg<CoreMarshal> arg, out Errc ec)
        { return arg.marshalObject.IsKey(out ec); }
        public static bool IsDemo(this Arg<CoreMarshal> arg)
        { return arg.marshalObject.IsDemo(); }
        public static bool IsDemo(this Arg<CoreMarshal> arg, out Errc ec)
        { return arg.marshalObject.IsDemo(out ec); }
        /// <summary>
        /// Same shape as SendMsg, but it reaches CoreMarshal.DispatchMsg instead.
        /// </summary>
        public static void DispatchMsg(this Arg<CoreMarshal> arg, Arg<MsgMarshal> msg)
        { arg.marshalObject.DispatchMsg(msg); }
        public static void DispatchMsg(this Arg<CoreMarshal> arg, Arg<MsgMarshal> msg, out Errc ec)
        { arg.marshalObject.DispatchMsg(msg, out ec); }
        /// <summary>
        /// additionalTable is a table-name string, and searchData is forwarded still wrapped.
        /// </summary>
        public static ParamsCollectionMarshal AdditionalTableSearch(this Arg<CoreMarshal> arg, string type, string additionalTable, Arg<ParamsMarshal> searchData)
        { return arg.marshalObject.AdditionalTableSearch(type, additionalTable, searchData); }
        public static ParamsCollectionMarshal AdditionalTableSearch(this Arg<CoreMarshal> arg, string type, string additionalTable, Arg<ParamsMarshal> searchData, out Errc ec)
        { return arg.marshalObject.AdditionalTableSearch(type, additionalTable, searchData, out ec); }
        /// <summary>
        /// Returns a long that is passed through as is.
        /// </summary>
        public static long GetCoreState(this Arg<CoreMarshal> arg)
        { return arg.marshalObject.GetCoreState(); }
        public static long GetCoreState(this Arg<CoreMarshal> arg, out Errc ec)
        { return arg.marshalObject.GetCoreState(out ec); }
        /// <summary>
        /// Adds an int subscribeAction after the type.
        /// </summary>
        public static void Subscribe(this Arg<CoreMarshal> arg, Arg<ObjectExtMarshal> obj, string subscribeType, int subscribeAction)
        { arg.marshalObject.Subscribe(obj, subscribeType, subscribeAction); }
        public static void Subscribe(this Arg<CoreMarshal> arg, Arg<ObjectExtMarshal> obj, string subscribeType, int subscribeAction, out Errc ec)
        { arg.marshalObject.Subscribe(obj, subscribeType, subscribeAction, out ec); }
        public static void Unsubscribe(this Arg<CoreMarshal> arg, Arg<ObjectExtMarshal> obj, string unsubscribeType, int unsubscribeAction)
        { arg.marshalObject.Unsubscribe(obj, unsubscribeType, unsubscribeAction); }
        public static void Unsubscribe(this Arg<CoreMarshal> arg, Arg<ObjectExtMarshal> obj, string unsubscribeType, int unsubscribeAction, out Errc ec)
        { arg.marshalObject.Unsubscribe(obj, unsubscribeType, unsubscribeAction, out ec); }
        /// <summary>
        /// Four GetObjectsCount shapes are chosen by argument type: a single type string, a type
        /// plus compId, an Arg&lt;StringCollectionMarshal&gt; of types, and that collection plus
        /// compId.
        /// </summary>
        public static int GetObjectsCount(this Arg<CoreMarshal> arg, string type)
        { return arg.marshalObject.GetObjectsCount(type); }
        public static int GetObjectsCount(this Arg<CoreMarshal> arg, string type, out Errc ec)
        { return arg.marshalObject.GetObjectsCount(type, out ec); }
        public static int GetObjectsCount(this Arg<CoreMarshal> arg, string type, System.Guid compId)
        { return arg.marshalObject.GetObjectsCount(type, compId); }
        public static int GetObjectsCount(this Arg<CoreMarshal> arg, string type, System.Guid compId, out Errc ec)
        { return arg.marshalObject.GetObjectsCount(type, compId, out ec); }
        /// <summary>
        /// Applies when the argument's static type is Arg&lt;StringCollectionMarshal&gt; rather
        /// than string.
        /// </summary>
        public static int GetObjectsCount(this Arg<CoreMarshal> arg, Arg<StringCollectionMarshal> types)
        { return arg.marshalObject.GetObjectsCount(types); }
        public static int GetObjectsCount(this Arg<CoreMarshal> arg, Arg<StringCollectionMarshal> types, out Errc ec)
        { return arg.marshalObject.GetObjectsCount(types, out ec); }
        /// <summary>
        /// The collection form with a compId Guid added.
        /// </summary>
        public static int GetObjectsCount(this Arg<CoreMarshal> arg, Arg<StringCollectionMarshal> types, System.Guid compId)
        { return arg.marshalObject.GetObjectsCount(types, compId); }
        public static int GetObjectsCount(this Arg<CoreMarshal> arg, Arg<StringCollectionMarshal> types, System.Guid compId, out Errc ec)
        { return arg.marshalObject.GetObjectsCount(types, compId, out ec); }
        /// <summary>
        /// Returns a LinksMarshal for two type strings, whereas the similarly named
        /// GetLinkingByObjectTypes and GetLinkedByObjectTypes return object collections.
        /// </summary>
        public static LinksMarshal GetLinksByObjectTypes(this Arg<CoreMarshal> arg, string linkingType, string linkedType)
        { return arg.marshalObject.GetLinksByObjectTypes(linkingType, linkedType); }
        public static LinksMarshal GetLinksByObjectTypes(this Arg<CoreMarshal> arg, string linkingType, string linkedType, out Errc ec)
        { return arg.marshalObject.GetLinksByObjectTypes(linkingType, linkedType, out ec); }
        /// <summary>
        /// The five-argument form adds userType and userId after objStates.
        /// </summary>
        public static void SetPrivateObjectStates(this Arg<CoreMarshal> arg, string objType, System.Guid id, Arg<StatesMarshal> objStates, string userType, System.Guid userId)
        { arg.marshalObject.SetPrivateObjectStates(objType, id, objStates, userType, userId); }
        public static void SetPrivateObjectStates(this Arg<CoreMarshal> arg, string objType, System.Guid id, Arg<StatesMarshal> objStates, string userType, System.Guid userId, out Errc ec)
        { arg.marshalObject.SetPrivateObjectStates(objType, id, objStates, userType, userId, out ec); }
        /// <summary>
        /// Maps a type to its group string. GetTypesByGroup below maps a group back to its types.
        /// </summary>
        public static StringMarshal GetGroupByType(this Arg<CoreMarshal> arg, string type)
        { return arg.marshalObject.GetGroupByType(type); }
        public static StringMarshal GetGroupByType(this Arg<CoreMarshal> arg, string type, out Errc ec)
        { return arg.marshalObject.GetGroupByType(type, out ec); }
        public static StringCollectionMarshal GetTypesByGroup(this Arg<CoreMarshal> arg, string group)
        { return arg.marshalObject.GetTypesByGroup(group); }
        public static StringCollectionMarshal GetTypesByGroup(this Arg<CoreMarshal> arg, string group, out Errc ec)
        { return arg.marshalObject.GetTypesByGroup(group, out ec); }
        /// <summary>
        /// group here is a string, unlike the int group in the message-description methods.
        /// </summary>
        public static StringMarshal GetTypeGroupName(this Arg<CoreMarshal> arg, string group)
        { return arg.marshalObject.GetTypeGroupName(group); }
        public static StringMarshal GetTypeGroupName(this Arg<CoreMarshal> arg, string group, out Errc ec)
        { return arg.marshalObject.GetTypeGroupName(group, out ec); }
        public static int GetTypeGroupSortPriority(this Arg<CoreMarshal> arg, string group)
        { return arg.marshalObject.GetTypeGroupSortPriority(group); }
        public static int GetTypeGroupSortPriority(this Arg<CoreMarshal> arg, string group, out Errc ec)
        { return arg.marshalObject.GetTypeGroupSortPriority(group, out ec); }
        /// <summary>
        /// Takes no arguments.
        /// </summary>
        public static StringCollectionMarshal GetTypeGroups(this Arg<CoreMarshal> arg)
        { return arg.marshalObject.GetTypeGroups(); }
        public static StringCollectionMarshal GetTypeGroups(this Arg<CoreMarshal> arg, out Errc ec)
        { return arg.marshalObject.GetTypeGroups(out ec); }
        /// <summary>
        /// The parent pair comes first, then the child type.
        /// </summary>
        public static LinksMarshal GetChildLinks(this Arg<CoreMarshal> arg, string parentType, System.Guid parentId, string childType)
        { return arg.marshalObject.GetChildLinks(parentType, parentId, childType); }
        public static LinksMarshal GetChildLinks(this Arg<CoreMarshal> arg, string parentType, System.Guid parentId, string childType, out Errc ec)
        { return arg.marshalObject.GetChildLinks(parentType, parentId, childType, out ec); }
        /// <summary>
        /// Takes only the child pair.
        /// </summary>
        public static LinksMarshal GetParentLinks(this Arg<CoreMarshal> arg, string childType, System.Guid childId)
        { return arg.marshalObject.GetParentLinks(childType, childId); }
        public static LinksMarshal GetParentLinks(this Arg<CoreMarshal> arg, string childType, System.Guid childId, out Errc ec)
        { return arg.marshalObject.GetParentLinks(childType, childId, out ec); }
        /// <summary>
        /// Takes two type strings and no ids.
        /// </summary>
        public static LinksMarshal GetParentChildLinks(this Arg<CoreMarshal> arg, string parentType, string childType)
        { return arg.marshalObject.GetParentChildLinks(parentType, childType); }
        public static LinksMarshal GetParentChildLinks(this Arg<CoreMarshal> arg, string parentType, string childType, out Errc ec)
        { return arg.marshalObject.GetParentChildLinks(parentType, childType, out ec); }
        /// <summary>
        /// Looks up one computer by Guid compId.
        /// </summary>
        public static ComputerMarshal GetComputer(this Arg<CoreMarshal> arg, System.Guid compId)
        { return arg.marshalObject.GetComputer(compId); }
        public static ComputerMarshal GetComputer(this Arg<CoreMarshal> arg, System.Guid compId, out Errc ec)
        { return arg.marshalObject.GetComputer(compId, out ec); }
        public static ComputerCollectionMarshal GetComputers(this Arg<CoreMarshal> arg)
        { return arg.marshalObject.GetComputers(); }
        public static ComputerCollectionMarshal GetComputers(this Arg<CoreMarshal> arg, out Errc ec)
        { return arg.marshalObject.GetComputers(out ec); }
        /// <summary>
        /// The referrer type comes first, then the reference type.
        /// </summary>
        public static LinksMarshal GetReferenceLinks(this Arg<CoreMarshal> arg, string referrerType, string referenceType)
        { return arg.marshalObject.GetReferenceLinks(referrerType, referenceType); }
        public static LinksMarshal GetReferenceLinks(this Arg<CoreMarshal> arg, string referrerType, string referenceType, out Errc ec)
        { return arg.marshalObject.GetReferenceLinks(referrerType, referenceType, out ec); }
        /// <summary>
        /// Takes only the type. The two default-params methods below add a tableName.
        /// </summary>
        public static ParamsMarshal GetObjectDefaultParams(this Arg<CoreMarshal> arg, string type)
        { return arg.marshalObject.GetObjectDefaultParams(type); }
        public static ParamsMarshal GetObjectDefaultParams(this Arg<CoreMarshal> arg, string type, out Errc ec)
        { return arg.marshalObject.GetObjectDefaultParams(type, out ec); }
        /// <summary>
        /// tableName names an additional table for the given type.
        /// </summary>
        public static ParamsMarshal GetAdditionalTableDefaultParams(this Arg<CoreMarshal> arg, string type, string tableName)
        { return arg.marshalObject.GetAdditionalTableDefaultParams(type, tableName); }
        public static ParamsMarshal GetAdditionalTableDefaultParams(this Arg<CoreMarshal> arg, string type, string tableName, out Errc ec)
        { return arg.marshalObject.GetAdditionalTableDefaultParams(type, tableName, out ec); }
        /// <summary>
        /// Same shape as the method above, but for a continuous table, the kind AddContinuousValue
        /// writes to.
        /// </summary>
        public static ParamsMarshal GetContinuousTableDefaultParams(this Arg<CoreMarshal> arg, string type, string tableName)
        { return arg.marshalObject.GetContinuousTableDefaultParams(type, tableName); }
        public static ParamsMarshal GetContinuousTableDefaultParams(this Arg<CoreMarshal> arg, string type, string tableName, out Errc ec)
        { return arg.marshalObject.GetContinuousTableDefaultParams(type, tableName, out ec); }
        /// <summary>
        /// Takes no arguments and returns a bare collection.
        /// </summary>
        public static AdditionalTableCollectionMarshal CreateAdditionalTableCollection(this Arg<CoreMarshal> arg)
        { return arg.marshalObject.CreateAdditionalTableCollection(); }
        public static AdditionalTableCollectionMarshal CreateAdditionalTableCollection(this Arg<CoreMarshal> arg, out Errc ec)
        { return arg.marshalObject.CreateAdditionalTableCollection(out ec); }
        /// <summary>
        /// Keyed by a group string.
        /// </summary>
        public static StringMarshal GetTypeGroupDescription(this Arg<CoreMarshal> arg, string group)
        { return arg.marshalObject.GetTypeGroupDescription(group); }
        public static StringMarshal GetTypeGroupDescription(this Arg<CoreMarshal> arg, string group, out Errc ec)
        { return arg.marshalObject.GetTypeGroupDescription(group, out ec); }
        /// <summary>
        /// Takes no arguments and returns a ConfigMarshal.
        /// </summary>
        public static ConfigMarshal GetConfig(this Arg<CoreMarshal> arg)
        { return arg.marshalObject.GetConfig(); }
        public static ConfigMarshal GetConfig(this Arg<CoreMarshal> arg, out Errc ec)
        { return arg.marshalObject.GetConfig(out ec); }

    }
}

/*
 * Static bridge methods that let code holding only a raw pointer call into a managed ICore
 * implementation: link chains, incidents, message groups and descriptions, private object states,
 * type groups, links, computers, default parameters and configuration. Each method takes the
 * pointer i and turns it back into its GCHandle. It casts the handle's target to ICore, converts
 * GuidMarshal arguments to Guid and the one long argument to UnixTimestamp, then forwards the
 * call. It hands back the ICore result, and the error code ICore writes, with no change. The only
 * shared state is that handle, which must come from GCHandle.ToIntPtr on a handle whose target
 * implements ICore and must stay allocated while calls arrive. MakeTablePtr pins interopTable and
 * returns its fixed address.
 */
using System;
using System.Runtime.InteropServices;

namespace Drasazo.Interop
{
    public static partial class CoreMethodsTable
    {
        // Standard function table <see cref="ICore.CreateLinkChain(System.String,System.String)"/>
        public static LinkChainMarshal CreateLinkChain(IntPtr i, string chainType, out Errc ec)
        {
            // Every wrapper starts with this same resolution step. A zero pointer makes FromIntPtr
            // throw InvalidOperationException. The as cast yields null when the handle's target is
            // not an ICore, so the forwarded call then throws NullReferenceException instead of
            // producing an Errc.
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            // chainType passes through unconverted. The wrapper never sets ec itself; the out
            // argument is filled by the ICore method, so whatever error the implementation reports
            // is exactly what the caller receives.
            var res = (foo).CreateLinkChain(chainType, out ec);
            return res;
        }

        // Standard function table <see cref="ICore.DeleteLinkChain(System.Guid)"/>
        public static void DeleteLinkChain(IntPtr i, GuidMarshal chainId, out Errc ec)
        {
            // This is one of the void entries, so the caller learns the outcome of the delete only
            // through the Errc that ICore writes to ec.
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            (foo).DeleteLinkChain((Guid)chainId, out ec);
        }

        // Standard function table <see cref="ICore.GetLinkChainById(System.Guid)"/>
        public static LinkChainMarshal GetLinkChainById(IntPtr i, GuidMarshal chainId, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            // The GuidMarshal argument is turned into a Guid by an explicit cast before ICore sees
            // it. ICore works with Guid, while the parameter list of this wrapper uses the marshal
            // form.
            var res = (foo).GetLinkChainById((Guid)chainId, out ec);
            return res;
        }

        // Standard function table <see cref="ICore.GetLinkChainsByType(System.String)"/>
        public static LinkChainCollectionMarshal GetLinkChainsByType(IntPtr i, string chainType, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            // Returns a collection type rather than a single LinkChainMarshal, unlike
            // GetLinkChainById above, even though both take one key argument.
            var res = (foo).GetLinkChainsByType(chainType, out ec);
            return res;
        }

        // Standard function table <see cref="ICore.GetLinkChainsByObj(System.String,System.Guid)"/>
        public static LinkChainCollectionMarshal GetLinkChainsByObj(IntPtr i, string objType, GuidMarshal objId, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            // Only objId needs the GuidMarshal to Guid cast. objType is forwarded as the same
            // string the caller supplied.
            var res = (foo).GetLinkChainsByObj(objType, (Guid)objId, out ec);
            return res;
        }

        // Standard function table <see cref="ICore.GetLinkChainsByTypeAndObj(System.String,System.String,System.Guid)"/>
        public static LinkChainCollectionMarshal GetLinkChainsByTypeAndObj(IntPtr i, string chainType, string objType, GuidMarshal objId, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            // Arguments keep the same order as the ICore signature: chain type, object type, then
            // the converted object id. Swapping the two strings would still compile, so the order
            // must be checked by hand when editing.
            var res = (foo).GetLinkChainsByTypeAndObj(chainType, objType, (Guid)objId, out ec);
            return res;
        }

        // Standard function table <see cref="ICore.CreateStringCollection"/>
        public static StringCollectionMarshal CreateStringCollection(IntPtr i, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            // Takes nothing besides the handle, so the returned collection depends only on the
            // ICore instance the pointer resolves to.
            var res = (foo).CreateStringCollection(out ec);
            return res;
        }

        // Standard function table <see cref="ICore.GetPossibleLinkChains(System.String)"/>
        public static StringTableMarshal GetPossibleLinkChains(IntPtr i, string type, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            // Returns a StringTableMarshal, not the StringCollectionMarshal used by the
            // neighbouring string lookups, so callers must expect a different shape here.
            var res = (foo).GetPossibleLinkChains(type, out ec);
            return res;
        }

        // Standard function table <see cref="ICore.GetTypesByPlatformType(System.UInt32)"/>
        public static StringCollectionMarshal GetTypesByPlatformType(IntPtr i, uint platformType, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            // platformType is a uint that goes through with its width unchanged; there is no range
            // check here before ICore receives it.
            var res = (foo).GetTypesByPlatformType(platformType, out ec);
            return res;
        }

        // Standard function table <see cref="ICore.GetReferencedObjects(System.String,System.Guid,System.String)"/>
        public static ObjectCollectionMarshal GetReferencedObjects(IntPtr i, string referrerType, GuidMarshal referrerId, string referenceType, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            // The referrer type and id come first and referenceType last. GetReferrerObjects below
            // takes the reference pair first. Both wrappers share the same parameter types, so
            // mixing up their argument order would compile without error.
            var res = (foo).GetReferencedObjects(referrerType, (Guid)referrerId, referenceType, out ec);
            return res;
        }

        // Standard function table <see cref="ICore.GetReferrerObjects(System.String,System.Guid,System.String)"/>
        public static ObjectCollectionMarshal GetReferrerObjects(IntPtr i, string referenceType, GuidMarshal referenceId, string referrerType, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            // Mirror of GetReferencedObjects: referenceType and the converted referenceId identify
            // the starting side, and referrerType comes last.
            var res = (foo).GetReferrerObjects(referenceType, (Guid)referenceId, referrerType, out ec);
            return res;
        }

        // Standard function table <see cref="ICore.LicenseExchange(System.Guid,System.String)"/>
        public static StringMarshal LicenseExchange(IntPtr i, GuidMarshal sessionId, string data, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            // sessionId is the only converted argument. data and the returned StringMarshal pass
            // through, so any format or encoding of data is left entirely to ICore.
            var res = (foo).LicenseExchange((Guid)sessionId, data, out ec);
            return res;
        }

        // Standard function table <see cref="ICore.GetIncidentTypes"/>
        public static IncidentTypeCollectionMarshal GetIncidentTypes(IntPtr i, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            // A parameterless query like GetIncidents; it relies only on the resolved ICore.
            var res = (foo).GetIncidentTypes(out ec);
            return res;
        }

        // Standard function table <see cref="ICore.GetNameByIncidentType(System.String)"/>
        public static StringMarshal GetNameByIncidentType(IntPtr i, string type, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            // GetNameByIncidentType and GetDescriptionByIncidentType below have the same shape, a
            // string in and a StringMarshal out. They differ only in which ICore member they
            // forward to.
            var res = (foo).GetNameByIncidentType(type, out ec);
            return res;
        }

        // Standard function table <see cref="ICore.GetDescriptionByIncidentType(System.String)"/>
        public static StringMarshal GetDescriptionByIncidentType(IntPtr i, string type, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            var res = (foo).GetDescriptionByIncidentType(type, out ec);
            return res;
        }

        // Standard function table <see cref="ICore.CreateIncident(System.String,System.String)"/>
        public static IncidentMarshal CreateIncident(IntPtr i, string type, string data, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            // Both type and data are plain strings here. The created incident comes back in
            // whatever form ICore produced, with no check or wrapping in this method.
            var res = (foo).CreateIncident(type, data, out ec);
            return res;
        }

        // Standard function table <see cref="ICore.DeleteIncident(System.Guid)"/>
        public static void DeleteIncident(IntPtr i, GuidMarshal id, out Errc ec)
        {
            // No value is returned, so ec is the only way a caller sees whether the delete
            // succeeded.
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            (foo).DeleteIncident((Guid)id, out ec);
        }

        // Standard function table <see cref="ICore.GetIncident(System.Guid)"/>
        public static IncidentMarshal GetIncident(IntPtr i, GuidMarshal id, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            // Looks up a single incident by the converted id. The collection-returning variants
            // follow below.
            var res = (foo).GetIncident((Guid)id, out ec);
            return res;
        }

        // Standard function table <see cref="ICore.GetIncidentsByType(System.String)"/>
        public static IncidentCollectionMarshal GetIncidentsByType(IntPtr i, string type, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            // Filters by a type string, while GetIncidentsByObject and GetIncidentsByMessage
            // further down filter by converted ids.
            var res = (foo).GetIncidentsByType(type, out ec);
            return res;
        }

        // Standard function table <see cref="ICore.GetIncidents"/>
        public static IncidentCollectionMarshal GetIncidents(IntPtr i, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            var res = (foo).GetIncidents(out ec);
            return res;
        }

        // Standard function table <see cref="ICore.GetObjectsByType(System.String,System.String)"/>
        public static ObjectCollectionMarshal GetObjectsByType(IntPtr i, string type, string parentType, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            // parentType is forwarded alongside type with no conversion. Only the ICore
            // implementation decides how it affects the result.
            var res = (foo).GetObjectsByType(type, parentType, out ec);
            return res;
        }

        // Standard function table <see cref="ICore.DeleteObject(System.String,System.Guid,System.String,System.Guid)"/>
        public static void DeleteObject(IntPtr i, string type, GuidMarshal id, string parentType, GuidMarshal parentId, out Errc ec)
        {
            // Two GuidMarshal arguments, id and parentId, are cast separately. The order type, id,
            // parentType, parentId matches the ICore call one for one.
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            (foo).DeleteObject(type, (Guid)id, parentType, (Guid)parentId, out ec);
        }

        // Standard function table <see cref="ICore.GetIncidentsByObject(System.String,System.Guid)"/>
        public static IncidentCollectionMarshal GetIncidentsByObject(IntPtr i, string objType, GuidMarshal objId, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            // objType stays a string and objId is cast to Guid, the same pairing used by
            // GetLinkChainsByObj.
            var res = (foo).GetIncidentsByObject(objType, (Guid)objId, out ec);
            return res;
        }

        // Standard function table <see cref="ICore.GetIncidentsByMessage(System.Guid)"/>
        public static IncidentCollectionMarshal GetIncidentsByMessage(IntPtr i, GuidMarshal msgId, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            // Only the message id is needed; it is cast from GuidMarshal to Guid like every other
            // identifier in this class.
            var res = (foo).GetIncidentsByMessage((Guid)msgId, out ec);
            return res;
        }

        // Standard function table <see cref="ICore.GetPrivateObjectStates(System.String,System.Guid)"/>
        public static StatesMarshal GetPrivateObjectStates(IntPtr i, string objType, GuidMarshal id, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            // The result is a StatesMarshal that SetPrivateObjectStates below accepts back as its
            // objStates argument in the same marshal form.
            var res = (foo).GetPrivateObjectStates(objType, (Guid)id, out ec);
            return res;
        }

        // Standard function table <see cref="ICore.SetPrivateObjectStates(System.String,System.Guid,Drasazo.Interop.Standard.Types.StatesMarshal)"/>
        public static void SetPrivateObjectStates(IntPtr i, string objType, GuidMarshal id, StatesMarshal objStates, out Errc ec)
        {
            // This class has two overloads of SetPrivateObjectStates. This one passes no user. The
            // later one also forwards userType and a converted userId. A delegate bound to either
            // must match its exact parameter list.
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            (foo).SetPrivateObjectStates(objType, (Guid)id, objStates, out ec);
        }

        // Standard function table <see cref="ICore.GetPrivateStatesGroups(System.String)"/>
        public static StatesGroupsMarshal GetPrivateStatesGroups(IntPtr i, string objType, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            var res = (foo).GetPrivateStatesGroups(objType, out ec);
            return res;
        }

        // Standard function table <see cref="ICore.GetPrivateStatePriority(System.String,System.UInt32,System.UInt16)"/>
        public static int GetPrivateStatePriority(IntPtr i, string type, uint stateGroup, ushort state, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            // stateGroup (uint) and state (ushort) keep their widths and are not range-checked
            // here. The int priority comes back as ICore returned it.
            var res = (foo).GetPrivateStatePriority(type, stateGroup, state, out ec);
            return res;
        }

        // Standard function table <see cref="ICore.GetMessageGroups"/>
        public static MessageGroupCollectionMarshal GetMessageGroups(IntPtr i, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            // Returns every message group. GetMessageGroupByNumber and GetMessageGroupByName
            // select a single group by an int or by a string.
            var res = (foo).GetMessageGroups(out ec);
            return res;
        }

        // Standard function table <see cref="ICore.GetMessageGroupByNumber(System.Int32)"/>
        public static MessageGroupMarshal GetMessageGroupByNumber(IntPtr i, int number, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            // number is an int passed straight through, so negative or unknown values reach ICore
            // unfiltered.
            var res = (foo).GetMessageGroupByNumber(number, out ec);
            return res;
        }

        // Standard function table <see cref="ICore.GetMessageGroupByName(System.String)"/>
        public static MessageGroupMarshal GetMessageGroupByName(IntPtr i, string name, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            var res = (foo).GetMessageGroupByName(name, out ec);
            return res;
        }

        // Standard function table <see cref="ICore.GetMessageDescriptions"/>
        public static MsgDescriptionCollectionMarshal GetMessageDescriptions(IntPtr i, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            // Four description queries follow this one: by type string, by group int, by both, and
            // a single entry by type and action.
            var res = (foo).GetMessageDescriptions(out ec);
            return res;
        }

        // Standard function table <see cref="ICore.GetMessageDescriptionsByType(System.String)"/>
        public static MsgDescriptionCollectionMarshal GetMessageDescriptionsByType(IntPtr i, string type, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            var res = (foo).GetMessageDescriptionsByType(type, out ec);
            return res;
        }

        // Standard function table <see cref="ICore.GetMessageDescriptionsByGroup(System.Int32)"/>
        public static MsgDescriptionCollectionMarshal GetMessageDescriptionsByGroup(IntPtr i, int group, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            // The group is an int here, while the type-based lookups take a string.
            // GetMessageDescriptionsByTypeGroup combines the two, type first.
            var res = (foo).GetMessageDescriptionsByGroup(group, out ec);
            return res;
        }

        // Standard function table <see cref="ICore.GetMessageDescriptionsByTypeGroup(System.String,System.Int32)"/>
        public static MsgDescriptionCollectionMarshal GetMessageDescriptionsByTypeGroup(IntPtr i, string type, int group, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            var res = (foo).GetMessageDescriptionsByTypeGroup(type, group, out ec);
            return res;
        }

        // Standard function table <see cref="ICore.GetMessageDescriptionEntry(System.String,System.Int32)"/>
        public static MsgDescriptionMarshal GetMessageDescriptionEntry(IntPtr i, string type, int action, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            // The second argument is named action here but has the same int type as the group in
            // the neighbouring wrappers. Positional mix-ups would compile silently.
            var res = (foo).GetMessageDescriptionEntry(type, action, out ec);
            return res;
        }

        // Standard function table <see cref="ICore.SetEventComment(System.Guid,System.String)"/>
        public static void SetEventComment(IntPtr i, GuidMarshal msgId, string comment, out Errc ec)
        {
            // SetEventComment and GetEventComment both key on the cast msgId. This setter returns
            // nothing, so only ec reports the outcome.
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            (foo).SetEventComment((Guid)msgId, comment, out ec);
        }

        // Standard function table <see cref="ICore.GetEventComment(System.Guid)"/>
        public static StringMarshal GetEventComment(IntPtr i, GuidMarshal msgId, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            var res = (foo).GetEventComment((Guid)msgId, out ec);
            return res;
        }

        // Standard function table <see cref="ICore.GetSortPriorityByType(System.String)"/>
        public static int GetSortPriorityByType(IntPtr i, string type, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            // The priority is a plain int from ICore. This wrapper imposes no default when the
            // type is unknown.
            var res = (foo).GetSortPriorityByType(type, out ec);
            return res;
        }

        // Standard function table <see cref="ICore.GetIncidentType(System.String)"/>
        public static IncidentTypeMarshal GetIncidentType(IntPtr i, string type, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            // GetIncidentType has two overloads: this one looks up by a string type and the next
            // by an int number. Both return IncidentTypeMarshal, so the compiler picks the
            // overload from the argument type.
            var res = (foo).GetIncidentType(type, out ec);
            return res;
        }

        // Standard function table <see cref="ICore.GetIncidentType(System.Int32)"/>
        public static IncidentTypeMarshal GetIncidentType(IntPtr i, int number, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            // The int overload; a number is forwarded with no conversion.
            var res = (foo).GetIncidentType(number, out ec);
            return res;
        }

        // Standard function table <see cref="ICore.GetIncidentsFromTime(System.DateTime)"/>
        public static IncidentCollectionMarshal GetIncidentsFromTime(IntPtr i, long from, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            // from arrives as a raw long and goes through the explicit cast to UnixTimestamp
            // before the ICore call. Whatever unit and epoch that conversion assumes applies to
            // the caller's value.
            var res = (foo).GetIncidentsFromTime((UnixTimestamp)from, out ec);
            return res;
        }

        // Standard function table <see cref="ICore.GetSystemType"/>
        public static StringMarshal GetSystemType(IntPtr i, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            // GetSystemType and GetSystemName take nothing but the handle and return a
            // StringMarshal each.
            var res = (foo).GetSystemType(out ec);
            return res;
        }

        // Standard function table <see cref="ICore.GetSystemName"/>
        public static StringMarshal GetSystemName(IntPtr i, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            var res = (foo).GetSystemName(out ec);
            return res;
        }

        // Standard function table <see cref="ICore.GetPossibleSlaveTypes(System.String)"/>
        public static StringCollectionMarshal GetPossibleSlaveTypes(IntPtr i, string type, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            // GetPossibleSlaveTypes and GetPossibleMasterTypes share one shape, a type string in
            // and a StringCollectionMarshal out. Only the ICore member called differs.
            var res = (foo).GetPossibleSlaveTypes(type, out ec);
            return res;
        }

        // Standard function table <see cref="ICore.GetPossibleMasterTypes(System.String)"/>
        public static StringCollectionMarshal GetPossibleMasterTypes(IntPtr i, string type, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            var res = (foo).GetPossibleMasterTypes(type, out ec);
            return res;
        }

        // Standard function table <see cref="ICore.GetPaths(System.String,System.Guid,Drasazo.Interop.Standard.Types.StringCollectionMarshal)"/>
        public static ObjPathCollectionMarshal GetPaths(IntPtr i, string type, GuidMarshal id, StringCollectionMarshal parentTypes, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            // parentTypes arrives already in its marshal form and is forwarded as is. Only id
            // needs the Guid cast.
            var res = (foo).GetPaths(type, (Guid)id, parentTypes, out ec);
            return res;
        }

        // Standard function table <see cref="ICore.IsKey"/>
        public static bool IsKey(IntPtr i, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            // The bool result and ec are separate outputs. A false value alone does not tell the
            // caller whether the call failed, so ec must also be checked.
            var res = (foo).IsKey(out ec);
            return res;
        }

        // Standard function table <see cref="ICore.IsDemo"/>
        public static bool IsDemo(IntPtr i, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            var res = (foo).IsDemo(out ec);
            return res;
        }

        // Standard function table <see cref="ICore.DispatchMsg(Drasazo.Interop.Standard.Types.MsgMarshal)"/>
        public static void DispatchMsg(IntPtr i, MsgMarshal msg, out Errc ec)
        {
            // msg is forwarded as received. There is no validation or copy in this method, and ec
            // is the only feedback.
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            (foo).DispatchMsg(msg, out ec);
        }

        // Standard function table <see cref="ICore.AdditionalTableSearch(System.String,System.String,Drasazo.Interop.Standard.Types.ParamsMarshal)"/>
        public static ParamsCollectionMarshal AdditionalTableSearch(IntPtr i, string type, string additionalTable, ParamsMarshal searchData, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            // searchData goes in as a single ParamsMarshal, and the matches come back as a
            // ParamsCollectionMarshal, both untouched by this wrapper.
            var res = (foo).AdditionalTableSearch(type, additionalTable, searchData, out ec);
            return res;
        }

        // Standard function table <see cref="ICore.GetCoreState"/>
        public static long GetCoreState(IntPtr i, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            // The long state value is returned exactly as ICore produced it; its meaning is
            // defined only there.
            var res = (foo).GetCoreState(out ec);
            return res;
        }

        // Standard function table <see cref="ICore.Subscribe(System.String,System.Int32)"/>
        public static void Subscribe(IntPtr i, ObjectExtMarshal obj, string subscribeType, int subscribeAction, out Errc ec)
        {
            // obj is an ObjectExtMarshal forwarded unconverted together with the subscription type
            // and action. Unsubscribe below takes the same three arguments in the same order.
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            (foo).Subscribe(obj, subscribeType, subscribeAction, out ec);
        }

        // Standard function table <see cref="ICore.Unsubscribe(System.String,System.Int32)"/>
        public static void Unsubscribe(IntPtr i, ObjectExtMarshal obj, string unsubscribeType, int unsubscribeAction, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            (foo).Unsubscribe(obj, unsubscribeType, unsubscribeAction, out ec);
        }

        // Standard function table <see cref="ICore.GetObjectsCount(System.String)"/>
        public static int GetObjectsCount(IntPtr i, string type, out Errc ec)
        {
            // Four GetObjectsCount overloads cover a single type string or a
            // StringCollectionMarshal of types, each with or without compId. Only the compId
            // variants perform a Guid cast.
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            var res = (foo).GetObjectsCount(type, out ec);
            return res;
        }

        // Standard function table <see cref="ICore.GetObjectsCount(System.String,System.Guid)"/>
        public static int GetObjectsCount(IntPtr i, string type, GuidMarshal compId, out Errc ec)
        {
            // Single type plus the converted compId.
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            var res = (foo).GetObjectsCount(type, (Guid)compId, out ec);
            return res;
        }

        // Standard function table <see cref="ICore.GetObjectsCount(Drasazo.Interop.Standard.Types.StringCollectionMarshal)"/>
        public static int GetObjectsCount(IntPtr i, StringCollectionMarshal types, out Errc ec)
        {
            // A collection of types without compId; the collection is forwarded in its marshal
            // form.
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            var res = (foo).GetObjectsCount(types, out ec);
            return res;
        }

        // Standard function table <see cref="ICore.GetObjectsCount(Drasazo.Interop.Standard.Types.StringCollectionMarshal,System.Guid)"/>
        public static int GetObjectsCount(IntPtr i, StringCollectionMarshal types, GuidMarshal compId, out Errc ec)
        {
            // A collection of types plus the converted compId. Because overloads are chosen by
            // parameter list, each needs its own delegate signature.
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            var res = (foo).GetObjectsCount(types, (Guid)compId, out ec);
            return res;
        }

        // Standard function table <see cref="ICore.GetLinksByObjectTypes(System.String,System.String)"/>
        public static LinksMarshal GetLinksByObjectTypes(IntPtr i, string linkingType, string linkedType, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            // Both arguments are type names, linking first and linked second. No ids are involved,
            // so the result covers links between the two types as ICore defines them.
            var res = (foo).GetLinksByObjectTypes(linkingType, linkedType, out ec);
            return res;
        }

        // Standard function table <see cref="ICore.SetPrivateObjectStates(System.String,System.Guid,Drasazo.Interop.Standard.Types.StatesMarshal,System.String,System.Guid)"/>
        public static void SetPrivateObjectStates(IntPtr i, string objType, GuidMarshal id, StatesMarshal objStates, string userType, GuidMarshal userId, out Errc ec)
        {
            // The user-aware overload: id and userId each get their own GuidMarshal to Guid cast,
            // and objStates is passed in marshal form.
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            (foo).SetPrivateObjectStates(objType, (Guid)id, objStates, userType, (Guid)userId, out ec);
        }

        // Standard function table <see cref="ICore.GetGroupByType(System.String)"/>
        public static StringMarshal GetGroupByType(IntPtr i, string type, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            // GetGroupByType takes a type and returns one StringMarshal. GetTypesByGroup below
            // takes a group and returns a StringCollectionMarshal.
            var res = (foo).GetGroupByType(type, out ec);
            return res;
        }

        // Standard function table <see cref="ICore.GetTypesByGroup(System.String)"/>
        public static StringCollectionMarshal GetTypesByGroup(IntPtr i, string group, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            var res = (foo).GetTypesByGroup(group, out ec);
            return res;
        }

        // Standard function table <see cref="ICore.GetTypeGroupName(System.String)"/>
        public static StringMarshal GetTypeGroupName(IntPtr i, string group, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            // GetTypeGroupName, GetTypeGroupSortPriority and GetTypeGroupDescription all take the
            // same group string and differ only in the result returned.
            var res = (foo).GetTypeGroupName(group, out ec);
            return res;
        }

        // Standard function table <see cref="ICore.GetTypeGroupSortPriority(System.String)"/>
        public static int GetTypeGroupSortPriority(IntPtr i, string group, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            var res = (foo).GetTypeGroupSortPriority(group, out ec);
            return res;
        }

        // Standard function table <see cref="ICore.GetTypeGroups"/>
        public static StringCollectionMarshal GetTypeGroups(IntPtr i, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            // Takes only the handle and returns the collection of group strings that the
            // group-keyed wrappers above accept.
            var res = (foo).GetTypeGroups(out ec);
            return res;
        }

        // Standard function table <see cref="ICore.GetChildLinks(System.String,System.Guid,System.String)"/>
        public static LinksMarshal GetChildLinks(IntPtr i, string parentType, GuidMarshal parentId, string childType, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            // GetChildLinks needs the converted parent id plus a child type. GetParentLinks takes
            // only the child pair, and GetParentChildLinks takes two type names and no id.
            var res = (foo).GetChildLinks(parentType, (Guid)parentId, childType, out ec);
            return res;
        }

        // Standard function table <see cref="ICore.GetParentLinks(System.String,System.Guid)"/>
        public static LinksMarshal GetParentLinks(IntPtr i, string childType, GuidMarshal childId, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            // Only childType and the cast childId are forwarded; no parent type narrows the query
            // here.
            var res = (foo).GetParentLinks(childType, (Guid)childId, out ec);
            return res;
        }

        // Standard function table <see cref="ICore.GetParentChildLinks(System.String,System.String)"/>
        public static LinksMarshal GetParentChildLinks(IntPtr i, string parentType, string childType, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            var res = (foo).GetParentChildLinks(parentType, childType, out ec);
            return res;
        }

        // Standard function table <see cref="ICore.GetComputer(System.Guid)"/>
        public static ComputerMarshal GetComputer(IntPtr i, GuidMarshal compId, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            // One computer by converted compId, the same kind of id that the compId overloads of
            // GetObjectsCount receive.
            var res = (foo).GetComputer((Guid)compId, out ec);
            return res;
        }

        // Standard function table <see cref="ICore.GetComputers"/>
        public static ComputerCollectionMarshal GetComputers(IntPtr i, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            var res = (foo).GetComputers(out ec);
            return res;
        }

        // Standard function table <see cref="ICore.GetReferenceLinks(System.String,System.String)"/>
        public static LinksMarshal GetReferenceLinks(IntPtr i, string referrerType, string referenceType, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            // Like GetLinksByObjectTypes this takes two type names and no ids, with the referrer
            // type first.
            var res = (foo).GetReferenceLinks(referrerType, referenceType, out ec);
            return res;
        }

        // Standard function table <see cref="ICore.GetObjectDefaultParams(System.String)"/>
        public static ParamsMarshal GetObjectDefaultParams(IntPtr i, string type, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            // GetObjectDefaultParams keys on the object type alone. The additional-table and
            // continuous-table variants below also need a table name.
            var res = (foo).GetObjectDefaultParams(type, out ec);
            return res;
        }

        // Standard function table <see cref="ICore.GetAdditionalTableDefaultParams(System.String,System.String)"/>
        public static ParamsMarshal GetAdditionalTableDefaultParams(IntPtr i, string type, string tableName, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            // type comes before tableName; both are strings, so their order must match the ICore
            // signature exactly.
            var res = (foo).GetAdditionalTableDefaultParams(type, tableName, out ec);
            return res;
        }

        // Standard function table <see cref="ICore.GetContinuousTableDefaultParams(System.String,System.String)"/>
        public static ParamsMarshal GetContinuousTableDefaultParams(IntPtr i, string type, string tableName, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            var res = (foo).GetContinuousTableDefaultParams(type, tableName, out ec);
            return res;
        }

        // Standard function table <see cref="ICore.CreateAdditionalTableCollection"/>
        public static AdditionalTableCollectionMarshal CreateAdditionalTableCollection(IntPtr i, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            // Takes only the handle and returns a fresh collection object from ICore, like
            // CreateStringCollection.
            var res = (foo).CreateAdditionalTableCollection(out ec);
            return res;
        }

        // Standard function table <see cref="ICore.GetTypeGroupDescription(System.String)"/>
        public static StringMarshal GetTypeGroupDescription(IntPtr i, string group, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            var res = (foo).GetTypeGroupDescription(group, out ec);
            return res;
        }

        // Standard function table <see cref="ICore.GetConfig"/>
        public static ConfigMarshal GetConfig(IntPtr i, out Errc ec)
        {
            var foo = GCHandle.FromIntPtr(i).Target as ICore;
            // Configuration comes back as a ConfigMarshal with no conversion in this wrapper.
            var res = (foo).GetConfig(out ec);
            return res;
        }

        /// <summary>
        /// Produces a raw address for interopTable rather than a handle, so the receiver gets a
        /// plain pointer it can read directly.
        /// </summary>
        private static IntPtr MakeTablePtr()
        {
            // GCHandleType.Pinned stops the garbage collector from moving interopTable, so the
            // address stays fixed while the handle lives. Alloc throws ArgumentException when the
            // object's type cannot be pinned.
            var handle = GCHandle.Alloc(interopTable, GCHandleType.Pinned);
            // The handle is a local that is neither stored nor returned, so only the address
            // leaves this method and the pin holds until that handle is freed. A second call pins
            // the same object again under a new handle.
            return handle.AddrOfPinnedObject();
        }
    }
}

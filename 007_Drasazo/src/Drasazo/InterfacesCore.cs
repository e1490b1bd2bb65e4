/*
 * Describes four function-pointer tables as byte-packed structs of IntPtr slots: a per-object
 * table, a rights table, a large core table and a config table. Each begins with a BaseVTable, so
 * the first three pointers of any of them can also be read as a BaseVTable. The layout is
 * sequential, Pack = 1, and every field is pointer-sized, so slot k sits at offset k ×
 * IntPtr.Size. A field's position, not its name, therefore decides which function pointer it picks
 * up. No signatures are recorded here; a caller supplies one when turning a slot into a delegate,
 * for example through Marshal.GetDelegateForFunctionPointer.
 */
namespace Drasazo
{
    using System.Runtime.InteropServices;
    using Drasazo.Interop;

    namespace Interop
    {
        /// <summary>
        /// 38 pointers in all: the 3 base slots plus 35 entries, so 304 bytes on 64-bit and 152 on
        /// 32-bit. Params is slot 3 at offset 24 on 64-bit, GetTypeI slot 4 at 32, and the last
        /// entry, CreateSlaveObject2, slot 37 at 296.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct CoreObjectVTable
        {
            /// <summary>
            /// Must stay the first field. It fills offsets 0 through 23 on 64-bit; moving it would
            /// shift every entry after it by three slots.
            /// </summary>
            public BaseVTable baseVTable;
            public IntPtr Params;
            public IntPtr GetTypeI;
            public IntPtr GetId;
            public IntPtr GetName;
            public IntPtr SetName;
            public IntPtr GetAdditionalTable;
            public IntPtr Update;
            public IntPtr GetParent;
            public IntPtr GetChildObjects;
            public IntPtr CreateChildObject;
            public IntPtr ChangeParent;
            public IntPtr GetRootObject;
            public IntPtr GetStates;
            public IntPtr GetAllChildObjects;
            public IntPtr CreateChildObjectWParams;
            public IntPtr CreateChildObjectWParamsExt;
            public IntPtr SetStates;
            public IntPtr GetCompId;
            public IntPtr GetSlaveObjects;
            public IntPtr CreateSlaveObject;
            public IntPtr CreateSlaveObjectWParams;
            public IntPtr CreateSlaveObjectWParamsExt;
            public IntPtr GetChildObjectsNoType;
            public IntPtr GetSlaveObjectsNoType;
            public IntPtr GetParents;
            public IntPtr SetParent;
            public IntPtr GetPrivateStates;
            public IntPtr SetPrivateStates;
            /// <summary>
            /// Numbered names such as ChangeParent1, SetPrivateStates1, CreateChildObject1 and
            /// CreateChildObject2 are separate slots at their own offsets, not aliases of the
            /// unnumbered fields. Removing one moves every slot after it down by one pointer.
            /// </summary>
            public IntPtr ChangeParent1;
            public IntPtr GetChildObjectsByPrototype;
            public IntPtr SetPrivateStates1;
            public IntPtr CreateChildObject1;
            public IntPtr CreateSlaveObject1;
            public IntPtr CreateChildObject2;
            public IntPtr CreateSlaveObject2;
        }

        /// <summary>
        /// Eight pointers, 64 bytes on 64-bit: GetId at offset 24, GetPermissions at 32,
        /// SetPermissions at 40, Update at 48 and GetOwner at 56.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct CoreRightsVTable
        {
            public BaseVTable baseVTable;
            public IntPtr GetId;
            public IntPtr GetPermissions;
            public IntPtr SetPermissions;
            public IntPtr Update;
            public IntPtr GetOwner;
        }

        /// <summary>
        /// 201 pointers: the 3 base slots plus 198 entries, giving 1608 bytes on 64-bit and 804 on
        /// 32-bit. Marshal.SizeOf(typeof(CoreVTable)) gives those figures only while the field
        /// count is unchanged. On 64-bit, GetRevision is slot 3 (offset 24), GetObject slot 7
        /// (offset 56), and GetConfig, the last, slot 200 (offset 1600).
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct CoreVTable
        {
            /// <summary>
            /// Same header as every table here; with it first, a CoreVTable pointer is also a valid
            /// BaseVTable pointer.
            /// </summary>
            public BaseVTable baseVTable;
            public IntPtr GetRevision;
            public IntPtr SetRootLink;
            public IntPtr GetRootLinks;
            public IntPtr CreateSystemObject;
            public IntPtr GetObject;
            /// <summary>
            /// GetObjectsByType is slot 8 (offset 64 on 64-bit), while GetObjectsByType1 much
            /// further down is slot 144 (offset 1152). The numbered variant is an unrelated
            /// position, not a neighbour.
            /// </summary>
            public IntPtr GetObjectsByType;
            public IntPtr GetObjectsByPrototype;
            public IntPtr GetTypes;
            public IntPtr GetTypesByPrototype;
            public IntPtr GetPrototypes;
            public IntPtr SetLink;
            public IntPtr GetLinksByType;
            public IntPtr GetPossibleLinks;
            public IntPtr GetPossibleChildTypes;
            public IntPtr GetPossibleParentTypes;
            public IntPtr DeleteObject;
            public IntPtr GetLocalCompName;
            public IntPtr GetLocalCompId;
            public IntPtr GetSystemScheme;
            public IntPtr CreateMsg;
            public IntPtr SendMsg;
            public IntPtr Subscribe;
            public IntPtr Unsubscribe;
            public IntPtr GetImageByType;
            public IntPtr GetModuleByType;
            public IntPtr GetPrototypesByType;
            public IntPtr GetNameByType;
            public IntPtr GetDescriptionByType;
            public IntPtr GetMaxCountByType;
            public IntPtr GetMaxChildCountByType;
            public IntPtr GetObjectsByCompId;
            public IntPtr IsDbConnected;
            public IntPtr GetMsgDescription;
            public IntPtr GetLinkData;
            public IntPtr DeleteLink;
            /// <summary>
            /// Three adjacent slots, distinguished only by the value type in their names. Each is a
            /// separate pointer, and each needs its own signature when converted to a callable.
            /// </summary>
            public IntPtr FindObjectsByParamInt32;
            public IntPtr FindObjectsByParamString;
            public IntPtr FindObjectsByParamFloat64;
            public IntPtr GetRights;
            public IntPtr AttachUserRights;
            public IntPtr CheckUserPassword;
            public IntPtr DetachUserRights;
            public IntPtr ChangeUserRights;
            public IntPtr GetUserRightsId;
            public IntPtr GetMsgParamString;
            public IntPtr GetMsgParamInt32;
            public IntPtr GetMsgParamFloat64;
            public IntPtr CheckChangeParent;
            public IntPtr GetLinking;
            public IntPtr GetCurrentCount;
            public IntPtr SetEventStatus;
            public IntPtr SubscribeByAction;
            public IntPtr UnsubscribeByAction;
            /// <summary>
            /// These SQL-named entries are ordinary consecutive slots. Inserting a field anywhere
            /// above them would move all six along with everything else below.
            /// </summary>
            public IntPtr UnsafeExecSql;
            public IntPtr UnsafeSqlQuery;
            public IntPtr UnsafeSqlCreateParams;
            public IntPtr UnsafeExecSqlParams;
            public IntPtr UnsafeSqlQueryParams;
            public IntPtr UnsafeSqlIsConnected;
            public IntPtr GetStateImage;
            public IntPtr DeleteLinksByType;
            public IntPtr GetLinkingByObjectTypes;
            public IntPtr GetLinkedByObjectTypes;
            public IntPtr GetEventFromProtocol;
            public IntPtr GetMessagesByType;
            public IntPtr SetLinkData;
            public IntPtr CheckAndChangePasswordUser;
            public IntPtr Login;
            public IntPtr GetCurrentUser;
            public IntPtr GetStateDescription;
            public IntPtr Logout;
            public IntPtr GetUsersByRights;
            public IntPtr GetObjectStates;
            public IntPtr SetObjectStates;
            public IntPtr GetStatesGroups;
            public IntPtr CreateParams;
            public IntPtr GetLinksDataByPrototype;
            public IntPtr GetSubsystem;
            public IntPtr GetLinksByLinkingObject;
            public IntPtr GetLinksByLinkedObject;
            public IntPtr GetMaxChildCountByObjectsTypes;
            public IntPtr CanCreateChild;
            public IntPtr GetAllChildrenCount;
            public IntPtr GetAdditionalTableNames;
            public IntPtr GetRootTypes;
            public IntPtr GetPossibleLinkingTypes;
            public IntPtr GetLinkedObjectsByLinkingAndType;
            public IntPtr GetLinkingObjectsByLinkedAndType;
            public IntPtr GetLinkedObjectsByLinkingAndPrototype;
            public IntPtr GetLinkingObjectsByLinkedAndPrototype;
            public IntPtr GetLinksByLinkingObjectAndType;
            public IntPtr GetLinksByLinkedObjectAndType;
            public IntPtr GetLinksByLinkingObjectAndPrototype;
            public IntPtr GetLinksByLinkedObjectAndPrototype;
            public IntPtr GetSystemConfigParamBool;
            public IntPtr GetSystemConfigParamInt32;
            public IntPtr GetSystemConfigParamString;
            public IntPtr GetAutoLoginUser;
            public IntPtr SetAutoLoginUser;
            public IntPtr ChangeCurrentUser;
            public IntPtr AddContinuousValue;
            public IntPtr GetObjectCompId;
            public IntPtr GetUsersByCompId;
            public IntPtr GetUsers;
            public IntPtr UnsafeSqlGetNameDbms;
            public IntPtr GetCompName;
            public IntPtr GetCompIp;
            public IntPtr GetMetaByType;
            public IntPtr CreateGlobalObject;
            public IntPtr AddObjReference;
            public IntPtr DeleteObjReference;
            public IntPtr GetReferencedObjects;
            public IntPtr GetReferrerObjects;
            public IntPtr GetPossibleReferenceTypes;
            public IntPtr GetPossibleReferrerTypes;
            public IntPtr GetReferenceData;
            public IntPtr SetReferenceData;
            public IntPtr GetStatePriority;
            public IntPtr GetGlobalObjects;
            public IntPtr GetGlobalTypes;
            public IntPtr GetComputerIds;
            public IntPtr CreateLinkChain;
            public IntPtr DeleteLinkChain;
            public IntPtr GetLinkChainById;
            public IntPtr GetLinkChainsByType;
            public IntPtr GetLinkChainsByObj;
            public IntPtr GetLinkChainsByTypeAndObj;
            public IntPtr CreateStringCollection;
            public IntPtr GetPossibleLinkChains;
            public IntPtr GetTypesByPlatformType;
            /// <summary>
            /// From here on more numbered repeats appear (GetReferrerObjects1, GetObjectsByType1,
            /// DeleteObject1, Subscribe1, GetObjectsCount1 to GetObjectsCount3,
            /// SetPrivateObjectStates1). Each holds its own slot after its unnumbered counterpart.
            /// </summary>
            public IntPtr GetReferencedObjects1;
            public IntPtr GetReferrerObjects1;
            public IntPtr LicenseExchange;
            public IntPtr GetIncidentTypes;
            public IntPtr GetNameByIncidentType;
            public IntPtr GetDescriptionByIncidentType;
            public IntPtr CreateIncident;
            public IntPtr DeleteIncident;
            public IntPtr GetIncident;
            public IntPtr GetIncidentsByType;
            public IntPtr GetIncidents;
            public IntPtr GetObjectsByType1;
            public IntPtr DeleteObject1;
            public IntPtr GetIncidentsByObject;
            public IntPtr GetIncidentsByMessage;
            public IntPtr GetPrivateObjectStates;
            public IntPtr SetPrivateObjectStates;
            public IntPtr GetPrivateStatesGroups;
            public IntPtr GetPrivateStatePriority;
            public IntPtr GetMessageGroups;
            public IntPtr GetMessageGroupByNumber;
            public IntPtr GetMessageGroupByName;
            public IntPtr GetMessageDescriptions;
            public IntPtr GetMessageDescriptionsByType;
            public IntPtr GetMessageDescriptionsByGroup;
            public IntPtr GetMessageDescriptionsByTypeGroup;
            public IntPtr GetMessageDescriptionEntry;
            public IntPtr SetEventComment;
            public IntPtr GetEventComment;
            public IntPtr GetSortPriorityByType;
            public IntPtr GetIncidentType;
            public IntPtr GetIncidentType1;
            public IntPtr GetIncidentsFromTime;
            public IntPtr GetSystemType;
            public IntPtr GetSystemName;
            public IntPtr GetPossibleSlaveTypes;
            public IntPtr GetPossibleMasterTypes;
            public IntPtr GetPaths;
            public IntPtr IsKey;
            public IntPtr IsDemo;
            public IntPtr DispatchMsg;
            public IntPtr AdditionalTableSearch;
            public IntPtr GetCoreState;
            public IntPtr Subscribe1;
            public IntPtr Unsubscribe1;
            public IntPtr GetObjectsCount;
            public IntPtr GetObjectsCount1;
            public IntPtr GetObjectsCount2;
            public IntPtr GetObjectsCount3;
            public IntPtr GetLinksByObjectTypes;
            public IntPtr SetPrivateObjectStates1;
            public IntPtr GetGroupByType;
            public IntPtr GetTypesByGroup;
            public IntPtr GetTypeGroupName;
            public IntPtr GetTypeGroupSortPriority;
            public IntPtr GetTypeGroups;
            public IntPtr GetChildLinks;
            public IntPtr GetParentLinks;
            public IntPtr GetParentChildLinks;
            public IntPtr GetComputer;
            public IntPtr GetComputers;
            public IntPtr GetReferenceLinks;
            public IntPtr GetObjectDefaultParams;
            public IntPtr GetAdditionalTableDefaultParams;
            public IntPtr GetContinuousTableDefaultParams;
            public IntPtr CreateAdditionalTableCollection;
            public IntPtr GetTypeGroupDescription;
            /// <summary>
            /// Last slot of the table; a new entry added after it leaves every earlier offset
            /// unchanged, unlike one inserted in the middle.
            /// </summary>
            public IntPtr GetConfig;
        }

        /// <summary>
        /// Six pointers, 48 bytes on 64-bit. GetMajorVersion, GetMinorVersion and GetFlags sit at
        /// offsets 24, 32 and 40.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct ConfigVTable
        {
            public BaseVTable baseVTable;
            public IntPtr GetMajorVersion;
            public IntPtr GetMinorVersion;
            public IntPtr GetFlags;
        }
    }
}

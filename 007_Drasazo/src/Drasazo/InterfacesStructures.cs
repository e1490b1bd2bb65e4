/*
 * Lays out the remaining function tables as byte-packed structs of IntPtr slots, each headed by
 * BaseVTable. They cover binaries, computers, file streams, incidents and incident types, link
 * chains and their elements, links, message groups, message descriptions, messages and message
 * parameters. Several item tables have a collection table holding only CreateEnumerator, plus an
 * enumerator table of First, Next, Eof and Current. Every enumerator table here has exactly that
 * shape, so First, Next, Eof and Current sit at offsets 24, 32, 40 and 48 on 64-bit. Slot order is
 * the layout: renaming a field changes nothing, but moving or dropping one shifts every later
 * offset.
 */
namespace Drasazo
{
    using System.Runtime.InteropServices;
    using Drasazo.Interop;

    namespace Interop
    {
        /// <summary>
        /// Six pointers: Size at offset 24, Read at 32 and Update at 40 on 64-bit.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct BinaryVTable
        {
            public BaseVTable baseVTable;
            public IntPtr Size;
            public IntPtr Read;
            public IntPtr Update;
        }

        /// <summary>
        /// Seven pointers. GetId, GetName, GetNetAddr and GetNetIface occupy offsets 24 through 48
        /// on 64-bit.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct ComputerVTable
        {
            public BaseVTable baseVTable;
            public IntPtr GetId;
            public IntPtr GetName;
            public IntPtr GetNetAddr;
            public IntPtr GetNetIface;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct ComputerCollectionEnumeratorVTable
        {
            public BaseVTable baseVTable;
            public IntPtr First;
            public IntPtr Next;
            public IntPtr Eof;
            public IntPtr Current;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct ComputerCollectionVTable
        {
            public BaseVTable baseVTable;
            public IntPtr CreateEnumerator;
        }

        /// <summary>
        /// Write comes before Read here, so Write is at offset 24 and Read at 32. In BinaryVTable,
        /// by contrast, Read sits at 32 after Size.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct FileStreamVTable
        {
            public BaseVTable baseVTable;
            public IntPtr Write;
            public IntPtr Read;
        }

        /// <summary>
        /// 24 pointers, 192 bytes on 64-bit. Object-link and message-link entries form two parallel
        /// runs (Create, Delete, Update, get-link-data, get-linked) five slots apart. CreateObjLink
        /// is slot 12 (offset 96) and CreateMsgLink is slot 17 (offset 136).
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct IncidentVTable
        {
            public BaseVTable baseVTable;
            public IntPtr GetId;
            public IntPtr GetTypeI;
            public IntPtr GetData;
            public IntPtr SetData;
            public IntPtr GetState;
            public IntPtr SetState;
            public IntPtr GetUserType;
            public IntPtr GetUserId;
            public IntPtr Update;
            public IntPtr CreateObjLink;
            public IntPtr DeleteObjLink;
            public IntPtr UpdateObjLink;
            public IntPtr GetObjLinkData;
            public IntPtr GetLinkedObjects;
            public IntPtr CreateMsgLink;
            public IntPtr DeleteMsgLink;
            public IntPtr UpdateMsgLink;
            public IntPtr GetMsgLinkData;
            public IntPtr GetLinkedMessages;
            public IntPtr GetCreateTime;
            public IntPtr GetUpdateTime;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct IncidentCollectionEnumeratorVTable
        {
            public BaseVTable baseVTable;
            public IntPtr First;
            public IntPtr Next;
            public IntPtr Eof;
            public IntPtr Current;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct IncidentCollectionVTable
        {
            public BaseVTable baseVTable;
            public IntPtr CreateEnumerator;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct IncidentTypeVTable
        {
            public BaseVTable baseVTable;
            public IntPtr GetTypeI;
            public IntPtr GetName;
            public IntPtr GetDescription;
            public IntPtr GetNumber;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct IncidentTypeCollectionEnumeratorVTable
        {
            public BaseVTable baseVTable;
            public IntPtr First;
            public IntPtr Next;
            public IntPtr Eof;
            public IntPtr Current;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct IncidentTypeCollectionVTable
        {
            public BaseVTable baseVTable;
            public IntPtr CreateEnumerator;
        }

        /// <summary>
        /// 12 pointers. Unlike the plain collection tables, it has CreateEnumerator at slot 3
        /// followed by per-chain entries, ending with GetElementByType at offset 88 on 64-bit.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct LinkChainVTable
        {
            public BaseVTable baseVTable;
            public IntPtr CreateEnumerator;
            public IntPtr AddObj;
            public IntPtr Add;
            public IntPtr GetData;
            public IntPtr SetData;
            public IntPtr GetTypeI;
            public IntPtr GetId;
            public IntPtr Update;
            public IntPtr GetElementByType;
        }

        /// <summary>
        /// Same shape as LinkChainCollectionEnumeratorVTable below, but a distinct struct type, so
        /// the compiler will not accept one where the other is declared.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct LinkChainEnumeratorVTable
        {
            public BaseVTable baseVTable;
            public IntPtr First;
            public IntPtr Next;
            public IntPtr Eof;
            public IntPtr Current;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct LinkChainCollectionVTable
        {
            public BaseVTable baseVTable;
            public IntPtr CreateEnumerator;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct LinkChainCollectionEnumeratorVTable
        {
            public BaseVTable baseVTable;
            public IntPtr First;
            public IntPtr Next;
            public IntPtr Eof;
            public IntPtr Current;
        }

        /// <summary>
        /// Eight pointers; IsRemote, the last, is at offset 56 on 64-bit.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct LinkChainElementVTable
        {
            public BaseVTable baseVTable;
            public IntPtr GetTypeI;
            public IntPtr GetId;
            public IntPtr GetCompId;
            public IntPtr GetObj;
            public IntPtr IsRemote;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct LinksVTable
        {
            public BaseVTable baseVTable;
            public IntPtr CreateEnumerator;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct LinksEnumeratorVTable
        {
            public BaseVTable baseVTable;
            public IntPtr First;
            public IntPtr Next;
            public IntPtr Eof;
            public IntPtr Current;
        }

        /// <summary>
        /// Ten pointers. Linking and linked type and id alternate in slots 3 to 6, GetLinkData is
        /// slot 7, and the two CompId getters follow at slots 8 and 9.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct LinkVTable
        {
            public BaseVTable baseVTable;
            public IntPtr GetLinkingType;
            public IntPtr GetLinkingId;
            public IntPtr GetLinkedType;
            public IntPtr GetLinkedId;
            public IntPtr GetLinkData;
            public IntPtr GetLinkingCompId;
            public IntPtr GetLinkedCompId;
        }

        /// <summary>
        /// Eight pointers; GetColor precedes GetFontColor here, at offsets 48 and 56 on 64-bit.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct MessageGroupVTable
        {
            public BaseVTable baseVTable;
            public IntPtr GetNumber;
            public IntPtr GetName;
            public IntPtr GetDescription;
            public IntPtr GetColor;
            public IntPtr GetFontColor;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct MessageGroupCollectionEnumeratorVTable
        {
            public BaseVTable baseVTable;
            public IntPtr First;
            public IntPtr Next;
            public IntPtr Eof;
            public IntPtr Current;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct MessageGroupCollectionVTable
        {
            public BaseVTable baseVTable;
            public IntPtr CreateEnumerator;
        }

        /// <summary>
        /// 14 pointers, with GetIncidentTypeNumber last at offset 104 on 64-bit. GetFontColor
        /// precedes GetColor here, the reverse of MessageGroupVTable, so the two color slots do not
        /// share offsets across the tables.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct MsgDescriptionVTable
        {
            public BaseVTable baseVTable;
            public IntPtr GetTypeI;
            public IntPtr GetAction;
            public IntPtr Log;
            public IntPtr GetDescription;
            public IntPtr GetFontColor;
            public IntPtr GetColor;
            public IntPtr GetMessageGroupNumber;
            public IntPtr GetMessageGroup;
            public IntPtr HasMsgGroup;
            public IntPtr DbLog;
            public IntPtr GetIncidentTypeNumber;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct MsgDescriptionCollectionEnumeratorVTable
        {
            public BaseVTable baseVTable;
            public IntPtr First;
            public IntPtr Next;
            public IntPtr Eof;
            public IntPtr Current;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct MsgDescriptionCollectionVTable
        {
            public BaseVTable baseVTable;
            public IntPtr CreateEnumerator;
        }

        /// <summary>
        /// 22 pointers, 176 bytes on 64-bit. Params is slot 3 at offset 24, and Clone, the last, is
        /// at offset 168.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct MsgVTable
        {
            public BaseVTable baseVTable;
            public IntPtr Params;
            public IntPtr SetId;
            public IntPtr SetType;
            public IntPtr SetAction;
            public IntPtr GetId;
            public IntPtr GetTypeI;
            public IntPtr GetAction;
            public IntPtr GetMessageId;
            public IntPtr GetStatus;
            public IntPtr SetStatus;
            public IntPtr SetUserType;
            public IntPtr GetUserType;
            public IntPtr GetUserId;
            public IntPtr SetUserId;
            public IntPtr GetCompId;
            public IntPtr GetSrcCompId;
            public IntPtr GetFlags;
            public IntPtr SetFlags;
            public IntPtr Clone;
        }

        /// <summary>
        /// The getters and setters run in the same value order (Int32, Int64, Float64, String,
        /// Uuid, Buffer, DateTime), so each setter sits seven slots after its getter. For example,
        /// GetInt32 is at offset 48 and SetInt32 at 104 on 64-bit. Adding a type to one run but not
        /// the other breaks that spacing for every later entry.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct MsgParamsVTable
        {
            public BaseVTable baseVTable;
            public IntPtr CreateEnumerator;
            public IntPtr GetParamType;
            public IntPtr GetParamSize;
            public IntPtr GetInt32;
            public IntPtr GetInt64;
            public IntPtr GetFloat64;
            public IntPtr GetString;
            public IntPtr GetUuid;
            public IntPtr GetBuffer;
            public IntPtr GetDateTime;
            public IntPtr SetInt32;
            public IntPtr SetInt64;
            public IntPtr SetFloat64;
            public IntPtr SetString;
            public IntPtr SetUuid;
            public IntPtr SetBuffer;
            public IntPtr SetDateTime;
            public IntPtr Exists;
            public IntPtr Clear;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct MsgParamsEnumeratorVTable
        {
            public BaseVTable baseVTable;
            public IntPtr First;
            public IntPtr Next;
            public IntPtr Eof;
            public IntPtr Current;
        }
    }
}

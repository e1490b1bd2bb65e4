/*
 * Declares byte-packed function tables whose slots are named for queries, SQL execution, record
 * sets, their enumerators, and additional-table collections. Each starts with BaseVTable and every
 * other field is an IntPtr, so a slot's offset is its index times IntPtr.Size.
 */
namespace Drasazo
{
    using System.Runtime.InteropServices;
    using Drasazo.Interop;

    namespace Interop
    {
        /// <summary>
        /// 13 pointers, 104 bytes on 64-bit. Query is slot 3 at offset 24, and ConnectSubdb, the
        /// last, is slot 12 at offset 96.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct DbVTable
        {
            public BaseVTable baseVTable;
            public IntPtr Query;
            public IntPtr CreateParams;
            public IntPtr QueryParams;
            public IntPtr ExecSql;
            public IntPtr ExecSqlParams;
            public IntPtr IsConnected;
            public IntPtr CreateTransact;
            public IntPtr GetNameDbms;
            public IntPtr GetLocalCompId;
            public IntPtr ConnectSubdb;
        }

        /// <summary>
        /// Holds only the base slots, so its size equals BaseVTable's: three pointers.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct AdditionalDataVTable
        {
            public BaseVTable baseVTable;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct AdditionalTableCollectionEnumeratorVTable
        {
            public BaseVTable baseVTable;
            public IntPtr First;
            public IntPtr Next;
            public IntPtr Eof;
            public IntPtr Current;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct AdditionalTableCollectionVTable
        {
            public BaseVTable baseVTable;
            public IntPtr CreateEnumerator;
            public IntPtr GetAdditionalTable;
            public IntPtr CreateAdditionalTable;
        }

        /// <summary>
        /// Has First, Next and Eof but no Current slot, so it is six pointers where the collection
        /// enumerator tables have seven.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct DbRecordsetEnumeratorVTable
        {
            public BaseVTable baseVTable;
            public IntPtr First;
            public IntPtr Next;
            public IntPtr Eof;
        }

        /// <summary>
        /// 27 pointers, with Close, the last, at offset 208 on 64-bit. The by-index getters are not
        /// in the by-name order (GetStringByIndex comes before GetFloat64ByIndex), so find a slot
        /// by its field name rather than by mirroring the by-name run.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct DbRecordsetVTable
        {
            public BaseVTable baseVTable;
            public IntPtr CreateEnumerator;
            public IntPtr FieldsCount;
            public IntPtr FieldNameByIndex;
            public IntPtr IsFieldExist;
            public IntPtr GetFieldTypeByName;
            public IntPtr GetFieldTypeByIndex;
            public IntPtr GetFieldSize;
            public IntPtr GetFieldSizeByIndex;
            public IntPtr GetInt32;
            public IntPtr GetFloat64;
            public IntPtr GetString;
            public IntPtr GetUuid;
            public IntPtr GetBinary;
            public IntPtr GetFloat32;
            public IntPtr GetDateTime;
            public IntPtr GetInt32ByIndex;
            public IntPtr GetStringByIndex;
            public IntPtr GetFloat64ByIndex;
            public IntPtr GetUuidByIndex;
            public IntPtr GetBinaryByIndex;
            public IntPtr GetFloat32ByIndex;
            public IntPtr GetDateTimeByIndex;
            public IntPtr Update;
            public IntPtr Close;
        }
    }
}

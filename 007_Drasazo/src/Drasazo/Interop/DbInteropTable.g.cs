using System;
using Drasazo.Interop;
using System.Runtime.InteropServices;

namespace Drasazo.Interop
{
    public static class DbMethodsTable
    {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.DbRecordsetMarshaler")]
        public delegate DbRecordsetMarshal QueryDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string query, out Errc ec);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.SqlParamsMarshaler")]
        public delegate SqlParamsMarshal CreateParamsDelegate(IntPtr interop, out Errc ec);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.DbRecordsetMarshaler")]
        public delegate DbRecordsetMarshal QueryParamsDelegate(IntPtr interop, 
             [MarshalAs(UnmanagedType.LPUTF8Str)] string query, 
             [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.SqlParamsMarshaler")] SqlParamsMarshal @params, 
             out Errc ec);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void ExecSqlDelegate(IntPtr interop, 
             [MarshalAs(UnmanagedType.LPUTF8Str)] string query, 
             out Errc ec);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void ExecSqlParamsDelegate(IntPtr interop, 
             [MarshalAs(UnmanagedType.LPUTF8Str)] string query, 
             [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.SqlParamsMarshaler")] SqlParamsMarshal @params, 
             out Errc ec);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public delegate bool IsConnectedDelegate(IntPtr interop, out Errc ec);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.TransactExecMarshaler")]
        public delegate TransactExecMarshal CreateTransactDelegate(IntPtr interop, out Errc ec);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.StringMarshaler")]
        public delegate StringMarshal GetNameDbmsDelegate(IntPtr interop, out Errc ec);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.UUIDMarshaler")]
        public delegate GuidMarshal GetLocalCompIdDelegate(IntPtr interop, out Errc ec);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.DbMarshaler")]
        public delegate DbMarshal ConnectSubdbDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string baseName, out Errc ec);

        public static BaseMethods.IidDelegate _iid                           = Iid; 
        public static BaseMethods.ReferenceDelegate _addReference            = AddReference; 
        public static BaseMethods.ReferenceDelegate _releaseReference        = ReleaseReference; 
        public static DbMethodsTable.QueryDelegate _query                     = Query; 
        public static DbMethodsTable.CreateParamsDelegate _createParams       = CreateParams; 
        public static DbMethodsTable.QueryParamsDelegate _queryParams         = QueryParams; 
        public static DbMethodsTable.ExecSqlDelegate _execSql                 = ExecSql; 
        public static DbMethodsTable.ExecSqlParamsDelegate _execSqlParams     = ExecSqlParams; 
        public static DbMethodsTable.IsConnectedDelegate _isConnected         = IsConnected; 
        public static DbMethodsTable.CreateTransactDelegate _createTransact   = CreateTransact; 
        public static DbMethodsTable.GetNameDbmsDelegate _getNameDbms         = GetNameDbms; 
        public static DbMethodsTable.GetLocalCompIdDelegate _getLocalCompId   = GetLocalCompId; 
        public static DbMethodsTable.ConnectSubdbDelegate _connectSubdb       = ConnectSubdb;

        public static GuidMarshal Iid() 
        {
            return (GuidMarshal) IDb.Iid();
        }

        public static UInt32 AddReference(IntPtr i) 
        {
            return (((GCHandle) i).Target as IDb).AddReference();
        }

        public static UInt32 ReleaseReference(IntPtr i) 
        {
            return (((GCHandle) i).Target as IDb).ReleaseReference();
        }

        public static DbRecordsetMarshal Query(IntPtr i, string query, out Errc ec)
        {
            return (((GCHandle) i).Target as IDb).Query(query, out ec);
        }

        public static SqlParamsMarshal CreateParams(IntPtr i, out Errc ec)
        {
            return (((GCHandle) i).Target as IDb).CreateParams(out ec);
        }

        public static DbRecordsetMarshal QueryParams(IntPtr i, string query, SqlParamsMarshal @params, out Errc ec)
        {
            return (((GCHandle) i).Target as IDb).QueryParams(query, @params, out ec);
        }

        public static void ExecSql(IntPtr i, string query, out Errc ec)
        {
            (((GCHandle) i).Target as IDb).ExecSql(query, out ec);
        }

        public static void ExecSqlParams(IntPtr i, string query, SqlParamsMarshal @params, out Errc ec)
        {
            (((GCHandle) i).Target as IDb).ExecSqlParams(query, @params, out ec);
        }

        public static bool IsConnected(IntPtr i, out Errc ec)
        {
            return (((GCHandle) i).Target as IDb).IsConnected(out ec);
        }

        public static TransactExecMarshal CreateTransact(IntPtr i, out Errc ec)
        {
            return (((GCHandle) i).Target as IDb).CreateTransact(out ec);
        }

        public static StringMarshal GetNameDbms(IntPtr i, out Errc ec)
        {
            return (((GCHandle) i).Target as IDb).GetNameDbms(out ec);
        }

        public static GuidMarshal GetLocalCompId(IntPtr i, out Errc ec)
        {
            return (GuidMarshal) (((GCHandle) i).Target as IDb).GetLocalCompId(out ec);
        }

        public static DbMarshal ConnectSubdb(IntPtr i, string baseName, out Errc ec)
        {
            return (((GCHandle) i).Target as IDb).ConnectSubdb(baseName, out ec);
        }

        public static DbVTable interopTable = new DbVTable 
        {
            baseVTable = new BaseVTable()
            {
                Iid = Marshal.GetFunctionPointerForDelegate(_iid),
                AddReference = Marshal.GetFunctionPointerForDelegate(_addReference),
                ReleaseReference = Marshal.GetFunctionPointerForDelegate(_releaseReference)
            },
            Query = Marshal.GetFunctionPointerForDelegate(_query),
            CreateParams = Marshal.GetFunctionPointerForDelegate(_createParams),
            QueryParams = Marshal.GetFunctionPointerForDelegate(_queryParams),
            ExecSql = Marshal.GetFunctionPointerForDelegate(_execSql),
            ExecSqlParams = Marshal.GetFunctionPointerForDelegate(_execSqlParams),
            IsConnected = Marshal.GetFunctionPointerForDelegate(_isConnected),
            CreateTransact = Marshal.GetFunctionPointerForDelegate(_createTransact),
            GetNameDbms = Marshal.GetFunctionPointerForDelegate(_getNameDbms),
            GetLocalCompId = Marshal.GetFunctionPointerForDelegate(_getLocalCompId),
            ConnectSubdb = Marshal.GetFunctionPointerForDelegate(_connectSubdb)
        };

        private static IntPtr MakeTablePtr() 
        {
            return GCHandle.Alloc(interopTable, GCHandleType.Pinned).AddrOfPinnedObject();
        }

        public static IntPtr interopTablePtr = MakeTablePtr();
    }
}

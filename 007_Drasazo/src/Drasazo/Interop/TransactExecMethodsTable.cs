/*
 * Exposes a managed ITransactExec object to native code as a table of cdecl function pointers.
 * Each static delegate field wraps one of the static thunks below, interopTable turns those
 * delegates into unmanaged pointers, and interopTablePtr pins the table so native callers get a
 * fixed address. Native code passes a GCHandle as the first argument. Each thunk turns that handle
 * back into the managed object and forwards the call, with errors returned through the Errc out
 * parameter. Static initializers run in declaration order, so the delegates must exist before the
 * table, and the table before its pointer.
 */
using System.Runtime.InteropServices;

// ReSharper disable once CheckNamespace
namespace Drasazo.Interop;

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

public static class TransactExecMethodsTable
{
    /// <summary>
    /// The delegates live in static fields so they stay reachable. A pointer from
    /// GetFunctionPointerForDelegate is valid only while its delegate has not been collected.
    /// </summary>
    public static BaseMethods.IidDelegate _iid = Iid;
    public static BaseMethods.ReferenceDelegate _addReference = AddReference;
    public static BaseMethods.ReferenceDelegate _releaseReference = ReleaseReference;
    public static BeginTransactDelegate _beginTransact = BeginTransact;
    public static CommitTransactDelegate _commitTransact = CommitTransact;
    public static RollbackTransactDelegate _rollbackTransact = RollbackTransact;
    public static ExecDelegate _exec = Exec;
    public static ExecSqlParamsDelegate _execSqlParams = ExecSqlParams;

    /// <summary>
    /// This table must come after the delegate fields. Static initializers run top to bottom, and
    /// if it were declared above them it would read fields that are still null.
    /// </summary>
    public static TransactExecVTable interopTable = new()
    {
        baseVTable = new BaseVTable
        {
            Iid = Marshal.GetFunctionPointerForDelegate(_iid),
            AddReference = Marshal.GetFunctionPointerForDelegate(_addReference),
            ReleaseReference = Marshal.GetFunctionPointerForDelegate(_releaseReference),
        },

        BeginTransact = Marshal.GetFunctionPointerForDelegate(_beginTransact),
        CommitTransact = Marshal.GetFunctionPointerForDelegate(_commitTransact),
        RollbackTransact = Marshal.GetFunctionPointerForDelegate(_rollbackTransact),
        Exec = Marshal.GetFunctionPointerForDelegate(_exec),
        ExecSqlParams = Marshal.GetFunctionPointerForDelegate(_execSqlParams)
    }; // VTable interopTable
    
    public static nint interopTablePtr = MakeTablePtr();

    public static GuidMarshal Iid()
    {
        return (GuidMarshal)ITransactExec.Iid();
    }

    public static uint AddReference(nint i)
    {
        // i is a GCHandle converted to nint. Casting it back and reading Target recovers the
        // managed object, and a target that doesn't implement ITransactExec throws
        // InvalidCastException.
        return ((ITransactExec)((GCHandle)i).Target!).AddReference();
    }

    public static uint ReleaseReference(nint i)
    {
        return ((ITransactExec)((GCHandle)i).Target!).ReleaseReference();
    }

    public static void BeginTransact(nint i, out Errc ec)
    {
        ((ITransactExec)((GCHandle)i).Target!).BeginTransact(out ec);
    }

    public static void CommitTransact(nint i, out Errc ec)
    {
        ((ITransactExec)((GCHandle)i).Target!).CommitTransact(out ec);
    }

    public static void RollbackTransact(nint i, out Errc ec)
    {
        ((ITransactExec)((GCHandle)i).Target!).RollbackTransact(out ec);
    }

    public static void Exec(nint i, string query, out Errc ec)
    {
        ((ITransactExec)((GCHandle)i).Target!).Exec(query, out ec);
    }

    public static void ExecSqlParams(nint i, string query, SqlParamsMarshal @params, out Errc ec)
    {
        ((ITransactExec)((GCHandle)i).Target!).ExecSqlParams(query, @params, out ec);
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void BeginTransactDelegate(nint interop, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void CommitTransactDelegate(nint interop, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void ExecDelegate(nint interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string query, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void ExecSqlParamsDelegate(nint interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string query, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.SqlParamsMarshaler")] SqlParamsMarshal @params, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void RollbackTransactDelegate(nint interop, out Errc ec);

    /// <summary>
    /// The handle is not stored anywhere, so the table can never be unpinned and its address stays
    /// fixed for the life of the process.
    /// </summary>
    static private nint MakeTablePtr()
    {
        return GCHandle.Alloc(interopTable, GCHandleType.Pinned).AddrOfPinnedObject();
    } // nint MakeTablePtr
}
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member

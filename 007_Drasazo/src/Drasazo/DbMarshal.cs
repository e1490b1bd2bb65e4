/*
 * Lets code that holds a database object wrapped in Arg<DbMarshal> call its members directly, and
 * converts that object to and from a native interface pointer during P/Invoke marshaling. Each
 * extension method forwards to the member of arg.marshalObject with the same name: the overloads
 * with out Errc hand the code back, and the others call the overload without it. DbMarshaler gives
 * native code the InteropPtr of a wrapped or bare DbMarshal, and it wraps an incoming pointer in a
 * new DbMarshal without adding a reference.
 */
using System;
using System.Runtime.InteropServices;

namespace Drasazo
{
    /// <summary>
    /// Every method forwards in one line with no checks of its own, so null queries, names or
    /// params reach DbMarshal unchanged.
    /// </summary>
    public static class DbMarshalArgExtensions
    {
        public static DbRecordsetMarshal Query(this Arg<DbMarshal> arg, string query)
        {
            return arg.marshalObject.Query(query);
        }

        public static DbRecordsetMarshal Query(this Arg<DbMarshal> arg, string query, out Errc ec)
        {
            return arg.marshalObject.Query(query, out ec);
        }

        public static SqlParamsMarshal CreateParams(this Arg<DbMarshal> arg)
        {
            return arg.marshalObject.CreateParams();
        }

        public static SqlParamsMarshal CreateParams(this Arg<DbMarshal> arg, out Errc ec)
        {
            return arg.marshalObject.CreateParams(out ec);
        }

        public static DbRecordsetMarshal QueryParams(this Arg<DbMarshal> arg, string query, Arg<SqlParamsMarshal> @params)
        {
            return arg.marshalObject.QueryParams(query, @params);
        }

        public static DbRecordsetMarshal QueryParams(this Arg<DbMarshal> arg, string query, Arg<SqlParamsMarshal> @params, out Errc ec)
        {
            return arg.marshalObject.QueryParams(query, @params, out ec);
        }

        public static void ExecSql(this Arg<DbMarshal> arg, string query)
        {
            arg.marshalObject.ExecSql(query);
        }

        public static void ExecSql(this Arg<DbMarshal> arg, string query, out Errc ec)
        {
            arg.marshalObject.ExecSql(query, out ec);
        }

        public static void ExecSqlParams(this Arg<DbMarshal> arg, string query, Arg<SqlParamsMarshal> @params)
        {
            arg.marshalObject.ExecSqlParams(query, @params);
        }

        public static void ExecSqlParams(this Arg<DbMarshal> arg, string query, Arg<SqlParamsMarshal> @params, out Errc ec)
        {
            arg.marshalObject.ExecSqlParams(query, @params, out ec);
        }

        public static bool IsConnected(this Arg<DbMarshal> arg)
        {
            return arg.marshalObject.IsConnected();
        }

        public static bool IsConnected(this Arg<DbMarshal> arg, out Errc ec)
        {
            return arg.marshalObject.IsConnected(out ec);
        }

        public static TransactExecMarshal CreateTransact(this Arg<DbMarshal> arg)
        {
            return arg.marshalObject.CreateTransact();
        }

        public static TransactExecMarshal CreateTransact(this Arg<DbMarshal> arg, out Errc ec)
        {
            return arg.marshalObject.CreateTransact(out ec);
        }

        public static StringMarshal GetNameDbms(this Arg<DbMarshal> arg)
        {
            return arg.marshalObject.GetNameDbms();
        }

        public static StringMarshal GetNameDbms(this Arg<DbMarshal> arg, out Errc ec)
        {
            return arg.marshalObject.GetNameDbms(out ec);
        }

        public static Guid GetLocalCompId(this Arg<DbMarshal> arg)
        {
            return arg.marshalObject.GetLocalCompId();
        }

        public static Guid GetLocalCompId(this Arg<DbMarshal> arg, out Errc ec)
        {
            return arg.marshalObject.GetLocalCompId(out ec);
        }

        /// <summary>
        /// Returns whatever DbMarshal the wrapped object's ConnectSubdb yields; no extra wrapper is
        /// built in this method.
        /// </summary>
        public static DbMarshal ConnectSubdb(this Arg<DbMarshal> arg, string baseName)
        {
            return arg.marshalObject.ConnectSubdb(baseName);
        }

        public static DbMarshal ConnectSubdb(this Arg<DbMarshal> arg, string baseName, out Errc ec)
        {
            return arg.marshalObject.ConnectSubdb(baseName, out ec);
        }
    }

    public class DbMarshaler : ICustomMarshaler
    {
        /// <summary>
        /// A single shared instance serves every marshaling request; the class keeps no per-call
        /// state, so sharing it carries nothing between calls.
        /// </summary>
        private static ICustomMarshaler marshaler = new DbMarshaler();

        public static ICustomMarshaler GetInstance(string cookie)
        {
            // The cookie is ignored, so every parameter that names this marshaler gets the same
            // object.
            return marshaler;
        }

        /// <summary>
        /// Neither clean-up hook does anything, so no pointer or reference is released here after a
        /// call in either direction.
        /// </summary>
        public void CleanUpManagedData(object managedObj) { }

        public void CleanUpNativeData(nint pNativeData) { }

        public int GetNativeDataSize()
        {
            // -1 is the ICustomMarshaler answer for a managed type that is not a value type.
            return -1;
        }

        public nint MarshalManagedToNative(object ManagedObj)
        {
            // Arg<DbMarshal> is tried first so that a wrapped and a bare DbMarshal give the same
            // pointer; any other type fails the cast below with InvalidCastException.
            Arg<DbMarshal>? arg = ManagedObj as Arg<DbMarshal>;
            if (arg != null)
            {
                return arg.marshalObject.InteropPtr;
            }

            var obj = (DbMarshal)ManagedObj;
            return obj.InteropPtr;
        }

        public object MarshalNativeToManaged(nint pNativeData)
        {
            // With addRef false, the new wrapper takes the incoming pointer without adding a
            // reference of its own.
            return new DbMarshal(pNativeData, false);
        }
    }
}

/*
 * Wraps a native database connection. It runs plain and parameterized queries and statements,
 * creates parameter sets and transactions, reports connection state and the DBMS name, and opens
 * sub-databases. DbMarshal binds ten vtable slots to delegates in its constructor, and each method
 * passes the native instance to one of them. A parameter set made by CreateParams goes back into
 * QueryParams or ExecSqlParams wrapped in an Arg. Each call has an out-ec form that returns the
 * error code and a form that throws through Errc.ThrowError.
 */
using System;
using System.Runtime.InteropServices;

namespace Drasazo;

[Guid("789846C1-48FA-3967-954E-582D52921267")]
public interface IDb : IBase {
  DbRecordsetMarshal Query(string query, out Errc ec);
  SqlParamsMarshal CreateParams(out Errc ec);
  DbRecordsetMarshal QueryParams(string query, Arg<SqlParamsMarshal> @params, out Errc ec);
  void ExecSql(string query, out Errc ec);
  void ExecSqlParams(string query, Arg<SqlParamsMarshal> @params, out Errc ec);
  bool IsConnected(out Errc ec);
  TransactExecMarshal CreateTransact(out Errc ec);
  StringMarshal GetNameDbms(out Errc ec);
  Guid GetLocalCompId(out Errc ec);
  DbMarshal ConnectSubdb(string baseName, out Errc ec);

  /// <summary>
  /// Reflection reads the GuidAttribute above IDb. With that attribute present, the parsed value is
  /// returned and the Guid.Empty fallback is not used.
  /// </summary>
  public static Guid Iid() {
    var attribute = (GuidAttribute)Attribute.GetCustomAttribute(typeof(IDb), typeof(GuidAttribute));
    if (attribute is not null) return Guid.Parse(attribute.Value);
    return Guid.Empty;
  }
}

/// <summary>
/// The delegate fields are set once in the constructor and never reassigned.
/// </summary>
public class DbMarshal : BaseMarshal, IDb {
  Interop.DbMethodsTable.QueryDelegate _queryDelegate;
  Interop.DbMethodsTable.CreateParamsDelegate _createParamsDelegate;
  Interop.DbMethodsTable.QueryParamsDelegate _queryParamsDelegate;
  Interop.DbMethodsTable.ExecSqlDelegate _execSqlDelegate;
  Interop.DbMethodsTable.ExecSqlParamsDelegate _execSqlParamsDelegate;
  Interop.DbMethodsTable.IsConnectedDelegate _isConnectedDelegate;
  Interop.DbMethodsTable.CreateTransactDelegate _createTransactDelegate;
  Interop.DbMethodsTable.GetNameDbmsDelegate _getNameDbmsDelegate;
  Interop.DbMethodsTable.GetLocalCompIdDelegate _getLocalCompIdDelegate;
  Interop.DbMethodsTable.ConnectSubdbDelegate _connectSubdbDelegate;

  public DbMarshal(nint interopPtr, bool addRef = false) : base(interopPtr, addRef) {
    // DbVTable's field layout has to follow the native slot order, because each delegate is taken
    // from the field of the same name.
    var vTable = Marshal.PtrToStructure<Interop.DbVTable>(_interop.VTable);
    _queryDelegate = Marshal.GetDelegateForFunctionPointer<Interop.DbMethodsTable.QueryDelegate>(vTable.Query);
    _createParamsDelegate = Marshal.GetDelegateForFunctionPointer<Interop.DbMethodsTable.CreateParamsDelegate>(vTable.CreateParams);
    _queryParamsDelegate = Marshal.GetDelegateForFunctionPointer<Interop.DbMethodsTable.QueryParamsDelegate>(vTable.QueryParams);
    _execSqlDelegate = Marshal.GetDelegateForFunctionPointer<Interop.DbMethodsTable.ExecSqlDelegate>(vTable.ExecSql);
    _execSqlParamsDelegate = Marshal.GetDelegateForFunctionPointer<Interop.DbMethodsTable.ExecSqlParamsDelegate>(vTable.ExecSqlParams);
    _isConnectedDelegate = Marshal.GetDelegateForFunctionPointer<Interop.DbMethodsTable.IsConnectedDelegate>(vTable.IsConnected);
    _createTransactDelegate = Marshal.GetDelegateForFunctionPointer<Interop.DbMethodsTable.CreateTransactDelegate>(vTable.CreateTransact);
    _getNameDbmsDelegate = Marshal.GetDelegateForFunctionPointer<Interop.DbMethodsTable.GetNameDbmsDelegate>(vTable.GetNameDbms);
    _getLocalCompIdDelegate = Marshal.GetDelegateForFunctionPointer<Interop.DbMethodsTable.GetLocalCompIdDelegate>(vTable.GetLocalCompId);
    _connectSubdbDelegate = Marshal.GetDelegateForFunctionPointer<Interop.DbMethodsTable.ConnectSubdbDelegate>(vTable.ConnectSubdb);
  }

  /// <summary>
  /// The query text is passed through unchanged, and the native side returns a recordset wrapper.
  /// </summary>
  public DbRecordsetMarshal Query(string query, out Errc ec) => _queryDelegate(_interop.instance, query, out ec);

  public DbRecordsetMarshal Query(string query) {
    var result = Query(query, out Errc ec);
    Errc.ThrowError(ec);
    return result;
  }

  public SqlParamsMarshal CreateParams(out Errc ec) => _createParamsDelegate(_interop.instance, out ec);

  public SqlParamsMarshal CreateParams() {
    var result = CreateParams(out Errc ec);
    Errc.ThrowError(ec);
    return result;
  }

  /// <summary>
  /// The Arg is unwrapped here, so only its marshalObject reaches the native call. A null Arg
  /// throws NullReferenceException before anything native runs.
  /// </summary>
  public DbRecordsetMarshal QueryParams(string query, Arg<SqlParamsMarshal> @params, out Errc ec) => _queryParamsDelegate(_interop.instance, query, @params.marshalObject, out ec);

  /// <summary>
  /// Throws through Errc.ThrowError instead of returning the code, so a caller that needs the raw
  /// error value should use the ec overload.
  /// </summary>
  public DbRecordsetMarshal QueryParams(string query, Arg<SqlParamsMarshal> @params) {
    var result = QueryParams(query, @params, out Errc ec);
    Errc.ThrowError(ec);
    return result;
  }

  public void ExecSql(string query, out Errc ec) => _execSqlDelegate(_interop.instance, query, out ec);

  public void ExecSql(string query) {
    ExecSql(query, out Errc ec);
    Errc.ThrowError(ec);
  }

  /// <summary>
  /// Unwraps the Arg the same way QueryParams does. Nothing is returned, so ec is the only sign of
  /// failure.
  /// </summary>
  public void ExecSqlParams(string query, Arg<SqlParamsMarshal> @params, out Errc ec) => _execSqlParamsDelegate(_interop.instance, query, @params.marshalObject, out ec);

  public void ExecSqlParams(string query, Arg<SqlParamsMarshal> @params) {
    ExecSqlParams(query, @params, out Errc ec);
    Errc.ThrowError(ec);
  }

  /// <summary>
  /// With this form, a false result together with an error code in ec is possible. Callers should
  /// check ec before trusting the bool.
  /// </summary>
  public bool IsConnected(out Errc ec) => _isConnectedDelegate(_interop.instance, out ec);

  public bool IsConnected() {
    var result = IsConnected(out Errc ec);
    Errc.ThrowError(ec);
    return result;
  }

  public TransactExecMarshal CreateTransact(out Errc ec) => _createTransactDelegate(_interop.instance, out ec);

  public TransactExecMarshal CreateTransact() {
    var result = CreateTransact(out Errc ec);
    Errc.ThrowError(ec);
    return result;
  }

  public StringMarshal GetNameDbms(out Errc ec) => _getNameDbmsDelegate(_interop.instance, out ec);

  public StringMarshal GetNameDbms() {
    var result = GetNameDbms(out Errc ec);
    Errc.ThrowError(ec);
    return result;
  }

  /// <summary>
  /// The delegate's result is cast to Guid. The error code still comes back separately through ec.
  /// </summary>
  public Guid GetLocalCompId(out Errc ec) => (Guid)_getLocalCompIdDelegate(_interop.instance, out ec);

  public Guid GetLocalCompId() {
    var result = GetLocalCompId(out Errc ec);
    Errc.ThrowError(ec);
    return result;
  }

  /// <summary>
  /// The sub-database comes back as another DbMarshal, so the same query and exec methods work on
  /// it.
  /// </summary>
  public DbMarshal ConnectSubdb(string baseName, out Errc ec) => _connectSubdbDelegate(_interop.instance, baseName, out ec);

  /// <summary>
  /// If ThrowError throws, no sub-database wrapper reaches the caller.
  /// </summary>
  public DbMarshal ConnectSubdb(string baseName) {
    var result = ConnectSubdb(baseName, out Errc ec);
    Errc.ThrowError(ec);
    return result;
  }
}

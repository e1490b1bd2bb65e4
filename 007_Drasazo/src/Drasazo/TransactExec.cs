/*
 * Wraps a native transaction-and-execute interface so .NET code can begin, commit or roll back a
 * transaction and run plain or parameterized queries. TransactExecMarshal binds five delegates
 * from the native vtable in its constructor. Each public method calls one of them with the native
 * instance pointer, and its overload without an out parameter passes the error code to
 * Errc.ThrowError. The extension class lets the same calls be made on an Arg<TransactExecMarshal>
 * by forwarding to its marshalObject, and TransactExecMarshaler converts between the wrapper and
 * the native pointer at the interop boundary.
 */
using System;
using System.Runtime.InteropServices;
using Drasazo.Interop;

namespace Drasazo;

[Guid("20497869-E02A-3B1E-8CB8-D9D902213671")]
public interface ITransactExec : IBase, IDisposable
{
    public void BeginTransact(out Errc ec);

    public void CommitTransact(out Errc ec);

    public void RollbackTransact(out Errc ec);

    public void Exec(string query, out Errc ec);

    public void ExecSqlParams(string query, Arg<SqlParamsMarshal> @params, out Errc ec);


    static public Guid Iid() {
        // Returns the Guid declared on this interface, or Guid.Empty when the attribute cannot be
        // found.
        GuidAttribute? ga = (GuidAttribute?)Attribute.GetCustomAttribute(typeof(ITransactExec), typeof(GuidAttribute));
        if (ga != null)
        {
            return Guid.Parse(ga.Value);
        }
        return Guid.Empty;
    }
}



public class TransactExecMarshal : BaseMarshal, ITransactExec
{
    private TransactExecMethodsTable.BeginTransactDelegate? _beginTransactDelegate;
    private TransactExecMethodsTable.CommitTransactDelegate? _commitTransactDelegate;
    private TransactExecMethodsTable.RollbackTransactDelegate? _rollbackTransactDelegate;
    private TransactExecMethodsTable.ExecDelegate? _execDelegate;
    private TransactExecMethodsTable.ExecSqlParamsDelegate? _execSqlParamsDelegate;


    public TransactExecMarshal(nint interopPtr, bool addRef = false) : base(interopPtr, addRef)
    {
        // The vtable is copied once and every delegate below is bound from it here; later calls
        // use only these delegates and the instance pointer.
        TransactExecVTable vt = Marshal.PtrToStructure<TransactExecVTable>(_interop.VTable);

        _beginTransactDelegate = Marshal.GetDelegateForFunctionPointer<TransactExecMethodsTable.BeginTransactDelegate>(
            vt.BeginTransact);

        _commitTransactDelegate = Marshal.GetDelegateForFunctionPointer<TransactExecMethodsTable.CommitTransactDelegate>(
            vt.CommitTransact);

        _rollbackTransactDelegate = Marshal.GetDelegateForFunctionPointer<TransactExecMethodsTable.RollbackTransactDelegate>(
            vt.RollbackTransact);

        _execDelegate = Marshal.GetDelegateForFunctionPointer<TransactExecMethodsTable.ExecDelegate>(
            vt.Exec);

        _execSqlParamsDelegate = Marshal.GetDelegateForFunctionPointer<TransactExecMethodsTable.ExecSqlParamsDelegate>(
            vt.ExecSqlParams);
    }

    public void BeginTransact(out Errc ec)
    {
        // The delegate takes the native instance pointer first, and the error code comes back
        // through ec rather than as a return value.
        _beginTransactDelegate.Invoke(_interop.instance, out ec);
    }

    // Check Error Wrapper Version
    public void BeginTransact()
    {
        Errc ec;
        this.BeginTransact(out ec);
        Errc.ThrowError(ec);
    }
    public void CommitTransact(out Errc ec)
    {
        _commitTransactDelegate.Invoke(_interop.instance, out ec);
    }

    // Check Error Wrapper Version
    public void CommitTransact()
    {
        Errc ec;
        this.CommitTransact(out ec);
        Errc.ThrowError(ec);
    }
    public void RollbackTransact(out Errc ec)
    {
        _rollbackTransactDelegate.Invoke(_interop.instance, out ec);
    }

    // Check Error Wrapper Version
    public void RollbackTransact()
    {
        Errc ec;
        this.RollbackTransact(out ec);
        Errc.ThrowError(ec);
    }
    public void Exec(string query, out Errc ec)
    {
        // The query string is passed straight to the delegate; how it is converted to native text
        // is set by the delegate's declaration.
        _execDelegate.Invoke(_interop.instance, query, out ec);
    }

    // Check Error Wrapper Version
    public void Exec(string query)
    {
        Errc ec;
        this.Exec(query, out ec);
        Errc.ThrowError(ec);
    }
    public void ExecSqlParams(string query, Arg<SqlParamsMarshal> @params, out Errc ec)
    {
        // Only the wrapped marshal object is passed on, so a null @params fails with
        // NullReferenceException before the native call.
        _execSqlParamsDelegate.Invoke(_interop.instance, query, @params.marshalObject, out ec);
    }

    // Check Error Wrapper Version
    public void ExecSqlParams(string query, Arg<SqlParamsMarshal> @params)
    {
        // Same flow as every wrapper here: run the out-parameter form, then hand the code to
        // Errc.ThrowError.
        Errc ec;
        this.ExecSqlParams(query, @params, out ec);
        Errc.ThrowError(ec);
    }
}

/// <summary>
/// Each extension has the same two forms as the marshal class and simply unwraps arg, so a null arg
/// raises NullReferenceException.
/// </summary>
public static class TransactExecMarshalArgExtensions {
    public static void BeginTransact(this Arg<TransactExecMarshal> arg) {
        arg.marshalObject.BeginTransact();
    }

    public static void BeginTransact(this Arg<TransactExecMarshal> arg, out Errc ec) {
        arg.marshalObject.BeginTransact(out ec);
    }

    public static void CommitTransact(this Arg<TransactExecMarshal> arg) {
        arg.marshalObject.CommitTransact();
    }

    public static void CommitTransact(this Arg<TransactExecMarshal> arg, out Errc ec) {
        arg.marshalObject.CommitTransact(out ec);
    }

    public static void RollbackTransact(this Arg<TransactExecMarshal> arg) {
        arg.marshalObject.RollbackTransact();
    }

    public static void RollbackTransact(this Arg<TransactExecMarshal> arg, out Errc ec) {
        arg.marshalObject.RollbackTransact(out ec);
    }

    public static void Exec(this Arg<TransactExecMarshal> arg, string query) {
        arg.marshalObject.Exec(query);
    }

    public static void Exec(this Arg<TransactExecMarshal> arg, string query, out Errc ec) {
        arg.marshalObject.Exec(query, out ec);
    }

    public static void ExecSqlParams(this Arg<TransactExecMarshal> arg, string query, Arg<SqlParamsMarshal> @params) {
        arg.marshalObject.ExecSqlParams(query, @params);
    }

    public static void ExecSqlParams(this Arg<TransactExecMarshal> arg, string query, Arg<SqlParamsMarshal> @params, out Errc ec) {
        arg.marshalObject.ExecSqlParams(query, @params, out ec);
    }
}







public class TransactExecMarshaler : ICustomMarshaler
{
    /// <summary>
    /// One shared instance serves every GetInstance call, whatever the cookie.
    /// </summary>
    static ICustomMarshaler marshaler = new TransactExecMarshaler();

    public static ICustomMarshaler GetInstance(string cookie)
    {
        return marshaler;
    }

    public void CleanUpManagedData(object managedObj)
    {
    }

    public void CleanUpNativeData(nint pNativeData)
    {
    }

    public int GetNativeDataSize()
    {
        // Always throws NotImplementedException; no native size is reported for this type.
        throw new NotImplementedException();
    }

    /// <summary>
    /// An Arg wrapper is unwrapped first; otherwise the object must be a TransactExecMarshal, or
    /// the cast throws.
    /// </summary>
    public nint MarshalManagedToNative(object ManagedObj)
    {
        Arg<TransactExecMarshal>? arg = ManagedObj as Arg<TransactExecMarshal>;
        if (arg != null)
        {
            return arg.marshalObject.InteropPtr;
        }
        TransactExecMarshal m = (TransactExecMarshal)ManagedObj;
        return m.InteropPtr;
    }

    public object MarshalNativeToManaged(nint pNativeData)
    {
        // Each native pointer gets a new wrapper, built with addRef left false, which binds its
        // delegates in its constructor.
        TransactExecMarshal m = new TransactExecMarshal(pNativeData);
        return m;
    }
}

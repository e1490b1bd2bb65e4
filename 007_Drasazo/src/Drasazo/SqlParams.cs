/*
 * Exposes a native SQL parameter object to managed code. ISqlParams declares the calls,
 * SqlParamsMarshal binds them to function pointers read from the native virtual table, and
 * SqlParamsMarshaler converts between native pointers and wrappers during interop calls. Each
 * setter has two forms: one returns an Errc through an out parameter, and the other passes that
 * code to Errc.ThrowError. SqlParamsMarshalArgExtensions lets the same calls be made on an Arg
 * wrapper by forwarding them to its marshalObject. The wrapper must be built from a valid
 * interface pointer, because its constructor reads the virtual table at once.
 */
using System.Runtime.InteropServices;
using Drasazo.Interop;
using static Drasazo.Interop.SqlParamsMethodsTable;

namespace Drasazo;

/// <summary>
/// Interface for SqlParams.
/// </summary>
[Guid("B83416BA-962D-3B2D-94C4-838FE91B5740")]
public interface ISqlParams : IBase
{
	void SetParamInt32(string name, int value, out Errc ec);
	void SetParamFloat64(string name, double value, out Errc ec);
	void SetParamString(string name, string value, out Errc ec);
	void SetParamDateTime(string name, DateTime value, out Errc ec);
	void Clear(out Errc ec);
	void SetParamBinary(string name, nint value, uint size, out Errc ec);
	void SetParamUuid(string name, Guid value, out Errc ec);
	void SetParamInt64(string name, long value, out Errc ec);
	void SetParamFloat32(string name, float value, out Errc ec);

	/// <summary>
	/// Reads the interface's own Guid attribute by reflection on every call and parses it.
	/// Guid.Empty would come back only if the attribute were absent, and here it is present.
	/// </summary>
	public static Guid Iid()
	{
		var attr = (GuidAttribute)Attribute.GetCustomAttribute(typeof(ISqlParams), typeof(GuidAttribute));
		if(attr != null)
		{
			return Guid.Parse(attr.Value);
		}
		else
		{
			return Guid.Empty;
		}
	}
}

/// <summary>
/// Marshal class for SqlParams.
/// </summary>
public class SqlParamsMarshal : BaseMarshal, ISqlParams
{
	/// <summary>
	/// addRef defaults to false and is passed to the base constructor unchanged. The base
	/// constructor must set _interop before the body reads the virtual table from it.
	/// </summary>
	public SqlParamsMarshal(nint interopPtr, bool addRef = false)
		: base(interopPtr, addRef)
	{
		// The native virtual table is copied into a SqlParamsVTable struct once, and each function
		// pointer in it becomes a delegate here. Later calls invoke the cached delegate instead of
		// resolving the pointer again.
		var vtable = Marshal.PtrToStructure<SqlParamsVTable>(_interop.VTable);
		_setParamInt32Delegate = Marshal.GetDelegateForFunctionPointer<SetParamInt32Delegate>(vtable.SetParamInt32);
		_setParamFloat64Delegate = Marshal.GetDelegateForFunctionPointer<SetParamFloat64Delegate>(vtable.SetParamFloat64);
		_setParamStringDelegate = Marshal.GetDelegateForFunctionPointer<SetParamStringDelegate>(vtable.SetParamString);
		_setParamDateTimeDelegate = Marshal.GetDelegateForFunctionPointer<SetParamDateTimeDelegate>(vtable.SetParamDateTime);
		_clearDelegate = Marshal.GetDelegateForFunctionPointer<ClearDelegate>(vtable.Clear);
		_setParamBinaryDelegate = Marshal.GetDelegateForFunctionPointer<SetParamBinaryDelegate>(vtable.SetParamBinary);
		_setParamUuidDelegate = Marshal.GetDelegateForFunctionPointer<SetParamUuidDelegate>(vtable.SetParamUuid);
		_setParamInt64Delegate = Marshal.GetDelegateForFunctionPointer<SetParamInt64Delegate>(vtable.SetParamInt64);
		_setParamFloat32Delegate = Marshal.GetDelegateForFunctionPointer<SetParamFloat32Delegate>(vtable.SetParamFloat32);
	}

	/// <summary>
	/// Each out-code method passes the native instance first and its arguments unchanged, then
	/// leaves the error code exactly as the native function reports it. The null-forgiving operator
	/// assumes the base constructor filled instance.
	/// </summary>
	public void SetParamInt32(string name, int value, out Errc ec) => _setParamInt32Delegate(_interop.instance!, name, value, out ec);
	public void SetParamFloat64(string name, double value, out Errc ec) => _setParamFloat64Delegate(_interop.instance!, name, value, out ec);
	public void SetParamString(string name, string value, out Errc ec) => _setParamStringDelegate(_interop.instance!, name, value, out ec);
	/// <summary>
	/// The DateTime goes through the explicit UnixTimestamp conversion before the call, so the
	/// native side receives that type and not the managed DateTime.
	/// </summary>
	public void SetParamDateTime(string name, DateTime value, out Errc ec) => _setParamDateTimeDelegate(_interop.instance!, name, (UnixTimestamp)value, out ec);
	public void Clear(out Errc ec) => _clearDelegate(_interop.instance!, out ec);
	/// <summary>
	/// The pointer and size are passed as given and nothing is copied here, so the memory behind
	/// value has to stay valid until the call returns.
	/// </summary>
	public void SetParamBinary(string name, nint value, uint size, out Errc ec) => _setParamBinaryDelegate(_interop.instance!, name, value, size, out ec);
	/// <summary>
	/// The Guid is converted to GuidMarshal by its explicit conversion before it crosses to native
	/// code.
	/// </summary>
	public void SetParamUuid(string name, Guid value, out Errc ec) => _setParamUuidDelegate(_interop.instance!, name, (GuidMarshal)value, out ec);
	public void SetParamInt64(string name, long value, out Errc ec) => _setParamInt64Delegate(_interop.instance!, name, value, out ec);
	public void SetParamFloat32(string name, float value, out Errc ec) => _setParamFloat32Delegate(_interop.instance!, name, value, out ec);

	/// <summary>
	/// The overloads without ec call the out-code form, then hand the code to Errc.ThrowError
	/// instead of returning it to the caller.
	/// </summary>
	public void SetParamInt32(string name, int value) { Errc ec; SetParamInt32(name, value, out ec); Errc.ThrowError(ec); }
	public void SetParamFloat64(string name, double value) { Errc ec; SetParamFloat64(name, value, out ec); Errc.ThrowError(ec); }
	public void SetParamString(string name, string value) { Errc ec; SetParamString(name, value, out ec); Errc.ThrowError(ec); }
	public void SetParamDateTime(string name, DateTime value) { Errc ec; SetParamDateTime(name, value, out ec); Errc.ThrowError(ec); }
	public void Clear() { Errc ec; Clear(out ec); Errc.ThrowError(ec); }
	public void SetParamBinary(string name, nint value, uint size) { Errc ec; SetParamBinary(name, value, size, out ec); Errc.ThrowError(ec); }
	public void SetParamUuid(string name, Guid value) { Errc ec; SetParamUuid(name, value, out ec); Errc.ThrowError(ec); }
	public void SetParamInt64(string name, long value) { Errc ec; SetParamInt64(name, value, out ec); Errc.ThrowError(ec); }
	public void SetParamFloat32(string name, float value) { Errc ec; SetParamFloat32(name, value, out ec); Errc.ThrowError(ec); }

	/// <summary>
	/// Delegates for methods on the SqlParams virtual table.
	/// </summary>
	private Drasazo.Interop.SqlParamsMethodsTable.SetParamInt32Delegate _setParamInt32Delegate;
	private Drasazo.Interop.SqlParamsMethodsTable.SetParamFloat64Delegate _setParamFloat64Delegate;
	private Drasazo.Interop.SqlParamsMethodsTable.SetParamStringDelegate _setParamStringDelegate;
	private Drasazo.Interop.SqlParamsMethodsTable.SetParamDateTimeDelegate _setParamDateTimeDelegate;
	private Drasazo.Interop.SqlParamsMethodsTable.ClearDelegate _clearDelegate;
	private Drasazo.Interop.SqlParamsMethodsTable.SetParamBinaryDelegate _setParamBinaryDelegate;
	private Drasazo.Interop.SqlParamsMethodsTable.SetParamUuidDelegate _setParamUuidDelegate;
	private Drasazo.Interop.SqlParamsMethodsTable.SetParamInt64Delegate _setParamInt64Delegate;
	private Drasazo.Interop.SqlParamsMethodsTable.SetParamFloat32Delegate _setParamFloat32Delegate;

}

/// <summary>
/// Lets code holding an Arg&lt;SqlParamsMarshal&gt; call each SqlParams method directly. Every
/// extension forwards to marshalObject with the same arguments, in both the throwing and the
/// out-code form.
/// </summary>
public static class SqlParamsMarshalArgExtensions
{
	public static void SetParamInt32(this Arg<SqlParamsMarshal> arg, string name, int value) => arg.marshalObject.SetParamInt32(name, value);
	public static void SetParamInt32(this Arg<SqlParamsMarshal> arg, string name, int value, out Errc ec) => arg.marshalObject.SetParamInt32(name, value, out ec);

	public static void SetParamFloat64(this Arg<SqlParamsMarshal> arg, string name, double value) => arg.marshalObject.SetParamFloat64(name, value);
	public static void SetParamFloat64(this Arg<SqlParamsMarshal> arg, string name, double value, out Errc ec) => arg.marshalObject.SetParamFloat64(name, value, out ec);

	public static void SetParamString(this Arg<SqlParamsMarshal> arg, string name, string value) => arg.marshalObject.SetParamString(name, value);
	public static void SetParamString(this Arg<SqlParamsMarshal> arg, string name, string value, out Errc ec) => arg.marshalObject.SetParamString(name, value, out ec);

	public static void SetParamDateTime(this Arg<SqlParamsMarshal> arg, string name, DateTime value) => arg.marshalObject.SetParamDateTime(name, value);
	public static void SetParamDateTime(this Arg<SqlParamsMarshal> arg, string name, DateTime value, out Errc ec) => arg.marshalObject.SetParamDateTime(name, value, out ec);

	public static void Clear(this Arg<SqlParamsMarshal> arg) => arg.marshalObject.Clear();
	public static void Clear(this Arg<SqlParamsMarshal> arg, out Errc ec) => arg.marshalObject.Clear(out ec);

	public static void SetParamBinary(this Arg<SqlParamsMarshal> arg, string name, nint value, uint size) => arg.marshalObject.SetParamBinary(name, value, size);
	public static void SetParamBinary(this Arg<SqlParamsMarshal> arg, string name, nint value, uint size, out Errc ec) => arg.marshalObject.SetParamBinary(name, value, size, out ec);

	public static void SetParamUuid(this Arg<SqlParamsMarshal> arg, string name, Guid value) => arg.marshalObject.SetParamUuid(name, value);
	public static void SetParamUuid(this Arg<SqlParamsMarshal> arg, string name, Guid value, out Errc ec) => arg.marshalObject.SetParamUuid(name, value, out ec);

	public static void SetParamInt64(this Arg<SqlParamsMarshal> arg, string name, long value) => arg.marshalObject.SetParamInt64(name, value);
	public static void SetParamInt64(this Arg<SqlParamsMarshal> arg, string name, long value, out Errc ec) => arg.marshalObject.SetParamInt64(name, value, out ec);

	public static void SetParamFloat32(this Arg<SqlParamsMarshal> arg, string name, float value) => arg.marshalObject.SetParamFloat32(name, value);
	public static void SetParamFloat32(this Arg<SqlParamsMarshal> arg, string name, float value, out Errc ec) => arg.marshalObject.SetParamFloat32(name, value, out ec);
}

/// <summary>
/// A custom marshaler for handling conversion between SqlParams and SqlParamsMarshal.
/// </summary>
public class SqlParamsMarshaler : ICustomMarshaler
{
	/// <summary>
	/// A single shared instance is created once when the type initialises, and GetInstance returns
	/// it whenever the runtime asks for the marshaler.
	/// </summary>
	private static ICustomMarshaler marshaler = new SqlParamsMarshaler();

	/// <summary>
	/// The cookie is ignored, so every marshaling site that names this marshaler shares one
	/// instance.
	/// </summary>
	public static ICustomMarshaler GetInstance(string cookie)
	{
		return marshaler;
	}

	/// <summary>
	/// Both clean-up methods do nothing, so this marshaler releases neither the managed wrapper nor
	/// the native pointer after a call.
	/// </summary>
	public void CleanUpManagedData(object managedObj)
	{
	}

	public void CleanUpNativeData(nint pNativeData)
	{
	}

	/// <summary>
	/// Returning -1 tells the runtime that this marshaler does not handle a fixed-size value type.
	/// </summary>
	public int GetNativeDataSize()
	{
		return -1;
	}

	public nint MarshalManagedToNative(object managedObj)
	{
		// An Arg wrapper is unwrapped to its marshalObject. Anything else must be a
		// SqlParamsMarshal, or the cast throws InvalidCastException, and a null argument throws
		// when InteropPtr is read.
		if(managedObj is Arg<SqlParamsMarshal> argSqlParamsMarshal)
		{
			return argSqlParamsMarshal.marshalObject.InteropPtr;
		}

		return ((SqlParamsMarshal)managedObj).InteropPtr;
	}

	public object MarshalNativeToManaged(nint pNativeData)
	{
		// Each native pointer produces a new wrapper built with addRef left false, and that
		// wrapper's constructor reads the virtual table straight away.
		return new SqlParamsMarshal(pNativeData);
	}
}

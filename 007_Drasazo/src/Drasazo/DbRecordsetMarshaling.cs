/*
 * Gives managed code two ways to reach a native recordset and its enumerator. The extension class
 * lets an Arg<DbRecordsetMarshal> wrapper be used as if it were the recordset. Each method reads
 * the wrapper's marshalObject and calls the method of the same name with the same arguments, so
 * the wrapper adds no behavior of its own. The two ICustomMarshaler classes convert between these
 * managed wrappers and raw interop pointers at a native boundary. Outgoing, a wrapper or Arg is
 * reduced to its InteropPtr; incoming, a pointer is wrapped in a new managed object.
 */
using System.Runtime.InteropServices;
using Drasazo.Interop;

namespace Drasazo;

/// <summary>
/// Operations come in pairs. The overload without ec leaves error handling to the wrapped object's
/// matching method, and the overload with out ec hands the error code back to the caller unchanged.
/// </summary>
public static class DbRecordsetMarshalArgExtensions
{
    public static uint FieldsCount(this Arg<DbRecordsetMarshal> arg) => arg.marshalObject.FieldsCount();

    public static uint FieldsCount(this Arg<DbRecordsetMarshal> arg, out Errc ec) => arg.marshalObject.FieldsCount(out ec);

    /// <summary>
    /// Index lookups take a uint, so a negative position cannot be passed; any range check on the
    /// index is left to the wrapped object.
    /// </summary>
    public static StringMarshal FieldNameByIndex(this Arg<DbRecordsetMarshal> arg, uint index) =>
        arg.marshalObject.FieldNameByIndex(index);

    public static StringMarshal FieldNameByIndex(this Arg<DbRecordsetMarshal> arg, uint index, out Errc ec) =>
        arg.marshalObject.FieldNameByIndex(index, out ec);

    /// <summary>
    /// Name lookups pass the string through untouched, so the wrapped object decides how a missing
    /// or null name is treated.
    /// </summary>
    public static bool IsFieldExist(this Arg<DbRecordsetMarshal> arg, string name) =>
        arg.marshalObject.IsFieldExist(name);

    public static bool IsFieldExist(this Arg<DbRecordsetMarshal> arg, string name, out Errc ec) =>
        arg.marshalObject.IsFieldExist(name, out ec);

    public static TypesT GetFieldTypeByName(this Arg<DbRecordsetMarshal> arg, string name) =>
        arg.marshalObject.GetFieldTypeByName(name);

    public static TypesT GetFieldTypeByName(this Arg<DbRecordsetMarshal> arg, string name, out Errc ec) =>
        arg.marshalObject.GetFieldTypeByName(name, out ec);

    public static TypesT GetFieldTypeByIndex(this Arg<DbRecordsetMarshal> arg, uint index) =>
        arg.marshalObject.GetFieldTypeByIndex(index);

    public static TypesT GetFieldTypeByIndex(this Arg<DbRecordsetMarshal> arg, uint index, out Errc ec) =>
        arg.marshalObject.GetFieldTypeByIndex(index, out ec);

    public static uint GetFieldSize(this Arg<DbRecordsetMarshal> arg, string name) =>
        arg.marshalObject.GetFieldSize(name);

    public static uint GetFieldSize(this Arg<DbRecordsetMarshal> arg, string name, out Errc ec) =>
        arg.marshalObject.GetFieldSize(name, out ec);

    /// <summary>
    /// GetFieldSize addresses the field by name and GetFieldSizeByIndex by position; both forward
    /// to the method of the same name.
    /// </summary>
    public static uint GetFieldSizeByIndex(this Arg<DbRecordsetMarshal> arg, uint index) =>
        arg.marshalObject.GetFieldSizeByIndex(index);

    public static uint GetFieldSizeByIndex(this Arg<DbRecordsetMarshal> arg, uint index, out Errc ec) =>
        arg.marshalObject.GetFieldSizeByIndex(index, out ec);

    public static int GetInt32(this Arg<DbRecordsetMarshal> arg, string name) => arg.marshalObject.GetInt32(name);

    public static int GetInt32(this Arg<DbRecordsetMarshal> arg, string name, out Errc ec) =>
        arg.marshalObject.GetInt32(name, out ec);

    public static double GetFloat64(this Arg<DbRecordsetMarshal> arg, string name) => arg.marshalObject.GetFloat64(name);

    public static double GetFloat64(this Arg<DbRecordsetMarshal> arg, string name, out Errc ec) =>
        arg.marshalObject.GetFloat64(name, out ec);

    /// <summary>
    /// Text comes back as StringMarshal rather than string, so turning it into a managed string is
    /// left to the caller.
    /// </summary>
    public static StringMarshal GetString(this Arg<DbRecordsetMarshal> arg, string name) =>
        arg.marshalObject.GetString(name);

    public static StringMarshal GetString(this Arg<DbRecordsetMarshal> arg, string name, out Errc ec) =>
        arg.marshalObject.GetString(name, out ec);

    public static Guid GetUuid(this Arg<DbRecordsetMarshal> arg, string name) => arg.marshalObject.GetUuid(name);

    public static Guid GetUuid(this Arg<DbRecordsetMarshal> arg, string name, out Errc ec) =>
        arg.marshalObject.GetUuid(name, out ec);

    /// <summary>
    /// The caller supplies the destination pointer for the binary value and it is forwarded as is,
    /// so the caller owns that memory and must keep it valid for the call.
    /// </summary>
    public static void GetBinary(this Arg<DbRecordsetMarshal> arg, string name, IntPtr binary) =>
        arg.marshalObject.GetBinary(name, binary);

    public static void GetBinary(this Arg<DbRecordsetMarshal> arg, string name, IntPtr binary, out Errc ec) =>
        arg.marshalObject.GetBinary(name, binary, out ec);

    public static float GetFloat32(this Arg<DbRecordsetMarshal> arg, string name) => arg.marshalObject.GetFloat32(name);

    public static float GetFloat32(this Arg<DbRecordsetMarshal> arg, string name, out Errc ec) =>
        arg.marshalObject.GetFloat32(name, out ec);

    public static DateTime GetDateTime(this Arg<DbRecordsetMarshal> arg, string name) =>
        arg.marshalObject.GetDateTime(name);

    public static DateTime GetDateTime(this Arg<DbRecordsetMarshal> arg, string name, out Errc ec) =>
        arg.marshalObject.GetDateTime(name, out ec);

    /// <summary>
    /// The ByIndex readers repeat the typed readers above, addressing the column by position
    /// instead of by name.
    /// </summary>
    public static int GetInt32ByIndex(this Arg<DbRecordsetMarshal> arg, uint index) =>
        arg.marshalObject.GetInt32ByIndex(index);

    public static int GetInt32ByIndex(this Arg<DbRecordsetMarshal> arg, uint index, out Errc ec) =>
        arg.marshalObject.GetInt32ByIndex(index, out ec);

    public static StringMarshal GetStringByIndex(this Arg<DbRecordsetMarshal> arg, uint index) =>
        arg.marshalObject.GetStringByIndex(index);

    public static StringMarshal GetStringByIndex(this Arg<DbRecordsetMarshal> arg, uint index, out Errc ec) =>
        arg.marshalObject.GetStringByIndex(index, out ec);

    public static double GetFloat64ByIndex(this Arg<DbRecordsetMarshal> arg, uint index) =>
        arg.marshalObject.GetFloat64ByIndex(index);

    public static double GetFloat64ByIndex(this Arg<DbRecordsetMarshal> arg, uint index, out Errc ec) =>
        arg.marshalObject.GetFloat64ByIndex(index, out ec);

    public static Guid GetUuidByIndex(this Arg<DbRecordsetMarshal> arg, uint index) =>
        arg.marshalObject.GetUuidByIndex(index);

    public static Guid GetUuidByIndex(this Arg<DbRecordsetMarshal> arg, uint index, out Errc ec) =>
        arg.marshalObject.GetUuidByIndex(index, out ec);

    public static void GetBinaryByIndex(this Arg<DbRecordsetMarshal> arg, uint index, IntPtr binary) =>
        arg.marshalObject.GetBinaryByIndex(index, binary);

    public static void GetBinaryByIndex(this Arg<DbRecordsetMarshal> arg, uint index, IntPtr binary, out Errc ec) =>
        arg.marshalObject.GetBinaryByIndex(index, binary, out ec);

    public static float GetFloat32ByIndex(this Arg<DbRecordsetMarshal> arg, uint index) =>
        arg.marshalObject.GetFloat32ByIndex(index);

    public static float GetFloat32ByIndex(this Arg<DbRecordsetMarshal> arg, uint index, out Errc ec) =>
        arg.marshalObject.GetFloat32ByIndex(index, out ec);

    public static DateTime GetDateTimeByIndex(this Arg<DbRecordsetMarshal> arg, uint index) =>
        arg.marshalObject.GetDateTimeByIndex(index);

    public static DateTime GetDateTimeByIndex(this Arg<DbRecordsetMarshal> arg, uint index, out Errc ec) =>
        arg.marshalObject.GetDateTimeByIndex(index, out ec);

    /// <summary>
    /// Update and Close pass nothing but the call itself to the wrapped object.
    /// </summary>
    public static void Update(this Arg<DbRecordsetMarshal> arg) => arg.marshalObject.Update();

    public static void Update(this Arg<DbRecordsetMarshal> arg, out Errc ec) => arg.marshalObject.Update(out ec);

    public static void Close(this Arg<DbRecordsetMarshal> arg) => arg.marshalObject.Close();

    public static void Close(this Arg<DbRecordsetMarshal> arg, out Errc ec) => arg.marshalObject.Close(out ec);
}

/// <summary>
/// The runtime obtains a custom marshaler through the static GetInstance(string) method. Here the
/// cookie is ignored and one shared instance is returned, so the class must hold no per-call state.
/// </summary>
public class DbRecordsetMarshaler : ICustomMarshaler
{
    private static ICustomMarshaler marshaler = new DbRecordsetMarshaler();
    public static ICustomMarshaler GetInstance(string cookie) => marshaler;

    /// <summary>
    /// Both cleanup hooks are empty, so this marshaler frees no memory and releases nothing on
    /// either side of the boundary.
    /// </summary>
    public void CleanUpManagedData(object managedObj) { }

    public void CleanUpNativeData(IntPtr pNativeData) { }

    /// <summary>
    /// Returns -1, which tells the runtime that no fixed native size applies to this data.
    /// </summary>
    public int GetNativeDataSize() => -1;

    /// <summary>
    /// Accepts either an Arg wrapper or a bare DbRecordsetMarshal and returns the native pointer it
    /// holds. The Arg case is unwrapped first, and any other type fails the cast below with
    /// InvalidCastException.
    /// </summary>
    public IntPtr MarshalManagedToNative(object ManagedObj)
    {
        if (ManagedObj is Arg<DbRecordsetMarshal> arg)
        {
            return arg.marshalObject.InteropPtr;
        }
        return ((DbRecordsetMarshal)ManagedObj).InteropPtr;
    }

    /// <summary>
    /// Each incoming pointer gets a fresh wrapper with no caching, so the same pointer marshaled
    /// twice yields two distinct managed objects.
    /// </summary>
    public object MarshalNativeToManaged(IntPtr pNativeData) => new DbRecordsetMarshal(pNativeData);
}
  
/// <summary>
/// Follows the same pattern as DbRecordsetMarshaler, but for the recordset enumerator wrapper.
/// </summary>
public class DbRecordsetEnumeratorMarshaler : ICustomMarshaler
{
    private static ICustomMarshaler marshaler = new DbRecordsetEnumeratorMarshaler();
    public static ICustomMarshaler GetInstance(string cookie) => marshaler;

    public void CleanUpManagedData(object managedObj) { }

    public void CleanUpNativeData(IntPtr pNativeData) { }

    public int GetNativeDataSize() => -1;

    /// <summary>
    /// Unwraps an Arg first, and otherwise casts to DbRecordsetEnumeratorMarshal; any other type
    /// throws InvalidCastException.
    /// </summary>
    public IntPtr MarshalManagedToNative(object ManagedObj)
    {
        if (ManagedObj is Arg<DbRecordsetEnumeratorMarshal> arg)
        {
            return arg.marshalObject.InteropPtr;
        }
        return ((DbRecordsetEnumeratorMarshal)ManagedObj).InteropPtr;
    }

    public object MarshalNativeToManaged(IntPtr pNativeData) => new DbRecordsetEnumeratorMarshal(pNativeData);
}

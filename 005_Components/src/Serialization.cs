/*
 * Exposes a native serialization object, which holds a source type string, a source id GUID and a
 * data string, to managed code. ICmSerialization declares the error-code form of each accessor.
 * CmSerializationMarshal implements it by calling function pointers read from the native vtable,
 * and adds overloads that pass the error code to Errc.ThrowError. Arg extensions forward to the
 * wrapper, and CmSerializationMarshaler converts wrappers to and from native pointers for
 * custom-marshaled signatures. A wrapper must be built over a valid interface pointer, because its
 * constructor reads the vtable immediately.
 */
using System.Runtime.InteropServices;
using Drasazo;
using Components.Interop;

namespace Components;
/// <summary>
/// This GUID is the interface id that Iid returns.
/// </summary>
[Guid("DEB68E0A-D7A7-3643-8372-ADE4BE22BCB0")]
public interface ICmSerialization : IBase {
  StringMarshal GetSourceType(out Errc ec);
  Guid GetSourceId(out Errc ec);
  StringMarshal GetData(out Errc ec);
  void SetSourceId(Guid id, out Errc ec);
  void SetSourceType(string text, out Errc ec);
  void SetData(string data, out Errc ec);
  /// <summary>
  /// Reads the GuidAttribute above by reflection on each call, so the id is written in one place;
  /// Guid.Empty is the fallback when no attribute is found. The new modifier hides the Iid
  /// inherited from IBase.
  /// </summary>
  public new static Guid Iid() {
    var attribute = (GuidAttribute?)Attribute.GetCustomAttribute(typeof(ICmSerialization), typeof(GuidAttribute));
    if (attribute != null) {
      return Guid.Parse(attribute.Value);
    }
    return Guid.Empty;
  }
}

/// <summary>
/// Every delegate call passes _interop.instance as its first argument, followed by the method's own
/// parameters.
/// </summary>
public class CmSerializationMarshal : BaseMarshal, ICmSerialization {
  /// <summary>
  /// These six delegates are bound once in the constructor and reused for every call on this
  /// wrapper.
  /// </summary>
  private CmSerializationMethodsTable.GetSourceTypeDelegate _getSourceTypeDelegate;
  private CmSerializationMethodsTable.GetSourceIdDelegate _getSourceIdDelegate;
  private CmSerializationMethodsTable.GetDataDelegate _getDataDelegate;
  private CmSerializationMethodsTable.SetSourceIdDelegate _setSourceIdDelegate;
  private CmSerializationMethodsTable.SetSourceTypeDelegate _setSourceTypeDelegate;
  private CmSerializationMethodsTable.SetDataDelegate _setDataDelegate;

  /// <summary>
  /// Reads the vtable layout from the address in _interop.VTable and turns each of its six slots
  /// into a typed delegate. addRef defaults to false, which is the value CmSerializationMarshaler
  /// relies on for incoming pointers.
  /// </summary>
  public CmSerializationMarshal(IntPtr interopPtr, bool addRef = false) : base(interopPtr, addRef) {
    var vtable = Marshal.PtrToStructure<CmSerializationVTable>(_interop.VTable);
    _getSourceTypeDelegate = Marshal.GetDelegateForFunctionPointer<CmSerializationMethodsTable.GetSourceTypeDelegate>(vtable.GetSourceType);
    _getSourceIdDelegate = Marshal.GetDelegateForFunctionPointer<CmSerializationMethodsTable.GetSourceIdDelegate>(vtable.GetSourceId);
    _getDataDelegate = Marshal.GetDelegateForFunctionPointer<CmSerializationMethodsTable.GetDataDelegate>(vtable.GetData);
    _setSourceIdDelegate = Marshal.GetDelegateForFunctionPointer<CmSerializationMethodsTable.SetSourceIdDelegate>(vtable.SetSourceId);
    _setSourceTypeDelegate = Marshal.GetDelegateForFunctionPointer<CmSerializationMethodsTable.SetSourceTypeDelegate>(vtable.SetSourceType);
    _setDataDelegate = Marshal.GetDelegateForFunctionPointer<CmSerializationMethodsTable.SetDataDelegate>(vtable.SetData);
  }

  /// <summary>
  /// Returns the native code in ec without checking it; the caller decides how to handle a failure.
  /// </summary>
  public StringMarshal GetSourceType(out Errc ec) {
    return _getSourceTypeDelegate(_interop.instance, out ec);
  }

  /// <summary>
  /// Throwing form: the result is fetched first, then ec goes to Errc.ThrowError, and the result is
  /// returned only if that call returns. The other plain overloads follow the same order.
  /// </summary>
  public StringMarshal GetSourceType() {
    Errc ec;
    var result = GetSourceType(out ec);
    Errc.ThrowError(ec);
    return result;
  }

  public Guid GetSourceId(out Errc ec) {
    // The delegate's result is converted to System.Guid by an explicit cast.
    return (Guid)_getSourceIdDelegate(_interop.instance, out ec);
  }

  public Guid GetSourceId() {
    Errc ec;
    var result = GetSourceId(out ec);
    Errc.ThrowError(ec);
    return result;
  }

  public StringMarshal GetData(out Errc ec) {
    return _getDataDelegate(_interop.instance, out ec);
  }

  public StringMarshal GetData() {
    Errc ec;
    var result = GetData(out ec);
    Errc.ThrowError(ec);
    return result;
  }

  public void SetSourceId(Guid id, out Errc ec) {
    // The reverse conversion: id is cast to GuidMarshal before it crosses to native code.
    _setSourceIdDelegate(_interop.instance, (GuidMarshal)id, out ec);
  }

  public void SetSourceId(Guid id) {
    Errc ec;
    SetSourceId(id, out ec);
    Errc.ThrowError(ec);
  }

  public void SetSourceType(string text, out Errc ec) {
    // text is handed to the delegate as a managed string; its native form is governed by the
    // delegate's declaration.
    _setSourceTypeDelegate(_interop.instance, text, out ec);
  }

  public void SetSourceType(string text) {
    Errc ec;
    SetSourceType(text, out ec);
    Errc.ThrowError(ec);
  }

  public void SetData(string data, out Errc ec) {
    _setDataDelegate(_interop.instance, data, out ec);
  }

  public void SetData(string data) {
    Errc ec;
    SetData(data, out ec);
    Errc.ThrowError(ec);
  }
}

/// <summary>
/// Same forwarding pattern as the wrapper's overloads, so an Arg can be used wherever a
/// CmSerializationMarshal method is wanted.
/// </summary>
public static class CmSerializationMarshalArgExtensions {
  public static StringMarshal GetSourceType(this Arg<CmSerializationMarshal> arg) => arg.marshalObject.GetSourceType();
  public static StringMarshal GetSourceType(this Arg<CmSerializationMarshal> arg, out Errc ec) => arg.marshalObject.GetSourceType(out ec);
  public static Guid GetSourceId(this Arg<CmSerializationMarshal> arg) => arg.marshalObject.GetSourceId();
  public static Guid GetSourceId(this Arg<CmSerializationMarshal> arg, out Errc ec) => arg.marshalObject.GetSourceId(out ec);
  public static StringMarshal GetData(this Arg<CmSerializationMarshal> arg) => arg.marshalObject.GetData();
  public static StringMarshal GetData(this Arg<CmSerializationMarshal> arg, out Errc ec) => arg.marshalObject.GetData(out ec);
  public static void SetSourceId(this Arg<CmSerializationMarshal> arg, Guid id) => arg.marshalObject.SetSourceId(id);
  public static void SetSourceId(this Arg<CmSerializationMarshal> arg, Guid id, out Errc ec) => arg.marshalObject.SetSourceId(id, out ec);
  public static void SetSourceType(this Arg<CmSerializationMarshal> arg, string text) => arg.marshalObject.SetSourceType(text);
  public static void SetSourceType(this Arg<CmSerializationMarshal> arg, string text, out Errc ec) => arg.marshalObject.SetSourceType(text, out ec);
  public static void SetData(this Arg<CmSerializationMarshal> arg, string data) => arg.marshalObject.SetData(data);
  public static void SetData(this Arg<CmSerializationMarshal> arg, string data, out Errc ec) => arg.marshalObject.SetData(data, out ec);
}

/// <summary>
/// Identical in shape to CmProgressDialogMarshaler, but for serialization wrappers; the shared
/// instance, empty clean-up and cast rules are the same.
/// </summary>
public class CmSerializationMarshaler : ICustomMarshaler {
  private static ICustomMarshaler marshaler = new CmSerializationMarshaler();
  public static ICustomMarshaler GetInstance(string cookie) => marshaler;
  public void CleanUpManagedData(object managedObj) { }
  public void CleanUpNativeData(IntPtr pNativeData) { }
  public int GetNativeDataSize() => throw new NotImplementedException();
  public IntPtr MarshalManagedToNative(object ManagedObj) {
    if (ManagedObj is Arg<CmSerializationMarshal> arg) return arg.marshalObject.InteropPtr;
    else return ((CmSerializationMarshal)ManagedObj).InteropPtr;
  }
  /// <summary>
  /// Wraps the incoming pointer with addRef left at its default of false, producing a new wrapper
  /// on each call.
  /// </summary>
  public object MarshalNativeToManaged(IntPtr pNativeData) => new CmSerializationMarshal(pNativeData);
}

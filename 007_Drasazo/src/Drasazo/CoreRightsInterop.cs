/*
 * Wraps a native rights object so managed code can call it. ICoreRights declares the calls.
 * CoreRightsMarshal reads the native vtable once, in its constructor, and binds each slot to a
 * delegate. Each method then passes the native instance pointer to its delegate. Every call comes
 * in two forms: one returns the native error code through ec, and the other passes that code to
 * Errc.ThrowError. CoreRightsMarshalArgExtensions lets an Arg wrapper be used directly, and
 * CoreRightsMarshaler converts between the wrapper and raw pointers for the runtime.
 */
using System;
using System.Runtime.InteropServices;

namespace Drasazo;

/// <summary>
/// Each extension forwards to the wrapped marshalObject. Members come in pairs: one overload takes
/// an out ec, and the other reports errors the way the matching method on CoreRightsMarshal does.
/// </summary>
public static class CoreRightsMarshalArgExtensions {
  public static Guid GetId(this Arg<CoreRightsMarshal> arg) => arg.marshalObject.GetId();
  public static Guid GetId(this Arg<CoreRightsMarshal> arg, out Errc ec) => arg.marshalObject.GetId(out ec);
  public static StringMarshal GetPermissions(this Arg<CoreRightsMarshal> arg) => arg.marshalObject.GetPermissions();
  public static StringMarshal GetPermissions(this Arg<CoreRightsMarshal> arg, out Errc ec) => arg.marshalObject.GetPermissions(out ec);
  public static void SetPermissions(this Arg<CoreRightsMarshal> arg, string perms) => arg.marshalObject.SetPermissions(perms);
  public static void SetPermissions(this Arg<CoreRightsMarshal> arg, string perms, out Errc ec) => arg.marshalObject.SetPermissions(perms, out ec);
  public static void Update(this Arg<CoreRightsMarshal> arg) => arg.marshalObject.Update();
  public static void Update(this Arg<CoreRightsMarshal> arg, out Errc ec) => arg.marshalObject.Update(out ec);
  public static CoreObjectMarshal GetOwner(this Arg<CoreRightsMarshal> arg) => arg.marshalObject.GetOwner();
  public static CoreObjectMarshal GetOwner(this Arg<CoreRightsMarshal> arg, out Errc ec) => arg.marshalObject.GetOwner(out ec);
}

/// <summary>
/// The runtime reaches this marshaler through the static GetInstance and always receives the same
/// instance, so the marshaler must not keep per-call state.
/// </summary>
public class CoreRightsMarshaler : ICustomMarshaler {
  private static ICustomMarshaler marshaler = new CoreRightsMarshaler();

  /// <summary>
  /// The cookie is ignored, so every use shares one marshaler.
  /// </summary>
  public static ICustomMarshaler GetInstance(string cookie) => CoreRightsMarshaler.marshaler;

  //Not used. Just to satisfy interface
  public void CleanUpManagedData(Object managedObj) { }

  //Not used. Just to satisfy interface
  public void CleanUpNativeData(IntPtr pNativeData) { }

  //Not Implemented. Just to satisfy interface
  public Int32 GetNativeDataSize() => throw new NotImplementedException();

  /// <summary>
  /// Accepts either an Arg&lt;CoreRightsMarshal&gt; or a bare CoreRightsMarshal. Any other type
  /// fails the cast on the last line with InvalidCastException. A null argument passes the cast and
  /// then throws NullReferenceException when InteropPtr is read.
  /// </summary>
  public IntPtr MarshalManagedToNative(Object ManagedObj) {
    var arg = ManagedObj as Arg<CoreRightsMarshal>;
    if (arg is not null) return arg.marshalObject.InteropPtr;

    return ((CoreRightsMarshal)ManagedObj).InteropPtr;
  }

  /// <summary>
  /// Each native pointer gets a new wrapper, built with the default addRef of false. Two calls that
  /// return the same native object therefore give two separate wrappers.
  /// </summary>
  public Object MarshalNativeToManaged(IntPtr pNativeData) => new CoreRightsMarshal(pNativeData);
}


[Guid("0183A737-90AF-3F15-936D-6E8ECE6CE6E1")]
public interface ICoreRights : IBase {
  Guid GetId(out Errc ec);
  StringMarshal GetPermissions(out Errc ec);
  void SetPermissions(string perms, out Errc ec);
  void Update(out Errc ec);
  CoreObjectMarshal GetOwner(out Errc ec);

  /// <summary>
  /// Reads the GuidAttribute on ICoreRights by reflection and parses it. While that attribute stays
  /// on the interface, the Guid.Empty branch is not reached.
  /// </summary>
  public static Guid Iid() {
    var attribute = (GuidAttribute)Attribute.GetCustomAttribute(typeof(ICoreRights), typeof(GuidAttribute));
    if (attribute is not null) return Guid.Parse(attribute.Value);
    return Guid.Empty;
  }
}

/// <summary>
/// All five delegates are bound in the constructor. After that, every call goes through a cached
/// delegate and never rereads the vtable.
/// </summary>
public class CoreRightsMarshal : BaseMarshal, ICoreRights {
  Interop.CoreRightsMethodsTable.GetIdDelegate _getIdDelegate;
  Interop.CoreRightsMethodsTable.GetPermissionsDelegate _getPermissionsDelegate;
  Interop.CoreRightsMethodsTable.SetPermissionsDelegate _setPermissionsDelegate;
  Interop.CoreRightsMethodsTable.UpdateDelegate _updateDelegate;
  Interop.CoreRightsMethodsTable.GetOwnerDelegate _getOwnerDelegate;

  public CoreRightsMarshal(nint interopPtr, bool addRef = false) : base(interopPtr, addRef) {
    // PtrToStructure copies the native vtable into CoreRightsVTable. That struct's field order
    // must match the native slot order, or each delegate would be bound to the wrong function.
    var vTable = Marshal.PtrToStructure<Interop.CoreRightsVTable>(_interop.VTable);
    _getIdDelegate = Marshal.GetDelegateForFunctionPointer<Interop.CoreRightsMethodsTable.GetIdDelegate>(vTable.GetId);
    _getPermissionsDelegate = Marshal.GetDelegateForFunctionPointer<Interop.CoreRightsMethodsTable.GetPermissionsDelegate>(vTable.GetPermissions);
    _setPermissionsDelegate = Marshal.GetDelegateForFunctionPointer<Interop.CoreRightsMethodsTable.SetPermissionsDelegate>(vTable.SetPermissions);
    _updateDelegate = Marshal.GetDelegateForFunctionPointer<Interop.CoreRightsMethodsTable.UpdateDelegate>(vTable.Update);
    _getOwnerDelegate = Marshal.GetDelegateForFunctionPointer<Interop.CoreRightsMethodsTable.GetOwnerDelegate>(vTable.GetOwner);
  }

  public Guid GetId(out Errc ec) => (Guid)_getIdDelegate(_interop.instance, out ec);
  /// <summary>
  /// The throwing form calls the ec form first and then Errc.ThrowError. The result is returned
  /// only if ThrowError returns normally.
  /// </summary>
  public Guid GetId() { var result = GetId(out Errc ec); Errc.ThrowError(ec); return result; }
  public StringMarshal GetPermissions(out Errc ec) => _getPermissionsDelegate(_interop.instance, out ec);
  public StringMarshal GetPermissions() { var result = GetPermissions(out Errc ec); Errc.ThrowError(ec); return result; }
  public void SetPermissions(string perms, out Errc ec) => _setPermissionsDelegate(_interop.instance, perms, out ec);
  public void SetPermissions(string perms) { SetPermissions(perms, out Errc ec); Errc.ThrowError(ec); }
  public void Update(out Errc ec) => _updateDelegate(_interop.instance, out ec);
  public void Update() { Update(out Errc ec); Errc.ThrowError(ec); }
  public CoreObjectMarshal GetOwner(out Errc ec) => _getOwnerDelegate(_interop.instance, out ec);
  public CoreObjectMarshal GetOwner() { var result = GetOwner(out Errc ec); Errc.ThrowError(ec); return result; }
}

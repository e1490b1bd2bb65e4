using System;
using System.Runtime.InteropServices;

namespace Drasazo;

/// <summary>
/// Extension methods on Arg&lt;CoreObjectMarshal&gt; that forward every call to the wrapped
/// marshalObject. That lets code holding an Arg use the object API without unwrapping it. Members
/// come in pairs. One overload passes the native error code back through ec. The other takes no ec
/// and leaves error reporting to the matching method on the wrapped object.
/// </summary>
public static class CoreObjectMarshalArgExtensions {
  public static ParamsMarshal Params(this Arg<CoreObjectMarshal> arg) => arg.marshalObject.Params();
  public static ParamsMarshal Params(this Arg<CoreObjectMarshal> arg, out Errc ec) => arg.marshalObject.Params(out ec);
  public static StringMarshal GetTypeI(this Arg<CoreObjectMarshal> arg) => arg.marshalObject.GetTypeI();
  public static StringMarshal GetTypeI(this Arg<CoreObjectMarshal> arg, out Errc ec) => arg.marshalObject.GetTypeI(out ec);
  public static Guid GetId(this Arg<CoreObjectMarshal> arg) => arg.marshalObject.GetId();
  public static Guid GetId(this Arg<CoreObjectMarshal> arg, out Errc ec) => arg.marshalObject.GetId(out ec);
  public static StringMarshal GetName(this Arg<CoreObjectMarshal> arg) => arg.marshalObject.GetName();
  public static StringMarshal GetName(this Arg<CoreObjectMarshal> arg, out Errc ec) => arg.marshalObject.GetName(out ec);
  public static void SetName(this Arg<CoreObjectMarshal> arg, string name) => arg.marshalObject.SetName(name);
  public static void SetName(this Arg<CoreObjectMarshal> arg, string name, out Errc ec) => arg.marshalObject.SetName(name, out ec);
  public static ParamsCollectionMarshal GetAdditionalTable(this Arg<CoreObjectMarshal> arg, string tableName) => arg.marshalObject.GetAdditionalTable(tableName);
  public static ParamsCollectionMarshal GetAdditionalTable(this Arg<CoreObjectMarshal> arg, string tableName, out Errc ec) => arg.marshalObject.GetAdditionalTable(tableName, out ec);
  public static void Update(this Arg<CoreObjectMarshal> arg) => arg.marshalObject.Update();
  public static void Update(this Arg<CoreObjectMarshal> arg, out Errc ec) => arg.marshalObject.Update(out ec);
  public static CoreObjectMarshal GetParent(this Arg<CoreObjectMarshal> arg) => arg.marshalObject.GetParent();
  public static CoreObjectMarshal GetParent(this Arg<CoreObjectMarshal> arg, out Errc ec) => arg.marshalObject.GetParent(out ec);
  public static ObjectCollectionMarshal GetChildObjects(this Arg<CoreObjectMarshal> arg, string type) => arg.marshalObject.GetChildObjects(type);
  public static ObjectCollectionMarshal GetChildObjects(this Arg<CoreObjectMarshal> arg, string type, out Errc ec) => arg.marshalObject.GetChildObjects(type, out ec);
  public static CoreObjectMarshal CreateChildObject(this Arg<CoreObjectMarshal> arg, string type, string name) => arg.marshalObject.CreateChildObject(type, name);
  public static CoreObjectMarshal CreateChildObject(this Arg<CoreObjectMarshal> arg, string type, string name, out Errc ec) => arg.marshalObject.CreateChildObject(type, name, out ec);
  /// <summary>
  /// This overload names only the new parent, by type and id. The four-argument ChangeParent below
  /// also names the parent being left.
  /// </summary>
  public static void ChangeParent(this Arg<CoreObjectMarshal> arg, string type, Guid id) => arg.marshalObject.ChangeParent(type, id);
  public static void ChangeParent(this Arg<CoreObjectMarshal> arg, string type, Guid id, out Errc ec) => arg.marshalObject.ChangeParent(type, id, out ec);
  public static CoreObjectMarshal GetRootObject(this Arg<CoreObjectMarshal> arg) => arg.marshalObject.GetRootObject();
  public static CoreObjectMarshal GetRootObject(this Arg<CoreObjectMarshal> arg, out Errc ec) => arg.marshalObject.GetRootObject(out ec);
  public static StatesMarshal GetStates(this Arg<CoreObjectMarshal> arg) => arg.marshalObject.GetStates();
  public static StatesMarshal GetStates(this Arg<CoreObjectMarshal> arg, out Errc ec) => arg.marshalObject.GetStates(out ec);
  public static ObjectCollectionMarshal GetAllChildObjects(this Arg<CoreObjectMarshal> arg, string type) => arg.marshalObject.GetAllChildObjects(type);
  public static ObjectCollectionMarshal GetAllChildObjects(this Arg<CoreObjectMarshal> arg, string type, out Errc ec) => arg.marshalObject.GetAllChildObjects(type, out ec);
  public static CoreObjectMarshal CreateChildObjectWParams(this Arg<CoreObjectMarshal> arg, string type, string name, Arg<ParamsMarshal> objParams) => arg.marshalObject.CreateChildObjectWParams(type, name, objParams);
  public static CoreObjectMarshal CreateChildObjectWParams(this Arg<CoreObjectMarshal> arg, string type, string name, Arg<ParamsMarshal> objParams, out Errc ec) => arg.marshalObject.CreateChildObjectWParams(type, name, objParams, out ec);
  public static CoreObjectMarshal CreateChildObjectWParamsExt(this Arg<CoreObjectMarshal> arg, string type, string name, Arg<ParamsMarshal> objParams, Arg<ParamsMarshal> msgParams) => arg.marshalObject.CreateChildObjectWParamsExt(type, name, objParams, msgParams);
  public static CoreObjectMarshal CreateChildObjectWParamsExt(this Arg<CoreObjectMarshal> arg, string type, string name, Arg<ParamsMarshal> objParams, Arg<ParamsMarshal> msgParams, out Errc ec) => arg.marshalObject.CreateChildObjectWParamsExt(type, name, objParams, msgParams, out ec);
  public static void SetStates(this Arg<CoreObjectMarshal> arg, Arg<StatesMarshal> states) => arg.marshalObject.SetStates(states);
  public static void SetStates(this Arg<CoreObjectMarshal> arg, Arg<StatesMarshal> states, out Errc ec) => arg.marshalObject.SetStates(states, out ec);
  public static Guid GetCompId(this Arg<CoreObjectMarshal> arg) => arg.marshalObject.GetCompId();
  public static Guid GetCompId(this Arg<CoreObjectMarshal> arg, out Errc ec) => arg.marshalObject.GetCompId(out ec);
  public static ObjectCollectionMarshal GetSlaveObjects(this Arg<CoreObjectMarshal> arg, string type) => arg.marshalObject.GetSlaveObjects(type);
  public static ObjectCollectionMarshal GetSlaveObjects(this Arg<CoreObjectMarshal> arg, string type, out Errc ec) => arg.marshalObject.GetSlaveObjects(type, out ec);
  public static CoreObjectMarshal CreateSlaveObject(this Arg<CoreObjectMarshal> arg, string type, string name) => arg.marshalObject.CreateSlaveObject(type, name);
  public static CoreObjectMarshal CreateSlaveObject(this Arg<CoreObjectMarshal> arg, string type, string name, out Errc ec) => arg.marshalObject.CreateSlaveObject(type, name, out ec);
  public static CoreObjectMarshal CreateSlaveObjectWParams(this Arg<CoreObjectMarshal> arg, string type, string name, Arg<ParamsMarshal> objParams) => arg.marshalObject.CreateSlaveObjectWParams(type, name, objParams);
  public static CoreObjectMarshal CreateSlaveObjectWParams(this Arg<CoreObjectMarshal> arg, string type, string name, Arg<ParamsMarshal> objParams, out Errc ec) => arg.marshalObject.CreateSlaveObjectWParams(type, name, objParams, out ec);
  public static CoreObjectMarshal CreateSlaveObjectWParamsExt(this Arg<CoreObjectMarshal> arg, string type, string name, Arg<ParamsMarshal> objParams, Arg<ParamsMarshal> msgParams) => arg.marshalObject.CreateSlaveObjectWParamsExt(type, name, objParams, msgParams);
  public static CoreObjectMarshal CreateSlaveObjectWParamsExt(this Arg<CoreObjectMarshal> arg, string type, string name, Arg<ParamsMarshal> objParams, Arg<ParamsMarshal> msgParams, out Errc ec) => arg.marshalObject.CreateSlaveObjectWParamsExt(type, name, objParams, msgParams, out ec);
  public static ObjectCollectionMarshal GetChildObjectsNoType(this Arg<CoreObjectMarshal> arg) => arg.marshalObject.GetChildObjectsNoType();
  public static ObjectCollectionMarshal GetChildObjectsNoType(this Arg<CoreObjectMarshal> arg, out Errc ec) => arg.marshalObject.GetChildObjectsNoType(out ec);
  public static ObjectCollectionMarshal GetSlaveObjectsNoType(this Arg<CoreObjectMarshal> arg) => arg.marshalObject.GetSlaveObjectsNoType();
  public static ObjectCollectionMarshal GetSlaveObjectsNoType(this Arg<CoreObjectMarshal> arg, out Errc ec) => arg.marshalObject.GetSlaveObjectsNoType(out ec);
  public static ObjectCollectionMarshal GetParents(this Arg<CoreObjectMarshal> arg) => arg.marshalObject.GetParents();
  public static ObjectCollectionMarshal GetParents(this Arg<CoreObjectMarshal> arg, out Errc ec) => arg.marshalObject.GetParents(out ec);
  /// <summary>
  /// Takes the same type-and-id pair as ChangeParent. Which of the two to use is decided by the
  /// wrapped object, not here.
  /// </summary>
  public static void SetParent(this Arg<CoreObjectMarshal> arg, string type, Guid id) => arg.marshalObject.SetParent(type, id);
  public static void SetParent(this Arg<CoreObjectMarshal> arg, string type, Guid id, out Errc ec) => arg.marshalObject.SetParent(type, id, out ec);
  public static StatesMarshal GetPrivateStates(this Arg<CoreObjectMarshal> arg) => arg.marshalObject.GetPrivateStates();
  public static StatesMarshal GetPrivateStates(this Arg<CoreObjectMarshal> arg, out Errc ec) => arg.marshalObject.GetPrivateStates(out ec);
  public static void SetPrivateStates(this Arg<CoreObjectMarshal> arg, Arg<StatesMarshal> states) => arg.marshalObject.SetPrivateStates(states);
  public static void SetPrivateStates(this Arg<CoreObjectMarshal> arg, Arg<StatesMarshal> states, out Errc ec) => arg.marshalObject.SetPrivateStates(states, out ec);
  /// <summary>
  /// Both parents are named here, so the wrapped object is told which existing link to replace.
  /// </summary>
  public static void ChangeParent(this Arg<CoreObjectMarshal> arg, string newParentType, Guid newParentId, string oldParentType, Guid oldParentId) => arg.marshalObject.ChangeParent(newParentType, newParentId, oldParentType, oldParentId);
  public static void ChangeParent(this Arg<CoreObjectMarshal> arg, string newParentType, Guid newParentId, string oldParentType, Guid oldParentId, out Errc ec) => arg.marshalObject.ChangeParent(newParentType, newParentId, oldParentType, oldParentId, out ec);
  public static ObjectCollectionMarshal GetChildObjectsByPrototype(this Arg<CoreObjectMarshal> arg, string prototype) => arg.marshalObject.GetChildObjectsByPrototype(prototype);
  public static ObjectCollectionMarshal GetChildObjectsByPrototype(this Arg<CoreObjectMarshal> arg, string prototype, out Errc ec) => arg.marshalObject.GetChildObjectsByPrototype(prototype, out ec);
  public static void SetPrivateStates(this Arg<CoreObjectMarshal> arg, Arg<StatesMarshal> states, string userType, Guid userId) => arg.marshalObject.SetPrivateStates(states, userType, userId);
  public static void SetPrivateStates(this Arg<CoreObjectMarshal> arg, Arg<StatesMarshal> states, string userType, Guid userId, out Errc ec) => arg.marshalObject.SetPrivateStates(states, userType, userId, out ec);
  /// <summary>
  /// CreateChildObject and CreateSlaveObject are picked by argument count and the Arg wrapper
  /// types. A new overload whose trailing arguments match an existing one would make calls
  /// ambiguous.
  /// </summary>
  public static CoreObjectMarshal CreateChildObject(this Arg<CoreObjectMarshal> arg, string type, string name, Arg<ParamsMarshal> objParams, Arg<AdditionalTableCollectionMarshal> addTables) => arg.marshalObject.CreateChildObject(type, name, objParams, addTables);
  public static CoreObjectMarshal CreateChildObject(this Arg<CoreObjectMarshal> arg, string type, string name, Arg<ParamsMarshal> objParams, Arg<AdditionalTableCollectionMarshal> addTables, out Errc ec) => arg.marshalObject.CreateChildObject(type, name, objParams, addTables, out ec);
  public static CoreObjectMarshal CreateSlaveObject(this Arg<CoreObjectMarshal> arg, string type, string name, Arg<ParamsMarshal> objParams, Arg<AdditionalTableCollectionMarshal> addTables) => arg.marshalObject.CreateSlaveObject(type, name, objParams, addTables);
  public static CoreObjectMarshal CreateSlaveObject(this Arg<CoreObjectMarshal> arg, string type, string name, Arg<ParamsMarshal> objParams, Arg<AdditionalTableCollectionMarshal> addTables, out Errc ec) => arg.marshalObject.CreateSlaveObject(type, name, objParams, addTables, out ec);
  /// <summary>
  /// msgParams goes last, after addTables. This keeps the argument order of the shorter overloads,
  /// so callers can add arguments without reordering.
  /// </summary>
  public static CoreObjectMarshal CreateChildObject(this Arg<CoreObjectMarshal> arg, string type, string name, Arg<ParamsMarshal> objParams, Arg<AdditionalTableCollectionMarshal> addTables, Arg<ParamsMarshal> msgParams) => arg.marshalObject.CreateChildObject(type, name, objParams, addTables, msgParams);
  public static CoreObjectMarshal CreateChildObject(this Arg<CoreObjectMarshal> arg, string type, string name, Arg<ParamsMarshal> objParams, Arg<AdditionalTableCollectionMarshal> addTables, Arg<ParamsMarshal> msgParams, out Errc ec) => arg.marshalObject.CreateChildObject(type, name, objParams, addTables, msgParams, out ec);
  public static CoreObjectMarshal CreateSlaveObject(this Arg<CoreObjectMarshal> arg, string type, string name, Arg<ParamsMarshal> objParams, Arg<AdditionalTableCollectionMarshal> addTables, Arg<ParamsMarshal> msgParams) => arg.marshalObject.CreateSlaveObject(type, name, objParams, addTables, msgParams);
  public static CoreObjectMarshal CreateSlaveObject(this Arg<CoreObjectMarshal> arg, string type, string name, Arg<ParamsMarshal> objParams, Arg<AdditionalTableCollectionMarshal> addTables, Arg<ParamsMarshal> msgParams, out Errc ec) => arg.marshalObject.CreateSlaveObject(type, name, objParams, addTables, msgParams, out ec);
}

/// <summary>
/// Custom marshaler that turns CoreObjectMarshal values into native interface pointers and back.
/// The runtime finds it through the static GetInstance method. It always gets the one shared
/// instance, so the marshaler must hold no per-call state.
/// </summary>
public class CoreObjectMarshaler : ICustomMarshaler {
  private static ICustomMarshaler marshaler = new CoreObjectMarshaler();

  /// <summary>
  /// The cookie is ignored: every use shares the same marshaler.
  /// </summary>
  public static ICustomMarshaler GetInstance(string cookie) => CoreObjectMarshaler.marshaler;

  //Not used. Just to satisfy interface
  public void CleanUpManagedData(Object managedObj) { }

  //Not used. Just to satisfy interface
  public void CleanUpNativeData(IntPtr pNativeData) { }

  //Not Implemented. Just to satisfy interface
  public Int32 GetNativeDataSize() => throw new NotImplementedException();

  /// <summary>
  /// Accepts either an Arg&lt;CoreObjectMarshal&gt; or a bare CoreObjectMarshal. Any other type
  /// fails the cast on the last line with InvalidCastException. A null argument passes the cast and
  /// then throws NullReferenceException when InteropPtr is read.
  /// </summary>
  public IntPtr MarshalManagedToNative(Object ManagedObj) {
    var arg = ManagedObj as Arg<CoreObjectMarshal>;
    // Arg is tested first because it is a separate wrapper type that does not cast to
    // CoreObjectMarshal.
    if (arg is not null) return arg.marshalObject.InteropPtr;

    // The wrapper's pointer is handed over unchanged. CleanUpNativeData does nothing, so no
    // reference is released after the call, and the managed wrapper still owns the pointer.
    return ((CoreObjectMarshal)ManagedObj).InteropPtr;
  }

  /// <summary>
  /// Every native pointer coming back is wrapped in a new CoreObjectMarshal. Two calls that return
  /// the same native object therefore give two separate wrappers.
  /// </summary>
  public Object MarshalNativeToManaged(IntPtr pNativeData) => new CoreObjectMarshal(pNativeData);
}


// A second declaration of ICoreObject (Drasazo.cs holds the one that is built).
#if false
/// <summary>
/// Because this is a ComImport interface, declaration order defines the native vtable slots. New
/// methods must be appended, and the existing ones must not be reordered or removed. Each overload
/// of the same name, such as ChangeParent, SetPrivateStates or CreateChildObject, has its own slot.
/// </summary>
[Guid("c9640241-9a93-3f9d-a6d3-b9d642e2f4d5"), ComImport, ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
public interface ICoreObject : IBase {
  ParamsMarshal Params(out Errc ec);
  StringMarshal GetTypeI(out Errc ec);                                  //method for getting object typename
  Guid GetId(out Errc ec);                                              //get method
  StringMarshal GetName(out Errc ec);                                   //get method
  void SetName(string name, out Errc ec);                               //set method
  ParamsCollectionMarshal GetAdditionalTable(string tableName, out Errc ec);
  void Update(out Errc ec);                                       //accept changes after any of set methods
  CoreObjectMarshal GetParent(out Errc ec);
  ObjectCollectionMarshal GetChildObjects(string type, out Errc ec);
  CoreObjectMarshal CreateChildObject(string type, string name, out Errc ec);
  void ChangeParent(string type, Guid id, out Errc ec);
  CoreObjectMarshal GetRootObject(out Errc ec);
  StatesMarshal GetStates(out Errc ec);
  ObjectCollectionMarshal GetAllChildObjects(string type, out Errc ec);
  CoreObjectMarshal CreateChildObjectWParams(string type, string name, Arg<ParamsMarshal> objParams, out Errc ec);
  CoreObjectMarshal CreateChildObjectWParamsExt(string type, string name, Arg<ParamsMarshal> objParams, Arg<ParamsMarshal> msgParams, out Errc ec);
  void SetStates(Arg<StatesMarshal> states, out Errc ec);

  //v2.0
  Guid GetCompId(out Errc ec);

  //v3.2.7
  ObjectCollectionMarshal GetSlaveObjects(string type, out Errc ec);
  CoreObjectMarshal CreateSlaveObject(string type, string name, out Errc ec);
  CoreObjectMarshal CreateSlaveObjectWParams(string type, string name, Arg<ParamsMarshal> objParams, out Errc ec);
  CoreObjectMarshal CreateSlaveObjectWParamsExt(string type, string name, Arg<ParamsMarshal> objParams, Arg<ParamsMarshal> msgParams, out Errc ec);

  //v3.4.0
  ObjectCollectionMarshal GetChildObjectsNoType(out Errc ec);
  ObjectCollectionMarshal GetSlaveObjectsNoType(out Errc ec);
  ObjectCollectionMarshal GetParents(out Errc ec);                       //наследственность
  void SetParent(string type, Guid id, out Errc ec);                      //поддержка наследственности

  //v4.2.8
  StatesMarshal GetPrivateStates(out Errc ec);
  void SetPrivateStates(Arg<StatesMarshal> states, out Errc ec);
  /// <summary>
  /// This is a separate slot from the two-argument ChangeParent above. The two are told apart by
  /// signature, not by name.
  /// </summary>
  void ChangeParent(string newParentType, Guid newParentId, string oldParentType, Guid oldParentId, out Errc ec);

  //v4.9.41
  ObjectCollectionMarshal GetChildObjectsByPrototype(string prototype, out Errc ec);

  //v4.9.5
  void SetPrivateStates(Arg<StatesMarshal> states, string userType, Guid userId, out Errc ec);

  //v4.9.9
  CoreObjectMarshal CreateChildObject(string type, string name, Arg<ParamsMarshal> objParams, Arg<AdditionalTableCollectionMarshal> addTables, out Errc ec);

  //v4.10.24
  CoreObjectMarshal CreateSlaveObject(string type, string name, Arg<ParamsMarshal> objParams, Arg<AdditionalTableCollectionMarshal> addTables, out Errc ec);
  /// <summary>
  /// This is the third CreateChildObject slot. Its signature has to stay different from the two
  /// declared earlier.
  /// </summary>
  CoreObjectMarshal CreateChildObject(string type, string name, Arg<ParamsMarshal> objParams, Arg<AdditionalTableCollectionMarshal> addTables, Arg<ParamsMarshal> msgParams, out Errc ec);
  CoreObjectMarshal CreateSlaveObject(string type, string name, Arg<ParamsMarshal> objParams, Arg<AdditionalTableCollectionMarshal> addTables, Arg<ParamsMarshal> msgParams, out Errc ec);
}
#endif

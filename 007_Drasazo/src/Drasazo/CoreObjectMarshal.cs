/*
 * Wraps a native object's function table in a managed class that implements ICoreObject. The
 * constructor copies the table at _interop.VTable into a CoreObjectVTable and turns each slot into
 * a typed delegate once. Every method then calls its delegate with _interop.instance as the first
 * argument. Each operation has two forms. One returns whatever the native call produced and
 * reports the outcome only through an out Errc. The other calls the first and passes that code to
 * Errc.ThrowError before returning. The delegate fields are assigned only in the constructor, so
 * the native functions bound to an instance stay fixed for its lifetime.
 */
using System.Runtime.InteropServices;
using Drasazo.Interop;

/// <summary>
/// Marshalled equivalent of legacy-drasazo's C++ CoreObject class.
/// </summary>
namespace Drasazo;

/// <summary>
/// Each instance pairs the base class's _interop handle with one delegate per native function.
/// Results come back as other marshal wrappers or Guid values, so callers can keep navigating, for
/// example from GetParent to GetChildObjects, without touching pointers.
/// </summary>
public class CoreObjectMarshal : BaseMarshal, ICoreObject
{
    /// <summary>
    /// These fields are filled once, in the constructor, and reused by every call. This way each
    /// function pointer is wrapped only once per instance rather than on each method call.
    /// </summary>
    private CoreObjectMethodsTable.ParamsDelegate _paramsDelegate;
    /// <summary>
    /// Bound to the GetTypeI slot and used only by the two GetTypeI overloads.
    /// </summary>
    private CoreObjectMethodsTable.GetTypeIDelegate _getTypeDelegate;
    private CoreObjectMethodsTable.GetIdDelegate _getIdDelegate;
    private CoreObjectMethodsTable.GetNameDelegate _getNameDelegate;
    private CoreObjectMethodsTable.SetNameDelegate _setNameDelegate;
    private CoreObjectMethodsTable.GetAdditionalTableDelegate _getAdditionalTableDelegate;
    private CoreObjectMethodsTable.UpdateDelegate _updateDelegate;
    private CoreObjectMethodsTable.GetParentDelegate _getParentDelegate;
    private CoreObjectMethodsTable.GetChildObjectsDelegate _getChildObjectsDelegate;
    private CoreObjectMethodsTable.CreateChildObjectDelegate _createChildObjectDelegate;
    /// <summary>
    /// Serves the two-argument ChangeParent overload. The four-argument overload goes through
    /// _changeParent1Delegate instead.
    /// </summary>
    private CoreObjectMethodsTable.ChangeParentDelegate _changeParentDelegate;
    private CoreObjectMethodsTable.GetRootObjectDelegate _getRootObjectDelegate;
    private CoreObjectMethodsTable.GetStatesDelegate _getStatesDelegate;
    private CoreObjectMethodsTable.GetAllChildObjectsDelegate _getAllChildObjectsDelegate;
    private CoreObjectMethodsTable.CreateChildObjectWParamsDelegate _createChildObjectWParamsDelegate;
    private CoreObjectMethodsTable.CreateChildObjectWParamsExtDelegate _createChildObjectWParamsExtDelegate;
    private CoreObjectMethodsTable.SetStatesDelegate _setStatesDelegate;
    private CoreObjectMethodsTable.GetCompIdDelegate _getCompIdDelegate;
    private CoreObjectMethodsTable.GetSlaveObjectsDelegate _getSlaveObjectsDelegate;
    private CoreObjectMethodsTable.CreateSlaveObjectDelegate _createSlaveObjectDelegate;
    private CoreObjectMethodsTable.CreateSlaveObjectWParamsDelegate _createSlaveObjectWParamsDelegate;
    private CoreObjectMethodsTable.CreateSlaveObjectWParamsExtDelegate _createSlaveObjectWParamsExtDelegate;
    private CoreObjectMethodsTable.GetChildObjectsNoTypeDelegate _getChildObjectsNoTypeDelegate;
    private CoreObjectMethodsTable.GetSlaveObjectsNoTypeDelegate _getSlaveObjectsNoTypeDelegate;
    private CoreObjectMethodsTable.GetParentsDelegate _getParentsDelegate;
    private CoreObjectMethodsTable.SetParentDelegate _setParentDelegate;
    private CoreObjectMethodsTable.GetPrivateStatesDelegate _getPrivateStatesDelegate;
    private CoreObjectMethodsTable.SetPrivateStatesDelegate _setPrivateStatesDelegate;
    /// <summary>
    /// Serves the ChangeParent overload that takes both the new and the old parent's type and id.
    /// </summary>
    private CoreObjectMethodsTable.ChangeParent1Delegate _changeParent1Delegate;
    private CoreObjectMethodsTable.GetChildObjectsByPrototypeDelegate _getChildObjectsByPrototypeDelegate;
    /// <summary>
    /// Serves the SetPrivateStates overload that also takes a user type and id. The single-argument
    /// overload uses _setPrivateStatesDelegate.
    /// </summary>
    private CoreObjectMethodsTable.SetPrivateStates1Delegate _setPrivateStates1Delegate;
    /// <summary>
    /// Serves the CreateChildObject overload with objParams and addTables.
    /// _createChildObject2Delegate serves the one that adds msgParams. The two-string overload uses
    /// _createChildObjectDelegate.
    /// </summary>
    private CoreObjectMethodsTable.CreateChildObject1Delegate _createChildObject1Delegate;
    private CoreObjectMethodsTable.CreateSlaveObject1Delegate _createSlaveObject1Delegate;
    private CoreObjectMethodsTable.CreateChildObject2Delegate _createChildObject2Delegate;
    private CoreObjectMethodsTable.CreateSlaveObject2Delegate _createSlaveObject2Delegate;

    /// <summary>
    /// interopPtr and addRef go straight to the base constructor. That constructor runs before this
    /// body, so _interop is already set when the vtable is read below.
    /// </summary>
    public CoreObjectMarshal(nint interopPtr, bool addRef = false) : base(interopPtr, addRef)
    {
        // Copies the native table into a managed struct field by field in declaration order. The
        // CoreObjectVTable layout must therefore match the native slot order, or every delegate
        // below would be bound to the wrong function.
        CoreObjectVTable vtable = Marshal.PtrToStructure<CoreObjectVTable>(_interop.VTable);
        
        // GetDelegateForFunctionPointer throws ArgumentNullException for a zero pointer. An empty
        // slot thus makes construction fail at that assignment, leaving the later fields unbound.
        _paramsDelegate = Marshal.GetDelegateForFunctionPointer<CoreObjectMethodsTable.ParamsDelegate>(vtable.Params);
        _getTypeDelegate = Marshal.GetDelegateForFunctionPointer<CoreObjectMethodsTable.GetTypeIDelegate>(vtable.GetTypeI);
        _getIdDelegate = Marshal.GetDelegateForFunctionPointer<CoreObjectMethodsTable.GetIdDelegate>(vtable.GetId);
        _getNameDelegate = Marshal.GetDelegateForFunctionPointer<CoreObjectMethodsTable.GetNameDelegate>(vtable.GetName);
        _setNameDelegate = Marshal.GetDelegateForFunctionPointer<CoreObjectMethodsTable.SetNameDelegate>(vtable.SetName);
        _getAdditionalTableDelegate = Marshal.GetDelegateForFunctionPointer<CoreObjectMethodsTable.GetAdditionalTableDelegate>(vtable.GetAdditionalTable);
        _updateDelegate = Marshal.GetDelegateForFunctionPointer<CoreObjectMethodsTable.UpdateDelegate>(vtable.Update);
        _getParentDelegate = Marshal.GetDelegateForFunctionPointer<CoreObjectMethodsTable.GetParentDelegate>(vtable.GetParent);
        _getChildObjectsDelegate = Marshal.GetDelegateForFunctionPointer<CoreObjectMethodsTable.GetChildObjectsDelegate>(vtable.GetChildObjects);
        _createChildObjectDelegate = Marshal.GetDelegateForFunctionPointer<CoreObjectMethodsTable.CreateChildObjectDelegate>(vtable.CreateChildObject);
        _changeParentDelegate = Marshal.GetDelegateForFunctionPointer<CoreObjectMethodsTable.ChangeParentDelegate>(vtable.ChangeParent);
        _getRootObjectDelegate = Marshal.GetDelegateForFunctionPointer<CoreObjectMethodsTable.GetRootObjectDelegate>(vtable.GetRootObject);
        _getStatesDelegate = Marshal.GetDelegateForFunctionPointer<CoreObjectMethodsTable.GetStatesDelegate>(vtable.GetStates);
        _getAllChildObjectsDelegate = Marshal.GetDelegateForFunctionPointer<CoreObjectMethodsTable.GetAllChildObjectsDelegate>(vtable.GetAllChildObjects);
        _createChildObjectWParamsDelegate = Marshal.GetDelegateForFunctionPointer<CoreObjectMethodsTable.CreateChildObjectWParamsDelegate>(vtable.CreateChildObjectWParams);
        _createChildObjectWParamsExtDelegate = Marshal.GetDelegateForFunctionPointer<CoreObjectMethodsTable.CreateChildObjectWParamsExtDelegate>(vtable.CreateChildObjectWParamsExt);
        _setStatesDelegate = Marshal.GetDelegateForFunctionPointer<CoreObjectMethodsTable.SetStatesDelegate>(vtable.SetStates);
        _getCompIdDelegate = Marshal.GetDelegateForFunctionPointer<CoreObjectMethodsTable.GetCompIdDelegate>(vtable.GetCompId);
        _getSlaveObjectsDelegate = Marshal.GetDelegateForFunctionPointer<CoreObjectMethodsTable.GetSlaveObjectsDelegate>(vtable.GetSlaveObjects);
        _createSlaveObjectDelegate = Marshal.GetDelegateForFunctionPointer<CoreObjectMethodsTable.CreateSlaveObjectDelegate>(vtable.CreateSlaveObject);
        _createSlaveObjectWParamsDelegate = Marshal.GetDelegateForFunctionPointer<CoreObjectMethodsTable.CreateSlaveObjectWParamsDelegate>(vtable.CreateSlaveObjectWParams);
        _createSlaveObjectWParamsExtDelegate = Marshal.GetDelegateForFunctionPointer<CoreObjectMethodsTable.CreateSlaveObjectWParamsExtDelegate>(vtable.CreateSlaveObjectWParamsExt);
        _getChildObjectsNoTypeDelegate = Marshal.GetDelegateForFunctionPointer<CoreObjectMethodsTable.GetChildObjectsNoTypeDelegate>(vtable.GetChildObjectsNoType);
        _getSlaveObjectsNoTypeDelegate = Marshal.GetDelegateForFunctionPointer<CoreObjectMethodsTable.GetSlaveObjectsNoTypeDelegate>(vtable.GetSlaveObjectsNoType);
        _getParentsDelegate = Marshal.GetDelegateForFunctionPointer<CoreObjectMethodsTable.GetParentsDelegate>(vtable.GetParents);
        _setParentDelegate = Marshal.GetDelegateForFunctionPointer<CoreObjectMethodsTable.SetParentDelegate>(vtable.SetParent);
        _getPrivateStatesDelegate = Marshal.GetDelegateForFunctionPointer<CoreObjectMethodsTable.GetPrivateStatesDelegate>(vtable.GetPrivateStates);
        _setPrivateStatesDelegate = Marshal.GetDelegateForFunctionPointer<CoreObjectMethodsTable.SetPrivateStatesDelegate>(vtable.SetPrivateStates);
        _changeParent1Delegate = Marshal.GetDelegateForFunctionPointer<CoreObjectMethodsTable.ChangeParent1Delegate>(vtable.ChangeParent1);
        _getChildObjectsByPrototypeDelegate = Marshal.GetDelegateForFunctionPointer<CoreObjectMethodsTable.GetChildObjectsByPrototypeDelegate>(vtable.GetChildObjectsByPrototype);
        _setPrivateStates1Delegate = Marshal.GetDelegateForFunctionPointer<CoreObjectMethodsTable.SetPrivateStates1Delegate>(vtable.SetPrivateStates1);
        _createChildObject1Delegate = Marshal.GetDelegateForFunctionPointer<CoreObjectMethodsTable.CreateChildObject1Delegate>(vtable.CreateChildObject1);
        _createSlaveObject1Delegate = Marshal.GetDelegateForFunctionPointer<CoreObjectMethodsTable.CreateSlaveObject1Delegate>(vtable.CreateSlaveObject1);
        _createChildObject2Delegate = Marshal.GetDelegateForFunctionPointer<CoreObjectMethodsTable.CreateChildObject2Delegate>(vtable.CreateChildObject2);
        _createSlaveObject2Delegate = Marshal.GetDelegateForFunctionPointer<CoreObjectMethodsTable.CreateSlaveObject2Delegate>(vtable.CreateSlaveObject2);
    }
    
    /// <summary>
    /// Non-throwing form: the returned wrapper is passed back without looking at ec. A caller using
    /// this overload must check ec itself before trusting obj.
    /// </summary>
    public ParamsMarshal Params(out Errc ec)
    {
        ParamsMarshal obj = _paramsDelegate(_interop.instance, out ec);
        return obj;
    }

    /// <summary>
    /// Throwing version of Params
    /// </summary>
    public ParamsMarshal Params()
    {
        // Every throwing overload in this class follows this shape. It calls the out-Errc
        // overload, hands the code to Errc.ThrowError, and returns obj only if that call returns
        // normally.
        ParamsMarshal obj = Params(out var ec);
        Errc.ThrowError(ec);
        return obj;
    }

    public StringMarshal GetTypeI(out Errc ec)
    {
        // GetTypeI reads through _getTypeDelegate, the field bound to the GetTypeI slot.
        StringMarshal obj = _getTypeDelegate(_interop.instance, out ec);
        return obj;
    }

    /// <summary>
    /// Throwing version of GetTypeI
    /// </summary>
    public StringMarshal GetTypeI()
    {
        StringMarshal obj = GetTypeI(out var ec);
        Errc.ThrowError(ec);
        return obj;
    }

    public Guid GetId(out Errc ec)
    {
        // The id comes back as a Guid value. This overload returns it even when ec reports a
        // failure.
        Guid obj = _getIdDelegate(_interop.instance, out ec);
        return obj;
    }

    /// <summary>
    /// Throwing version of GetId
    /// </summary>
    public Guid GetId()
    {
        Guid obj = GetId(out var ec);
        Errc.ThrowError(ec);
        return obj;
    }

    public StringMarshal GetName(out Errc ec)
    {
        StringMarshal obj = _getNameDelegate(_interop.instance, out ec);
        return obj;
    }

    /// <summary>
    /// Throwing version of GetName
    /// </summary>
    public StringMarshal GetName()
    {
        StringMarshal obj = GetName(out var ec);
        Errc.ThrowError(ec);
        return obj;
    }

    public void SetName(string name, out Errc ec)
    {
        // The managed string is handed to the delegate as is. How it is converted for the native
        // side is set by the SetNameDelegate declaration.
        _setNameDelegate(_interop.instance, name, out ec);
    }

    /// <summary>
    /// Throwing version of SetName
    /// </summary>
    public void SetName(string name)
    {
        SetName(name, out var ec);
        Errc.ThrowError(ec);
    }

    public ParamsCollectionMarshal GetAdditionalTable(string tableName, out Errc ec)
    {
        // tableName is forwarded unchanged and selects which additional table the native side
        // returns as a ParamsCollectionMarshal.
        ParamsCollectionMarshal obj = _getAdditionalTableDelegate(_interop.instance, tableName, out ec);
        return obj;
    }

    /// <summary>
    /// Throwing version of GetAdditionalTable
    /// </summary>
    public ParamsCollectionMarshal GetAdditionalTable(string tableName)
    {
        ParamsCollectionMarshal obj = GetAdditionalTable(tableName, out var ec);
        Errc.ThrowError(ec);
        return obj;
    }

    public void Update(out Errc ec)
    {
        // Update returns nothing, so ec is the only way this overload reports whether the native
        // call succeeded.
        _updateDelegate(_interop.instance, out ec);
    }

    /// <summary>
    /// Throwing version of Update
    /// </summary>
    public void Update()
    {
        Update(out var ec);
        Errc.ThrowError(ec);
    }

    public CoreObjectMarshal GetParent(out Errc ec)
    {
        // The parent comes back as another CoreObjectMarshal. All of this class's methods,
        // including GetParent again, can be called on it to walk upward.
        CoreObjectMarshal obj = _getParentDelegate(_interop.instance, out ec);
        return obj;
    }

    /// <summary>
    /// Throwing version of GetParent
    /// </summary>
    public CoreObjectMarshal GetParent()
    {
        CoreObjectMarshal obj = GetParent(out var ec);
        Errc.ThrowError(ec);
        return obj;
    }

    public ObjectCollectionMarshal GetChildObjects(string type, out Errc ec)
    {
        // The type string is forwarded as the filter. GetAllChildObjects and GetChildObjectsNoType
        // use separate slots and are not routed through this one.
        ObjectCollectionMarshal obj = _getChildObjectsDelegate(_interop.instance, type, out ec);
        return obj;
    }

    /// <summary>
    /// Throwing version of GetChildObjects
    /// </summary>
    public ObjectCollectionMarshal GetChildObjects(string type)
    {
        ObjectCollectionMarshal obj = GetChildObjects(type, out var ec);
        Errc.ThrowError(ec);
        return obj;
    }

    public CoreObjectMarshal CreateChildObject(string type, string name, out Errc ec)
    {
        // This is the plain two-string overload. The overloads taking objParams, addTables or
        // msgParams each call a different native function.
        CoreObjectMarshal obj = _createChildObjectDelegate(_interop.instance, type, name, out ec);
        return obj;
    }

    /// <summary>
    /// Throwing version of CreateChildObject
    /// </summary>
    public CoreObjectMarshal CreateChildObject(string type, string name)
    {
        CoreObjectMarshal obj = CreateChildObject(type, name, out var ec);
        Errc.ThrowError(ec);
        return obj;
    }

    public void ChangeParent(string type, Guid id, out Errc ec)
    {
        // Two-argument form. Both SetParent and this method take (string, Guid) but use different
        // slots, so choosing by name decides which native function runs.
        _changeParentDelegate(_interop.instance, type, id, out ec);
    }

    /// <summary>
    /// Throwing version of ChangeParent
    /// </summary>
    public void ChangeParent(string type, Guid id)
    {
        ChangeParent(type, id, out var ec);
        Errc.ThrowError(ec);
    }

    public CoreObjectMarshal GetRootObject(out Errc ec)
    {
        // Returns the root as a CoreObjectMarshal. No walk through GetParent is done on the
        // managed side.
        CoreObjectMarshal obj = _getRootObjectDelegate(_interop.instance, out ec);
        return obj;
    }

    /// <summary>
    /// Throwing version of GetRootObject
    /// </summary>
    public CoreObjectMarshal GetRootObject()
    {
        CoreObjectMarshal obj = GetRootObject(out var ec);
        Errc.ThrowError(ec);
        return obj;
    }

    /// <summary>
    /// Returns the states through _getStatesDelegate. GetPrivateStates reads a different slot.
    /// </summary>
    public StatesMarshal GetStates(out Errc ec)
    {
        StatesMarshal obj = _getStatesDelegate(_interop.instance, out ec);
        return obj;
    }

    /// <summary>
    /// Throwing version of GetStates
    /// </summary>
    public StatesMarshal GetStates()
    {
        StatesMarshal obj = GetStates(out var ec);
        Errc.ThrowError(ec);
        return obj;
    }

    public ObjectCollectionMarshal GetAllChildObjects(string type, out Errc ec)
    {
        // Uses its own slot, separate from GetChildObjects, although both take the same type
        // filter.
        ObjectCollectionMarshal obj = _getAllChildObjectsDelegate(_interop.instance, type, out ec);
        return obj;
    }

    /// <summary>
    /// Throwing version of GetAllChildObjects
    /// </summary>
    public ObjectCollectionMarshal GetAllChildObjects(string type)
    {
        ObjectCollectionMarshal obj = GetAllChildObjects(type, out var ec);
        Errc.ThrowError(ec);
        return obj;
    }

    public CoreObjectMarshal CreateChildObjectWParams(string type, string name, Arg<ParamsMarshal> objParams, out Errc ec)
    {
        // Only objParams.marshalObject crosses to the native call, not the Arg wrapper itself.
        CoreObjectMarshal obj = _createChildObjectWParamsDelegate(_interop.instance, type, name, objParams.marshalObject, out ec);
        return obj;
    }

    /// <summary>
    /// Throwing version of CreateChildObjectWParams
    /// </summary>
    public CoreObjectMarshal CreateChildObjectWParams(string type, string name, Arg<ParamsMarshal> objParams)
    {
        CoreObjectMarshal obj = CreateChildObjectWParams(type, name, objParams, out var ec);
        Errc.ThrowError(ec);
        return obj;
    }

    public CoreObjectMarshal CreateChildObjectWParamsExt(string type, string name, Arg<ParamsMarshal> objParams, Arg<ParamsMarshal> msgParams, out Errc ec)
    {
        // objParams and msgParams have the same type, so swapping them at a call site still
        // compiles. It would send each set of params to the other native parameter.
        CoreObjectMarshal obj = _createChildObjectWParamsExtDelegate(_interop.instance, type, name, objParams.marshalObject, msgParams.marshalObject, out ec);
        return obj;
    }

    /// <summary>
    /// Throwing version of CreateChildObjectWParamsExt
    /// </summary>
    public CoreObjectMarshal CreateChildObjectWParamsExt(string type, string name, Arg<ParamsMarshal> objParams, Arg<ParamsMarshal> msgParams)
    {
        CoreObjectMarshal obj = CreateChildObjectWParamsExt(type, name, objParams, msgParams, out var ec);
        Errc.ThrowError(ec);
        return obj;
    }

    public void SetStates(Arg<StatesMarshal> states, out Errc ec)
    {
        // Passes states.marshalObject. SetPrivateStates sends the same kind of argument through a
        // different slot.
        _setStatesDelegate(_interop.instance, states.marshalObject, out ec);
    }

    /// <summary>
    /// Throwing version of SetStates
    /// </summary>
    public void SetStates(Arg<StatesMarshal> states)
    {
        SetStates(states, out var ec);
        Errc.ThrowError(ec);
    }

    public Guid GetCompId(out Errc ec)
    {
        // A separate slot from GetId, so the two Guids are fetched by different native functions.
        Guid obj = _getCompIdDelegate(_interop.instance, out ec);
        return obj;
    }

    /// <summary>
    /// Throwing version of GetCompId
    /// </summary>
    public Guid GetCompId()
    {
        Guid obj = GetCompId(out var ec);
        Errc.ThrowError(ec);
        return obj;
    }

    public ObjectCollectionMarshal GetSlaveObjects(string type, out Errc ec)
    {
        // Slave lookups mirror the child lookups but go through their own slot with the same type
        // filter.
        ObjectCollectionMarshal obj = _getSlaveObjectsDelegate(_interop.instance, type, out ec);
        return obj;
    }

    /// <summary>
    /// Throwing version of GetSlaveObjects
    /// </summary>
    public ObjectCollectionMarshal GetSlaveObjects(string type)
    {
        ObjectCollectionMarshal obj = GetSlaveObjects(type, out var ec);
        Errc.ThrowError(ec);
        return obj;
    }

    public CoreObjectMarshal CreateSlaveObject(string type, string name, out Errc ec)
    {
        // Two-string slave creation. The objParams and addTables variants call other native
        // functions.
        CoreObjectMarshal obj = _createSlaveObjectDelegate(_interop.instance, type, name, out ec);
        return obj;
    }

    /// <summary>
    /// Throwing version of CreateSlaveObject
    /// </summary>
    public CoreObjectMarshal CreateSlaveObject(string type, string name)
    {
        CoreObjectMarshal obj = CreateSlaveObject(type, name, out var ec);
        Errc.ThrowError(ec);
        return obj;
    }

    public CoreObjectMarshal CreateSlaveObjectWParams(string type, string name, Arg<ParamsMarshal> objParams, out Errc ec)
    {
        // Same argument order as CreateChildObjectWParams: type, name, then
        // objParams.marshalObject.
        CoreObjectMarshal obj = _createSlaveObjectWParamsDelegate(_interop.instance, type, name, objParams.marshalObject, out ec);
        return obj;
    }

    /// <summary>
    /// Throwing version of CreateSlaveObjectWParams
    /// </summary>
    public CoreObjectMarshal CreateSlaveObjectWParams(string type, string name, Arg<ParamsMarshal> objParams)
    {
        CoreObjectMarshal obj = CreateSlaveObjectWParams(type, name, objParams, out var ec);
        Errc.ThrowError(ec);
        return obj;
    }

    public CoreObjectMarshal CreateSlaveObjectWParamsExt(string type, string name, Arg<ParamsMarshal> objParams, Arg<ParamsMarshal> msgParams, out Errc ec)
    {
        // As with the child version, objParams comes before msgParams, and swapping the two Arg
        // arguments compiles without error.
        CoreObjectMarshal obj = _createSlaveObjectWParamsExtDelegate(_interop.instance, type, name, objParams.marshalObject, msgParams.marshalObject, out ec);
        return obj;
    }

    /// <summary>
    /// Throwing version of CreateSlaveObjectWParamsExt
    /// </summary>
    public CoreObjectMarshal CreateSlaveObjectWParamsExt(string type, string name, Arg<ParamsMarshal> objParams, Arg<ParamsMarshal> msgParams)
    {
        CoreObjectMarshal obj = CreateSlaveObjectWParamsExt(type, name, objParams, msgParams, out var ec);
        Errc.ThrowError(ec);
        return obj;
    }

    public ObjectCollectionMarshal GetChildObjectsNoType(out Errc ec)
    {
        // Takes no type argument at all. Only the instance pointer and ec reach the native call.
        ObjectCollectionMarshal obj = _getChildObjectsNoTypeDelegate(_interop.instance, out ec);
        return obj;
    }

    /// <summary>
    /// Throwing version of GetChildObjectsNoType
    /// </summary>
    public ObjectCollectionMarshal GetChildObjectsNoType()
    {
        ObjectCollectionMarshal obj = GetChildObjectsNoType(out var ec);
        Errc.ThrowError(ec);
        return obj;
    }

    public ObjectCollectionMarshal GetSlaveObjectsNoType(out Errc ec)
    {
        // The slave counterpart of GetChildObjectsNoType, using its own slot.
        ObjectCollectionMarshal obj = _getSlaveObjectsNoTypeDelegate(_interop.instance, out ec);
        return obj;
    }

    /// <summary>
    /// Throwing version of GetSlaveObjectsNoType
    /// </summary>
    public ObjectCollectionMarshal GetSlaveObjectsNoType()
    {
        ObjectCollectionMarshal obj = GetSlaveObjectsNoType(out var ec);
        Errc.ThrowError(ec);
        return obj;
    }

    public ObjectCollectionMarshal GetParents(out Errc ec)
    {
        // Returns a collection, unlike GetParent, which returns a single CoreObjectMarshal.
        ObjectCollectionMarshal obj = _getParentsDelegate(_interop.instance, out ec);
        return obj;
    }

    /// <summary>
    /// Throwing version of GetParents
    /// </summary>
    public ObjectCollectionMarshal GetParents()
    {
        ObjectCollectionMarshal obj = GetParents(out var ec);
        Errc.ThrowError(ec);
        return obj;
    }

    public void SetParent(string type, Guid id, out Errc ec)
    {
        // Same parameter shape as the two-argument ChangeParent but bound to the SetParent slot.
        _setParentDelegate(_interop.instance, type, id, out ec);
    }

    /// <summary>
    /// Throwing version of SetParent
    /// </summary>
    public void SetParent(string type, Guid id)
    {
        SetParent(type, id, out var ec);
        Errc.ThrowError(ec);
    }

    public StatesMarshal GetPrivateStates(out Errc ec)
    {
        // Reads the private states slot and returns a StatesMarshal without checking ec.
        StatesMarshal obj = _getPrivateStatesDelegate(_interop.instance, out ec);
        return obj;
    }

    /// <summary>
    /// Throwing version of GetPrivateStates
    /// </summary>
    public StatesMarshal GetPrivateStates()
    {
        StatesMarshal obj = GetPrivateStates(out var ec);
        Errc.ThrowError(ec);
        return obj;
    }

    public void SetPrivateStates(Arg<StatesMarshal> states, out Errc ec)
    {
        // The single-argument form. The overload with userType and userId uses
        // _setPrivateStates1Delegate.
        _setPrivateStatesDelegate(_interop.instance, states.marshalObject, out ec);
    }

    /// <summary>
    /// Throwing version of SetPrivateStates
    /// </summary>
    public void SetPrivateStates(Arg<StatesMarshal> states)
    {
        SetPrivateStates(states, out var ec);
        Errc.ThrowError(ec);
    }

    public void ChangeParent(string newParentType, Guid newParentId, string oldParentType, Guid oldParentId, out Errc ec)
    {
        // The new parent's type and id come first, then the old parent's. Both pairs are (string,
        // Guid), so passing them in the wrong order still compiles.
        _changeParent1Delegate(_interop.instance, newParentType, newParentId, oldParentType, oldParentId, out ec);
    }

    /// <summary>
    /// Throwing version of ChangeParent
    /// </summary>
    public void ChangeParent(string newParentType, Guid newParentId, string oldParentType, Guid oldParentId)
    {
        ChangeParent(newParentType, newParentId, oldParentType, oldParentId, out var ec);
        Errc.ThrowError(ec);
    }

    public ObjectCollectionMarshal GetChildObjectsByPrototype(string prototype, out Errc ec)
    {
        // The prototype string is forwarded as the only filter for this slot.
        ObjectCollectionMarshal obj = _getChildObjectsByPrototypeDelegate(_interop.instance, prototype, out ec);
        return obj;
    }

    /// <summary>
    /// Throwing version of GetChildObjectsByPrototype
    /// </summary>
    public ObjectCollectionMarshal GetChildObjectsByPrototype(string prototype)
    {
        ObjectCollectionMarshal obj = GetChildObjectsByPrototype(prototype, out var ec);
        Errc.ThrowError(ec);
        return obj;
    }

    public void SetPrivateStates(Arg<StatesMarshal> states, string userType, Guid userId, out Errc ec)
    {
        // States are sent first, then the user type and id, matching this overload's parameter
        // order.
        _setPrivateStates1Delegate(_interop.instance, states.marshalObject, userType, userId, out ec);
    }

    /// <summary>
    /// Throwing version of SetPrivateStates
    /// </summary>
    public void SetPrivateStates(Arg<StatesMarshal> states, string userType, Guid userId)
    {
        SetPrivateStates(states, userType, userId, out var ec);
        Errc.ThrowError(ec);
    }

    public CoreObjectMarshal CreateChildObject(string type, string name, Arg<ParamsMarshal> objParams, Arg<AdditionalTableCollectionMarshal> addTables, out Errc ec)
    {
        // Arguments go to the native side as type, name, objParams.marshalObject,
        // addTables.marshalObject, in that order.
        CoreObjectMarshal obj = _createChildObject1Delegate(_interop.instance, type, name, objParams.marshalObject, addTables.marshalObject, out ec);
        return obj;
    }

    /// <summary>
    /// Throwing version of CreateChildObject
    /// </summary>
    public CoreObjectMarshal CreateChildObject(string type, string name, Arg<ParamsMarshal> objParams, Arg<AdditionalTableCollectionMarshal> addTables)
    {
        CoreObjectMarshal obj = CreateChildObject(type, name, objParams, addTables, out var ec);
        Errc.ThrowError(ec);
        return obj;
    }

    public CoreObjectMarshal CreateSlaveObject(string type, string name, Arg<ParamsMarshal> objParams, Arg<AdditionalTableCollectionMarshal> addTables, out Errc ec)
    {
        // Slave version of the objParams-plus-addTables creation, bound to
        // _createSlaveObject1Delegate.
        CoreObjectMarshal obj = _createSlaveObject1Delegate(_interop.instance, type, name, objParams.marshalObject, addTables.marshalObject, out ec);
        return obj;
    }

    /// <summary>
    /// Throwing version of CreateSlaveObject
    /// </summary>
    public CoreObjectMarshal CreateSlaveObject(string type, string name, Arg<ParamsMarshal> objParams, Arg<AdditionalTableCollectionMarshal> addTables)
    {
        CoreObjectMarshal obj = CreateSlaveObject(type, name, objParams, addTables, out var ec);
        Errc.ThrowError(ec);
        return obj;
    }

    public CoreObjectMarshal CreateChildObject(string type, string name, Arg<ParamsMarshal> objParams, Arg<AdditionalTableCollectionMarshal> addTables, Arg<ParamsMarshal> msgParams, out Errc ec)
    {
        // msgParams comes last, after addTables. This overload's extra argument is what selects
        // _createChildObject2Delegate over the shorter forms.
        CoreObjectMarshal obj = _createChildObject2Delegate(_interop.instance, type, name, objParams.marshalObject, addTables.marshalObject, msgParams.marshalObject, out ec);
        return obj;
    }

    /// <summary>
    /// Throwing version of CreateChildObject
    /// </summary>
    public CoreObjectMarshal CreateChildObject(string type, string name, Arg<ParamsMarshal> objParams, Arg<AdditionalTableCollectionMarshal> addTables, Arg<ParamsMarshal> msgParams)
    {
        CoreObjectMarshal obj = CreateChildObject(type, name, objParams, addTables, msgParams, out var ec);
        Errc.ThrowError(ec);
        return obj;
    }

    public CoreObjectMarshal CreateSlaveObject(string type, string name, Arg<ParamsMarshal> objParams, Arg<AdditionalTableCollectionMarshal> addTables, Arg<ParamsMarshal> msgParams, out Errc ec)
    {
        // The slave counterpart of the five-argument CreateChildObject, with the same argument
        // order.
        CoreObjectMarshal obj = _createSlaveObject2Delegate(_interop.instance, type, name, objParams.marshalObject, addTables.marshalObject, msgParams.marshalObject, out ec);
        return obj;
    }

    /// <summary>
    /// Throwing version of CreateSlaveObject
    /// </summary>
    public CoreObjectMarshal CreateSlaveObject(string type, string name, Arg<ParamsMarshal> objParams, Arg<AdditionalTableCollectionMarshal> addTables, Arg<ParamsMarshal> msgParams)
    {
        // The final throwing overload follows the same pattern, returning the new slave only if
        // Errc.ThrowError returns.
        CoreObjectMarshal obj = CreateSlaveObject(type, name, objParams, addTables, msgParams, out var ec);
        Errc.ThrowError(ec);
        return obj;
    }
}
